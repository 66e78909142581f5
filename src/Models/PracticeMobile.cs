using System;

namespace RalriVio.Models
{
    public class PracticeMobile
    {
        public int PracticeId { get; set; }
        public int ParentId { get; set; }
        public string EventTitle { get; set; }
        public string EventNotes { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public bool StartTBD { get; set; }
        public bool EndTBD { get; set; }
        public string Venue { get; set; }
        public int SchoolId { get; set; }
        public string SchoolName { get; set; }
        public int SportId { get; set; }
        public string SportName { get; set; }
        public int LevelId { get; set; }
        public string LevelName { get; set; }
        public int TeamId { get; set; }
        public string TeamName { get; set; }
        public bool HaveSaveAccess { get; set; }

        /// <summary>
        /// A search result row's texts, as ScheduleMobile's for a game: the start's month, day and
        /// day name, the start and end times ("TBA" where to be decided) and the sport.
        /// </summary>
        public string DisplayOnlyMonth => StartDate.ToString("MMM", System.Globalization.CultureInfo.CurrentCulture).ToUpper();
        public string DisplayDay => StartDate.Day.ToString();
        public string DisplayShortestDayName => System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetShortestDayName(StartDate.DayOfWeek);
        public string DisplayTime => (StartTBD ? "TBA" : StartDate.ToString("hh:mm tt")) + " - " + (EndTBD ? "TBA" : EndDate.ToString("hh:mm tt"));
        public string DisplaySportname => SportName;
    }
}
