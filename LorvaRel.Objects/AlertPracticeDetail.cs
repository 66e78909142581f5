namespace LorvaRel.Objects
{
    /// <summary>
    /// A practice as shown in an alert. updated_Columns names, comma separated, the fields the
    /// alert changed.
    /// </summary>
    public class AlertPracticeDetail
    {
        public string EventTitle { get; set; }
        public string SchoolName { get; set; }
        public string SportName { get; set; }
        public string LevelName { get; set; }
        public string TeamName { get; set; }
        public string DisplayDateTimeStart { get; set; }
        public string DisplayDateTimeEnd { get; set; }
        public string Venue { get; set; }
        public string VenueAddress { get; set; }
        public string EventNotes { get; set; }
        public string updated_Columns { get; set; }
    }
}
