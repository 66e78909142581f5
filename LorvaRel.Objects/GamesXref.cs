namespace LorvaRel.Objects
{
    /// <summary>
    /// An itinerary entry of a game (departure, arrival ...), with its place and time.
    /// </summary>
    public class GamesXref
    {
        public int CalendarGameID { get; set; }
        public int User_ID { get; set; }
        /// <summary>"New" or "Existing".</summary>
        public string Type { get; set; }
        public string Description { get; set; }
        public DateTime NonCombinedStartDateTime { get; set; }
        public TimeSpan StartTime { get; set; }
        /// <summary>Date and time of the entry, shown as its time.</summary>
        public DateTime StartDate { get; set; }
        public string Address { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
    }
}
