namespace RalriVio.Pages.Coach;

/// <summary>
/// The athlete's open injuries to pick from; its BindingContext is a
/// PreExistingInjuryListPageModel.
/// </summary>
public partial class PreExistingInjuryListPage : ContentPage
{
    public PreExistingInjuryListPage()
    {
        InitializeComponent();
    }
}
