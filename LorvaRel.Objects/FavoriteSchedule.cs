namespace LorvaRel.Objects
{
    /// <summary>
    /// A team schedule a user follows, with its alert preference.
    /// </summary>
    public class FavoriteSchedule
    {
        public int FavoriteScheduleId { get; set; }
        public int TeamID { get; set; }
        public string School { get; set; }
        public string Sport { get; set; }
        public string Gender { get; set; }
        public string Level { get; set; }
        public string Team { get; set; }
        public bool SendGameAlert { get; set; }
    }
}
