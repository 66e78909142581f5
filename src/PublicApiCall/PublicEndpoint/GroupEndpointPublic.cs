/*
 * Holds the routes under "Group/". The last two end in "/" so that an ID is added as a path
 * segment.
 */
namespace RalriVio.PublicApiCall.PublicEndpoint
{
    public class GroupEndpointPublic
    {
        public static string GROUP_GET_SPORTS = "Group/GetSports";
        public static string GROUP_GET_LEVELS = "Group/GetLevels";
        public static string GROUP_GET_TEAMS = "Group/GetTeams";
        public static string GROUP_GET_TEAM_BY_ID = "Group/GetTeamById/";
        public static string GROUP_GET_TEAMS_BY_STUDENT_ID = "Group/GetTeamsByStudentID/";
    }
}
