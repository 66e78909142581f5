/*
 * Reads an email-update reply through camelCase JSON names; Status and IsEmailUpdated are separate
 * flags, and Message may be null.
 */
using Newtonsoft.Json;

namespace RalriVio.Models.APIModel
{
    public class UpdateEmailModel
    {
        [JsonProperty("status")]
        public bool Status { get; set; }

        [JsonProperty("isEmailUpdated")]
        public bool IsEmailUpdated { get; set; }

        [JsonProperty("message")]
        public string? Message { get; set; }
    }
}
