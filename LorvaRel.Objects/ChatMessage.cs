using LorvaRel.Objects.Enums;
using LorvaRel.Objects.SignalR;

namespace LorvaRel.Objects
{
    /// <summary>
    /// A message of a chat. Payloads are the broadcasts the server asks the sender to pass on
    /// after a create.
    /// </summary>
    public class ChatMessage
    {
        public Guid ChatMessageId { get; set; }
        public Guid ChatId { get; set; }
        public Guid? DistrictGuid { get; set; }
        public Guid CreatedByRecipientId { get; set; }
        public ChatRecipientType CreatedByRecipientType { get; set; }
        public string MessageCreatedByName { get; set; }
        public string MessageText { get; set; }
        public ChatMessageType MessageType { get; set; }
        public DateTimeOffset CreatedDate { get; set; }
        public List<ChatFile> Files { get; set; } = new List<ChatFile>();
        public List<BroadcastNewMessagePayload> Payloads { get; set; }

        // Medical note fields of a message.
        public Guid MessageId { get; set; }
        public string MedicalNoteDesc { get; set; }
        public DateTime DateCreated { get; set; }
        public DateTime DateModified { get; set; }
        public bool IsNew { get; set; }
    }
}
