/*
 * Token response read with Newtonsoft.Json that maps the snake_case OAuth fields onto properties;
 * under OAuth 2.0, ExpiresIn holds the token's lifetime as a count of seconds.
 */
using Newtonsoft.Json;

namespace RalriVio.Models
{
    public class GoogleLoginResponse
    {
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }

        [JsonProperty("expires_in")]
        public int ExpiresIn { get; set; }

        [JsonProperty("refresh_token")]
        public string RefreshToken { get; set; }

        [JsonProperty("scope")]
        public string Scope { get; set; }

        [JsonProperty("token_type")]
        public string TokenType { get; set; }
    }
}
