using System;
using System.Collections.Generic;

namespace LorvaRel.Objects.PartnerAPI
{
    /// <summary>
    /// A new message as it is posted to the server: its category (typeID), how it is sent
    /// (sendType), text, and the ids (guids or emails) of everyone who receives it.
    /// </summary>
    public class Notification
    {
        public Guid recordID { get; set; }
        public int typeID { get; set; }
        public int sendType { get; set; }
        public string title { get; set; }
        public string details { get; set; }
        public List<RecipientID> recipients { get; set; } = new List<RecipientID>();
        public bool SendToParent { get; set; }
        public bool SendToStudent { get; set; }
        public int TotalAttachments { get; set; }
    }
}
