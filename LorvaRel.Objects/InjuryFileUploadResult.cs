using LorvaRel.Objects.SignalR;

namespace LorvaRel.Objects
{
    /// <summary>
    /// Result of an injury file upload: the chat broadcasts the uploader passes on.
    /// </summary>
    public class InjuryFileUploadResult
    {
        public List<BroadcastNewMessagePayload> Payloads { get; set; } = new List<BroadcastNewMessagePayload>();
    }
}
