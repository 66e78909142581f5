namespace RalriVio.Enums
{
    /// <summary>
    /// Coach is 0, so an unset AppMode field reads as Coach.
    /// </summary>
    public enum AppMode
    {
        Coach,
        Parent,
        Health,
        Full,
        MessengerVersionOne,
        // Modes that show the add rows of the student's treatments (Pssp) and injuries (Nurse)
        // tabs.
        Pssp,
        Nurse
    }
}
