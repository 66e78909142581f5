namespace LorvaRel.Objects
{
    /// <summary>
    /// The answer to the event attendance filter request; the app reads no field of it.
    /// </summary>
    public class EventAttendanceTrackerSettingsResponse
    {
    }
}
