/*
 * Backs the settings screen, choosing in the constructor between a parent layout (home sort
 * preference and notification settings) and a fan layout (favorite schedules) from the current
 * user's type. The constructor starts the first data load, and the _first flag makes the first
 * OnAppearing skip loading, so later appearances reload only the notification list or the favorite
 * schedules. Tapping a notification or a favorite schedule pushes the same detail page model with
 * a two-slot array: the notification goes in the first slot or the schedule in the second, and the
 * other slot is null. Commands handle the language list, account deletion and email updates, and
 * list loads raise AddOrRemoveHeight after new data is bound.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using RalriVio.Enums;
using RalriVio.Helpers;
using NewRelic.MAUI.Plugin;
using RalriVio.LanguageResource;
using Microsoft.AppCenter.Crashes;
using RalriVio.Models;
using RalriVio.Models.APIModel;
using RalriVio.PageModels.Coach;
using RalriVio.PageModels.Shared;
using RalriVio.PublicApiCall;

namespace RalriVio.PageModels.Parent
{
    /// <summary>
    /// Calls such as ShowLoading, Push, AlertAsync, IsInternetAvailableAsync and onPropChange are
    /// not declared here, so they come from BasePageModel, whose constructor receives true.
    /// </summary>
    public class SettingPageModel : BasePageModel
    {
        /// <summary>
        /// Height of one language row; ArrowClickedCmd multiplies it by the number of languages.
        /// </summary>
        private const int RowHeight = 30;
        /// <summary>
        /// The parent branch builds the sort options and starts the notification fetch, and the fan
        /// branch starts the favorite-schedule fetch. The async loads are not awaited, so the
        /// constructor returns before data arrives and each load sets its bound properties when it
        /// finishes.
        /// </summary>
        public SettingPageModel():base(true)
        {
                IsNotRootPage = false;
                PageTitle = AppResources.Settings;
                ShowTitle = false;
                ShowLogo = true;
                // Starting height before the notification list loads; GetNotificationList replaces
                // it only when the API returns a non-null list.
                NotificationListHeight = 60;
                // Tells the first OnAppearing that the constructor has already loaded data, so it
                // returns without loading a second time.
                _first = true;
                // Every user type other than Fan, coaches included, gets the parent layout.
                ShowFanSetting = App.CurrentUser.UserType == LorvaRelUserType.Fan;
                ShowParentSetting = !ShowFanSetting;
                if(ShowParentSetting)
                {
                    GetOrderList();
                    GetNotificationList();
                }else
                {
                    GetFavoriteSchedules();
                }
                LanguageLVHeight = 0;
                // Both entries start unselected; below, at most one is marked, matched on its
                // locale string.
                Languages = new(new[]
                {
                    new LanguageModel()
                    {
                        LanguageIcon = "flag_usa.png", Language = AppResources.English, IsSelected = false, Locale = "en-US"
                    },                  
                    new LanguageModel()
                    {
                        LanguageIcon = "flag_spain.png", Language = AppResources.Spanish, IsSelected = false,Locale = "es-ES"
                    },                   
                });
                // If the stored locale matches neither entry, no entry is selected,
                // SelectedLanguage keeps its CLICK_TO_SELECT default and the icon stays null.
                var currentLanguage = App.Settings.GetAppLocale();
                var ss = Languages
                    .FirstOrDefault(o => CommonHelper.AreStringsEqual(o.Locale, currentLanguage));
                if( ss != null)
                {
                    // The entry was just created with false, so this toggle sets it to true.
                    ss.IsSelected = !ss.IsSelected; 
                    SelectedLanguage = ss.Language;
                    SelectedLanguageIcon = ss.LanguageIcon;
                }
        }
        private string _selectedlanguage = Constants.CLICK_TO_SELECT;
        public string SelectedLanguage
        {
            get => _selectedlanguage;
            set
            {
                _selectedlanguage = value;
                onPropChange("SelectedLanguage");
            }
        }


        private Command _lVTapCommand;
        public Command LVTapCommand
        {
            get
            {
                // Tapping a language does not change the locale: it runs ArrowClickedCmd to fold
                // the list and then awaits the ChangeLanguageFromSettings alert. Parameters that
                // are not a LanguageModel are ignored.
                return _lVTapCommand ?? (_lVTapCommand = new Command(async (e) =>
                {
                    if (e is LanguageModel)
                    {
                        ArrowClickedCmd.Execute(null);
                        await SimpleAlert(AppResources.ChangeLanguageFromSettings);
                    }
                }));
            }
        }

        private Command _arrowClickedCmd;
        public Command ArrowClickedCmd
        {
            get
            {
                // Flips the arrow between 0 and 180 and sets the list height and visibility. With
                // two languages, the first tap sets the rotation to 180 and computes 2 * 30 = 60,
                // then sets the height to 0 with LanguageLVIsNotVisible true. The next tap sets
                // the rotation back to 0 and computes 0, then sets the height to 30 with
                // LanguageLVIsNotVisible false.
                return _arrowClickedCmd ?? (_arrowClickedCmd = new Command(async(e) =>
                {
                    var ls = RowHeight;
                    LanguageArrowRotation = LanguageArrowRotation == 0 ? 180 : 0;
                    LanguageLVHeight = LanguageArrowRotation == 180 ? Languages.Count * ls : 0;
                    if (LanguageLVHeight > 0)
                    {
                        LanguageLVHeight = 0;
                        LanguageLVIsNotVisible = true;
                    }
                    else
                    {
                        LanguageLVHeight = 30;
                        LanguageLVIsNotVisible = false;
                    }

                }));
            }
        }

        /// <summary>
        /// Bound list height; the constructor sets it to 0 and ArrowClickedCmd only ever leaves it
        /// at 0 or 30.
        /// </summary>
        private double _languageLVHeight;

        public double LanguageLVHeight
        {
            get => _languageLVHeight;
            set
            {
                this._languageLVHeight = value;
                onPropChange("LanguageLVHeight");
            }
        }

        private double _languageArrowRotation;

        public double LanguageArrowRotation
        {
            get => _languageArrowRotation;
            set
            {
                this._languageArrowRotation = value;
                onPropChange("LanguageArrowRotation");
            }
        }
        private bool _languageLVIsNotVisible;

        public bool LanguageLVIsNotVisible
        {
            get => _languageLVIsNotVisible;
            set
            {
                this._languageLVIsNotVisible = value;
                onPropChange("LanguageLVIsNotVisible");
            }
        }
        private string _selectedlanguageIcon;

        public string SelectedLanguageIcon
        {
            get => _selectedlanguageIcon;
            set
            {
                this._selectedlanguageIcon = value;
                onPropChange("SelectedLanguageIcon");
            }
        }
        private ObservableCollection<LanguageModel> _languages;
        public ObservableCollection<LanguageModel> Languages
        {
            get => _languages;
            set
            {
                _languages = value;
                onPropChange("Languages");
            }
        }

        private async Task SetData()
        {
        }

        private bool _first = false;
        /// <summary>
        /// ShowRatePopup runs on every appearance, including the first, before the first-appearance
        /// check. Later appearances reload only the list for the current layout, and the sort
        /// options built by GetOrderList are never rebuilt.
        /// </summary>
        public override void OnAppearing(params object[] o)
        {
            base.OnAppearing(o);
            ShowRatePopup();
            if (_first == true)
            {
                _first = false;
                return;
            }
            // Not awaited, so OnAppearing returns while the fetch is still running.
            if (ShowParentSetting) GetNotificationList(); else GetFavoriteSchedules();
        }

        private Command _selectedNotification;

        public Command SelectedNotification
        {
            get
            {
                // The parameter is cast directly, so it must be a NotifSetting or null; any other
                // type throws InvalidCastException when the command runs.
                return _selectedNotification ?? (_selectedNotification = new Command(e => GetSelectedNotificationItem((NotifSetting)e)));
            }
        }
        /// <summary>
        /// After the connectivity check, puts the notification in slot 0 and null in slot 1.
        /// FavoriteScheduleSelectedCommand sends the reverse layout to the same page model.
        /// </summary>
        private async void GetSelectedNotificationItem(NotifSetting passedNotificationObj)
        {
            if (!await IsInternetAvailableAsync())
            {
                // With no connection, hides any loading indicator and stays on the settings page,
                // the same early exit the other commands use.
                HideLoading();
                return;
            }
            Push(".Parent.SettingNotificationDetailPageModel", true, new object[] { passedNotificationObj, null }, null, true, true);
        }

        private Command _deleteAccountCmd;

        public Command DeleteAccountCmd
        {
            get
            {
                // Both branches open the page model from the Coach namespace; they differ only in
                // the AppMode and the last boolean passed to CreatePageWithGrid. Push is not
                // awaited here, while UpdateEmailCommand awaits it.
                return _deleteAccountCmd ?? (_deleteAccountCmd = new Command(async () =>
                {
                    try
                    {
                        if (!await IsInternetAvailableAsync())
                        {
                            HideLoading();
                            return;
                        }
                        if (App.CurrentAppMode == AppMode.Coach)
                        {
                            var page = App.ViewFactory.CreatePageWithGrid(AppMode.Coach,
                                 ".Coach.DeleteAccountPageModel",
                                 ".Coach.DeleteAccountPage", true, null, null, null, false, true);
                            Push(page);
                        }
                        else
                        {
                            var page1 = App.ViewFactory.CreatePageWithGrid(AppMode.Parent,
                                ".Coach.DeleteAccountPageModel",
                                 ".Coach.DeleteAccountPage", true, null, null, null, false, false);
                            Push(page1);
                        }
                        
                    }
                    catch (Exception ex)
                    {
                        // Any failure is logged under the setting page model key plus
                        // DELETE_ACCOUNT_CMD, and the user stays on the settings page.
                        App.GlobalLog(ex, NewRelicConstant.SETTING_PAGEMODEL_PARENT + NewRelicConstant.DOT + NewRelicConstant.DELETE_ACCOUNT_CMD);
                    }
                    
                }));
            }
        }

        private Command _updateEmailCommand;

        public Command UpdateEmailCommand
        {
            get
            {
                return _updateEmailCommand ?? (_updateEmailCommand = new Command(async () =>
                {
                    if (!await IsInternetAvailableAsync())
                    {
                        HideLoading();
                        return;
                    }
                    // The stored login type is an integer, so each LoginType value is converted
                    // before comparing. Only Traditional logins reach the update-email page.
                    var tt = CommonHelper.ConvertEnumToInt(LoginType.Traditional);
                    var fb = CommonHelper.ConvertEnumToInt(LoginType.Facebook);
                    var gg = CommonHelper.ConvertEnumToInt(LoginType.Google);
                    var ap = CommonHelper.ConvertEnumToInt(LoginType.Apple);
                    var currenType = App.Settings.GetLoginType();
                    if (currenType == tt)
                    {
                        if (App.CurrentAppMode == AppMode.Coach)
                        {
                            var page = App.ViewFactory.CreatePageWithGrid(AppMode.Coach,
                                ".Parent.UpdateEmailPageModel",
                                 ".Parent.UpdateEmailPage", true, null, null, null, false, true);
                            await Push(page);
                        }
                        else
                        {
                            var page = App.ViewFactory.CreatePageWithGrid(AppMode.Parent,
                                ".Parent.UpdateEmailPageModel",
                                 ".Parent.UpdateEmailPage", true, null, null, null, false, false);
                            await Push(page);
                        }
                    }
                    else if (currenType == fb)
                    {
                        // Social logins get an alert built by joining three resources around the
                        // provider name, and the alert is not awaited. A stored value that matches
                        // none of the four types does nothing.
                        AlertAsync(AppResources.YouPreviouslyUsed + AppResources.Facebook + AppResources.ToLogInToLorvaRelAndCannotUpdateYourEmailAddressHere);
                    }else if (currenType == gg)
                    {
                        AlertAsync(AppResources.YouPreviouslyUsed + AppResources.Google + AppResources.ToLogInToLorvaRelAndCannotUpdateYourEmailAddressHere);
                    }else if (currenType == ap)
                    {
                        AlertAsync(AppResources.YouPreviouslyUsed + AppResources.Apple + AppResources.ToLogInToLorvaRelAndCannotUpdateYourEmailAddressHere);
                    }
                }));
            }
        }

        /// <summary>
        /// Raised with true after a notification or favorite-schedule list is bound; this class
        /// never raises it with false.
        /// </summary>
        public delegate void EventAction(bool AddHeight);
        public event EventAction AddOrRemoveHeight;
        private ObservableCollection<NotifSetting> _notificationItemSource;
        public ObservableCollection<NotifSetting> NotificationItemSource
        {
            get => _notificationItemSource;
            set
            {
                _notificationItemSource = value;
                onPropChange("NotificationItemSource");
            }
        }
        /// <summary>
        /// Shows the loading indicator, checks the connection, fetches, then sizes the list at 60
        /// per row capped at 300: 3 items give 180, and 5 or more give 300. A null result leaves
        /// the list and height unchanged. Callers do not await it, so errors are caught here and
        /// sent both to App Center and to the global log.
        /// </summary>
        private async Task GetNotificationList()
        {
            ObservableCollection<NotifSetting> notifSettings = new();
            try
            {
                ShowLoading();
                if (!await IsInternetAvailableAsync())
                {
                    HideLoading();
                    // This return also skips the ShowUpdateEmail assignment after the catch, so
                    // with no connection it keeps its previous value, which is false on the first
                    // load.
                    return;
                }
                notifSettings = await AccountApiCallPublic.Get().GetNotificationList();
                HideLoading();
                if (notifSettings != null)
                {
                    if (notifSettings.Count >= 5)
                    {
                        NotificationListHeight = 300;
                    }
                    else
                    {
                        NotificationListHeight = notifSettings.Count * 60;
                    }
                    // Wrapping the result in a new collection replaces the bound list with a
                    // single property change.
                    NotificationItemSource = new ObservableCollection<NotifSetting>(notifSettings);
                    AddOrRemoveHeight?.Invoke(true);
                }

            }catch(Exception ex)
            {
                Crashes.TrackError(ex);
                App.GlobalLog(ex, NewRelicConstant.SETTING_PAGEMODEL_PARENT + NewRelicConstant.DOT + NewRelicConstant.GET_NOTIFICATION_LIST);
            }
            // Runs after success and after a caught exception. Any non-fan user reaches this line,
            // but only Parent users get the update-email option.
            ShowUpdateEmail = App.CurrentUser.UserType == LorvaRelUserType.Parent;
        }

        private double _notificationListHeight;

        public double NotificationListHeight
        {
            get => _notificationListHeight;
            set
            {
                this._notificationListHeight = value;
                onPropChange("NotificationListHeight");
            }
        }


        private ObservableCollection<HomePreferences> _sortOrderList; 
        
        public ObservableCollection<HomePreferences> SortOrderList
        {
            get => _sortOrderList;
            set
            {
                this._sortOrderList = value;
                onPropChange("SortOrderList");
            }
        }

        /// <summary>
        /// Builds the two fixed sort options with IDs 1 and 2 and selects the one matching the
        /// stored preference.
        /// </summary>
        private void GetOrderList()
        {
            var items = new ObservableCollection<HomePreferences>
            {
                new()
                {
                    ID = 1, HomePreference = AppResources.ShowStudentsFirst
                },
                new()
                {
                   ID = 2, HomePreference = AppResources.ShowEventsFirst
                }               
            };
            SortOrderList = items;
            var currentPref = App.Settings.GetHomePreference();
            // First throws InvalidOperationException if the stored preference is neither 1 nor 2.
            // Assigning through the property also writes the same ID back to settings.
            SelectedHomePreference = items.First(e=> e.ID == currentPref);
        }

        private HomePreferences _selectedHomePreference;
        public HomePreferences SelectedHomePreference
        {
            get => _selectedHomePreference;
            set
            {
                 _selectedHomePreference = value;
                 onPropChange("SelectedHomePreference");
                 // Every assignment, including one from a binding, saves the ID to settings at
                 // once with no separate save step. A null value fails at value.ID.
                 App.Settings.SetHomePreference(value.ID);
            }
        }
        /// <summary>
        /// Set once in the constructor with no change notification, so bindings read these values
        /// only when they first attach.
        /// </summary>
        public bool ShowParentSetting { get; set; }
        public bool ShowFanSetting { get; set; }

        private bool showUpdateEmail;
        public bool ShowUpdateEmail
        {
            get => showUpdateEmail;
            set
            {

                showUpdateEmail = value;
                onPropChange("ShowUpdateEmail");

            }
        }

        private bool _showFavoriteScheduleFooter;
        public bool ShowFavoriteScheduleFooter
        {
            get => _showFavoriteScheduleFooter;
            set
            {

                _showFavoriteScheduleFooter = value;
                onPropChange("ShowFavoriteScheduleFooter");

            }
        }


        private ObservableCollection<FavoriteScheduleCell> _favoriteScheduleList;
        public ObservableCollection<FavoriteScheduleCell> FavoriteScheduleList
        {
            get => _favoriteScheduleList;
            set
            {
                _favoriteScheduleList = value;
                onPropChange("FavoriteScheduleList");

            }
        }
        private FavoriteScheduleCell _selectedFavoriteSchedule;
        public FavoriteScheduleCell SelectedFavoriteSchedule
        {
            get => _selectedFavoriteSchedule;
            set
            {
                _selectedFavoriteSchedule= value;
                onPropChange("SelectedFavoriteSchedule");

            }
        }

        private Command _favoriteScheduleSelectedCommand; 
        public Command FavoriteScheduleSelectedCommand
        {
            get
            {
                // Checks the connection, records the tapped schedule and opens the detail page
                // with null in slot 0 and the schedule in slot 1. Parameters that are not a
                // FavoriteScheduleCell are ignored.
                return _favoriteScheduleSelectedCommand ?? (_favoriteScheduleSelectedCommand = new Command(async e =>
                {
                    try
                    {
                        if (!await IsInternetAvailableAsync())
                        {
                            HideLoading();
                            return;
                        }
                        if(e is FavoriteScheduleCell favoriteScheduleCell)
                        {
                            SelectedFavoriteSchedule = favoriteScheduleCell;
                            Push(".Parent.SettingNotificationDetailPageModel", true, new object[] { null, SelectedFavoriteSchedule }, null, true, true);

                        }
                    }
                    catch (Exception ex)
                    {
                        // On an exception, the user sees the team-schedule error alert and the
                        // error is logged under the FAVORITE_SCHEDULE_SELECTED_COMMAND key.
                        AlertAsync(AppResources.ErrorWhileLoadingTeamSchedule);
                        App.GlobalLog(ex, NewRelicConstant.SETTING_PAGEMODEL_PARENT + NewRelicConstant.DOT + NewRelicConstant.FAVORITE_SCHEDULE_SELECTED_COMMAND);
                    }
                }));
            }
        }

        /// <summary>
        /// Unlike the notification load, this fetch makes no connectivity check first; a failed
        /// call ends in the catch, which hides the loading indicator, logs and alerts. A null
        /// result also counts as an error, and AddOrRemoveHeight is raised only for a non-null
        /// list.
        /// </summary>
        public async Task GetFavoriteSchedules()
        {
            try
            {
                ShowLoading();
                FavoriteScheduleList = await EventApiCallPublic.Get().GetFavoriteSchedules();
                if (FavoriteScheduleList != null)
                {
                    // The footer shows only for an empty list: 0 items give true and 2 give false.
                    ShowFavoriteScheduleFooter = FavoriteScheduleList.Count == 0;
                    AddOrRemoveHeight?.Invoke(true);
                }
                else
                {
                    AlertAsync(AppResources.ErrorWhileLoadingYourFavoriteSchedules);
                }
                HideLoading();
            }
            catch (Exception ex)
            {
                HideLoading();
                App.GlobalLog(ex, NewRelicConstant.SETTING_PAGEMODEL_PARENT + NewRelicConstant.DOT + NewRelicConstant.GET_FAVORITE_SCHEDULES);
                AlertAsync(AppResources.ErrorWhileLoadingYourFavoriteSchedules);
            }
        }
    }

    
}
