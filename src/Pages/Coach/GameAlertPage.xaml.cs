namespace RalriVio.Pages.Coach;

/// <summary>
/// A game alert opened from a notification: the game's details, the fields changed in the last
/// 48 hours in red, and its attachment. App builds it with a GameAlertPageModel as its
/// BindingContext.
/// </summary>
public partial class GameAlertPage : ContentPage
{
    public GameAlertPage()
    {
        InitializeComponent();
    }
}
