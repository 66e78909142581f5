namespace RalriVio.Pages.Emr.Injury;

/// <summary>
/// The pro version's form to record or modify an injury; its BindingContext is an
/// EMRNewInjuryPageModel.
/// </summary>
public partial class EMRNewInjuryPage : ContentPage
{
    public EMRNewInjuryPage()
    {
        InitializeComponent();
    }
}
