using System;

namespace RalriVio.Models
{
    /// <summary>
    /// A message sent to a student's guardians, as GuardianNoteView lists it: who wrote it, when,
    /// its text and the icon of its kind.
    /// </summary>
    public class PushNotificationInfoModel
    {
        public string MessageIcon { get; set; }
        public string CreatedByUser { get; set; }
        public DateTime createdDate { get; set; }
        public string Details { get; set; }
        /// <summary>
        /// Whether the message went out; the injury overview's list shows a mark for it.
        /// </summary>
        public bool IsSent { get; set; }
    }
}
