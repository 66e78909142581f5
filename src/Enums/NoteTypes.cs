namespace RalriVio.Enums
{
    /// <summary>
    /// The type of an injury treatment note: 1 the medical note, 2 the note passed on to the coach.
    /// </summary>
    public enum NoteTypes
    {
        MedicalNote = 1,
        TransferNote = 2
    }
}
