/*
 * Shows and edits the notification switches for one followed item. The item is either a
 * notification setting, which gets game and score-summary switches, or a favorite schedule, which
 * gets the game switch only. The constructor picks the source from whichever argument alone is
 * non-null and sets isloading so the initial switch values it assigns send nothing. OnAppearing
 * clears that flag. From then on, each switch setter updates its On/OFF label, raises the change
 * notification and calls a handler. The handler reverts the switch when offline and otherwise runs
 * Update_SendGameUpdate, which picks one of two API calls according to
 * ShowScoreSummaryUpdatesSwitchButton.
 */
using System;
using Microsoft.AppCenter.Crashes;
using LorvaRel.Objects;
using RalriVio.Enums;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using RalriVio.Models;
using RalriVio.Models.APIModel;
using RalriVio.PageModels.Shared;
using RalriVio.PublicApiCall;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Media;
using Microsoft.Maui.Storage;
using System.Threading.Tasks;
using CommunityToolkit.Maui.Views;
using System.Text.Json;
using Microsoft.AspNetCore.SignalR.Client;

namespace RalriVio.PageModels.Parent
{
    public class SettingNotificationDetailPageModel : BasePageModel
    {
        /// <summary>
        /// True from the constructor until OnAppearing. While it is true, switch changes only
        /// update the UI.
        /// </summary>
        private bool isloading;
        /// <summary>
        /// Only one of these two fields is set, depending on which constructor argument was passed.
        /// </summary>
        private NotifSetting notificationDetail;
        private FavoriteScheduleCell _favoriteScheduleCell;
        public SettingNotificationDetailPageModel(NotifSetting passedNotificationObj = null, FavoriteScheduleCell favoriteScheduleCell = null) : base(true)
        {
            IsNotRootPage = true;
            PageTitle = AppResources.Settings;
            ShowLogo = true;
            ShowTitle = false;

            // Exactly one argument must be given. If both or neither are passed, the names stay
            // null, both switches stay off and isloading stays false.
            if (passedNotificationObj != null && favoriteScheduleCell == null)
            {
                notificationDetail = passedNotificationObj;
                SchoolName = notificationDetail.SchoolName;
                Address = notificationDetail.SchoolAddress;
                TeamName = notificationDetail.TeamName;
                // Set before the switches are assigned, so the handlers triggered by these setters
                // return early and make no API call.
                isloading = true;
                GamesUpdateSwitchButton = notificationDetail.SendGameUpdate;
                ScoreSummaryUpdatesSwitchButton = notificationDetail.SendGameScoreSummaryUpdate;
                // Besides showing the switch, this flag makes Update_SendGameUpdate use the
                // notification-setting call.
                ShowScoreSummaryUpdatesSwitchButton = true;
            }
            else if (passedNotificationObj == null && favoriteScheduleCell != null)
            {
                _favoriteScheduleCell = favoriteScheduleCell;
                SchoolName = _favoriteScheduleCell.School;
                // For favorites, the address line carries the sport, level and team text instead.
                Address = _favoriteScheduleCell.SportLevelTeam;
                TeamName = string.Empty;
                isloading = true;
                GamesUpdateSwitchButton = _favoriteScheduleCell.SendGameAlert;
                // The score-summary switch stays false and hidden on this path.
                ShowScoreSummaryUpdatesSwitchButton = false;
            }
        }

        public override void OnAppearing(params object[] o)
        {
            base.OnAppearing(o);
            // Runs after base.OnAppearing. From here on, user toggles reach the server.
            isloading = false;
        }

        public string SchoolName { get; set; }
        public string Address { get; set; }
        public string TeamName { get; set; }
        public bool ShowScoreSummaryUpdatesSwitchButton { get; set; }

        /// <summary>
        /// Starts as OFF. Because the switch setter only acts on a real change, an initial false
        /// value leaves this label unchanged.
        /// </summary>
        private string _gamesUpdateSwitchLabel = AppResources.OFF;

        public string GamesUpdateSwitchLabel
        {
            get { return _gamesUpdateSwitchLabel; }
            set
            {
                _gamesUpdateSwitchLabel = value;
                onPropChange(nameof(GamesUpdateSwitchLabel));
            }
        }

        private string _scoreSummaryUpdatesSwitchLabel = AppResources.OFF;

        public string ScoreSummaryUpdatesSwitchLabel
        {
            get { return _scoreSummaryUpdatesSwitchLabel; }
            set
            {
                _scoreSummaryUpdatesSwitchLabel = value;
                onPropChange(nameof(ScoreSummaryUpdatesSwitchLabel));
            }
        }

        private bool _gamesUpdateSwitchButton;

        public bool GamesUpdateSwitchButton
        {
            get { return _gamesUpdateSwitchButton; }
            set
            {
                // Assigning the current value does nothing, so no label update and no handler
                // call. For example, a SendGameUpdate of false at construction leaves the label
                // OFF.
                if (_gamesUpdateSwitchButton != value)
                {
                    _gamesUpdateSwitchButton = value;
                    GamesUpdateSwitchLabel = value ? AppResources.On : AppResources.OFF;
                    onPropChange(nameof(GamesUpdateSwitchButton));
                    // The handler is async void and not awaited, so the setter returns before any
                    // network work.
                    HandleGamesUpdateSwitchChangeAsync(value); // Call custom handler
                }
            }
        }

        /// <summary>
        /// Sends a user change to the server, or rolls the switch back when offline.
        /// </summary>
        private async void HandleGamesUpdateSwitchChangeAsync(bool newValue)
        {
            // Changes made while the page is being filled only update the UI.
            if (isloading)
            {
                return;
            }

            // Check internet availability
            if (!await IsInternetAvailableAsync())
            {
                // Writes the backing field directly, bypassing the setter so the handler is not
                // called again, then raises the notification so the switch flips back in the view.
                _gamesUpdateSwitchButton = !newValue;
                GamesUpdateSwitchLabel = _gamesUpdateSwitchButton ? AppResources.On : AppResources.OFF;
                onPropChange(nameof(GamesUpdateSwitchButton));
                HideLoading();
                return;
            }

            // Not awaited. Update_SendGameUpdate catches and logs its own exceptions.
            Update_SendGameUpdate();
        }

        /// <summary>
        /// Checks connectivity again, shows the indicator and sends the current switch states
        /// through the call that matches the page's source.
        /// </summary>
        private async Task Update_SendGameUpdate()
        {
            if (!await IsInternetAvailableAsync())
            {
                HideLoading();
                return;
            }

            ShowLoading();

            try
            {
                if (ShowScoreSummaryUpdatesSwitchButton)
                {
                    // The notification-setting path sends both switch states as strings, together
                    // with the current user's guid, the item id and the team id.
                    await AccountApiCallPublic.Get().GetNotificationsAttachmentsByNotificationId(
                        CommonHelper.ConvertToString(App.CurrentUser.UserGuid),
                        notificationDetail.StudentMainItemID,
                        notificationDetail.TeamID,
                        CommonHelper.ConvertToString(GamesUpdateSwitchButton),
                        CommonHelper.ConvertToString(ScoreSummaryUpdatesSwitchButton)
                    );
                }
                else
                {
                    // The favorite path sends only the game switch state, keyed by the favorite
                    // schedule id.
                    await EventApiCallPublic.Get().UpdateFavoriteSchedulePreference(_favoriteScheduleCell.FavoriteScheduleId, CommonHelper.ConvertToString(GamesUpdateSwitchButton));
                }

                // Reached only when the update call returns without an exception.
                App.Settings.SetAppRatePopupShow(true);

                HideLoading();
            }
            catch (Exception ex)
            {
                // Failures are only logged. The switch keeps its new value and no alert is shown.
                HideLoading();
                App.GlobalLog(ex, NewRelicConstant.SETTING_NOTIFICATION_DETAIL_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.UPDATE_SEND_GAME_UPDATE);
            }
        }

        private bool _scoreSummaryUpdatesSwitchButton;

        public bool ScoreSummaryUpdatesSwitchButton
        {
            get { return _scoreSummaryUpdatesSwitchButton; }
            set
            {
                if (_scoreSummaryUpdatesSwitchButton != value)
                {
                    _scoreSummaryUpdatesSwitchButton = value;
                    ScoreSummaryUpdatesSwitchLabel = value ? AppResources.On : AppResources.OFF;
                    onPropChange(nameof(ScoreSummaryUpdatesSwitchButton));
                    // Leads to the same update as the game switch, so each change sends the
                    // current values of both switches.
                    HandleScoreSummarySwitchChangeAsync(value); // Call custom handler
                }
            }
        }

        private async void HandleScoreSummarySwitchChangeAsync(bool newValue)
        {
            // Changes made while the page is being filled only update the UI.
            if (isloading)
            {
                return;
            }

            // Check internet availability
            if (!await IsInternetAvailableAsync())
            {
                // Same rollback as the game switch: the backing field is written directly so the
                // handler is not called again.
                _scoreSummaryUpdatesSwitchButton = !newValue;
                ScoreSummaryUpdatesSwitchLabel = _scoreSummaryUpdatesSwitchButton ? AppResources.On : AppResources.OFF;
                onPropChange(nameof(ScoreSummaryUpdatesSwitchButton));
                HideLoading();
                return;
            }

            // Not awaited. Any exception is handled inside Update_SendGameUpdate.
            Update_SendGameUpdate();
        }
    }
}
