namespace LorvaRel.Objects.SignalR
{
    /// <summary>
    /// What the chat hub passes on when an injury is attached to a chat.
    /// </summary>
    public class BroadcastInjuryAttachedPayload
    {
        public Guid ChatId { get; set; }
        public Guid InjuryId { get; set; }
        public Guid AthleteGuid { get; set; }
        public Guid DistrictGuid { get; set; }
        public bool HaveParentalConsent { get; set; }
    }
}
