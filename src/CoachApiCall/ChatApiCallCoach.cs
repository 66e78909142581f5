/*
 * Wraps the coach-side chat web calls. Each method builds an address from a ChatEndPointCoach
 * constant and, for most of them, query fragments from CoachAttribute. It then passes the address
 * to DataService as a GET, as a POST with a JSON string body, or as a file download. The class
 * keeps no state apart from the shared instance handed out by Get. Some query values come from
 * app-wide state (App.CurrentUser.UserGuid, App.DistrictID) rather than parameters, so that state
 * must be populated before those calls. Most methods return DataService's raw object for the
 * caller to parse; GetChatList alone deserializes into ChatHistoryCell objects.
 */
using LorvaRel.Objects;
using RalriVio.CoachApiCall.CoachEndpoints;
using RalriVio.Helpers;
using RalriVio.Models;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;

namespace RalriVio.CoachApiCall
{
    public class ChatApiCallCoach
    {
        /// <summary>
        /// Shared instance, created on the first call to Get and returned to every later caller.
        /// </summary>
        static ChatApiCallCoach chatApiCallCoach;

        /// <summary>
        /// Creates the instance only when the field is still null, so every call after the first
        /// gets the same object.
        /// </summary>
        public static ChatApiCallCoach Get()
        {
            if (chatApiCallCoach == null)
            {
                chatApiCallCoach = new ChatApiCallCoach();
            }
            return chatApiCallCoach;
        }        

        public async Task<object> GetNewNotificationsCountByUserGuid(string UserGUID)
        {
            // The recipient key is followed directly by the user GUID, so this builds a
            // single-parameter query; DataService's reply is returned unchanged.
            return await DataService.getDataFromService(ChatEndPointCoach.CHAT_GET_OPEN_HEALTH_UNREAD_CHAT_COUNT_BY_USER_GUID + CoachAttribute.QUESTION_MARK + CoachAttribute.RECIPIENT_ID + UserGUID);
        }

        public async Task<object> CreateChatRecipients(object body)
        {
            string url = ChatEndPointCoach.CHAT_CREATE_RECIPIENTS;
            // Serializes any object with Newtonsoft's default settings, so callers pass a model
            // here. CreateChat and ChangeChatStatus instead take text that is already serialized.
            var content = Newtonsoft.Json.JsonConvert.SerializeObject(body);

            var successResult = await DataService.postDataToService(url, content);

            return successResult;
        }

        public async Task<bool> File(ChatFile file, string FileLocalLocation, string CurrentAthleteDistrictId)
        {
            // The file id and the district id are appended as two path segments after the
            // endpoint, not as query parameters.
            string url = $"{ChatEndPointCoach.CHAT_FILE}{CoachAttribute.SLASH}{file.FileId}{"/"}{CurrentAthleteDistrictId}";
            // DataService stores the download at FileLocalLocation, and its bool result is passed
            // back unchanged.
            return await DataService.getFileFromService(url, FileLocalLocation);
        }

        public async Task<object> GetChat(string ChatID, string CurrentAthleteDistrictId)
        {
            // The query carries the chat id and then the district id, in that order, each value
            // placed right after its key constant.
            string url = $"{ChatEndPointCoach.CHAT_GET_CHAT}{CoachAttribute.QUESTION_MARK}{CoachAttribute.CHAT_ID}{ChatID}{CoachAttribute.AMPERSAND}{CoachAttribute.DISTRICT_ID}{CurrentAthleteDistrictId}";

            return await DataService.getDataFromService(url);
        }

        public async Task<object> GetApprovedProvidersBySchoolId(int SchoolId)
        {
            // The school id comes from the argument, but the district is always App.DistrictID, so
            // the list follows the app-wide district rather than any particular chat's district.
            string url = $"{ChatEndPointCoach.CHAT_GET_APPROVED_PROVIDERS_BY_SCHOOL_ID}{CoachAttribute.QUESTION_MARK}{CoachAttribute.SCHOOL_ID}{SchoolId}{CoachAttribute.AMPERSAND}{CoachAttribute.DISTRICT_ID}{App.DistrictID}";

            return await DataService.getDataFromService(url);
        }

        /// <summary>
        /// This is a method to called approved provider list
        /// </summary>
        /// <param name="SchoolId">It required a School Id as SchoolID parameter</param>
        /// <param name="_districtIdOfChat">DistrictGuid parameter used to get provider list based on district guid</param>
        [SuppressMessage("Rector", "UR1005:Parameter can be omitted")]
        public async Task<object> GetApprovedProvidersBySchoolIdWithDistrictGuid(string SchoolId, Guid _districtIdOfChat)
        {
            // Extends the previous query with a district GUID, turned into text by
            // CommonHelper.ConvertToString; App.DistrictID is still sent as the district id.
            string url = $"{ChatEndPointCoach.CHAT_GET_APPROVED_PROVIDERS_BY_SCHOOL_ID}{CoachAttribute.QUESTION_MARK}{CoachAttribute.SCHOOL_ID}{SchoolId}{CoachAttribute.AMPERSAND}{CoachAttribute.DISTRICT_ID}{App.DistrictID} {CoachAttribute.AMPERSAND}{CoachAttribute.DISTRICT_GUID}{CommonHelper.ConvertToString(_districtIdOfChat)}";

            return await DataService.getDataFromService(url);
        }

        public async Task<object> MarkChatAsRead(string ChatId, string CellDistrictId)
        {
            // The user id is read from App.CurrentUser, so a null CurrentUser throws a
            // NullReferenceException before any request is made.
            string url = $"{ChatEndPointCoach.CHAT_MARK_CHAT_AS_READ}{CoachAttribute.QUESTION_MARK}{CoachAttribute.CHAT_ID}{ChatId}{CoachAttribute.AMPERSAND}{CoachAttribute.USER_ID}{App.CurrentUser.UserGuid}{CoachAttribute.AMPERSAND}{CoachAttribute.DISTRICT_ID}{CellDistrictId}";

            // ConfigureAwait(true) resumes on the captured context, which is the same as a plain
            // await.
            return await DataService.getDataFromService(url).ConfigureAwait(true);
        }

        public async Task<object> AttachStudentToGeneralChat(string ChatId, string studentid, string _districtIdOfChat, string parentConsent)
        {
            // The district and the consent value go through CommonHelper.ConvertToString before
            // being placed in the query; the chat and student ids are used as given.
            string url = $"{ChatEndPointCoach.CHAT_ATTACH_STUDENT_TO_GENERAL_CHAT}{CoachAttribute.QUESTION_MARK}{CoachAttribute.CHAT_ID}{ChatId}{CoachAttribute.AMPERSAND}{CoachAttribute.STUDENT_ID}{studentid}{CoachAttribute.AMPERSAND}{CoachAttribute.DISTRICT_ID}{CommonHelper.ConvertToString(_districtIdOfChat)}{CoachAttribute.AMPERSAND}{CoachAttribute.HAVE_PARENTAL_CONSENT}{CommonHelper.ConvertToString(parentConsent)}";

            return await DataService.getDataFromService(url).ConfigureAwait(true);
        }

        public async Task<List<ChatHistoryCell>> GetChatList(int typeId, string Guid, string CurrentAthleteDistrictId, bool IsOpen, int ID, string districtIdOfChat)
        {
            // Sends type, id, recipient (the signed-in user's GUID), active flag, student id and
            // chat district. A bool is written through string interpolation, so IsOpen appears as
            // True or False.
            string url = $"{ChatEndPointCoach.CHAT_GET_CHAT_LIST}{CoachAttribute.QUESTION_MARK}{CoachAttribute.TYPE}{typeId}{CoachAttribute.AMPERSAND}{CoachAttribute.ID}{Guid}{CoachAttribute.AMPERSAND}{CoachAttribute.RECIPIENT_ID}{App.CurrentUser.UserGuid}{CoachAttribute.AMPERSAND}{CoachAttribute.ACTIVE}{IsOpen}{CoachAttribute.AMPERSAND}{CoachAttribute.STUDENT_ID}{ID}{CoachAttribute.AMPERSAND}{CoachAttribute.DISTRICT_ID}{districtIdOfChat}";

            var return__ = await DataService.getDataFromService(url).ConfigureAwait(true);
            // When DataService returns null, the method returns default, which is null for a list,
            // not an empty list; callers must check for null.
            if (return__ != null)
            {
                // The raw reply is converted to a string and parsed as a JSON array of
                // ChatHistoryCell; content that does not match makes Newtonsoft throw.
                var returnContent = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ChatHistoryCell>>(CommonHelper.ConvertToString(return__));
                return returnContent;
            }
            else
                return default;
        }

        /// <summary>
        /// This is a API call for get chat list with search text or without search text
        /// </summary>
        /// <param name="searchText">It contains a given search text . Text field empty means search without text </param>
        /// <param name="typeId"> A type ID of chat recipient</param>
        /// <param name="Guid">GUID of chat recipient</param>
        /// <param name="IsOpen">Return status of opened chat</param>
        /// <param name="CurrentPageNum">Paging Number</param>
        public async Task<object> GetChatListWithSearchText(string searchText, int typeId, string Guid, string CurrentAthleteDistrictId, bool IsOpen, int CurrentPageNum)
        {
            string url = string.Empty;
            // A null or empty search text leaves the search key out of the query entirely. For
            // example, "" with page 2 ends the query at the page number, while "knee" with page 2
            // adds the search key followed by "knee".
            if (string.IsNullOrEmpty(searchText))
            {
                url = $"{ChatEndPointCoach.CHAT_GET_CHAT_LIST}{CoachAttribute.QUESTION_MARK}{CoachAttribute.TYPE}{typeId}{CoachAttribute.AMPERSAND}{CoachAttribute.ID}{Guid}{CoachAttribute.AMPERSAND}{CoachAttribute.RECIPIENT_ID}{CurrentAthleteDistrictId}{CoachAttribute.AMPERSAND}{CoachAttribute.ACTIVE}{IsOpen}{CoachAttribute.AMPERSAND}{CoachAttribute.PAGE_NUMBER}{CurrentPageNum}";
            }
            else
            {
                url = $"{ChatEndPointCoach.CHAT_GET_CHAT_LIST}{CoachAttribute.QUESTION_MARK}{CoachAttribute.TYPE}{typeId}{CoachAttribute.AMPERSAND}{CoachAttribute.ID}{Guid}{CoachAttribute.AMPERSAND}{CoachAttribute.RECIPIENT_ID}{CurrentAthleteDistrictId}{CoachAttribute.AMPERSAND}{CoachAttribute.ACTIVE}{IsOpen}{CoachAttribute.AMPERSAND}{CoachAttribute.PAGE_NUMBER}{CurrentPageNum}{CoachAttribute.AMPERSAND}{CoachAttribute.SEARCH_TEXT}{searchText}";
            }
            return await DataService.getDataFromService(url).ConfigureAwait(true);
        }

        public async Task<object> CreateChat(string bodyString)
        {
            string url = ChatEndPointCoach.CHAT_CREATE_CHAT;

            // The body is posted exactly as the caller serialized it; nothing is validated or
            // reshaped here.
            return await DataService.postDataToService(url, bodyString);
        }

        public async Task<object> ChangeChatStatus(string content)
        {
            string url = ChatEndPointCoach.CHAT_CHANGE_CHAT_STATUS;
            // The status change is posted to its fixed endpoint, and DataService's reply is
            // returned unchanged.
            var successResult = await DataService.postDataToService(url, content);
            return successResult;
        }

        public async Task<object> ChangeChatMessage(string content)
        {
            string url = ChatEndPointCoach.CHAT_CREATE_CHAT_MESSAGE ?? "";

            var successResult = await DataService.postDataToService(url, content);

            return successResult;
        }

        public async Task<object> GetChatList_With_District_Id(int typeId, string Guid, string CurrentAthleteDistrictId, bool IsOpen, string districtIdOfChat)
        {
            // Builds the same query as GetChatList minus the student id, and returns the raw reply
            // without deserializing it.
            string url = $"{ChatEndPointCoach.CHAT_GET_CHAT_LIST}{CoachAttribute.QUESTION_MARK}{CoachAttribute.TYPE}{typeId}{CoachAttribute.AMPERSAND}{CoachAttribute.ID}{Guid}{CoachAttribute.AMPERSAND}{CoachAttribute.RECIPIENT_ID}{App.CurrentUser.UserGuid}{CoachAttribute.AMPERSAND}{CoachAttribute.ACTIVE}{IsOpen}{CoachAttribute.AMPERSAND}{CoachAttribute.DISTRICT_ID}{districtIdOfChat}";

            return await DataService.getDataFromService(url).ConfigureAwait(true);
        }

        public async Task<object> CreateAndUpdateChatMessage(string address, string payload)
        {
            // The only call whose address comes from the caller instead of an endpoint constant,
            // so the caller chooses between the create and update addresses.
            var successResult = await DataService.postDataToService(address, payload);

            return successResult;
        }

        /// <summary>
        /// Saves edited medical notes of an injury: the body carries the notes ("messages") and the
        /// chat's district ("districtId"). The server answers "Error" when it could not save them.
        /// </summary>
        public async Task<object> UpdateMedicalNotes(string content)
        {
            return await DataService.postDataToService(ChatEndPointCoach.CHAT_UPDATE_MEDICAL_NOTES, content);
        }

        public async Task<object> AttachInjuryToGeneralChat(string chatID, string injuryId, string userGuid, string athleteGuid, string haveParentalConsent)
        {
            // All five values are appended as given, without the CommonHelper.ConvertToString step
            // used in AttachStudentToGeneralChat.
            string url = $"{ChatEndPointCoach.CHAT_ATTACH_INJURY_TO_GENERAL_CHAT}{CoachAttribute.QUESTION_MARK}{CoachAttribute.CHAT_ID}{chatID}{CoachAttribute.AMPERSAND}{CoachAttribute.INJURY_ID}{injuryId}{CoachAttribute.AMPERSAND}{CoachAttribute.USER_ID}{userGuid}{CoachAttribute.AMPERSAND}{CoachAttribute.ATHLETE_GUID}{athleteGuid}{CoachAttribute.AMPERSAND}{CoachAttribute.HAVE_PARENTAL_CONSENT}{haveParentalConsent}";
            return await DataService.getDataFromService(url);
        }

        public async Task<object> UpdateHealthActionRequired(int SelectedActionID, string ChatID, string _districtIdOfChat, string CustomHealthAction)
        {
            // Action id 4 is the one that carries caller-written text in the query.
            int OtherTypeId = 4;
            string url = string.Empty;
            // With id 4 and the text "Rest", the custom-text key is followed by "Rest". With any
            // other id, for example 2, the key is still sent, but with nothing after it, and
            // CustomHealthAction is ignored.
            if (SelectedActionID == OtherTypeId)
            {
                url = $"{ChatEndPointCoach.CHAT_UPDATE_HEALTH_ACTION_REQUIRED}{CoachAttribute.QUESTION_MARK}{CoachAttribute.CHAT_ID}{ChatID}{CoachAttribute.AMPERSAND}{CoachAttribute.DISTRICT_ID}{CommonHelper.ConvertToString(_districtIdOfChat)}{CoachAttribute.AMPERSAND}{CoachAttribute.HEALTH_ACTION}{SelectedActionID}{CoachAttribute.AMPERSAND}{CoachAttribute.CUSTOM_TEXT}{CustomHealthAction}";
            }
            else
            {
                url = $"{ChatEndPointCoach.CHAT_UPDATE_HEALTH_ACTION_REQUIRED}{CoachAttribute.QUESTION_MARK}{CoachAttribute.CHAT_ID}{ChatID}{CoachAttribute.AMPERSAND}{CoachAttribute.DISTRICT_ID}{CommonHelper.ConvertToString(_districtIdOfChat)}{CoachAttribute.AMPERSAND}{CoachAttribute.HEALTH_ACTION}{SelectedActionID}{CoachAttribute.AMPERSAND}{CoachAttribute.CUSTOM_TEXT}";
            }
            return await DataService.getDataFromService(url);
        }

        public async Task<object> GetChatListForRecipientCount(string searchText, Guid CurrentUserGUID, bool IsOpen)
        {
            string url = string.Empty;
            // As in GetChatListWithSearchText, the search key is added only for non-empty text;
            // otherwise the query holds only the user id and the active flag.
            if (string.IsNullOrEmpty(searchText))
            {
                url = $"{ChatEndPointCoach.CHAT_GET_CHAT_LIST_FOR_RECIPIENT_COUNT}{CoachAttribute.QUESTION_MARK}{CoachAttribute.ID}{CurrentUserGUID}{CoachAttribute.AMPERSAND}{CoachAttribute.ACTIVE}{IsOpen}";
            }
            else
            {
                url = $"{ChatEndPointCoach.CHAT_GET_CHAT_LIST_FOR_RECIPIENT_COUNT}{CoachAttribute.QUESTION_MARK}{CoachAttribute.ID}{CurrentUserGUID}{CoachAttribute.AMPERSAND}{CoachAttribute.ACTIVE}{IsOpen}{CoachAttribute.AMPERSAND}{CoachAttribute.SEARCH_TEXT}{searchText}";
            }
            return await DataService.getDataFromService(url).ConfigureAwait(true);
        }

        public async Task<object> ChatInjuryStatus(string bodyString)
        {
            string url = ChatEndPointCoach.CHAT_CHAT_INJURY_STATUS;
            // Posts the caller's serialized body to the injury-status endpoint and returns the raw
            // reply.
            return await DataService.postDataToService(url, bodyString);
        }

        public async Task<object> GetChatListCount(Guid CurrentUserGUID, bool IsOpen)
        {
            // This count uses the RECIPIENT_GUID and IS_ACTIVE keys, unlike the ID and ACTIVE keys
            // of GetChatListForRecipientCount, so the two queries are not interchangeable.
            string url = $"{ChatEndPointCoach.CHAT_GET_CHAT_LIST_COUNT}{CoachAttribute.QUESTION_MARK}{CoachAttribute.RECIPIENT_GUID}{CurrentUserGUID}{CoachAttribute.AMPERSAND}{CoachAttribute.IS_ACTIVE}{IsOpen}";
            return await DataService.getDataFromService(url).ConfigureAwait(true);
        }
    }
}
