namespace LorvaRel.Objects
{
    /// <summary>
    /// A facility where a game or practice takes place, as listed by the schedule picker options.
    /// </summary>
    public class Venue
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
    }
}
