/*
 * Describes a change to a parent's device token, with the old and new values, platform and tablet
 * flags, and a delete flag.
 */
namespace RalriVio.Models
{
    public class UpdateDeviceTokenInfo
    {
        public Guid ParentID { get; set; }
        public string NewToken { get; set; }
        public string OldToken { get; set; }
        public bool IsIOS { get; set; }
        public bool IsTablet { get; set; }
        public bool IsDelete { get; set; }
    }
}
