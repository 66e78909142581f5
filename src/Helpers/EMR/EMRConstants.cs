namespace RalriVio.Helpers
{
    /// <summary>
    /// Formats of the injury record screens.
    /// </summary>
    public static class EMRConstants
    {
        /// <summary>
        /// How the time columns of an injury row (InjuryTime, ReportTime) are written.
        /// </summary>
        public const string datetimeformat = "HH:mm";
        /// <summary>
        /// The injury time shown when the row has none.
        /// </summary>
        public const string injurydefaulttime = "12:00";
        /// <summary>
        /// The user's time format setting for a 12-hour clock; any other value means 24 hours.
        /// </summary>
        public const string USER_HOUR_12 = "12";
        /// <summary>
        /// Time patterns appended to the user's date format for the 12- and 24-hour clocks.
        /// </summary>
        public const string USER_DATETIME12 = "hh:mm tt";
        public const string USER_DATETIME24 = "HH:mm";
    }
}
