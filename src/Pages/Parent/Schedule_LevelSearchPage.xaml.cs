namespace RalriVio.Pages.Parent;

/// <summary>
/// Fourth step of the schedule search: a level of the chosen sport (Schedule_LevelSearchPageModel).
/// </summary>
public partial class Schedule_LevelSearchPage : ContentPage
{
    public Schedule_LevelSearchPage()
    {
        InitializeComponent();
    }
}
