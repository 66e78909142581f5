using CommunityToolkit.Maui;
using Microsoft.Maui.Controls;
using Mopups.Interfaces;
using Mopups.PreBuilt;
using RalriVio.ControlTemplates;
using RalriVio.Extras;
using RalriVio.Helpers;
using RalriVio.Model;
using RalriVio.Models.Rehab;
using RalriVio.PopUps;

namespace RalriVio.Pages.Coach
{
    public partial class NewInjuryPage : ContentPage
    {
        private sealed partial class rm
        {
        }
    }
}
