/*
 * Defines a MAUI page whose constructor only builds its markup-declared controls.
 */
using Microsoft.Maui.Controls;

namespace RalriVio.Pages.Coach
{
    public partial class CloseInjuryPopupPage : ContentPage
    {
        public CloseInjuryPopupPage()
        {
            // Creates the XAML-declared controls; code touching them must run afterwards.
            InitializeComponent();
        }
    }
}
