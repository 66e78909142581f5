using System;

namespace RalriVio.Models
{
    /// <summary>
    /// A game of the coach's schedule as the app shows it. A GameAttachmentId that is null or 0
    /// means the game has no attachment.
    /// </summary>
    public class ScheduleMobile
    {
        public int? GameAttachmentId { get; set; }
        public int ID { get; set; }
        public int AdminID { get; set; }
        public int CreatorID { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public TimeSpan StartTime { get; set; }
        public TimeSpan EndTime { get; set; }
        public bool StartTBD { get; set; }
        public bool EndTBD { get; set; }
        public string FacilityName { get; set; }
        public int HomeVenueID { get; set; }
        public int AwayVenueID { get; set; }
        public string FullAddress { get; set; }
        public string SportName { get; set; }
        public int SportID { get; set; }
        public string GameTitle { get; set; }
        public int TeamID { get; set; }
        public string TeamName { get; set; }
        public string OppTeamName { get; set; }
        public string Record { get; set; }
        /// <summary>
        /// "H" for a home game, "A" for an away game.
        /// </summary>
        public string Location { get; set; }
        public string SpecialNotes { get; set; }
        public LorvaRel.Objects.IDValuePair GameType { get; set; }
        public string Bus_Arrival_Time { get; set; }
        public string Bus_Departure_Time { get; set; }
        public string Student_Dismissal_Time { get; set; }
        public string GameNotes { get; set; }
        public string SchoolName { get; set; }
        public int SchoolID { get; set; }
        public string LevelName { get; set; }
        public int LevelID { get; set; }
        public string OwnScore { get; set; }
        public string OppScore { get; set; }
        public string GameSummary { get; set; }
        public bool Televised { get; set; }
        public Microsoft.Maui.Graphics.Color BackgroundColor { get; set; }
        /// <summary>
        /// The values as loaded, kept to tell what an edit changed.
        /// </summary>
        public string OriginalFacilityName { get; set; }
        public string OriginalOppTeamName { get; set; }
        public string OriginalSpecialNotes { get; set; }
        public DateTime OriginalStartDate { get; set; }
        public string OriginalDetails { get; set; }
        public bool HaveSaveAccess { get; set; }
        public string SchoolLevel { get; set; }
        public int DistrictID { get; set; }
        public string LevelShortName { get; set; }
        public bool IsCanceledGame { get; set; }
        public LorvaRel.Objects.Enums.ModeType ModeType { get; set; }
        public string Details { get; set; }
        public string Type { get; set; }
        public string RescheduledMessage { get; set; }
        /// <summary>
        /// When each field last changed; a game alert marks the fields changed in the last 48 hours.
        /// </summary>
        public DateTime StartDate_Date { get; set; }
        public DateTime StartTime_Date { get; set; }
        public DateTime StudentDissmissalTime_Date { get; set; }
        public DateTime OppTeamName_Date { get; set; }
        public DateTime SpecialNotes_Date { get; set; }
        public DateTime BusDepartureTime_Date { get; set; }
        public DateTime BusReturnTime_Date { get; set; }
        public DateTime FieldID_Date { get; set; }
        public DateTime OppFieldAwayID_Date { get; set; }

        /// <summary>
        /// A search result row's texts: the start's month, day and day name, the start and end times
        /// ("TBA" where to be decided), the status and the sport.
        /// </summary>
        public string DisplayOnlyMonth => StartDate.ToString("MMM", System.Globalization.CultureInfo.CurrentCulture).ToUpper();
        public string DisplayDay => StartDate.Day.ToString();
        public string DisplayShortestDayName => System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetShortestDayName(StartDate.DayOfWeek);
        public string DisplayTime => (StartTBD ? "TBA" : DateTime.Today.Add(StartTime).ToString("hh:mm tt")) + " - " + (EndTBD ? "TBA" : DateTime.Today.Add(EndTime).ToString("hh:mm tt"));
        public string DisplayStatus => IsCanceledGame ? "Canceled" : Type;
        public string DisplaySportname => SportName;
    }
}
