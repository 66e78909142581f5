/*
 * Push notification type codes kept as decimal strings, so they are compared as text rather than
 * as numbers; every value is distinct.
 */
namespace RalriVio.Helpers
{
    public static class PushNotificationType
    {
        public const string GameAdded = "1";
        public const string GameEdited = "2";
        public const string GameCanceled = "3";
        public const string ScoreUpdated = "4";
        public const string SummaryUpdated = "5";
        public const string NewInjury = "6";
        public const string CampAlert = "7";
        public const string NewMessageToEmployees = "8";
        public const string NewMessageToStudentsParents = "9";
        public const string InjuryNoteToCoach = "10";
        public const string DailyTreatmentNoteToCoach = "11";
        public const string EventStaffMessage = "12";
        /// <summary>
        /// No constant holds 13; the sequence resumes at 14.
        /// </summary>
        public const string PracticeAdded = "14";
        public const string PracticeEdited = "15";
        /// <summary>
        /// Codes 16 through 21 and 24 have no constant here.
        /// </summary>
        public const string InjuryNoteToGuardian = "22";
        public const string TreatmentNoteToGuardian = "23";
        public const string ElectronicFormsNoteToGuardian = "25";
        public const string InjuryAnnouncements = "26";
        public const string TreatmentAnnouncements = "27";
        public const string GroupMessages = "28";
        public const string GeneralAnnouncements = "29";
        public const string MedOutreachMessage = "30";
        
    }
}
