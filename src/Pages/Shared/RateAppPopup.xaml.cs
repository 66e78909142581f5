/*
 * A Mopups popup page whose content is declared in its paired XAML markup.
 */
using Mopups.Pages;

namespace RalriVio.Pages.Shared;

public partial class RateAppPopup : PopupPage
{
    public RateAppPopup()
    {
        // Builds the controls declared in the XAML; without this call the popup shows nothing.
        InitializeComponent();
    }
}
