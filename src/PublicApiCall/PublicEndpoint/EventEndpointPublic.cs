/*
 * Holds the relative routes under "Event/" for schedules, favorites, game and practice details and
 * attachments. Callers append a query string to them and pass them to the REST helpers.
 */
namespace RalriVio.PublicApiCall.PublicEndpoint
{
    public class EventEndpointPublic
    {
        public static string EVENT_GET_FAVORITE_SCHEDULE = "Event/GetFavoriteSchedule";
        public static string EVENT_GET_PUBLIC_SCHEDULE_BY_TEAM_ID = "Event/GetPublicScheduleByTeamID";
        public static string EVENT_DELETE_FAVORITE_SCHEDULE = "Event/DeleteFavoriteSchedule";
        public static string EVENT_GET_GAME_XREFS = "Event/GetGameXrefs";
        public static string EVENT_GET_GAME_ATTACHMENT = "Event/GetGameAttachment";
        public static string EVENT_GET_ALERT_GAME_DETAIL_BY_ID = "Event/GetAlertGameDetailByID";
        public static string EVENT_GET_ALERT_PRACTICE_DETAIL_BY_ID = "Event/GetAlertPracticeDetailByID";
        public static string EVENT_UPDATE_FAVORITE_SCHEDULE_PREFERENCE = "Event/UpdateFavoriteSchedulePreference";
        /// <summary>
        /// The count 5 is part of the route name, so callers do not send it as a parameter.
        /// </summary>
        public static string EVENT_GET_NEXT_5_EVENTS_BY_ACCOUNT_ID = "Event/GetNext5EventsByAccountID";
        public static string EVENT_SAVE_FAVORITE_SCHEDULE = "Event/SaveFavoriteSchedule";
    }
}
