namespace LorvaRel.Objects
{
    /// <summary>
    /// A student of the attendance tracker with the day's status: "P" present, "U" unexcused,
    /// "E" excused; anything else is unmarked.
    /// </summary>
    public class StudentAttendanceInfoObject
    {
        public int StudentLinkId { get; set; }
        public string StudentFirstName { get; set; }
        public string StudentMiddleName { get; set; }
        public string StudentLastName { get; set; }
        public string Grade { get; set; }
        /// <summary>"M", "F" or another code, as the attendance row shows it.</summary>
        public string Gender { get; set; }
        public string AttendanceStatus { get; set; }
    }
}
