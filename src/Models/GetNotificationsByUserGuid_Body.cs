/*
 * Plain request body for fetching notifications by user: user ID, message flag, paging offset and
 * page size, and notification and message types.
 */
namespace RalriVio.Models
{
    public class GetNotificationsByUserGuid_Body
    {
        public string UserId { get; set; }
        public bool IsMessage { get; set; }
        public int Offset { get; set; }
        public int Pagesize { get; set; }
        public int NotificationType { get; set; }
        public int MessageType { get; set; }
    }
}
