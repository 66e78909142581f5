namespace LorvaRel.Objects
{
    /// <summary>
    /// Which parts of a team's information are public.
    /// </summary>
    public class TeamPrivacySettings
    {
        public int TeamID { get; set; }
        public bool isBusPublic { get; set; }
        public bool isSummaryPublic { get; set; }
        public bool isResultsPublic { get; set; }
        public bool isSchedulePublic { get; set; }
        public bool isPracticePublic { get; set; }
    }
}
