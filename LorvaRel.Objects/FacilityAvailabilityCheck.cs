namespace LorvaRel.Objects
{
    /// <summary>
    /// Asks whether a field is free between StartDate and EndDate; GameID is the game being
    /// edited, which does not count against itself.
    /// </summary>
    public class FacilityAvailabilityCheck
    {
        public int FieldID { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public int GameID { get; set; }
    }
}
