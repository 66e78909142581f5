namespace RalriVio.Models
{
    /// <summary>
    /// A file attached to a message: its name and, once downloaded, where it is on the device.
    /// </summary>
    public class NotificationAttachmentMobile
    {
        public string FileName { get; set; }
        public string FilePath { get; set; }
    }
}
