/*
 * Holds the summary record for one student: identifiers, name, school, district, emails, and the
 * flags from which eligibility displays are built. Eligible is stored as its own value and is not
 * computed here from the forms or injury flags.
 */
namespace RalriVio.Models
{
    public class StudentMini
    {
        public Guid ID { get; set; }
        public int MaintItem_ID { get; set; }
        public string Name { get; set; }
        public string SchoolName { get; set; }
        public bool Eligible { get; set; }
        public bool DefaultDateFormat { get; set; }
        public int DistrictID { get; set; }
        public bool IsFormsEligible { get; set; }
        public bool IsInjuredUnableToParticipate { get; set; }
        // this lets us know it they are a fine arts or athletics student
        public int DistrictModeType { get; set; }
        public Guid GUID { get; set; }
        public string StudentEmail { get; set; }
        public string Guardian_1_Email { get; set; }
        public string Guardian_2_Email { get; set; }
    }
}
