namespace LorvaRel.Objects
{
    /// <summary>
    /// Athlete with the injury a chat is about, shown in the chat header. It is an AthleteMini,
    /// so it opens the student's tabs as one.
    /// </summary>
    public class AthleteAndInjuryMini : AthleteMini
    {
        public Guid? InjuryGuid { get; set; }
        public DateTimeOffset? DateTimeOfInjury { get; set; }
        public string InjuryStatus { get; set; }
        public string InjuryType { get; set; }
        public string AnatomicalSite { get; set; }
        public string BodySide { get; set; }
        public string Observation { get; set; }
        public string Palpation { get; set; }
        public string Guardian1Name { get; set; }
        public string Guardian1PhoneNumber { get; set; }
    }
}
