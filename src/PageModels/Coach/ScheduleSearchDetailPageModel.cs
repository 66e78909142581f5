/*
 * Shows the results of a coach schedule or practice search and sends taps on them to the matching
 * detail or edit page. The constructor takes the search criteria and stores them in the shared
 * App.SchedulePreSelectedValues. It then starts SearchScheduleTask without awaiting it. That task
 * fetches games or practices, depending on IsPractice, and fills ScheduleList or PracticeList and
 * SearchResultCount for binding. The commands read the same criteria and set the app-wide
 * App.SelectedSchedule and App.EditMode_Schedule values before pushing the next page, and each one
 * first checks for an internet connection and returns quietly when there is none.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Web;
using LorvaRel.Objects;
using LorvaRel.Objects.Enums;
using RalriVio.CoachApiCall;

using RalriVio.Enums;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using RalriVio.Models;
using RalriVio.PageModels.Shared;


namespace RalriVio.PageModels.Coach
{
    /// <summary>
    /// Page model for the search result list. Its constructor arguments decide whether a search
    /// runs at once, whether practices or games are listed, and whether game taps in AD mode open
    /// the parent-side game detail page used for other districts.
    /// </summary>
    public class ScheduleSearchDetailPageModel : BasePageModel
    {
        private string _selectedTimeFrame;
        private string _SearchResultCount;
        /// <summary>
        /// Last tapped schedule that had save access; it is copied into App.SelectedSchedule before
        /// that schedule's page opens.
        /// </summary>
        private RalriVio.Models.ScheduleMobile _SelectedSchedule {get; set;}
        /// <summary>
        /// Last tapped practice; when a tap arrives with a null parameter, TapHandler opens the
        /// practice page with this earlier value, which is null if nothing was tapped yet.
        /// </summary>
        public PracticeMobile _SelectedPractice { get; set; }


        #region Variables
        private bool _CalSyncVisible;
        private bool _isPractice;
        private bool _isOtherDistrict;
        private bool _showEvents;
        private bool _showTimeFrame;
        private string _searchText;
        private Command _searchCmd;
        private Command _SyncCalCommand;
        private Command _AddNewCommand;
        private Command _TapCommand;

        /// <summary>
        /// Search criteria passed to the constructor; null when the page was built without them, in
        /// which case no search runs. SyncCalCommand dereferences it, so that command needs it set.
        /// </summary>
        private ScheduleSearchInfo currentSSInfo;
        #endregion

        /// <summary>
        /// All parameters are optional. Without scheduleSearchInfo the page shows the time-frame
        /// picker and a search button; with it the picker is hidden, the button reads Back and the
        /// results load at once.
        /// </summary>
        public ScheduleSearchDetailPageModel(ScheduleSearchInfo scheduleSearchInfo = null, bool isPractice = false, bool otherDistrict = false)
            : base(true)
        {
            IsNotRootPage = true;
            PageTitle = AppResources.SearchResult;
            ShowLogo = false;
            ShowTitle = true;
            IsPractice = isPractice;
            ShowEvents = !isPractice;
            ShowTimeFrame = true;
            SearchText = AppResources.SearchEvents;
            TimeFrame = new ObservableCollection<string> { AppResources.AllEvents, AppResources.Upcoming, AppResources.Past };
            // Picks the entry whose text contains the literal "Upcoming"; if the localized
            // Upcoming string lacks that word, FirstOrDefault yields null and no time frame is
            // selected.
            SelectedTimeFrame = TimeFrame.Where(x => x.Contains("Upcoming")).FirstOrDefault();
            IsOtherDistrict = otherDistrict;
            // Empty until the search below fills it: set first, so a search that ends before the
            // constructor does keeps its results.
            ScheduleList = new ObservableCollection<ScheduleMobile>();
            if (scheduleSearchInfo != null)
            {
                ShowTimeFrame = false;
                SearchText = AppResources.Back;
                currentSSInfo = scheduleSearchInfo;
                // Publishes the criteria app-wide; AddNewCommand may clear them again after an
                // all-schools search.
                App.SchedulePreSelectedValues = currentSSInfo;
                CalSyncVisible = !CommonHelper.AreStringsEqual(currentSSInfo.TeamName, string.Empty);
                // Not awaited: the constructor returns while the fetch is still running, and the
                // lists and count appear through property-change notifications when it completes.
                SearchScheduleTask();
            }
            CalSyncVisible = false;
        }

        #region Bindable Properties
        /// <summary>
        /// async void with nothing awaited inside: runs the base appearing logic, then offers the
        /// rating popup.
        /// </summary>
        public override async void OnAppearing(params object[] o)
        {
            base.OnAppearing(o);
            ShowRatePopup();
        }
        public string SelectedTimeFrame
        {
            get => _selectedTimeFrame;
            set
            {
                _selectedTimeFrame = value;
                onPropChange("SelectedTimeFrame");
            }
        }
        /// <summary>
        /// Three fixed choices (all events, upcoming, past); a plain property without change
        /// notification, filled once in the constructor.
        /// </summary>
        public ObservableCollection<string> TimeFrame { get; set; }
        public string SearchResultCount
        {
            get => _SearchResultCount;
            set
            {
                _SearchResultCount = value;
                onPropChange("SearchResultCount");
            }
        }
        public bool CalSyncVisible
        {
            get => _CalSyncVisible;
            set
            {
                _CalSyncVisible = value;
                onPropChange("CalSyncVisible");
            }
        }
        public bool IsPractice
        {
            get => _isPractice;
            set
            {
                _isPractice = value;
                onPropChange("IsPractice");
            }
        }
        public bool IsOtherDistrict
        {
            get => _isOtherDistrict;
            set
            {
                _isOtherDistrict = value;
                onPropChange("IsOtherDistrict");
            }
        }
        public bool ShowEvents
        {
            get => _showEvents;
            set
            {
                _showEvents = value;
                onPropChange("ShowEvents");
            }
        }
        public bool ShowTimeFrame
        {
            get => _showTimeFrame;
            set
            {
                _showTimeFrame = value;
                onPropChange("ShowTimeFrame");
            }
        }
        public string SearchText
        {
            get => _searchText;
            set
            {
                _searchText = value;
                onPropChange("SearchText");
            }
        }
        #endregion

        /// <summary>
        /// Action follows ShowTimeFrame: on a page opened without criteria it pushes the search
        /// form, and on a results page, where SearchText reads Back, it pops this page.
        /// </summary>
        public Command SearchCmd => _searchCmd ?? (_searchCmd = new Command(async () =>
        {
            if (!(await IsInternetAvailableAsync()))
                return;

            if (ShowTimeFrame)
            {
                var searchPage = App.ViewFactory.CreatePage(AppMode.Coach, ".Coach.ScheduleSearchMasterPageModel", ".Coach.ScheduleSearchPage", true, null, null, null, true, false);
                await Push(searchPage);
            }

            else
                Pop();

            return;
        }));

        public Command SyncCalCommand => _SyncCalCommand ?? (_SyncCalCommand = new Command(async () =>
        {
            if (!(await IsInternetAvailableAsync()))
                return;

            // Standard-time name of the device zone, which is the same name even during daylight
            // saving; it becomes the last query parameter of the feed URL.
            string timeZone = TimeZoneInfo.Local.StandardName;
            // Three outcomes: Android tablets get an alert and nothing else, other Android devices
            // store the URL in App.Android_iCalURL and open the sync instructions page, and iOS
            // hands the URL straight to App.Utility.SyncAndSubscribeCalendar.
            if (!App.isIOS)
            {
                if (App.IsTablet)
                {
                    Acr.UserDialogs.UserDialogs.Instance.Alert(AppResources.FeatureIsNotYetAvailableInAndroidTablet);
                    return;
                }
                // Feed URL is the host and feed endpoint, then the district, school, sport, team
                // and time-zone parameters joined by the CoachAttribute separators. The iOS branch
                // builds the same string again, so the two stay identical only if edited together.
                App.Android_iCalURL = "https://app.sportsportal.example/" + CoachApiCall.CoachEndpoints.ScheduleEndPointCoach.SCHEDULES_ICAL_FEED_DOT_ASPX + CoachAttribute.QUESTION_MARK
               + CoachAttribute.D + App.DistrictGuid + CoachAttribute.AMPERSAND
               + CoachAttribute.S + currentSSInfo.SchoolID.ToString() + CoachAttribute.AMPERSAND
               + CoachAttribute.SP + currentSSInfo.SportID.ToString() + CoachAttribute.AMPERSAND
               + CoachAttribute.TM + currentSSInfo.TeamID.ToString() + CoachAttribute.AMPERSAND
               + CoachAttribute.TZ + timeZone;
                var iCalPage = App.ViewFactory.CreatePage(AppMode.Coach, ".Coach.SyncCalendarInstructionPageModel", ".Coach.SyncCalendarInstructionPage", false, null, null, null, false, false);
                // Push is not awaited here, so the command completes before navigation finishes.
                Push(iCalPage);
            }
            else
            {
                string iCalURL = "https://app.sportsportal.example/" + CoachApiCall.CoachEndpoints.ScheduleEndPointCoach.SCHEDULES_ICAL_FEED_DOT_ASPX + CoachAttribute.QUESTION_MARK
               + CoachAttribute.D + App.DistrictGuid + CoachAttribute.AMPERSAND
               + CoachAttribute.S + currentSSInfo.SchoolID.ToString() + CoachAttribute.AMPERSAND
               + CoachAttribute.SP + currentSSInfo.SportID.ToString() + CoachAttribute.AMPERSAND
               + CoachAttribute.TM + currentSSInfo.TeamID.ToString() + CoachAttribute.AMPERSAND
               + CoachAttribute.TZ + timeZone;
                App.Utility.SyncAndSubscribeCalendar(iCalURL);
            }
            return;
        }));

        public Command AddNewCommand => _AddNewCommand ?? (_AddNewCommand = new Command(async () =>
        {
            if (!(await IsInternetAvailableAsync()))
                return;

            // After a search across all schools, the shared criteria are cleared so the new-item
            // page does not receive them through App.SchedulePreSelectedValues; for narrower
            // searches they stay set.
            if (currentSSInfo != null && currentSSInfo.AllSchoolSearch)
            {
                App.SchedulePreSelectedValues = null;
            }

            // Resets the shared state that TapHandler sets, so an item tapped earlier is not
            // carried into the new page.
            App.EditMode_Schedule = false;
            App.SelectedSchedule = null;
            if (IsPractice)
            {
                // The argument array holds one null element in the slot where TapHandler passes
                // the tapped practice.
                var practiceModel = App.ViewFactory.CreatePageWithGrid(AppMode.Coach, ".Coach.PracticePageModel", ".Coach.PracticePage", true, new object[] { null }, null, null, true, false);
                await Push(practiceModel);
            }
            else
            {
                // New games open on ScheduleDetailPage in AD mode and on EditEventPage otherwise,
                // each with true as the argument, while TapHandler opens the same pages with
                // false.
                if (App.CoachAppMode == ModeType.AD)
                {
                    var scheduleModel = App.ViewFactory.CreatePageWithGrid(AppMode.Coach, ".Coach.ScheduleDetailPageModel", ".Coach.ScheduleDetailPage", true, new object[] { true }, null, null, true, false);
                    await Push(scheduleModel);
                }
                else
                {
                    var eventModel = App.ViewFactory.CreatePageWithGrid(AppMode.Coach, ".Coach.EditEventPageModel", ".Coach.EditEventPage", true, new object[] { true }, null, null, true, false);
                    await Push(eventModel);
                }
            }

            return;
        }));
        /// <summary>
        /// Returns before showing the loading indicator when offline. Otherwise it fetches games or
        /// practices for currentSSInfo, and an exception is logged with the earlier lists left as
        /// they were.
        /// </summary>
        public async Task SearchScheduleTask()
        {
            if (!(await IsInternetAvailableAsync()))
                return;
            ShowLoading();
            try
            {
                // The game branch maps each API result into a new collection and assigns it in one
                // step, so the bound list is replaced once rather than growing row by row.
                if (!IsPractice)
                {
                    // A null reply leaves ScheduleList and SearchResultCount unchanged.
                    var results = await ScheduleApiCallCoach.Get().SearchScheduleTask(currentSSInfo);

                    if (results != null)
                    {
                        var tempScheduleEvents = new ObservableCollection<ScheduleMobile>();
                        // Row index, used only to alternate background colours.
                        int i = 0;
                        foreach (var result in results)
                        {
                            // Rows 0, 2, 4 get the grey even-row colour and rows 1, 3 the view
                            // background. StartTime and EndTime are the time-of-day parts of the
                            // two dates. FullAddress is the address, a comma, then city, state and
                            // zip separated by spaces. GameTitle drops its last three characters,
                            // so a shorter title makes Substring throw, and the catch logs it with
                            // nothing assigned. The Original* members keep the loaded facility,
                            // opponent, notes, start date and details beside the editable copies.
                            var schedule = new ScheduleMobile
                            {
                                ID = result.ID,
                                AdminID = result.AdminID,
                                CreatorID = result.CreatorID,
                                StartDate = result.StartDate,
                                EndDate = result.EndDate,
                                StartTime = result.StartDate.TimeOfDay,
                                EndTime = result.EndDate.TimeOfDay,
                                StartTBD = result.StartTBD,
                                EndTBD = result.EndTBD,
                                FacilityName = result.FacilityName,
                                HomeVenueID = result.HomeVenueID,
                                AwayVenueID = result.AwayVenueID,
                                FullAddress = $"{result.Address}, {result.City} {result.State} {result.Zip}",
                                SportName = result.SportName,
                                SportID = result.SportID,
                                GameTitle = result.GameTitle.Substring(0, result.GameTitle.Length - 3),
                                TeamID = result.TeamID,
                                TeamName = result.TeamName,
                                OppTeamName = result.OppTeamName,
                                Record = result.Record,
                                Location = result.Location,
                                SpecialNotes = result.SpecialNotes,
                                GameType = result.GameType,
                                Bus_Arrival_Time = result.Bus_Arrival_Time,
                                Bus_Departure_Time = result.Bus_Departure_Time,
                                Student_Dismissal_Time = result.Student_Dismissal_Time,
                                GameNotes = result.GameNotes,
                                SchoolName = result.SchoolName,
                                SchoolID = result.SchoolID,
                                LevelName = result.LevelName,
                                LevelID = result.LevelID,
                                OwnScore = result.OwnScore,
                                OppScore = result.OppScore,
                                GameSummary = result.GameSummary,
                                Televised = result.Televised,
                                BackgroundColor = i % 2 == 0 ? AppColors.LIST_BG_EVEN_ROW_GREY_COLOR : AppColors.VIEW_BG_COLOR,
                                OriginalFacilityName = result.FacilityName,
                                OriginalOppTeamName = result.OppTeamName,
                                OriginalSpecialNotes = result.SpecialNotes,
                                OriginalStartDate = result.StartDate,
                                OriginalDetails = result.Details,
                                HaveSaveAccess = result.HaveSaveAccess,
                                SchoolLevel = result.SchoolLevel,
                                DistrictID = result.DistrictID,
                                LevelShortName = result.LevelShortName,
                                IsCanceledGame = result.IsCanceledGame,
                                GameAttachmentId = result.GameAttachmentId,
                                Details = result.Details,
                                Type = result.Type,
                                RescheduledMessage = result.RescheduledMessage
                            };
                            tempScheduleEvents.Add(schedule);
                            i++;
                        }

                        ScheduleList = tempScheduleEvents;
                        // The count is followed by one space when it is above one and by two
                        // spaces otherwise: three results give "3 " plus the text, while one or
                        // zero give "1  " or "0  " plus the text.
                        SearchResultCount = (ScheduleList.Count().ToString() + (ScheduleList.Count() > 1 ? " " + AppResources.ResultFound : "  " + AppResources.ResultFound));

                    }
                }
                else
                {
                    // Practices come back ready to bind and are assigned directly; a null reply
                    // sets PracticeList to null and leaves the count as it was.
                    PracticeList = await ScheduleApiCallCoach.Get().GetPracticeSchedules(currentSSInfo);
                    if (PracticeList != null)
                        SearchResultCount = (PracticeList.Count().ToString() + (PracticeList.Count() > 1 ? " " + AppResources.ResultFound : "  " + AppResources.ResultFound));
                }
            }
            catch (Exception ex)
            {
               HideLoading();
                App.GlobalLog(ex, $"{NewRelicConstant.SCHEDULE_SEARCH_DETAIL_PAGEMODEL}{NewRelicConstant.DOT}{NewRelicConstant.SEARCH_SCHEDULE_TASK}");
            }
            // Reached after success and after a caught exception, so the loading indicator is
            // dismissed on both paths.
            HideLoading();
        }

        /// <summary>
        /// Replaced whole by SearchScheduleTask rather than edited in place; the setter's
        /// notification is what refreshes the bound list.
        /// </summary>
        private ObservableCollection<RalriVio.Models.ScheduleMobile> _ScheduleList;
        public ObservableCollection<RalriVio.Models.ScheduleMobile> ScheduleList
        {
            get => _ScheduleList;
            set
            {
                _ScheduleList = value;
                onPropChange("ScheduleList");
            }
        }

        /// <summary>
        /// Forwards the tapped item to TapHandler, which is async void, so the command returns
        /// before the handler's internet check and navigation finish; the handler catches and logs
        /// its own exceptions.
        /// </summary>
        public Command TapCommand => _TapCommand ?? (_TapCommand = new Command((e) =>
        {
            TapHandler(e);
            return;
        }));

        /// <summary>
        /// Parameter e is the tapped item: a PracticeMobile when IsPractice, otherwise a
        /// ScheduleMobile. Each branch sets the shared selection and edit flag, then pushes a page
        /// without awaiting it.
        /// </summary>
        private async void TapHandler(object e)
        {
            try
            {
                if (!(await IsInternetAvailableAsync()))
                    return;
                // Practice taps open PracticePage in edit mode whether or not the app is in AD
                // mode.
                if (IsPractice)
                {
                    if (e != null)
                        _SelectedPractice = (PracticeMobile)e;
                    App.EditMode_Schedule = true;
                    var practiceModel = App.ViewFactory.CreatePageWithGrid(AppMode.Coach, ".Coach.PracticePageModel", ".Coach.PracticePage", true, new object[] { _SelectedPractice }, null, null, true, false);
                    Push(practiceModel);
                }
                else
                {
                    // In AD mode every game tap sets edit mode; outside AD mode only taps on games
                    // with save access do.
                    if (App.CoachAppMode == ModeType.AD)
                    {
                        App.EditMode_Schedule = true;

                        // Games from another district open the parent-side GameDetailPageModel
                        // with a ScheduleCell built from the tapped schedule and a title made of
                        // the sport name, a dash and the level name.
                        if (this.IsOtherDistrict)
                        {
                            if (e != null)
                                App.SelectedSchedule = (ScheduleMobile)e;
                            ScheduleCell scheduleCell = new ScheduleCell
                            {
                                ScheduleID = CommonHelper.ConvertToString(App.SelectedSchedule.ID),
                                SchoolID = CommonHelper.ConvertToString(App.SelectedSchedule.SchoolID),
                                SportName = App.SelectedSchedule.SportName,
                                StartDate = CommonHelper.ConvertToString(App.SelectedSchedule.StartDate),
                                EndDate = CommonHelper.ConvertToString(App.SelectedSchedule.EndDate),
                                EndTime = CommonHelper.ConvertToString(App.SelectedSchedule.EndTime),
                                Description = App.SelectedSchedule.GameTitle,
                                SpecialNotes = App.SelectedSchedule.SpecialNotes,
                                Address = App.SelectedSchedule.FullAddress,
                                Summary = App.SelectedSchedule.GameSummary,
                                TeamScore = App.SelectedSchedule.OwnScore,
                                OpponentScore = App.SelectedSchedule.OppScore,
                                StudentDismissalTime = CommonHelper.ConvertToString(App.SelectedSchedule.StudentDissmissalTime_Date),
                                BusDepartureTime = CommonHelper.ConvertToString(App.SelectedSchedule.BusDepartureTime_Date),
                                BusReturnTime = CommonHelper.ConvertToString(App.SelectedSchedule.BusReturnTime_Date),
                                Location = App.SelectedSchedule.Location,
                                SchoolIDInt = App.SelectedSchedule.SchoolID,
                                SportIDInt = App.SelectedSchedule.SportID,
                                TeamIDInt = App.SelectedSchedule.TeamID,
                                SchoolName = App.SelectedSchedule.SchoolName,
                                FacilityName = App.SelectedSchedule.FacilityName,
                                StartTBD = App.SelectedSchedule.StartTBD,
                                EndTBD = App.SelectedSchedule.EndTBD,
                                LevelName = App.SelectedSchedule.LevelName,
                                GameAttachmentId = App.SelectedSchedule.GameAttachmentId,
                                StartDateTimeOffset = App.SelectedSchedule.StartDate,
                                EndDateTimeOffset = App.SelectedSchedule.EndDate
                            };
                            // Reads the offset assigned from StartDate just above and converts it
                            // to device-local time; the end is converted the same way two lines
                            // below.
                            scheduleCell.startDateTime = scheduleCell.StartDateTimeOffset.Value.LocalDateTime;
                            // TBD starts show "TBA"; otherwise a 12-hour time with a leading zero,
                            // so 15:05 local time becomes "03:05 PM" under an English culture.
                            scheduleCell.StartTime = scheduleCell.StartTBD ? "TBA" : scheduleCell.startDateTime.ToString("hh:mm tt");
                            scheduleCell.endDateTime = scheduleCell.EndDateTimeOffset.Value.LocalDateTime;
                            Push(".Parent.GameDetailPageModel", true, new object[] { scheduleCell, scheduleCell.SportName + " - " + scheduleCell.LevelName }, null, true, false);
                        }
                        else
                        {
                            // Both branches open ScheduleDetailPage with false; they differ only
                            // in whether the tapped schedule is also kept in _SelectedSchedule.
                            if (!((ScheduleMobile)e).HaveSaveAccess)
                            {
                                if (e != null)
                                    App.SelectedSchedule = (ScheduleMobile)e;
                               
                                var searchDetailPage = App.ViewFactory.CreatePageWithGrid(AppMode.Coach, ".Coach.ScheduleDetailPageModel", ".Coach.ScheduleDetailPage", true, new object[] { false }, null, null, true, false);
                                Push(searchDetailPage);
                            }
                            else
                            {
                                if (e != null)
                                    _SelectedSchedule = (ScheduleMobile)e;
                                App.SelectedSchedule = _SelectedSchedule;
                               
                                var searchDetailPage = App.ViewFactory.CreatePageWithGrid(AppMode.Coach, ".Coach.ScheduleDetailPageModel", ".Coach.ScheduleDetailPage", true, new object[] { false }, null, null, true, false);
                                Push(searchDetailPage);
                            }
                           
                        }
                    }
                    else
                    {
                        // Without save access the event page opens with App.EditMode_Schedule left
                        // at whatever value it already had; with access it is set to true first.
                        if (!((ScheduleMobile)e).HaveSaveAccess)
                        {
                            if (e != null)
                                App.SelectedSchedule = (ScheduleMobile)e;

                            var eventModel = App.ViewFactory.CreatePageWithGrid(AppMode.Coach, ".Coach.EditEventPageModel", ".Coach.EditEventPage", true, new object[] { false }, null, null, true, false);

                            Push(eventModel);

                        }
                        else
                        {
                            if (e != null)
                                _SelectedSchedule = (ScheduleMobile)e;
                            App.SelectedSchedule = _SelectedSchedule;
                            App.EditMode_Schedule = true;
                            var eventModel = App.ViewFactory.CreatePageWithGrid(AppMode.Coach, ".Coach.EditEventPageModel", ".Coach.EditEventPage", true, new object[] { false }, null, null, true, false);

                            Push(eventModel);
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, $"{NewRelicConstant.SCHEDULE_SEARCH_DETAIL_PAGEMODEL}{NewRelicConstant.DOT}{NewRelicConstant.TAP_COMMAND}");
            }
        }

        /// <summary>
        /// Practice results, bound when IsPractice; SearchScheduleTask assigns the API reply here
        /// directly, so it may be null.
        /// </summary>
        private ObservableCollection<PracticeMobile> _practiceList;
        public ObservableCollection<PracticeMobile> PracticeList
        {
            get => _practiceList;
            set
            {
                _practiceList = value;
                onPropChange("PracticeList");
            }
        }
    }
}
