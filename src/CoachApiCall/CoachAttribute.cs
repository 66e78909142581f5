/*
 * Holds the fixed text pieces used to build query strings for coach API calls. Separators join URL
 * parts, and key prefixes already end in an equals sign, so a caller only appends the value. A URL
 * is built by plain concatenation: the endpoint, then QUESTION_MARK, then a key such as
 * DISTRICT_ID and its value, with AMPERSAND before each further pair.
 */
using System;

namespace RalriVio.CoachApiCall
{
    /// <summary>
    /// Every member is a static field read straight from the type, so no instance is needed. The
    /// fields are not readonly, so a reassignment at runtime changes every URL built after it.
    /// </summary>
    public class CoachAttribute
    {
        /// <summary>
        /// In a standard query string, QUESTION_MARK comes once after the endpoint path and
        /// AMPERSAND comes before each later key.
        /// </summary>
        public static String QUESTION_MARK = "?";
        public static String AMPERSAND = "&";
        public static String PLUS = "+";
        public static String SLASH = "/";
        /// <summary>
        /// Each key prefix ends in an equals sign, so DISTRICT_ID followed by 12 gives
        /// districtId=12. The value text is appended exactly as the caller supplies it.
        /// </summary>
        public static String DISTRICT_GUID = "districtGuid=";
        public static String NAME = "Name=";
        public static String YEAR = "Year=";
        public static String DOB = "DOB=";
        public static String SID = "SID=";
        public static String NOTE_NAME = "NoteName=";
        public static String ATHLETE_FILE_ID = "athleteFileId=";
        public static String CONTENT_TYPE = "contentType=";
        public static String FILE_PATH = "filePath=";
        public static String FORM_ID = "FormId=";
        public static String ONLINE_FORM_YEAR = "OnlineFormYear=";
        public static String FORM_START_DATE = "FormStartDate=";
        public static String USER_LOGIN_ID = "UserLoginId=";
        public static String IS_CONFIDENTIAL = "IsConfidential=";
        public static String SCHOOL_ID_CSV = "schoolIdCsv=";
        public static String SCHOOL_ID = "schoolId=";
        public static String SPORT_ID = "sportId=";
        public static String LEVEL_ID = "levelId=";
        public static String TEAM_ID = "teamId=";
        public static String GENDER = "gender=";
        public static String MODE_TYPE = "ModeType=";
        public static String USER_ID = "UserId=";
        public static String USER_TYPE_ID = "userTypeID=";
        public static String NOTIFICATION_ID = "NotificationId=";
        /// <summary>
        /// The key text is sent exactly as written, so USER_GUID and USER_GUID_CAPITAL produce
        /// different query keys even though they differ only in letter case.
        /// </summary>
        public static String USER_GUID = "UserGuid=";
        public static String RECIPIENT_GUID = "RecipientGuid=";
        /// <summary>
        /// The key this emits is MessageThreadOptions=, without the word Guid that appears in the
        /// field name.
        /// </summary>
        public static String MESSAGE_THREAD_OPTIONS_GUID = "MessageThreadOptions=";
        public static String FILE_NAME = "fileName=";
        /// <summary>
        /// DISTRICT_ID and DISTRICT__ID are distinct keys, districtId= and District_ID=, so
        /// choosing the other one changes the key the server receives.
        /// </summary>
        public static String DISTRICT_ID = "districtId=";
        public static String DISTRICT__ID = "District_ID=";
        public static String IS_ELIGIBLE = "isEligible=";
        public static String MODE = "Mode=";
        public static String SCHOOL_YEAR = "schoolYear=";
        public static String MESSAGE_TYPE = "MessageType=";
        public static String NOTIFICATION_TYPE = "NotificationType=";
        public static String PARAMETER_2 = "parameter2=";
        public static String PARAMETER_1 = "parameter1=";
        public static String GAME_ID = "GameID=";
        public static String USER_NAME = "userName=";
        public static String DATE = "date=";
        public static String GAME_ATTACHMENT_ID = "GameAttachmentId=";
        public static String INVENTORY_TYPE = "inventoryType=";
        public static String ACTIVITY_ID = "activityID=";
        public static String EQUIPMENT_ID = "equipmentId=";
        public static String IS_LOANED = "isLoaned=";
        public static String NAME_SEARCH = "nameSearch=";
        public static String INSTRUMENT_ID = "instrumentId=";
        public static String ATHLETE_ID = "athleteId=";
        public static String LOANED_SCHOOL_ID = "loanedSchoolId=";
        public static String IS_CHECKING_OUT = "isCheckingOut=";
        public static String EMAIL = "email=";
        public static String PRACTICE_ID = "PracticeId=";
        public static String PRACTICE_GUID = "PracticeGuid=";
        public static String GAME_GUID = "GameGuid=";
        public static String ITEM_ID = "itemId=";
        public static String IS_ATHLETE = "IsAthlete=";
        public static String START_DATE = "startDate=";
        public static String END_DATE = "endDate=";
        public static String RECIPIENT_ID = "RecipientId=";
        public static String CHAT_ID = "chatId=";
        public static String ATHLETE_GUID = "athleteGuid=";
        public static String USER_GUID_CAPITAL = "UserGUID=";
        public static String IS_GROUP = "IsGroup=";
        public static String MAIN_ITEM_ID = "mainItemId=";
        public static String START_YEAR = "startYear=";
        public static String ENTER_YEAR = "EnterYear=";
        public static String PAGE = "Page=";
        public static String PAGE_ID = "PageID=";
        public static String INJURY_ID = "injuryId=";
        /// <summary>
        /// Unlike the key fields, PICTURE has no trailing equals sign, so appending a value right
        /// after it does not form a key=value pair.
        /// </summary>
        public static String PICTURE = "Picture";
        /// <summary>
        /// The short keys are emitted exactly as written, including the mixed case of Sp= and Tm=
        /// and the all-uppercase TZ=.
        /// </summary>
        public static String D = "D=";
        public static String S = "S=";
        public static String SP = "Sp=";
        public static String P = "P=";
        public static String TM = "Tm=";
        public static String TZ = "TZ=";
        public static String TYPE = "type=";
        public static String ID = "Id=";
        public static String ACTIVE = "active=";
        public static String STUDENT_ID = "studentID=";
        public static String PAGE_NUMBER = "pageNumber=";
        public static String SEARCH_TEXT = "searchText=";
        public static String HEALTH_ACTION = "healthAction=";
        public static String CUSTOM_TEXT = "customText=";
        public static String HAVE_PARENTAL_CONSENT = "HaveParentalConsent=";
        public static String SEASON_ID = "seasonId=";
        public static String DISTRICT_ID_OF_CHAT = "DistrictIdOfChat=";
        /// <summary>
        /// IMAGE_NAME emits fName=, which does not match the field name.
        /// </summary>
        public static String IMAGE_NAME = "fName=";
        public static String FILE_ID = "fileId=";
        public static String INJURY_GUID = "injuryGuid=";
        public static String IS_ACTIVE = "IsActive=";
    }
}
