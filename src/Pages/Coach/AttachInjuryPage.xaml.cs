namespace RalriVio.Pages.Coach;

/// <summary>
/// Asks whether a chat gets a new injury or an existing one; its BindingContext is an
/// AttachInjuryPageModel.
/// </summary>
public partial class AttachInjuryPage : ContentPage
{
    public AttachInjuryPage()
    {
        InitializeComponent();
    }
}
