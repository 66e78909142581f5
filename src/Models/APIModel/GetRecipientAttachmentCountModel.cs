/*
 * Reads recipient and attachment counts plus a message text from JSON; the lowercase "message" key
 * maps to Message.
 */
using Newtonsoft.Json;

namespace RalriVio.Models.APIModel
{
    public class GetRecipientAttachmentCountModel
    {
        [JsonProperty("RecipientsCount")]
        public int RecipientsCount { get; set; }
        [JsonProperty("AttachmentsCount")]
        public int AttachmentsCount { get; set; }
        [JsonProperty("message")]
        public string Message { get; set; }
    }
}
