/*
 * Deserialization target for the login response. It holds the token fields, user and organization
 * identifiers, feature and user-type values, and default, current and future year numbers, each
 * with its display text.
 */
using System;
using Newtonsoft.Json;
namespace RalriVio.Models
{
    public class LoginModel
    {
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }

        [JsonProperty("token_type")]
        public string TokenType { get; set; }

        /// <summary>
        /// expires_in stays a string here, so it must be parsed before any time arithmetic.
        /// </summary>
        [JsonProperty("expires_in")]
        public string ExpiresIn { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        /// <summary>
        /// Guid properties need a parsable GUID in the JSON; a malformed value makes Newtonsoft
        /// deserialization fail.
        /// </summary>
        [JsonProperty("userGuid")]
        public System.Guid UserGuid { get; set; }

        [JsonProperty("userId")]
        public int UserId { get; set; }

        [JsonProperty("allowHealthMessenger")]
        public bool AllowHealthMessenger { get; set; }

        [JsonProperty("orgGuid")]
        public System.Guid OrgGuid { get; set; }

        [JsonProperty("userTypeIdAthletics")]
        public int UserTypeIdAthletics { get; set; }

        [JsonProperty("userTypeIdFA")]
        public int UserTypeIdFA { get; set; }

        [JsonProperty("IsSoftwareVersionPRO")]
        public bool IsSoftwareVersionPRO { get; set; }

        /// <summary>
        /// The year numbers are nullable, so a missing or null JSON value leaves them null instead
        /// of zero.
        /// </summary>
        [JsonProperty("DefaultYear")]
        public int? DefaultYear { get; set; }

        [JsonProperty("DefaultYearText")]
        public string DefaultYearText { get; set; }

        [JsonProperty("CurrentYear")]
        public int? CurrentYear { get; set; }

        [JsonProperty("CurrentYearText")]
        public string CurrentYearText { get; set; }

        [JsonProperty("FutureYear")]
        public int? FutureYear { get; set; }

        [JsonProperty("FutureYearText")]
        public string FutureYearText { get; set; }
    }
}
