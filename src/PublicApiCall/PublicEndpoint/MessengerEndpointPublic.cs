/*
 * Holds the routes under "messenger/" for threads, replies, participants, attachments, read state
 * and counts. This prefix is lowercase, while the other route classes start with a capital letter.
 */
namespace RalriVio.PublicApiCall.PublicEndpoint
{
    public class MessengerEndpointPublic
    {
        public static string MESSENGER_MESSAGE_REPLY = "messenger/MessageReply";
        public static string MESSENGER_GET_ATTACHMENTS = "messenger/GetAttachments";
        public static string MESSENGER_EDIT_PARTICIPANT_LIST = "messenger/EditParticipantList";
        public static string MESSENGER_GET_RECIPIENT_ATTACHMENT_COUNT = "messenger/GetRecipientAttachmentCount";
        public static string MESSENGER_LEAVE_GROUP = "messenger/LeaveGroup";
        public static string MESSENGER_UPDATE_MESSAGE_THREAD = "messenger/UpdateMessageThread";
        /// <summary>
        /// This name breaks the MESSENGER_ prefix pattern, but the route is still under
        /// "messenger/".
        /// </summary>
        public static string MESSAGES_LIST = "messenger/MessageLists";
        public static string MESSENGER_UPDATE_MARK_AS_READ_UN_READ = "messenger/UpdateMarkAsReadUnread";
        public static string MESSENGER_GET_FULL_ATTACHMENTS_LIST_BY_NOTIFICATION_ID = "messenger/GetFullAttachmentListByNotificationID";
        public static string MESSENGER_MESSAGE_DETAILS = "messenger/MessageDetails";
        public static string MESSENGER_MESSAGE_COUNTS = "messenger/MessageCounts";
        public static string MESSENGER_CHECK_MESSENGER_VERSION_BY_USER_GUID = "messenger/CheckMessengerVersionByUserGUID";
    }
}
