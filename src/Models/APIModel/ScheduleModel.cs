using System;
using System.Globalization;
using System.Runtime.Serialization;

namespace RalriVio.Models.APIModel
{
    /// <summary>
    /// A game or practice as the parent API sends it (next events, team schedules). IDs come both
    /// as strings and as int copies, as in TeamModel.
    /// </summary>
    [DataContract(Name = "Schedule")]
    public class ScheduleModel
    {
        [DataMember(Name = "ScheduleID")]
        public string? ScheduleID { get; set; }

        [DataMember(Name = "ID")]
        public int ScheduleIDInt { get; set; }

        [DataMember(Name = "SchoolID")]
        public string? SchoolID { get; set; }

        [DataMember(Name = "SchoolIDInt")]
        public int SchoolIDInt { get; set; }

        [DataMember(Name = "SportID")]
        public int SportIDInt { get; set; }

        [DataMember(Name = "TeamID")]
        public int TeamIDInt { get; set; }

        [DataMember(Name = "DistrictGuid")]
        public Guid? DistrictGuid { get; set; }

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

        [DataMember(Name = "Title")]
        public string? Title { get; set; }

        [DataMember(Name = "GameTitle")]
        public string? Description { get; set; }

        [DataMember(Name = "StartDate")]
        public string? StartDate { get; set; }

        [DataMember(Name = "EndDate")]
        public string? EndDate { get; set; }

        [DataMember(Name = "StartTime")]
        public string? StartTime { get; set; }

        [DataMember(Name = "EndTime")]
        public string? EndTime { get; set; }

        DateTimeOffset? _startDateTimeOffset;
        /// <summary>
        /// The start with its offset; when the API leaves it out, it is read from StartDate (as
        /// local time when StartDate has no offset).
        /// </summary>
        [DataMember(Name = "StartDateTimeOffset")]
        public DateTimeOffset? StartDateTimeOffset { get => _startDateTimeOffset ?? ParseDate(StartDate); set => _startDateTimeOffset = value; }

        DateTimeOffset? _endDateTimeOffset;
        [DataMember(Name = "EndDateTimeOffset")]
        public DateTimeOffset? EndDateTimeOffset { get => _endDateTimeOffset ?? ParseDate(EndDate); set => _endDateTimeOffset = value; }

        static DateTimeOffset? ParseDate(string? value)
        {
            if (DateTimeOffset.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out var date))
                return date;
            return null;
        }

        [DataMember(Name = "StartTBD")]
        public bool StartTBD { get; set; }

        [DataMember(Name = "EndTBD")]
        public bool EndTBD { get; set; }

        [DataMember(Name = "FacilityName")]
        public string? FacilityName { get; set; }

        [DataMember(Name = "Address")]
        public string? Address { get; set; }

        [DataMember(Name = "City")]
        public string? City { get; set; }

        [DataMember(Name = "State")]
        public string? State { get; set; }

        [DataMember(Name = "Zip")]
        public string? Zip { get; set; }

        [DataMember(Name = "FullAddress")]
        public string? FullAddress { get; set; }

        /// <summary>
        /// "Home" or "Away".
        /// </summary>
        [DataMember(Name = "Location")]
        public string? Location { get; set; }

        [DataMember(Name = "SpecialNotes")]
        public string? SpecialNotes { get; set; }

        [DataMember(Name = "Summary")]
        public string? Summary { get; set; }

        [DataMember(Name = "OwnScore")]
        public string? TeamScore { get; set; }

        [DataMember(Name = "OppScore")]
        public string? OpponentScore { get; set; }

        /// <summary>
        /// The result of a played game ("W 3-1"); null until it is played.
        /// </summary>
        [DataMember(Name = "Result")]
        public string? Score { get; set; }

        [DataMember(Name = "Student_Dismissal_Time")]
        public string? StudentDismissalTime { get; set; }

        [DataMember(Name = "Bus_Departure_Time")]
        public string? BusDepartureTime { get; set; }

        [DataMember(Name = "Bus_Arrival_Time")]
        public string? BusReturnTime { get; set; }

        [DataMember(Name = "GameAttachmentId")]
        public int? GameAttachmentId { get; set; }

        [DataMember(Name = "IsPractice")]
        public bool IsPractice { get; set; }

        [DataMember(Name = "IsCanceled")]
        public bool IsCanceled { get; set; }

        [DataMember(Name = "IsPostponed")]
        public bool IsPostponed { get; set; }

        /// <summary>
        /// Comma-separated names of the fields changed since the event was published.
        /// </summary>
        [DataMember(Name = "Updated_Columns")]
        public string? Updated_Columns { get; set; }

        /// <summary>
        /// The teams of the event; the first gives the logo.
        /// </summary>
        [DataMember(Name = "Group")]
        public TeamModel[]? Group { get; set; }
    }
}
