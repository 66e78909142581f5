/*
 * Holds the relative request paths for messages, notifications, attachments, group membership,
 * compose-list lookups and video-call signalling as public static strings. Each starts with
 * 'Notification/' and has no host. The class has no methods; a caller reads a field and joins it
 * to a base address. Two fields hold the identical update-status path, so either name reaches the
 * same action, and editing one string leaves the other as it was.
 */
namespace RalriVio.CoachApiCall.CoachEndpoints
{
    public class NotificationEndPointCoach
    {
        public static string NOTIFICATION_UPDATE_MESSAGE_THREAD = "Notification/UpdateMessageThread";
        public static string NOTIFICATION_GET_ATTACHMENTS = "Notification/GetAttachments";
        public static string NOTIFICATION_MESSAGE_REPLY = "Notification/MessageReply";
        public static string NOTIFICATION_MESSAGE_DETAILS = "Notification/MessageDetails";
        public static string NOTIFICATION_MESSAGE_COUNTS = "Notification/MessageCounts";
        public static string NOTIFICATION_EDIT_PARTICIPANT_LIST = "Notification/EditParticipantList";
        public static string NOTIFICATION_GET_RECIPIENTATTACHMENT_COUNT = "Notification/GetRecipientAttachmentCount";
        public static string NOTIFICATION_LEAVE_GROUP = "Notification/LeaveGroup";
        public static string NOTIFICATION_GET_YEAR_LIST = "Notification/GetYearList";
        
        public static string NOTIFICATION_COMPOSE_MESSAGE_USER_LIST = "Notification/ComposeMessageUserList";
        public static string NOTIFICATION_GET_POSITION_LIST = "Notification/GetPositionList";
        public static string NOTIFICATION_GET_SPORT_LIST = "Notification/GetSportList";
        public static string NOTIFICATION_GET_TEAM_LIST = "Notification/GetTeamList";
        public static string NOTIFICATION_GET_LEVEL_LIST = "Notification/GetLevelList";
        public static string NOTIFICATION_GET_NOTIFICATION_COUNT_BY_USER_GUID = "Notification/GetNotificationsCountByUserGuid";
        /// <summary>
        /// Unlike the count path just above it, this one ends in a slash, so any text appended to
        /// it becomes its own segment.
        /// </summary>
        public static string NOTIFICATION_GET_NEW_NOTIFICATION_COUNT_BY_USER_GUID = "Notification/GetNewNotificationsCountByUserGuid/";
        public static string NOTIFICATION_GET_NOTIFICATION_BY_USER_GUID = "Notification/GetNotificationsByUserGuid";
        /// <summary>
        /// Holds the same string as NOTIFICATION_UPDATE_NOTIFICATION_STATUS below. Because it ends
        /// in a slash, appending 7 gives 'Notification/UpdateNotificationStatus/7'.
        /// </summary>
        public static string NOTIFICATION_Update_NOTIFICATION_STATUS = "Notification/UpdateNotificationStatus/";
        public static string NOTIFICATION_GET_SENT_NOTIFICATIONS_COUNT = "Notification/GetSentNotificationsCountByUserGuid";
		/// <summary>
		/// The field name is the plural NOTIFICATIONS_TYPE, but the path names the singular
		/// GetNotificationType.
		/// </summary>
		public static string NOTIFICATION_GET_NOTIFICATIONS_TYPE = "Notification/GetNotificationType";
		public static string NOTIFICATION_GET_SENT_NOTIFICATIONS_BY_USER_GUID = "Notification/GetSentNotificationsByUserGuid";
        public static string NOTIFICATION_REMOVE_PARTICIPANT_FROM_GROUP = "Notification/RemoveParticipantFromGroup";
        public static string NOTIFICATION_GET_FULL_ATTACHMENTS_LIST_BY_NOTIFICATION_ID = "Notification/GetFullAttachmentListByNotificationID";

    public static string NOTIFICATION_GET_ALERT_PRACTICE_DETAIL_BY_ID = "Notification/GetAlertPracticeDetailByID";
    public static string NOTIFICATION_GET_ALERT_GAME_DETAIL_BY_ID = "Notification/GetAlertGameDetailByID";
    public static string NOTIFICATION_SEND_NEW_MESSAGE = "Notification/SendNewMessage";
    /// <summary>
    /// The path spells Messenger, so search for that spelling when looking for the action, not for
    /// the field's MESSAGER.
    /// </summary>
    public static string NOTIFICATION_CHECK_MESSAGER_VERSION_BY_USER_GUID = "Notification/CheckMessengerVersionByUserGUID";
    public static string NOTIFICATION_SAVE_MESSAGE="Notification/SaveMessage";
    public static string NOTIFICATION_UPDATE_NOTIFICATION_STATUS="Notification/UpdateNotificationStatus/";
    public static string NOTIFICATION_GET_NOTIFICATION_ATTACHMENT_LIST="Notification/GetNotificationAttachmentList";
    public static string NOTIFICATION_SEND_VIDEO_CALL_VOIP_FOR_ENDING_CALL="Notification/SendVideoCallVoIPForEndingCall";
    /// <summary>
    /// This field lacks the NOTIFICATION_ prefix, yet its path still sits under 'Notification/' and
    /// names the plural MessageLists action.
    /// </summary>
    public static string MESSAGE_LIST="Notification/MessageLists";
    public static string NOTIFICATION_UPDATE_VIDEO_CALL_END_TIME="Notification/UpdateVideoCallEndTime";
    public static string NOTIFICATION_SEND_NEW_MESSAGE_ROSTER = "Notification/SendNewMessageRoster";
    public static string NOTIFICATION_COMPOSE_MESSAGE = "Notification/ComposeMessage";
    /// <summary>
    /// This path and SendVideoCallVoIPForEndingCall above are two separate actions, one for an
    /// incoming call and one for an ending call.
    /// </summary>
    public static string NOTIFICATION_SEND_VIDEO_CALL_VOIP_FOR_INCOMING_CALL ="Notification/SendVideoCallVoIPForIncomingCall";

    }
}
