/*
 * Adds to the shared InjuryInfo the fields for emailing guardians about an injury: address,
 * subject and message text, plus flags for a closed thread, a guardian note, an attached PDF and
 * two-way replies, each under a fixed JSON key.
 */
using Newtonsoft.Json;
using LorvaRel.Objects;
using LorvaRel.Objects.Enums;
using RalriVio.Helpers;

namespace RalriVio.Models
{
	public class InjuryInfoModel : LorvaRel.Objects.InjuryInfo
	{
		[JsonProperty("email")]
		public string Email { get; set; }
		[JsonProperty("subject")]
		public string Subject { get; set; }
		[JsonProperty("noteToGuardiansMessage")]
		public string NoteToGuardiansMessage { get; set; }
		[JsonProperty("isMessageThreadOrInjuryClosed")]
		public bool IsMessageThreadOrInjuryClosed { get; set; }

		[JsonProperty("noteToGuardian")]
		public bool NoteToGuardian { get; set; }
		[JsonProperty("attachedPDF")]
		public bool AttachedPDF { get; set; }

        [JsonProperty("enableTwoWayCommunication")]
        public bool EnableTwoWayCommunication { get; set; }
    }
}
