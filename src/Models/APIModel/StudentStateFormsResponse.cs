/*
 * Maps one student's state-form status from JSON through Newtonsoft JsonProperty names, which are
 * camelCase. One of them, mainItem_ID, has an underscore that the property name drops. The
 * application status, delegate and show flag are nullable, so a missing JSON key leaves them null
 * rather than zero or false.
 */
using Newtonsoft.Json;

namespace RalriVio.Models.APIModel
{
    public class StudentStateFormsResponse
    {
        [JsonProperty("athleteGuid")]
        public string? AthleteGuid { get; set; }

        /// <summary>
        /// Unlike the nullable members, this is a plain int, so a missing key leaves it 0.
        /// </summary>
        [JsonProperty("mainItem_ID")]
        public int MainItemID { get; set; }

        [JsonProperty("name")]
        public string? Name { get; set; }

        [JsonProperty("gradeId")]
        public string? GradeId { get; set; }

        [JsonProperty("fmApplicationStatus")]
        public int? FmApplicationStatus { get; set; }

        [JsonProperty("fmDelegateId")]
        public int? FmDelegateId { get; set; }

        [JsonProperty("applicationStatus")]
        public string? ApplicationStatus { get; set; }

        [JsonProperty("applicationLinkText")]
        public string? ApplicationLinkText { get; set; }

        [JsonProperty("applicationUrl")]
        public string? ApplicationUrl { get; set; }

        [JsonProperty("isShowStateForms")]
        public bool? IsShowStateForms { get; set; }

        [JsonProperty("orgFlowName")]
        public string? OrgFlowName { get; set; }

        [JsonProperty("showColor")]
        public string? ShowColor { get; set; }

        [JsonProperty("message")]
        public string? Message { get; set; }
    }
}
