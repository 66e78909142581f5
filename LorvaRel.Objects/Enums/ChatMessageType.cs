namespace LorvaRel.Objects.Enums
{
    /// <summary>
    /// Kind of a chat message. The medical-note names are spelled two ways by the screens and
    /// share a value, as do the injury ones.
    /// </summary>
    public enum ChatMessageType
    {
        TEXT = 1,
        MEDICALNOTES = 2,
        MedNote = MEDICALNOTES,
        MedicalInjury = 3,
        CreateInjury = MedicalInjury
    }
}
