namespace LorvaRel.Objects
{
    /// <summary>
    /// A note of a treatment. NoteType 1 is the medical note, 2 the note to the coach.
    /// </summary>
    public class InjuryTreatmentNote
    {
        public int InjuryTreatmentNoteId { get; set; }
        public int NoteType { get; set; }
        public string Note { get; set; }
    }
}
