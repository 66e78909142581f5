/*
 * Holds the relative request paths for chat threads, messages, recipients, files, read status and
 * health flags as public static strings. Each starts with 'Chat/' and has no host. The class keeps
 * nothing else; a caller picks a field and joins it to a base address.
 */
namespace RalriVio.CoachApiCall.CoachEndpoints
{
    public class ChatEndPointCoach
    {
        public static string CHAT_GET_OPEN_HEALTH_UNREAD_CHAT_COUNT_BY_USER_GUID = "Chat/GetOpenHealthUnreadChatCountByUserGuid";
        public static string CHAT_FILE = "Chat/File";
        public static string CHAT_CREATE_RECIPIENTS = "Chat/CreateChatRecipients";
        public static string CHAT_GET_CHAT = "Chat/GetChat";
        public static string CHAT_GET_CHAT_LIST = "Chat/GetChatList";
        /// <summary>
        /// This is the only chat path that ends in a slash, so any text appended to it becomes its
        /// own segment instead of running into the action name.
        /// </summary>
        public static string CHAT_UPLOAD_FILE = "Chat/UploadFile/";
        public static string CHAT_GET_APPROVED_PROVIDERS_BY_SCHOOL_ID = "Chat/GetApprovedProvidersBySchoolId";
        public static string CHAT_MARK_CHAT_AS_READ = "Chat/MarkChatAsRead";
        public static string CHAT_CHANGE_CHAT_STATUS = "Chat/ChangeChatStatus";
        public static string CHAT_GET_CHAT_LIST_FOR_RECIPIENT_COUNT = "Chat/GetChatListForRecipientCount";
        public static string CHAT_CREATE_CHAT = "Chat/CreateChat";
        public static string CHAT_CREATE_CHAT_MESSAGE = "Chat/CreateChatMessage";
        public static string CHAT_UPDATE_HEALTH_ACTION_REQUIRED = "Chat/UpdateHealthActionRequired";
        public static string CHAT_ATTACH_STUDENT_TO_GENERAL_CHAT = "Chat/AttachStudentToGeneralChat";
        public static string CHAT_UPDATE_CHAT_MESSAGE = "Chat/UpdateChatMessage";
        public static string CHAT_UPDATE_MEDICAL_NOTES = "Chat/UpdateMedicalNotes";
        public static string CHAT_ATTACH_INJURY_TO_GENERAL_CHAT = "Chat/AttachInjuryToGeneralChat";
        /// <summary>
        /// The field repeats CHAT, but the path is just 'Chat/ChatInjuryStatus'.
        /// </summary>
        public static string CHAT_CHAT_INJURY_STATUS = "Chat/ChatInjuryStatus";
       public static string  CHAT_GET_CHAT_LIST_COUNT="Chat/GetChatListCount";
    }
}
