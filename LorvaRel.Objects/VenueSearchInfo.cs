namespace LorvaRel.Objects
{
    /// <summary>
    /// The venues a game of a school and sport may use, asked for by the user.
    /// </summary>
    public class VenueSearchInfo
    {
        public int SchoolID { get; set; }
        public int SportID { get; set; }
        public int GameID { get; set; }
        public Guid UserGuid { get; set; }
    }
}
