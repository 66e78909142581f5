/*
 * Carries a new integer status for one notification or message item belonging to a parent.
 */
namespace RalriVio.Models
{
    public class UpdateStatusInfo
    {
        public Guid ParentID { get; set; }
        public int Status { get; set; }
        public int NotifID { get; set; }
        public int MainItemID { get; set; }
        public bool IsMessage { get; set; }
    }
}
