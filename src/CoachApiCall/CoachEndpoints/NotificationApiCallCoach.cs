/*
 * Wraps the coach-side notification, messaging and video-call endpoints of the remote service.
 * Each method either builds a GET query string from NotificationEndPointCoach and CoachAttribute
 * constants and hands it to DataService, or serializes an object to JSON and posts it. Values such
 * as the current user, the district and the app mode are read from App at the moment each request
 * is built, so the class itself holds no per-request state and callers reach it through the shared
 * instance returned by Get. Some methods deserialize the response into typed models and return
 * null when the service result is null. The rest hand the raw dynamic result back for the caller
 * to interpret.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using RalriVio.Models.APIModel;
using RalriVio.Helpers;
using System.Collections.ObjectModel;
using RalriVio.Models;
using Newtonsoft.Json;
using LorvaRel.Objects;
using LorvaRel.Objects.PartnerAPI;
using RalriVio.PageModels.Coach;
using TeamModel = RalriVio.PageModels.Coach.TeamModel;
using System.Threading;
using System.Net.Http;
namespace RalriVio.CoachApiCall.CoachEndpoints
{
    /// <summary>
    /// Every method awaits with ConfigureAwait(true), so continuations resume on the captured
    /// context, such as the UI thread. Callers can therefore update bound collections directly
    /// after awaiting.
    /// </summary>
    public class NotificationApiCallCoach
    {
        /// <summary>
        /// Holds the instance handed out by Get. It is created lazily on the first call and never
        /// reset afterwards.
        /// </summary>
        static NotificationApiCallCoach notificationApiCallCoach;
        /// <summary>
        /// returns current instance of the notification APIs
        /// </summary>
        public static NotificationApiCallCoach Get()
        {
            // The first call to Get creates the instance, and every later call returns that same
            // object. Because the class has no instance fields, one shared object is enough.
            if (notificationApiCallCoach == null)
            {
                notificationApiCallCoach = new NotificationApiCallCoach();
            }
            return notificationApiCallCoach;
        }

        /// <summary>
        /// Requests message counts for App.CurrentUser, so a current user must be set before this
        /// is called. The user guid is appended directly after the USER_ID constant, with nothing
        /// between them.
        /// </summary>
        public async Task<MessagesCount> GetMessageCounts()
        {
            dynamic result = await DataService.getDataFromService(NotificationEndPointCoach.NOTIFICATION_MESSAGE_COUNTS +
                CoachAttribute.QUESTION_MARK + CoachAttribute.USER_ID + App.CurrentUser.UserGuid.ToString()).ConfigureAwait(true);
            if (result != null)
            {
                // The raw result is turned into a string and parsed as MessagesCount. Malformed
                // JSON makes JsonConvert throw, and that exception is not caught here, so it
                // reaches the caller.
                var MessageCount = JsonConvert.DeserializeObject<MessagesCount>(CommonHelper.ConvertToString(result));
                return MessageCount;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Builds a GET query that acts on the selected thread. The message's SenderID is sent as
        /// the recipient, and the caller's user guid is sent as the acting user. The
        /// messageThreadOptions integer is passed through unchanged, and the raw result is returned
        /// without parsing.
        /// </summary>
        public async Task<object> UpdateMessageThread(UserMessage SelectedMessage, int messageThreadOptions)
        {
            string Message = NotificationEndPointCoach.NOTIFICATION_UPDATE_MESSAGE_THREAD +
                CoachAttribute.QUESTION_MARK + CoachAttribute.NOTIFICATION_ID + SelectedMessage.NotificationId.ToString() +
                CoachAttribute.AMPERSAND + CoachAttribute.USER_GUID + App.CurrentUser.UserGuid.ToString()
                + CoachAttribute.AMPERSAND + CoachAttribute.RECIPIENT_GUID + SelectedMessage.SenderID +
                CoachAttribute.AMPERSAND + CoachAttribute.MESSAGE_THREAD_OPTIONS_GUID + messageThreadOptions.ToString();
            dynamic result = await DataService.getDataFromService(Message).ConfigureAwait(true);
            return result;

        }

        /// <summary>
        /// The file name is escaped with Uri.EscapeDataString, so spaces or ampersands in it cannot
        /// split the query, and a null name becomes an empty value. NotificationID is not escaped.
        /// This query uses App.DistrictGuid, whereas the list queries below use App.DistrictID.
        /// </summary>
        public async Task<dynamic> GetAttachments(string NotificationID, string FileName, string FileLocalLocation)
        {
            string Message = NotificationEndPointCoach.NOTIFICATION_GET_ATTACHMENTS +
              CoachAttribute.QUESTION_MARK + CoachAttribute.NOTIFICATION_ID + NotificationID +
              CoachAttribute.AMPERSAND + CoachAttribute.FILE_NAME + Uri.EscapeDataString(FileName ?? string.Empty) +
              CoachAttribute.AMPERSAND + CoachAttribute.DISTRICT_ID + App.DistrictGuid;
            // Unlike the other GET calls, this one goes through getFileFromService and passes
            // FileLocalLocation along with the query. The dynamic result is returned exactly as
            // that call produces it.
            dynamic result = await DataService.getFileFromService(Message, FileLocalLocation).ConfigureAwait(true);
            return result;
        }

        /// <summary>
        /// Posts a reply to SelectedMessage. The reply goes to the message's SenderID, and IsGroup
        /// is sent as the integer 1 or 0 rather than a bool. MessageType is always "School",
        /// whatever the message was.
        /// </summary>
        public async Task<int?> MessageReply(UserMessage SelectedMessage, string MessageText, int AttachmentsCounts)
        {
                string url = NotificationEndPointCoach.NOTIFICATION_MESSAGE_REPLY;
                var replyObj = new
                {
                    NotificationID = SelectedMessage.NotificationId,
                    UserGuid = App.CurrentUser.UserGuid,
                    MessageText = MessageText,
                    MessageType = "School",
                    IsGroup = SelectedMessage.IsGroupMessage ? 1 : 0,
                    AttachmentCount = AttachmentsCounts,
                    RecipientID = SelectedMessage.SenderID,


                };
                // Newtonsoft serializes the anonymous object with its property names as written,
                // so the posted JSON keys are NotificationID, UserGuid, MessageText and the rest.
                var content = JsonConvert.SerializeObject(replyObj);
                dynamic result = await DataService.postDataToService(url, content).ConfigureAwait(true);
                if (result != null)
                    {
                        // The response body is parsed as a single Int32. For example, a body of
                        // 482 yields 482. A null result returns null, and a body that is not an
                        // integer makes JsonConvert throw.
                        var NotificationID = JsonConvert.DeserializeObject<Int32>(CommonHelper.ConvertToString(result));
                        return NotificationID;
                    }     
                    return null;
        }
          /// <summary>
          /// Returns the year list from the service
          /// </summary>
          public async Task<ObservableCollection<GetYearModel>> GetSelectedYear()
          {
              // This query uses the DISTRICT__ID constant with a double underscore, which is a
              // different constant from the DISTRICT_ID used elsewhere. App.DistrictID follows it
              // directly.
              dynamic result = await DataService.getDataFromService($"{NotificationEndPointCoach.NOTIFICATION_GET_YEAR_LIST}{CoachAttribute.QUESTION_MARK +CoachAttribute.DISTRICT__ID}{App.DistrictID}").ConfigureAwait(true);
              if (result != null)
              {
                  var Year = JsonConvert.DeserializeObject<ObservableCollection<GetYearModel>>(CommonHelper.ConvertToString(result));
                  return Year;
              }       
              return null;
          }

          /// <summary>
          /// Builds the recipient search for composing a message. SelectedSchoolIDs is sent as
          /// given under SCHOOL_ID_CSV, and PositionID is sent under USER_TYPE_ID. None of the
          /// string parameters are escaped, so commas or spaces in them go into the URL as-is.
          /// </summary>
          public async Task<List<ComposeMessageUserModel>> SearchComposeMessage(string SelectedSchoolIDs, int SportID, int LevelID, int TeamID, int SelectedYear, string Eligibility, string PositionID)
          {
              // App.CoachAppMode is cast to int, so the service receives the enum's numeric value
              // rather than its name.
              dynamic result = await DataService.getDataFromService($"{NotificationEndPointCoach.NOTIFICATION_COMPOSE_MESSAGE_USER_LIST}" +
               $"{CoachAttribute.QUESTION_MARK}{CoachAttribute.USER_ID}{App.CurrentUser.UserId}" +
               $"{CoachAttribute.AMPERSAND}{CoachAttribute.DISTRICT_ID}{App.DistrictID}" +
               $"{CoachAttribute.AMPERSAND}{CoachAttribute.SCHOOL_ID_CSV}{SelectedSchoolIDs}" +
               $"{CoachAttribute.AMPERSAND}{CoachAttribute.SPORT_ID}{SportID}" +
               $"{CoachAttribute.AMPERSAND}{CoachAttribute.LEVEL_ID}{LevelID}" +
               $"{CoachAttribute.AMPERSAND}{CoachAttribute.TEAM_ID}{TeamID}" +
               $"{CoachAttribute.AMPERSAND}{CoachAttribute.YEAR}{SelectedYear}" +
               $"{CoachAttribute.AMPERSAND}{CoachAttribute.IS_ELIGIBLE}{Eligibility}" +
               $"{CoachAttribute.AMPERSAND}{CoachAttribute.MODE}{(int)App.CoachAppMode}" +
             $"{CoachAttribute.AMPERSAND}{CoachAttribute.USER_TYPE_ID}{PositionID}"
             ).ConfigureAwait(true);
              if (result != null)
              {
                  // A null service result returns null rather than an empty list, so callers need
                  // to check for null before binding or enumerating.
                  var UserCollection = JsonConvert.DeserializeObject<List<ComposeMessageUserModel>>(CommonHelper.ConvertToString(result));
                  return UserCollection;
              }
              else
              {
                  return null;
              }
          }
          /// <summary>
          /// Returns Position list
          /// </summary>
          public async Task<ObservableCollection<PositionModel>> GetPositionList()
          {
              // This query passes the mode under MODE_TYPE, whereas SearchComposeMessage uses
              // MODE. Both take their value from App.CoachAppMode.
              dynamic result = await DataService.getDataFromService($"{NotificationEndPointCoach.NOTIFICATION_GET_POSITION_LIST}" +
              $"{CoachAttribute.QUESTION_MARK}{CoachAttribute.DISTRICT_ID}{App.DistrictID}" +
              $"{CoachAttribute.AMPERSAND}{CoachAttribute.MODE_TYPE}{(int)App.CoachAppMode}").ConfigureAwait(true);

              if (result != null)
              {
                  var PositionList = JsonConvert.DeserializeObject<ObservableCollection<PositionModel>>(CommonHelper.ConvertToString(result));
                  return PositionList;
              }
              else
              {
                  return null;
              }
          }
          /// <summary>
          /// Returns Sport List
          /// </summary>
          public async Task<List<SportModel>> GetSportList(string SelectedSchoolIDs)
          {
              // SchoolYear.GetSchoolYear() is evaluated on every call, so the sport list always
              // targets the school year current at request time.
              dynamic result = await DataService.getDataFromService($"{NotificationEndPointCoach.NOTIFICATION_GET_SPORT_LIST}" +
              $"{CoachAttribute.QUESTION_MARK}{CoachAttribute.USER_ID}{App.CurrentUser.UserId}" +
              $"{CoachAttribute.AMPERSAND}{CoachAttribute.MODE_TYPE}{(int)App.CoachAppMode}" +
              $"{CoachAttribute.AMPERSAND}{CoachAttribute.SCHOOL_ID_CSV}{SelectedSchoolIDs}" +
              $"{CoachAttribute.AMPERSAND}{CoachAttribute.SCHOOL_YEAR}{SchoolYear.GetSchoolYear()}").ConfigureAwait(true);

              if (result != null)
              {
                  var SportList = JsonConvert.DeserializeObject<List<SportModel>>(CommonHelper.ConvertToString(result));
                  return SportList;
              }
              else
              {
                  return null;
              }

          }
          /// <summary>
          /// TeamModel here is the alias for RalriVio.PageModels.Coach.TeamModel. The mode comes
          /// from RalriVio.App.CurrentAppMode, not App.CoachAppMode, so the two can differ if those
          /// properties hold different values.
          /// </summary>
          public async Task<List<TeamModel>> GetTeamList(string SelectedSchoolIDs, int SelectedSportID, int SelectedLevelID)
          {
              dynamic result = await DataService.getDataFromService($"{NotificationEndPointCoach.NOTIFICATION_GET_TEAM_LIST}" +
             $"{CoachAttribute.QUESTION_MARK}{CoachAttribute.USER_ID}{App.CurrentUser.UserId}" +
             $"{CoachAttribute.AMPERSAND}{CoachAttribute.MODE_TYPE}{(int)RalriVio.App.CurrentAppMode}" +
             $"{CoachAttribute.AMPERSAND}{CoachAttribute.SCHOOL_ID_CSV}{SelectedSchoolIDs}" +
             $"{CoachAttribute.AMPERSAND}{CoachAttribute.SPORT_ID}{SelectedSportID}" +
             $"{CoachAttribute.AMPERSAND}{CoachAttribute.LEVEL_ID}{SelectedLevelID}").ConfigureAwait(true);
              if (result != null)
              {
                  // The list is parsed straight from the response. A null result gives null, and
                  // an empty JSON array gives an empty list.
                  var TeamList = JsonConvert.DeserializeObject<List<TeamModel>>(CommonHelper.ConvertToString(result));
                  return TeamList;
              }
              else
              {
                  return null;
              }
          }

          /// <summary>
          /// Takes the same school and sport inputs as GetTeamList, minus the level. The level list
          /// is typically what supplies SelectedLevelID for GetTeamList.
          /// </summary>
          public async Task<List<LevelModel>> GetLevelList(string SelectedSchoolIDs, int SelectedSportID)
          {
              dynamic result = await DataService.getDataFromService($"{NotificationEndPointCoach.NOTIFICATION_GET_LEVEL_LIST}" +
            $"{CoachAttribute.QUESTION_MARK}{CoachAttribute.USER_ID}{App.CurrentUser.UserId}" +
            $"{CoachAttribute.AMPERSAND}{CoachAttribute.MODE_TYPE}{(int)RalriVio.App.CurrentAppMode}" +
            $"{CoachAttribute.AMPERSAND}{CoachAttribute.SCHOOL_ID_CSV}{SelectedSchoolIDs}" +
            $"{CoachAttribute.AMPERSAND}{CoachAttribute.SPORT_ID}{SelectedSportID}").ConfigureAwait(true);

              if (result != null)
              {
                  var LevelList = JsonConvert.DeserializeObject<List<LevelModel>>(CommonHelper.ConvertToString(result));
                  return LevelList;
              }
              else
              {
                  return null;
              }
          }

          /// <summary>
          /// This overload sends false under PARAMETER_2 and sends no NOTIFICATION_TYPE. The
          /// overload below sends true together with a filter ID.
          /// </summary>
          public async Task<dynamic> GetNotificationsCountByUserGuid()
          {
              dynamic result = await DataService.getDataFromService(NotificationEndPointCoach.NOTIFICATION_GET_NOTIFICATION_COUNT_BY_USER_GUID + 
                  CoachAttribute.QUESTION_MARK+ CoachAttribute.PARAMETER_1 + CommonHelper.ConvertToString(App.CurrentUser.UserGuid)
                  + CoachAttribute.AMPERSAND+
                  CoachAttribute.PARAMETER_2 + CommonHelper.ConvertToString(false)).ConfigureAwait(true);
              return result;
          }

          /// <summary>
          /// Sends true under PARAMETER_2 together with SelectedFilterID under NOTIFICATION_TYPE.
          /// The count can therefore be limited to one notification type.
          /// </summary>
          public async Task<dynamic> GetNotificationsCountByUserGuid(int SelectedFilterID)
          {
              dynamic result = await DataService.getDataFromService(NotificationEndPointCoach.NOTIFICATION_GET_NOTIFICATION_COUNT_BY_USER_GUID +
                  CoachAttribute.QUESTION_MARK +
                  CoachAttribute.PARAMETER_1 + CommonHelper.ConvertToString(App.CurrentUser.UserGuid) +
                  CoachAttribute.AMPERSAND +
                  CoachAttribute.PARAMETER_2 + CommonHelper.ConvertToString(true) +
                  CoachAttribute.AMPERSAND + 
                  CoachAttribute.NOTIFICATION_TYPE + SelectedFilterID.ToString()
                  ).ConfigureAwait(true);
              return result;
          }

          /// <summary>
          /// No QUESTION_MARK or AMPERSAND constants are inserted here. The user guid follows the
          /// endpoint constant directly and MessagePage follows the guid, so those two strings
          /// alone decide how the request is delimited.
          /// </summary>
          public async Task<dynamic> GetNewNotificationsCountByUserGuid(string MessagePage)
          {
              dynamic result = await DataService.getDataFromService(NotificationEndPointCoach.NOTIFICATION_GET_NEW_NOTIFICATION_COUNT_BY_USER_GUID + CommonHelper.ConvertToString(App.CurrentUser.UserGuid) + MessagePage).ConfigureAwait(true);
              return result;
          }

          /// <summary>
          /// Posts a paging body for the current user. IsMessage is false here, which separates
          /// plain notifications from the message lists fetched by GetSentNotificationsByUserGuid.
          /// Offset and perPage are passed through unchanged.
          /// </summary>
          public async Task<ObservableCollection<NotificationSmall>> GetNotificationsByUserGuid(int Offset, int perPage)
          {
              GetNotificationsByUserGuid_Body body = new GetNotificationsByUserGuid_Body();
              body.UserId = CommonHelper.ConvertToString(App.CurrentUser.UserGuid);
              body.IsMessage = false;
              body.Offset = Offset;
              body.Pagesize = perPage;
              dynamic result = await DataService.postDataToService(NotificationEndPointCoach.NOTIFICATION_GET_NOTIFICATION_BY_USER_GUID, JsonConvert.SerializeObject(body)).ConfigureAwait(true);
              if (result != null)
              {
                  // The response is parsed into an ObservableCollection so a page can be bound
                  // directly. A null result returns null.
                  ObservableCollection<NotificationSmall> newNotifications = JsonConvert.DeserializeObject<ObservableCollection<NotificationSmall>>(CommonHelper.ConvertToString(result));
                  return newNotifications;
              }
              return null;
          }
          /// <summary>
          /// Sets one status value on every notification ID in idList for the current user.
          /// </summary>
          public async Task<dynamic> UpdateNotificationStatus(int status, List<int> idList)
          {
              // idList.ToList() copies the list into the body. A null idList makes ToList throw
              // ArgumentNullException before any request is sent.
              var contents = new
              {
                  UserID = CommonHelper.ConvertToString(App.CurrentUser.UserGuid),
                  Status = status,
                  NotificationIDs = idList.ToList(),
              };
              var value = await DataService.postDataToService(NotificationEndPointCoach.NOTIFICATION_Update_NOTIFICATION_STATUS, JsonConvert.SerializeObject(contents)).ConfigureAwait(true);
              return value;
          }

          /// <summary>
          /// Extends the count query with MESSAGE_TYPE, so the sent-message count is filtered by
          /// both SelectedFilterID and SelectedMessageTypeFilterID.
          /// </summary>
          public async Task<dynamic> GetSentNotificationsCountByUserGuid(int SelectedFilterID, int SelectedMessageTypeFilterID)
          {
              dynamic result = await DataService.getDataFromService(NotificationEndPointCoach.NOTIFICATION_GET_SENT_NOTIFICATIONS_COUNT +
                  CoachAttribute.QUESTION_MARK +
                  CoachAttribute.PARAMETER_1 + CommonHelper.ConvertToString(App.CurrentUser.UserGuid) +
                  CoachAttribute.AMPERSAND +
                  CoachAttribute.PARAMETER_2 + CommonHelper.ConvertToString(true) +
                  CoachAttribute.AMPERSAND +
                  CoachAttribute.NOTIFICATION_TYPE + SelectedFilterID.ToString()
                  + CoachAttribute.AMPERSAND +
                  CoachAttribute.MESSAGE_TYPE + SelectedMessageTypeFilterID.ToString()
                  ).ConfigureAwait(true);
              return result;
          }

          /// <summary>
          /// Uses the typed DataService.GetAsync, so deserialization happens inside that call
          /// rather than through CommonHelper and JsonConvert here.
          /// </summary>
          public async Task<List<SentMessageModel>> GetNotificationType()
          {
              dynamic result = await DataService.GetAsync<List<RalriVio.Models.SentMessageModel>>(NotificationEndPointCoach.NOTIFICATION_GET_NOTIFICATIONS_TYPE).ConfigureAwait(true);
              return result;
          }

          /// <summary>
          /// Both branches post IsMessage true with the same user, paging and NotificationType
          /// values. They differ only in the target endpoint and in whether MessageType is set.
          /// </summary>
          public async Task<List<RalriVio.Models.NotificationSmallMobile>> GetSentNotificationsByUserGuid(int Offset, int perPage, int SelectedFilterID, int SelectedMessageTypeFilterID = 0, bool IsInboxMessages = false)
          {
              string PostUrl = string.Empty;
              GetNotificationsByUserGuid_Body body;
              // In inbox mode the body goes to the general by-user endpoint and MessageType is
              // left unset. SelectedMessageTypeFilterID is therefore ignored when IsInboxMessages
              // is true.
              if (IsInboxMessages)
              {
                  body = new GetNotificationsByUserGuid_Body();
                  body.UserId = CommonHelper.ConvertToString(App.CurrentUser.UserGuid);
                  body.IsMessage = true;
                  body.Offset = Offset;
                  body.Pagesize = perPage;
                  body.NotificationType = SelectedFilterID;
                  PostUrl = NotificationEndPointCoach.NOTIFICATION_GET_NOTIFICATION_BY_USER_GUID;
              }
              else
              {
                  body = new GetNotificationsByUserGuid_Body();
                  body.UserId = CommonHelper.ConvertToString(App.CurrentUser.UserGuid);
                  body.IsMessage = true;
                  body.Offset = Offset;
                  body.Pagesize = perPage;
                  body.NotificationType = SelectedFilterID;
                  body.MessageType = SelectedMessageTypeFilterID;
                  // Only the sent branch includes MessageType and posts to the sent-notifications
                  // endpoint.
                  PostUrl = NotificationEndPointCoach.NOTIFICATION_GET_SENT_NOTIFICATIONS_BY_USER_GUID;
              }
              // PostAsync receives the body object itself rather than a JSON string and returns
              // the typed list.
              dynamic result = await DataService.PostAsync<List< RalriVio.Models.NotificationSmallMobile>>(PostUrl, body).ConfigureAwait(true);
              return result;
          }

          /// <summary>
          /// Fetches the participant list for a thread using only its NotificationId. The result is
          /// returned raw.
          /// </summary>
          public async Task<dynamic> EditParticipantList(UserMessage SelectedMessage)
          {
              dynamic result = await DataService.getDataFromService(NotificationEndPointCoach.NOTIFICATION_EDIT_PARTICIPANT_LIST +
             CoachAttribute.QUESTION_MARK +
             CoachAttribute.NOTIFICATION_ID + SelectedMessage.NotificationId.ToString()
             ).ConfigureAwait(true);
              return result;
          }

          /// <summary>
          /// Queries attachment counts for the selected thread by NotificationId alone and returns
          /// the raw result.
          /// </summary>
          public async Task<dynamic> GetRecipientAttachmentCount(UserMessage SelectedMessage)
          {
              dynamic result = await DataService.getDataFromService(NotificationEndPointCoach.NOTIFICATION_GET_RECIPIENTATTACHMENT_COUNT +
            CoachAttribute.QUESTION_MARK +
            CoachAttribute.NOTIFICATION_ID + SelectedMessage.NotificationId.ToString()).ConfigureAwait(true);
              return result;
          }

          /// <summary>
          /// Sends the thread ID and the current user's guid, so the current user is the one
          /// removed from the group.
          /// </summary>
          public async Task<dynamic> LeaveGroup(UserMessage SelectedMessage)
          {
              dynamic result = await DataService.getDataFromService(NotificationEndPointCoach.NOTIFICATION_LEAVE_GROUP +
          CoachAttribute.QUESTION_MARK +
          CoachAttribute.NOTIFICATION_ID + SelectedMessage.NotificationId.ToString()
          + CoachAttribute.AMPERSAND + CoachAttribute.USER_GUID
          + App.CurrentUser.UserGuid.ToString()).ConfigureAwait(true);
              return result;
          }

          /// <summary>
          /// Posts the recipients to remove, together with the acting user's guid and name, the
          /// district guid and the thread ID.
          /// </summary>
          public async Task<dynamic> RemoveParticipantFromGroup(UserMessage SelectedMessage, List<Recipient> recepientList)
          {
              string url = string.Empty;
              // The recipient list is placed in the body as given, and the posted JSON key is
              // recipientList.
              var RecipientObj = new
              {
                  recipientList = recepientList,
                  UserGuid = App.CurrentUser.UserGuid,
                  DistrictGuid = App.DistrictGuid,
                  UserName = App.CurrentUser.UserName,
                  NotificationID = SelectedMessage.NotificationId
              };
              url = NotificationEndPointCoach.NOTIFICATION_REMOVE_PARTICIPANT_FROM_GROUP;
              var content = JsonConvert.SerializeObject(RecipientObj);
              dynamic result = await DataService.postDataToService(url, content).ConfigureAwait(true);
              return result;
          }

          /// <summary>
          /// Fetches the full attachment list for one thread and returns it unparsed.
          /// </summary>
          public async Task<dynamic> GetFullAttachmentListByNotificationID(UserMessage SelectedMessage)
          {
              dynamic result = await DataService.getDataFromService(NotificationEndPointCoach.NOTIFICATION_GET_FULL_ATTACHMENTS_LIST_BY_NOTIFICATION_ID +
             CoachAttribute.QUESTION_MARK +
             CoachAttribute.NOTIFICATION_ID + SelectedMessage.NotificationId.ToString()).ConfigureAwait(true);
              return result;
          }
          /// <summary>
          /// The practice ID is appended unescaped after PRACTICE_ID.
          /// </summary>
          public async Task<AlertPracticeDetail> GetAlertPracticeDetailByID(string practiceId)
          {
              dynamic result = await DataService.getDataFromService(NotificationEndPointCoach.NOTIFICATION_GET_ALERT_PRACTICE_DETAIL_BY_ID +
                  CoachAttribute.QUESTION_MARK +
                  CoachAttribute.PRACTICE_ID + practiceId
                  ).ConfigureAwait(true);
              string response = CommonHelper.ConvertToString(result);
              // Parsing happens only when the converted response is non-empty, so both a null
              // result and an empty body return null. Malformed JSON is not caught here and throws
              // to the caller.
              if (!string.IsNullOrEmpty(response))
              {
                  var alertPracticeDetail = JsonConvert.DeserializeObject<AlertPracticeDetail>(response);
                  return alertPracticeDetail;
              }
              return null;
          }

          /// <summary>
          /// Follows the same pattern as GetAlertPracticeDetailByID, except that parse failures are
          /// caught.
          /// </summary>
          public async Task<AlertGameDetail> GetAlertGameDetailByID(string gameId)
          {
              dynamic result = await DataService.getDataFromService(NotificationEndPointCoach.NOTIFICATION_GET_ALERT_GAME_DETAIL_BY_ID +
             CoachAttribute.QUESTION_MARK +
             CoachAttribute.GAME_ID + gameId

             ).ConfigureAwait(true);
              string response = CommonHelper.ConvertToString(result);
              if (!string.IsNullOrEmpty(response))
              {
                  // A body that cannot be parsed as AlertGameDetail is logged through
                  // App.GlobalLog and then falls through to return null, so callers see the same
                  // null as for an empty response.
                  try
                  {
                      var alertGameDetail = JsonConvert.DeserializeObject<AlertGameDetail>(response);
                      return alertGameDetail;
                  }
                  catch (Exception ex)
                  {
                      App.GlobalLog(ex, "NotificationApiCallCoach.GetAlertGameDetailByID");
                  }
              }
              return null;
          }

          #region

          /// <summary>
          /// Takes the user guid as a parameter instead of reading App.CurrentUser, so any user can
          /// be checked. The Guid is appended in its default hyphenated format.
          /// </summary>
          public async Task<dynamic> CheckMessengerVersionByUserGUID(Guid UserGUID)
          {
              // This call awaits without ConfigureAwait, which has the same effect as
              // ConfigureAwait(true).
              dynamic result = await DataService.getDataFromService(NotificationEndPointCoach.NOTIFICATION_CHECK_MESSAGER_VERSION_BY_USER_GUID +
              CoachAttribute.QUESTION_MARK +
              CoachAttribute.USER_GUID_CAPITAL + UserGUID

             );
              return result;
          }

          /// <summary>
          /// Calls the save message endpoint in the API
          /// </summary>
          /// <param name="saveParticipantsObject"></param>
          /// <returns></returns>
          public async Task<dynamic> SaveMessage(object saveParticipantsObject)
          {
              // The object is serialized as-is, so its property names and shape define the posted
              // JSON. The raw result is returned.
              string url = NotificationEndPointCoach.NOTIFICATION_SAVE_MESSAGE;
              var content = JsonConvert.SerializeObject(saveParticipantsObject);
              dynamic result = await DataService.postDataToService(url, content).ConfigureAwait(true);
              return result;
          }

          /// <summary>
          /// Unlike GetAttachments, this query needs only the notification ID, which is not
          /// escaped, and it returns the list response unparsed.
          /// </summary>
          public async Task<dynamic> GetNotificationAttachmentList(string NotificationID)
          {
              dynamic result = await DataService.getDataFromService(NotificationEndPointCoach.NOTIFICATION_GET_NOTIFICATION_ATTACHMENT_LIST +
             CoachAttribute.QUESTION_MARK +
             CoachAttribute.NOTIFICATION_ID + NotificationID).ConfigureAwait(true);
              return result;
          }

          //Call the Ending web service in the API name : SENDVIDEOCALLVOIPFORENDINGCALL for Ending the call
          public async Task<dynamic> SendVideoCallVoIPForEndingCall(object payload)
          {
              // The payload is serialized as-is. The endpoint constant falls back to an empty
              // string when it is null, so postDataToService is never handed a null URL from here.
              var content = JsonConvert.SerializeObject(payload);
              return await DataService.postDataToService(NotificationEndPointCoach.NOTIFICATION_SEND_VIDEO_CALL_VOIP_FOR_ENDING_CALL ?? string.Empty, content).ConfigureAwait(true);
          }


          /// <summary>
          /// NOTIFICATION_MESSAGE_DETAILS
          /// </summary>
          /// <param name="NotificationId"></param>
          /// <param name="UserGuid"></param>
          /// <param name="IsGroup"></param>
          /// <param name="SenderID"></param>
          /// <param name="cancellationToken"></param>
          /// <returns></returns>
          public async Task<dynamic> MessageDetails(int NotificationId, Guid UserGuid, bool IsGroup, string SenderID, CancellationToken cancellationToken)
          {
              // IsGroup is concatenated as a C# bool, so it appears as True or False in the query,
              // and the Guid uses its default format. SenderID is sent under RECIPIENT_ID.
              string url = NotificationEndPointCoach.NOTIFICATION_MESSAGE_DETAILS +
              CoachAttribute.QUESTION_MARK +
              CoachAttribute.NOTIFICATION_ID + NotificationId +
              CoachAttribute.AMPERSAND + CoachAttribute.USER_ID + UserGuid + CoachAttribute.AMPERSAND + CoachAttribute.IS_GROUP + IsGroup +
                  CoachAttribute.AMPERSAND + CoachAttribute.RECIPIENT_ID + SenderID;

              // The caller's token goes to getDataFromServiceCancelable, so a pending detail
              // request can be abandoned, for example when the user leaves the thread.
              dynamic result = await DataService.getDataFromServiceCancelable(cancellationToken, url).ConfigureAwait(true);
              return result;
          }

          /// <summary>
          /// Serializes the whole Notification object and posts it. The raw service result is
          /// returned.
          /// </summary>
          public async Task<dynamic> SendNewMessage(Notification ingredients)
          {
              dynamic result = await DataService.postDataToService(NotificationEndPointCoach.NOTIFICATION_SEND_NEW_MESSAGE, JsonConvert.SerializeObject(ingredients)).ConfigureAwait(true);
              return result;
          }

          /// <summary>
          /// The content is posted exactly as given, so the caller must have already serialized it
          /// to the JSON the roster endpoint expects.
          /// </summary>
          public async Task<dynamic> SendNewMessageToRoster(string content)
          {
              dynamic result = await DataService.postDataToService(NotificationEndPointCoach.NOTIFICATION_SEND_NEW_MESSAGE_ROSTER, content).ConfigureAwait(true);
              return result;
          }


          /// <summary>
          /// Posts a caller-built JSON string to the compose endpoint with no changes here.
          /// </summary>
          public async Task<dynamic> ComposeMessage(string stringContent)
          {
              var result = await DataService.postDataToService(NotificationEndPointCoach.NOTIFICATION_COMPOSE_MESSAGE, stringContent).ConfigureAwait(true);
              return result;
          }

          /// <summary>
          /// Call the API to update the call end time.
          /// </summary>
          /// <param name="chatId"></param>
          /// <param name="districtIdOfChat"></param>
          /// <returns></returns>
          public async Task<dynamic> UpdateVideoCallEndTime(Guid chatId, string districtIdOfChat)
          {
              // Both values pass through CommonHelper.ConvertToString before being appended. The
              // chat's own district is sent separately from App's district, so the end time can be
              // recorded against another district's chat.
              dynamic result = await DataService.getDataFromService(
                          NotificationEndPointCoach.NOTIFICATION_UPDATE_VIDEO_CALL_END_TIME +
                          CoachAttribute.QUESTION_MARK + CoachAttribute.CHAT_ID + CommonHelper.ConvertToString(chatId) +
                          CoachAttribute.AMPERSAND + CoachAttribute.DISTRICT_ID_OF_CHAT + CommonHelper.ConvertToString(districtIdOfChat)
                          ).ConfigureAwait(true);
              return result;
          }
          /// <summary>
          /// Returns the message list for the user.
          /// </summary>
          /// <param name="content"></param>
          /// <returns></returns>
          public async Task<dynamic> MessageLists(string content)
          {
              // Uses postDataMessageListToService rather than the general postDataToService,
              // passing the caller's JSON content unchanged.
              dynamic result = await DataService.postDataMessageListToService(NotificationEndPointCoach.MESSAGE_LIST, content).ConfigureAwait(true);
              return result;
          }

          //Call the Voip service in the API name : SENDVIDEOCALLVOIPFORINCOMINGCALL for incoming call
          public async Task<dynamic> SendVideoCallVoIPForIncomingCall(string content)
          {
              // Posts a caller-serialized payload to the incoming-call VoIP endpoint. It pairs
              // with SendVideoCallVoIPForEndingCall, which accepts an object and serializes it
              // itself.
              dynamic result = await DataService.postDataToService(NotificationEndPointCoach.NOTIFICATION_SEND_VIDEO_CALL_VOIP_FOR_INCOMING_CALL, content).ConfigureAwait(true);
              return result;
          }

          #endregion
    }
}
