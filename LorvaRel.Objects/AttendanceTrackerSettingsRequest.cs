namespace LorvaRel.Objects
{
    /// <summary>
    /// Asks for the attendance tracker settings of a school sport; ModeType is 0 or 1.
    /// </summary>
    public class AttendanceTrackerSettingsRequest
    {
        public int SchoolYear { get; set; }
        public int SchoolId { get; set; }
        public int SportId { get; set; }
        public uint ModeType { get; set; }
    }
}
