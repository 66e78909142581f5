/*
 * Holds the relative routes under "Account/" as public static strings. The REST helpers add these
 * to their base address, so the string text is sent exactly as spelled here. Most callers append a
 * "?" query string to the route. Two routes end in "/" so that a value can be added as a path
 * segment instead. The fields are not readonly, so assigning one changes that route for every
 * caller in the process.
 */
namespace RalriVio.PublicApiCall.PublicEndpoint
{
    public class AccountEnpointPublic
    {
        public static string ACCOUNT_REGISTRANT = "Account/Register";
        public static string ACCOUNT_RESET_PASSWORD_CODE = "Account/ResetParentPasswordCode";
        public static string ACCOUNT_GET_NOTIFICATION_SETTING_BY_USER_GUID = "Account/GetNotificationSettingByUserGuid";
        public static string ACCOUNT_GET_STATES = "Account/GetStates";
        /// <summary>
        /// The trailing slash means a caller adds the state value straight after it, so a value "S"
        /// gives "Account/GetDistricstByState/S". The route text must match the server exactly as
        /// spelled.
        /// </summary>
        public static string ACCOUNT_GET_DISTRICT_BY_STATE = "Account/GetDistricstByState/";
        /// <summary>
        /// This route also ends in "/", so the district value is added as a path segment and not as
        /// a query parameter.
        /// </summary>
        public static string ACCOUNT_GET_DISTRICT_REQUIREMENTS = "Account/GetDistrictRequirements/";
        public static string ACCOUNT_GET_NOTIFICATION_BY_PARENT_ID = "Account/GetNotificationsByParentID";
        public static string ACCOUNT_UPDATE_NOTIFICATION_STATUS = "Account/UpdateNotificationStatus";
        public static string ACCOUNT_GET_SENT_NOTIFICATION_BY_PARENT_ID = "Account/GetSentNotificationsByParentID";
        public static string ACCOUNT_GET_NOTIFICATION_ATTACHMENT = "Account/GetNotificationAttachment";
        /// <summary>
        /// A caller with no query string sends this route with nothing after it.
        /// </summary>
        public static string ACCOUNT_GET_PARENT_LOGIN_GLOBAL_MESSAGE = "Account/GetParentLoginGlobalMessage";
        public static string ACCOUNT_SEND_FORGOT_EMAIL = "Account/SendForgotEmail";
        public static string ACCOUNT_GET_USER_LOGIN_PROVIDER = "Account/GetUserLoginProvider";
        public static string ACCOUNT_CREATE_ONE_TIME_LOGIN_TOKEN = "Account/CreateOneTimeLoginToken";
        public static string ACCOUNT_ONE_TIME_LOGIN = "Account/OneTimeLogin";
        public static string ACCOUNT_EXTERNAL_LOGIN = "Account/ExternalLogin";
        public static string ACCOUNT_EXTERNAL_APPLE_LOGIN = "Account/ExternalAppleLogin";
        public static string ACCOUNT_GET_AD_UNIT_ID = "Account/GetAdUnitId";
        public static string ACCOUNT_GET_SYSTEM_NEW_RELIC_SETTINGS = "Account/GetSystemNewRelicSettings";
        public static string ACCOUNT_UPDATE_NOTIFICATION_SETTINGS_BY_PARENT_ID_AND_MAIN_ITEM_ID = "Account/UpdateNotificationSettingsByParentIDAndMainItemID";
        public static string ACCOUNT_GET_NOTIFICATIONS_ATTACHMENTS_BY_NOTIFICATION_ID = "Account/GetNotificationsAttachmentsbyNotificationID";
        public static string ACCOUNT_GET_USER_EXTRA_FIELDS = "Account/GetUserExtraFields";
        public static string ACCOUNT_SEND_REPLY_TO_COACH = "Account/SendReplyToCoach";
        public static string ACCOUNT_UPDATE_EMAIL_ADDRESS = "Account/UpdateEmailAddress";
        public static string ACCOUNT_GET_NEW_NOTIFICATIONS_COUNT_BY_USER_GUID = "Account/GetNewNotificationsCountByUserGuid";
        public static string ACCOUNT_CHECK_TOKEN_AND_UPDATE_PARENT_PASSWORD = "Account/CheckTokenAndUpdateParentPassword";
        public static string ACCOUNT_UPDATE_DEVICE_NOTIFICATION_TOKEN = "Account/UpdateDeviceNotificationToken";
    }
}
