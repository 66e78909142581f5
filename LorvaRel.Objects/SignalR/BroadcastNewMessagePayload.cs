namespace LorvaRel.Objects.SignalR
{
    /// <summary>
    /// What the chat hub passes on when a message is created.
    /// </summary>
    public class BroadcastNewMessagePayload
    {
        public Guid MessageId { get; set; }
        public Guid ChatId { get; set; }
        public Guid SenderId { get; set; }
        public Guid DistrictGuid { get; set; }
    }
}
