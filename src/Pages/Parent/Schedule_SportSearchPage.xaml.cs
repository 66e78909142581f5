namespace RalriVio.Pages.Parent;

/// <summary>
/// Third step of the schedule search: a sport of the chosen school (Schedule_SportSearchPageModel).
/// </summary>
public partial class Schedule_SportSearchPage : ContentPage
{
    public Schedule_SportSearchPage()
    {
        InitializeComponent();
    }
}
