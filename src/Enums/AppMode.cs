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
        MessengerVersionOne
    }
}
