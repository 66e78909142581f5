namespace RalriVio.Pages.Parent;

/// <summary>
/// Last step of the schedule search: a team, whose schedule opens (Schedule_TeamSearchPageModel).
/// </summary>
public partial class Schedule_TeamSearchPage : ContentPage
{
    public Schedule_TeamSearchPage()
    {
        InitializeComponent();
    }
}
