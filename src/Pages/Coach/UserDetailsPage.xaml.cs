/*
 * Code-behind for a MAUI page whose constructor only loads its XAML layout.
 */
using Microsoft.Maui.Controls;

namespace RalriVio.Pages.Coach
{
    public partial class UserDetailsPage : ContentPage
    {
        public UserDetailsPage()
        {
            InitializeComponent();
        }
    }
}
