/*
 * Lets a coach pick a message type (direct, group or announcement) for recipients chosen earlier,
 * then opens the compose page. The constructor stores the recipient list and the school, sport,
 * team, level and filter values as given. Picking a type in the bound picker runs the
 * SelectedMessageType setter, which enables and recolors the Next button and swaps the picker
 * icon. NextCommand turns the choice into a numeric code, adds a role suffix to each recipient's
 * display name and hands everything to the compose page. ResetSelectionCommand preselects direct
 * for a single recipient and group for several.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using RalriVio.PageModels.Shared;
using RalriVio.Models;
using Microsoft.Maui.Controls;
using RalriVio.Enums;
using RalriVio.Pages.Coach;
using RalriVio.LanguageResource;
using RalriVio.Models.APIModel;
using RalriVio.Helpers;
using Newtonsoft.Json;
using RestSharp;
using System.Timers;
using Microsoft.Maui.Controls.Shapes;
using Mopups.Interfaces;
using System.Text.RegularExpressions;

namespace RalriVio.PageModels.Coach
{
    public class ComposeMessageSelectMessageTypePageModel : BasePageModel
    {
        /// <summary>
        /// Recipients from the earlier search. The field stays null when the constructor gets null
        /// or an empty list; otherwise the same list is passed on to the compose page.
        /// </summary>
        List<ComposeMessageUserModel> searcResultModels;
        /// <summary>
        /// These four are stored as given and only read when they are forwarded in
        /// ExecuteNextCommand.
        /// </summary>
        String SchoolIDs;
        int? SportID = null;
        int? TeamID = null;
        int? LevelID = null;

        /// <summary>
        /// The two colors that the IsButtonEnabled setter switches NextButtonBackgroundColor
        /// between.
        /// </summary>
        Color DisableButtonColor = AppColors.DISABLE_GRAY_COLOR;
        Color EnableButtonColor = AppColors.SAVE_BUTTON_GREEN_COLOR;
        Color _NextButtonBackgroundColor;

        bool _isButtonEnabled;
        private bool _isGroupMessageVisible;
        private string _pickerImageSource;
        private ObservableCollection<String> _messageTypeList;
        private string _selectedMessageType;
        private string selectedYear = string.Empty;
        private string eligibility = string.Empty;
        private string positionID = string.Empty;
        private string selectedTab = string.Empty;

        /// <summary>
        /// Every parameter is optional. School, sport, team and level stay null when not supplied,
        /// while the four filter strings default to empty.
        /// </summary>
        public ComposeMessageSelectMessageTypePageModel(List<ComposeMessageUserModel> searcResultModel = null, string schoolID = null, int? sportID = null, int? teamID = null, int? levelID = null,
            string selectedYear = "", string eligibility = "", string positionID = "", string selectedTab = "") : base(true)
        {
            IsNotRootPage = true;
            ShowLogo = true;
            ShowTitle = false;
            MessageTypeList = new ObservableCollection<string>
            {
                AppResources.DirectMessage,
                AppResources.GroupMessage,
                AppResources.Announcement
            };

            if (!string.IsNullOrEmpty(schoolID))
            {
                SchoolIDs = schoolID;
            }
            if (sportID.HasValue)
            {
                SportID = sportID;
            }
            if (teamID.HasValue)
            {
                TeamID = teamID;
            }
            if (levelID.HasValue)
            {
                LevelID = levelID;
            }
            this.selectedYear = selectedYear;
            this.eligibility = eligibility;
            this.positionID = positionID;
            this.selectedTab = selectedTab;

            // The button starts gray. This matches _isButtonEnabled starting false, and setting
            // the backing field directly raises no change notification during construction.
            _NextButtonBackgroundColor = DisableButtonColor;
            // The group-message option is shown and the list is kept only when the list has at
            // least one entry.
            if (searcResultModel != null && searcResultModel.Count != 0)
            {
                IsGroupMessageVisible = true; 
                searcResultModels = searcResultModel;
            }
        }


        public Color NextButtonBackgroundColor
        {
            get => _NextButtonBackgroundColor;
            set
            {
                _NextButtonBackgroundColor = value;
                onPropChange(nameof(NextButtonBackgroundColor));
            }
        }

        /// <summary>
        /// The setter updates the background color before notifying, so bindings on either property
        /// see values that agree.
        /// </summary>
        public bool IsButtonEnabled
        {
            get => _isButtonEnabled;
            set
            {
                _isButtonEnabled = value;

                if (_isButtonEnabled)
                {
                    NextButtonBackgroundColor = EnableButtonColor;
                }
                else
                {
                    NextButtonBackgroundColor = DisableButtonColor;
                }
                onPropChange(nameof(IsButtonEnabled));
            }
        }

        public bool IsGroupMessageVisible
        {
            get => _isGroupMessageVisible;
            set { _isGroupMessageVisible = value; onPropChange(nameof(IsGroupMessageVisible)); }
        }

        public string PickerImageSource
        {
            get => _pickerImageSource;
            set { _pickerImageSource = value; onPropChange(nameof(PickerImageSource)); }
        }

        public ObservableCollection<string> MessageTypeList
        {
            get => _messageTypeList;
            set { _messageTypeList = value; onPropChange(nameof(MessageTypeList)); }
        }

        public string SelectedMessageType
        {
            get => _selectedMessageType;
            set
            {
                _selectedMessageType = value;

                // The icon follows the position in MessageTypeList: index 0 is direct, 1 is group
                // and 2 is announcement. Every branch sets IsButtonEnabled to true, including the
                // fallback for null or unmatched values, which uses the group icon.
                if (!string.IsNullOrEmpty(SelectedMessageType) &&
                    SelectedMessageType == MessageTypeList[0])
                {
                    IsButtonEnabled = true;
                    PickerImageSource = "direct_message.png";
                }
                else if (!string.IsNullOrEmpty(SelectedMessageType) &&
                         SelectedMessageType == MessageTypeList[1])
                {
                    IsButtonEnabled = true;
                    PickerImageSource = "group_message.png";
                }
                else if (!string.IsNullOrEmpty(SelectedMessageType) && SelectedMessageType == MessageTypeList[2])
                {
                    IsButtonEnabled = true;
                    PickerImageSource = "announcement.png";
                }
                else
                {
                    IsButtonEnabled = true;
                    PickerImageSource = "group_message.png";
                }
                onPropChange(nameof(SelectedMessageType));
            }
        }

        Command _NextCommand;
        public Command NextCommand
        {
            // The command is created on first read and cached. Its lambda starts
            // ExecuteNextCommand without awaiting it, so errors are handled by that method's own
            // catch.
            get => _NextCommand ?? (_NextCommand = new Command(() => { ExecuteNextCommand(); }));
        }

        async Task ExecuteNextCommand()
        {
            try
            {
                // With no connection the method returns before any display name is changed or any
                // page is pushed.
                if (!await IsInternetAvailableAsync())
                {
                    return;
                }

                // This blocks Next until a type has been assigned, because only the
                // SelectedMessageType setter turns the button on.
                if (!IsButtonEnabled)
                {
                    return;
                }
                // This matches the MessageTypeList entries. A value that
                // matches no entry keeps 0, the same code as a direct message.
                int _selectedMessageType = 0;
                if (SelectedMessageType == MessageTypeList[0])
                {
                    _selectedMessageType = 0;
                }
                else if (SelectedMessageType == MessageTypeList[1])
                {
                    _selectedMessageType = 1;
                }
                else if (SelectedMessageType == MessageTypeList[2])
                {
                    _selectedMessageType = 2;
                }

                // Each display name is rebuilt from Name, so pressing Next twice does not stack
                // suffixes. For example, a parent named Sam becomes "Sam(" + the Parent resource
                // text + ")". Items matching no branch keep their current ShowName. A null list
                // throws here; the catch logs it and nothing is pushed.
                foreach (var sm in searcResultModels)
                {
                    if (sm.TabbedType == RalriVio.Enums.ResultType.Parent)
                    {
                        sm.ShowName = sm.Name + "(" + AppResources.Parent + ")";
                    }
                    else if (sm.TabbedType == RalriVio.Enums.ResultType.Student)
                    {
                        sm.ShowName = sm.Name + "(" + AppResources.Player + ")";
                    }
                    else if (sm.ResultType == RalriVio.Enums.ResultType.Staff)
                    {
                        sm.ShowName = sm.Name + "(" + AppResources.Staff + ")";
                    }
                }

                // The ten values are handed on in this fixed order, with the numeric type code
                // sixth and the four filter strings last.
                var detailPage = App.ViewFactory.CreatePageWithGrid(RalriVio.Enums.AppMode.Coach, ".Coach.NewComposeMessagePageModel", ".Coach.NewComposeMessagePage", true,
                    new object[] { searcResultModels, SchoolIDs, SportID, TeamID, LevelID, _selectedMessageType, selectedYear, eligibility, positionID, selectedTab }, null, null, true, false);
                await Push(detailPage);

            }
            catch (Exception ex) { App.GlobalLog(ex, "ComposeMessageSelectMessageTypePageModel.ExecuteNextCommand"); }
        }

        Command _ResetSelectionCommand;
        public Command ResetSelectionCommand
        {
            get => _ResetSelectionCommand ??
                (_ResetSelectionCommand = new Command(() => { ExecuteResetSelectionCommand(); }));
        }

        /// <summary>
        /// Preselects a type from the recipient count. One recipient gives MessageTypeList[0]
        /// (direct), and two or more give MessageTypeList[1] (group). Assigning through the
        /// property also enables the button and sets the icon.
        /// </summary>
        async Task ExecuteResetSelectionCommand()
        {
            // With no recipient list, or an empty one, the current selection is left unchanged.
            if (searcResultModels != null && searcResultModels.Count != 0)
            {
                if (searcResultModels.Count == 1)
                {
                    SelectedMessageType = MessageTypeList[0];
                }
                else
                {
                    SelectedMessageType = MessageTypeList[1];
                }
            }
        }
    }
}
