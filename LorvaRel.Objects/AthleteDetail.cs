namespace LorvaRel.Objects
{
    /// <summary>
    /// Full athlete record for the profile tab.
    /// </summary>
    public class AthleteDetail
    {
        public int ID { get; set; }
        public int MainItem_ID { get; set; }
        public Guid AthleteGuid { get; set; }
        public string SID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        /// <summary>"M", "F" or another code.</summary>
        public string Gender { get; set; }
        public string Grade { get; set; }
        public DateTime Birthdate { get; set; }
        public int SchoolId { get; set; }
        public string SchoolName { get; set; }
        public int EnterYear { get; set; }
        public bool Transfered { get; set; }
        public string MedicalConditions { get; set; }
        public string ListMedications { get; set; }
        /// <summary>The first and second guardian, as the profile tab shows them.</summary>
        public string Guardian1Name { get; set; }
        public string Guardian1Email { get; set; }
        public string Guardian1PhoneNumber { get; set; }
        public string Guardian2Name { get; set; }
        public string Guardian2Email { get; set; }
    }
}
