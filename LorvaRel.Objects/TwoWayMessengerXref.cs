namespace LorvaRel.Objects
{
    /// <summary>
    /// The guardian messaging settings saved with an injury or a treatment: the note to the
    /// guardians and whether they may answer in a message thread.
    /// </summary>
    public class TwoWayMessengerXref
    {
        public bool NoteToGuardians { get; set; }
        public string NoteToGuardiansMessage { get; set; }
        public bool EnableTwoWayCommunication { get; set; }
        public bool IsMessageThreadClosed { get; set; }
        public bool AttachTheInjuryPdfOverview { get; set; }
    }
}
