namespace LorvaRel.Objects
{
    /// <summary>
    /// What the performance tracker detail page shows: a team's tracked item for a year, either
    /// as history or for a new entry (AddNewSelected), by team (AthleticSelected) or individually.
    /// </summary>
    public class PublicPerformanceTrackerSearchInfo
    {
        public int TeamID { get; set; }
        public int Year { get; set; }
        public string TrackedItem { get; set; }
        public int TrackedItemID { get; set; }
        public bool AddNewSelected { get; set; }
        public bool AthleticSelected { get; set; }
    }
}
