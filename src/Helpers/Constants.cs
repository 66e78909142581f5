/*
 * Holds the app's shared constants (environment choice, page and storage key names, MIME types,
 * file extensions, UI sizes and localized picker labels) and the small static helpers that other
 * code calls as Constants.X. The helpers fall into a few groups: string cleanup for phone prefixes
 * and HTML breaks, URL detection that turns plain text into tappable spans, comparison of message
 * lists by position, permission checks by user type, and JPEG recompression with SkiaSharp that
 * first undoes EXIF rotation. The Google and Facebook helpers build OAuth requests from one shared
 * set of client, scope and redirect constants, so those values must stay consistent with each
 * other. Most helpers keep no state. The public static fields are mutable and shared across the
 * app, and the localized labels are copied from AppResources when the type is initialized.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using LorvaRel.Objects.Enums;
using RalriVio.LanguageResource;
using RalriVio.Models;
using RalriVio.Models.APIModel;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Graphics;
using SkiaSharp;
using GUID = System.Guid;

namespace RalriVio.Helpers
{
    /// <summary>
    /// A static class, so it is never instantiated and every member is reached through the type
    /// name. Changing a const value here affects every place that compiled against it.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// The notification types (App.PendingTypeID) that open a single game on the coach's home.
        /// </summary>
        public enum SGModeType
        {
            /// <summary>
            /// The explicit numbers are the values that get matched against incoming type IDs.
            /// Reordering or renumbering the members changes which kind of item a value selects.
            /// </summary>
            SingleGame = 1,
            Schedule = 2,
            Event = 3,
            FineArtsEvent = 4
        }

        /// <summary>
        /// A null object gives an empty string instead of throwing. Any other value is turned into
        /// text by CommonHelper.ConvertToString and then stripped of the TEL prefix, so a stored
        /// value of "TEL|5551234" becomes "5551234".
        /// </summary>
        public static string RemoveTelFromObject(object data)
        {
            if (data != null)
            {
                return RemoveTEl(CommonHelper.ConvertToString(data));
            }

            return string.Empty;
        }

        /// <summary>
        /// Calls string.Replace, which is ordinal and case-sensitive, so only the exact text "TEL|"
        /// is removed and "tel|" stays. Every occurrence is removed, not only a leading one. A null
        /// string throws NullReferenceException; callers that may hold null should use
        /// RemoveTelFromObject.
        /// </summary>
        public static string RemoveTEl(string data)
        {
            return data.Replace(Constants.TEL, System.String.Empty);
        }

        /// <summary>
        /// Turns stored HTML-style breaks into real newlines for plain labels. HandleBackSlash does
        /// the reverse, turning newlines into "&lt;br&gt;".
        /// </summary>
        public static string ReplaceLineBreakWithNewLine(string data)
        {
            if (string.IsNullOrEmpty(data))
            {
                return string.Empty;
            }

            // Replace is ordinal and case-sensitive, so "<BR>" and "<br />" pass through
            // unchanged. Example: "a<br>b&nbsp;c" becomes "a\nb c". Null or empty input gives an
            // empty string.
            return data.Replace(LINE_BREAK_SLASH, "\n").Replace(LINE_BREAK, "\n").Replace("&nbsp;", Constants.SPACE_STRING);
        }

        public static string StringGUID()
        {
            return CommonHelper.ConvertToString(new GUID());
        }

        // This is our environment variables, you'll see across the project "Constants.XXX"
        // 1 = DEVELOPMENT
        // 2 = TESTFLIGHT
        // 3 = PRODUCTION

        public const int CurrentEnvironment = (int)LorvaRel.Objects.Enums.EnvironmentVariables.Production;
        public const int P_ID = 1;

        public const int AlertThresholdDays = 120;
        /// <summary>
        /// The character limit of a note to guardians, as shown in the limit message.
        /// </summary>
        public const int CHAR_COUNT_500 = 500;

        #region BASEURL

        public const string RECAPTCHA = "/recaptcha/";

        public const int SIDE_MENU_WIDTH = 50;

        // Global Constants


        public const string UNDER_SCORE_GRAY = "_gray";
        public const string UNDER_SCORE_WHITE = "_white";
        public const string ASPX = ".aspx";

        public const string MAIL_TO = "mailto:";

        public const string FONT_STYLE_BOLD = "Bold";

        public const string CUSTOM_TEXT_COLOR = "CustomTextColor";

        public const int SECOND_LAST_PAGE = 2;

        public const int TREATMENT_ROW_HEIGHT = 2;

        public const string FONT_STYLE_NONE = "None";
        public const string NULL_STRING = "null";
        public const string ITEM_DATE = "ItemDate";

        public const string CLOSE_BROWSER = "CloseBrowser.aspx";

        public const string UNKNOWN = "Unknown";

        // Global Constants
        public const string STANDARDIZE_SPAIN_CULTURE = "es";
        #endregion

        public const int PARENT_PAGE_SIZE = 500;

        public const int RATE_POPUP_DELAY = 500;

        public const string SPACE_STRING = " ";

        public const int MESSAGE_READ = 1;

        public const string CULTURE_INFO_SPAIN = "es-ES";

        public const int MESSAGE_DELETE = 3;

        #region Message Propeties

        public const int MESSAGE_TO_EMPLOYEE = 8;

        public const int MESSAGE_TO_PARENT_AND_STUDENT = 9;

        public const int COMPOSE_MESSAGE_TYPE = 3;

        public const int NINETY_DEGREE_ROTATION = 90;

        public const int MAX_GUARDIAN_TEXT_LENGTH = 500;
        #endregion

        public const int ZERO_DEGREE_ROTATION = 0;
        public const int NEGATIVE_NINETY_DEGREE_ROTATION = -90;
        public const int PAGE_NUMBER_ONE = 1;

        public const int ALERT_READ = 2;

        public const string FOLDER_ATTACHMENT_FILES = "AttachmentFiles";

        public const string UNDER_SCORE = "_";

        public const string CLOSE_INJURY = "CLOSE INJURY";

        public const string CULTURE_INFO_EN_US = "en-US";

        public const string ACCESS_TOKEN = "access_token";
        public const string UserID = "UserID";
        public const string EMAIL_CONFIRMED = "EmailConfirmed";
        public const int ONE_SECOND = 1000;

        public const int EMR_PRO = 3;
        public const int EMR_BASIC = 2;

        // only used for compose message to get all users attached to the game
        public const int GAME_ADD = 1;

        //only used for compose message to get all users attached to the game
        public const int GAME_EDIT = 2;

        public const int SCORE_UPDATE = 4;

        public const int SUMMARY_UPDATE = 5;

        public const char CHAR_SPACE = ' ';
        public const char CHAR_COMMA = ',';

        /// <summary>
        /// The prefix that RemoveTEl strips. It includes the pipe character, and matching is
        /// case-sensitive.
        /// </summary>
        public const string TEL = "TEL|";

        public const string TEL_COLON = "tel:";

        public const string EMSNewInjuryOverviewPage = "EMSNewInjuryOverviewPage";

        // For Event
        public const string LOCATOIN_VENU = "<b>Location/Venue:</b> ";
        /// <summary>
        /// These event labels carry HTML bold tags and a trailing space, so they render correctly
        /// only where the text is shown as HTML. The value is meant to follow right after the
        /// label, as in OPPONENT_VENU plus the opponent name.
        /// </summary>
        public const string OPPONENT_VENU = "<b>Opponent:</b> ";
        public const string TIME = "<b>Date / Time:</b> ";
        public const string SPECIAL_NOTES_BOLD = "<b>Special Notes:</b> ";
        public const string DETAILS_B = "<b>Details:</b> ";

        /// <summary>
        /// The suffix that TrimStringForCheckBox appends after cutting text to 52 characters, which
        /// gives 56 characters in all.
        /// </summary>
        public const string LEADING_SPACE_THREE_DOTS = " ...";
        public const string LOGGING = "Logging/LogInfo/";

        public const string CHAT_FILES_TEMP_FOLDER = "ChatFiles";

        public const string PDF_FILES = "PDFFiles";

        public const int DELETE_MESSAGE = 2;
        public const int READ_MESSAGE = 1;
        public const int SELECT_ALL_MESSAGE = 0;

        public const string START_BRACKET = "(";

        public const string GAME_ATTACHMENT_PDF = "GameAttachment.pdf";

        public const int Stage = 1;
        public const int FIRST = 1;
        public const int JULY = 7;
        public const int JUNE = 6;
        public const int THIRTY = 30;

        public const string MP_4 = ".mp4";

        public const int THIRTY_FIRST = 31;
        public const int DECEMBER = 12;

        // Used for unified app only 
        public const string EVENT_ON_TREATMENT_ADD_UPDATE = $"{nameof(EVENT_ON_TREATMENT_ADD_UPDATE)}";
        /// <summary>
        /// Each event key is built with nameof from its own identifier, so the string always equals
        /// the constant's name. Renaming a constant also changes the key that subscribers must
        /// match.
        /// </summary>
        public const string EVENT_ON_INJURY_UPDATE = $"{nameof(EVENT_ON_INJURY_UPDATE)}";
        public const string EVENT_ON_UPDATE_EMAIL = $"{nameof(EVENT_ON_UPDATE_EMAIL)}";
        /// <summary>
        /// These hold the integer values of the environment enum, so they can be compared directly
        /// with CurrentEnvironment.
        /// </summary>
        public const int TestFlight = (int)LorvaRel.Objects.Enums.EnvironmentVariables.TestFlight;
        public const int Production = (int)LorvaRel.Objects.Enums.EnvironmentVariables.Production;
        public const int NOTIFICATION_PREFERENCE_HEIGHT = 300;
        public const int NOTIFICATION_PREFERENCE_HEIGHT_SINGLE_ROW = 60;
        public const int NOTIFICATION_PREFERENCE_MAXIMUM_ROW = 5;
        /// <summary>
        /// Both timers are in milliseconds: 3000 is three seconds and 30000 is thirty seconds.
        /// </summary>
        public const int ApiRecallTimerInMiliSeconds = 3000;
        public const int ApiRecallTimerInMiliSecondsMessageList = 30000;
        public const int DelayBeforeGoBack = 3000;
        public const int ListHeightOfEvent = 50;
        public const int PAGE_SIZE = 50;
        public const string DEFAULT_DATE = "01/01/0001";
        public const string OR_SIGN = "||";
        public const string LORVAREL_PRIVACY_POLICY = "https://lorvarel.com/Home/PrivacyPolicy";
        public const string CST_TIMEZONE_STRING = "US/Central";
        public const string NO_NOTIFICATION = "NO_NOTIFICATION";
        public const bool SHOW_GUARDIAN_ON_ADD_UPDATE_INJURY = true;
        public const bool SHOW_GUARDIAN_ON_ADD_UPDATE_TREATMENT = true;
        public const bool SHOW_GUARDIAN_ON_INJURY_OVERVIEW = true;
        public const bool SHOW_SENT_TAB = true;

        //hide chat button for parent
        public const bool HideParentTwoWayChat = true;

        public const bool ShowFilterAndMessageInfo = true;

        public const string PLUS = "+";

        public const string START_DATE = "1/1/2000";
        public const string END_DATE = "1/1/2001";

        public const bool ShowAds = true;

        public const string FEMALE = "Female";
        public const string MALE = "Male";
        public const string NON_BINARY = "Non-Binary";

        public const bool ShowParentAd = true;

        public const bool ShowFanAd = true;

        public const bool ShowNewUI = true;

        public const bool ComingSoon = false;

        public const bool IsArchivedVisible = true;

        public const string NOT_AVAILABLE = "N/A";

        public const string PNG_EXTENSION = ".png";
        public const string JPG_EXTENSION = ".jpg";
        public const string PNG_EXTENSION_WITHOUT_DOT = "png";
        public const string JPG_EXTENSION_WITHOUT_DOT = "jpg";

        public const string DIRECTORY = "RalriVio";

        public const int NOTIFICATION_LIMIT = 99;

        public const string NOTIFICATION_COUNT = "9+";

        public const int AthleticDistrictModeType = (int)LorvaRel.Objects.Enums.ModeType.AthleticMode;
        public const int FineArtsDistrictModeType = (int)LorvaRel.Objects.Enums.ModeType.FineArtsMode;

        /// <summary>
        /// A regular-expression character class that matches any single character other than an
        /// ASCII letter, digit or space. Replacing every match with an empty string turns "Game
        /// #3!" into "Game 3".
        /// </summary>
        public const string FileNamePattern = "[^a-zA-Z0-9 ]";

        public const int COMPANY_START_YEAR = 2008;

        public const int MediaLabelMaxCount = 75;

        public const string CST_TIME_ZONE = "+05:00";

        public const string TempFile = "TempFile";

        public const int AnnouncementTypeID = 29;
        public const int GameUpdateTypeID = 6;

        public const int MAX_MESSAGE_TITLE_COUNT = 150;

        public const int MAX_MESSAGE_BODY_COUNT = 5000;

        #region HasPermission
        /// <summary>
        /// A float, so that dividing a byte count by it gives a fractional number of kilobytes
        /// rather than a truncated integer.
        /// </summary>
        public const float BytesPerKilobyte = 1024.0f;     //No. of Bytes in a Kilobyte


        public const int MaximumFilesAllowed = 3;
        public const int MaximumFileSizeAllowed = 5;
        #endregion

        public const bool StartThreadOnMessageListPage = true;

        public const int ComposeMessageStaffUserType = (int)LorvaRel.Objects.Enums.ComposeMessageUserTypes.StaffUserType;

        public const int ComposeMessageParentAndStudentUserType = (int)LorvaRel.Objects.Enums.ComposeMessageUserTypes.ParentAndStudentUserType;

        public const int MaximumParticipantsAllowed = 500;

        public const bool NewCodeToVerifyFileExtension = true;

        public const string DOT_BACK_SLASH_N = ".\n";

        public const string IOS_APP_STORE = "https://apps.apple.com/us/app/lorvarel/id1579070294";

        public const string ANDROID_PLAY_STORE = "https://play.google.com/store/apps/details?id=com.lorvarel.r1";

        public const string API_RESPONSE_SUCCESS = "success";

        public const string COMPLETED = "Completed";

        public const string IN_COMPLETED = "Incompleted";

        public const string DOT = ".";

        public const string VS = " vs ";

        public const string RIGHT_RESERVED = " LorvaRel, All Rights Reserved";
        public const string FROM_2007 = "© 2007-";

        public const int Success_Status_Code = 200;

        public const string INVALID_LOGIN = "Invalid Login";

        /// <summary>
        /// FormatUrls and OpenURlFromMessageScreen check for these prefixes with Contains. When
        /// neither is found, they put HTTPS in front before opening the link.
        /// </summary>
        public const string HTTPS = "https://";

        public const string WEB_CALL = "webcal://";

        public const string HTTP = "http://";

        /// <summary>
        /// Holds a newline character, not a backslash. HandleBackSlash replaces this text with
        /// BREAKLINE.
        /// </summary>
        public const string BACKSLASH = "\n";

        /// <summary>
        /// Has the same value as LINE_BREAK further down. HandleBackSlash writes this form, and
        /// ReplaceLineBreakWithNewLine reads it back.
        /// </summary>
        public const string BREAKLINE = "<br>";

        public const string QUOTE_ESCAPE_SEQUENCE = "\"";

        public const string ONE_WAY_MESSAGE = "OneWayMessage";
        public const string LEFT_PARENTHESIS = "(";
        public const string RIGHT_PARENTHESIS = ")";

        public const string SPACE_LEFT_PARENTHESIS = " (";

        public const string ATTRIBUTE_NAME_AT = "@";

        public const string ATTRIBUTE_NAME_COMMA_QUOTE = "’";

        public const string ATTRIBUTE_NAME_SINGLE_QUOTE = "'";

        public const string EMSNewInjuryOverviewPageModel = "EMSNewInjuryOverviewPageModel";

        public const int DEFAULT_PHONE_NUMBER_LENGTH = 10;

        /// <summary>
        /// The country name and the "+1" code that follows are written into every Placemark built
        /// by OPEN_MAP_FROM_ADDRESS, whatever the address says.
        /// </summary>
        private const string UNITED_STATES = "United States";

        private const string UNITED_STATES_COUNTRY_CODE = "+1";

        private const int ARRAY_CONTAIN_STREET_NAME = 1;

        private const int ARRAY_CONTAIN_STREET_NAME_AND_POSTAL_CODE = 2;

        public const string SPLIT_COMMA = ",";

        public const string CHAT_PAGE = "ChatPage";

        public const string UPLOAD_MEDICAL_DOCUMENT_PAGE = "UploadMedicalDocumentPage";

        public const string COMPOSE_MESSAGE_PAGE = "ComposeMessagePage";

        public const string MAIN_PAGE = "MainPage";

        public const string TABLET = "tablet";

        public const string EMPLOYEE = "Employee";

        public const string ROSTER = "Roster";

        public const string CANCELED = "canceled";

        public const string STUDENT_INJURIES_TAB_PAGE_MODEL = "StudentInjuriesTabPageModel";

        public const string STUDENT_INJURIES_TAB_PAGE = "StudentInjuriesTabPage";

        public const string NEW_INJURY_OVERVIEW_PAGE_MODEL = "NewInjuryOverviewPageModel";

        public const string CANCEL = "Cancel";

        public const string DELETE = "Delete";

        public const string POSTPONE = "Postpone";

        public const string UNDO_POSTPONE = "Undo Postpone";

        public const string DASHES_SLASH_DASHES = "--/--";

        public const string NEW_INJURY_OVERVIEW_PAGE = "NewInjuryOverviewPage";

        public const string DESELECT_ALL = "Deselect All";

        public const string YES = "Yes";

        public const string ALL = "All";

        public const string NEW_STUDENT_OVERVIEW_PAGE = "NewStudentOverviewPage";

        public const string Y_Yes = "Y";

        public const string SCHEDULE_SEARCH_RESULT_PAGE = "ScheduleSearchResultPage";

        public static int START_INDEX = 0;

        public const string NEW_COMPOSE_MESSAGE_PAGE = "NewComposeMessagePage";

        public const string TRUE = "true";

        public const string FALSE = "false";

        /// <summary>
        /// These values start at "1" for parent. The PARENT_DIGIT, STUDENT_DIGIT and FAN_DIGIT
        /// values further down start at "0". The two sets are separate encodings and cannot be
        /// swapped.
        /// </summary>
        public const string PARENT_VALUE = "1";

        /// <summary>
        /// GetRowBackgroundColor treats an athlete as eligible only when the Eligible field equals
        /// this "1".
        /// </summary>
        public const string Eligible_VALUE_1 = "1";

        public const string STUDENT_VALUE = "2";

        public const string FAN_VALUE = "3";

        public const string ACCOUNT_TYPE = "AccountType";

        public const string RESCHEDULE = "Reschedule";

        public const string TBA = "TBA";

        public const string RED = "red";

        public const string STUDENT_TREATMENTS_TAB_VIEW = "StudentTreatmentsTabView";

        public const string INJURY_OPEN = "Injury Open";

        public const string TODAY = "Today";

        public const string MESSAGE_DETAILS_AND_REPLY_PAGE = "MessageDetailsAndReplyPage";

        public const string MESSAGES_STARTCASE = "Messages";

        public const string DIRECT = "Direct";

        public const string GROUP = "Group";

        public const string ANNOUNCEMENTS = "Announcements";

        public const string INJURY = "Injury";

        public const string DAILY_TREATMENT = "Daily Treatment";

        public const string SCHEDULE_ALERTS = "Schedule Alerts";

        public const string API_RESPONSE_ERROR = "Error";

        public const string API_RESPONSE_ERROR_LOWERCASE = "error";

        public const string NO_INJURY_ATTACHED = "No Injury Attached";

        public const string HEALTH = "Health";

        public const string NEW_CHAT_HISTORY_PAGE = "NewChatHistoryPage";

        public const string OPEN = "Open";

        public const string CLOSE = "Close";

        public const string ATTENDANCE_OVERVIEW_PAGE = "AttendanceOverviewPage";

        public const string NEW_MESSENGER_PAGE = "NewMessengerPage";

        public const string MESSAGE_PAGE = "MessagePage";

        public const string OK = "ok";

        public const string HEIGHT = "Height";

        public const string ALERT_PAGE = "AlertPage";

        public const string HOME = "Home";

        public const string LOCATION = "Location";

        public const string NO = "No";

        public const string AWAY = "Away";

        public const string H_HOME = "h";

        public const string MESSAGE = "Message";

        public const string ALERT = "Alert";

        public const string SCHEDULE = "Schedule";

        public const string SETTING = "Setting";

        public const string ADD_STUDENT = "AddStudent";

        public const string PHYSICAL_LOWERCASE = "physical";

        public const string POSTPONED_STARTCASE = "Postponed";

        public const string SCHOOL_HEAD = "SchoolHead";

        public const string AUTHOR = "Author";

        public const string SCHOOL_HEAD_LOWERCASE = "school_head";

        public const string COLON = ":";

        public const string COLON_SPACE = ": ";

        public const string UseSID = "UseSID";

        public const string DASH = "-";

        public const string STAFF = "staff";

        public const string COMMA_SPACE = ", ";

        public const string TITLE_ANATOMICAL_SUB_SITES = "Anatomical Sub Sites";

        public const string NAME_VALUE = "{\"name\":\"value\"}";

        public const string IMAGE_JPEG = "image/jpeg";

        public const string IMAGE_PNG = "image/png";

        public const string IMAGE_JPG = "image/jpg";

        public const string APLLICATION_PDF = "application/pdf";

        public const string XLSX = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";

        public const string DOCX = "application/vnd.openxmlformats-officedocument.wordprocessingml.document";

        public const string APPLICATION_SLASH_MS_WORD = "application/msword";

        public const string TEXT_SLASH_PLAIN = "text/plain";

        public const string IMAGE_SLASH_GIF = "image/gif";

        public const string APPLICATION_SLASH_ZIP = "application/zip";

        public const string TEXT_SLASH_HTML = "text/html";

        public const string APPLICATION_VND_MS_WORD = "application/vnd.ms-word.document.macroEnabled.12";

        public const string APPLICATION_VND_MS_EXCEL_SHEET = "application/vnd.ms-excel.sheet.macroEnabled.12";

        public const string APPLICATION_SLASH_RTF = "application/rtf";

        public const string APPLICATION_VND_MS_EXCEL = "application/vnd.ms-excel";

        public const string RIGHT = "right";

        public const string LEFT = "left";

        /// <summary>
        /// The wildcard MIME type that GetMimeType returns for any extension it does not list.
        /// </summary>
        public const string APPLICATION_ALL = "*/*";

        public const string ATTACHMENT_PAGE = "AttachmentPage";

        public const string UPCOMING_WEEK_PARTICIPANTS_PAGE = "UpcomingWeekParticipantsPage";

        public const string ENGLISH_LOCALE_IDENTIFIER = "en_US_POSIX";

        public const string HOME_LOWERCASE = "home";

        public const string AWAY_LOWERCASE = "away";

        public const string SPACE_DASH_SPACE = " - ";

        public const string PLAYER = "player";

        public const string PARENT = "parent";

        public const string PLAYER_PARENT = "player_parent";

        public const string ALL_SCHOOLS = "AllSchools";

        public const string EXISTING = "existing";

        public const string EDIT_EVENT_PAGE = "EditEventPage";

        public const string VIEW_EVENT_DETAILS_PAGE = "ViewEventDetailsPage";

        public const string MOBILE = "mobile";

        public const string EMAIL = "email";

        public const string NO_NOTIFICATION_LOWER = "no_notification";

        public const string COMPUTER = "computer";

        /// <summary>
        /// These codes are strings, not numbers. A second set further down reuses some of the same
        /// names with different values: BODY_SIDES_4 is "4" while BODY_SIDES_0 is "0", and
        /// ANATOMICAL_SITES_0 is "0" while ANATOMICAL_SITES_1 is "1". Use the set that matches the
        /// screen being changed.
        /// </summary>
        public const string BODY_SIDES_0 = "0";

        public const string ANATOMICAL_SITES_1 = "1";

        public const string MODALITIES_2 = "2";

        public const string THERAPEUTIC_EXERCISES_3 = "3";

        public const string NOTE_TO_GUARDIANS_4 = "4";

        public const string MARK_READ = "MarkRead";

        public const string MARK_UNREAD = "MarkUnread";

        public const string VIDEO = "video";

        public const string IMAGE = "image";

        public const string ID = "ID";

        public const string TYPE_ID = "TypeID";

        public const string DETAILS = "Details";

        public const string IS_ANNOUNCED = "IsAnnounced";

        public const string IS_ARCHIVED = "IsArchived";

        public const string IS_CLOSE_THREAD_ENABLED = "IsCloseThreadEnabled";

        public const string IS_CLOSED = "IsClosed";

        public const string TREATMENTS = "Treatments";

        public const string SUBJECT = "Subject";

        public const string IS_GROUP_MESSAGE = "IsGroupMessage";

        public const string SourceNotificationID = "SourceNotificationID";

        public const string IS_STARRED = "IsStarred";

        public const string SENDER_ID = "SenderID";

        public const string IS_TWOWAY_COMMUNICATION_ENABLED = "IsTwoWayCommunicationEnabled";

        public const string CREATED_BY_USER = "CreatedByUser";

        public const string CREATED_BY_EMAIL = "CreatedByEmail";

        public const string TITLE = "Title";

        public const string CHAT_MESSAGE_STRING_OBJECT = "ChatMessageStringObject";

        public const string CHAT_ID = "ChatID";

        public const string CHANNEL_ID = "ChannelID";

        public const string SESSION_ID = "SessionID";

        public const string CALLER_ID = "CallerID";

        public const string CALLER = "Caller";

        public const string MAIN_ITEM_ID = "MainItemID";

        public const string INJURY_ID = "InjuryID";

        public const string INJURY_CREAT_OR_GUID = "InjuryCreatorGUID";

        public const string ATHLET_NAME = "AthletName";

        public const string ATHLETE_SCHOOL_ID = "AthleteSchoolID";

        public const string DISTRICT_ID = "DistrictID";

        public const string HEALTH_MSG = "HealthMsg";

        public const string SPORT_MSG = "SportMsg";

        public const string ATHLETE = "Athlete";

        public const string PUBLIC_TREATMENT = "PublicTreatment";

        public const string ATTENDANCE_TRACKER = "AttendanceTracker";

        public const string SETTINGS = "Settings";

        public const string ABOUT = "About";

        public const string CONTACT_US = "ContactUs";

        public const string LOGOUT = "LogOut";

        public const string PERFORMANCE_TRACKER = "PerformanceTracker";

        public const string DIRECT_MESSAGE = "Direct Message";

        public const string GROUP_MESSAGE = "Group Message";

        public const string ANNOUNCEMENT = "Announcement";

        public const string CHECKED = "Checked";

        public const string CHECK_BOX_IS_ENABLED = "CheckBoxIsEnabled";

        public const string POSTPONED = "postponed";

        public const string RESCHEDULED = "rescheduled";

        public const string EDIT_EVENT = "Edit Event";

        public const string EDIT_DETAILS = "Edit Details";

        public const string EVENT = "Event";

        public const string RESCHEDULE_EVENT = "Reschedule Event";

        public const string ITINERARY = "Itinerary";

        public const string TRAVEL = "TRAVEL";

        public const string RESULTS = "Results";

        public const string PRIVACY = "PRIVACY";

        public const string TAKE_PHOTO = "Take Photo";

        public const string CHOOSE_FROM_GALLERY = "Choose from gallery";

        public const string CHOOSE_FROM_FILES = "Choose from files";

        public const string INJURY_DETAILS = "INJURY DETAILS";

        public const string TREATMENT_DETAILS = "TREATMENT DETAILS";

        public const string NOTES = "NOTES";

        public const string FILES = "FILES";

        public const string LOGS = "LOGS";

        public const string MESSAGES = "MESSAGES";

        public const string PROFILE = "Profile";

        public const string FORMS = "Forms";

        public const string FILES_TITLE_CASE = "Files";

        public const string OK_CAPITALCASE = "OK";

        public const string SUMMARY = "SUMMARY";

        public const string ALERTS = "Alerts";

        public const string SENT = "Sent";

        public const string APPROVED = "Approved";

        public const string PENDING_APPROVAL = "Pending Approval";

        public const string REJECTED = "Rejected";

        public const string REQUIRED_FORMS = "REQUIRED FORMS";

        public const string ALTERNATE_FORMS = "ALTERNATE FORMS";

        public const string INJURIES = "Injuries";

        public const string INCOMPLETE = "Incomplete";

        public const string STUDENT_INFO = "STUDENT INFO";

        public const string GUARDIAN_1_INFO = "GUARDIAN 1 INFO";

        public const string GUARDIAN_2_INFO = "GUARDIAN 2 INFO";

        public const string MEDICAL_INFO = "MEDICAL INFO";

        public const string PHYSICIAN_AND_INSURANCE = "PHYSICIAN AND INSURANCE";

        public const string EMERGENCY_CONTACT = "EMERGENCY CONTACT";

        public const string STUDENT_ELIGIBILITY = "STUDENT ELIGIBILITY";

        public const string MAP = "MAP";

        public const string TELEPHONE = "TEL";

        public const string EMAIL_SHORTCASE = "EML";

        public const string PRESENT = "P";

        public const string EXCUSED = "E";

        public const string UNEXCUSED = "U";

        public const string TXT_EXTENSION = ".txt";
        public const string XLS_EXTENSION = ".xls";
        public const string XLSX_EXTENSION = ".xlsx";
        public const string XLXS_EXTENSION = ".xlxs";
        public const string GIF_EXTENSION = ".gif";
        public const string ZIP_EXTENSION = ".zip";
        public const string RTF_EXTENSION = ".rtf";
        public const string HTML_EXTENSION = ".html";
        public const string DOCM_EXTENSION = ".docm";
        public const string XLSM_EXTENSION = ".xlsm";


        /// <summary>
        /// A zero-based encoding of parent, student and fan. It is separate from PARENT_VALUE and
        /// its neighbours above.
        /// </summary>
        public const string PARENT_DIGIT = "0";

        public const string STUDENT_DIGIT = "1";

        public const string FAN_DIGIT = "2";

        public const string ANATOMICAL_SITES_0 = "0";

        public const string ANATOMICAL_SUB_SITES_ARROW_CLICK = "AnatomicalSubSitesArrowClick";

        public const string INJURY_TYPES_1 = "1";

        public const string BODY_SIDES_4 = "4";

        public const string OBSERVATION_5 = "5";

        public const string PALPATION_6 = "6";

        public const string INITIAL_TREATMENTS_7 = "7";

        public const string REFERRED_TO_8 = "8";

        public const string REFERRED_LOCATION_9 = "9";

        public const string HEAD_CONTACTS_100 = "100";

        public const string NOTE_TO_GUARDIANS_101 = "101";

        public const string PROVIDER_1 = "1";

        public const string EMPLOYEE_2 = "2";

        public const string HASH = "#";

        /// <summary>
        /// Used by ReplaceLineBreakWithNewLine. "&lt;br&gt;" is not a substring of "&lt;br/&gt;",
        /// so the order of the two replacements does not change the result.
        /// </summary>
        public const string LINE_BREAK_SLASH = "<br/>";

        public const string LINE_BREAK = "<br>";

        /// <summary>
        /// Has no trailing semicolon, so it differs from the "&amp;nbsp;" literal that
        /// ReplaceLineBreakWithNewLine removes.
        /// </summary>
        public const string NBSP = "&nbsp";

        public const string SLASH = "/";

        public const string PDF_EXTENSION_WITHOUT_DOT = "pdf";

        public const string DOC_EXTENSION_WITHOUT_DOT = "doc";

        public const string DOCX_EXTENSION_WITHOUT_DOT = "docx";

        public const string JPEG_EXTENSION_WITHOUT_DOT = "jpeg";

        public const string PDF_EXTENSION = ".pdf";

        public const string DOC_EXTENSION = ".doc";

        public const string DOCX_EXTENSION = ".docx";

        public const string JPEG_EXTENSION = ".jpeg";

        public const string EMPTY_ARRAY_STRING = "[]";

        public const string APPLE_PROVIDER = "apple.com";

        /// <summary>
        /// A destination address goes right after "daddr=". These are plain http strings, and
        /// nothing in the constant encodes the address for a URL.
        /// </summary>
        public const string APPLE_MAP_STRING = "http://maps.apple.com/?daddr=";

        public const string GOOGLE_MAP_STRING = "http://maps.google.com/?daddr=";

        public const int ANDROID_VERSION_LOLLIPOP = 21;

        public const int ANDROID_VERSION_NOUGAT = 24;

        public const string ADD_STUDENT_SELECT_STATE_DISTRICT_PAGE = "AddStudent_SelectStateDistrictPage";

        public const string SCHOOL_NAME = "schoolName";

        public const string SPORT_NAME = "sportName";

        public const string LEVEL_NAME = "levelName";

        public const string TEAM_NAME = "teamName";

        public const string OPP_FIELD_AWAY_ID = "OppFieldAway_ID";

        public const string FIELD_ID = "Field_ID";

        public const string START_DATE_STRING = "startDate";

        public const string END_DATE_STRING = "endDate";

        public const string OPP_TEAM_NAME = "oppTeamName";

        public const string GAME_TITLE = "gameTitle";

        public const string SPECIAL_NOTES = "specialNotes";

        public const string GAME_TYPE = "gameType";

        public const string TELEVISED = "televised";

        public const string STUDENT_DISMISSAL_TIME = "student_Dismissal_Time";

        public const string BUS_DEPARTURE_TIME = "bus_Departure_Time";

        public const string BUS_ARRIVAL_TIME = "bus_Arrival_Time";

        public const string EVENT_TITLE = "eventTitle";

        public const string EVENT_NOTES = "eventNotes";

        public const int ValueOne = 1;

        public const int EmrMinimumQuantity = 0;

        public const int EmrMaximumQuantity = 99;

        public const int ValueMinusOne = -1;
        public const int ValueTwo = 2;

        public const string PALPATION = "Palpation";

        public const string HistoryID = "HistoryID";

        public const string OBSERVATION = "Observation";

        public const string RecordID = "RecordID";

        public const string INJURY_TYPES = "Injury Types";

        public const string NotificationId = "NotificationId";

        public const string UPLOAD = "UPLOAD";

        public const string SELECT_WHERE_INJURY_OCCURRED = "Select Where Injury Occurred";

        public const string INITIAL_TREATMENTS = "Initial Treatments";

        public const string REFERRED_TO = "Referred To";

        public const string REFERRED_LOCATION = "Referred Location";

        public const string EMRNewInjuryOverviewPage = "EMRNewInjuryOverviewPage";

        public const string EMRNewInjuryOverviewPageModel = "EMRNewInjuryOverviewPageModel";

        public const string EDIT_GAME = "Edit Game";

        public const int MESSAGE_LIST_COUNT = 0;

        public const int LENGTH_THREE = 3;

        public const int MAX_MESSAGE_COUNT_MESSENGER_V2 = 2000;

        public const string Upcoming = "Upcoming";

        public const string UnReadSportMessages = "/2";

        public const string TotalUnReadMessages = "/3";

        public const string INJURY_FILES = "InjuryFiles";

        public const int ALL_TAB = 0;

        public const int PARENT_TAB = 1;

        public const int STUDENT_TAB = 2;

        public const int STAFF_TAB = 3;

        public const char SLASH_SINGLE_QUOTE = '/';

        /// <summary>
        /// The message text below writes out the number 5 literally, so changing this count also
        /// means changing that text.
        /// </summary>
        public const int MaxImageCount = 5;

        public const string MAXIMUM_ATTACHMENTS_ALLOWED = "Maximum 5 attachments.";

        public const string ATTACHMENT = "attachment";

        public const string FILE_NAME = "FileName";

        public const string NAME = "Name";

        public const string FILE_SELECTED = "FileSelected";

        public const string ZERO_DASH_ZERO = "0-0";

        public const string ZERO = "0";

        public const int EXPANDED_ARROW_ROTATION = 180;

        public const string NO_STUDENT_CLAIMED = "\nNo Student Claimed - Please Add Below";

        public const string RECORD_INSERTED = "Record Inserted";

        public const int ShowStudentsFirst = 1;

        public const int ShowEventsFirst = 2;

        public const string Full = "Full";

        public const int ComposeMessageRecipients = 0;

        public const int ComposeMessageUsers = 1;

        public const string FACEBOOK = "facebook";

        public const string GOOGLE = "google";

        public const string AUTHORIZATION = "Authorization";

        public const string AUTHORIZATION_SMALL_CASE = "authorization";

        /// <summary>
        /// Lower-case and ends with a space, so a header value is built as Bearer plus the token.
        /// Bearer_Simple holds the scheme word with no space, for APIs that take the scheme and the
        /// token separately.
        /// </summary>
        public const string Bearer = "bearer ";

        public const string Bearer_Simple = "Bearer";

        public const string NEXT_LINE = "\n\"";

        public const int Today = 1;
        public const int OneWeek = 7;
        public const int TwoWeeks = 14;
        public const int Month = 30;

        public const string APPLE_APP_URL = "https://apps.apple.com/us/app/lorvarel/id1579070294";

        public const string ANDROID_APP_URL = "https://play.google.com/store/apps/details?id=com.lorvarel.r1";

        public const string ANDROID_APP_PLAY_STORE_URL = "market://details?id=com.lorvarel.r1";

        public const int ATHLETE_MIN_SEARCH_LENGTH = 2;
        public const string BASIC = "Basic";

        /// <summary>
        /// As with Bearer, the trailing space means the encoded credentials are appended directly
        /// after it.
        /// </summary>
        public const string BASIC_WITH_SPACE = "Basic ";

        public const string HTTP_STRING = "http";

        public const string APPLICATION_JSON = "application/json";

        public const string BASIC_AUTH = "BasicAuth";

        public const string GET = "GET";

        public const string FILE = "File";

        public const string TOKEN = "Token";

        public const string User_Email = "UserEmail";

        public const string IOS_PLATFORM = "1";

        public const string ANDROID_PLATFORM = "2";

        /// <summary>
        /// The quotation marks are part of the value itself. This differs from APPLICATION_JSON,
        /// which has no quotes.
        /// </summary>
        public const string CONTENT_TYPE_FOR_IOS = "\"application/json\"";

        public const string GET_GEO_LOCATION_URL = "https://maps.googleapis.com/maps/api/geocode/json?address=";

        public const string NEW_RELIC_ANDROID = "YOUR_NEW_RELIC_ANDROID_APP_TOKEN";

        public const string NEW_RELIC_IOS = "YOUR_NEW_RELIC_IOS_APP_TOKEN";

        public const string USER_NAME = "UserName";

        public const string USER_TYPE = "UserType";

        public const string APP_MODE = "AppMode";

        public const string COACH_APP_MODE = "CoachAppMode";

        public const string COACH_APP_DISTRICT_MODE = "CoachAppDistrictMode";

        public const string IS_IOS = "IsIOS";

        public const string CLASS_NAME = "ClassName";

        public const string USER_GUID = "UserGUID";

        public const string USER_ID = "UserId";

        public const string EXCEPTION = "Exception";

        public const string LORVAREL_APP_GLOBALLOG = "LorvaRel.App.GlobalLog";

        public const int SINGLE_FORM_HEIGHT = 50;

        public const int SHOW_STUDENTS = 1;

        public const int BOTTOM_ROW_HEIGHT = 60;

        public const string APPLE_ID_DOT_COM = "appleid.com";

        public const string UNIFIED_APP = "UnifiedApp";

        public const int CHAT_TYPE_ID_TWO = 2;           // Group Conversation 

        public const int CHAT_TYPE_ID_ZERO = 0;          // Direct Conversation 

        public const string MODIFY = "Modify";

        public const int ZERO_HEIGHT = 0;

        public const int ZERO_OFFSET = 0;

        public const int PADDING_ZERO = 0;

        public const int PADDING_TEN = 10;

        public const int TOGGLE_HEIGHT_TALL = 80;

        public const int TOGGLE_HEIGHT_SHORT = 50;

        public const int TOGGLE_HEIGHT_NONE = 0;

        public const int CHECK_BOX_FORTY = 40;

        public const int CHECK_BOX_TWENTY = 20;

        public const string RTP_COMPLETE = "RTP Complete";

        public const int STATUS_MARK_UNREAD = 2;

        public const int STATUS_DELETE = 3;

        public const string FILE_TYPE = "*/*";

        public const string FILE_CHOOSER = "File Chooser";

        /// <summary>
        /// Ends with "=", so a form ID is appended directly to make the query.
        /// </summary>
        public const string ONLINE_FORM_ASPX_FORM_ID = "OnlineForm.aspx?FormID=";

        public const string ABOUT_COLON = "about:";

        public const string YOU_TUBE = "youtube";

        public const string FORMS_ASPX = "Forms.aspx";

        public const string SAVED_ASPX_FORM_ID = "Saved.aspx?FormID";

        public const string BASED_SAVED_ASPX_FORM_ID = "New/Saved.aspx?FormID";

        public const string THE_REQUEST_IS_INVALID = "The request is invalid";
        public const string INVALID_DISTRICT_GUID = "Invalid District GUID!";

        public const string CLOSE_CHAT = "Close Chat";

        public const string OPEN_CHAT = "Open Chat";

        /// <summary>
        /// GenerateFileName's exclusive upper bound. Random.Next(1, MAX_LIMIT) returns a number
        /// from 1 to 99999.
        /// </summary>
        private const int MAX_LIMIT = 100000;

        /// <summary>
        /// Not the same as the mutable static Delay further down (200). The two names differ only
        /// in letter case.
        /// </summary>
        public const int DELAY = 500;

        public const int StudentTreatmentTabPage = 1;

        public const int StudentInjuryTabPage = 2;

        public const int NewInjuryOverViewPage = 3;

        public const int HomePage = 4;

        private const int TWO_SEVENTY_DEGREE_ROTATION = 270;

        private const int ONE_EIGHTY_DEGREE_ROTATION = 180;

        /// <summary>
        /// The JPEG quality (0 to 100) that CompressImage passes to SKImage.Encode.
        /// </summary>
        private const int IMAGE_QUALITY = 70;

        /// <summary>
        /// CompressImage passes this as the rotation angle for the BottomRight orientation, which
        /// means turning the image upside down.
        /// </summary>
        private const float DEGREES_PER_HALF_ROTATION = 180f;

        /// <summary>
        /// Dividing a width or height by this finds its centre, so RotateBitmap can turn the image
        /// around its middle.
        /// </summary>
        private const float CANVAS_CENTER_DIVISOR = 2f;

        private const float ANGLE_90 = 90f;

        private const float ANGLE_270 = 270f;

        /// <summary>
        /// The tolerance RotateBitmap uses when comparing float angles. An angle counts as a
        /// quarter turn when it lies within 0.01 degrees of 90 or 270.
        /// </summary>
        private const float EPSILON = 0.01f;

        /// <summary>
        /// Sent as redirect_uri by both GoogleAuthUrl and GooglePropertise. In an OAuth
        /// authorization-code exchange, the redirect_uri in the token request must be the same as
        /// the one in the authorization request, so both methods read this single constant.
        /// </summary>
        public const string CallBackUrl = "com.lorvarel.r1://";

        public const string GoogleScope = "https://www.googleapis.com/auth/userinfo.email";

        /// <summary>
        /// The authorization endpoint that GenerateFacebookAuthUrl combines with the client ID,
        /// FacebookRedirectUrl and the email scope.
        /// </summary>
        private const string FacebookAuthUrl = "https://www.facebook.com/v25.0/dialog/oauth";

        /// <summary>
        /// This value is FacebookDataScheme followed by "://" and FacebookDataHost. If one of the
        /// three changes, the others must change to match.
        /// </summary>
        public const string FacebookRedirectUrl = "fbFACEBOOK_APP_ID://authorize";

        public const string FacebookDataScheme = "fbFACEBOOK_APP_ID";

        public const string FacebookDataHost = "authorize";

        public const string GoogleDataScheme = "com.lorvarel.r1";

        public const string OPEN_LINK = "Open Link";

        public const char DOT_CHAR = '.';

        /// <summary>
        /// These public static fields are not const, so any code can change them at run time, and
        /// the new value is then seen everywhere in the app.
        /// </summary>
        public static double FontSize = 14.0;
        public static double CAP_VALUE = 48.0;
        public static DateTime COMPANY_CREATION_DATE = new DateTime(2007, 1, 1);
        public static double PICKER_DELAY = 0.001;
        public static int Rows = 20;
        public static int Delay = 200;
        public static int MessageDetailStringLength = 3;

        public static DateTime DEFAULT_DATE_2000_1_1 = new DateTime(2000, 1, 1);

        // Default id to get all sports , schools and activities
        public static int FILTER_ID_FOR_ALL = 0;

        /// <summary>
        /// The coach API site that uploads go to, the server stand-in's when RALRIVIO_SERVER names one.
        /// </summary>
        public static string BaseApiUrl => ServerSites.CoachApiSite;

        /// <summary>
        /// Each label is copied from AppResources once, during type initialization. If the UI
        /// culture changes later, these fields keep the text that was read first.
        /// </summary>
        public static string PICK_A_LEVEL = AppResources.PickALevel;
        public static string PICK_AN_ACTIVITY = AppResources.PickAnActivity;
        public static string SELECT_ALL = AppResources.SelectAll;
        public static string PICK_A_SPORT = AppResources.PickASport;
        public static string PICK_A_SCHOOL = AppResources.PickASchool;
        public static string PICK_A_PROGRAM = AppResources.PickAProgram;
        public static string SELECT_TEAM = AppResources.SelectTeam;
        public static string SELECT_PROGRAM = AppResources.SelectProgram;
        public static string SELECT_SPORT = AppResources.SelectSport;
        public static string PICK_A_TEAM = AppResources.PickATeam;
        public static string SELECT_ACTIVITY = AppResources.SelectActivity;
        public static string PICK_AN_ITEM = AppResources.PickAnItem;
        public static string CLICK_TO_SELECT = AppResources.ClickToSelect;
        public static string SELECT_SCHOOL = AppResources.SelectSchoolSimple;
        public static string PUBLIC_SPACE_TREATMENT = AppResources.PublicTreatment;
        /// <summary>
        /// Reads the same resource as PICK_A_LEVEL, so the two fields always hold the same text.
        /// </summary>
        public static string PICK_A_LEVEL_STARTCASE = AppResources.PickALevel;
        public static string SELECT_TYPE_OF_SURFACE = AppResources.SelectTypeOfSurface;
        public static string SELECT_SCHOOL_OPTIONAL = AppResources.SelectSchoolOptional;
        public static string SELECT_TEAM_OPTIONAL = AppResources.SelectTeamOptional;
        public static string PICK_TEAM_OPTIONAL = AppResources.PickTeamOptional;
        public static string SELECT_PROGRAM_OPTIONAL = AppResources.SelectProgramOptional;
        public static string PICK_PROGRAM_OPTIONAL = AppResources.PickProgramOptional;
        public static string BODY_SIDES = AppResources.BodySide;
        public static string ANATOMICAL_SITES = AppResources.AnatomicalSites;
        public static string MODALITIES = AppResources.Modalities;
        public static string THERAPEUTIC_EXERCISE = AppResources.TherapeuticExercises;

        /// <summary>
        /// A nested class, so these values are written as Constants.Google.auth_uri and so on.
        /// GoogleAuthUrl and GooglePropertise both use client_id.
        /// </summary>
        public class Google
        {

            public const string client_id = "YOUR_GOOGLE_CLIENT_ID.apps.googleusercontent.com";

            public const string auth_uri = "https://accounts.google.com/o/oauth2/auth";
            /// <summary>
            /// The OAuth 2.0 token endpoint. An authorization code is exchanged here for tokens,
            /// using a form like the one GooglePropertise builds.
            /// </summary>
            public const string token_uri = "https://oauth2.googleapis.com/token";
        }

        public static void ShowAdsInfo(Plugin.MauiMTAdmob.Extra.MTEventArgs e)
        {
        }

        #region Its specific for lorvarel only
        /// <summary>
        /// Returns a relative path that must be joined to a base URL. The query always names
        /// Production, whatever CurrentEnvironment is set to.
        /// </summary>
        public static string getAPPVersionUrl()
        {
            return "Auth/GetVersionDetails?environment=Production";
        }

        /// <summary>
        /// On iOS this compares MainDisplayInfo.Height, which is measured in physical pixels. A
        /// height of 2532 gives TOGGLE_HEIGHT_TALL (80), a height of 1334 gives 22, and every other
        /// platform gets 0.
        /// </summary>
        public static int viewHeightForiOSDevice()
        {
            if (Microsoft.Maui.Controls.Device.RuntimePlatform == Microsoft.Maui.Controls.Device.iOS)
            {
                var height = DeviceDisplay.MainDisplayInfo.Height;
                if (height >= 2250)
                    return TOGGLE_HEIGHT_TALL;
                else
                    return 22;
            }
            else
                return 0;
        }
        #endregion
        /// <summary>
        /// The pattern needs an opening tag, any content, and then a closing tag with the same name
        /// through the \1 back-reference. "&lt;b&gt;hi&lt;/b&gt;" matches, while a lone
        /// "&lt;br&gt;" or "a &lt; b" does not. Without RegexOptions.Singleline, "." does not match
        /// a newline, so "&lt;p&gt;a\nb&lt;/p&gt;" is not seen as HTML. Null input makes
        /// Regex.IsMatch throw ArgumentNullException.
        /// </summary>
        public static bool IsHtml(string input)
        {
            string htmlPattern = @"<\s*([^ >]+)[^>]*>.*?<\s*/\s*\1\s*>";
            return Regex.IsMatch(input, htmlPattern, RegexOptions.IgnoreCase);
        }

        public static FormattedString FormatUrls(string input)
        {
            try
            {
                string[] urls = ExtractUrls(input);

                FormattedString formattedString = new FormattedString();
                Dictionary<string, int> processedUrls = new Dictionary<string, int>();
                int lastUrlEnd = 0;
                foreach (string url in urls)
                {
                    // The search starts at lastUrlEnd. The matches are in order and do not
                    // overlap, so each one is found at or after the end of the previous one.
                    int nextUrlStart = input.IndexOf(url, lastUrlEnd);

                    // Add text before the URL
                    if (nextUrlStart > lastUrlEnd)
                    {
                        formattedString.Spans.Add(new Span { Text = input.Substring(lastUrlEnd, nextUrlStart - lastUrlEnd) });
                    }

                    // Create a span for the URL
                    Span urlSpan = new Span
                    {
                        Text = url,
                        TextColor = Colors.Blue,
                        TextDecorations = TextDecorations.Underline,
                        FontAttributes = FontAttributes.Bold
                    };

                    // Check if URL has already been processed
                    if (!processedUrls.ContainsKey(url))
                    {
                        // Add GestureRecognizer to make the URL tappable
                        MainThread.InvokeOnMainThreadAsync(() =>
                        {
                            // The recognizer is added on the main thread, and the call is not
                            // awaited. The span may be returned before its tap handler is
                            // attached.
                            TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
                            tapGestureRecognizer.Tapped += (s, e) =>
                            {
                                if (url.Contains(HTTPS) || url.Contains(HTTP))
                                {
                                    Launcher.OpenAsync(new Uri(url));
                                }
                                else
                                {
                                    Launcher.OpenAsync(new Uri(HTTPS + url));
                                }
                            };
                            urlSpan.GestureRecognizers.Add(tapGestureRecognizer);
                        });

                        // Mark the URL as processed
                        processedUrls[url] = lastUrlEnd;
                    }

                    // Add the URL span to the formatted string
                    formattedString.Spans.Add(urlSpan);
                    // Every URL span is followed by a newline, so text that came right after a
                    // link on the same line is shown starting on a new line.
                    formattedString.Spans.Add(new Span { Text = "\n" });

                    // Update the last URL end position
                    lastUrlEnd = nextUrlStart + url.Length;
                }

                // Add remaining text after the last URL
                if (lastUrlEnd < input.Length)
                {
                    // Adds any text after the last URL. With no URLs at all, lastUrlEnd is 0 and
                    // the whole input becomes a single span.
                    formattedString.Spans.Add(new Span { Text = input.Substring(lastUrlEnd) });
                }

                return formattedString;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static string[] ExtractUrls(string input)
        {
            string pattern = @"(Www\.[^\s]+)|(www\.[^\s]+)|(https?:\/\/[^\s]+)";
            MatchCollection matches = Regex.Matches(input, pattern, RegexOptions.IgnoreCase);

            string[] urls = new string[matches.Count];
            for (int i = 0; i < matches.Count; i++)
            {
                urls[i] = matches[i].Value;
            }
            return urls;
        }

        public static string[] GetCommaSeparatedValues(string input)
        {
            // Splits on the comma alone, without trimming or dropping empty entries. "a, b,,c"
            // gives "a", " b", "" and "c". Null input throws.
            string[] splittedData = input.Split($"{Constants.CHAR_COMMA}");

            return splittedData;
        }

        public static bool ContainsIgnoreCase(string[] updated_Columns_values, string input)
        {
            // Uses LINQ Contains with an ordinal, case-insensitive comparer. "Name" therefore
            // matches "NAME", but " Name" with a leading space does not.
            return updated_Columns_values.Contains(input, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// GenerateFileName
        /// </summary>
        /// <returns></returns>
        public static string GenerateFileName()
        {
            // Each call creates a new Random and returns a number from 1 to 99999 as a string,
            // with no extension. Values can repeat, so the name is not guaranteed to be unique.
            Random random = new Random();

            return string.Empty + random.Next(1, MAX_LIMIT).ToString();
        }


        public static string HandleBackSlash(string originalText)
        {
            // Replaces each "\n" with "<br>". In a "\r\n" pair, the "\r" is left in place.
            string ModifiedString = originalText.Replace(BACKSLASH, BREAKLINE);

            return ModifiedString;
        }

        /// <summary>
        /// OpenURlFromMessageScreen
        /// </summary>
        /// <param name="obj"></param>
        public static async void OpenURlFromMessageScreen(object obj)
        {
            // This is async void, so nothing can await it or catch its errors. Any exception is
            // caught here and logged with App.GlobalLog.
            try
            {
                var url = obj as GroupMessageDetail;

                var urlToLower = CommonHelper.ConvertStringToLower(url.URLDetails);

                if (url != null)
                {
                    if (urlToLower.Contains(HTTPS) || urlToLower.Contains(HTTP))
                    {
                        await Launcher.OpenAsync(url.URLDetails);
                    }
                    else
                    {
                        await Launcher.OpenAsync(Constants.HTTPS + url.URLDetails);
                    }
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, "Helpers.Constants.OpenURlFromMessageScreen");
            }
        }


        public static async void OPEN_MAP_FROM_ADDRESS(string address)
        {
            // The address is split on commas. The first piece becomes Thoroughfare, the second
            // piece is used as both Locality and PostalCode, and any later pieces are dropped.
            // Pieces are not trimmed. For "12 Main St, Springfield, TX", Thoroughfare is "12 Main
            // St" and Locality is " Springfield".
            string[] addressComponents = address.Split(',');
            string thoroughfare = string.Empty;
            string locality = string.Empty;
            string postalCode = string.Empty;

            if (addressComponents.Length >= 1 && addressComponents[0] != null)
            {
                thoroughfare = addressComponents[0];
            }

            if (addressComponents.Length >= 2 && addressComponents[1] != null)
            {
                locality = addressComponents[1];
                postalCode = locality;
            }

            Placemark placemark = new()
            {
                AdminArea = string.Empty,
                Thoroughfare = thoroughfare,
                Locality = locality,
                CountryCode = UNITED_STATES_COUNTRY_CODE,
                CountryName = UNITED_STATES,
                PostalCode = postalCode
            };

            // The full, unsplit address is used as the label on the map, and directions open in
            // driving mode.
            var options = new MapLaunchOptions
            {
                Name = address,
                NavigationMode = NavigationMode.Driving
            };

            await Map.TryOpenAsync(placemark, options);
        }


        /// <summary>
        /// CompareList
        /// </summary>
        /// <param name="response"></param>
        /// <param name="groupMessageDetails"></param>
        /// <returns></returns>
        public static bool CompareList(List<UserMessage> response, List<UserMessage> groupMessageDetails)
        {
            // Returns true only when both lists have the same length, are not empty, and every
            // pair at the same index has either the same IsMessageRead or equal Details. max
            // equals that shared length, so it is reached only if all indices count. For example,
            // in two lists of three, a pair whose read flags differ but whose details match still
            // counts. Two empty lists, or lists of different lengths, return false.
            int number = 0;
            int max = 0;

            if (response.Count > groupMessageDetails.Count)
            {
                max = response.Count;
            }
            else
            {
                max = groupMessageDetails.Count;
            }


            if (response.Count == groupMessageDetails.Count)
            {
                for (int i = 0; i < response.Count; i++)
                {
                    if (response[i].IsMessageRead == groupMessageDetails[i].IsMessageRead || CommonHelper.AreStringsEqual(response[i].Details, groupMessageDetails[i].Details))
                    {
                        number++;
                        if (number >= max)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// IsAnyMessageRead
        /// </summary>
        /// <param name="responseList"></param>
        /// <param name="localList"></param>
        /// <returns></returns>
        public static bool IsAnyMessageRead(List<UserMessage> responseList, List<UserMessage> localList)
        {
            // Compares the lists item by item by position. It returns true as soon as one pair
            // differs in IsReadVisible, IsStarred or Details, where Details uses ordinal string
            // !=. Lists of different lengths, and two empty lists, return false. The same messages
            // in a different order count as changed.
            if (responseList.Count == localList.Count)
            {
                for (int i = 0; i < responseList.Count; i++)
                {
                    var serverMessageReadstatus = responseList[i].IsReadVisible;
                    var serverMessageStarStatus = responseList[i].IsStarred;
                    var serverMessageBodyString = responseList[i].Details;

                    var localMessageReadstatus = localList[i].IsReadVisible;
                    var localMessageStarStatus = localList[i].IsStarred;
                    var localMessageBodyString = localList[i].Details;

                    if (serverMessageReadstatus != localMessageReadstatus || serverMessageStarStatus != localMessageStarStatus || serverMessageBodyString != localMessageBodyString)
                    {
                        return true;
                    }
                }

                return false;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// GetFileName 
        /// </summary>
        /// <param name="PathToFile"></param>
        /// <returns></returns>
        public static string GetFileName(string PathToFile)
        {
            // Path.GetFileName keeps only the last part of the path, and the result is
            // lower-cased. A random name is generated only when that part is empty, exactly ".jpg"
            // or exactly ".png". For example, "/tmp/.png" becomes something like "48213.png",
            // while "/tmp/Photo.JPG" comes back as "photo.jpg".
            var imageType = CommonHelper.ConvertStringToLower(Path.GetFileName(PathToFile));
            if (string.IsNullOrEmpty(imageType) || CommonHelper.AreStringsEqual(imageType, Constants.JPG_EXTENSION))
            {
                imageType = $"{GenerateFileName()}{JPG_EXTENSION}";
            }
            else if (CommonHelper.AreStringsEqual(imageType, Constants.PNG_EXTENSION))
            {
                imageType = $"{GenerateFileName()}{PNG_EXTENSION}";
            }

            return imageType;
        }


        /// <summary>
        /// GetDateTimeWithCSTOffSet
        /// </summary>
        /// <param name="dateTime"></param>
        /// <param name="timeSpan"></param>
        /// <returns></returns>
        public static DateTimeOffset GetDateTimeWithCSTOffSet(DateTime dateTime, TimeSpan timeSpan)
        {
            // Combines the date with the time of day through StaticHelpers, then converts the
            // result to the system time zone with the id "US/Central". If the platform has no zone
            // with that id, TimeZoneInfo throws TimeZoneNotFoundException.
            return (DateTimeOffset)TimeZoneInfo.ConvertTimeBySystemTimeZoneId(Convert.ToDateTime(StaticHelpers.DateAndTimeCombine(dateTime, timeSpan).DateTime), CST_TIMEZONE_STRING);
        }


        /// <summary>
        /// CheckIfUserCanEdit
        /// </summary>
        /// <param name="UserType"></param>
        /// <returns></returns>
        public static bool CheckIfUserCanEdit(int UserType, int PageType)
        {
            // Editing needs both conditions: the page must be one of the four listed page types,
            // and the user type must be one of the numbers listed. For example, user type 16 on a
            // treatment page gets true, while the same user on any other page type gets false.
            if (PageType == (int)LorvaRel.Objects.Enums.PageType.Injury_PageType || PageType == (int)LorvaRel.Objects.Enums.PageType.Treatment_PageType || PageType == (int)LorvaRel.Objects.Enums.PageType.IMPACT_PageType || PageType == (int)LorvaRel.Objects.Enums.PageType.Note_PageType)
            {
                switch (UserType)
                {
                    case 16:
                    case 17:
                    case 20:
                    case 8469:
                    case 14212:
                    case 14213:
                    case 14215:
                    case 14674:
                    case 16290:
                        return true;
                }
                return false;
            }
            return false;
        }

        public static bool CheckPublicTreatmentAccess(int userType)
        {
            // Returns false for the listed roles and true for everyone else. The set is rebuilt on
            // every call, so the superintendent value always follows the current App.CoachAppMode.
            var restrictedUserTypes = new HashSet<int>
            {
                GetSuperIntendentValue(),
                CommonHelper.ConvertEnumToInt(UserTypeEnum.ATHLETIC_DIRECTOR),
                CommonHelper.ConvertEnumToInt(UserTypeEnum.ADMINISTRATOR),
                CommonHelper.ConvertEnumToInt(UserTypeEnum.ATHLETIC_TRAINER),
                CommonHelper.ConvertEnumToInt(UserTypeEnum.ASSISTANT_ATHLETIC_DIRECTOR),
                CommonHelper.ConvertEnumToInt(UserTypeEnum.FINE_ARTS_ASSISTANT_DIRECTOR)
            };

            return !restrictedUserTypes.Contains(userType);
        }

        public static int GetSuperIntendentValue()
        {
            // Any mode other than AthleticMode, not only the fine-arts mode, gets the fine-arts
            // superintendent value.
            return App.CoachAppMode != ModeType.AthleticMode ? CommonHelper.ConvertEnumToInt(UserTypeEnum.SUPERINTENDENT_FINE_ARTS_MODE) : CommonHelper.ConvertEnumToInt(UserTypeEnum.SUPERINTENDENT_ATHLETIC_MODE);
        }

        /// <summary>
        /// TrimStringForCheckBox
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        public static string TrimStringForCheckBox(string result)
        {
            // The text is trimmed first. Only text longer than 55 characters is cut: a
            // 60-character string becomes its first 52 characters plus " ...", which is 56
            // characters. A string of exactly 55 characters is returned unchanged.
            int max_length = 55;
            int max_length_after_trim = 52;

            result = CommonHelper.ConvertToTrimString(result);

            if (String.IsNullOrEmpty(result) == false && result.Length > max_length)
            {
                result = result.Substring(0, max_length_after_trim) + LEADING_SPACE_THREE_DOTS;
            }

            return result;
        }

        /// <summary>
        /// InitialCapital
        /// </summary>
        /// <param name="tokens"></param>
        /// <returns></returns>
        public static string InitialCapital(string[] tokens)
        {
            // Takes the first letter of the first token and the first letter of the last token, in
            // upper case. ["red","green","blue"] gives "RB", and a single token gives one letter.
            // An empty array gives an empty string, but an empty token makes Substring throw
            // ArgumentOutOfRangeException.
            if (tokens.Length == 0)
                return string.Empty;

            string tempToken = string.Empty;
            if (tokens.Length > 1)
                tempToken = tokens[tokens.Length - 1].Substring(0, 1).ToUpper();

            return tokens[0].Substring(0, 1).ToUpper() + tempToken;
        }


        public static byte[] CompressImage(string imagePath)
        {
            try
            {
                // Decodes the file with SKCodec into a bitmap that uses the codec's own image
                // info. If the format cannot be read, the codec is null and the method returns
                // null.
                using var inputStream = File.OpenRead(imagePath);
                using var codec = SKCodec.Create(inputStream);
                if (codec == null)
                    return null;

                var original = new SKBitmap(codec.Info);
                codec.GetPixels(original.Info, original.GetPixels());

                // rotate based on EXIF
                var bmp = original;
                // Only three EXIF orientations are corrected: RightTop by 90 degrees, LeftBottom
                // by 270 and BottomRight by 180. Mirrored orientations and TopLeft are encoded as
                // they are.
                switch (codec.EncodedOrigin)
                {
                    case SKEncodedOrigin.RightTop:
                        bmp = RotateBitmap(original, ANGLE_90);
                        break;
                    case SKEncodedOrigin.LeftBottom:
                        bmp = RotateBitmap(original, ANGLE_270);
                        break;
                    case SKEncodedOrigin.BottomRight:
                        bmp = RotateBitmap(original, DEGREES_PER_HALF_ROTATION);
                        break;
                }

                using var img = SKImage.FromBitmap(bmp);
                // The output is always JPEG at quality 70, even when the input was a PNG, so any
                // transparency is lost. Any exception returns null instead of the bytes.
                using var data = img.Encode(SKEncodedImageFormat.Jpeg, IMAGE_QUALITY);
                return data.ToArray();
            }
            catch
            {
                return null;
            }
        }

        private static SKBitmap RotateBitmap(SKBitmap source, float degrees)
        {
            // A turn of 90 or 270 swaps the bitmap's width and height. For example, a 400x300
            // source becomes a 300x400 target.
            var isQuarter = Math.Abs(degrees - ANGLE_90) < EPSILON || Math.Abs(degrees - ANGLE_270) < EPSILON;
            var rotated = new SKBitmap(isQuarter ? source.Height : source.Width, isQuarter ? source.Width : source.Height, false);

            using var canvas = new SKCanvas(rotated);
            canvas.Clear(SKColors.Transparent);
            // The origin moves to the centre of the target, which is (150, 200) for 300x400. The
            // canvas is rotated there, and the source is drawn offset by half its own size, at
            // (-200, -150), so it stays centred as it turns.
            canvas.Translate(rotated.Width / CANVAS_CENTER_DIVISOR, rotated.Height / CANVAS_CENTER_DIVISOR);
            canvas.RotateDegrees(degrees);
            canvas.DrawBitmap(source, source.Width / -CANVAS_CENTER_DIVISOR, source.Height / -CANVAS_CENTER_DIVISOR);
            canvas.Flush();
            return rotated;
        }



        // Used For Unified App Only
        public static string GoogleAuthUrl(string state)
        {
            // Values are inserted without URL encoding. CallBackUrl must stay in step with
            // GoogleDataScheme, which routes the redirect back into the app. The state is the
            // caller's own value for this request, which the redirect must bring back.
            return $"{Constants.Google.auth_uri}?response_type=code&redirect_uri={CallBackUrl}&client_id={Google.client_id}&scope={GoogleScope}&include_granted_scopes=true&state={state}";
        }

        public static FormUrlEncodedContent GooglePropertise(string codeToken)
        {
            // Builds the form body for the authorization_code grant. FormUrlEncodedContent
            // URL-encodes these values, while GoogleAuthUrl inserts its values as they are.
            var dic = new Dictionary<string, string>
                {
                    {"grant_type", "authorization_code"},
                    {"client_id", Google.client_id},
                    {"redirect_uri", CallBackUrl},
                    {"code", codeToken}
                };

            return new FormUrlEncodedContent(dic);
        }


        public static async void OpenFile(string FileLocation, string FileTitle, bool NeedFileName = false)
        {
            App.OpenFile.Open(FileLocation, FileTitle, NeedFileName);
        }


        public static Uri GenerateFacebookAuthUrl()
        {
            // Uses the implicit flow: with response_type=token, the access token comes back on the
            // redirect itself rather than through a separate code exchange. The scope comes from
            // EMAIL, and no value is URL-encoded.
            string clientId = "FACEBOOK_APP_ID";
            string scope = EMAIL;
            return new Uri($"{FacebookAuthUrl}?client_id={clientId}&redirect_uri={FacebookRedirectUrl}&response_type=token&scope={scope}");
        }

        public static string ExtractUrlFromString(string data)
        {
            // Only lower-case "http" and "https" match, because no ignore-case option is passed.
            // The host needs a dot and an ending of 2 to 6 letters or dots, which can be followed
            // by a path and a query.
            string pattern = @"(http|https)://([a-zA-Z0-9\.-]+)\.([a-z\.]{2,6})([/\w \.-]*)(\?[^\s]*)?";

            var matches = Regex.Matches(data, pattern);

            if (matches.Count == 0)
                return string.Empty;

            // Only the first match is used. Text with no link returns an empty string, and null
            // input makes Regex.Matches throw.
            var url = matches[0].Value;

            // Clean trailing dots
            if (url.EndsWith("."))
                url = url.TrimEnd('.');

            return url;
        }

        #region Get Color Properties based on condtion  AthletSearchPageModel
        public static bool HasWarningNotes(AthleteMobileModel item)
        {
            // A null item, or one with no WarningNotes, gives false. Otherwise the notes must have
            // a length greater than zero.
            return item?.WarningNotes != null && item?.WarningNotes.Length > 0;
        }

        public static Color GetRowBackgroundColor(AthleteSearchInfoMobile searchInfo, AthleteMobileModel item)
        {
            // Eligible only when item.Eligible equals "1". The checks below are ordered, and the
            // first match decides the colour.
            bool isEligible = CommonHelper.AreStringsEqual(item.Eligible, Eligible_VALUE_1);

            // When SchoolID is 0, the neutral picker colour is used and both eligibility and
            // warnings are ignored. Otherwise, an eligible athlete with warnings gets the flagged
            // colour, an eligible athlete without warnings gets green, and anyone else gets red.
            if (searchInfo.SchoolID == 0)
                return AppColors.PICKER_ENABLE_COLOR;

            if (isEligible && HasWarningNotes(item))
                return AppColors.FLAGGED_COLOR;

            if (isEligible)
                return AppColors.ELIGIBLE_GREEN_COLOR_ATHLETE_SEARCH;

            return AppColors.NOT_ELIGIBLE_RED_COLOR_ATHLETE_SEARCH;
        }
        #endregion

        #region GetImageMapping MedicalForm
        public static Dictionary<string, string> GetImageMapping()
        {
            // A new dictionary is built on every call. It uses the default string comparer, which
            // is case-sensitive, so "head" finds nothing while "Head" gives "head.png". Each
            // body-part name maps to one of four image files.
            return new Dictionary<string, string>
           {
               // Head-related
               { "Head", "head.png" },
               { "Neck", "head.png" },
               { "Shoulder", "head.png" },
               { "Face", "head.png" },
               { "Eye", "head.png" },

               // Knee-related
               { "Knee", "knee.png" },
               { "Leg", "knee.png" },
               { "Calf", "knee.png" },
               { "Groin", "knee.png" },

               // Chest-related
               { "Chest", "chest.png" },
               { "Elbow", "chest.png" },
               { "Arm", "chest.png" },
               { "Bicep", "chest.png" },
               { "Back", "chest.png" },

               // Feet-related
               { "Foot", "feet.png" },
               { "Toe", "feet.png" },
               { "Achilles", "feet.png" },
               { "Ankle", "feet.png" }
           };
        }
        #endregion
        public static string GetMimeType(string extension)
        {
            switch (extension)
            {
                case PDF_EXTENSION:
                    return APLLICATION_PDF;
                case DOC_EXTENSION:
                    return APPLICATION_SLASH_MS_WORD;
                case DOCX_EXTENSION:
                    return DOCX;
                case XLS_EXTENSION:
                    return APPLICATION_VND_MS_EXCEL;
                case XLSX_EXTENSION:
                    return XLSX;
                case PNG_EXTENSION:
                    return IMAGE_PNG;
                case JPG_EXTENSION:
                case JPEG_EXTENSION:
                    return IMAGE_JPEG;
                default:
                    return APPLICATION_ALL;
            }
        }
    }
}
