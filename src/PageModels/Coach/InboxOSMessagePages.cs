namespace RalriVio.PageModels.Coach
{
    /// <summary>
    /// The tabs of the coach's inbox, as App.Inbox_SelectedPage holds them: 0 messages, 1 alerts,
    /// 2 sent.
    /// </summary>
    public enum InboxOSMessagePages
    {
        Messages = 0,
        Alerts = 1,
        Sent = 2
    }
}
