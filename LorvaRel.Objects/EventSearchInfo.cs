namespace LorvaRel.Objects
{
    /// <summary>
    /// Criteria of an event (schedule) search.
    /// </summary>
    public class EventSearchInfo
    {
        public Guid UserGuid { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public int LevelID { get; set; }
        public int LocationID { get; set; }
    }
}
