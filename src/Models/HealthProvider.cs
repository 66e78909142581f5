/*
 * Plain health provider record: GUID, full, first and last name, title, profile image URL, primary
 * specialty and subspecialty, and paid and referable flags.
 */
namespace RalriVio.Models
{
    public class HealthProvider
    {
        public Guid uuid { get; set; }
        public string fullName { get; set; }
        public string firstName { get; set; }
        public string lastName { get; set; }
        public string title { get; set; }
        public string profileImageUrl { get; set; }
        public string primarySpecialty { get; set; }
        public string subSpecialty { get; set; }
        public bool paid { get; set; }
        public bool referable { get; set; }
    }
}
