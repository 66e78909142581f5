namespace RalriVio.Pages.Parent;

/// <summary>
/// First step of the schedule search: a state, then a district of it (Schedule_DistrictSearchPageModel).
/// </summary>
public partial class Schedule_DistrictSearchPage : ContentPage
{
    public Schedule_DistrictSearchPage()
    {
        InitializeComponent();
    }
}
