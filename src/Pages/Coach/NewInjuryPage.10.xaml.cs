using CommunityToolkit.Maui.Views;
using Microsoft.Maui.ApplicationModel;

namespace RalriVio.Pages.Coach
{
    public partial class NewInjuryPage : ContentPage
    {
        private sealed partial class rv
        {
            public rv()
            {
            }
        }
    }
}
