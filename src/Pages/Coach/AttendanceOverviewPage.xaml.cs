/*
 * MAUI content page whose layout comes entirely from its XAML, compiled at build time.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace RalriVio.Pages.Coach {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AttendanceOverviewPage : ContentPage
    {
        public AttendanceOverviewPage()
        {
            // Builds the XAML-declared controls; named elements are null before this call.
            InitializeComponent();
        }
    }
}
