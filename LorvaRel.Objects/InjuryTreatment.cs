namespace LorvaRel.Objects
{
    /// <summary>
    /// A treatment given for an injury, with its references and notes. The Show... flags say
    /// which parts the overview shows for it.
    /// </summary>
    public class InjuryTreatment
    {
        public int InjuryTreatmentId { get; set; }
        public Guid InjuryTreatmentGuid { get; set; }
        public int InjuryId { get; set; }
        public int AthleteId { get; set; }
        public int SportId { get; set; }
        public DateTimeOffset TreatmentDate { get; set; }
        public string CurrentAssessment { get; set; }
        public string SiteOfInjury { get; set; }
        public string BodySide { get; set; }
        /// <summary>The modalities and therapeutic exercises given, by name (the treatments tab's lines).</summary>
        public string Modality { get; set; }
        public string TherapeuticExercise { get; set; }
        public string NoteToGuardians { get; set; }
        public List<InjuryTreatmentRefXref> TreatmentReferences { get; set; } = new List<InjuryTreatmentRefXref>();
        public List<InjuryTreatmentNote> Notes { get; set; } = new List<InjuryTreatmentNote>();
        public TwoWayMessengerXref twoWayMessengerXref { get; set; }
        public int ModifiedBy { get; set; }

        public bool CoachNotesOnly { get; set; }
        public bool ShowTreatmentAnatomicalSites { get; set; }
        public bool ShowTreatmentBodySide { get; set; }
        public bool ShowTreatmentModality { get; set; }
        public bool ShowTreatmentTherapueticExercise { get; set; }
    }
}
