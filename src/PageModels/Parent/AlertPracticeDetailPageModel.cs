/*
 * Backs the practice detail screen for an alert. The constructor stores the practice, the message
 * and the sent flag, then reads the practice's comma-separated updated_Columns and gives each
 * displayed field either red or the normal message text color, so changed fields stand out. The
 * color properties are plain auto-properties set in the constructor before any binding, so they
 * raise no change notification. AddressLinkCommand opens the venue address in a maps site chosen
 * by platform.
 */
using AppResources = RalriVio.LanguageResource.AppResources;
using Color = Microsoft.Maui.Graphics.Color;
using RalriVio.Helpers;
using RalriVio.Models;
using RalriVio.Models.APIModel;
using RalriVio.PublicApiCall;
using System;
using RalriVio.PageModels.Shared;
using LorvaRel.Objects;

namespace RalriVio.PageModels.Parent
{
    public class AlertPracticeDetailPageModel : BasePageModel
    {
        public UserMessage SelectedMessage;
        public bool IsSentClicked;
        /// <summary>
        /// Holds the parsed updated_Columns entries. It stays null when updated_Columns is null or
        /// empty, and only the two color helpers read it, during construction.
        /// </summary>
        public string[] updated_Columns_values;
        /// <summary>
        /// Red and Black are the two colors the helpers choose between; Black is the same color
        /// every field property starts with.
        /// </summary>
        private Color Black = AppColors.LEFT_MESSAGE_TEXT_COLOR;
        private Color Red = AppColors.RED_COLOR;
        private bool _showVersionTwoHeader;
        private Command _addressLinkCommand;

        public Color SchoolName_TextColor { get; set; } = AppColors.LEFT_MESSAGE_TEXT_COLOR;
        public Color SportName_TextColor { get; set; } = AppColors.LEFT_MESSAGE_TEXT_COLOR;
        public Color LevelName_TextColor { get; set; } = AppColors.LEFT_MESSAGE_TEXT_COLOR;
        public Color TeamName_TextColor { get; set; } = AppColors.LEFT_MESSAGE_TEXT_COLOR;
        public Color FacilityName_TextColor { get; set; } = AppColors.LEFT_MESSAGE_TEXT_COLOR;
        public Color StartDateTime_TextColor { get; set; } = AppColors.LEFT_MESSAGE_TEXT_COLOR;
        public Color EndDateTime_TextColor { get; set; } = AppColors.LEFT_MESSAGE_TEXT_COLOR;
        public Color EventTitle_TextColor { get; set; } = AppColors.LEFT_MESSAGE_TEXT_COLOR;
        public Color SpecialNotes_TextColor { get; set; } = AppColors.LEFT_MESSAGE_TEXT_COLOR;

        /// <summary>
        /// practiceinfo must not be null, because its updated_Columns is read directly. userMessage
        /// may be null, in which case SelectedMessage keeps its default.
        /// </summary>
        public AlertPracticeDetailPageModel(AlertPracticeDetail practiceinfo, UserMessage userMessage, bool isSendClicked) : base(false)
        {
            IsNotRootPage = true;
            PageTitle = AppResources.PracticeDetail;
            Practice = practiceinfo;
            IsSentClicked = isSendClicked;
            if (userMessage != null) { SelectedMessage = userMessage; }
            var showNewUi = App.Settings.GetShowNewUI();
            ShowVersionTwoHeader = showNewUi;
            // When no columns are listed as updated, the helpers are not called and every field
            // keeps the default text color.
            if (!string.IsNullOrEmpty(practiceinfo.updated_Columns))
            {
                updated_Columns_values = Constants.GetCommaSeparatedValues(practiceinfo.updated_Columns);
                SchoolName_TextColor = SetFieldColorRedOrBlack("schoolName");
                SportName_TextColor = SetFieldColorRedOrBlack("sportName");
                LevelName_TextColor = SetFieldColorRedOrBlack("levelName");
                TeamName_TextColor = SetFieldColorRedOrBlack("teamName");
                // The facility counts as changed if either the away field ID column or the field
                // ID column is listed. For example, an updated_Columns naming only Field_ID still
                // turns the facility red.
                FacilityName_TextColor = SetFieldColorPrimaryOrSecondaryForTwoValues("OppFieldAway_ID", "Field_ID");
                StartDateTime_TextColor = SetFieldColorRedOrBlack("startDate");
                EndDateTime_TextColor = SetFieldColorRedOrBlack("endDate");
                EventTitle_TextColor = SetFieldColorRedOrBlack("eventTitle");
                SpecialNotes_TextColor = SetFieldColorRedOrBlack("eventNotes");
            }
        }

        /// <summary>
        /// Returns Red when Constants.ContainsIgnoreCase finds either column name in
        /// updated_Columns_values, otherwise Black.
        /// </summary>
        private Color SetFieldColorPrimaryOrSecondaryForTwoValues(string columnName, string columnName2 = "")
        {
            try
            {
                if (Constants.ContainsIgnoreCase(updated_Columns_values, columnName) || Constants.ContainsIgnoreCase(updated_Columns_values, columnName2))
                    return Red;
                else
                    return Black;
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.ALERT_PRACTICE_DETAIL_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.SET_FIELD_COLOR_PRIMARY_OR_SECONDARY_FOR_TWO_VALUES);
            }
            // Reached only after an exception has been logged; the caller's color property then
            // holds null instead of a color.
            return null;
        }

        private Color SetFieldColorRedOrBlack(string columnName)
        {
            try
            {
                if (Constants.ContainsIgnoreCase(updated_Columns_values, columnName))
                    return Red;
                else
                    return Black;
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.ALERT_PRACTICE_DETAIL_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.SET_FIELD_COLOR_RED_OR_BLACK);
            }
            // This is the same fallback as the two-column helper: a logged exception leaves the
            // field's color null.
            return null;
        }

        public bool ShowVersionTwoHeader
        {
            get => _showVersionTwoHeader;
            set
            {
                _showVersionTwoHeader = value;
                // Raising the change notification lets a bound view switch header layouts if the
                // flag changes after construction.
                onPropChange(nameof(ShowVersionTwoHeader));
            }
        }

        public AlertPracticeDetail Practice { get; set; }

        /// <summary>
        /// The command is created on first access and then cached, so every binding shares one
        /// instance.
        /// </summary>
        public Command AddressLinkCommand => _addressLinkCommand ?? (_addressLinkCommand = new Command(async () =>
           {
               try
               {
                   // Without a connection, the command returns before building any URL.
                   if (!await IsInternetAvailableAsync())
                       return;
                   string adr = string.Empty;
                   string address = Practice.VenueAddress;
                   if(App.isIOS)
                   {
                       // Spaces become plus signs in the daddr query, so "12 Main St" gives
                       // daddr=12+Main+St. All other characters are passed through unchanged.
                       adr = "http://maps.apple.com/?daddr=" + address.Replace(" ", "+");
                   }
                   else
                   {
                       adr = "http://maps.google.com/?daddr=" + address.Replace(" ", "+");
                   }
                   // Any failure here, or while building the address or the Uri, is caught below
                   // and logged under the address-link key.
                   await Launcher.Default.OpenAsync(new Uri(adr));
               }
               catch (Exception ex)
               {
                   App.GlobalLog(ex, NewRelicConstant.ALERT_PRACTICE_DETAIL_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.ADDRESS_LINK_COMMAND);
               }
           }));
    }
}
