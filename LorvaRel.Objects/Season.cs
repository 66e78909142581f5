namespace LorvaRel.Objects
{
    /// <summary>
    /// A season of the district; InRange is set while today falls inside it.
    /// </summary>
    public class Season
    {
        public int SeasonId { get; set; }
        public string SeasonName { get; set; }
        public bool InRange { get; set; }
    }
}
