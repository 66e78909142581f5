using System.Collections.Generic;

namespace LorvaRel.Objects
{
    /// <summary>
    /// A message being composed: sender, body, attachments and whether it is starred (1) or not (0).
    /// </summary>
    public class RankMessage
    {
        public int FromUserId { get; set; }
        public string Body { get; set; }
        public List<MessageAttachment> Attachments { get; set; }
        public int isStarred { get; set; }
    }
}
