using LorvaRel.Objects.Enums;

namespace LorvaRel.Objects
{
    /// <summary>
    /// A chat with its recipients and messages, optionally linked to an athlete or an injury.
    /// </summary>
    public class Chat
    {
        public Guid ChatId { get; set; }
        public Guid DistrictId { get; set; }
        public Guid CreatedByRecipientId { get; set; }
        public Guid AthleteGUID { get; set; }
        public bool HaveParentalConsent { get; set; }
        public bool Active { get; set; }
        public string HealthActionCustomText { get; set; }
        public ChatLinkType LinkType { get; set; }
        public Guid LinkId { get; set; }
        public List<ChatRecipient> Recipients { get; set; } = new List<ChatRecipient>();
        public List<ChatMessage> Messages { get; set; } = new List<ChatMessage>();
    }
}
