using LorvaRel.Objects;

namespace RalriVio.Pages.Coach;

public partial class NewInjuryOverviewPage : ContentView
{
    public NewInjuryOverviewPage()
    {
        // Builds the XAML-defined layout; named controls are null until this runs.
        InitializeComponent();
    }
}
