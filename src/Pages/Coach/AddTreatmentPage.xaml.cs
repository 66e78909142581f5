namespace RalriVio.Pages.Coach;

/// <summary>
/// The page to add or modify a treatment; its BindingContext is an AddTreatmentPageModel.
/// </summary>
public partial class AddTreatmentPage : ContentPage
{
    public AddTreatmentPage()
    {
        InitializeComponent();
    }
}
