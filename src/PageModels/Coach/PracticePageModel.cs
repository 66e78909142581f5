/*
 * Backs a page for adding, viewing, editing and deleting one practice: a cascading school → sport
 * → level → team picker chain, a venue picker, start and end date and time with TBD switches, a
 * title and notes. Passing a practice to the constructor opens it locked, with each picker holding
 * just its saved value, and EditCommand unlocks it and reloads schools. Choosing a parent item
 * clears the child lists, then fills the child from a per-parent cache or starts an un-awaited
 * fetch that drops its reply if the parent selection has changed by then. Saving first asks the
 * server whether the venue is free, then posts the practice and refreshes the pages beneath.
 */
using System.Collections.ObjectModel;
using Acr.UserDialogs;
using MvvmHelpers;
using LorvaRel.Objects;
using RalriVio.Models;
using RalriVio.PageModels.Shared;
using LorvaRel.Objects.Enums;
using System.Text.Json;
using System.Runtime.CompilerServices;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using RalriVio.CoachApiCall;

namespace RalriVio.PageModels.Coach
{
    public class PracticePageModel : BasePageModel
    {
        /// <summary>
        /// Starts at the enabled color. The other picker colors are null until the constructor
        /// assigns them.
        /// </summary>
        private Microsoft.Maui.Graphics.Color _FacilityLocationBGColor = AppColors.PICKER_ENABLE_COLOR;

        /// <summary>
        /// A non-null practice selects edit mode and a null one selects add mode. In edit mode the
        /// pickers show the saved values and stay locked until EditCommand. In add mode only the
        /// school picker starts usable, and the rest unlock as the cascade fills them.
        /// </summary>
        public PracticePageModel(PracticeMobile? practice = null) : base(true)
        {
            IsNotRootPage = true;
            PageTitle = AppResources.PracticeDetail;
            ShowLogo = true;
            DeleteBtnVisible = false;
            ShowTitle = false;
            // Labels and placeholders use the school wording only when App.CoachAppMode is School.
            // Every other mode gets the program and activity wording.
            TeamTitle = App.CoachAppMode == ModeType.School ? AppResources.Team : AppResources.Program;
            SportTitle = App.CoachAppMode == ModeType.School ? AppResources.Sport : AppResources.Activity;
            SportPlaceholder = App.CoachAppMode == ModeType.School ? Constants.PICK_A_SPORT : Constants.PICK_AN_ACTIVITY;
            PickerPlaceholder = App.CoachAppMode == ModeType.School ? Constants.PICK_A_TEAM : Constants.PICK_A_PROGRAM;
            // Per-parent caches for the cascade. Each entry starts as an empty collection, meaning
            // "not fetched yet", and is replaced by the fetched list once its loader succeeds.
            SportsOfSchool = new Dictionary<IDValuePair, ObservableCollection<IDValuePair>>();
            LevelsOfSport = new Dictionary<IDValuePair, ObservableCollection<IDValuePair>>();
            TeamsOfLevel = new Dictionary<IDValuePair, ObservableCollection<IDValuePair>>();

            if (practice != null)
            {
                // Set before any selection below, so the selection setters stop right after
                // raising change notification. They do not clear the child lists or start fetches.
                // Within this class the flag is only assigned here.
                App.EditMode_Schedule = true;
                SubTitle = AppResources.EditPractice;
                _selectedPratice = practice;
                // The delete and edit buttons appear only when the practice grants save access.
                DeleteBtnVisible = _selectedPratice.HaveSaveAccess;
                EditBtnVisible = _selectedPratice.HaveSaveAccess;

                // Every hierarchy picker and the venue field start locked and greyed; EditCommand
                // is what unlocks them.
                SchoolEnabled = false;
                SchoolPickerColor = AppColors.DISABLE_GRAY_COLOR;
                SportEnabled = false;
                SportPickerColor = AppColors.DISABLE_GRAY_COLOR;
                LevelEnabled = false;
                LevelPickerColor = AppColors.DISABLE_GRAY_COLOR;
                TeamEnabled = false;
                TeamPickerColor = AppColors.DISABLE_GRAY_COLOR;
                VenueLocationEnabled = false;
                FacilityLocationBGColor = AppColors.DISABLE_GRAY_COLOR;

                // Each list holds only the saved item, so the pickers can display the practice's
                // values without any network call.
                SchoolList_MS = new ObservableCollection<IDValuePair>()
                {
                    new()
                    {
                        ID = _selectedPratice.SchoolId,
                        Value = _selectedPratice.SchoolName
                    }
                };
                SportList_MS = new ObservableCollection<IDValuePair>()
                {
                    new()
                    {
                        ID = _selectedPratice.SportId,
                        Value = _selectedPratice.SportName
                    }
                };
                LevelList_MS = new ObservableCollection<IDValuePair>()
                {
                    new()
                    {
                        ID = _selectedPratice.LevelId,
                        Value = _selectedPratice.LevelName
                    }
                };
                TeamList_MS = new ObservableCollection<IDValuePair>()
                {
                    new()
                    {
                        ID = _selectedPratice.TeamId,
                        Value = _selectedPratice.TeamName
                    }
                };

                // These assignments do not cascade because EditMode_Schedule is already true. The
                // SelectedTeam setter still runs InitEventTitle and builds a title from the four
                // saved values.
                SelectedSchool = SchoolList_MS.First();
                SelectedSport_MS = SportList_MS.First();
                SelectedLevel = LevelList_MS.First();
                SelectedTeam = TeamList_MS.First();

                // Dates keep only the day, and the time of day goes to the TimeSpan properties.
                // Order matters because each setter nudges its counterpart. For a 10:00 to 11:30
                // practice on one day: StartDate drags the still-default EndDate up to that day,
                // StartTime 10:00 exceeds the zero EndTime and pushes it to 10:00, and EndTime
                // 11:30 then lands without touching StartTime.
                StartDate = _selectedPratice.StartDate.Date;
                StartTime = _selectedPratice.StartDate.TimeOfDay;
                StartTBD = _selectedPratice.StartTBD;

                EndDate = _selectedPratice.EndDate.Date;
                EndTime = _selectedPratice.EndDate.TimeOfDay;
                EndTBD = _selectedPratice.EndTBD;

                // Assigned after the selections, so the saved title replaces the one
                // InitEventTitle generated when SelectedTeam was set.
                SpecialNotes = practice.EventNotes;
                PracticeTitle = practice.EventTitle;

                // Save stays hidden until EditCommand unlocks the page.
                ShowSaveBtn = false;
                // init is not awaited. Its synchronous part locks both date pickers, overriding
                // whatever StartTBD and EndTBD just set, before the venue request starts.
                init();
            }
            else
            {
                // Add mode: the pickers below school stay locked until their parent selection
                // resolves.
                SubTitle = AppResources.AddPractice;

                SchoolEnabled = true;
                SchoolPickerColor = AppColors.PICKER_ENABLE_COLOR;
                SportEnabled = false;
                SportPickerColor = AppColors.DISABLE_GRAY_COLOR;
                LevelEnabled = false;
                LevelPickerColor = AppColors.DISABLE_GRAY_COLOR;
                TeamEnabled = false;
                TeamPickerColor = AppColors.DISABLE_GRAY_COLOR;
                PracticeTitle = string.Empty;

                // Empty lists keep the pickers blank until getMySchools publishes the schools.
                SchoolList_MS = new ObservableCollection<IDValuePair>();
                SportList_MS = new ObservableCollection<IDValuePair>();
                LevelList_MS = new ObservableCollection<IDValuePair>();
                TeamList_MS = new ObservableCollection<IDValuePair>();
                SelectedVenueAddress = string.Empty;
                SpecialNotes = string.Empty;

                // Both ends default to the current date and time of day. Setting the start first
                // pulls the end up to it before the end is assigned.
                StartDate = DateTime.Now.Date;
                StartTime = DateTime.Now.TimeOfDay;
                StartTBD = false;


                EndDate = DateTime.Now.Date;
                EndTime = DateTime.Now.TimeOfDay;
                EndTBD = false;

                // Started without being awaited, so the constructor returns while the school list
                // is still loading.
                ShowSaveBtn = true;
                getMySchools();
            }
        }
        /// <summary>
        /// Edit-mode setup: locks both date pickers, then loads the venue options for the saved
        /// school and sport. GetSchedulePickerOptions selects the saved venue by name when its
        /// reply arrives.
        /// </summary>
        private async Task init()
        {
            StartDatePickerEnabled = false;
            SDP_BGColor = AppColors.DISABLE_GRAY_COLOR;

            EndDatePickerEnabled = false;
            EDP_BGColor = AppColors.DISABLE_GRAY_COLOR;

            await GetSchedulePickerOptions();
        }
        private Command? _editCommand;
        private string? _teamTitle;
        private string? _sportTitle;
        private string? _pickerPlaceholder;
        private string? _sportPlaceholder;
        private bool _showSaveBtn;

        /// <summary>
        /// Save button visibility; false in edit mode until EditCommand runs.
        /// </summary>
        public bool ShowSaveBtn
        {
            get => _showSaveBtn;
            set
            {
                _showSaveBtn = value;
                onPropChange(nameof(ShowSaveBtn));
            }
        }

        /// <summary>
        /// Plain auto-property with no change notification. It is assigned only in the constructor.
        /// </summary>
        public bool EditBtnVisible { set; get; }

        /// <summary>
        /// Unlocks the page. The date pickers and the venue field are always enabled, and the four
        /// hierarchy pickers only when the practice has save access. getMySchools, not awaited,
        /// then replaces the single-item school list with the full list and reselects the saved
        /// school. App.EditMode_Schedule is still true at that point, so the SelectedSchool setter
        /// does not rebuild the sport, level and team lists.
        /// </summary>
        public Command EditCommand => _editCommand ?? (_editCommand = new Command(async () =>
        {
            StartDatePickerEnabled = true;
            SDP_BGColor = AppColors.PICKER_ENABLE_COLOR;

            EndDatePickerEnabled = true;
            EDP_BGColor = AppColors.PICKER_ENABLE_COLOR;

            SchoolEnabled = _selectedPratice.HaveSaveAccess;
            SchoolPickerColor = _selectedPratice.HaveSaveAccess ? AppColors.PICKER_ENABLE_COLOR : AppColors.DISABLE_GRAY_COLOR;
            SportEnabled = _selectedPratice.HaveSaveAccess;
            SportPickerColor = _selectedPratice.HaveSaveAccess ? AppColors.PICKER_ENABLE_COLOR : AppColors.DISABLE_GRAY_COLOR;
            LevelEnabled = _selectedPratice.HaveSaveAccess;
            LevelPickerColor = _selectedPratice.HaveSaveAccess ? AppColors.PICKER_ENABLE_COLOR : AppColors.DISABLE_GRAY_COLOR;
            TeamEnabled = _selectedPratice.HaveSaveAccess;
            TeamPickerColor = _selectedPratice.HaveSaveAccess ? AppColors.PICKER_ENABLE_COLOR : AppColors.DISABLE_GRAY_COLOR;
            VenueLocationEnabled = true;
            FacilityLocationBGColor = AppColors.PICKER_ENABLE_COLOR;

            ShowSaveBtn = true;
            getMySchools();
        }));
        /// <summary>
        /// These title and placeholder properties only store the value and raise change
        /// notification.
        /// </summary>
        public string TeamTitle
        {
            get => _teamTitle;
            set
            {
                _teamTitle = value;
                onPropChange(nameof(TeamTitle));
            }
        }
        public string SportTitle
        {
            get => _sportTitle;
            set
            {
                _sportTitle = value;
                onPropChange(nameof(SportTitle));
            }
        }
        public string PickerPlaceholder
        {
            get => _pickerPlaceholder;
            set
            {
                _pickerPlaceholder = value;
                onPropChange(nameof(PickerPlaceholder));
            }
        }
        public string SportPlaceholder
        {
            get => _sportPlaceholder;
            set
            {
                _sportPlaceholder = value;
                onPropChange(nameof(SportPlaceholder));
            }
        }
        /// <summary>
        /// Plain auto-property. It is set in the constructor and raises no change notification.
        /// </summary>
        public bool DeleteBtnVisible { get; set; }

        private Command? _DeleteScheduleCommand;
        /// <summary>
        /// Asks for confirmation, then cancels the practice on the server by ID on behalf of the
        /// current user. Only a reply whose text compares equal to "true" counts as success. A null
        /// or any other reply shows the delete error. On success the page is popped, and when
        /// editing or when preselected schedule values exist, the pages underneath are refreshed.
        /// </summary>
        public Command DeleteScheduleCommand => _DeleteScheduleCommand ?? (_DeleteScheduleCommand = new Command(async () =>
        {
            try
            {
                // Without a connection the command returns without further action.
                if (!await IsInternetAvailableAsync())
                {
                    return;
                }

                // Yes proceeds with the cancellation; No ends the command with nothing changed.
                if (await UserDialogs.Instance.ConfirmAsync(AppResources.AreYouSureYouWantToDeleteThisPractice, AppResources.Confirmation, AppResources.Yes, AppResources.No))
                {
                    try
                    {
                        ShowLoading();
                        // Both the practice ID and the user ID are sent as strings.
                        var resp = await ScheduleApiCallCoach.Get().CancelPracticeById(CommonHelper.ConvertToString(_selectedPratice.PracticeId), CommonHelper.ConvertToString(App.CurrentUser.UserId));
                        HideLoading();
                        if (resp != null)
                        {
                            if (CommonHelper.AreStringsEqual(CommonHelper.ConvertToString(resp), "true"))
                            {
                                await UserDialogs.Instance.AlertAsync(AppResources.DeletingPracticeSuccess);
                                // Marks the app-rating popup to be shown, as a successful update
                                // also does.
                                App.Settings.SetAppRatePopupShow(true);
                                // Popping first means the navigation stack searched below no
                                // longer contains this page.
                                await Navigation.PopAsync();
                                if (App.EditMode_Schedule || App.SchedulePreSelectedValues != null)
                                {
                                    // Pages are found by their runtime type name. Renaming either
                                    // page type silently stops this refresh, with no compile
                                    // error.
                                    var pages = Application.Current.MainPage.Navigation.NavigationStack;
                                    var oPage = pages.Where(p => CommonHelper.AreStringsEqual(p.GetType().Name, "ScheduleSearchResultPage")).FirstOrDefault();
                                    if (oPage != null)
                                    {
                                        var tt = oPage.BindingContext as ScheduleSearchDetailPageModel;
                                        if (tt != null)
                                        {
                                            // Reruns the schedule search on the results page's
                                            // model.
                                            tt?.SearchScheduleTask();
                                        }
                                    }
                                    var MainPage = pages.Where(p => CommonHelper.AreStringsEqual(p.GetType().Name, "MainPage")).FirstOrDefault();
                                    if (MainPage != null)
                                    {
                                        var DD = MainPage.BindingContext as MainPageModel;
                                        if (DD != null)
                                        {
                                            // Resets the main page model's cache.
                                            DD?.resetCache();
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // The reply was not "true", so the practice counts as not deleted.
                                HideLoading();
                                SimpleAlert(AppResources.DeletingPracticeError);
                            }
                        }
                        else
                        {
                            HideLoading();
                            SimpleAlert(AppResources.DeletingPracticeError);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Failures after confirmation hide the spinner, alert and log. The outer
                        // catch only logs, covering the connectivity check and the confirmation
                        // dialog.
                        HideLoading();
                        SimpleAlert(AppResources.DeletingPracticeError);
                        App.GlobalLog(ex, "PracticeViewModel.DeleteScheduleCommand");
                    }
                }
            }
            catch (Exception ex)
            {
                // Logged via App.GlobalLog under a tag built from constants.
                App.GlobalLog(ex, NewRelicConstant.PRACTICE_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.DELETE_SCHEDULE_COMMAND);
            }
        }));
        /// <summary>
        /// Null in add mode and the edited practice otherwise. Many methods branch on it to choose
        /// between matching saved IDs and the auto-selection rules.
        /// </summary>
        public PracticeMobile _selectedPratice { get; set; }
        private string? _subTitle;
        public string SubTitle
        {
            get => _subTitle;
            set
            {
                _subTitle = value;
                onPropChange(nameof(SubTitle));
            }
        }

        /// <summary>
        /// Keys are the item instances registered when the parent's list was fetched, and lookup
        /// uses IDValuePair's equality. Indexing with an item that was never registered throws
        /// KeyNotFoundException. A fetched list always contains its placeholder, so even a parent
        /// with no children counts as loaded afterwards.
        /// </summary>
        Dictionary<IDValuePair, ObservableCollection<IDValuePair>> SportsOfSchool;
        Dictionary<IDValuePair, ObservableCollection<IDValuePair>> LevelsOfSport;
        Dictionary<IDValuePair, ObservableCollection<IDValuePair>> TeamsOfLevel;

        private ObservableCollection<Venue> _HomeVenues;
        private ObservableCollection<Venue> _FacilityItemSource;
        /// <summary>
        /// Venue options. After GetSchedulePickerOptions the first entry is the "--/--" placeholder
        /// with ID -1. The sport setter empties the list when the sport placeholder is chosen.
        /// </summary>
        public ObservableCollection<Venue> FacilityItemSource
        {
            set
            {
                _FacilityItemSource = value;
                onPropChange(nameof(FacilityItemSource));
            }
            get => _FacilityItemSource;
        }
        private Venue _SelectedFacility;
        /// <summary>
        /// Keeps SelectedVenueAddress in step: a venue shows its Address and null clears it. The
        /// "--/--" placeholder has an empty Address, so choosing it also blanks the address.
        /// </summary>
        public Venue SelectedFacility
        {
            set
            {
                _SelectedFacility = value;
                onPropChange(nameof(SelectedFacility));
                if (value != null)
                {
                    SelectedVenueAddress = value.Address;
                }
                else
                {
                    SelectedVenueAddress = string.Empty;
                }
            }
            get => _SelectedFacility;
        }
        private string _SelectedVenueAddress;
        /// <summary>
        /// Shown address of the chosen venue; written by the SelectedFacility setter and cleared on
        /// add.
        /// </summary>
        public string SelectedVenueAddress
        {
            set
            {
                _SelectedVenueAddress = value;
                onPropChange(nameof(SelectedVenueAddress));
            }
            get => _SelectedVenueAddress;
        }
        private string _practiceTitle;
        /// <summary>
        /// Overwritten by InitEventTitle whenever a cascade selection changes, so typed text
        /// survives only until the next picker change.
        /// </summary>
        public string PracticeTitle
        {
            get => _practiceTitle;
            set
            {
                _practiceTitle = value;
                onPropChange(nameof(PracticeTitle));
            }
        }
        private string _SpecialNotes;
        public string SpecialNotes
        {
            get => _SpecialNotes;
            set
            {
                _SpecialNotes = value;
                onPropChange(nameof(SpecialNotes));
            }
        }
        private bool _SchoolEnabled;
        /// <summary>
        /// The Enabled flags and the PickerColor values below are always set in pairs: enabled with
        /// PICKER_ENABLE_COLOR, disabled with DISABLE_GRAY_COLOR.
        /// </summary>
        public bool SchoolEnabled
        {
            get => _SchoolEnabled;
            set
            {
                _SchoolEnabled = value;
                onPropChange(nameof(SchoolEnabled));
            }
        }
        private bool _SportEnabled;
        public bool SportEnabled
        {
            get => _SportEnabled;
            set
            {
                _SportEnabled = value;
                onPropChange(nameof(SportEnabled));
            }
        }
        private bool _LevelEnabled;
        public bool LevelEnabled
        {
            get => _LevelEnabled;
            set
            {
                _LevelEnabled = value;
                onPropChange(nameof(LevelEnabled));
            }
        }
        private bool _TeamEnabled;
        public bool TeamEnabled
        {
            get => _TeamEnabled;
            set
            {
                _TeamEnabled = value;
                onPropChange(nameof(TeamEnabled));
            }
        }
        private Microsoft.Maui.Graphics.Color _SchoolPickerColor;
        public Microsoft.Maui.Graphics.Color SchoolPickerColor
        {
            get => _SchoolPickerColor;
            set
            {
                _SchoolPickerColor = value;
                onPropChange(nameof(SchoolPickerColor));
            }
        }
        private Microsoft.Maui.Graphics.Color _SportPickerColor;
        public Microsoft.Maui.Graphics.Color SportPickerColor
        {
            get => _SportPickerColor;
            set
            {
                _SportPickerColor = value;
                onPropChange(nameof(SportPickerColor));
            }
        }
        private Microsoft.Maui.Graphics.Color _LevelPickerColor;
        public Microsoft.Maui.Graphics.Color LevelPickerColor
        {
            get => _LevelPickerColor;
            set
            {
                _LevelPickerColor = value;
                onPropChange(nameof(LevelPickerColor));
            }
        }
        private Microsoft.Maui.Graphics.Color _TeamPickerColor;
        public Microsoft.Maui.Graphics.Color TeamPickerColor
        {
            get => _TeamPickerColor;
            set
            {
                _TeamPickerColor = value;
                onPropChange(nameof(TeamPickerColor));
            }
        }
        private bool _VenueLocationEnabled;
        /// <summary>
        /// Gates the venue picker. It opens in add mode when venue options arrive, and in edit mode
        /// through EditCommand.
        /// </summary>
        public bool VenueLocationEnabled
        {
            get => _VenueLocationEnabled;
            set
            {
                _VenueLocationEnabled = value;
                onPropChange(nameof(VenueLocationEnabled));
            }
        }
        public Microsoft.Maui.Graphics.Color FacilityLocationBGColor
        {
            get => _FacilityLocationBGColor;
            set
            {
                _FacilityLocationBGColor = value;
                onPropChange(nameof(FacilityLocationBGColor));
            }
        }
        private bool _isPublic;

        public bool IsPublic
        {
            get => _isPublic;
            set
            {
                _isPublic = value;
                onPropChange(nameof(IsPublic));
            }
        }

        /// <summary>
        /// Stores only the date part. Moving the start past the end drags EndDate to the same day,
        /// e.g. end on day 3 with start set to day 5 makes the end day 5. EndDate's own check then
        /// finds the start is not later, which stops the two setters from recursing.
        /// </summary>
        private DateTime _StartDate;
        public DateTime StartDate
        {
            get => _StartDate;
            set
            {
                // Compared with the stored date, so assigning the same day with any time of day
                // does nothing.
                if (value.Date != _StartDate)
                {
                    _StartDate = value.Date;
                    onPropChange(nameof(StartDate));
                    if (value.Date > EndDate.Date)
                    {
                        EndDate = value.Date;
                    }
                }
            }
        }

        private DateTime _EndDate;
        /// <summary>
        /// Stores only the date part. Moving the end before the start pulls StartDate back to that
        /// day. The guard compares the full incoming value, so a value carrying a time of day
        /// passes it and rewrites the same date.
        /// </summary>
        public DateTime EndDate
        {
            get => _EndDate;
            set
            {
                if (_EndDate != value)
                {
                    _EndDate = value.Date;
                    onPropChange(nameof(EndDate));
                    if (value.Date < StartDate.Date)
                    {
                        StartDate = value.Date;
                    }
                }
            }
        }

        private TimeSpan _StartTime;
        /// <summary>
        /// Clamps only when both ends fall on the same day. A start later than the end pushes
        /// EndTime up to it, e.g. StartTime 15:00 with EndTime 14:00 makes EndTime 15:00. On
        /// different days any pair of times is accepted.
        /// </summary>
        public TimeSpan StartTime
        {
            get => _StartTime;
            set
            {
                if (_StartTime != value)
                {
                    _StartTime = value;
                    onPropChange(nameof(StartTime));
                    if (StartDate.Date == EndDate.Date && value > EndTime)
                    {
                        EndTime = value;
                    }
                }
            }
        }
        private TimeSpan _EndTime;
        /// <summary>
        /// Mirror of StartTime. On a single-day range an end earlier than the start pulls StartTime
        /// down to it, e.g. EndTime 09:00 with StartTime 10:00 makes StartTime 09:00. The nested
        /// assignment then sees equal times and stops.
        /// </summary>
        public TimeSpan EndTime
        {
            get => _EndTime;
            set
            {
                if (_EndTime != value)
                {
                    _EndTime = value;
                    onPropChange(nameof(EndTime));
                    if (StartDate.Date == EndDate.Date && value < StartTime)
                    {
                        StartTime = value;
                    }
                }
            }
        }
        private bool _StartTBD;
        /// <summary>
        /// Marking the start as to be determined locks and greys the start date picker, and
        /// clearing the flag unlocks it. StartDate and StartTime keep their values either way.
        /// </summary>
        public bool StartTBD
        {
            set
            {
                _StartTBD = value;
                StartDatePickerEnabled = !value;
                SDP_BGColor = !value ? AppColors.PICKER_ENABLE_COLOR : AppColors.DISABLE_GRAY_COLOR;
                onPropChange(nameof(StartTBD));
            }
            get => _StartTBD;
        }
        private bool _EndTBD;
        /// <summary>
        /// Same for the end: the flag locks or unlocks the end date picker, and EndDate and EndTime
        /// keep their values.
        /// </summary>
        public bool EndTBD
        {
            set
            {
                _EndTBD = value;
                EndDatePickerEnabled = !value;
                EDP_BGColor = !value ? AppColors.PICKER_ENABLE_COLOR : AppColors.DISABLE_GRAY_COLOR;
                onPropChange(nameof(EndTBD));
            }
            get => _EndTBD;
        }
        private bool _StartDatePickerEnabled;
        public bool StartDatePickerEnabled
        {
            get => _StartDatePickerEnabled;
            set
            {
                _StartDatePickerEnabled = value;
                onPropChange(nameof(StartDatePickerEnabled));
            }
        }
        private bool _EndDatePickerEnabled;
        public bool EndDatePickerEnabled
        {
            get => _EndDatePickerEnabled;
            set
            {
                _EndDatePickerEnabled = value;
                onPropChange(nameof(EndDatePickerEnabled));
            }
        }
        private Microsoft.Maui.Graphics.Color _SDP_BGColor;
        /// <summary>
        /// Background of the start date picker. It is set together with StartDatePickerEnabled.
        /// </summary>
        public Microsoft.Maui.Graphics.Color SDP_BGColor
        {
            set
            {
                _SDP_BGColor = value;
                onPropChange(nameof(SDP_BGColor));
            }
            get => _SDP_BGColor;
        }

        private Microsoft.Maui.Graphics.Color _EDP_BGColor;
        /// <summary>
        /// Background of the end date picker. It is set together with EndDatePickerEnabled.
        /// </summary>
        public Microsoft.Maui.Graphics.Color EDP_BGColor
        {
            set
            {
                _EDP_BGColor = value;
                onPropChange(nameof(EDP_BGColor));
            }
            get => _EDP_BGColor;
        }

        private IDValuePair? _SelectedSchool;
        /// <summary>
        /// First step of the cascade. A real change clears the sport, level and team lists, then
        /// takes one of three paths. The -1 placeholder locks everything below. A school whose
        /// cache entry is still empty starts a sport fetch. Otherwise the cached sport list is
        /// reused. Nothing after the notification runs while App.EditMode_Schedule is true.
        /// </summary>
        public IDValuePair? SelectedSchool
        {
            get => _SelectedSchool;
            set
            {
                // Reassigning the current item skips all of the work below.
                if (_SelectedSchool != value)
                {
                    _SelectedSchool = value;
                    onPropChange(nameof(SelectedSchool));

                    if (App.EditMode_Schedule)
                        return;

                    //Clears previous data in Pickers
                    SportList_MS = new ObservableCollection<IDValuePair>();
                    LevelList_MS = new ObservableCollection<IDValuePair>();
                    TeamList_MS = new ObservableCollection<IDValuePair>();

                    if (value != null)
                    {
                        // Nulling the lower selections runs InitEventTitle through the
                        // SelectedTeam setter. That empties the title because the school ID is -1,
                        // even though this branch returns before the InitEventTitle call at the
                        // end.
                        if (value.ID == -1)
                        {
                            SportEnabled = false;
                            SportPickerColor = AppColors.DISABLE_GRAY_COLOR;
                            LevelEnabled = false;
                            LevelPickerColor = AppColors.DISABLE_GRAY_COLOR;
                            TeamEnabled = false;
                            TeamPickerColor = AppColors.DISABLE_GRAY_COLOR;
                            SelectedSport_MS = null;
                            SelectedLevel = null;
                            SelectedTeam = null;
                            return;
                        }
                        else
                        {
                            //Load Sports Picker
                            if (SportsOfSchool[value].Count == 0)
                            {
                                //Sports not preloaded(Not appeared yet)
                                SportEnabled = false;
                                // This school's sports are not fetched yet, so everything below
                                // stays locked and unselected until the fetch completes.
                                SportPickerColor = AppColors.DISABLE_GRAY_COLOR;
                                LevelEnabled = false;
                                LevelPickerColor = AppColors.DISABLE_GRAY_COLOR;
                                TeamEnabled = false;
                                TeamPickerColor = AppColors.DISABLE_GRAY_COLOR;
                                SelectedSport_MS = null;
                                SelectedLevel = null;
                                SelectedTeam = null;

                                // Not awaited. When its reply arrives it fills this school's cache
                                // entry and picks a sport, unless SelectedSchool has moved to
                                // another item by then.
                                getSportsOfSelectedSchool();
                            }
                            else
                            {
                                //Sports preloaded(Appeared before)
                                SportList_MS = SportsOfSchool[value];

                                // A count of 2 means the placeholder plus exactly one sport, so
                                // that sport is chosen automatically. Otherwise the placeholder at
                                // index 0 is selected. E.g. [placeholder, Soccer] selects Soccer,
                                // while [placeholder, Soccer, Tennis] selects the placeholder. The
                                // picker and the cache share the same collection instance.
                                SelectedSport_MS = SportList_MS.Count == 2 ? SportList_MS.Last() : SportList_MS.First();

                                SportEnabled = true;
                                SportPickerColor = AppColors.PICKER_ENABLE_COLOR;
                            }
                        }
                    }

                    // Regenerates the title from the new selections.
                    InitEventTitle();
                }
            }
        }

        private ObservableCollection<IDValuePair> _SchoolList__MS;
        public ObservableCollection<IDValuePair> SchoolList_MS
        {
            get => _SchoolList__MS;
            set
            {
                _SchoolList__MS = value;
                onPropChange(nameof(SchoolList_MS));
            }
        }

        private IDValuePair? _SelectedSport_MS;
        /// <summary>
        /// Second step of the cascade. Null only notifies and leaves the child lists as they are.
        /// An item whose text matches Constants.PICK_A_SPORT locks level, team and venue and
        /// empties the venue list. Any other item requests venue options for the school and sport,
        /// then fills levels from the cache or by fetching.
        /// </summary>
        public IDValuePair? SelectedSport_MS
        {
            get => _SelectedSport_MS;
            set
            {
                if (_SelectedSport_MS != value)
                {
                    _SelectedSport_MS = value;
                    onPropChange(nameof(SelectedSport_MS));

                    // Null returns before the edit-mode check and the clearing below, so nulling
                    // the sport does not empty the level or team pickers.
                    if (value == null)
                        return;

                    if (App.EditMode_Schedule)
                        return;


                    //Clears previous data in Pickers
                    LevelList_MS = new ObservableCollection<IDValuePair>();
                    TeamList_MS = new ObservableCollection<IDValuePair>();

                    // The placeholder test compares the Value text with Constants.PICK_A_SPORT,
                    // not the ID.
                    if (CommonHelper.AreStringsEqual(value.Value, Constants.PICK_A_SPORT))
                    {
                        LevelEnabled = false;
                        LevelPickerColor = AppColors.DISABLE_GRAY_COLOR;
                        TeamEnabled = false;
                        TeamPickerColor = AppColors.DISABLE_GRAY_COLOR;
                        VenueLocationEnabled = false;
                        FacilityLocationBGColor = AppColors.DISABLE_GRAY_COLOR;
                        SelectedFacility = null;
                        FacilityItemSource = new ObservableCollection<Venue>();
                        return;
                    }
                    else
                    {
                        LevelEnabled = true;
                        LevelPickerColor = AppColors.PICKER_ENABLE_COLOR;
                        // Not awaited, so venues load alongside the level lookup. In add mode the
                        // venue picker is enabled when this request completes.
                        GetSchedulePickerOptions();

                        // LevelsOfSport must hold this sport as a key. getSportsOfSelectedSchool
                        // registers every sport it lists.
                        if (LevelsOfSport[value].Count == 0)
                        {
                            //Levels not preloaded(Not appeared yet)
                            LevelEnabled = false;
                            LevelPickerColor = AppColors.DISABLE_GRAY_COLOR;
                            TeamEnabled = false;
                            TeamPickerColor = AppColors.DISABLE_GRAY_COLOR;
                            VenueLocationEnabled = false;
                            FacilityLocationBGColor = AppColors.DISABLE_GRAY_COLOR;
                            SelectedFacility = null;

                            // Not awaited. The reply is used only if SelectedSport_MS is still
                            // this item.
                            getLevelsOfSelectedSchoolAndSport();
                        }
                        else
                        {
                            //Levels preloaded(Appeared before)
                            LevelList_MS = LevelsOfSport[value];

                            // Same rule as for sports: a lone level next to the placeholder is
                            // selected automatically, otherwise the placeholder is.
                            SelectedLevel = (LevelList_MS.Count == 2) ? LevelList_MS.Last() : LevelList_MS.First();

                            LevelEnabled = true;
                            LevelPickerColor = AppColors.PICKER_ENABLE_COLOR;
                        }
                    }

                    InitEventTitle();
                }


            }
        }

        private ObservableCollection<IDValuePair> _SportList_MS;
        public ObservableCollection<IDValuePair> SportList_MS
        {
            get => _SportList_MS;
            set
            {
                _SportList_MS = value;
                onPropChange(nameof(SportList_MS));
            }
        }

        private IDValuePair? _SelectedTeam;
        /// <summary>
        /// No equality guard and no cascade. Every assignment, including null or the same item,
        /// notifies and regenerates the title.
        /// </summary>
        public IDValuePair? SelectedTeam
        {
            get => _SelectedTeam;
            set
            {
                _SelectedTeam = value;
                onPropChange(nameof(SelectedTeam));

                InitEventTitle();
            }
        }

        private ObservableCollection<IDValuePair> _TeamList_MS;
        public ObservableCollection<IDValuePair> TeamList_MS
        {
            get => _TeamList_MS;
            set
            {
                _TeamList_MS = value;
                onPropChange(nameof(TeamList_MS));
            }
        }

        private IDValuePair? _SelectedLevel;
        /// <summary>
        /// Third step of the cascade. The team list is cleared before the null check, so setting
        /// null empties the team picker but leaves its enabled state unchanged. An item whose text
        /// matches Constants.PICK_A_LEVEL_STARTCASE locks the team picker and clears the team. Any
        /// other item reuses the cached teams or fetches them.
        /// </summary>
        public IDValuePair? SelectedLevel
        {
            get => _SelectedLevel;
            set
            {
                if (_SelectedLevel != value)
                {
                    _SelectedLevel = value;
                    onPropChange(nameof(SelectedLevel));

                    if (App.EditMode_Schedule)
                        return;

                    //Clears previous data in Pickers
                    TeamList_MS = new ObservableCollection<IDValuePair>();

                    if (value == null)
                        return;


                    if (CommonHelper.AreStringsEqual(value.Value, Constants.PICK_A_LEVEL_STARTCASE))
                    {
                        TeamEnabled = false;
                        TeamPickerColor = AppColors.DISABLE_GRAY_COLOR;

                        SelectedTeam = null;
                        return;
                    }
                    else
                    {
                        TeamEnabled = true;
                        TeamPickerColor = AppColors.PICKER_ENABLE_COLOR;

                        // TeamsOfLevel must hold this level as a key.
                        // getLevelsOfSelectedSchoolAndSport registers every level it lists.
                        if (TeamsOfLevel[value].Count == 0)
                        {
                            //Teams not preloaded(Not appeared yet)
                            TeamEnabled = false;
                            TeamPickerColor = AppColors.DISABLE_GRAY_COLOR;

                            SelectedTeam = null;

                            // Not awaited. The reply is used only if SelectedLevel is still this
                            // item.
                            getTeamsOfSelectedSchoolAndSportAndLevel();
                        }
                        else
                        {
                            //Teams preloaded(appeared before)
                            TeamList_MS = TeamsOfLevel[value];

                            // A lone team next to the placeholder is selected automatically,
                            // otherwise the placeholder is.
                            SelectedTeam = (TeamList_MS.Count == 2) ? TeamList_MS.Last() : TeamList_MS.First();

                            TeamEnabled = true;
                            TeamPickerColor = AppColors.PICKER_ENABLE_COLOR;
                        }
                    }

                    InitEventTitle();
                }
            }
        }

        private ObservableCollection<IDValuePair> _LevelList_MS;
        public ObservableCollection<IDValuePair> LevelList_MS
        {
            get => _LevelList_MS;
            set
            {
                _LevelList_MS = value;
                onPropChange(nameof(LevelList_MS));
            }
        }

        private Command? _saveCommand;
        /// <summary>
        /// Invokes FacilityCheck without awaiting it. The venue availability check always runs
        /// before ExecuteUpdateCommand.
        /// </summary>
        public Command SaveCommand => _saveCommand ?? (_saveCommand = new Command(() => FacilityCheck()));

        /// <summary>
        /// First half of saving. It checks that sport, level, team and venue are real choices,
        /// neither null nor the -1 placeholder. It then asks the server whether the venue is free
        /// for the chosen range, passing this practice's ID when editing and 0 when adding. A
        /// "true" reply saves at once. Any other non-null reply asks the user whether to save
        /// anyway.
        /// </summary>
        private async Task FacilityCheck()
        {
            if (!await IsInternetAvailableAsync())
            {
                return;
            }

            //Required Validations
            string requiredFields = string.Empty;
            // Each missing field appends " <label>,". At the end the last character is trimmed and
            // a full stop added, e.g. missing level and venue give " <level>, <venue>," and then "
            // <level>, <venue>.".
            if (_SelectedSport_MS == null)
                requiredFields = requiredFields + (App.CoachAppMode == ModeType.School ? " " + AppResources.SportTitle + ", " : " " + AppResources.Activity + ", ");
            if (_SelectedSport_MS != null && _SelectedSport_MS.ID == -1)
                requiredFields = requiredFields + (App.CoachAppMode == ModeType.School ? " " + AppResources.SportTitle + ", " : " " + AppResources.Activity + ", ");

            if (SelectedLevel == null)
                requiredFields = requiredFields + " " + AppResources.Level + ",";
            else if (SelectedLevel.ID == -1)
                requiredFields = requiredFields + " " + AppResources.Level + ",";

            if (SelectedTeam == null)
                requiredFields = requiredFields + (App.CoachAppMode == ModeType.School ? " " + AppResources.Team + "," : " " + AppResources.Program + ",");
            else if (SelectedTeam.ID == -1)
                requiredFields = requiredFields + (App.CoachAppMode == ModeType.School ? " " + AppResources.Team + "," : " " + AppResources.Program + ",");

            if (SelectedFacility == null)
                requiredFields = requiredFields + " " + AppResources.Venue + ",";
            else if (SelectedFacility.ID == -1)
                requiredFields = requiredFields + " " + AppResources.Venue + ",";

            // An empty list means every field passed, so the availability check runs.
            if (!string.IsNullOrEmpty(requiredFields))
            {
                requiredFields = requiredFields.Substring(0, requiredFields.Length - 1);
                requiredFields += ".";
                SimpleAlert(AppResources.TheFollowingFieldsAreRequired + requiredFields);
            }
            else
            {
                // ShowActivity is the busy indicator for this check; ExecuteUpdateCommand uses
                // ShowLoading for the save itself.
                ShowActivity = true;
                try
                {
                    // StartDate holds midnight of the chosen day, so adding StartTime yields the
                    // full moment, e.g. that day at 00:00 plus 14:30 gives 14:30 on that day.
                    // SelectedFacility is non-null here because validation passed.
                    var resp = await ScheduleApiCallCoach.Get().IsFacilityAvailable(SelectedFacility.ID, StartDate + StartTime, EndDate + EndTime, (App.EditMode_Schedule ? _selectedPratice.PracticeId : 0));
                    if (resp != null)
                    {
                        ShowActivity = false;
                        if (CommonHelper.AreStringsEqual("true", CommonHelper.ConvertDynamicToString(resp)))
                        {
                            // The update is queued on the main thread without awaiting, so this
                            // method returns before the save finishes.
                            MainThread.InvokeOnMainThreadAsync(() => ExecuteUpdateCommand());
                        }
                        else
                        {
                            // Confirmation dialog with no title. Cancel leaves the page unchanged
                            // and saves nothing.
                            bool confirm = await UserDialogs.Instance.ConfirmAsync(AppResources.TheFacilityNotAvailableForSelectedTimeframe, null, AppResources.Confirm, AppResources.Cancel);
                            if (confirm)
                            {
                                MainThread.InvokeOnMainThreadAsync(() => ExecuteUpdateCommand());
                            }
                        }
                    }
                    else
                    {
                        // A null reply counts as a failure and nothing is saved.
                        ShowActivity = false;
                        SimpleAlert(AppResources.ErrorUpdatingPractice);
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions hide the indicator, alert and log.
                    ShowActivity = false;
                    SimpleAlert(AppResources.ErrorUpdatingPractice);
                    App.GlobalLog(ex, NewRelicConstant.PRACTICE_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.FACILITY_CHECK);
                }
            }
        }

        /// <summary>
        /// Second half of saving. It repeats the connectivity and required-field checks, builds a
        /// PostPractice from the page state and posts it. Editing sends the practice's own ID and
        /// ParentId, and adding sends 0 for both. Success is any reply whose lowercased text
        /// contains "success"; it pops the page and refreshes the pages beneath, as the delete
        /// command does.
        /// </summary>
        private async Task ExecuteUpdateCommand()
        {
            if (!await IsInternetAvailableAsync())
            {
                return;
            }

            //Required Validations
            string requiredFields = string.Empty;
            // Entries here end in ", " and the trim removes two characters, e.g. a lone missing
            // level gives " <level>, " and then " <level>.".
            if (_SelectedSport_MS == null)
                requiredFields = requiredFields + (App.CoachAppMode == ModeType.School ? " " + AppResources.Sport + ", " : " " + AppResources.Activity + ", ");

            if (_SelectedSport_MS.ID == -1)
                requiredFields = requiredFields + (App.CoachAppMode == ModeType.School ? " " + AppResources.Sport + ", " : " " + AppResources.Activity + ", ");

            if (SelectedLevel == null)
                requiredFields = requiredFields + " " + AppResources.Level + ", ";

            if (SelectedLevel.ID == -1)
                requiredFields = requiredFields + " " + AppResources.Level + ", ";

            if (SelectedTeam == null)
                requiredFields = requiredFields + (App.CoachAppMode == ModeType.School ? " " + AppResources.Team + ", " : " " + AppResources.Program + ", ");

            if (SelectedTeam.ID == -1)
                requiredFields = requiredFields + (App.CoachAppMode == ModeType.School ? " " + AppResources.Team + ", " : " " + AppResources.Program + ", ");

            if (SelectedFacility == null)
                requiredFields = requiredFields + " " + AppResources.Venue + ", ";

            if (!string.IsNullOrEmpty(requiredFields))
            {
                requiredFields = requiredFields.Substring(0, requiredFields.Length - 2);
                requiredFields += ".";
                SimpleAlert(AppResources.TheFollowingFieldsAreRequired + requiredFields);
            }
            else
            {
                // ShowLoading stays up until one of the outcome branches below hides it.
                ShowLoading();

                try
                {
                    // CreatorID is the current user and AdminID comes from App.AthleticDirectorID.
                    // SpType, DateType_ID and IsPublic are sent as fixed values. Start and end
                    // combine each date with its time of day, as in FacilityCheck.
                    var postObj = new PostPractice()
                    {
                        PracticeID = (App.EditMode_Schedule ? _selectedPratice.PracticeId : 0),
                        SpType = 0,
                        CreatorID = App.CurrentUser.UserId,
                        AdminID = App.AthleticDirectorID,
                        SchoolID = SelectedSchool.ID,
                        SportID = SelectedSport_MS.ID,
                        LevelID = SelectedLevel.ID,
                        TeamID = SelectedTeam.ID,
                        StartDate = StartDate + StartTime,
                        EndDate = EndDate + EndTime,
                        DateType_ID = 7019,
                        FieldID = SelectedFacility.ID,
                        EventTitle = PracticeTitle,
                        EventNotes = SpecialNotes,
                        ParentId = (App.EditMode_Schedule ? _selectedPratice.ParentId : 0),
                        IsPublic = true
                    };

                    var resp = await ScheduleApiCallCoach.Get().UpdatePractice(postObj);

                    if (resp != null)
                    {
                        // The reply is converted to text and lowercased, so any casing of
                        // "success" anywhere in it is accepted.
                        if (CommonHelper.ConvertStringToLower(CommonHelper.ConvertToString(resp)).Contains("success"))
                        {
                            HideLoading();
                            await UserDialogs.Instance.AlertAsync(AppResources.UpdateSuccess);
                            // Marks the app-rating popup to be shown after a successful save.
                            App.Settings.SetAppRatePopupShow(true);
                            await Navigation.PopAsync();
                            // Same refresh of the results page and the main page cache as after a
                            // delete. It runs only when editing or when preselected schedule
                            // values exist.
                            if (App.EditMode_Schedule || App.SchedulePreSelectedValues != null)
                            {
                                var pages = Application.Current.MainPage.Navigation.NavigationStack;
                                var oPage = pages.Where(p => CommonHelper.AreStringsEqual(p.GetType().Name, "ScheduleSearchResultPage")).FirstOrDefault();
                                if (oPage != null)
                                {
                                    var tt = oPage.BindingContext as ScheduleSearchDetailPageModel;
                                    if (tt != null)
                                    {
                                        tt?.SearchScheduleTask();
                                    }
                                }
                                var MainPage = pages.Where(p => CommonHelper.AreStringsEqual(p.GetType().Name, "MainPage")).FirstOrDefault();
                                if (MainPage != null)
                                {
                                    var DD = MainPage.BindingContext as MainPageModel;
                                    if (DD != null)
                                    {
                                        DD?.resetCache();
                                    }
                                }
                            }
                        }
                        else
                        {
                            HideLoading();
                            await UserDialogs.Instance.AlertAsync(AppResources.ErrorUpdatingPractice);
                        }
                    }
                    else
                    {
                        HideLoading();
                        await UserDialogs.Instance.AlertAsync(AppResources.ErrorUpdatingPractice);
                    }
                }
                catch (Exception ex)
                {
                    // An exception hides the spinner and logs, but shows no message.
                    HideLoading();
                    App.GlobalLog(ex, NewRelicConstant.PRACTICE_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.EXECUTE_UPDATE_COMMAND);
                }
            }
        }
        private Command? _CancelCommand;
        /// <summary>
        /// Pops the page only when the connectivity check passes. PopAsync is not awaited.
        /// </summary>
        public Command CancelCommand => _CancelCommand ?? (_CancelCommand = new Command(async () =>
        {
            if (!await IsInternetAvailableAsync())
            {
                return;
            }

            Navigation.PopAsync();
        }));

        /// <summary>
        /// Once true, App.SchedulePreSelectedValues no longer decides the sport, level or team, and
        /// the auto-selection rules apply instead. It is set after a team has been matched, in edit
        /// or preselected mode, or when a preselected sport, level or team ID is -1.
        /// </summary>
        bool PickerPreselectedValsDisabled;

        /// <summary>
        /// Builds the title from the selected school, sport, level and team values joined by single
        /// spaces, stopping at the first null selection. A team with ID -1 is left out, while sport
        /// and level placeholders are included by their text. E.g. school "North High", sport
        /// "Soccer", level "Varsity" and the team placeholder give "North High Soccer Varsity". A
        /// null or -1 school gives an empty title.
        /// </summary>
        public void InitEventTitle()
        {
            if (SelectedSchool != null && SelectedSchool.ID != -1)
            {
                PracticeTitle = SelectedSchool.Value;

                if (SelectedSport_MS != null)
                {
                    PracticeTitle = SelectedSchool.Value + " " + SelectedSport_MS.Value;

                    if (SelectedLevel != null)
                    {
                        PracticeTitle = SelectedSchool.Value + " " + SelectedSport_MS.Value + " " + SelectedLevel.Value;

                        if (SelectedTeam != null)
                        {
                            // For the team placeholder, the school, sport and level title set just
                            // above stays.
                            if (SelectedTeam.ID != -1)
                                PracticeTitle = SelectedSchool.Value + " " + SelectedSport_MS.Value + " " + SelectedLevel.Value + " " + SelectedTeam.Value;
                        }
                        else
                        {
                            PracticeTitle = SelectedSchool.Value + " " + SelectedSport_MS.Value + " " + SelectedLevel.Value;
                        }
                    }
                    else
                    {
                        PracticeTitle = SelectedSchool.Value + " " + SelectedSport_MS.Value;
                    }
                }
                else
                {
                    PracticeTitle = SelectedSchool.Value;
                }
            }
            else
            {
                PracticeTitle = string.Empty;
            }
        }

        /// <summary>
        /// Loads venue options for the selected school and sport, adding the practice ID when
        /// editing and 0 otherwise. Both selections must be non-null. Otherwise the dereference
        /// throws, and the catch logs it and leaves the venue list as it was.
        /// </summary>
        private async Task GetSchedulePickerOptions()
        {
            if (!await IsInternetAvailableAsync())
            {
                return;
            }

            ShowActivity = true;
            try
            {
                var resp = await ScheduleApiCallCoach.Get().GetSchedulePickerOptions(SelectedSchool.ID, SelectedSport_MS.ID, (App.EditMode_Schedule ? _selectedPratice.PracticeId : 0));
                if (resp != null)
                {
                    // The list always begins with the "--/--" placeholder (ID -1), which
                    // validation treats as no venue.
                    FacilityItemSource = new ObservableCollection<Venue>
                    {
                        new Venue()
                        {
                            ID = -1,
                            Address = string.Empty,
                            Name = "--/--"
                        }
                    };

                    // Only the reply's "home" entries are offered, appended after the placeholder
                    // in reply order.
                    foreach (var venue in resp["home"])
                    {
                        FacilityItemSource.Add(venue);
                    }

                    // Editing matches the saved venue by Name, not ID, and the SelectedFacility
                    // setter fills in the address. The venue picker stays locked until
                    // EditCommand. With no match, nothing is selected. Adding unlocks the venue
                    // picker instead.
                    if (_selectedPratice != null)
                    {
                        foreach (var practice in FacilityItemSource)
                        {
                            if (practice.Name == _selectedPratice.Venue)
                            {
                                SelectedFacility = practice;
                                break;
                            }
                        }
                    }
                    else
                    {
                        VenueLocationEnabled = true;
                        FacilityLocationBGColor = AppColors.PICKER_ENABLE_COLOR;
                    }
                }
            }
            catch (Exception ex)
            {
                ShowActivity = false;
                App.GlobalLog(ex, NewRelicConstant.PRACTICE_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_SCHEDULE_PICKER_OPTIONS);
            }
            // Reached after both the success path and the catch, so the indicator ends off unless
            // the connectivity check returned early.
            ShowActivity = false;
        }

        /// <summary>
        /// Fetches the user's schools, registers each in SportsOfSchool with an empty "not fetched"
        /// list, and publishes them with no placeholder. The school chosen is the saved one when
        /// editing. Otherwise it is the first school when there are no preselected values, or the
        /// school matching App.SchedulePreSelectedValues.SchoolID.
        /// </summary>
        private async Task getMySchools()
        {
            if (!await IsInternetAvailableAsync())
            {
                return;
            }

            ShowActivity = true;
            try
            {
                var resp = await UserApiCallCoach.Get().GetSChools();
                if (resp != null)
                {
                    ObservableCollection<IDValuePair> SchoolInstances = new ObservableCollection<IDValuePair>();
                    foreach (var school in resp)
                    {
                        SchoolInstances.Add(school);
                        // Dictionary.Add throws ArgumentException when an equal key is already
                        // present. The catch then logs it and the new list is never published.
                        SportsOfSchool.Add(school, new ObservableCollection<IDValuePair>());
                    }

                    SchoolList_MS = SchoolInstances;

                    if (_selectedPratice != null)
                    {
                        foreach (var school in SchoolList_MS)
                        {
                            if (school.ID == _selectedPratice.SchoolId)
                            {
                                SelectedSchool = school;
                                break;
                            }
                        }
                    }
                    else if (App.SchedulePreSelectedValues == null)
                    {
                        // First throws InvalidOperationException on an empty list, which the catch
                        // logs.
                        SelectedSchool = SchoolList_MS.First();
                    }
                    else
                    {
                        foreach (var school in SchoolList_MS)
                        {
                            if (school.ID == App.SchedulePreSelectedValues.SchoolID)
                            {
                                SelectedSchool = school;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ShowActivity = false;
                App.GlobalLog(ex, NewRelicConstant.PRACTICE_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_MY_SCHOOLS);
            }
            ShowActivity = false;
        }

        /// <summary>
        /// Captures the school before the request. The reply is used only if SelectedSchool is
        /// still that item, so a slow reply for an earlier school cannot overwrite the current
        /// lists. The list always starts with a PickASport placeholder (ID -1), and each kept sport
        /// gets an empty level cache entry.
        /// </summary>
        private async Task getSportsOfSelectedSchool()
        {
            var school = SelectedSchool;
            if (!await IsInternetAvailableAsync())
            {
                return;
            }

            ShowActivity = true;
            try
            {
                var resp = await UserApiCallCoach.Get().GetSports(school.ID);
                if (resp != null && SelectedSchool == school)
                {
                    ObservableCollection<IDValuePair> SportInstances = new ObservableCollection<IDValuePair>();

                    var instance = new IDValuePair() { ID = -1, Value = AppResources.PickASport };
                    SportInstances.Add(instance);
                    // App.CoachAppDistrictMode decides which sports are kept. School keeps all of
                    // them and District only the Active ones. Mixed keeps Active ones when
                    // App.CoachAppMode is District and inactive ones otherwise. Any other mode
                    // keeps only the placeholder.
                    switch (App.CoachAppDistrictMode)
                    {
                        case ModeType.School:

                            foreach (var sport in resp)
                            {
                                SportInstances.Add(sport);
                                LevelsOfSport.Add(sport, new ObservableCollection<IDValuePair>());
                            }
                            break;
                        case ModeType.District:
                            foreach (var sport in resp)
                            {
                                if (sport.Active)
                                {
                                    SportInstances.Add(sport);
                                    LevelsOfSport.Add(sport, new ObservableCollection<IDValuePair>());
                                }
                            }
                            break;
                        case ModeType.Mixed:
                            if (App.CoachAppMode == ModeType.District)
                            {
                                foreach (var sport in resp)
                                {
                                    if (sport.Active)
                                    {
                                        SportInstances.Add(sport);
                                        LevelsOfSport.Add(sport, new ObservableCollection<IDValuePair>());
                                    }
                                }
                            }
                            else
                            {
                                foreach (var sport in resp)
                                {
                                    if (!sport.Active)
                                    {
                                        SportInstances.Add(sport);
                                        LevelsOfSport.Add(sport, new ObservableCollection<IDValuePair>());
                                    }
                                }
                            }
                            break;
                    }
                    SportList_MS = SportInstances;

                    // Fills the school's cache entry, so later selections of this school skip the
                    // fetch.
                    SportsOfSchool[school] = SportList_MS;

                    SportEnabled = true;
                    SportPickerColor = AppColors.PICKER_ENABLE_COLOR;

                    // Editing selects the saved sport by ID. With no match, nothing is selected
                    // and the level chain does not start.
                    if (_selectedPratice != null)
                    {
                        foreach (var sport in SportList_MS)
                        {
                            if (sport.ID == _selectedPratice.SportId)
                            {
                                SelectedSport_MS = sport;
                                break;
                            }
                        }
                    }
                    else
                    {
                        SportEnabled = true;
                        SportPickerColor = AppColors.PICKER_ENABLE_COLOR;

                        // Without preselected values, or once preselection is disabled, a lone
                        // sport is selected automatically and otherwise the placeholder. A
                        // preselected SportID other than -1 is looked up by ID. A -1 value falls
                        // back to the auto rule and disables preselection for the rest of the
                        // chain.
                        if (App.SchedulePreSelectedValues == null)
                        {
                            SelectedSport_MS = (SportList_MS.Count == 2) ? SportList_MS.Last() : instance;
                        }
                        else if (PickerPreselectedValsDisabled == true)
                        {
                            SelectedSport_MS = (SportList_MS.Count == 2) ? SportList_MS.Last() : instance;
                        }
                        else if (App.SchedulePreSelectedValues.SportID != -1)
                        {
                            foreach (var sport in SportList_MS)
                            {
                                if (sport.ID == App.SchedulePreSelectedValues.SportID)
                                {
                                    SelectedSport_MS = sport;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            SelectedSport_MS = (SportList_MS.Count == 2) ? SportList_MS.Last() : instance;
                            PickerPreselectedValsDisabled = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ShowActivity = false;
                App.GlobalLog(ex, NewRelicConstant.PRACTICE_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_SPORTS_OF_SELECTED_SCHOOL);
            }
            ShowActivity = false;
        }

        /// <summary>
        /// Mirrors getSportsOfSelectedSchool one level down. It captures the sport, drops the reply
        /// if SelectedSport_MS changed meanwhile, and prefixes a PickALevel placeholder. Each level
        /// gets an empty team cache entry and the list is stored in LevelsOfSport. Selection
        /// follows the same saved-ID, preselected and auto rules, using LevelID.
        /// </summary>
        private async Task getLevelsOfSelectedSchoolAndSport()
        {
            var sport = SelectedSport_MS;
            if (!await IsInternetAvailableAsync())
            {
                return;
            }

            ShowActivity = true;
            try
            {
                var resp = await UserApiCallCoach.Get().GetLevels(SelectedSchool.ID, sport.ID);
                if (resp != null && SelectedSport_MS == sport)
                {
                    ObservableCollection<IDValuePair> LevelInstances = new ObservableCollection<IDValuePair>();
                    if (resp.Count >= 0)
                    {
                        var instance = new IDValuePair() { ID = -1, Value = AppResources.PickALevel };
                        LevelInstances.Add(instance);

                        foreach (var team in resp)
                        {
                            LevelInstances.Add(team);
                            TeamsOfLevel.Add(team, new ObservableCollection<IDValuePair>());
                        }
                        LevelList_MS = LevelInstances;

                        // Fills this sport's cache entry, so reselecting the sport later reuses
                        // the list.
                        LevelsOfSport[sport] = LevelList_MS;

                        LevelEnabled = true;
                        LevelPickerColor = AppColors.PICKER_ENABLE_COLOR;

                        if (_selectedPratice != null)
                        {
                            foreach (var level in LevelList_MS)
                            {
                                if (level.ID == _selectedPratice.LevelId)
                                {
                                    SelectedLevel = level;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            LevelEnabled = true;
                            LevelPickerColor = AppColors.PICKER_ENABLE_COLOR;

                            // Same branches as for sports: auto rule, disabled preselection,
                            // preselected LevelID lookup, or -1 fallback, which disables
                            // preselection.
                            if (App.SchedulePreSelectedValues == null)
                            {
                                SelectedLevel = (LevelList_MS.Count == 2) ? LevelList_MS.Last() : instance;
                            }
                            else if (PickerPreselectedValsDisabled == true)
                            {
                                SelectedLevel = (LevelList_MS.Count == 2) ? LevelList_MS.Last() : instance;
                            }
                            else if (App.SchedulePreSelectedValues.LevelID != -1)
                            {
                                foreach (var level in LevelList_MS)
                                {
                                    if (level.ID == App.SchedulePreSelectedValues.LevelID)
                                    {
                                        SelectedLevel = level;
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                SelectedLevel = (LevelList_MS.Count == 2) ? LevelList_MS.Last() : instance;
                                PickerPreselectedValsDisabled = true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ShowActivity = false;
                App.GlobalLog(ex, NewRelicConstant.PRACTICE_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_LEVELS_OF_SELECTED_SCHOOL_AND_SPORT);
            }
            ShowActivity = false;
        }

        /// <summary>
        /// Captures the level and drops the reply if SelectedLevel changed meanwhile. The list
        /// starts with a PickATeam placeholder and is stored in TeamsOfLevel. Teams get no cache
        /// entries of their own, because nothing cascades below them.
        /// </summary>
        private async Task getTeamsOfSelectedSchoolAndSportAndLevel()
        {
            var level = SelectedLevel;
            if (!await IsInternetAvailableAsync())
            {
                return;
            }

            ShowActivity = true;
            try
            {
                var resp = await UserApiCallCoach.Get().GetTeams(SelectedSchool.ID, SelectedSport_MS.ID, level.ID);
                if (resp != null && SelectedLevel == level)
                {
                    ObservableCollection<IDValuePair> TeamInstances = new ObservableCollection<IDValuePair>();
                    if (resp.Count >= 0)
                    {
                        var instance = new IDValuePair() { ID = -1, Value = AppResources.PickATeam };
                        TeamInstances.Add(instance);

                        foreach (var team in resp)
                        {
                            TeamInstances.Add(team);
                        }
                        TeamList_MS = TeamInstances;

                        TeamsOfLevel[level] = TeamList_MS;

                        TeamEnabled = true;
                        TeamPickerColor = AppColors.PICKER_ENABLE_COLOR;

                        if (_selectedPratice != null)
                        {
                            foreach (var team in TeamList_MS)
                            {
                                // Matching the saved team also disables preselection.
                                if (team.ID == _selectedPratice.TeamId)
                                {
                                    SelectedTeam = team;
                                    PickerPreselectedValsDisabled = true;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            TeamEnabled = true;
                            TeamPickerColor = AppColors.PICKER_ENABLE_COLOR;

                            // With no preselected values a lone team is selected automatically.
                            // Once preselection is disabled the placeholder is chosen even when
                            // only one team exists. A matched preselected TeamID, or a -1 TeamID,
                            // disables preselection.
                            if (App.SchedulePreSelectedValues == null)
                            {
                                SelectedTeam = (TeamList_MS.Count == 2) ? TeamList_MS.Last() : instance;
                            }
                            else if (PickerPreselectedValsDisabled == true)
                            {
                                SelectedTeam = instance;
                            }
                            else if (App.SchedulePreSelectedValues.TeamID != -1)
                            {
                                foreach (var team in TeamList_MS)
                                {
                                    if (team.ID == App.SchedulePreSelectedValues.TeamID)
                                    {
                                        SelectedTeam = team;
                                        PickerPreselectedValsDisabled = true;
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                SelectedTeam = instance;
                                PickerPreselectedValsDisabled = true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ShowActivity = false;
                App.GlobalLog(ex, NewRelicConstant.PRACTICE_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_TEAMS_OF_SELECTED_SCHOOL_AND_SPORT_AND_LEVEL);
            }
            // Clears the indicator after the success path or the catch.
            ShowActivity = false;
        }
    }
}
