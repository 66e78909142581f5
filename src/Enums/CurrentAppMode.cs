namespace RalriVio.Enums
{
    /// <summary>
    /// Names of App.CurrentAppMode by the message service that the mode uses.
    /// </summary>
    public static class CurrentAppMode
    {
        /// <summary>
        /// The coach mode, whose messages go through the Notification controller of the coach API
        /// rather than the parent messenger.
        /// </summary>
        public const AppMode Notification = AppMode.Coach;
    }
}
