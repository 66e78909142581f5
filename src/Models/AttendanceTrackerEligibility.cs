/*
 * Three boolean flags, one each for district, athletics and fine-arts attendance tracking.
 */
namespace RalriVio.Models
{
    public class AttendanceTrackerEligibility
    {
        public bool AttendanceTrackerEnableForDistrict { get; set; }
        public bool IsAthleticsAttendanceTrackerEnabled { get; set; }
        public bool IsFineArtsAttendanceTrackerEnabled { get; set; }
    }
}
