/*
 * Holds the relative request paths for games, practices, venues, team privacy settings,
 * attachments, cross-references and a calendar feed as public static strings. Most start with
 * 'Schedule/'. Many end with a slash, so text appended to them forms its own path segment. A
 * caller reads a field and joins it to a base address.
 */
namespace RalriVio.CoachApiCall.CoachEndpoints
{
    public class ScheduleEndPointCoach
    {
        public static string SCHEDULE_GET_PRACTICE_SCHEDULES = "Schedule/GetPracticeSchedules";
        public static string SCHEDULE_GET_SCHEDULES = "Schedule/GetSchedules/";
        public static string SCHEDULE_GET_SCHEDULES_ALL_SCHOOLS = "Schedule/GetSchedulesAllSchools/";
        public static string SCHEDULE_GET_TEAM_PRIVACY_SETTINGS = "Schedule/GetTeamPrivacySettings/";
        /// <summary>
        /// The field says UPDATE_PRIVACY_SETTINGS, but the path names UpdateTeamPrivacySettings.
        /// Unlike the matching GET path above, it has no trailing slash.
        /// </summary>
        public static string SCHEDULE_UPDATE_PRIVACY_SETTINGS =  "Schedule/UpdateTeamPrivacySettings";
        public static string SCHEDULE_GET_ALL_VENUES =  "Schedule/GetAllVenues";
        public static string SCHEDULE_GET_ALL_GAMES_TYPE = "Schedule/GetAllGameTypes/";
        public static string SCHEDULE_IS_FACILITY_AVAILABLE = "Schedule/IsFacilityAvailable/";
        public static string SCHEDULE_DELETE_CANCELED_GAME_BY_ID = "Schedule/DeleteCanceledGameById/";
        public static string SCHEDULE_CANCEL_SCHEDULE_BY_ID = "Schedule/CancelScheduleByID/";
        public static string SCHEDULE_DELETE_GAME_BY_ID = "Schedule/DeleteGameById/";
        public static string SCHEDULE_POSTPONE_SCHEDULE_BY_ID = "Schedule/PostponeScheduleByID/";
        /// <summary>
        /// Despite its RESCHEDULE name, this path calls UnpostponeScheduleByID, which pairs with
        /// the postpone path above.
        /// </summary>
        public static string SCHEDULE_RESCHEDULE_BY_ID = "Schedule/UnpostponeScheduleByID/";
        /// <summary>
        /// This field differs from the one above only by the missing underscore in BYID, and it is
        /// the one that reaches RescheduleGameById.
        /// </summary>
        public static string SCHEDULE_RESCHEDULE_BYID = "Schedule/RescheduleGameById/";
        public static string SCHEDULE_GET_GAME_ATTACHMENT = "Schedule/GetGameAttachment";
        public static string SCHEDULE_DELETE_GAME_ATTACHMENT = "Schedule/DeleteGameAttachment";
        public static string SCHEDULE_GET_TODAY_EVENTS_MOBILE = "Schedule/GetTodaysEventsMobile";
        public static string SCHEDULE_CANCEL_PRACTICE_BY_ID = "Schedule/CancelPracticeById";
        public static string SCHEDULE_UPDATE_PRACTICE = "Schedule/UpdatePractice";
        public static string SCHEDULE_UPDATE_SCHEDULE = "Schedule/UpdateSchedule";
        public static string SCHEDULE_DELETE_GAME_XREF  = "Schedule/DeleteGameXref";
        public static string SCHEDULE_ADD_EDIT_GAME_XREF  = "Schedule/AddEditGameXref";
        public static string SCHEDULE_GET_GAME_XREF  = "Schedule/GetGameXref";
        public static string SCHEDULE_GET_SINGLE_GAME_MOBILE_BY_GUID  = "Schedule/GetSingleGameMobileByGuid";
        public static string SCHEDULE_GET_SINGLE_PRACTICE_MOBILE_BY_GUID  = "Schedule/GetSinglePracticeMobileByGuid";
        /// <summary>
        /// Unlike the other paths here, this one sits under the plural 'Schedules/' root and names
        /// an .aspx page rather than an action. It cannot be built by changing the action name on a
        /// 'Schedule/' path.
        /// </summary>
        public static string SCHEDULES_ICAL_FEED_DOT_ASPX  = "Schedules/iCalFeed.aspx";

    }
}
