using System;
using System.ComponentModel;
using System.Globalization;
using RalriVio.Helpers;
using RalriVio.Models.APIModel;

namespace RalriVio.Models
{
    /// <summary>
    /// A game or practice as a list row shows it (home page, student detail, team schedule): the
    /// API's ScheduleModel with its start and end as local times and the display texts and colours.
    /// </summary>
    public class ScheduleCell : ScheduleModel, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public void onPropChange(string propName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propName));
        }

        /// <summary>
        /// Start and end in the device's local time.
        /// </summary>
        public DateTime startDateTime { get; set; }
        public DateTime endDateTime { get; set; }

        bool _even;
        /// <summary>
        /// Alternating row stripe, set by the list that shows the cell.
        /// </summary>
        public bool Even { get { return _even; } set { _even = value; onPropChange("Even"); } }

        /// <summary>
        /// A practice, also when the API sends it in a game's shape.
        /// </summary>
        public bool PracticeIsPractice => IsPractice;

        /// <summary>
        /// Canceled or postponed events show their status and open no detail.
        /// </summary>
        public bool ShowStatus => IsCanceled || IsPostponed;

        public string Status => IsCanceled ? "Canceled" : IsPostponed ? "Postponed" : string.Empty;

        public Color StatusColor => IsCanceled ? AppColors.CANCEL_SCHEDULE_COLOR : AppColors.RED_COLOR;

        /// <summary>
        /// The date column: practices are orange ("HighlightOrange"), games blue.
        /// </summary>
        public Color TypeColor => IsPractice ? Color.FromArgb("#F5A623") : Color.FromArgb("#1F71D3");

        public string DisplayOnlyMonth => startDateTime.ToString("MMM", CultureInfo.CurrentCulture).ToUpper();
        public string DisplayDay => startDateTime.Day.ToString();
        public string DisplayShortestDayName => CultureInfo.CurrentCulture.DateTimeFormat.GetShortestDayName(startDateTime.DayOfWeek);

        public string GameLocationIcon => CommonHelper.AreStringsEqual(Location, "Away") ? "away_icon.png" : "home_icon.png";

        public string DisplayScore => Score;

        /// <summary>
        /// The event's time span as the detail pages show it ("07:30 PM - 09:00 PM").
        /// </summary>
        public string Time => StartTime + " - " + EndTime;

        /// <summary>
        /// Copies the API's schedule into a cell with its start and end in local time; a TBD start
        /// shows "TBA" as its time, any other a 12-hour clock ("07:30 PM").
        /// </summary>
        public static ScheduleCell ConvertToScheduleCell(ScheduleModel sm)
        {
            var sc = new ScheduleCell();
            foreach (var p in typeof(ScheduleModel).GetProperties())
            {
                if (p.CanRead && p.CanWrite)
                {
                    p.SetValue(sc, p.GetValue(sm));
                }
            }
            if (sc.StartDateTimeOffset.HasValue)
            {
                sc.startDateTime = sc.StartDateTimeOffset.Value.LocalDateTime;
                sc.StartTime = sc.StartTBD ? "TBA" : sc.startDateTime.ToString("hh:mm tt");
            }
            if (sc.EndDateTimeOffset.HasValue)
            {
                sc.endDateTime = sc.EndDateTimeOffset.Value.LocalDateTime;
                sc.EndTime = sc.EndTBD ? "TBA" : sc.endDateTime.ToString("hh:mm tt");
            }
            return sc;
        }
    }
}
