/*
 * Plain payload of a composed message holding recipients, filters, title, details, sport, school,
 * user, district and team identifiers, attachment count and send type; each Recipient describes
 * one addressee.
 */
namespace RalriVio.Models
{
    public class ComposeMessageModel
    {
        public List<Recipient> recipients { get; set; }
        public string selectedFilters { get; set; }
        public string title { get; set; }
        public string details { get; set; }
        public string sportId { get; set; }
        public string schoolId { get; set; }
        public string userGUID { get; set; }
        public string districtGuid { get; set; }
        public string userinfo { get; set; }
        public int attachmentCounts { get; set; }
        public int sendType { get; set; }
        public int teamId { get; set; }
    }

    public class Recipient
    {
        public string ID { get; set; }
        public string athleteMainItemId { get; set; }
        public string studentId { get; set; }
        public int userType { get; set; }
        public string recordID { get; set; }
        /// <summary>
        /// Both delivery flags default to false until they are set.
        /// </summary>
        public bool isSendToStudent { get; set; } = false;
        public bool isSendToParent { get; set; } = false;
    }
}
