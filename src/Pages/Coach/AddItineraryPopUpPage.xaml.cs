/*
 * A MAUI content page whose contents are declared in its XAML markup.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace RalriVio.Pages.Coach;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class AddItineraryPopUpPage : ContentPage
{
    public AddItineraryPopUpPage()
    {
        // Loads the XAML-declared controls; without this call the page shows nothing.
        InitializeComponent();
    }
}
