using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Microsoft.Maui.Storage;
using Newtonsoft.Json;
using RalriVio.Helpers;
using RalriVio.Models;
using RalriVio.Models.APIModel;
using RalriVio.PageModels.Shared;
using RalriVio.PublicApiCall.PublicEndpoint;

namespace RalriVio.PublicApiCall
{
    //Used to call API and get back models from method calls
    public class AccountApiCallPublic
    {
        //Sets isntance of API call
        static AccountApiCallPublic accountApiCallPublic;

        //Get Instance of AccountApiCall in public call
        public static AccountApiCallPublic Get()
        {
            if (accountApiCallPublic == null)
                accountApiCallPublic = new AccountApiCallPublic();

            return accountApiCallPublic;
        }

        #region Account

        /// <summary>
        /// Creates a guardian or fan account; made before anyone is signed in. Gives the body as
        /// it came: the new account's GUID as a JSON string on success, otherwise the validation
        /// answer (modelState).
        /// </summary>
        public async Task<string> RegisterNewUser(string firstName, string lastName, string email, int accountType,
            string password, string confirmPassword, bool acceptTerms, string confirmUrl)
        {
            var body = JsonConvert.SerializeObject(new
            {
                FirstName = firstName,
                LastName = lastName,
                Email = email,
                AccountType = accountType,
                Password = password,
                ConfirmPassword = confirmPassword,
                AcceptTerms = acceptTerms,
                ConfirmUrl = confirmUrl
            });
            return await RestService.PostWithBasicToken(AccountEnpointPublic.ACCOUNT_REGISTRANT, body);
        }

        /// <summary>
        /// Sends a password reset code to the e-mail; null when nothing came back.
        /// </summary>
        public async Task<ForgotModelRoot> ResetPasswordCode(string email)
        {
            var body = JsonConvert.SerializeObject(new { Email = email });
            // The e-mail is stored in preferences so the later token step can read it back.
            Preferences.Default.Set("Email", email);
            string resultJson = await RestService.PostWithBasicToken(AccountEnpointPublic.ACCOUNT_RESET_PASSWORD_CODE, body);

            if (!String.IsNullOrEmpty(resultJson))
                return JsonConvert.DeserializeObject<ForgotModelRoot>(resultJson);

            return null;
        }

        /// <summary>
        /// Checks the reset code and sets the new password; the body is the JSON of Email, OTP
        /// and Password. Gives the answer (a ForgotModelRoot) as parsed JSON.
        /// </summary>
        public async Task<object> CheckTokenAndUpdateParentPassword(string body)
        {
            return await RestService.postDataToServiceWithBasicForgot(AccountEnpointPublic.ACCOUNT_CHECK_TOKEN_AND_UPDATE_PARENT_PASSWORD, body);
        }

        /// <summary>
        /// The extra fields of the user (as JSON text: a list of FieldName and FieldValue).
        /// </summary>
        public async Task<string> GetUserExtraFields(string userGuid)
        {
            return await RestService.Get(AccountEnpointPublic.ACCOUNT_GET_USER_EXTRA_FIELDS + PublicAttribute.QUESTION_MARK + PublicAttribute.USER_GUID + userGuid);
        }

        /// <summary>
        /// Changes the user's e-mail; gives the answer as text (null on failure).
        /// </summary>
        public async Task<string> UpdateEmailAddress(string newEmail, string userGuid)
        {
            var body = JsonConvert.SerializeObject(new { UserGuid = userGuid, EmailAddress = newEmail });
            return await RestService.Post(AccountEnpointPublic.ACCOUNT_UPDATE_EMAIL_ADDRESS, body);
        }

        /// <summary>
        /// Registers the device's push token; the body is the JSON the caller built. Gives the
        /// answer as text ("error" when the server refused it).
        /// </summary>
        public async Task<string> UpdateDeviceNotificationToken(string body)
        {
            return await RestService.Post(AccountEnpointPublic.ACCOUNT_UPDATE_DEVICE_NOTIFICATION_TOKEN, body);
        }

        #endregion Account

        #region States and districts

        /// <summary>
        /// The states' names; null when nothing came back.
        /// </summary>
        public async Task<ObservableCollection<string>> GetStates()
        {
            string resultJson = await RestService.Get(AccountEnpointPublic.ACCOUNT_GET_STATES);

            if (String.IsNullOrEmpty(resultJson))
                return null;

            // The list comes as names or as objects naming the state.
            var states = new ObservableCollection<string>();
            foreach (var item in Newtonsoft.Json.Linq.JArray.Parse(resultJson))
            {
                if (item.Type == Newtonsoft.Json.Linq.JTokenType.Object)
                    states.Add(CommonHelper.ConvertToString(item["Name"] ?? item["Value"]));
                else
                    states.Add(CommonHelper.ConvertToString(item));
            }
            return states;
        }

        /// <summary>
        /// The districts of a state, each read dynamically by the caller (ID, Name, ...); null
        /// when nothing came back.
        /// </summary>
        public async Task<List<object>> GetDistricts(string state)
        {
            string resultJson = await RestService.Get(AccountEnpointPublic.ACCOUNT_GET_DISTRICT_BY_STATE + state);

            if (!String.IsNullOrEmpty(resultJson))
                return JsonConvert.DeserializeObject<List<object>>(resultJson);

            return null;
        }

        /// <summary>
        /// What a district asks for to claim a student, as parsed JSON; null on failure.
        /// </summary>
        public async Task<dynamic> GetDistrictRequirements(string districtId)
        {
            return await RestService.GetDynamic(AccountEnpointPublic.ACCOUNT_GET_DISTRICT_REQUIREMENTS + districtId, false);
        }

        #endregion States and districts

        #region Notifications

        /// <summary>
        /// A page of the user's messages (isMessage true) or alerts (false), newest first; null
        /// when nothing came back.
        /// </summary>
        public async Task<List<NotificationMini>> GetNotificationsByParentID(bool isMessage, int offset, int pageSize)
        {
            return await GetNotifications(AccountEnpointPublic.ACCOUNT_GET_NOTIFICATION_BY_PARENT_ID, isMessage, offset, pageSize);
        }

        /// <summary>
        /// A page of the messages the user sent; null when nothing came back.
        /// </summary>
        public async Task<List<NotificationMini>> GetSentNotificationsByParentID(bool isMessage, int offset, int pageSize)
        {
            return await GetNotifications(AccountEnpointPublic.ACCOUNT_GET_SENT_NOTIFICATION_BY_PARENT_ID, isMessage, offset, pageSize);
        }

        private async Task<List<NotificationMini>> GetNotifications(string endpoint, bool isMessage, int offset, int pageSize)
        {
            string resultJson = await RestService.Get(endpoint + PublicAttribute.QUESTION_MARK + PublicAttribute.PARENT_ID + App.CurrentUser.UserGuid.ToString()
                + PublicAttribute.AMPERSAND + PublicAttribute.IS_MESSAGE + CommonHelper.ConvertToString(isMessage)
                + PublicAttribute.AMPERSAND + PublicAttribute.OFFSET + offset
                + PublicAttribute.AMPERSAND + PublicAttribute.PAGE_SIZE + pageSize);

            if (!String.IsNullOrEmpty(resultJson))
                return JsonConvert.DeserializeObject<List<NotificationMini>>(resultJson);

            return null;
        }

        /// <summary>
        /// Marks notifications read (Status 1) or otherwise.
        /// </summary>
        public async Task<string> GetNewNotificationsCountByUserGuid()
        {
            return await RestService.Get(AccountEnpointPublic.ACCOUNT_GET_NEW_NOTIFICATIONS_COUNT_BY_USER_GUID);
        }

        public async Task<string> UpdateNotificationStatus(List<UpdateStatusInfo> list)
        {
            return await RestService.Post(AccountEnpointPublic.ACCOUNT_UPDATE_NOTIFICATION_STATUS, JsonConvert.SerializeObject(list));
        }

        /// <summary>
        /// The user's notification settings, one per student and team; null when nothing came
        /// back.
        /// </summary>
        public async Task<ObservableCollection<NotifSetting>> GetNotificationList()
        {
            string resultJson = await RestService.Get(AccountEnpointPublic.ACCOUNT_GET_NOTIFICATION_SETTING_BY_USER_GUID + PublicAttribute.QUESTION_MARK + PublicAttribute.USER_GUID + App.CurrentUser.UserGuid.ToString());

            if (!String.IsNullOrEmpty(resultJson))
                return JsonConvert.DeserializeObject<ObservableCollection<NotifSetting>>(resultJson);

            return null;
        }

        /// <summary>
        /// The attachments of a notification, as the JSON text that came back (null on failure).
        /// </summary>
        public async Task<string> GetNotificationsAttachmentsByNotificationId(string notificationId)
        {
            return await RestService.Get(AccountEnpointPublic.ACCOUNT_GET_NOTIFICATIONS_ATTACHMENTS_BY_NOTIFICATION_ID + PublicAttribute.QUESTION_MARK + PublicAttribute.NOTIFICATION_ID + notificationId);
        }

        /// <summary>
        /// Saves the game update and score summary switches ("True"/"False") of one student's
        /// team for the user.
        /// </summary>
        public async Task<string> GetNotificationsAttachmentsByNotificationId(string parentId, int studentMainItemId, int teamId, string sendGameUpdate, string sendGameScoreSummaryUpdate)
        {
            string endpoint = AccountEnpointPublic.ACCOUNT_UPDATE_NOTIFICATION_SETTINGS_BY_PARENT_ID_AND_MAIN_ITEM_ID + PublicAttribute.QUESTION_MARK + PublicAttribute.PARENT_ID + parentId
                + PublicAttribute.AMPERSAND + PublicAttribute.STUDENT_MAIN_ITEM_ID + studentMainItemId
                + PublicAttribute.AMPERSAND + PublicAttribute.TEAM_ID + teamId
                + PublicAttribute.AMPERSAND + PublicAttribute.SEND_GAME_UPDATE + sendGameUpdate
                + PublicAttribute.AMPERSAND + PublicAttribute.SEND_GAME_SCORE_SUMMARY_UPDATE + sendGameScoreSummaryUpdate;
            var body = JsonConvert.SerializeObject(new
            {
                ParentID = parentId,
                StudentMainItemID = studentMainItemId,
                TeamID = teamId,
                SendGameUpdate = sendGameUpdate,
                SendGameScoreSummaryUpdate = sendGameScoreSummaryUpdate
            });
            return await RestService.Post(endpoint, body);
        }

        /// <summary>
        /// Downloads one attachment of a notification to localPath; true when the file was
        /// written.
        /// </summary>
        public async Task<bool> GetnotificationAttachment(string notificationId, string fileName, string districtGuid, string localPath)
        {
            string endpoint = AccountEnpointPublic.ACCOUNT_GET_NOTIFICATION_ATTACHMENT + PublicAttribute.QUESTION_MARK + PublicAttribute.NOTIFICATION_ID + notificationId
                + PublicAttribute.AMPERSAND + PublicAttribute.FILE_NAME + Uri.EscapeDataString(fileName ?? string.Empty)
                + PublicAttribute.AMPERSAND + PublicAttribute.DISTRICT_GUID + districtGuid;
            return await RestService.DownloadFile(endpoint, localPath);
        }

        /// <summary>
        /// Sends a guardian's reply to a coach; the body is the JSON the caller built. Gives the
        /// new notification's id as text on success.
        /// </summary>
        public async Task<string> SendReplyToCoach(string body)
        {
            return await RestService.Post(AccountEnpointPublic.ACCOUNT_SEND_REPLY_TO_COACH, body);
        }

        #endregion Notifications
    }
}
