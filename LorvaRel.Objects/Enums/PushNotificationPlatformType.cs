namespace LorvaRel.Objects.Enums
{
    /// <summary>
    /// The kind of record a guardian notification is about.
    /// </summary>
    public enum PushNotificationPlatformType
    {
        Injury
    }
}
