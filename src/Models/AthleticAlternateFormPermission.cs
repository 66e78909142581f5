/*
 * Five form-permission flags, read from JSON with Newtonsoft.
 */
using Newtonsoft.Json;

namespace RalriVio.Models
{
    public class AthleticAlternateFormPermission
    {
        public bool IsAthleticsFormsEnabled { get; set; }

        /// <summary>
        /// The JSON key IsFormsEnabledForDistrict fills this property; the other properties match
        /// their own names.
        /// </summary>
        [JsonProperty("IsFormsEnabledForDistrict")]
        public bool IsDistrictFormsEnabled { get; set; }

        public bool IsFineArtsFormsEnabled { get; set; }

        public bool IsAlternateAthleticsFormsEnabled { get; set; }
        public bool IsAlternateFineArtsFormsEnabled { get; set; }
    }
}
