namespace RalriVio.Pages.Emr.Injury;

/// <summary>
/// The pro version's injury overview, shown as the student overview's view; its BindingContext is
/// an EMRNewInjuryOverviewPageModel.
/// </summary>
public partial class EMRNewInjuryOverviewPage : ContentView
{
    public EMRNewInjuryOverviewPage()
    {
        InitializeComponent();
    }
}
