namespace LorvaRel.Objects
{
    /// <summary>
    /// A row of the performance tracker list: a header row names the athlete, an entry row shows
    /// a recorded date; RecordResult is the editable value and RecordResultOriginal the loaded one.
    /// </summary>
    public class PerformanceTrackerItemDisplayRow
    {
        public bool IsHeader { get; set; }
        public int AthleteID { get; set; }
        public string AthleteName { get; set; }
        public string RecordDate { get; set; }
        public string RecordResult { get; set; }
        public string RecordResultOriginal { get; set; }
        public string ItemDisplayFontAtt { get; set; }
        public bool EntryVisible { get; set; }
        public bool AddNewView { get; set; }
        public bool IsPersonalData { get; set; }

        /// <summary>
        /// The row's label: the athlete's name on a header row, the entry's date otherwise.
        /// </summary>
        public string ItemDisplay => IsHeader ? AthleteName : RecordDate;
    }
}
