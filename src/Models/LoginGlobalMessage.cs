/*
 * A message text and an active flag, bound to the JSON keys value and active.
 */
using Newtonsoft.Json;
namespace RalriVio.Models
{
    public class LoginGlobalMessage
    {
        [JsonProperty("value")]
        public string Value { get; set; }
        [JsonProperty("active")]
        public bool Active { get; set; }
    }
}
