/*
 * Builds the page from its XAML and, when an address hyperlink label is tapped, passes that
 * label's text to Constants.OPEN_MAP_FROM_ADDRESS, logging any exception.
 */
using Acr.UserDialogs;
using MvvmHelpers;
using LorvaRel.Objects;
using RalriVio.Controls;
using RalriVio.Helpers;
using RalriVio.Interfaces;

namespace RalriVio.Pages.Coach;

public partial class PracticePage : ContentPage
{
    public PracticePage()
    {
        InitializeComponent();
    }

    private async void OnAddressHyperLinkTapped(object sender, EventArgs e)
    {
        // An async void handler has no caller able to catch its exceptions, so failures are caught
        // and logged here.
        try
        {
            // Any sender that isn't a HyperLinkLabel becomes null and is skipped instead of
            // throwing.
            HyperLinkLabel label = sender as HyperLinkLabel;
            if (label != null)
            {
                Constants.OPEN_MAP_FROM_ADDRESS(label.Text);
            }
        }
        catch (Exception ex)
        {
            App.GlobalLog(ex, NewRelicConstant.PRACTICE_PAGE + NewRelicConstant.DOT + NewRelicConstant.ADDRESS_HYPER_LINK_TAPPED);
        }
    }
}
