namespace LorvaRel.Objects.SignalR
{
    /// <summary>
    /// What the chat hub passes on when a chat is opened (Status true) or closed.
    /// </summary>
    public class BroadCastChangeChatStatusPayload
    {
        public Guid ChatId { get; set; }
        public bool Status { get; set; }
        public Guid DistrictGuid { get; set; }
    }
}
