namespace RalriVio.Pages.Coach;

/// <summary>
/// Adds or edits a fine arts event (EditEventPageModel): its school, activity, level and program,
/// venue, times, travel, results, itinerary and privacy.
/// </summary>
public partial class EditEventPage : ContentPage
{
    public EditEventPage()
    {
        InitializeComponent();
    }
}
