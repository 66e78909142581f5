/*
 * Holds the pieces used to build request query strings. QUESTION_MARK and AMPERSAND are
 * separators, and every other field is a key prefix that ends in "=" so that the value can be
 * added straight after it. The keys are sent exactly as written, including their mixed casing,
 * such as "NotificationId=" beside "userId=".
 */
namespace RalriVio.PublicApiCall
{
    public class PublicAttribute
    {
        /// <summary>
        /// QUESTION_MARK opens the query and AMPERSAND goes before each later pair, as in
        /// "?NotificationId=5&amp;UserGuid=&lt;guid&gt;".
        /// </summary>
        public static string QUESTION_MARK = "?";
        public static string AMPERSAND = "&";

        /// <summary>
        /// GetSchoolsByAccountID puts this between "AccountID=" and the guid, which gives
        /// "AccountID=+&lt;guid&gt;".
        /// </summary>
        public static string PLUS = "+";


        public static string PARENT_ID = "ParentID=";

        public static string GAME_ID = "GameId=";
        public static string GAME_ATTACHMENT_ID = "GameAttachmentId=";

        public static string FAVORITE_SCHEDULE_ID = "favoriteScheduleId=";

        public static string TEAM_ID = "TeamID=";


        public static string SCHOOL_ID = "schoolId=";

        public static string SPORT_ID = "sportId=";

        public static string LEVEL_ID = "levelId=";


        /// <summary>
        /// SCHOOL_NAME and DISTRICT_ID are used by GetSchoolsByName. The district pair is added
        /// only when a district id is given.
        /// </summary>
        public static string SCHOOL_NAME = "SchoolName=";

        public static string DISTRICT_ID = "DistrictId=";

        /// <summary>
        /// GetSchoolsByAccountID sets this from CommonHelper.ConvertToString(true).
        /// </summary>
        public static string IS_DEFAULT_DATE_FORMAT = "IsDefaultDateFormat=";


        public static string ACCOUNT_ID = "AccountID=";

        public static string IS_MESSAGE = "IsMessage=";
        public static string OFFSET = "Offset=";


        public static string PAGE_SIZE = "PageSize=";

        /// <summary>
        /// Keys every messenger call that builds a query string. SendMessage carries the id in its
        /// JSON body instead.
        /// </summary>
        public static string NOTIFICATION_ID =  "NotificationId=";

        public static string FILE_NAME = "fileName=";


        public static string DISTRICT_GUID = "districtGuid=";


        public static string SEASON_ID = "SeasonId=";
        
        public static string HEALTHCARE_PARTNER_LOGO = "HealthcarePartnerLogo=";


        public static string ONLINE_FORM_ID = "OnlineFormId=";


        public static string ATHLETE_GUID = "AthleteGuid=";

        public static string ORIGIN = "origin=";
        
        public static string PRACTICE_ID = "PracticeId=";


        /// <summary>
        /// Both USER_ID and USER_GUID carry the current user's guid. GetAttachments uses "userId=",
        /// and LeaveGroup and UpdateMessageThread use "UserGuid=".
        /// </summary>
        public static string USER_ID = "userId=";

        public static string USER_GUID = "UserGuid=";
        
        /// <summary>
        /// UpdateMessageThread fills this with the SenderID of the selected message.
        /// </summary>
        public static string RECIPIENT_GUID = "RecipientGuid=";
        
        public static string MESSAGE_THREAD_OPTIONS = "MessageThreadOptions=";

        public static string PRACTICE_GUID = "PracticeGuid=";
        
        public static string GAME_GUID = "GameGuid=";
        
        public static string HISTORY_ID = "HistoryID=";

        public static string EMAIL = "Email=";

        public static string PLATFORM = "platform=";

        public static string TOKEN = "token=";
        public static string IS_ANDROID = "isAndroid=";

        public static string KEY = "key=";

        public static string STUDENT_MAIN_ITEM_ID = "StudentMainItemID=";

        public static string SEND_GAME_UPDATE = "SendGameUpdate=";
        public static string SEND_GAME_SCORE_SUMMARY_UPDATE = "SendGameScoreSummaryUpdate=";
        public static string SEND_GAME_ALERT = "sendGameAlert=";


        public static string IS_GROUP = "IsGroup=";

        public static string RECIPIENT_ID = "RecipientID=";

        public static string EMAIL_ADDRESS  = "emailAddress=";

        public static string STUDENT_ID = "StudentID=";

    }
}
