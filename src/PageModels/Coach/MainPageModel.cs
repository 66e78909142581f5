/*
 * Backs the coach home screen. It loads the signed-in coach's events for a chosen time frame,
 * location and school level, splits them into sport and fine-arts lists, and exposes menu commands
 * that switch to other coach pages. Construction fills the pickers with placeholder first entries.
 * The first OnAppearing runs Init once, which connects SignalR, may open a pending item, then
 * loads the compliance text and the level list. The level, location, time frame and date setters
 * start GetEventsMobile only once a level is selected. State is shared with the rest of the app
 * through static App members such as CurrentUser, CoachAppMode and SelectedSchedule.
 */
using LorvaRel.Objects;
using LorvaRel.Objects.Enums;
using RalriVio.CoachApiCall;
using RalriVio.Enums;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using RalriVio.Models;
using RalriVio.PageModels.Shared;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Newtonsoft.Json;

namespace RalriVio.PageModels.Coach
{
    public class MainPageModel : BasePageModel
    {
        /// <summary>
        /// When true, initStep2 first reloads the user's details, and the attendance permissions if
        /// none are loaded, before compliance and levels load.
        /// </summary>
        private bool _doGetUserDetailInfo = false;

        private string _ComplianceText;
        private bool _isQuickActionVisible = false;


        //footer
        private string _FooterText = "";
        private bool _FooterVisible = false;
        private double _FooterHeight = 0;

        /// <summary>
        /// Guards Init so its setup runs only on the first appearance of this instance; later
        /// OnAppearing calls return early.
        /// </summary>
        bool first = true;

        private bool _PickerVisible = true;

        private ObservableCollection<ScheduleMobile> _EventListItemSource;
        private ObservableCollection<ScheduleMobile> _fineArtsList;
        /// <summary>
        /// Height given to the footer while the zero-events message shows; SetFooter puts it back
        /// to 0 when hidden.
        /// </summary>
        int FooterHeightValue = 140;
        private ObservableCollection<ScheduleMobile> _sportsGamesList;

        public MainPageModel(bool doGetUserDetailInfo = false)
             : base(true)
        {
            // Marks this as a root page that shows the logo rather than the title.
            IsNotRootPage = false;
            PageTitle = "Home";
            ShowLogo = true;
            ShowTitle = false;
            _doGetUserDetailInfo = doGetUserDetailInfo;
            // Dims the health messenger button when the user lacks access; HealthMsgCmd still
            // responds and shows an alert in that case.
            HealthMessengerOpacity = App.CurrentUser.AllowHealthMessenger ? 1 : 0.5;
            InitButtons();

            // Each ID doubles as a day count. GetEventsMobile adds it to the start date, so ID 7
            // asks for events from the start day up to seven days later.
            TimeFrame = new ObservableCollection<IDValuePair> {
                 new IDValuePair { ID = 1, Value = AppResources.Today },
                new IDValuePair { ID = 7, Value = AppResources.SevenDays },
                new IDValuePair { ID = 14, Value = AppResources.FourteenDays },
                new IDValuePair { ID = 30, Value = AppResources.ThirtyDays }
            };
            // Selecting Today here also sets Date to now through the setter. No fetch happens yet
            // because SelectedSchoolLevel is still null.
            SelectedTimeFrame = TimeFrame.Where(x => x.ID == 1).FirstOrDefault();
            FineArtsList = new ObservableCollection<ScheduleMobile>();
            SportsGamesList = new ObservableCollection<ScheduleMobile>();

            EventListItemSource = new ObservableCollection<ScheduleMobile>();
            ComplianceText = string.Empty;

            //footer
            FooterText = string.Empty;
            FooterVisible = false;
            FooterHeight = 0;

            // The first entry is a placeholder. GetEventsMobile maps it to location ID -1, while
            // Home and Away map to 1 and 2.
            _LocationList = new ObservableCollection<string>() {  AppResources.Location, AppResources.Home,AppResources.Away};
            // Runs the SelectedLocation setter, which does not fetch yet because no level is
            // selected.
            SelectedLocation = LocationList.First();
            SchoolLevelList = new ObservableCollection<IDValuePair>();

            this.IsLanguageImageVisible = true;

            var langogecode = App.Settings.GetAppLocale();

            // Only en-US and es-ES pick a flag image; any other locale leaves LanguageImageSource
            // as it was.
            if (Helpers.CommonHelper.AreStringsEqual(langogecode, "en-US"))
            {
                this.LanguageImageSource = "flag_usa.png";
            }
            else if (Helpers.CommonHelper.AreStringsEqual(langogecode, "es-ES"))
            {
                this.LanguageImageSource = "flag_spain.png";
            }

            ManageQuickActionView();

            this.HomeImg = "home_blue_icon.png";
        }
        /// <summary>
        /// Quick actions show only when Constants.CheckIfUserCanEdit approves the stored user type
        /// with argument 4. The method awaits nothing, so it completes synchronously.
        /// </summary>
        async void ManageQuickActionView()
        {
            this.IsQuickActionVisible = Constants.CheckIfUserCanEdit(App.Settings.GetUserType(), 4);
        }


        public async override void OnAppearing(params object[] o)
        {
            base.OnAppearing(o);
            this.ShowRatePopup();
            // Init is queued on the main thread and not awaited, so OnAppearing returns before
            // loading finishes. Init's own first flag keeps repeated appearances from rerunning
            // it.
            _ = MainThread.InvokeOnMainThreadAsync(async () =>
            {
                await Init();
            });
        }


        /// <summary>
        /// Creates the shared SignalR helper if none exists and connects it. Every branch then ends
        /// in initStep2. Only the branch with both pending values first awaits OpenPendingStuff, so
        /// a pending item is opened before compliance and levels load.
        /// </summary>
        public async Task Init()
        {
            if (!first)
            {
                return;
            }

            first = false;

            if (App.SignalR == null)
            {
                App.SignalR = new LorvaRel.Helpers.SignalRHelper();
            }
            App.SignalR.ConnectToMessageHub();

            if (!string.IsNullOrEmpty(App.PendingIDToOpen) && !string.IsNullOrEmpty(App.PendingTypeID))
            {
                await OpenPendingStuff();
                _ = initStep2();
            }
            else if (!string.IsNullOrEmpty(App.ChatID) && App.isIOS)
            {
                _ = initStep2();
            }

            else
            {
                _ = initStep2();
            }
        }

        /// <summary>
        /// Opens an item whose ID and type were stored on App before this page appeared.
        /// </summary>
        private async Task OpenPendingStuff()
        {
            try
            {
                // A type that cannot be parsed becomes -1, which matches no case below, so it is
                // ignored.
                int typeID = -1;
                try
                {
                    typeID = CommonHelper.ConvertToInteger(App.PendingTypeID);
                }
                catch (Exception)
                {
                    typeID = -1;
                }
                // Only the four schedule-like types open the item and clear App.PendingIDToOpen
                // and App.PendingTypeID; any other type leaves both values set.
                switch (typeID)
                {
                    case (int)Constants.SGModeType.SingleGame:
                    case (int)Constants.SGModeType.Schedule:
                    case (int)Constants.SGModeType.Event:
                    case (int)Constants.SGModeType.FineArtsEvent:
                        await App.GetSingleGameMobileByGuid(App.PendingIDToOpen);
                        App.PendingIDToOpen = string.Empty;
                        App.PendingTypeID = string.Empty;
                        break;
                }
            }
            catch (Exception e)
            {
                // Failures are logged and swallowed, so Init still goes on to initStep2.
                App.GlobalLog(e, Helpers.NewRelicConstant.MAIN_PAGEMODEL + Helpers.NewRelicConstant.DOT + Helpers.NewRelicConstant.OPEN_PENDING_STUFF);
            }
        }

        /// <summary>
        /// The two loads at the end are started without being awaited, so they run side by side.
        /// Each one catches and logs its own exceptions.
        /// </summary>
        private async Task initStep2()
        {

            if (_doGetUserDetailInfo)
            {
                await App.GetUserDetailInfo();
                // Attendance permissions are requested only when none are loaded yet.
                if (App.Attendance == null)
                {
                    await App.GetAttendanceTrackerPermissions();
                }
            }
            GetUserCompliance();
            getSchoolLevelList();
        }
        public string ComplianceText
        {
            get { return _ComplianceText; }
            set
            {
                _ComplianceText = value;
                onPropChange("ComplianceText");
            }
        }

        public bool IsQuickActionVisible
        {
            get { return _isQuickActionVisible; }
            set
            {
                _isQuickActionVisible = value;
                onPropChange("IsQuickActionVisible");
            }
        }

        public string FooterText
        {
            get { return _FooterText; }
            set
            {
                _FooterText = value;
                onPropChange("FooterText");
            }
        }

        public bool FooterVisible
        {
            get { return _FooterVisible; }
            set
            {
                _FooterVisible = value;
                onPropChange("FooterVisible");
            }
        }

        public double FooterHeight
        {
            get { return _FooterHeight; }
            set
            {
                _FooterHeight = value;
                onPropChange("FooterHeight");
            }
        }



        public bool PickerVisible
        {
            get { return _PickerVisible; }
            set
            {
                _PickerVisible = value;
                onPropChange("PickerVisible");
            }
        }




        //Event List View
        public ObservableCollection<ScheduleMobile> EventListItemSource
        {
            get { return _EventListItemSource; }
            set
            {
                _EventListItemSource = value;
                onPropChange("EventListItemSource");
            }
        }

        public ObservableCollection<ScheduleMobile> FineArtsList
        {
            get { return _fineArtsList; }
            set
            {
                _fineArtsList = value;
                onPropChange("FineArtsList");
            }
        }

        public ObservableCollection<ScheduleMobile> SportsGamesList
        {
            get { return _sportsGamesList; }
            set
            {
                _sportsGamesList = value;
                onPropChange("SportsGamesList");
            }
        }



        /// <summary>
        /// Replaces the sport and fine-arts lists and refetches. Unlike the setters, this call does
        /// no level check, so SelectedSchoolLevel must already be set; otherwise reading its ID
        /// inside GetEventsMobile throws and the error alert shows.
        /// </summary>
        public void resetCache()
        {
            FineArtsList = new ObservableCollection<ScheduleMobile>();
            SportsGamesList = new ObservableCollection<ScheduleMobile>();
            GetEventsMobile();
        }

        /// <summary>
        /// True shows the zero-events message at FooterHeightValue; false clears the text and
        /// collapses the footer to height 0.
        /// </summary>
        void SetFooter(bool IsVisible)
        {
            if (IsVisible == true)
            {
                FooterText = AppResources.ZeroEventsFound;
                FooterVisible = true;
                FooterHeight = FooterHeightValue;

            }
            else
            {
                FooterText = string.Empty;
                FooterVisible = false;
                FooterHeight = 0;
            }
        }
        private ScheduleMobile _SelectedSchedule;

        public ScheduleMobile SelectedSchedule
        {
            get { return _SelectedSchedule; }
            set
            {
                _SelectedSchedule = value;
                onPropChange("SelectedSchedule");
            }
        }


        /// <summary>
        /// Holds one TimeFrame entry; its ID is the day span used by GetEventsMobile.
        /// </summary>
        IDValuePair _selectedTimeFrame;


        public IDValuePair SelectedTimeFrame
        {
            get
            {
                return _selectedTimeFrame;
            }
            set
            {
                // The field is stored before Date is set because the Date setter can start a fetch
                // that reads SelectedTimeFrame.ID. The value must not be null, since its Value is
                // read right away.
                _selectedTimeFrame = value;
                // The picker shows only when the option's text equals the localized "Today"
                // resource text.
                PickerVisible = (CommonHelper.AreStringsEqual(value.Value, AppResources.Today));

                if (CommonHelper.AreStringsEqual(value.Value, AppResources.Today))
                {
                    // Choosing Today resets the picker date to now. Other spans keep the old Date,
                    // which GetEventsMobile ignores for them.
                    this.Date = DateTime.Now;
                }

                // Refetches for the new span once a level exists.
                if (SelectedSchoolLevel != null) GetEventsMobile();

                onPropChange("SelectedTimeFrame");
            }
        }

        public ObservableCollection<IDValuePair> TimeFrame
        {
            get;
            set;
        }


        private ObservableCollection<IDValuePair> _SchoolLevelList;

        public ObservableCollection<IDValuePair> SchoolLevelList
        {
            get { return _SchoolLevelList; }
            set
            {
                _SchoolLevelList = value;
                onPropChange("SchoolLevelList");
            }
        }

        /// <summary>
        /// Exposed read-only; its contents are fixed in the constructor.
        /// </summary>
        private ObservableCollection<String> _LocationList;

        public ObservableCollection<String> LocationList
        {
            get { return _LocationList; }
        }


        private string _SelectedLocation;

        public string SelectedLocation
        {
            get { return _SelectedLocation; }
            set
            {
                _SelectedLocation = value;
                if (SelectedLocation != null && SelectedSchoolLevel != null) GetEventsMobile();
                onPropChange("SelectedLocation");
            }
        }




        private IDValuePair _SelectedSchoolLevel;

        public IDValuePair SelectedSchoolLevel
        {
            get { return _SelectedSchoolLevel; }
            set
            {
                _SelectedSchoolLevel = value;
                // A null level is stored without starting a fetch.
                if (SelectedLocation != null && value != null) GetEventsMobile();
                onPropChange("SelectedSchoolLevel");
            }
        }

        /// <summary>
        /// Loads the coach's school levels and puts a placeholder with ID -1 in front of them.
        /// Selecting that placeholder through the setter starts the first event fetch, so the
        /// initial list is requested with LevelID -1. When offline, or when the call returns null,
        /// the list stays empty and no fetch happens.
        /// </summary>
        private async Task getSchoolLevelList()
        {
            try
            {
                if (!await IsInternetAvailableAsync())
                {
                    return;
                }

                var TeamList = await UserApiCallCoach.Get().GetSchoolLevel(CommonHelper.ConvertToString(App.CurrentUser.UserId));

                if (TeamList != null)
                {
                    var detailsSecond = new ObservableCollection<IDValuePair> { new IDValuePair { ID = -1, Value = AppResources.Level } };


                    foreach (IDValuePair val in TeamList)
                    {
                        detailsSecond.Add(val);
                    }


                    SchoolLevelList = detailsSecond;

                    SelectedSchoolLevel = SchoolLevelList.First();
                }
            }
            catch (Exception e)
            {
                App.GlobalLog(e, Helpers.NewRelicConstant.MAIN_PAGEMODEL + Helpers.NewRelicConstant.DOT + Helpers.NewRelicConstant.GET_SCHOOL_LEVEL_LIST);
            }
        }


        /// <summary>
        /// Builds an EventSearchInfo from the current pickers, calls the coach schedule API and
        /// rebuilds the three event lists. Offline it returns before showing the loading indicator;
        /// every other path hides the indicator again.
        /// </summary>
        public async Task GetEventsMobile()
        {
            if (!await IsInternetAvailableAsync())
            {
                return;
            }

            ShowLoading();
            try
            {
                int locationID = -1;

                string SelectedLocationValue = string.Empty;

                // SelectedLocation holds localized text, so it is compared with the resource
                // strings and turned into a fixed key before mapping to an ID. The placeholder
                // matches neither and stays at -1.
                if (SelectedLocation == AppResources.Home)
                {
                    SelectedLocationValue = "Home";
                }
                else if (SelectedLocation == AppResources.Away)
                {
                    SelectedLocationValue = "Away";
                }

                switch (SelectedLocationValue)
                {
                    case "Home": locationID = 1; break;
                    case "Away": locationID = 2; break;
                    default: break;
                }
                // Only Today uses the picker date; the longer spans always start at the current
                // day. Both are cut to midnight, so with ID 14 the range runs from midnight of the
                // start day to midnight fourteen days later.
                DateTime startDate = SelectedTimeFrame.ID == 1 ? (Date.Date) : DateTime.Now.Date;

                EventSearchInfo Search_EventInfo = new EventSearchInfo
                {
                    UserGuid = App.CurrentUser.UserGuid,
                    Start = startDate,
                    End = startDate.AddDays(SelectedTimeFrame.ID),
                    LevelID = (SelectedSchoolLevel as IDValuePair).ID,
                    LocationID = locationID
                };
                var TodaysEvents = await ScheduleApiCallCoach.Get().GetTodaysEventsMobile(Search_EventInfo);


                // When the call returns null, the old lists stay and only the loading indicator is
                // hidden.
                if (TodaysEvents != null)
                {
                    // The response is turned into a string and parsed as JSON into API items. Each
                    // item is then copied field by field into a display item.
                    List<ScheduleMobileApi> listToday = JsonConvert.DeserializeObject<List<ScheduleMobileApi>>(CommonHelper.ConvertToString(TodaysEvents));

                    ObservableCollection<ScheduleMobile> List = new ObservableCollection<ScheduleMobile>();

                    // num is the row index in server order and picks the alternating background:
                    // even rows grey, odd rows the view color. Colors are set here, before the
                    // split into sport and fine-arts lists.
                    int num = 0;
                    foreach (var item in listToday)
                    {
                        // Outside Sport mode a GameTitle is cut before its first " (", so "Spring
                        // Concert (Band)" becomes "Spring Concert"; titles without " (" are kept
                        // whole. The Original* fields hold copies of the same server values under
                        // separate names.
                        List.Add(new ScheduleMobile()
                        {
                            ID = item.ID,
                            AdminID = item.AdminID,
                            CreatorID = item.CreatorID,
                            StartDate = item.StartDate,
                            EndDate = item.EndDate,
                            StartTime = item.StartDate.TimeOfDay,
                            EndTime = item.EndDate.TimeOfDay,
                            StartTBD = item.StartTBD,
                            EndTBD = item.EndTBD,
                            FacilityName = item.FacilityName,
                            HomeVenueID = item.HomeVenueID,
                            AwayVenueID = item.AwayVenueID,
                            FullAddress = item.Address + ", " + item.City + " " + item.State + " " + item.Zip,
                            SportName = item.SportName,
                            SportID = item.SportID,
                            GameTitle = App.CoachAppMode == ModeType.Sport || item.GameTitle.IndexOf(" (") < 0 ? item.GameTitle : item.GameTitle.Substring(0, item.GameTitle.IndexOf(" (")),
                            TeamID = item.TeamID,
                            TeamName = item.TeamName,
                            OppTeamName = item.OppTeamName,
                            Record = item.Record,
                            Location = item.Location,
                            SpecialNotes = item.SpecialNotes,
                            GameType = item.GameType,
                            Bus_Arrival_Time = item.Bus_Arrival_Time,
                            Bus_Departure_Time = item.Bus_Departure_Time,
                            Student_Dismissal_Time = item.Student_Dismissal_Time,
                            GameNotes = item.GameNotes,
                            SchoolName = item.SchoolName,
                            SchoolID = item.SchoolID,
                            LevelName = item.LevelName,
                            LevelID = item.LevelID,
                            OwnScore = item.OwnScore,
                            OppScore = item.OppScore,
                            GameSummary = item.GameSummary,
                            Televised = item.Televised,
                            BackgroundColor = num % 2 == 0 ? AppColors.LIST_BG_EVEN_ROW_GREY_COLOR : AppColors.VIEW_BG_COLOR
                            ,OriginalFacilityName = item.FacilityName
                            ,OriginalOppTeamName = item.OppTeamName
                            ,OriginalSpecialNotes = item.SpecialNotes
                            ,OriginalStartDate = item.StartDate
                            ,OriginalDetails = item.Details
                            ,HaveSaveAccess = item.HaveSaveAccess
                            ,SchoolLevel = item.SchoolLevel
                            ,DistrictID = item.DistrictID
                            ,LevelShortName = item.LevelShortName
                            ,IsCanceledGame = item.IsCanceledGame
                            ,GameAttachmentId = item.GameAttachmentId,
                            ModeType = item.ModeType,
                            Details = item.Details,
                            Type = item.Type,
                            RescheduledMessage = item.RescheduledMessage
                        });
                        num++;
                    }
                    // New collections replace the old ones, so bound views get a fresh list
                    // through the property setters.
                    EventListItemSource = new ObservableCollection<ScheduleMobile>();
                    FineArtsList = new ObservableCollection<ScheduleMobile>();
                    SportsGamesList = new ObservableCollection<ScheduleMobile>();

                    foreach (var eventList in List)
                    {
                        // Every item whose ModeType is not Sport goes to FineArtsList.
                        if (eventList.ModeType == ModeType.Sport)
                            SportsGamesList.Add(eventList);
                        else
                            FineArtsList.Add(eventList);
                    }

                    // With the fine-arts switch on, only the list for the current app mode shows.
                    // With it off, sports items come first, then fine-arts items, in one new
                    // collection.
                    if (App.ShowFineArtsSwitch)
                    {
                        EventListItemSource = App.CoachAppMode == ModeType.Sport? SportsGamesList: FineArtsList;
                    }
                    else
                    {
                        EventListItemSource = new ObservableCollection<ScheduleMobile>(SportsGamesList.ToList().Concat(FineArtsList));
                    }
                    
                    // An empty result shows the zero-events footer.
                    SetFooter(EventListItemSource.Count == 0);

                    HideLoading();
                }
                else
                {
                    HideLoading();
                }
            }
            catch (Exception e)
            {
                // AlertAsync is not awaited, so the loading indicator hides and the error is
                // logged while the alert is still showing.
                AlertAsync(AppResources.ErrorLoadingEventPleaseTryAgain);
                HideLoading();
                App.GlobalLog(e, Helpers.NewRelicConstant.MAIN_PAGEMODEL + Helpers.NewRelicConstant.DOT + Helpers.NewRelicConstant.GET_EVENTS_MOBILE);
            }
        }



        /// <summary>
        /// Sets ComplianceText from the API reply. A reply whose string form is "true" in any
        /// letter case gives the in-compliance message; anything else gives the out-of-compliance
        /// one. Offline, or when the reply is null, the text keeps its previous value, which is
        /// empty at start.
        /// </summary>
        private async Task GetUserCompliance()
        {
            try
            {
                if (!await IsInternetAvailableAsync())
                {
                    return;
                }

                var jsonObject = await UserApiCallCoach.Get().GetUserCompliance(CommonHelper.ConvertToString(App.CurrentUser.UserGuid));

                if (jsonObject != null)
                {
                    if (CommonHelper.AreStringsEqual(CommonHelper.ConvertToString(jsonObject).ToLower(), "true"))
                    {


                        ComplianceText = AppResources.AllYourFormsAreInCompliance;
                    }
                    else
                    {
                        ComplianceText = AppResources.OneOrMoreOfYourFormsAreOutOfCompliance;
                    }
                }
            }
            catch (Exception e)
            {
                App.GlobalLog(e, Helpers.NewRelicConstant.MAIN_PAGEMODEL + Helpers.NewRelicConstant.DOT + Helpers.NewRelicConstant.GET_USER_COMPLIANCE);
            }
        }




        private DateTime _date;

        public DateTime Date
        {
            get
            {
                return _date;
            }
            set
            {
                _date = value;

                // Changing the date refetches once a level exists. GetEventsMobile uses Date only
                // when the Today span is selected.
                if (SelectedSchoolLevel != null) GetEventsMobile();

                onPropChange("Date");
            }
        }




        private Command _TapCommand;


        /// <summary>
        /// Created once and cached. The command parameter is the tapped item and is handed to
        /// TapHandler.
        /// </summary>
        public Command TapCommand
        {
            get
            {
                return _TapCommand ?? (_TapCommand = new Command(
                (e) =>
                {
                    TapHandler(e);

                }));
            }
        }

        /// <summary>
        /// Opens the tapped ScheduleMobile: the schedule detail page in Sport mode, otherwise the
        /// edit-event page. Both branches set App.EditMode_Schedule to true and
        /// App.SelectedSchedule to the item before creating the page. A parameter of another type
        /// makes the cast throw, which is caught and logged.
        /// </summary>
        private async void TapHandler(object e)
        {

            try
            {
                if (!await IsInternetAvailableAsync())
                {
                    return;
                }

                // Clears the bound selection; the tapped item reaches the next page through
                // App.SelectedSchedule instead.
                SelectedSchedule = null;

                if (App.CoachAppMode == ModeType.Sport)
                {
                    App.EditMode_Schedule = true;
                    App.SelectedSchedule = (ScheduleMobile)e;

                    Page ScheduleDetailPage = App.ViewFactory.CreatePageWithGrid(AppMode.Coach, ".Coach.ScheduleDetailPageModel", ".Coach.ScheduleDetailPage", true, new object[] { false }, null, null, true, false);

                    Push(ScheduleDetailPage);
                }
                else
                {
                    App.EditMode_Schedule = true;
                    App.SelectedSchedule = (ScheduleMobile)e;

                    Page editEvent = App.ViewFactory.CreatePageWithGrid(AppMode.Coach, ".Coach.EditEventPageModel", ".Coach.EditEventPage", true, new object[] { false }, null, null, true, false);

                    Push(editEvent);
                }


            }
            catch (Exception E)
            {
                App.GlobalLog(E, Helpers.NewRelicConstant.MAIN_PAGEMODEL + Helpers.NewRelicConstant.DOT + Helpers.NewRelicConstant.TAP_HANDLER);

            }
        }

        #region Button MenuBar
        private Command _sportMsgCmd;
        public Command SportMsgCmd
        {
            // Cached command that switches the coach main page to the sport messenger.
            get { return _sportMsgCmd ?? (_sportMsgCmd = new Command(() => App.SwitchCoachMainPage(CoachPageType.SportMsg))); }
        }

        private Command _addTreatmentCommand;

        public Command AddTreatmentCommand
        {
            get
            {
                // Add treatment and add injury open the same page model; only the title string in
                // the argument array tells them apart. Both check connectivity first.
                return _addTreatmentCommand ?? (_addTreatmentCommand = new Command(async () =>
                {
                    if (!await IsInternetAvailableAsync())
                    {
                        return;
                    }

                    Push(App.ViewFactory.CreatePageWithGrid(AppMode.Coach, ".Coach.AddInjuryOrTreatmentPageModel", ".Coach.AddInjuryOrTreatmentPage", true, new object[] { AppResources.AddTreatment }, null, null, true, true));
                }));
            }
        }

        private Command _addInjuryCommand;

        public Command AddInjuryCommand
        {
            get
            {
                return _addInjuryCommand ?? (_addInjuryCommand = new Command(async () =>
                {
                    if (!await IsInternetAvailableAsync())
                    {
                        return;
                    }
                    Push(App.ViewFactory.CreatePageWithGrid(AppMode.Coach, ".Coach.AddInjuryOrTreatmentPageModel", ".Coach.AddInjuryOrTreatmentPage", true, new object[] { AppResources.AddInjury }, null, null, true, true));
                }));
            }
        }

        /// <summary>
        /// Has no change notification. This class sets it only in the constructor, from
        /// AllowHealthMessenger.
        /// </summary>
        public double HealthMessengerOpacity { get; set; }

        private Command _healthMsgCmd;
        public Command HealthMsgCmd
        {
            get
            {
                return _healthMsgCmd ?? (_healthMsgCmd = new Command(() =>
                {
                    // Access is checked again on each tap, so a dimmed button shows an alert
                    // instead of switching.
                    if (App.CurrentUser.AllowHealthMessenger)
                        App.SwitchCoachMainPage(CoachPageType.HealthMsg);
                    else
                        AlertAsync(AppResources.YouDoNotHaveAccessToHealthMessenger);
                }));
            }
        }

        private string _messenger_Button;
        //Button for Coach Messenger Menu
        public string Messenger_Button
        {
            get { return _messenger_Button; }
            set
            {
                _messenger_Button = value;
                onPropChange("Messenger_Button");
            }
        }

        private string _schedules_Button;

        //Button for Schedule Menu;
        public string Schedules_Button
        {
            get { return _schedules_Button; }
            set
            {
                _schedules_Button = value;
                onPropChange("Schedules_Button");
            }
        }

        private string _students_Button;
        //Button for Students Menu
        public string Students_Button
        {
            get { return _students_Button; }
            set
            {
                _students_Button = value;
                onPropChange("Students_Button");
            }
        }

        private string _public_Treatment_Button;
        //Button for Public/Treatment Records Menu
        public string Public_Treatment_Button
        {
            get { return _public_Treatment_Button; }
            set
            {
                _public_Treatment_Button = value;
                onPropChange("Public_Treatment_Button");
            }
        }

        private string _performance_Button;

        //Button for PT/Course Tracker Menu
        public string Performance_Button
        {
            get { return _performance_Button; }
            set
            {
                _performance_Button = value;
                onPropChange("Performance_Button");
            }
        }

        /// <summary>
        /// Chooses menu images by App.CoachAppMode: sport images in Sport mode, fine-arts ones
        /// otherwise. ShowPT is false only in FineArts mode, and ShowPTFineArts is always its
        /// opposite.
        /// </summary>
        public void InitButtons()
        {
            Messenger_Button = (App.CoachAppMode == ModeType.Sport) ? "sport_messenager_button.png" : "fineartsmessenger.png";
            Schedules_Button = (App.CoachAppMode == ModeType.Sport) ? "schedule_button.png" : "schedule_red.png";
            Students_Button = (App.CoachAppMode == ModeType.Sport) ? "student_button.png" : "student_red.png";
            Public_Treatment_Button = (App.CoachAppMode == ModeType.Sport) ? "treatment_button.png" : "attendance_button.png";
            Performance_Button = (App.CoachAppMode == ModeType.Sport) ? "performancebutton.png" : "inventorybutton.png";
            ShowPT = (App.CoachAppMode == ModeType.FineArts) ? false : true;
            ShowPTFineArts = !ShowPT;
        }




        #endregion

        #region New Button Menu

        private Command _ScheduleCommand;

        public Command ScheduleCommand
        {
            get
            {
                return _ScheduleCommand ?? (_ScheduleCommand = new Command(
                async () =>
                        {
                            // Switches to the schedule page without the connectivity check the add
                            // commands make.
                            App.SwitchCoachMainPage(CoachPageType.Schedule);
                        }));
            }
        }

        private Command _AthleteCommand;

        public Command AthleteCommand
        {
            get
            {
                return _AthleteCommand ?? (_AthleteCommand = new Command(
                    () =>
                        {
                            // Only this command records the chosen page type in
                            // App.LastKnownSelectedPageType before switching.
                            App.LastKnownSelectedPageType = Helpers.CommonHelper.ConvertToString(CoachPageType.Athlete);
                            App.SwitchCoachMainPage(CoachPageType.Athlete);
                        }));
            }
        }

        private Command _PublicTreatmentModeCommand;

        public Command PublicTreatmentModeCommand
        {
            get
            {
                return _PublicTreatmentModeCommand ?? (_PublicTreatmentModeCommand = new Command(
                async () =>
                        {
                            // When Constants.CheckPublicTreatmentAccess returns true for
                            // App.UserType, an alert shows and the page stays; otherwise the page
                            // switches to public treatment.
                            if (Constants.CheckPublicTreatmentAccess(App.UserType))
                            {
                                AlertAsync(AppResources.YouDoNotHaveAccessToThisFeature);
                                return;
                            }
                            App.SwitchCoachMainPage(CoachPageType.PublicTreatment);
                        }));
            }
        }

        private Command _attendanceModeCommand;

        public Command AttendanceModeCommand
        {
            get
            {
                return _attendanceModeCommand ?? (_attendanceModeCommand = new Command(
                async () =>
                {
                    App.SwitchCoachMainPage(CoachPageType.Attendance);
                }));
            }
        }

        private Command _PublicPTCommand;

        public Command PublicPTCommand
        {
            get
            {
                return _PublicPTCommand ?? (_PublicPTCommand = new Command(
                async () =>
                {
                    // Matches Performance_Button: FineArts mode opens Inventory, and every other
                    // mode opens the performance tracker.
                    if (App.CoachAppMode == ModeType.FineArts)
                    {
                        App.SwitchCoachMainPage(CoachPageType.Inventory);
                    }
                    else
                    {
                        App.SwitchCoachMainPage(CoachPageType.PerformanceTracker);

                    }
                }));
            }
        }

        private Command _openMessengerCMD;

        public Command OpenMessengerCMD
        {
            get
            {
                return _openMessengerCMD ?? (_openMessengerCMD = new Command(
                async () =>
                {
                }));
            }
        }

        private Command _settingCmd;

        public Command SettingCmd
        {
            // Cached command that switches to the settings page.
            get { return _settingCmd ?? (_settingCmd = new Command(
                () => App.SwitchCoachMainPage(CoachPageType.Setting))); }
        }

        #endregion
    }
}
