using CommunityToolkit.Maui.Views;
using LorvaRel.Objects.Models.Size;
using LorvaRel.Objects.Service;
using RalriVio.Services;
using static LorvaRel.Objects.Models.CompetitionEvents.Injury;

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
