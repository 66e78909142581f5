namespace RalriVio.Pages.Coach;

/// <summary>
/// The coach's schedule search (ScheduleSearchMasterPageModel): the coach's own schools by
/// school, sport, level and team, or other districts by state, district, school, sport and team.
/// </summary>
public partial class ScheduleSearchPage : ContentPage
{
    public ScheduleSearchPage()
    {
        InitializeComponent();
    }
}
