namespace LorvaRel.Objects
{
    /// <summary>
    /// A sport of an athlete with its eligibility.
    /// </summary>
    public class AthleteSport
    {
        public int AthleteId { get; set; }
        public int SeasonId { get; set; }
        public string SportName { get; set; }
        public bool? Eligible { get; set; }
    }
}
