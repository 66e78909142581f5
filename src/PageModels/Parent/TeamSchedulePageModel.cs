/*
 * Backs the team schedule page: it turns the team's events into schedule cells, filters them by
 * date window and by practice visibility, and drives the favorite toggle and the calendar sync
 * popup. The constructor builds FullGameList sorted by start time. Setting ShowPractice runs
 * FilterGameList, which rebuilds GameList, re-stripes the rows and decides the sync options,
 * warning and popup heights. The favorite state is read from the HomePage or SchedulePage model in
 * the main navigation stack, and that list is refreshed after each change. Confirming the popup
 * builds a calendar feed link and, off iOS, opens the instruction page with it.
 */
using System;
using RalriVio.Enums;
using RalriVio.LanguageResource;
using RalriVio.Models;
using RalriVio.Pages.Parent;
using RalriVio.PageModels.Parent;
using RalriVio.Models.APIModel;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using RalriVio.PageModels.Shared;
using NewRelic.MAUI.Plugin;
using System.Linq;
using RalriVio.Helpers;
using System.Timers;
using RalriVio.PublicApiCall;
using RalriVio.CoachApiCall;
using RalriVio.CoachApiCall.CoachEndpoints;

namespace RalriVio.PageModels.Parent
{
    public class TeamSchedulePageModel : BasePageModel
    {
        #region ENUMS
        /// <summary>
        /// Heights for the sync popup, chosen in FilterGameList; the 180 popup with a warning
        /// equals the 145 base plus the 35 warning row.
        /// </summary>
        private const int WARNING_MESSAGE_HEIGHT = 35;
        private const int POPUP_HEIGHT_WITHOUT_WARNING = 145;
        private const int POPUP_HEIGHT = 180;
        private const int CHECKBOX_HEIGHT = 25;
        private const int ZERO_HEIGHT = 0;
        #endregion

        #region CONSTRUCTOR
        /// <summary>
        /// header1 and header2 fill the two header rows and tm supplies the events. When
        /// showFavoriteBtn is true the favorite button shows and the practice toggle hides; when
        /// false it is the reverse.
        /// </summary>
        public TeamSchedulePageModel(string header1, string header2, TeamModel tm, bool showFavoriteBtn = false) : base(true)
        {
            IsNotRootPage = true;
            PageTitle = AppResources.TeamSchedule;
            ViewScheduleBtnText = AppResources.ClickToViewFullSchedule;

            ShowHidePracticeVisible = !showFavoriteBtn;
            FavoriteBtnVisible = showFavoriteBtn;
            HeaderRow1 = header1;
            HeaderRow2 = header2;
            TM = tm;
            SportLevel = TM.SportName + " - " + TM.LevelShortName;

            FullGameList = new List<ScheduleCell>();
            // Rows are striped by flipping flag before each assignment, so with three events Even
            // runs false, true, false; this striping happens before sorting and FilterGameList
            // redoes it.
            bool flag = true;
            foreach (ScheduleModel e in tm.Events)
            {
                flag = !flag;
                ScheduleCell sc = ScheduleCell.ConvertToScheduleCell(e);
                sc.Even = flag;
                FullGameList.Add(sc);
            }
            // Filtering keeps this order, so GameList always lists events earliest first.
            FullGameList = FullGameList.OrderBy(e => e.startDateTime).ToList();

            // The favorite button is enabled only when the team has at least one event.
            if (FullGameList.Count == 0)
            {
                FavoriteEnable = false;
            }
            else
            {
                FavoriteEnable = true;
            }

            ViewPassGamesBtnHeight = 30;
            ViewPassGamesBtnVisible = true;
            // The ShowPractice setter runs FilterGameList(false), which fills GameList with games
            // only; that filter reads ViewScheduleBtnText and FullGameList, so both must already
            // be set above.
            ShowPractice = false;
            // iPhone X and later get a taller bottom bar, 60 instead of 50, with a 10-unit bottom
            // margin.
            BottomViewHeight = App.IsIphoneXOrAbove ? 60 : 50;
            BottomViewMargin = App.IsIphoneXOrAbove ? new Thickness(0, 0, 0, 10) : new Thickness(0, 0, 0, 0);


            // The favorite lookup below runs only when the favorite button is shown; IsFavorite
            // starts false, so the empty star shows until a match is found.
            if (showFavoriteBtn) // ONLY DO THIS IF NEED SOW FAVORITE BTN
            {
                IsFavorite = false; // INITIAL DEFAULT STATE IS FALSE
                // Fans take the favorite list from the HomePage model in the main navigation
                // stack; other users take it from the SchedulePage model.
                if (App.CurrentUser.UserType == LorvaRelUserType.Fan)
                {
                    if (Application.Current.MainPage is NavigationPage page)
                    {
                        var homePageModel = (page.Navigation.NavigationStack.First(p => p.GetType() == typeof(HomePage))).BindingContext as HomePageModel;
                        // IF RETURN BACK NULL SOMETHINGS NOT GOOD
                        if (homePageModel != null)
                        {
                            // CHECK IF FAVORITE SCHEDULE IS OUT OF CALENDAR DATE RANGE AND NOT EXIST ON API SIDE ANY MORE OR NOT
                            if(homePageModel.FavoriteScheduleList?.Count == 0)
                            {
                                // With an empty favorite list the id is cleared and the
                                // constructor ends here.
                                FavoriteScheduleId = 0;
                                IsFavorite = false;
                                return; // NOT INCLUDE IN FAVORITE SCHEDULE LIST
                            }

                            // Matches this team by TeamIDInt; the id kept from the match is what
                            // FavoriteCommand sends when deleting.
                            var ret = homePageModel.FavoriteScheduleList.FirstOrDefault(x => x.TeamID == TM.TeamIDInt);
                            if (ret == null) 
                            {
                                FavoriteScheduleId = 0;
                                IsFavorite = false;
                                return; // NOT INCLUDE IN FAVORITE SCHEDULE LIST
                            }
                            FavoriteScheduleId = ret.FavoriteScheduleId; // CACHE THE FAVORITESCHEDULEID, IF WANT TO REMOVE, NEED THIS ID
                            IsFavorite = true;
                        }
                    }
                }
                else
                {
                    if (Application.Current.MainPage is NavigationPage page)
                    {
                        // Same lookup as the fan branch, against the SchedulePage model.
                        var schedulePageModel = (page.Navigation.NavigationStack.First(p => p.GetType() == typeof(SchedulePage))).BindingContext as SchedulePageModel;
                        // IF RETURN BACK NULL SOMETHINGS NOT GOOD
                        if (schedulePageModel != null)
                        {
                            // CHECK IF FAVORITE SCHEDULE IS OUT OF CALENDAR DATE RANGE AND NOT EXIST ON API SIDE ANY MORE OR NOT
                            if (schedulePageModel.FavoriteScheduleList?.Count == 0)
                            {
                                FavoriteScheduleId = 0;
                                IsFavorite = false;
                                return; // NOT INCLUDE IN FAVORITE SCHEDULE LIST
                            }
                            var ret = schedulePageModel.FavoriteScheduleList.FirstOrDefault(x => x.TeamID == TM.TeamIDInt);
                            if (ret == null)
                            {
                                FavoriteScheduleId = 0;
                                IsFavorite = false;
                                return; // NOT INCLUDE IN FAVORITE SCHEDULE LIST
                            }
                            FavoriteScheduleId = ret.FavoriteScheduleId; // CACHE THE FAVORITESCHEDULEID

                            IsFavorite = true;
                        }
                    }
                   
                }
               
            }
        }
        #endregion

        #region PROPERTY
        public double BottomViewHeight { get; set; }
        public Thickness BottomViewMargin { get; set; }

        public string HeaderRow1 { get; set; }
        public string HeaderRow2 { get; set; }
        public TeamModel TM { get; set; }
        public string SportLevel { get; set; }

        string _viewScheduleBtnText;
        public string ViewScheduleBtnText
        {
            get => _viewScheduleBtnText;
            set
            {
                _viewScheduleBtnText = value;
                onPropChange("ViewScheduleBtnText");
            }
        }

        double _viewPassGamesBtnHeight;
        public double ViewPassGamesBtnHeight
        {
            get => _viewPassGamesBtnHeight;
            set
            {
                _viewPassGamesBtnHeight = value;
                onPropChange("ViewPassGamesBtnHeight");
            }
        }

        bool _viewPassGamesBtnVisible;
        public bool ViewPassGamesBtnVisible
        {
            get => _viewPassGamesBtnVisible;
            set
            {
                _viewPassGamesBtnVisible = value;
                onPropChange("ViewPassGamesBtnVisible");
            }
        }

        /// <summary>
        /// Set by BtnOKCommand when both kinds exist and neither is picked, and reset at the start
        /// of each confirm.
        /// </summary>
        bool _IsNoScheduleSelectErrorMessage;
        public bool IsNoScheduleSelectErrorMessage
        {
            get => _IsNoScheduleSelectErrorMessage;
            set
            {
                _IsNoScheduleSelectErrorMessage = value;
                onPropChange("IsNoScheduleSelectErrorMessage");
            }
        }




        Command _viewPassGamesCommand;
        public Command ViewPassGamesCommand
        {
            get => _viewPassGamesCommand ??
            (_viewPassGamesCommand = new Command(async () =>
            {
                if (!await IsInternetAvailableAsync())
                {
                    return;
                }
                // The button text doubles as the date-window state: text containing "Full" means
                // only recent events are shown, so swapping the text and refiltering switches
                // between recent and all events.
                ViewScheduleBtnText = ViewScheduleBtnText.Contains("Full") ? AppResources.ClickToViewCurrentSchedule : AppResources.ClickToViewFullSchedule;
                FilterGameList(ShowPractice);
                return;
            }));
        }


        ObservableCollection<ScheduleCell> _gameList;
        public ObservableCollection<ScheduleCell> GameList
        {
            get => _gameList;
            set
            {
                _gameList = value;
                onPropChange("GameList");
            }
        }

        ScheduleCell _selectedGame;
        public ScheduleCell SelectedGame
        {
            get => _selectedGame;
            set
            {
                _selectedGame = value;
                onPropChange("SelectedGame");
            }
        }

        private Command _gameTapCommand;
        public Command GameTapCommand
        {
            get => _gameTapCommand ??
            (_gameTapCommand = new Command(async (e) =>
            {
                if (!await IsInternetAvailableAsync())
                {
                    return;
                }
                SelectedGame = e as ScheduleCell;
                // Taps on cells with ShowStatus set are ignored.
                if (SelectedGame.ShowStatus)
                    return;
                // Practices open the practice detail page with the cell. Other cells open the game
                // detail page and are marked as events when their title contains "Event".
                if (SelectedGame.IsPractice)
                {
                    Push(".Parent." + nameof(PracticeGameDetailPageModel), animated: true, arguments: new object[] { SelectedGame });
                    return;
                }
                bool isEvent = SelectedGame.Title.Contains("Event");
                await Push(".Parent." + nameof(NewGameDetailPageModel), animated: true, arguments: new object[] { SelectedGame, 0, isEvent, null, false, true });
                return;
            }));
        }

        /// <summary>
        /// Exactly one of these two is true, set from showFavoriteBtn in the constructor.
        /// </summary>
        public bool FavoriteBtnVisible { get; set; }
        public bool ShowHidePracticeVisible { get; set; }


        #region FAVORITE
        string _favoriteIcon;
        public string FavoriteIcon
        {
            get => _favoriteIcon;
            set
            {
                _favoriteIcon = value;
                onPropChange("FavoriteIcon");
            }
        }

        string _favoriteLabel;
        public string FavoriteLabel
        {
            get => _favoriteLabel;
            set
            {
                _favoriteLabel = value;
                onPropChange("FavoriteLabel");
            }
        }

        bool _favoriteEnable;
        public bool FavoriteEnable
        {
            get => _favoriteEnable;
            set
            {
                _favoriteEnable = value;
                onPropChange("FavoriteEnable");
            }
        }

        private bool _isFavorite;
        /// <summary>
        /// Private flag whose setter keeps FavoriteIcon and FavoriteLabel in step: true shows the
        /// solid star with the remove label, false the empty star with the add label.
        /// </summary>
        private bool IsFavorite
        {
            get => _isFavorite;
            set
            {
                _isFavorite = value;
                onPropChange("IsFavorite");
                if (_isFavorite)
                {
                    FavoriteIcon = "solid_star.png";
                    FavoriteLabel = AppResources.RemoveFavorite; // REMOVE FROM FAVORITE SCHEDULE
                    return;
                }
                FavoriteIcon = "empty_star.png";
                FavoriteLabel = AppResources.FavoriteSchedule; // ADD TO FAVORITE SCHEDULE
            }
        }


        /* GOAL IS 1. HomePage 2. RateLimitReachPage
         * TWO REFRESH CASE
         * 1. FROM THE STANDARD HomePage TO TeamSchedulePage
         * 2. FROM RateLimitReachPage TO HomePage TO TeamSchedulePage     (HAVE TO- BACK TWO TIMES CUST BACKALLTHESEPAGESINLANDING())
         */
        private void refreshFavoriteScheduleListFromPreviousPages()
        {
            // 1. FROM THE STANDARD HomePage TO TeamSchedulePage
            if (App.CurrentUser.UserType == LorvaRelUserType.Fan)
            {
                // Fans reload the favorite list on the HomePage model and other users on the
                // SchedulePage model, so those pages reflect a change made here.
                if (Application.Current.MainPage is NavigationPage page)
                {
                    var homePageModel = (page.Navigation.NavigationStack.First(p => p.GetType() == typeof(HomePage))).BindingContext as HomePageModel;
                    // IF RETURN BACK NULL SOMETHINGS NOT GOOD
                    if (homePageModel != null)
                    {
                        homePageModel.GetFavoriteSchedules();
                    }
                }
            }
            else
            {
                if (Application.Current.MainPage is NavigationPage page)
                {
                    var schedulePageModel = (page.Navigation.NavigationStack.First(p => p.GetType() == typeof(SchedulePage))).BindingContext as SchedulePageModel;
                    // IF RETURN BACK NULL SOMETHINGS NOT GOOD
                    if (schedulePageModel != null)
                    {
                        schedulePageModel.GetFavoriteSchedules();
                    }
                }

            }
        }

        /// <summary>
        /// Server id of this team's favorite record, required by the delete call. The constructor
        /// sets it from the previous page's favorite list, and adding a favorite from the answer.
        /// </summary>
        private int FavoriteScheduleId { get; set; } = 0;

        private Command _favoriteCommand;
        /// <summary>
        /// Toggles the favorite on the server. If the team is already a favorite, it deletes it by
        /// FavoriteScheduleId; otherwise it saves one for the current user and team. On success it
        /// updates the star and refreshes the previous page's list.
        /// </summary>
        public Command FavoriteCommand
        {
            get => _favoriteCommand ?? (_favoriteCommand = new Command(async () =>
            {
                try
                {
                    
                    if (!await IsInternetAvailableAsync())
                    {
                        return;
                    }
                    // Ignored while the sync popup is open.
                    if (IsSyncCalendarPopupVisible)
                    {
                        return;
                    }
                    
                    if (IsFavorite) 
                    {
                        ShowLoading();
                        string retResult = await EventApiCallPublic.Get().DeleteFavoriteSchedule(FavoriteScheduleId);
                        HideLoading();

                        // Only a response containing "success" counts; any other answer leaves the
                        // favorite state and id unchanged, with no message.
                        if (!string.IsNullOrEmpty(retResult) && retResult.Contains("success")) // REMOVE FROM FAVORITE SCHEDULE
                        {
                            IsFavorite = false;
                            AlertAsync(AppResources.FavoriteScheduleHasBeenRemoved);
                            // REFRESH HomePage and SchedulePage FAVORITE SHEDULE LIST
                            refreshFavoriteScheduleListFromPreviousPages();
                        }
                    }
                    else // ADD TO FAVORITE SCHEDULE
                    {
                        ShowLoading();
                        string ret = await EventApiCallPublic.Get().SaveFavoriteSchedule(App.CurrentUser.UserGuid, TM.TeamIDInt);
                        HideLoading();

                        // Any non-empty answer other than "error" (case-insensitive) counts as
                        // success and is read as a JSON favorite record to get its new id.
                        if (!string.IsNullOrEmpty(ret) && ret.ToLower() != "error")
                        {
                            AlertAsync(AppResources.ScheduleHasBeenFavorited);
                            IsFavorite = true;
                            FavoriteScheduleId = Newtonsoft.Json.JsonConvert.DeserializeObject<LorvaRel.Objects.FavoriteSchedule>(ret).FavoriteScheduleId; // THE NEW RECORD'S ID, FOR A REMOVE ON THIS PAGE
                            // REFRESH HomePage and SchedulePage FAVORITE SHEDULE LIST
                            refreshFavoriteScheduleListFromPreviousPages();
                        }
                        
                    }
                }
                catch (Exception ex)
                {
                    // Any failure, including reading the answer, hides the loading indicator,
                    // shows a generic error and logs under this command's name.
                    HideLoading();
                    AlertAsync(AppResources.Error);
                    App.GlobalLog(ex, $"{NewRelicConstant.TEAM_SCHEDULE_PAGEMODEL}{NewRelicConstant.DOT}{NewRelicConstant.FAVORITE_COMMAND}");
                }
            }));
        }

        #endregion

        #endregion

        #region FILTERS
        /// <summary>
        /// All of the team's events, sorted by start time; FilterGameList derives GameList from it
        /// and never changes it.
        /// </summary>
        private List<ScheduleCell> FullGameList;

        /// <summary>
        /// Rebuilds GameList from FullGameList using two inputs: hasPractice, and the date window
        /// implied by ViewScheduleBtnText. It then sets which sync options exist, the preselected
        /// radio, the warning text and the popup heights.
        /// </summary>
        private void FilterGameList(bool hasPractice)
        {
            ObservableCollection<ScheduleCell> filteredGameList;
            // The cutoff is midnight at the start of yesterday. At 15:00 on the 10th it is 00:00
            // on the 9th, so an event at 08:00 on the 9th stays and one at 23:00 on the 8th is
            // dropped. An event exactly at the cutoff is also dropped, since the test is strictly
            // later.
            System.DateTime yesterday = System.DateTime.Now.Date.AddDays(-1); // GET YESTERDAY 12:00 AM
            //* FILTER IF HAS PRACTICE
            if (hasPractice)
            {
                // Text containing "Full" means the recent window is active, so only events after
                // the cutoff are kept; otherwise every event is kept.
                if (ViewScheduleBtnText.Contains("Full"))
                {
                    filteredGameList = new ObservableCollection<ScheduleCell>(FullGameList.Where(e => e.startDateTime > yesterday).ToList());
                }
                else
                {
                    filteredGameList = new ObservableCollection<ScheduleCell>(FullGameList);
                }

            }
            else //* FILTER IF DONT HAVE PRACTICE
            {
                // Same date rule as above, with practices removed.
                if (ViewScheduleBtnText.Contains("Full"))
                {
                    filteredGameList = new ObservableCollection<ScheduleCell>(FullGameList.Where(e => e.startDateTime > yesterday && e.IsPractice == false).ToList());
                }
                else
                {
                    filteredGameList = new ObservableCollection<ScheduleCell>(FullGameList.Where(e => e.IsPractice == false).ToList());
                }
            }


            // Re-stripes the rows after filtering so the alternation follows the visible list;
            // with four cells Even runs false, true, false, true.
            bool flag = true;
            foreach (ScheduleCell e in filteredGameList)
            {
                flag = !flag;
                e.Even = flag;
            }
            GameList = filteredGameList;


            // Which kinds are present decides which sync options the popup can offer.
            IsPracticeAvailable = GameList.Any(x => x.IsPractice == true);
            IsGameAvailable = GameList.Any(x => x.IsPractice == false);
            // With only practices, practice is preselected. With only games, game is preselected.
            // With neither, both radios are cleared. With both, both are cleared so the user must
            // choose, and no warning shows.
            if (IsPracticeAvailable && !IsGameAvailable)
            {
                PracticeScheduleCheckboxImage = "radio_checked.png";
                WarningMessage = AppResources.NoGameScheduleAvailableToSync;
                IsWarningMessageVisible = true;
            }
            else if (!IsPracticeAvailable && IsGameAvailable)
            {
                GameScheduleCheckboxImage = "radio_checked.png";
                PracticeScheduleCheckboxImage = "radio_unchecked.png";
                WarningMessage = AppResources.NoPracticeScheduleAvailableToSync;
                IsWarningMessageVisible = true;
            }
            else if (!IsPracticeAvailable && !IsGameAvailable)
            {
                GameScheduleCheckboxImage = "radio_unchecked.png";
                PracticeScheduleCheckboxImage = "radio_unchecked.png";
                IsWarningMessageVisible = true;
                WarningMessage = AppResources.NoGameAndPracticeScheduleAvailableToSync;
            }
            else
            {
                GameScheduleCheckboxImage = "radio_unchecked.png";
                PracticeScheduleCheckboxImage = "radio_unchecked.png";
                IsWarningMessageVisible = false;
            }
            // Worked heights: neither kind gives popup 145, warning 35 and checkbox 0; one kind
            // gives 180, 35 and 25; both kinds give 145, 0 and 25.
            PopupHeight = !IsPracticeAvailable && !IsGameAvailable ? POPUP_HEIGHT_WITHOUT_WARNING : (IsWarningMessageVisible ? POPUP_HEIGHT : POPUP_HEIGHT_WITHOUT_WARNING);
            WarningMessageHeight = IsWarningMessageVisible ? WARNING_MESSAGE_HEIGHT : ZERO_HEIGHT;
            CheckBoxHeight =!IsPracticeAvailable && !IsGameAvailable ? ZERO_HEIGHT : CHECKBOX_HEIGHT;
        }
        #endregion

        #region SYNC CALENDAR
        
        /// <summary>
        /// Radio state is held as the image file name, and FilterGameList and BtnOKCommand compare
        /// these names to decide the selection.
        /// </summary>
        string _gameScheduleCheckboxImage = "radio_unchecked.png";
        public string GameScheduleCheckboxImage
        {
            get => _gameScheduleCheckboxImage;
            set
            {
                _gameScheduleCheckboxImage = value;
                onPropChange("GameScheduleCheckboxImage");
            }
        }

        string _practiceScheduleCheckboxImage = "radio_unchecked.png";
        public string PracticeScheduleCheckboxImage
        {
            get => _practiceScheduleCheckboxImage;
            set
            {
                _practiceScheduleCheckboxImage = value;
                onPropChange("PracticeScheduleCheckboxImage");
            }
        }
        
        string _warningMessage;
        public string WarningMessage
        {
            get => _warningMessage;
            set
            {
                _warningMessage = value;
                onPropChange("WarningMessage");
            }
        }

        int _popupHeight;
        public int PopupHeight
        {
            get => _popupHeight;
            set
            {
                _popupHeight = value;
                onPropChange("PopupHeight");
            }
        }

        int _checkBoxHeight;
        public int CheckBoxHeight
        {
            get => _checkBoxHeight;
            set
            {
                _checkBoxHeight = value;
                onPropChange("CheckBoxHeight");
            }
        }
        int _warningMessageHeight;
        public int WarningMessageHeight
        {
            get => _warningMessageHeight;
            set
            {
                _warningMessageHeight = value;
                onPropChange("WarningMessageHeight");
            }
        }

        bool _isSyncCalendarPopupVisible;
        /// <summary>
        /// While true, SyncCalCommand, FavoriteCommand and ShowHidePracticeCommand do nothing.
        /// </summary>
        public bool IsSyncCalendarPopupVisible
        {
            get => _isSyncCalendarPopupVisible;
            set
            {
                _isSyncCalendarPopupVisible = value;
                onPropChange("IsSyncCalendarPopupVisible");
            }
        }

        bool _isPracticeAvailable;
        public bool IsPracticeAvailable
        {
            get => _isPracticeAvailable;
            set
            {
                _isPracticeAvailable = value;
                onPropChange("IsPracticeAvailable");
            }
        }

        bool _isWarningMessageVisible;
        public bool IsWarningMessageVisible
        {
            get => _isWarningMessageVisible;
            set
            {
                _isWarningMessageVisible = value;
                onPropChange("IsWarningMessageVisible");
            }
        }

        bool _isGameAvailable;
        public bool IsGameAvailable
        {
            get => _isGameAvailable;
            set
            {
                _isGameAvailable = value;
                onPropChange("IsGameAvailable");
            }
        }

        bool _disableCheckBox;
        public bool DisableCheckBox
        {
            get => _disableCheckBox;
            set
            {
                _disableCheckBox = value;
                onPropChange("DisableCheckBox");
            }
        }

        bool _showPractice;
        /// <summary>
        /// Setting this refilters GameList and then updates the toggle's image, label and color;
        /// the constructor sets it false, which produces the first filtered list.
        /// </summary>
        public bool ShowPractice
        {
            get => _showPractice;
            set
            {
                _showPractice = value;
                if (_showPractice)
                {
                    FilterGameList(true);
                    ShowHidePracticeImageSrc = "hide_practice.png";
                    ShowHidePracticeLabel = AppResources.HidePractice;
                    ShowHidePracticeLabelColor = AppColors.ENABLE_PRACTICE_LABEL_COLOR;
                }
                else
                {
                    FilterGameList(false);
                    ShowHidePracticeImageSrc = "show_practice.png";
                    ShowHidePracticeLabel = AppResources.ShowPractice;
                    ShowHidePracticeLabelColor = AppColors.DISABLE_PRACTICE_LABEL_COLOR;
                }

            }
        }

        string _showHidePracticeImageSrc;
        public string ShowHidePracticeImageSrc
        {
            get => _showHidePracticeImageSrc;
            set
            {
                _showHidePracticeImageSrc = value;
                onPropChange("ShowHidePracticeImageSrc");
            }
        }
        string _showHidePracticeLabel;
        public string ShowHidePracticeLabel
        {
            get => _showHidePracticeLabel;
            set
            {
                _showHidePracticeLabel = value;
                onPropChange("ShowHidePracticeLabel");
            }
        }
        string _showHidePracticeLabelColor;
        public string ShowHidePracticeLabelColor
        {
            get => _showHidePracticeLabelColor;
            set
            {
                _showHidePracticeLabelColor = value;
                onPropChange("ShowHidePracticeLabelColor");
            }
        }
        #endregion

        #region COMMAND
        Command _btnOKCommand;
        /// <summary>
        /// Confirms the sync popup: it checks the selection, hides the popup and builds the feed
        /// link for the chosen kind.
        /// </summary>
        public Command BtnOKCommand
        {
            get => _btnOKCommand ?? (_btnOKCommand = new Command(async () =>
            {
                IsNoScheduleSelectErrorMessage = false; // RESET FIRST
                // Both kinds exist but neither is picked, so the error shows and the popup stays
                // open.
                if (IsPracticeAvailable && IsGameAvailable && CommonHelper.AreStringsEqual(PracticeScheduleCheckboxImage, "radio_unchecked.png") && CommonHelper.AreStringsEqual(GameScheduleCheckboxImage, "radio_unchecked.png"))
                {
                    IsNoScheduleSelectErrorMessage = true;
                    return;
                }
                else if (!IsPracticeAvailable && !IsGameAvailable)
                {
                    // With no games or practices there is nothing to link, so the popup just
                    // closes.
                    IsSyncCalendarPopupVisible = false; //  JUST HIDE THE POPUP IF NOT PRACTICE OR GAME SCHEDUAL ARE NOT AVAILABLE 
                    return;
                }

                IsSyncCalendarPopupVisible = false;

                string icalURL = string.Empty;
                // The local time zone's standard name is sent as the last query value.
                string currentTimeZone = TimeZoneInfo.Local.StandardName;
                // The practice choice adds a P value of 1 to the query. The game choice omits it
                // and is otherwise identical. Both carry the district, school, sport and team ids
                // from TM.
                if (CommonHelper.AreStringsEqual(PracticeScheduleCheckboxImage, "radio_checked.png"))
                {
                    icalURL = $"https://app.lorvarel.com/{ScheduleEndPointCoach.SCHEDULES_ICAL_FEED_DOT_ASPX}{CoachAttribute.QUESTION_MARK}{CoachAttribute.D}{CommonHelper.ConvertToString(TM.DistrictGuid)}{CoachAttribute.AMPERSAND}{CoachAttribute.P}{1.ToString()}{CoachAttribute.AMPERSAND}{CoachAttribute.S}{TM.SchoolIDInt.ToString()}{CoachAttribute.AMPERSAND}{CoachAttribute.SP}{TM.SportIDInt.ToString()}{CoachAttribute.AMPERSAND}{CoachAttribute.TM}{TM.TeamIDInt.ToString()}{CoachAttribute.AMPERSAND}{CoachAttribute.TZ}{currentTimeZone}";
                }
                else if (CommonHelper.AreStringsEqual(GameScheduleCheckboxImage, "radio_checked.png"))
                {
                    icalURL = $"https://app.lorvarel.com/{ScheduleEndPointCoach.SCHEDULES_ICAL_FEED_DOT_ASPX}{CoachAttribute.QUESTION_MARK}{CoachAttribute.D}{CommonHelper.ConvertToString(TM.DistrictGuid)}{CoachAttribute.AMPERSAND}{CoachAttribute.S}{TM.SchoolIDInt.ToString()}{CoachAttribute.AMPERSAND}{CoachAttribute.SP}{TM.SportIDInt.ToString()}{CoachAttribute.AMPERSAND}{CoachAttribute.TM}{TM.TeamIDInt.ToString()}{CoachAttribute.AMPERSAND}{CoachAttribute.TZ}{currentTimeZone}";
                }

                // Only off iOS is the instruction page opened with the link; on iOS the command
                // ends after hiding the popup.
                if (!App.isIOS)
                {
                    Push(".Parent." + nameof(SyncCalendarInstructionPageModel), true, new object[] { icalURL }, null, true, true);
                }
                return;
            }));
        }

        Command _showHidePracticeCommand;
        public Command ShowHidePracticeCommand
        {
            get => _showHidePracticeCommand ??
            (_showHidePracticeCommand = new Command(async () =>
            {
                if (!await IsInternetAvailableAsync())
                {
                    return;
                }
                if (IsSyncCalendarPopupVisible)
                {
                    return;
                }

                // Flipping ShowPractice refilters the list through its setter.
                ShowPractice = !ShowPractice;
                return;
            }));
        }

        Command _gameOrPracticeTapCommand;
        public Command GameOrPracticeTapCommand
        {
            get => _gameOrPracticeTapCommand ??
            (_gameOrPracticeTapCommand = new Command(async (e) =>
            {
                if (!await IsInternetAvailableAsync())
                {
                    return;
                }

                // The parameter is matched against the localized Game and Practice texts so the
                // two radios stay exclusive; any other value changes nothing.
                string checkBoxOption = e as string;
                if (!string.IsNullOrEmpty(checkBoxOption) && CommonHelper.AreStringsEqual(checkBoxOption, AppResources.Game))
                {
                    GameScheduleCheckboxImage = "radio_checked.png";
                    PracticeScheduleCheckboxImage = "radio_unchecked.png";
                }
                else if (!string.IsNullOrEmpty(checkBoxOption) && CommonHelper.AreStringsEqual(checkBoxOption, AppResources.Practice))
                {
                    GameScheduleCheckboxImage = "radio_unchecked.png";
                    PracticeScheduleCheckboxImage = "radio_checked.png";
                }
                return;
            }));
        }

        Command _syncCalCommand;
        public Command SyncCalCommand
        {
            get => _syncCalCommand ??
            (_syncCalCommand = new Command(async () =>
            {
                if (!await IsInternetAvailableAsync())
                {
                    return;
                }
                if (IsSyncCalendarPopupVisible)
                {
                    return;
                }

                // Opens the popup; its options and heights were already set by the latest
                // FilterGameList run.
                IsSyncCalendarPopupVisible = true;
                return;
            }));
        }
        #endregion
    }
}
