namespace LorvaRel.Objects.Enums
{
    /// <summary>
    /// The chat hub events that the app raises. The SignalR helper sends the four base events
    /// (NewMessage, NewChat, ChangeChatStatus, InjuryAttached) to their hub methods; the other
    /// names that the callers use are the same events under another name.
    /// </summary>
    public enum SignalRMessageHubEvent
    {
        NewMessage = 0,
        BroadcastNewMessage = 0,
        BroadcastMessage = 0,
        NewMessageCreated = 0,

        NewChat = 1,

        ChangeChatStatus = 2,
        BroadCastChangeChatStatus = 2,
        UPDATE_CHAT_STATUS = 2,

        InjuryAttached = 3,
        BroadcastInjuryAttachedToChat = 3
    }
}
