namespace RalriVio.Models
{
    /// <summary>
    /// A file attached to a message: its name and, once downloaded, where it is on the device.
    /// </summary>
    public class NotificationAttachmentMobile
    {
        public int NotificationAttachmentId { get; set; }
        public int NotificationID { get; set; }
        public string FileName { get; set; }
        public string FileTitle { get; set; }
        public string MIMEType { get; set; }
        public string FilePath { get; set; }
    }
}
