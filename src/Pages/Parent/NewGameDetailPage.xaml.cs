namespace RalriVio.Pages.Parent;

/// <summary>
/// A game's or event's detail (NewGameDetailPageModel): where and when, the teams, the result
/// once played; fields changed since publishing are in red.
/// </summary>
public partial class NewGameDetailPage : ContentPage
{
    public NewGameDetailPage()
    {
        InitializeComponent();
    }
}
