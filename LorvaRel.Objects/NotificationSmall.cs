using System;

namespace LorvaRel.Objects
{
    /// <summary>
    /// One notification of the user's inbox, as the server lists it.
    /// </summary>
    public class NotificationSmall
    {
        public int NotificationID { get; set; }
        public Guid RecordID { get; set; }
        public int TypeID { get; set; }
        public string Type { get; set; }
        public string Title { get; set; }
        public string Details { get; set; }
        public DateTime DateCreated { get; set; }
        public bool IsRead { get; set; }
        public string CreatedByUser { get; set; }
        public string CreatedByEmail { get; set; }
    }
}
