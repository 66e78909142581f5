namespace RalriVio.Pages.Coach;

/// <summary>
/// The coach's instructions for adding a schedule's iCal feed to a calendar app, with the feed's
/// address to copy (SyncCalendarInstructionPageModel).
/// </summary>
public partial class SyncCalendarInstructionPage : ContentPage
{
    public SyncCalendarInstructionPage()
    {
        InitializeComponent();
    }
}
