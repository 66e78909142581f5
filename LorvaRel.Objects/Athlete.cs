/*
 * Holds one athlete row from the athlete search: ids, name and school, the sports the athlete
 * plays, and status values. It is only data and has no logic of its own.
 */
namespace LorvaRel.Objects
{
    /// <summary>
    /// Athlete row as the athlete search returns it.
    /// </summary>
    public class Athlete
    {
        public int ID { get; set; }
        public int MainItem_ID { get; set; }
        public string SID { get; set; }
        public Guid AthleteGuid { get; set; }
        public string Name { get; set; }
        public string LastName { get; set; }
        public string Gender { get; set; }
        public string Grade { get; set; }
        public DateTime DoB { get; set; }
        public string School { get; set; }
        public int School_ID { get; set; }
        public string SportDisplay { get; set; }
        /// <summary>
        /// This list has no initializer, unlike the lists on other objects here, so it is null
        /// until a caller or deserializer sets it.
        /// </summary>
        public List<PerformanceSport> PerformanceSports { get; set; }
        public string Injured { get; set; }
        public string Eligible { get; set; }
        public string PHY { get; set; }
        public bool EnableConTexForInjuryInfo { get; set; }
        public bool IsFormsEligible { get; set; }
        public bool IsInjuredUnableToParticipate { get; set; }
    }
}
