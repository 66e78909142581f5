using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace RalriVio.Pages.Coach
{
    public partial class PublicPerformanceTrackerDetailPage : ContentPage
    {
        /// <summary>
        /// Code-behind for the XAML page; the x:Class value must match this class's full name.
        /// </summary>
        public PublicPerformanceTrackerDetailPage()
        {
            // Must run first so PerformanceTrackerListView exists before any use.
            InitializeComponent();
        }
    }
}
