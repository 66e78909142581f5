/*
 * Carries the details of one game behind an alert and derives the strings a detail view shows. The
 * display properties are recomputed from the stored fields on each read. Start and end times
 * become formatted text or "TBA", Televised becomes Yes or No, Location becomes Home or Away, and
 * the address parts are joined into one line. Dates are formatted through DateFormatString, and a
 * FormatException there is logged and shown as "N/A" instead of being thrown.
 */
using System;
using RalriVio.Helpers;

namespace RalriVio.Models
{
    public class AlertGameDetail
    {
        private bool _IsCanceledGame;

        public int ID { get; set; }
        public int DistrictID { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public bool StartTBD { get; set; }
        public bool EndTBD { get; set; }
        public string FacilityName { get; set; }
        public int HomeVenueID { get; set; }
        public int AwayVenueID { get; set; }
        public string Address { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
        public string SportName { get; set; }
        public int SportID { get; set; }
        public int SchoolID { get; set; }
        public string SchoolName { get; set; }
        public int LevelID { get; set; }
        public string LevelName { get; set; }
        public string LevelShortName { get; set; }
        public string GameTitle { get; set; }
        public int TeamID { get; set; }
        public string TeamName { get; set; }
        public string OppTeamName { get; set; }
        public string Record { get; set; }
        public string OwnScore { get; set; }
        public string OppScore { get; set; }
        public string Location { get; set; }
        public string SpecialNotes { get; set; }
        public string GameSummary { get; set; }
        public string GameType { get; set; }
        public string Bus_Arrival_Time { get; set; }
        public string Bus_Departure_Time { get; set; }
        public string Student_Dismissal_Time { get; set; }
        public string GameNotes { get; set; }

        public bool Televised { get; set; }

        public string updated_Columns { get; set; }
        public string SchoolLevel { get; set; }

        /// <summary>
        /// Backed by a plain field with no change notification, so a bound view does not refresh
        /// when it is set.
        /// </summary>
        public bool IsCanceledGame
        {
            get { return _IsCanceledGame; }
            set { _IsCanceledGame = value; }
        }

        public DateTime? StartDate_Date { get; set; }
        public DateTime? StartTime_Date { get; set; }
        public DateTime? StudentDissmissalTime_Date { get; set; }
        public DateTime? OppTeamName_Date { get; set; }
        public DateTime? SpecialNotes_Date { get; set; }
        public DateTime? BusDepartureTime_Date { get; set; }
        public DateTime? BusReturnTime_Date { get; set; }
        public DateTime? FieldID_Date { get; set; }
        public DateTime? OppFieldAwayID_Date { get; set; }
        public int? GameAttachmentId { get; set; }

        /// <summary>
        /// Returns "TBA" when StartDate is missing or StartTBD is set, so the TBD flag wins over
        /// any stored date; otherwise the date goes through FormatDate.
        /// </summary>
        public string DisplayDateTimeStart
        {
            get
            {
                if (!StartDate.HasValue)
                {
                    return "TBA";
                }

                return StartTBD ? "TBA" : FormatDate(StartDate.Value);
            }
        }

        /// <summary>
        /// Follows the same rules as the start display, using EndDate and EndTBD.
        /// </summary>
        public string DisplayDateTimeEnd
        {
            get
            {
                if (!EndDate.HasValue)
                {
                    return "TBA";
                }

                return EndTBD ? "TBA" : FormatDate(EndDate.Value);
            }
        }

        /// <summary>
        /// Uses the pattern of full month name, two-digit day, four-digit year and 12-hour time
        /// with AM/PM. Only a FormatException is caught: it is logged under this class and method
        /// name and the view shows "N/A"; any other exception reaches the caller.
        /// </summary>
        private string FormatDate(DateTime date)
        {
            try
            {
                return DateFormatString.GetDateInFormat(date, "MMMM dd, yyyy h:mm tt");
            }
            catch (FormatException ex)
            {
                App.GlobalLog(ex, NewRelicConstant.ALERT_GAME_DETAIL + NewRelicConstant.DOT + NewRelicConstant.FORMAT_DATE);
                return "N/A";
            }
        }

        public string TelevisedDisplay
        {
            get
            {
                if (Televised)
                {
                    return "Yes";
                }
                else
                {
                    return "No";
                }
            }
        }

        /// <summary>
        /// Appends a colon for use as a label, so a null SchoolName yields just ":".
        /// </summary>
        public string SchoolNameWColon
        {
            get
            {
                return SchoolName + ":";
            }
        }

        public string OppTeamNameWColon
        {
            get
            {
                return OppTeamName + ":";
            }
        }

        /// <summary>
        /// Joins the parts as Address, comma, City, State and Zip separated by spaces; for example
        /// X, Y, Z and Q give "X, Y Z Q". Null parts add no text, but their separators remain.
        /// </summary>
        public string FullAddress
        {
            get
            {
                return Address + ", " + City + " " + State + " " + Zip;
            }
        }

        /// <summary>
        /// Only a Location that CommonHelper.AreStringsEqual matches to "h" is shown as Home; every
        /// other value gives Away.
        /// </summary>
        public string DisplayLocation
        {
            get
            {
                if (CommonHelper.AreStringsEqual(Location, "h"))
                {
                    return "Home";
                }
                else
                {
                    return "Away";
                }
            }
        }
    }

}
