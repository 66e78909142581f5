namespace RalriVio.Pages.Emr.Treatment;

/// <summary>
/// The pro version's page to add or modify a treatment; its BindingContext is an
/// EMRAddTreatmentPageModel.
/// </summary>
public partial class EMRAddTreatmentPage : ContentPage
{
    public EMRAddTreatmentPage()
    {
        InitializeComponent();
    }
}
