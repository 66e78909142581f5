/*
 * Sends messenger requests for the signed-in user to the server and hands back the server's
 * replies. Get() creates one shared instance on first use, and it holds no other state. Most
 * methods join a MessengerEndpointPublic address with "?" and "key=value" pairs built from
 * PublicAttribute prefixes, then pass it to RestService. SendMessage instead posts a JSON body and
 * reads the reply as an int, and MessageLists posts a body it is given. SendMessage,
 * GetAttachments, LeaveGroup and UpdateMessageThread read App.CurrentUser.UserGuid, so a current
 * user must be set before they are called.
 */
using System;
using System.Threading.Tasks;
using RalriVio.Models;
using Newtonsoft.Json;
using RalriVio.Models.APIModel;
using RalriVio.Helpers;
using RalriVio.PublicApiCall.PublicEndpoint;


namespace RalriVio.PublicApiCall
{
    //Used to call API and get back models from method calls
    public class MessengerApiCallPublic
    {
        //Sets isntance of API call
        static MessengerApiCallPublic messengerApiCallPublic;

        //Get Instance of Messenger API Call in public call
        public static MessengerApiCallPublic Get()
        {
            // The instance is created on the first call, and every later call returns that same
            // object.
            if (messengerApiCallPublic == null)
                messengerApiCallPublic = new MessengerApiCallPublic();

            return messengerApiCallPublic;
        }

        /// <summary>
        /// Posts a reply to the thread of SelectedMessage and returns the int the server sends
        /// back, or 0 when there is no response. IsGroup is 1 only when IsGroupMessage is true, so
        /// a false or null value both send 0. thisAccountType is always "Parents", and
        /// AttachmentCount is serialized under its own name.
        /// </summary>
        public async Task<int> SendMessage(UserMessage SelectedMessage, string MessageText, int AttachmentCount)
        {
            //setup endpoint
            var url = MessengerEndpointPublic.MESSENGER_MESSAGE_REPLY;

            //setup object
            var replyMessage = new
            {
                notificationID = SelectedMessage.NotificationId,
                accountid = App.CurrentUser.UserGuid,
                messageText = MessageText,
                thisAccountType = "Parents",
                IsGroup = SelectedMessage.IsGroupMessage == true ? 1 : 0,
                AttachmentCount,
                senderID = SelectedMessage.SenderID
            };
                        
            //Convert to JSON string
            var replyMessageString = JsonConvert.SerializeObject(replyMessage);

            //Send Information to server
            dynamic responseMessage = await RalriVio.Helpers.RestService.Post(url, replyMessageString);

            //if return result
            if (responseMessage != null)
            {
                // The response is turned into a string before it is parsed, so a reply of "42"
                // returns 42.
                return JsonConvert.DeserializeObject<int>(CommonHelper.ConvertToString(responseMessage));
            }
            else
            {
                // A null response from the post is reported as 0.
                return 0;
            }
        }

        /// <summary>
        /// Downloads the named attachment to FileLocalLocation and returns the bool from
        /// RestService.DownloadFile unchanged. A null FileName is sent as an empty value.
        /// </summary>
        public async Task<bool> GetAttachments(AttachmentList Item, string FileLocalLocation)
        {
            // Builds "?NotificationId=<id>&fileName=<name>&userId=<guid>"; the file name is
            // escaped before it is appended, so spaces, '&' or '#' in it stay part of the value.
            return await RalriVio.Helpers.RestService.DownloadFile(MessengerEndpointPublic.MESSENGER_GET_ATTACHMENTS + PublicAttribute.QUESTION_MARK + PublicAttribute.NOTIFICATION_ID + CommonHelper.ConvertToString(Item.NotificationID) + PublicAttribute.AMPERSAND + PublicAttribute.FILE_NAME + Uri.EscapeDataString(Item.FileName ?? string.Empty) + PublicAttribute.AMPERSAND + PublicAttribute.USER_ID + App.CurrentUser.UserGuid.ToString(), FileLocalLocation);

        }
        
        /// <summary>
        /// Only the notification id goes into the query, as in "?NotificationId=5", and the dynamic
        /// result is returned without being parsed.
        /// </summary>
        public async Task<object> EditParticipantList(UserMessage SelectedMessage)
        {
            return await RalriVio.Helpers.RestService.GetDynamic(MessengerEndpointPublic.MESSENGER_EDIT_PARTICIPANT_LIST + PublicAttribute.QUESTION_MARK + PublicAttribute.NOTIFICATION_ID + SelectedMessage.NotificationId.ToString(), false);

        }

        /// <summary>
        /// Returns the unparsed result of RestService.Get for the message's notification id.
        /// </summary>
        public async Task<object> GetRecipientAttachmentCount(UserMessage SelectedMessage)
        {
            return await RalriVio.Helpers.RestService.Get(MessengerEndpointPublic.MESSENGER_GET_RECIPIENT_ATTACHMENT_COUNT + PublicAttribute.QUESTION_MARK + PublicAttribute.NOTIFICATION_ID + SelectedMessage.NotificationId.ToString());

        }
        
        /// <summary>
        /// Sends the current user's guid under "UserGuid=", while GetAttachments sends it under
        /// "userId=".
        /// </summary>
        public async Task<object> LeaveGroup(UserMessage SelectedMessage)
        {
            return await RalriVio.Helpers.RestService.GetDynamic(MessengerEndpointPublic.MESSENGER_LEAVE_GROUP + PublicAttribute.QUESTION_MARK + PublicAttribute.NOTIFICATION_ID + SelectedMessage.NotificationId.ToString() + PublicAttribute.AMPERSAND + PublicAttribute.USER_GUID  + App.CurrentUser.UserGuid.ToString(), false);

        }
        /// <summary>
        /// The recipient is the sender of the selected message. For example:
        /// "?NotificationId=5&amp;UserGuid=&lt;user&gt;&amp;RecipientGuid=&lt;sender&gt;&amp;MessageThreadOptions=2",
        /// with the options sent as a plain integer.
        /// </summary>
        public async Task<object> UpdateMessageThread(UserMessage SelectedMessage, int messageThreadOptions)
        {
            return await RalriVio.Helpers.RestService.GetDynamic(MessengerEndpointPublic.MESSENGER_UPDATE_MESSAGE_THREAD + PublicAttribute.QUESTION_MARK + PublicAttribute.NOTIFICATION_ID + SelectedMessage.NotificationId.ToString() + PublicAttribute.AMPERSAND + PublicAttribute.USER_GUID + App.CurrentUser.UserGuid.ToString() + PublicAttribute.AMPERSAND + PublicAttribute.RECIPIENT_GUID  + SelectedMessage.SenderID + PublicAttribute.AMPERSAND + PublicAttribute.MESSAGE_THREAD_OPTIONS + messageThreadOptions.ToString(), false);

        }

        /// <summary>
        /// Returns the unparsed result for the message's notification id.
        /// </summary>
        public async Task<object> GetFullAttachmentListByNotificationID(UserMessage SelectedMessage)
        {
            return await RalriVio.Helpers.RestService.Get(MessengerEndpointPublic.MESSENGER_GET_FULL_ATTACHMENTS_LIST_BY_NOTIFICATION_ID + PublicAttribute.QUESTION_MARK + PublicAttribute.NOTIFICATION_ID + SelectedMessage.NotificationId.ToString());
        }
        /// <summary>
        /// content is posted exactly as given, so the caller must have serialized it already.
        /// </summary>
        public async Task<object> MessageLists(string content)
        {
            return await RalriVio.Helpers.RestService.PostDynamic(MessengerEndpointPublic.MESSAGES_LIST, content);

        }
    }
}
