namespace RalriVio.Pages.Coach;

/// <summary>
/// Picks one or more schools (SchoolMultiOptionPageModel): a tap on a row toggles it, and the
/// continue button hands the chosen schools back through OnItemSelect.
/// </summary>
public partial class SchoolMultiOptionPage : ContentPage
{
    public SchoolMultiOptionPage()
    {
        InitializeComponent();
    }
}
