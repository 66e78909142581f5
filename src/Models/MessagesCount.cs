/*
 * Plain data holder of eight settable integer counts, one per message or alert category, each zero
 * until set.
 */
namespace RalriVio.Models
{
    /// <summary>
    /// The unread counts of the messenger tabs (Notification/MessageCounts).
    /// </summary>
    public class MessagesCount
    {
        public int AllMessagesCount { get; set; }
        public int DirectMessageCount { get; set; }
        public int GroupMessageCount { get; set; }
        public int AllAnnouncementsCount { get; set; }
        public int InjuryAlerts { get; set; }
        public int TreatmentAlerts { get; set; }
        public int Alerts { get; set; }
        /// <summary>
        /// Stored as given and never computed from the other alert counts, so it can differ from
        /// their sum.
        /// </summary>
        public int TotalUnreadAlerts { get; set; }
    }
}
