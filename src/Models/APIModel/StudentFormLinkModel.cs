/*
 * Holds settings for an organization's student form link: logos, flags that show or hide
 * parent-account, ad and health-tracking features, scheduler roles, and district identity fields.
 * It has no serialization attributes, so its serialized names are the property names as written.
 * Members typed object carry values whose type is not fixed here.
 */
namespace RalriVio.Models.APIModel
{
    public class StudentFormLinkModel
    {
        public string? FormsLogo { get; set; }

        public bool IsRequireParentAccount { get; set; }
        public bool IsHideParentAccount { get; set; }
        public bool IsHideAds { get; set; }
        public string? OrgId { get; set; }
        public string? OrgName { get; set; }
        /// <summary>
        /// DistrictModeType and RegistrationType are plain ints with no enum shown.
        /// </summary>
        public int DistrictModeType { get; set; }
        public object? HasSportLevelForms { get; set; }
        public bool IsEnableHealthTracking { get; set; }
        public bool IsLeagueSchedulerAdmin { get; set; }
        public bool IsLeagueScheduler { get; set; }
        public bool IsAllowFormViewing { get; set; }
        public string? HealthcarePartnerLogo { get; set; }
        public string? HealthcarePartnerURL { get; set; }
        public int DistrictId { get; set; }
        public string? DistrictGuid { get; set; }
        public string? DistrictName { get; set; }
        public string? DistrictOrganizationId { get; set; }
        public object? DistrictText { get; set; }
        public string? DistrictValue { get; set; }
        public object? OnlineFormURLName { get; set; }
        public object? ScheduleUrl { get; set; }
        public bool IsDistrictSelected { get; set; }
        public int RegistrationType { get; set; }

    }
}
