using System;

namespace RalriVio.Models
{
    /// <summary>
    /// One row of a guardian's inbox, sent box or alert list as the public API sends it.
    /// </summary>
    public class NotificationMini
    {
        public int ID { get; set; }
        /// <summary>
        /// The game or practice an alert is about.
        /// </summary>
        public Guid RecordID { get; set; }
        public int TypeID { get; set; }
        public int? historyID { get; set; }
        public string Title { get; set; }
        public string Details { get; set; }
        public string NotificationDescription { get; set; }
        /// <summary>
        /// The send date as the server writes it for display.
        /// </summary>
        public string DateCreated { get; set; }
        public bool IsRead { get; set; }
        public string CreatedByUser { get; set; }
        /// <summary>
        /// The athlete (or athletes) the message was sent about.
        /// </summary>
        public string ToAthlete { get; set; }
        public int AthleteMainItemID { get; set; }
        public string StudentID { get; set; }
        public Guid DistrictGuid { get; set; }
        public string MessageType { get; set; }
        public bool IsMessageThreadClosed { get; set; }
        public bool EnableTwoWayCommunication { get; set; }
        public string receiverName { get; set; }
        public string receiverEmail { get; set; }
    }
}
