namespace LorvaRel.Objects
{
    /// <summary>
    /// One attendance entry sent when attendance is saved.
    /// </summary>
    public class AttendanceTrackerItem
    {
    }
}
