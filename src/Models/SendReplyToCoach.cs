/*
 * Bundles the subject, body, notification ID, parent ID and district GUID that make up one reply.
 */
namespace RalriVio.Models
{
    public class SendReplyToCoach
    {
        public string subject { get; set; }
        public string body { get; set; }
        public int NotificationId { get; set; }
        public string ParentId { get; set; }
        public string DistrictGUID { get; set; }
    }
}
