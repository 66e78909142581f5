namespace LorvaRel.Objects
{
    /// <summary>
    /// Attendance tracker settings; the flags come as 1 (on) or 0 (off).
    /// </summary>
    public class AttendanceTrackerSettingsResponse
    {
        public int IsTrackMinutes { get; set; }
        public int IsNoteToParent { get; set; }
        public int DefaultMinutes { get; set; }
    }
}
