/*
 * Compiled-XAML page that sets the shared static App.ReadyToCleanPdfTempFolder flag to true
 * whenever it disappears.
 */
using Microsoft.Maui.Controls.Xaml;

namespace RalriVio.Pages.Coach;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ImageViewerPage : ContentPage
{
    public ImageViewerPage()
    {
        InitializeComponent();
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        // This page only ever sets the flag to true and never resets it.
        App.ReadyToCleanPdfTempFolder = true;
    }
}
