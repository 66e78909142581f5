/*
 * Plain record of one chat participant. RecipientId is nullable, so a participant can carry a name
 * and type without an id.
 */
using LorvaRel.Objects.Enums;

namespace LorvaRel.Objects
{
    /// <summary>
    /// A participant of a chat.
    /// </summary>
    public class ChatRecipient
    {
        public Guid ChatId { get; set; }
        public Guid? RecipientId { get; set; }
        public string RecipientName { get; set; }
        public ChatRecipientType RecipientType { get; set; }
        public string OrgName { get; set; }
    }
}
