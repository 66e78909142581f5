namespace LorvaRel.Objects
{
    /// <summary>
    /// Criteria of the attendance tracker calls. The id lists go as comma separated text.
    /// </summary>
    public class AttendanceTrackerRequest
    {
        public Guid UserGUID { get; set; }
        public int UserID { get; set; }
        public int SchoolUserID { get; set; }
        public int SchoolYear { get; set; }
        public string SchoolIDs { get; set; }
        public string SportIDs { get; set; }
        public string LevelIDs { get; set; }
        public string TeamIDs { get; set; }
        public string DateRange { get; set; }
        public DateTime AttendanceDate { get; set; }
        public int AttendanceLevelRepeatEntry { get; set; }
        public int AttendanceLevelTypeID { get; set; }
        public short? AttendanceLevelType { get; set; }
        /// <summary>0 or 1; callers give it as int or uint.</summary>
        public long ModeType { get; set; }
    }
}
