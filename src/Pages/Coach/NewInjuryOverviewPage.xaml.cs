using CommunityToolkit.Maui.Views;
using RalriVio.Services;

namespace RalriVio.Pages.Coach;

public partial class NewInjuryOverviewPage : ContentView
{
    private sealed partial class re
    {
        /// <summary>
        /// This constructor body sets no state; instances hold only field defaults and
        /// initializers.
        /// </summary>
        public re()
        {
        }
    }
}
