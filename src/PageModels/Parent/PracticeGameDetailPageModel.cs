/*
 * Builds a read-only detail view of one scheduled practice or game from a ScheduleCell. The
 * constructor copies and formats its fields into display properties and decides whether the bus
 * and score sections show. It also colors a field red when the cell's Updated_Columns lists that
 * field's column. DirectionCommand opens a maps app at the event's address, and SyncCalCommand
 * builds a calendar feed link for its team. The display properties are plain auto-properties, so
 * their values are fixed once the constructor finishes.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Timers;
using Microsoft.Maui.ApplicationModel;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using RalriVio.Models;
using Microsoft.Maui.Controls;
using RalriVio.PageModels.Shared;
using Microsoft.Maui.Graphics;

namespace RalriVio.PageModels.Parent
{
    public class PracticeGameDetailPageModel : BasePageModel
    {
        /// <summary>
        /// Column names parsed from Schedule.Updated_Columns. It stays null when that string is
        /// null or empty, and the color helpers are called only after it is filled.
        /// </summary>
        public string[] updated_Columns_values;
        private string _fullAddress;
        /// <summary>
        /// Default text color, the same value each _TextColor property starts with, so a field not
        /// listed as updated looks like any untouched one; Red marks listed fields.
        /// </summary>
        private Color Black = AppColors.LEFT_MESSAGE_TEXT_COLOR;
        private Color Red = AppColors.RED_COLOR;

        public Color SchoolName_TextColor { get; set; } = AppColors.LEFT_MESSAGE_TEXT_COLOR;
        public Color SportName_TextColor { get; set; } = AppColors.LEFT_MESSAGE_TEXT_COLOR;
        public Color LevelName_TextColor { get; set; } = AppColors.LEFT_MESSAGE_TEXT_COLOR;
        public Color TeamName_TextColor { get; set; } = AppColors.LEFT_MESSAGE_TEXT_COLOR;
        public Color FacilityName_TextColor { get; set; } = AppColors.LEFT_MESSAGE_TEXT_COLOR;
        public Color StartDateTime_TextColor { get; set; } = AppColors.LEFT_MESSAGE_TEXT_COLOR;
        public Color EndDateTime_TextColor { get; set; } = AppColors.LEFT_MESSAGE_TEXT_COLOR;
        public Color EventTitle_TextColor { get; set; } = AppColors.LEFT_MESSAGE_TEXT_COLOR;
        public Color SpecialNotes_TextColor { get; set; } = AppColors.LEFT_MESSAGE_TEXT_COLOR;

        public PracticeGameDetailPageModel(ScheduleCell s) : base(false)
        {
            IsNotRootPage = true;
            PageTitle = AppResources.PracticeDetail;
            ShowTitle = true;
            IsAddVisible = App.showAds;
            Schedule = s;
            // Reads the logo from the first entry of Schedule.Group, so the cell must carry at
            // least one group.
            Logo = Schedule.Group[0].Logo;
            // Also used as the TZ value of the calendar feed link built in SyncCalCommand.
            LocalTimezone = System.TimeZoneInfo.Local.StandardName;
            GameDescription = s.Description;
            // Joins the start date, StartTime, " - " and the end clock time. No separator is added
            // between the date and StartTime, so any spacing must already be in StartTime; the
            // same holds for PracticeEndDateTime.
            GameDateTime = s.startDateTime.ToString("MMM d, yyyy") + s.StartTime + " - " + s.endDateTime.ToString("h:mm tt");
            PracticeEndDateTime = s.endDateTime.ToString("MMM d, yyyy") + s.EndTime;
            // For example, SportName "Soccer", Gender "g" and LevelName "JV" give "Soccer (G) -
            // JV"; Gender must be non-null for ToUpper.
            SportLevel = s.SportName + " (" + s.Gender.ToUpper() + ") - " + s.LevelName;
            SchoolName = s.SchoolName;
            SportName = s.SportName;
            LevelName = s.LevelName;
            TeamName = s.TeamName;
            Facility = s.FacilityName;
            // Offsets are formatted with a two-digit day and hour, and a missing offset yields an
            // empty string.
            StartDate = s.StartDateTimeOffset.HasValue ? s.StartDateTimeOffset.Value.ToString("MMM dd, yyyy hh:mm tt") : string.Empty;
            EndDate = s.EndDateTimeOffset.HasValue ? s.EndDateTimeOffset.Value.ToString("MMM dd, yyyy hh:mm tt") : string.Empty;
            SpecialNotes = s.SpecialNotes;
            _fullAddress = s.FullAddress;
            Address = s.FullAddress;
            FacilityAddressLine1 = s.Address;
            FacilityAddressLine2 = s.City + ", " + s.State + " " + s.Zip;
            DisplayScore = s.DisplayScore;
            // The score section depends on Score being non-null, not on DisplayScore, which is
            // shown as given.
            ShowScore = s.Score != null;
            Summary = s.Summary;
            ShowSummary = s.Summary != null;

            BusDetailVisible = false;
            // Bus times show only for events that are not practices and only when all three times
            // are present; otherwise the three bus properties stay null.
            if (!s.PracticeIsPractice && s.BusDepartureTime != null && s.BusReturnTime != null && s.StudentDismissalTime != null)
            {
                BusDetailVisible = true;
                BusDepartureTime = s.BusDepartureTime;
                BusReturnTime = s.BusReturnTime;
                StudentDismissalTime = s.StudentDismissalTime;

            }

            //Check to see if there any of the fields were updated by the school admin for the game
            if (!String.IsNullOrEmpty(s.Updated_Columns))
            {
                updated_Columns_values = Constants.GetCommaSeparatedValues(s.Updated_Columns);
                SchoolName_TextColor = SetFieldColorRedOrBlack("schoolName");
                SportName_TextColor = SetFieldColorRedOrBlack("sportName");
                LevelName_TextColor = SetFieldColorRedOrBlack("levelName");
                TeamName_TextColor = SetFieldColorRedOrBlack("teamName");
                // The facility can change through either of two columns, so it turns red if either
                // one is listed.
                FacilityName_TextColor = SetFieldColorPrimaryOrSecondaryForTwoValues("OppFieldAway_ID", "Field_ID");
                StartDateTime_TextColor = SetFieldColorRedOrBlack("startDate");
                EndDateTime_TextColor = SetFieldColorRedOrBlack("endDate");
                EventTitle_TextColor = SetFieldColorRedOrBlack("eventTitle");
                SpecialNotes_TextColor = SetFieldColorRedOrBlack("eventNotes");
            }
        }

        /// <summary>
        /// Returns Red when either column name is found in updated_Columns_values through
        /// Constants.ContainsIgnoreCase, otherwise the default color. columnName2 defaults to an
        /// empty string for single-column use, and an exception is logged and null is returned.
        /// </summary>
        private Color SetFieldColorPrimaryOrSecondaryForTwoValues(string columnName, string columnName2 = "")
        {
            try
            {
                if (Constants.ContainsIgnoreCase(updated_Columns_values, columnName) ||
                Constants.ContainsIgnoreCase(updated_Columns_values, columnName2))
                    return Red;
                else
                    return Black;
            }
            catch (Exception e)
            {
                App.GlobalLog(e, NewRelicConstant.ALERT_PRACTICE_DETAIL_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.SET_FIELD_COLOR_PRIMARY_OR_SECONDARY_FOR_TWO_VALUES);
            }
            return null;
        }

        /// <summary>
        /// Single-column form of the check above. For example, with updated columns
        /// "startDate,eventNotes", only StartDateTime_TextColor and SpecialNotes_TextColor become
        /// Red; an exception is logged and null is returned.
        /// </summary>
        private Color SetFieldColorRedOrBlack(string columnName)
        {
            try
            {
                if (Constants.ContainsIgnoreCase(updated_Columns_values, columnName))
                    return Red;
                else
                    return Black;
            }
            catch (Exception e)
            {
                App.GlobalLog(e, NewRelicConstant.ALERT_PRACTICE_DETAIL_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.SET_FIELD_COLOR_RED_OR_BLACK);
            }
            return null;
        }

        public ScheduleCell Schedule { get; set; }

        public string BusDepartureTime { get; set; }

        public string BusReturnTime { get; set; }

        public string StudentDismissalTime { get; set; }

        public bool BusDetailVisible { get; set; }

        public bool ShowScore { get; set; }

        public string DisplayScore { get; set; }

        public string Summary { get; set; }

        public bool ShowSummary { get; set; }

        public string GameDescription { get; set; }

        public string GameDateTime { get; set; }

        public string PracticeEndDateTime { get; set; }

        public string SportLevel { get; set; }

        public string SchoolName { get; set; }

        public string SportName { get; set; }

        public string EndDate { get; set; }

        public string SpecialNotes { get; set; }

        public string LevelName { get; set; }

        public string TeamName { get; set; }

        public string Facility { get; set; }

        public string StartDate { get; set; }

        public string Address { get; set; }

        public string FacilityAddressLine1 { get; set; }

        public string FacilityAddressLine2 { get; set; }

        public string Logo { get; set; }

        private Command _directionCommand;
        public Command DirectionCommand => _directionCommand ?? (_directionCommand = new Command(async () =>
        {
            try
            {
                if (!await IsInternetAvailableAsync())
                    return;
                string url = string.Empty;
                // Spaces in the address become '+' for the daddr query value, and no other
                // encoding is applied. A null address throws here and is logged by the catch.
                string fullAddress = Schedule.FullAddress;
                // iOS opens Apple Maps directions; every other platform opens Google Maps.
                if (App.isIOS)
                    url = "http://maps.apple.com/?daddr=" + fullAddress.Replace(" ", "+");
                else
                    url = "http://maps.google.com/?daddr=" + fullAddress.Replace(" ", "+");

                Launcher.OpenAsync(new Uri(url));
            }
            catch (Exception e)
            {
                App.GlobalLog(e, NewRelicConstant.PRACTICE_GAME_DETAIL_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.DIRECTION_COMMAND);
            }
        }));

        public string LocalTimezone { get; set; }

        private Command _syncCalCommand;
        public Command SyncCalCommand => _syncCalCommand ?? (_syncCalCommand = new Command(async () =>
        {
            try
            {
                if (!await IsInternetAvailableAsync())
                    return;

                // Query values are appended in a fixed order: the district GUID, then the school,
                // sport and team integer IDs, then the local standard time zone name. They are
                // joined with the attribute constants from CoachApiCall.
                var link = "https://app.example/" + CoachApiCall.CoachEndpoints.ScheduleEndPointCoach.SCHEDULES_ICAL_FEED_DOT_ASPX +
                       CoachApiCall.CoachAttribute.QUESTION_MARK + CoachApiCall.CoachAttribute.D + CommonHelper.ConvertToString(Schedule.DistrictGuid) +
                       CoachApiCall.CoachAttribute.AMPERSAND + CoachApiCall.CoachAttribute.S + Schedule.SchoolIDInt.ToString() + CoachApiCall.CoachAttribute.AMPERSAND + CoachApiCall.CoachAttribute.SP +
                       Schedule.SportIDInt.ToString() + CoachApiCall.CoachAttribute.AMPERSAND + CoachApiCall.CoachAttribute.TM + Schedule.TeamIDInt.ToString()
                       + CoachApiCall.CoachAttribute.AMPERSAND + CoachApiCall.CoachAttribute.TZ + LocalTimezone;

                // On iOS the link is subscribed directly through App.Utility; other platforms push
                // an instruction page that receives the link as its only argument.
                if (App.isIOS)
                    App.Utility.SyncAndSubscribeCalendar(link);
                else
                    Push(".Parent.SyncCalendarInstructionPageModel", true, new object[] { link }, null, true, false);

            }
            catch (Exception e)
            {
                App.GlobalLog(e, NewRelicConstant.PRACTICE_GAME_DETAIL_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.SYNC_CAL_COMMAND);
            }
        }));
    }
}
