/*
 * Describes one team with its school, sport, level and schedule events, serialized by DataContract
 * under names equal to the property names. The two computed members at the end have no DataMember
 * attribute, so DataContractSerializer leaves them out. They build a heading from SportName,
 * Gender, LevelName and TeamName, and their ToUpper calls use the current culture.
 */
using System;
using System.Runtime.Serialization;

namespace RalriVio.Models.APIModel
{
    [DataContract(Name = "Team")]
    public class TeamModel
    {
        [DataMember(Name = "TeamID")]
        public string? TeamID { get; set; }

        [DataMember(Name = "SchoolID")]
        public string? SchoolID { get; set; }

        [DataMember(Name = "SchoolName")]
        public string? SchoolName { get; set; }

        [DataMember(Name = "TeamName")]
        public string? TeamName { get; set; }

        [DataMember(Name = "SportName")]
        public string? SportName { get; set; }

        [DataMember(Name = "LevelName")]
        public string? LevelName { get; set; }

        [DataMember(Name = "Gender")]
        public string? Gender { get; set; }

        [DataMember(Name = "Record")]
        public string? Record { get; set; }

        [DataMember(Name = "BrushfireURL")]
        public string? BrushfireURL { get; set; }

        /// <summary>
        /// Each entry is a ScheduleModel; a null array and an empty one are both allowed by the
        /// type.
        /// </summary>
        [DataMember(Name = "Events")]
        public ScheduleModel[]? Events { get; set; }

        /// <summary>
        /// The total is carried as a string, not a number.
        /// </summary>
        [DataMember(Name = "TotalRecords")]
        public string? TotalRecords { get; set; }

        [DataMember(Name = "Logo")]
        public string? Logo { get; set; }

        [DataMember(Name = "LogoThumbnail")]
        public string? LogoThumbnail { get; set; }

        /// <summary>
        /// These int IDs are separate members from the string IDs above; nothing here keeps the two
        /// in step.
        /// </summary>
        [DataMember(Name = "SchoolIDInt")]
        public int SchoolIDInt { get; set; }

        [DataMember(Name = "SportIDInt")]
        public int SportIDInt { get; set; }

        [DataMember(Name = "TeamIDInt")]
        public int TeamIDInt { get; set; }

        /// <summary>
        /// Non-nullable, unlike the string members, so it always holds some Guid value.
        /// </summary>
        [DataMember(Name = "DistrictGuid")]
        public Guid DistrictGuid { get; set; }

        [DataMember(Name = "IsDefaultDateFormat")]
        public bool IsDefaultDateFormat { get; set; }

        [DataMember(Name = "FullAddress")]
        public string? FullAddress { get; set; }

        [DataMember(Name = "LevelShortName")]
        public string? LevelShortName { get; set; }

        [DataMember(Name = "ScheduleYear")]
        public string? ScheduleYear { get; set; }

        [DataMember(Name = "ScheduleYearText")]
        public string? ScheduleYearText { get; set; }

        /// <summary>
        /// Gender is nullable, so a team without Gender shows empty parentheses. Example: Soccer,
        /// "g", Varsity, Eagles gives "Soccer (G) - Varsity -
        /// Eagles".
        /// </summary>
        public string DisplayTitle => $"{SportName} ({Gender?.ToUpper()}) - {LevelName} - {TeamName}";

        /// <summary>
        /// Recomputed on every read from DisplayTitle.
        /// </summary>
        public string DisplayTitleCap => DisplayTitle.ToUpper();
    }
}
