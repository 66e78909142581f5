using CommunityToolkit.Maui;
using Microsoft.Maui.Controls;
using Mopups.Interfaces;
using RalriVio.Helpers;
using RalriVio.Model;

namespace RalriVio.Pages.Coach
{
    public partial class NewInjuryPage : ContentPage
    {
        private sealed partial class rm
        {
        }
    }
}
