namespace RalriVio.Models
{
    /// <summary>
    /// A chat recipient row: the chat, the recipient, a numeric recipient type and whether the
    /// entry is active.
    /// </summary>
    public class Recipients
    {
        public Guid chatId { get; set; }
        public Guid recipientId { get; set; }
        public string recipientName { get; set; }
        public int recipientType { get; set; }
        public string profilePicture { get; set; }
        public DateTimeOffset createdDate { get; set; }
        public bool active { get; set; }
    }
    /// <summary>
    /// A participant shown in the chat history, keyed by userUuid.
    /// </summary>
    public class ChatHistoryCellParticipant
    {
        public string name { get; set; }
        public string userType { get; set; }
        public Guid userUuid { get; set; }
    }
    public class ChatHistoryCell
    {
    }
}
