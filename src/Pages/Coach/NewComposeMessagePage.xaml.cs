/*
 * Code-behind for a MAUI content page that builds its XAML-declared controls when constructed.
 */
using FFImageLoading.Maui;

namespace RalriVio.Pages.Coach
{
    public partial class NewComposeMessagePage : ContentPage
    {
        public NewComposeMessagePage()
        {
            // Loads the XAML markup; named controls stay null until this runs.
            InitializeComponent();
        }

        void TapGestureRecognizer_Tapped(object sender, Microsoft.Maui.Controls.TappedEventArgs e)
        {

        }

    }
}
