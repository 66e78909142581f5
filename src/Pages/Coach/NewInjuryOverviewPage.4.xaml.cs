using CommunityToolkit.Maui.Core.Extensions;
using LorvaRel.Objects;
using LorvaRelPortable;
using RalriVio.Communication;

namespace RalriVio.Pages.Coach;

public partial class NewInjuryOverviewPage : ContentView
{
    public NewInjuryOverviewPage()
    {
        // Builds the XAML-defined layout; named controls are null until this runs.
        InitializeComponent();
    }
}
