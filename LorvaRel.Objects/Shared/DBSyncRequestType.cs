namespace LorvaRel.Shared
{
    /// <summary>
    /// Kind of a queued database sync request; a Transaction in the queue makes other work wait.
    /// </summary>
    public enum DBSyncRequestType
    {
        Transaction
    }
}
