namespace RalriVio.PageModels.Coach
{
    /// <summary>
    /// The status codes that the notification status call takes: 1 marks a notice read, 2 deletes
    /// it.
    /// </summary>
    public enum NotificationStatus
    {
        read = 1,
        delete = 2
    }
}
