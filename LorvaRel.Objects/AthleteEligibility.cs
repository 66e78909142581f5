namespace LorvaRel.Objects
{
    /// <summary>
    /// An athlete's eligibility: overall, and per sport level.
    /// </summary>
    public class AthleteEligibility
    {
        public bool GeneralEligible { get; set; }
        public List<AthleteSport> SportLevelEligibility { get; set; } = new List<AthleteSport>();
    }
}
