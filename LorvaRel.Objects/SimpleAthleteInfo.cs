namespace LorvaRel.Objects
{
    /// <summary>
    /// The athlete that a public treatment lookup (by name and date of birth, or by SID) finds.
    /// </summary>
    public class SimpleAthleteInfo
    {
        public int ID { get; set; }
        public string FullName { get; set; }
        public int SchoolID { get; set; }
        public string Gender { get; set; }
        public string Grade { get; set; }
    }
}
