/*
 * A MAUI content page whose constructor only builds the layout declared in its XAML.
 */
using NewRelic.MAUI.Plugin;
using LorvaRel.Objects;
using Microsoft.Maui.Controls;

namespace RalriVio.Pages.Coach;

public partial class NewInjuryFormUploadPage : ContentPage
{
    public NewInjuryFormUploadPage()
    {
        // Creates the page's XAML-declared controls; nothing else happens at construction.
        InitializeComponent();
    }
}
