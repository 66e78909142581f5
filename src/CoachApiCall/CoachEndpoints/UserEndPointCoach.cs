/*
 * Holds the relative route strings for the User calls, each a path beginning with "User/". Every
 * member is a public static string field rather than const or readonly, so all callers read one
 * shared value, and an assignment anywhere changes it for every later caller. Routes that end in a
 * slash are shaped to have a value appended as the next path segment. Routes without a trailing
 * slash are complete as written.
 */
namespace RalriVio.CoachApiCall.CoachEndpoints
{
    /// <summary>
    /// Only static members are declared, so the routes are read through the type name and an
    /// instance carries no state of its own.
    /// </summary>
    public class UserEndPointCoach
    {

        /// <summary>
        /// The empty constructor sets nothing, and creating an instance has no effect on the static
        /// routes.
        /// </summary>
        public UserEndPointCoach()
        {

        }

        /// <summary>
        /// The $ prefix has no placeholders, so the value is the literal text, and with no trailing
        /// slash the path is used whole.
        /// </summary>
        public static string USER_GET_SCHOOLS = $"User/GetMySchools";
        /// <summary>
        /// Ends in a slash, so appending a value such as 5 gives
        /// "User/GetSportsOfSelectedSchool/5", and the value becomes its own segment.
        /// </summary>
        public static string USER_GET_SPORTS = "User/GetSportsOfSelectedSchool/";
        public static string USER_GET_LEVELS = "User/GetLevelsOfSelectedSchoolAndSport/";
        public static string USER_GET_TEAMS = "User/GetTeamsOfSelectedSchoolAndSportAndLevel/";
        public static string USER_GET_PERFORMANCE_TRACKER = "User/GetPerformanceTrackedItems/";
        public static string USER_GET_ATHLETE_PERFORMANCE_TRACKER = "User/GetAthlete_PerformanceTrackerList/";
        /// <summary>
        /// Unlike its GET-prefixed neighbours with slashes, this route names a modify action and
        /// has no trailing slash, so it is used exactly as written.
        /// </summary>
        public static string USER_GET_MODIFY_PERFORMANCE_TRACKER_ITEM = "User/ModifyPerformanceTrackerItem";
        public static string USER_GET_ATTENDANCE_LEVEL_TYPE = "User/GetAttendanceLevelType/";
        public static string USER_GET_ATTENDANCE_TRACKER_SETTINGS = "User/GetAttendanceTrackerSettings/";
        public static string USER_GET_ATTENDANCE_LEVEL_REPEAT_MAX_ENTRY = "User/GetAttendanceLevelRepeatMaxEntry/";
        public static string USER_GET_STUDENTS_FOR_ATTENDANCE_TRACKER = "User/GetStudentsForAttendanceTracker/";
        /// <summary>
        /// Ends in a slash, unlike the modify route above it, so any value joined to it lands in a
        /// new path segment rather than extending the action name.
        /// </summary>
        public static string USER_MODIFY_ATTENDANCE = "User/ModifyAttendance/";
        public static string USER_GET_STATES_ALL_SCHOOL = "User/GetStates_AllSchool";
        public static string USER_GET_DISTRICTS_OF_STATE = "User/GetDistrictsOfState/";
        public static string USER_GET_SCHOOL_OF_DISTRICTS = "User/GetSchoolsOfDistrict/";
        public static string USER_GET_SCHOOLS_OF_STATE = "User/GetSchoolsOfState/";
        public static string USER_GET_ALL_SPORTS_IN_SCHOOL = "User/GetAllSportsInSchool/";
        public static string USER_GET_TEAM_BY_SCHOOL_SPORT = "User/GetTeamsBySchoolSport/";
        public static string USER_GET_EMPLOYEE_DELETION_MESSAGE = "User/GetEmployeeDeletionMessage";
        public static string USER_GET_FA_EQUIPMENT_COUNT = "User/GetFAEquipmentCount";
        public static string USER_GET_FA_EQUIPMENT = "User/GetFAEquipment";
        public static string USER_GET_FA_EQUIPMENT_ITEMS = "User/GetFAEquipmentItems";
        public static string USER_GET_SCHOOLS_OR_STUDENTS_FOR_CHECKING_IN_OUT_EQUIPMENT = "User/GetSchoolsOrStudentsForCheckingInOutEquipment";
        public static string USER_CHECKING_IN_OUT_FA_EQUIPMENT_ITEMS = "User/CheckInOutFAEquipmentItem";
        public static string USER_GET_POSITIONS = "User/GetPositions";
        public static string USER_GET_USER_BY_NAME = "User/GetUsersByName/";
        public static string USER_GET_USER_FOR_COMPOSE_MESSAGES = "User/GetUsersForComposeMessages/";

        /// <summary>
        /// Each of these compose-message routes ends in a slash, so each expects a following
        /// segment in the same way as the selected-school routes.
        /// </summary>
        public static string USER_GET_SPORTS_OF_SCHOOLS = "User/GetSportsOfSchools/";
        public static string USER_GET_LEVELS_FOR_COMPOSEMESSAGE = "User/GetLevelsForComposeMessage/";
        public static string USER_GET_TEAMS_FOR_COMPOSE_MESSAGE = "User/GetTeamsForComposeMessage/";
        public static string USER_GET_ATHLETE_PERFORMANCE_TRACKER_BY_DATE = "User/GetAthlete_PerformanceTrackerListByDate/";
        public static string USER_GET_USER_DEFAULT_YEAR = "User/GetUsersDefaultYear";
        public static string USER_UPDATE_DEFAULT_YEAR = "User/UpdateDefaultYear";
        public static string USER_GET_SCHOOL_LEVEL = "User/GetSchoolLevel";
        public static string USER_GET_COMPLIANCE = "User/GetUserCompliance";
        public static string USER_SEARCH_BY_NAME = "User/SearchByName";
        public static string USER_GET_USER_ATTENDANCE_TRACKER_PERMISSION = "User/GetUserAttendanceTrackerPermission";
        public static string USER_GET_USER_DETAIL_INFO = "User/GetUserDetailInfo";
        public static string USER_CHECK_USER_FINE_ARTS_ACTIVE = "User/CheckUserFineArtsActive";
        public static string USER_UPDATE_DEVICE_NOTIFICATION_TOKEN = "User/UpdateDeviceNotificationToken";
        /// <summary>
        /// These short routes still end in a slash, so appended text becomes a segment:
        /// "User/Info/" plus "abc" gives "User/Info/abc".
        /// </summary>
        public static string USER_PROVIDER = "User/Provider/";
        public static string USER_INFO = "User/Info/";
        public static string USER_GET_USER_ATHLETIC_FORMS_PERMISSION = "User/GetUserAthleticFormsPermission";
        public static string USER_GET_SYSTEM_NEW_RELIC_SETTINGS = "User/GetSystemNewRelicSettings";
        public static string USER_GET_FINE_ARTS_EQUIPMENT_IMAGE = "User/GetFAEquipmentImage";
        public static string USER_CAN_USER_VIEW_CONFIDENTIAL_FORMS = "User/CanUserViewConfidentialForms";
        /// <summary>
        /// Same routes as USER_GET_USER_BY_NAME and USER_GET_USER_FOR_COMPOSE_MESSAGES, under the
        /// names the GET forms use: the values follow as path segments.
        /// </summary>
        public static string USER_GET_USERS_BY_NAME = "User/GetUsersByName/";
        public static string GET_USERS_FOR_COMPOSE_MESSAGES = "User/GetUsersForComposeMessages/";
        /// <summary>
        /// Has no trailing slash, so unlike the two path-segment routes just above it, the path is
        /// complete as written.
        /// </summary>
        public static string USER_UPDATE_EXTRAEQUIPMENT_AT_SCHOOLSPORTPOS = "User/UpdateExtraEquipmentAtSchoolSportPositions";
        /// <summary>
        /// The calls shared with the website take their criteria in a posted body, never in the
        /// path.
        /// </summary>
        public static string USER_WEBSITE_GET_ATTENDANCE_TRACKER_SETTINGS_WEBSITE = "User/GetAttendanceTrackerSettingsWebsite";
        public static string USER_WEBSITE_GET_EVENT_ATTENDANCE_FILTER = "User/GetEventAttendanceFilter";
        public static string USER_WEBSITE_GET_STUDENT_INFORMATION_TO_TRACK_ATTENDANCE = "User/GetStudentInformationToTrackAttendance";
        /// <summary>
        /// Differs from the route above only by its final s, so the two are distinct paths and must
        /// not be swapped.
        /// </summary>
        public static string USER_WEBSITE_GET_STUDENT_INFORMATION_TO_TRACK_ATTENDANCES = "User/GetStudentInformationToTrackAttendances";
        public static string USER_WEBSITE_SAVE_ATTENDANCE_TRACKER_ENTRIES = "User/SaveAttendanceTrackerEntries";
        public static string USER_WEBSITE_GET_YEAR_WEBSITE_LIST = "User/GetYearWebsiteList";
        public static string USER_WEBSITE_SEARCH_ATTENDANCE_YEAR = "User/SearchAttendanceYear";
        public static string USER_WEBSITE_SEARCH_FA_ATTENDANCE_YEAR = "User/SearchFAAttendanceYear";
    }
}
