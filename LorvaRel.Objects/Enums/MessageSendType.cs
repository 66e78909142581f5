namespace LorvaRel.Objects.Enums
{
    /// <summary>
    /// How a message is sent, sent as its sendType.
    /// </summary>
    public enum MessageSendType
    {
        MobileToOthers
    }
}
