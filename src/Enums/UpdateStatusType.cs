namespace RalriVio.Enums
{
    /// <summary>
    /// The Status that UpdateNotificationStatus sends for each message: 1 read, 2 unread, 3 delete.
    /// </summary>
    public enum UpdateStatusType
    {
        MarkRead = 1,
        MarkUnread = 2,
        DeleteMessage = 3
    }
}
