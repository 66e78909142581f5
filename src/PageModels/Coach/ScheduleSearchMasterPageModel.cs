/*
 * Drives a coach's schedule search screen with two cascading picker chains: a my-district chain of
 * school, sport or activity, level, and team or program, and an other-districts chain of state,
 * district, school, sport and team. Each selection setter clears the lists below it, greys or
 * enables pickers, and then either reuses a list cached under the selected item or starts an API
 * fetch. Each fetch adds a placeholder entry at the top, caches the list and selects a default,
 * and that selection's setter carries the cascade one level down. SearchCommand turns the active
 * chain into a ScheduleSearchInfo and opens the results page. AddNewCommand opens a create page
 * preset with the my-district choices.
 */
using System.Collections.ObjectModel;
using Acr.UserDialogs;
using LorvaRel.Objects;
using LorvaRel.Objects.Enums;
using RalriVio.CoachApiCall;
using RalriVio.Enums;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using RalriVio.PageModels.Shared;
using Page = Microsoft.Maui.Controls.Page;

namespace RalriVio.PageModels.Coach
{
    /// <summary>
    /// Change notifications go through onPropChange with the property name written as a string
    /// literal, so renaming a property also means updating its string, or bindings stop refreshing.
    /// </summary>
    public class ScheduleSearchMasterPageModel : BasePageModel
    {
        /// <summary>
        /// Image names for the two schedule-type radio buttons. GameCmd puts the checked image in
        /// RadImageOpen and PracticeCmd puts it in RadImageClosed, so the first drives the game or
        /// event option and the second drives the practice option.
        /// </summary>
        private string _radImageOpen;
        private string _radImageClosed;
        private string _gameEventText;
        private Command _gameCmd;
        private Command _practiceCmd;
        /// <summary>
        /// Holds two entries: ID 0 for the user's own district and ID 1 for other districts.
        /// SelectedIndex holds one of them, and its ID decides which picker chain is active.
        /// </summary>
        private ObservableCollection<IDValuePair> _RadBtnList;
        private Dictionary<int, string> _RadBtnList2;
        private IDValuePair _SelectedIndex;
        private string _teamAndProgramPicker;
        private string _teamAndProgramPickerTitle;
        private string _sportAndActivitiesPicker;
        private bool _showRadioButtons;
        private bool _showPracticeRadio;
        private bool _MySchoolsChecked;
        private bool _AllSchoolsChecked;
        private bool _PracticeScheduleChecked;
        private bool _EventScheduleChecked;
        private bool _SearchEnabled;
        /// <summary>
        /// Lazily filled caches for the my-district chain. Each maps a selected item to the list
        /// shown one level below it. A key that holds an empty list means nothing has been fetched
        /// yet, because every fetched list starts with a placeholder entry. Init replaces all three
        /// with empty dictionaries.
        /// </summary>
        public Dictionary<IDValuePair, ObservableCollection<IDValuePair>> SportsOfSchool;
        public Dictionary<IDValuePair, ObservableCollection<IDValuePair>> LevelsOfSport;
        public Dictionary<IDValuePair, ObservableCollection<IDValuePair>> TeamsOfLevel;
        private bool _SchoolEnabled;
        private bool _SportEnabled;
        private bool _LevelEnabled;
        private bool _TeamEnabled;
        private Color _SchoolPickerColor;
        private Color _SportPickerColor;
        private Color _LevelPickerColor;
        private Color _TeamPickerColor;
        /// <summary>
        /// Fields ending in _MS back the my-district chain; fields ending in _AS further down back
        /// the other-districts chain.
        /// </summary>
        private IDValuePair _SelectedSchool;
        private ObservableCollection<IDValuePair> _SchoolList_MS;
        private IDValuePair _SelectedSport_MS;
        private ObservableCollection<IDValuePair> _SportList_MS;
        private IDValuePair _SelectedTeam;
        private ObservableCollection<IDValuePair> _TeamList_MS;
        private IDValuePair _SelectedLevel;
        private ObservableCollection<IDValuePair> _LevelList_MS;
        private Command _SearchCommand;
        private Command _AddNewCommand;
        private Command _resetCommand;
        /// <summary>
        /// Starting state for the other-districts chain: only the state picker is enabled. The
        /// others stay grey until AdjustAllSchoolPicker opens them one level at a time as
        /// selections are made.
        /// </summary>
        private bool _StateAS_Enabled = true;
        private bool _DistrictAS_Enabled;
        private bool _SchoolAS_Enabled;
        private bool _SportAS_Enabled;
        private bool _TeamAS_Enabled;
        private Color _StateAS_BGC = AppColors.PICKER_ENABLE_COLOR;
        private Color _DistrictAS_BGC = AppColors.DISABLE_GRAY_COLOR;
        private Color _SchoolAS_BGC = AppColors.DISABLE_GRAY_COLOR;
        private Color _SportAS_BGC = AppColors.DISABLE_GRAY_COLOR;
        private Color _TeamAS_BGC = AppColors.DISABLE_GRAY_COLOR;
        private ObservableCollection<string> _StateList_AS;
        private string _SelectedState_AS;
        private ObservableCollection<IDValuePair> _DistrictList_AS;
        private IDValuePair _SelectedDistrict_AS;
        private ObservableCollection<IDValuePair> _SchoolNameList_AS;
        private IDValuePair _SelectedSchoolName_AS;
        private ObservableCollection<IDValuePair> _SportList_AS;
        private IDValuePair _SelectedSport_AS;
        private ObservableCollection<IDValuePair> _TeamNameList_AS;
        private IDValuePair _SelectedTeamName_AS;
        private Command _cancelCmd;

        /// <summary>
        /// Order matters here. Init must create the my-district caches before getMySchools can set
        /// SelectedSchool, and the four _AS caches must exist before GetAllStates sets
        /// SelectedState_AS. Neither fetch is awaited, so the constructor returns before either
        /// list arrives, and the pickers fill in once the requests finish.
        /// </summary>
        public ScheduleSearchMasterPageModel() : base(true)
        {
            IsNotRootPage = false;
            PageTitle = AppResources.ScheduleSearch;
            ShowLogo = false;
            ShowTitle = true;
            // Only the school and sport pickers start enabled. Level and team stay grey until a
            // real sport and level are chosen.
            MySchoolsChecked = true;
            SchoolEnabled = true;
            SchoolPickerColor = AppColors.PICKER_ENABLE_COLOR;
            SportEnabled = true;
            SportPickerColor = AppColors.PICKER_ENABLE_COLOR;
            LevelEnabled = false;
            LevelPickerColor = AppColors.DISABLE_GRAY_COLOR;
            TeamEnabled = false;
            TeamPickerColor = AppColors.DISABLE_GRAY_COLOR;
            Init();
            SearchEnabled = true;
            DistrictsOfState_AS = new Dictionary<string, ObservableCollection<IDValuePair>>();
            SchoolsOfDistrict_AS = new Dictionary<IDValuePair, ObservableCollection<IDValuePair>>();
            SportsOfSchool_AS = new Dictionary<IDValuePair, ObservableCollection<IDValuePair>>();
            TeamsOfSport_AS = new Dictionary<IDValuePair, ObservableCollection<IDValuePair>>();
            // The two entries whose IDs SelectedIndex, ResetCommand and CancelCmd test: 0 means
            // the user's district and 1 means other districts.
            RadBtnList = new ObservableCollection<IDValuePair>()
            {
                new IDValuePair(){ID = 0,Value = AppResources.MyDistrict},
                    new IDValuePair(){ID = 1,Value = AppResources.OtherDistricts}
            };
            RadImageOpen = "radio_checked.png";
            RadImageClosed = "radio_unchecked.png";

            // Assigning through the setter rather than the field also sets MySchoolsChecked,
            // AllSchoolsChecked and ShowPracticeRadio to the my-district state.
            SelectedIndex = RadBtnList.First();
            int year = DateTime.Now.Year;

            // With DefaultDateFormatFlag the label uses the school year Y from GetSchoolYear and
            // reads "Y - Y+1". Otherwise it uses the current calendar year, so a current year Y is
            // also shown as "Y - Y+1". SearchCommand builds its date range from the same flag.
            if (App.DefaultDateFormatFlag)
            {
                year = RalriVio.Helpers.SchoolYear.GetSchoolYear();
                SchoolYear = AppResources.SchoolYearWithColon + " " + year.ToString() + " - " + (year + 1).ToString();
            }
            else
            {
                SchoolYear = AppResources.SchoolYearWithColon + " " + DateTime.Now.Year.ToString() + " - " + (year + 1).ToString();
            }

            getMySchools();
            GetAllStates();
            Spot3Img = "calendar_icon_blue.png";
        }

        /// <summary>
        /// Runs the base appearing logic first, then ShowRatePopup, each time the page appears.
        /// </summary>
        public override async void OnAppearing(params object[] o)
        {
            base.OnAppearing(o);
            ShowRatePopup();
        }

        /// <summary>
        /// Raises no change notification. It is only assigned in the constructor, before a binding
        /// can read it.
        /// </summary>
        public string SchoolYear { get; set; }

        public string RadImageOpen
        {
            get => _radImageOpen;
            set
            {
                _radImageOpen = value;
                onPropChange("RadImageOpen");
            }
        }

        public string RadImageClosed
        {
            get => _radImageClosed;
            set
            {
                _radImageClosed = value;
                onPropChange("RadImageClosed");
            }
        }

        public string GameEventText
        {
            get => _gameEventText;
            set
            {
                _gameEventText = value;
                onPropChange("GameEventText");
            }
        }

        /// <summary>
        /// Marks the game or event schedule as chosen and swaps the radio images to match. Until
        /// either this command or PracticeCmd runs, both flags stay false, and the search and
        /// add-new paths then behave as for game or event, because both only test
        /// PracticeScheduleChecked.
        /// </summary>
        public Command GameCmd => _gameCmd ?? (_gameCmd = new Command(async () =>
        {
            PracticeScheduleChecked = false;
            EventScheduleChecked = true;
            RadImageOpen = "radio_checked.png";
            RadImageClosed = "radio_unchecked.png";
        }));

        /// <summary>
        /// Mirror of GameCmd: marks practice as chosen and shows the checked image on the practice
        /// button, which uses RadImageClosed.
        /// </summary>
        public Command PracticeCmd => _practiceCmd ?? (_practiceCmd = new Command(async () =>
        {
            PracticeScheduleChecked = true;
            EventScheduleChecked = false;
            RadImageOpen = "radio_unchecked.png";
            RadImageClosed = "radio_checked.png";
        }));

        public ObservableCollection<IDValuePair> RadBtnList
        {
            get => _RadBtnList;
            set
            {
                _RadBtnList = value;
                onPropChange("RadBtnList");
            }
        }

        public Dictionary<int, string> RadBtnList2
        {
            get => _RadBtnList2;
            set
            {
                _RadBtnList2 = value;
                onPropChange("RadBtnList2");
            }
        }

        /// <summary>
        /// The value must not be null, because its ID is read straight away. ID 0 turns on the
        /// my-district chain and shows the practice radio. Any other ID turns on the
        /// other-districts chain and hides it. Neither chain's selections are cleared by switching.
        /// </summary>
        public IDValuePair SelectedIndex
        {
            get => _SelectedIndex;
            set
            {
                _SelectedIndex = value;
                onPropChange("SelectedIndex");
                if (value.ID == 0)
                {
                    MySchoolsChecked = true;
                    AllSchoolsChecked = false;
                    ShowPracticeRadio = true;
                }
                else
                {
                    MySchoolsChecked = false;
                    AllSchoolsChecked = true;
                    ShowPracticeRadio = false;
                }
            }
        }

        public string TeamAndProgramPicker
        {
            get => _teamAndProgramPicker;
            set
            {
                _teamAndProgramPicker = value;
                onPropChange("TeamAndProgramPicker");
            }
        }

        public string TeamAndProgramPickerTitle
        {
            get => _teamAndProgramPickerTitle;
            set
            {
                _teamAndProgramPickerTitle = value;
                onPropChange("TeamAndProgramPickerTitle");
            }
        }

        public string SportAndActivitiesPicker
        {
            get => _sportAndActivitiesPicker;
            set
            {
                _sportAndActivitiesPicker = value;
                onPropChange("SportAndActivitiesPicker");
            }
        }

        /// <summary>
        /// Chooses the wording by CoachAppMode: School gets sport, team and game wording, and any
        /// other mode gets activity, program and event wording. It recreates the three my-district
        /// caches, so calling it again drops every cached list. The schedule-type radio buttons are
        /// hidden when IsFineArts is set.
        /// </summary>
        public void Init()
        {
            TeamAndProgramPicker = (App.CoachAppMode == ModeType.School) ? Constants.SELECT_TEAM : Constants.SELECT_PROGRAM;
            SportAndActivitiesPicker = (App.CoachAppMode == ModeType.School) ? Constants.SELECT_SPORT : Constants.SELECT_ACTIVITY;
            TeamAndProgramPickerTitle = (App.CoachAppMode == ModeType.School) ? Constants.PICK_A_TEAM : Constants.PICK_A_PROGRAM;
            GameEventText = (App.CoachAppMode == ModeType.School) ? AppResources.Game : AppResources.Event;
            SportsOfSchool = new Dictionary<IDValuePair, ObservableCollection<IDValuePair>>();
            LevelsOfSport = new Dictionary<IDValuePair, ObservableCollection<IDValuePair>>();
            TeamsOfLevel = new Dictionary<IDValuePair, ObservableCollection<IDValuePair>>();
            ShowRadioButtons = !IsFineArts;
            ShowPracticeRadio = true;
        }

        public bool ShowRadioButtons
        {
            get => _showRadioButtons;
            set
            {
                _showRadioButtons = value;
                onPropChange("ShowRadioButtons");
            }
        }

        public bool ShowPracticeRadio
        {
            get => _showPracticeRadio;
            set
            {
                _showPracticeRadio = value;
                onPropChange("ShowPracticeRadio");
            }
        }

        /// <summary>
        /// These four flags raise a notification only when the value really changes. The other
        /// boolean properties in this class notify on every assignment.
        /// </summary>
        public bool MySchoolsChecked
        {
            get { return _MySchoolsChecked; }
            set
            {
                if (_MySchoolsChecked == value)
                    return;
                _MySchoolsChecked = value;
                onPropChange("MySchoolsChecked");
            }
        }

        public bool AllSchoolsChecked
        {
            get { return _AllSchoolsChecked; }
            set
            {
                if (_AllSchoolsChecked == value)
                    return;
                _AllSchoolsChecked = value;
                onPropChange("AllSchoolsChecked");
            }
        }

        public bool PracticeScheduleChecked
        {
            get { return _PracticeScheduleChecked; }
            set
            {
                if (_PracticeScheduleChecked == value)
                    return;
                _PracticeScheduleChecked = value;
                onPropChange("PracticeScheduleChecked");
            }
        }

        public bool EventScheduleChecked
        {
            get { return _EventScheduleChecked; }
            set
            {
                if (_EventScheduleChecked == value)
                    return;
                _EventScheduleChecked = value;
                onPropChange("EventScheduleChecked");
            }
        }

        public bool SearchEnabled
        {
            get { return _SearchEnabled; }
            set
            {
                _SearchEnabled = value;
                onPropChange("SearchEnabled");
            }
        }

        public bool SchoolEnabled
        {
            get { return _SchoolEnabled; }
            set { _SchoolEnabled = value; onPropChange("SchoolEnabled"); }
        }

        public bool SportEnabled
        {
            get { return _SportEnabled; }
            set { _SportEnabled = value; onPropChange("SportEnabled"); }
        }

        public bool LevelEnabled
        {
            get { return _LevelEnabled; }
            set { _LevelEnabled = value; onPropChange("LevelEnabled"); }
        }

        public bool TeamEnabled
        {
            get { return _TeamEnabled; }
            set { _TeamEnabled = value; onPropChange("TeamEnabled"); }
        }

        public Color SchoolPickerColor
        {
            get { return _SchoolPickerColor; }
            set { _SchoolPickerColor = value; onPropChange("SchoolPickerColor"); }
        }

        public Color SportPickerColor
        {
            get { return _SportPickerColor; }
            set { _SportPickerColor = value; onPropChange("SportPickerColor"); }
        }

        public Color LevelPickerColor
        {
            get { return _LevelPickerColor; }
            set { _LevelPickerColor = value; onPropChange("LevelPickerColor"); }
        }

        public Color TeamPickerColor
        {
            get { return _TeamPickerColor; }
            set { _TeamPickerColor = value; onPropChange("TeamPickerColor"); }
        }

        /// <summary>
        /// The value must not be null, because its ID is read. Each change first replaces the
        /// sport, level and team lists with empty ones. The placeholder with ID -1, added by
        /// getMySchools, disables every lower picker and clears their selections. A school that has
        /// never been seen gets an empty cache entry, and any empty entry starts a fetch; while the
        /// fetch runs, the lower pickers stay disabled. A filled cache entry is reused without a
        /// request.
        /// </summary>
        public IDValuePair SelectedSchool
        {
            get => _SelectedSchool;
            set
            {
                if (_SelectedSchool == value)
                    return;

                _SelectedSchool = value;
                onPropChange("SelectedSchool");

                SportList_MS = new ObservableCollection<IDValuePair>();
                LevelList_MS = new ObservableCollection<IDValuePair>();
                TeamList_MS = new ObservableCollection<IDValuePair>();
                // ID -1 marks the "Select School" placeholder, which getMySchools puts first in
                // the list.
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

                if (!SportsOfSchool.ContainsKey(value))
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
                    SportsOfSchool.Add(value, new ObservableCollection<IDValuePair>());
                }

                if (SportsOfSchool[value].Count == 0)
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
                    // Not awaited. The fetch reads SelectedSchool itself, which already holds the
                    // new value, and it enables the sport picker when the list arrives.
                    getSportsOfSelectedSchool_MS();
                }
                else
                {
                    SportList_MS = SportsOfSchool[value];
                    // With exactly two entries, the placeholder and one real sport, the real sport
                    // is chosen so the cascade goes on by itself. For example, [placeholder,
                    // Soccer] selects Soccer, and its setter then loads or reuses the levels. Any
                    // other count selects the first entry, which is the placeholder.
                    SelectedSport_MS = SportList_MS.Count == 2 ? SportList_MS.Last() : SportList_MS.First();
                    SportEnabled = true;
                    SportPickerColor = AppColors.PICKER_ENABLE_COLOR;
                }
            }
        }

        public ObservableCollection<IDValuePair> SchoolList_MS
        {
            get { return _SchoolList_MS; }
            set { _SchoolList_MS = value; onPropChange("SchoolList_MS"); }
        }

        /// <summary>
        /// Unlike SelectedSchool, this setter accepts null: it clears the level and team lists and
        /// stops. The placeholder, recognised by its sport or activity text, disables the level and
        /// team pickers. Any other sport enables the level picker, which the cache-miss branch
        /// below turns off again until the fetch finishes.
        /// </summary>
        public IDValuePair SelectedSport_MS
        {
            get => _SelectedSport_MS;
            set
            {
                if (_SelectedSport_MS == value)
                    return;

                _SelectedSport_MS = value;
                onPropChange("SelectedSport_MS");

                LevelList_MS = new ObservableCollection<IDValuePair>();
                TeamList_MS = new ObservableCollection<IDValuePair>();

                if (value == null)
                    return;

                // These must be the same strings getSportsOfSelectedSchool_MS uses for its
                // placeholder, or picking the placeholder would start a level fetch for ID -1.
                if (CommonHelper.AreStringsEqual(value.Value, Constants.PICK_A_SPORT) || CommonHelper.AreStringsEqual(value.Value, Constants.PICK_AN_ACTIVITY))
                {
                    LevelEnabled = false;
                    LevelPickerColor = AppColors.DISABLE_GRAY_COLOR;
                    TeamEnabled = false;
                    TeamPickerColor = AppColors.DISABLE_GRAY_COLOR;
                    SelectedLevel = null;
                    SelectedTeam = null;
                    return;
                }
                else
                {
                    LevelEnabled = true;
                    LevelPickerColor = AppColors.PICKER_ENABLE_COLOR;
                }

                // A sport seen for the first time gets an empty entry, so the count check below
                // treats it like any unfetched sport and requests its levels.
                if (!LevelsOfSport.ContainsKey(value))
                {
                    LevelEnabled = false;
                    LevelPickerColor = AppColors.DISABLE_GRAY_COLOR;
                    TeamEnabled = false;
                    TeamPickerColor = AppColors.DISABLE_GRAY_COLOR;
                    SelectedLevel = null;
                    SelectedTeam = null;
                    LevelsOfSport.Add(value, new ObservableCollection<IDValuePair>());
                }

                if (LevelsOfSport[value].Count == 0)
                {
                    getLevelsOfSelectedSchoolAndSport_MS();
                }
                else
                {
                    LevelList_MS = LevelsOfSport[value];
                    // Same rule as for sports: a list of the placeholder plus one level selects
                    // that level, and the team lookup follows straight away. Otherwise the
                    // placeholder is selected.
                    SelectedLevel = LevelList_MS.Count == 2 ? LevelList_MS.Last() : LevelList_MS.First();
                    LevelEnabled = true;
                    LevelPickerColor = AppColors.PICKER_ENABLE_COLOR;
                }
            }
        }

        public ObservableCollection<IDValuePair> SportList_MS
        {
            get { return _SportList_MS; }
            set { _SportList_MS = value; onPropChange("SportList_MS"); }
        }

        /// <summary>
        /// Last level of the my-district chain. There is no equality check and no cascade, so every
        /// assignment, including null, simply notifies.
        /// </summary>
        public IDValuePair SelectedTeam
        {
            get => _SelectedTeam;
            set
            {
                _SelectedTeam = value;
                onPropChange("SelectedTeam");
            }
        }

        public ObservableCollection<IDValuePair> TeamList_MS
        {
            get { return _TeamList_MS; }
            set { _TeamList_MS = value; onPropChange("TeamList_MS"); }
        }

        /// <summary>
        /// Accepts null, which clears the team list and stops. The level placeholder disables the
        /// team picker. Any other level enables it, then looks in TeamsOfLevel, fetching when the
        /// entry is missing or empty, and otherwise reusing the cached list with the same two-entry
        /// auto-select rule.
        /// </summary>
        public IDValuePair SelectedLevel
        {
            get => _SelectedLevel;
            set
            {
                if (_SelectedLevel == value)
                    return;

                _SelectedLevel = value;
                onPropChange("SelectedLevel");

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
                }

                if (!TeamsOfLevel.ContainsKey(value))
                {
                    TeamEnabled = false;
                    TeamPickerColor = AppColors.DISABLE_GRAY_COLOR;
                    SelectedTeam = null;
                    TeamsOfLevel.Add(value, new ObservableCollection<IDValuePair>());
                }

                if (TeamsOfLevel[value].Count == 0)
                {
                    getTeamsOfSelectedSchoolAndSportAndLevel_MS();
                }
                else
                {
                    TeamList_MS = TeamsOfLevel[value];
                    // With [placeholder, one team], the team is selected at once, so SearchCommand
                    // can run without another tap.
                    SelectedTeam = TeamList_MS.Count == 2 ? TeamList_MS.Last() : TeamList_MS.First();
                    TeamEnabled = true;
                    TeamPickerColor = AppColors.PICKER_ENABLE_COLOR;
                }
            }
        }

        public ObservableCollection<IDValuePair> LevelList_MS
        {
            get { return _LevelList_MS; }
            set { _LevelList_MS = value; onPropChange("LevelList_MS"); }
        }

        /// <summary>
        /// Returns without any change when there is no connection, which leaves SchoolList_MS null.
        /// Errors are logged and not rethrown. Selecting the first entry runs the SelectedSchool
        /// setter, which greys every lower picker until a real school is picked.
        /// </summary>
        private async Task getMySchools()
        {
            if (!await IsInternetAvailableAsync())
                return;

            ShowActivity = true;
            try
            {
                var res = await UserApiCallCoach.Get().GetSChools();
                if (res != null)
                {
                    // Adding "Select School" as the first option
                    var ActiveList = new ObservableCollection<IDValuePair>();
                    // The SelectedSchool setter tests for this ID of -1 to recognise the
                    // placeholder.
                    ActiveList.Add(new IDValuePair() { ID = -1, Value = Constants.SELECT_SCHOOL });
                    foreach (var item in res)
                    {
                        ActiveList.Add(item);
                    }
                    SchoolList_MS = ActiveList;
                    SelectedSchool = SchoolList_MS.First();
                }
            }
            catch (Exception ex)
            {
                // ShowActivity is cleared here and again after the catch; the second assignment
                // also covers the success path.
                ShowActivity = false;
                App.GlobalLog(ex, NewRelicConstant.SCHEDULE_SEARCH_MASTER_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_MY_SCHOOLS);
            }
            ShowActivity = false;
        }

        private async Task getSportsOfSelectedSchool_MS()
        {
            if (!await IsInternetAvailableAsync())
                return;

            ShowActivity = true;
            try
            {
                // The school is captured before the request so that the result is cached under the
                // school it was fetched for, not whichever school is selected when the request
                // returns.
                var school = SelectedSchool;
                var res = await UserApiCallCoach.Get().GetSports(school.ID);
                if (res != null)
                {
                    ObservableCollection<IDValuePair> sportsList = new ObservableCollection<IDValuePair>();
                    // The placeholder text has to match what the SelectedSport_MS setter compares
                    // against, so that selecting it keeps the level and team pickers off.
                    var pickASport = new IDValuePair() { ID = -1, Value = (App.CoachAppMode == ModeType.School) ? Constants.PICK_A_SPORT : Constants.PICK_AN_ACTIVITY };
                    sportsList.Add(pickASport);

                    // Which returned sports are listed depends on the district mode. AllDistricts
                    // keeps all of them. MyDistricts keeps only active ones. Combine keeps active
                    // ones in LorvaRel mode and inactive ones in any other mode. Any other
                    // district mode lists only the placeholder.
                    switch (App.CoachAppDistrictMode)
                    {
                        case ModeType.AllDistricts:
                            foreach (var item in res)
                            {
                                sportsList.Add(item);
                            }

                            break;
                        case ModeType.MyDistricts:

                            foreach (var item in res)
                            {
                                if (item.Active)
                                    sportsList.Add(item);
                            }

                            break;

                        case ModeType.Combine:
                            if (App.CoachAppMode == ModeType.LorvaRel)
                            {
                                foreach (var item in res)
                                {
                                    if (item.Active)
                                        sportsList.Add(item);
                                }
                            }
                            else
                            {
                                foreach (var item in res)
                                {
                                    if (!item.Active)
                                        sportsList.Add(item);
                                }
                            }

                            break;
                    }

                    // The list is stored under the school the call was made for. The pickers are
                    // only updated if that school is still selected.
                    SportsOfSchool[school] = sportsList;
                    if (SelectedSchool == school)
                    {
                        SportList_MS = sportsList;
                        // This path always selects the placeholder, unlike the cached path in
                        // SelectedSchool, which picks a lone sport on its own.
                        SelectedSport_MS = pickASport;
                        SportEnabled = true;
                        SportPickerColor = AppColors.PICKER_ENABLE_COLOR;
                    }
                }
            }
            catch (Exception ex)
            {
                ShowActivity = false;
                App.GlobalLog(ex, NewRelicConstant.SCHEDULE_SEARCH_MASTER_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_SPORTS_OF_SELECTED_SCHOOL);
            }
            ShowActivity = false;
        }

        /// <summary>
        /// The sport is captured before the connection check. The school ID is read when the
        /// request starts. If the user has changed the sport by the time the reply arrives, the
        /// reply is dropped and nothing is cached, so coming back to that sport fetches again.
        /// </summary>
        private async Task getLevelsOfSelectedSchoolAndSport_MS()
        {
            var sport = SelectedSport_MS;
            if (!await IsInternetAvailableAsync())
                return;

            ShowActivity = true;
            try
            {
                var res = await UserApiCallCoach.Get().GetLevels(SelectedSchool.ID, sport.ID);
                if (res != null && SelectedSport_MS == sport)
                {
                    ObservableCollection<IDValuePair> levelsList = new ObservableCollection<IDValuePair>();

                    if (res.Count >= 0)
                    {
                        var pickALevel = new IDValuePair() { ID = -1, Value = AppResources.PickALevel };
                        levelsList.Add(pickALevel);
                        foreach (var item in res)
                        {
                            levelsList.Add(item);
                        }
                        LevelList_MS = levelsList;
                        // Placeholder plus one level, for example [placeholder, Varsity], selects
                        // Varsity and starts the team lookup. Any other count leaves the
                        // placeholder selected.
                        SelectedLevel = (LevelList_MS.Count == 2) ? LevelList_MS.Last() : pickALevel;
                        // Cached under the captured sport, which the guard above shows is still
                        // the selected one, so coming back to it later reuses this list.
                        LevelsOfSport[sport] = LevelList_MS;
                        LevelEnabled = true;
                        LevelPickerColor = AppColors.PICKER_ENABLE_COLOR;
                    }
                }
            }
            catch (Exception ex)
            {
                ShowActivity = false;
                App.GlobalLog(ex, NewRelicConstant.SCHEDULE_SEARCH_MASTER_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_LEVELS_OF_SELECTED_SCHOOL_AND_SPORT);
            }
            ShowActivity = false;
        }

        /// <summary>
        /// The level is captured before the connection check, while the school and sport IDs are
        /// read when the request starts. A reply that arrives after the level has changed is
        /// dropped without being cached.
        /// </summary>
        private async Task getTeamsOfSelectedSchoolAndSportAndLevel_MS()
        {
            var level = SelectedLevel;
            if (!await IsInternetAvailableAsync())
                return;

            ShowActivity = true;
            try
            {
                var res = await UserApiCallCoach.Get().GetTeams(SelectedSchool.ID, SelectedSport_MS.ID, level.ID);
                if (res != null && SelectedLevel == level)
                {
                    ObservableCollection<IDValuePair> TeamsList = new ObservableCollection<IDValuePair>();

                    if (res.Count >= 0)
                    {
                        var pickATeam = new IDValuePair() { ID = -1, Value = (App.CoachAppMode == ModeType.School) ? Constants.PICK_A_TEAM : Constants.PICK_A_PROGRAM };
                        TeamsList.Add(pickATeam);
                        foreach (var item in res)
                        {
                            TeamsList.Add(item);
                        }
                        TeamList_MS = TeamsList;
                        // Placeholder plus exactly one team selects that team; otherwise the
                        // placeholder stays selected, and SearchCommand will refuse it.
                        SelectedTeam = (TeamList_MS.Count == 2) ? TeamList_MS.Last() : pickATeam;
                        TeamsOfLevel[level] = TeamList_MS;
                        TeamEnabled = true;
                        TeamPickerColor = AppColors.PICKER_ENABLE_COLOR;
                    }
                }
            }
            catch (Exception ex)
            {
                ShowActivity = false;
                App.GlobalLog(ex, NewRelicConstant.SCHEDULE_SEARCH_MASTER_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_TEAMS_OF_SELECTED_SCHOOL_AND_SPORT_AND_LEVEL);
            }
            ShowActivity = false;
        }

        /// <summary>
        /// The command parameter chooses the chain: the text "AllSchools" runs an other-districts
        /// search, and anything else, including null, runs a my-district search. Without a
        /// connection nothing happens.
        /// </summary>
        public Command SearchCommand => _SearchCommand ?? (_SearchCommand = new Command(async (s) =>
        {
            if (!await IsInternetAvailableAsync())
                return;

            DateTime now = DateTime.Now;
            DateTime start;
            DateTime end;

            // With DefaultDateFormatFlag, a school year Y from GetSchoolYear gives the range July
            // 1 of Y to June 30 of Y+1. Otherwise the range is the whole current calendar year.
            if (App.DefaultDateFormatFlag)
            {
                int spYear = RalriVio.Helpers.SchoolYear.GetSchoolYear();
                start = new DateTime(spYear, 7, 1);
                end = new DateTime(spYear + 1, 6, 30);
            }
            else
            {
                start = new DateTime(now.Year, 1, 1);
                end = new DateTime(now.Year, 12, 31);
            }

            if (CommonHelper.AreStringsEqual(CommonHelper.ConvertToString(s), "AllSchools"))
            {
                try
                {
                    // Each filter is taken from the other-districts selections. A null selection,
                    // a placeholder or the "All" entry becomes 0 or an empty string. For example,
                    // leaving the school on its placeholder sends SchoolID 0 and an empty
                    // SchoolName, so the search is not narrowed by school.
                    ScheduleSearchInfo info = new ScheduleSearchInfo
                    {
                        StartDate = start,
                        EndDate = end,
                        State = CommonHelper.AreStringsEqual(SelectedState_AS, "All") ? string.Empty : SelectedState_AS,
                        SchoolID = (SelectedSchoolName_AS == null) ? 0 : (CommonHelper.AreStringsEqual(SelectedSchoolName_AS.Value, Constants.PICK_A_SCHOOL)) ? 0 : SelectedSchoolName_AS.ID,
                        SchoolName = (SelectedSchoolName_AS == null) ? string.Empty : (CommonHelper.AreStringsEqual(SelectedSchoolName_AS.Value, Constants.PICK_A_SCHOOL) ? string.Empty : SelectedSchoolName_AS.Value),
                        DistrictID = (SelectedDistrict_AS == null) ? 0 : (CommonHelper.AreStringsEqual(SelectedDistrict_AS.Value, "All") ? 0 : SelectedDistrict_AS.ID),
                        SportID = (SelectedSport_AS == null) ? 0 : (SelectedSport_AS.Value == (App.CoachAppMode == ModeType.School ? Constants.PICK_A_SPORT : Constants.PICK_AN_ACTIVITY) ? 0 : SelectedSport_AS.ID),
                        TeamName = (SelectedTeamName_AS == null) ? string.Empty : (CommonHelper.AreStringsEqual(SelectedTeamName_AS.Value, AppResources.PickATeam) ? string.Empty : SelectedTeamName_AS.Value),
                        TeamID = (SelectedTeamName_AS == null) ? 0 : (SelectedTeamName_AS.Value == (App.CoachAppMode == ModeType.School ? Constants.PICK_A_TEAM : Constants.PICK_A_PROGRAM) ? 0 : SelectedTeamName_AS.ID),
                        AllSchoolSearch = true
                    };

                    // The second argument is fixed to false for this search, and the third matches
                    // AllSchoolSearch.
                    Page page = App.ViewFactory.CreatePageWithGrid(AppMode.Coach, ".Coach.ScheduleSearchDetailPageModel", ".Coach.ScheduleSearchResultPage", true, new object[] { info, false, true });
                    await Push(page);
                }
                catch (Exception ex)
                {
                    App.GlobalLog(ex, NewRelicConstant.SCHEDULE_SEARCH_MASTER_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.EXECUTE_SEARCH_COMMAND);
                }
            }
            else
            {
                // A my-district search needs a real team or program. A null selection or either
                // placeholder text shows an alert, and no page opens.
                if (SelectedTeam == null || CommonHelper.AreStringsEqual(SelectedTeam.Value, Constants.PICK_A_TEAM) || CommonHelper.AreStringsEqual(SelectedTeam.Value, Constants.PICK_A_PROGRAM))
                {
                    string ss = App.CoachAppMode == ModeType.School ? AppResources.Team : AppResources.Program;
                    UserDialogs.Instance.Alert(AppResources.PleasePickA + " " + ss, AppResources.Alert, AppResources.Ok);
                }
                else
                {
                    try
                    {
                        // SelectedSchool, SelectedSport_MS and SelectedLevel are read directly
                        // here, so a real team is only reachable after all three have been chosen
                        // through the cascade.
                        ScheduleSearchInfo info = new ScheduleSearchInfo
                        {
                            SchoolID = SelectedSchool.ID,
                            SportID = SelectedSport_MS.ID,
                            LevelID = (SelectedLevel == null) ? 0 : SelectedLevel.ID,
                            TeamID = (SelectedTeam == null) ? 0 : SelectedTeam.ID,
                            StartDate = start,
                            EndDate = end,
                            SchoolName = SelectedSchool.Value,
                            SportName = SelectedSport_MS.Value,
                            LevelName = SelectedLevel.Value,
                            TeamName = SelectedTeam.Value,
                            AllSchoolSearch = false
                        };

                        // The second argument carries the practice-versus-game choice, and the
                        // third matches AllSchoolSearch.
                        Page page = App.ViewFactory.CreatePageWithGrid(AppMode.Coach, ".Coach.ScheduleSearchDetailPageModel", ".Coach.ScheduleSearchResultPage", true, new object[] { info, PracticeScheduleChecked, false });
                        await Push(page);
                    }
                    catch (Exception ex)
                    {
                        App.GlobalLog(ex, NewRelicConstant.SCHEDULE_SEARCH_MASTER_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.EXECUTE_SEARCH_COMMAND);
                    }
                }
            }
        }));

        /// <summary>
        /// Clears any schedule being edited and stores the current my-district choices in
        /// App.SchedulePreSelectedValues for the create page to read. SelectedSchool is read
        /// directly, so the school list must have loaded first. Errors, including one from a
        /// missing school, are logged and not rethrown.
        /// </summary>
        public Command AddNewCommand => _AddNewCommand ?? (_AddNewCommand = new Command(async () =>
        {
            try
            {
                if (!await IsInternetAvailableAsync())
                    return;

                App.EditMode_Schedule = false;
                App.SelectedSchedule = null;
                // A sport, level or team that has not been chosen is passed as -1. A chosen
                // placeholder passes its own ID.
                App.SchedulePreSelectedValues = new ScheduleSearchInfo
                {
                    SchoolID = SelectedSchool.ID,
                    SportID = (SelectedSport_MS != null) ? SelectedSport_MS.ID : -1,
                    LevelID = (SelectedLevel != null) ? SelectedLevel.ID : -1,
                    TeamID = (SelectedTeam != null) ? SelectedTeam.ID : -1
                };

                // Practice opens the practice page. Otherwise School mode opens the schedule
                // detail page, and any other mode opens the event edit page.
                if (PracticeScheduleChecked)
                {
                    Page page3 = App.ViewFactory.CreatePageWithGrid(AppMode.Coach, ".Coach.PracticePageModel", ".Coach.PracticePage", true, new object[] { null });
                    await Push(page3);
                }
                else
                {
                    if (App.CoachAppMode == ModeType.School)
                    {
                        var page = App.ViewFactory.CreatePageWithGrid(AppMode.Coach, ".Coach.ScheduleDetailPageModel", ".Coach.ScheduleDetailPage", true, new object[] { true });
                        await Push(page);
                    }
                    else
                    {
                        Page page2 = App.ViewFactory.CreatePageWithGrid(Enums.AppMode.Coach, ".Coach.EditEventPageModel", ".Coach.EditEventPage", true, new object[] { true });
                        await Push(page2);
                    }
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.SCHEDULE_SEARCH_MASTER_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.ADD_NEW_COMMAND);
            }
        }));

        /// <summary>
        /// Puts the active chain back on its first top-level entry: "Select School" for my
        /// district, or the first state, "All", for other districts. The setters then clear the
        /// lower pickers. Because each setter returns early when the value is unchanged, the lower
        /// levels are only cleared when the top picker held a different item.
        /// </summary>
        public Command ResetCommand => _resetCommand ?? (_resetCommand = new Command(async () =>
        {
            if (SelectedIndex.ID == 0)
            {
                // SchoolList_MS picker
                if (SchoolList_MS != null)
                    SelectedSchool = SchoolList_MS.First();
            }
            else
            {
                if (StateList_AS != null)
                    SelectedState_AS = StateList_AS.First();
            }
        }));

        public bool StateAS_Enabled { get { return _StateAS_Enabled; } set { _StateAS_Enabled = value; onPropChange("StateAS_Enabled"); } }
        public bool DistrictAS_Enabled { get { return _DistrictAS_Enabled; } set { _DistrictAS_Enabled = value; onPropChange("DistrictAS_Enabled"); } }
        public bool SchoolAS_Enabled { get { return _SchoolAS_Enabled; } set { _SchoolAS_Enabled = value; onPropChange("SchoolAS_Enabled"); } }
        public bool SportAS_Enabled { get { return _SportAS_Enabled; } set { _SportAS_Enabled = value; onPropChange("SportAS_Enabled"); } }
        public bool TeamAS_Enabled { get { return _TeamAS_Enabled; } set { _TeamAS_Enabled = value; onPropChange("TeamAS_Enabled"); } }

        public Color StateAS_BGC { get { return _StateAS_BGC; } set { _StateAS_BGC = value; onPropChange("StateAS_BGC"); } }
        public Color DistrictAS_BGC { get { return _DistrictAS_BGC; } set { _DistrictAS_BGC = value; onPropChange("DistrictAS_BGC"); } }
        public Color SchoolAS_BGC { get { return _SchoolAS_BGC; } set { _SchoolAS_BGC = value; onPropChange("SchoolAS_BGC"); } }
        public Color SportAS_BGC { get { return _SportAS_BGC; } set { _SportAS_BGC = value; onPropChange("SportAS_BGC"); } }
        public Color TeamAS_BGC { get { return _TeamAS_BGC; } set { _TeamAS_BGC = value; onPropChange("TeamAS_BGC"); } }

        /// <summary>
        /// Sets the enabled flag and the matching background colour of all five other-districts
        /// pickers in one call. Each selection setter passes true up to its own level, so a level's
        /// picker lights up once something in it, even its placeholder, is selected.
        /// </summary>
        private void AdjustAllSchoolPicker(bool state, bool district, bool school, bool sport, bool team)
        {
            StateAS_Enabled = state;
            StateAS_BGC = state ? AppColors.PICKER_ENABLE_COLOR : AppColors.DISABLE_GRAY_COLOR;
            DistrictAS_Enabled = district;
            DistrictAS_BGC = district ? AppColors.PICKER_ENABLE_COLOR : AppColors.DISABLE_GRAY_COLOR;
            SchoolAS_Enabled = school;
            SchoolAS_BGC = school ? AppColors.PICKER_ENABLE_COLOR : AppColors.DISABLE_GRAY_COLOR;
            SportAS_Enabled = sport;
            SportAS_BGC = sport ? AppColors.PICKER_ENABLE_COLOR : AppColors.DISABLE_GRAY_COLOR;
            TeamAS_Enabled = team;
            TeamAS_BGC = team ? AppColors.PICKER_ENABLE_COLOR : AppColors.DISABLE_GRAY_COLOR;
        }

        public ObservableCollection<string> StateList_AS
        {
            get => _StateList_AS;
            set
            {
                _StateList_AS = value;
                onPropChange("StateList_AS");
            }
        }

        /// <summary>
        /// Null or an unchanged value is ignored. Any new state empties every lower list and lower
        /// selection and discards the school, sport and team caches, which are keyed by items that
        /// belong to the old state. DistrictsOfState_AS, keyed by state name, is kept. For example,
        /// choosing "All" leaves only the state picker enabled and stops there.
        /// </summary>
        public string SelectedState_AS
        {
            get => _SelectedState_AS;
            set
            {
                if (_SelectedState_AS == value || value == null)
                    return;

                _SelectedState_AS = value;
                onPropChange("SelectedState_AS");

                DistrictList_AS = new ObservableCollection<IDValuePair>();
                SchoolNameList_AS = new ObservableCollection<IDValuePair>();
                SportList_AS = new ObservableCollection<IDValuePair>();
                TeamNameList_AS = new ObservableCollection<IDValuePair>();

                SchoolsOfDistrict_AS = new Dictionary<IDValuePair, ObservableCollection<IDValuePair>>();
                SportsOfSchool_AS = new Dictionary<IDValuePair, ObservableCollection<IDValuePair>>();
                TeamsOfSport_AS = new Dictionary<IDValuePair, ObservableCollection<IDValuePair>>();
                // The lower selections are cleared through their backing fields, because their
                // setters ignore null, and the notifications are raised by hand so the pickers
                // show the cleared values.
                _SelectedDistrict_AS = null;
                _SelectedSchoolName_AS = null;
                _SelectedSport_AS = null;
                _SelectedTeamName_AS = null;
                onPropChange("SelectedDistrict_AS");
                onPropChange("SelectedSchoolName_AS");
                onPropChange("SelectedSport_AS");
                onPropChange("SelectedTeamName_AS");
                AdjustAllSchoolPicker(true, false, false, false, false);

                if (CommonHelper.AreStringsEqual(value, "All"))
                    return;

                // Cached by state name and never cleared, so going back to a state seen earlier
                // reuses its district list without a request.
                if (!DistrictsOfState_AS.ContainsKey(value))
                {
                    DistrictsOfState_AS.Add(value, new ObservableCollection<IDValuePair>());
                }

                if (DistrictsOfState_AS[value].Count == 0)
                {
                    GetDistrictsOfState_AS();
                }
                else
                {
                    DistrictList_AS = DistrictsOfState_AS[value];
                    SelectedDistrict_AS = DistrictList_AS.First();
                }
            }
        }

        public ObservableCollection<IDValuePair> DistrictList_AS
        {
            get => _DistrictList_AS;
            set
            {
                _DistrictList_AS = value;
                onPropChange("DistrictList_AS");
            }
        }

        /// <summary>
        /// Null or an unchanged value is ignored. A new district empties the school, sport and team
        /// lists and enables pickers through district only. The school picker opens once the
        /// fetched or cached list selects its first entry.
        /// </summary>
        public IDValuePair SelectedDistrict_AS
        {
            get => _SelectedDistrict_AS;
            set
            {
                if (_SelectedDistrict_AS == value || value == null)
                    return;

                _SelectedDistrict_AS = value;
                onPropChange("SelectedDistrict_AS");

                SchoolNameList_AS = new ObservableCollection<IDValuePair>();
                SportList_AS = new ObservableCollection<IDValuePair>();
                TeamNameList_AS = new ObservableCollection<IDValuePair>();

                AdjustAllSchoolPicker(true, true, false, false, false);

                if (!SchoolsOfDistrict_AS.ContainsKey(value))
                {
                    SchoolsOfDistrict_AS.Add(value, new ObservableCollection<IDValuePair>());
                }

                if (SchoolsOfDistrict_AS[value].Count == 0)
                {
                    // The "All" district, added first by GetDistrictsOfState_AS, lists every
                    // school in the selected state. Its list is cached under that entry, and the
                    // cache is rebuilt on each state change, so it cannot carry over to another
                    // state.
                    if (CommonHelper.AreStringsEqual(value.Value, "All"))
                        GetSchoolsOfState_AS();
                    else
                        GetSchoolsOfDistrict_AS();
                }
                else
                {
                    SchoolNameList_AS = SchoolsOfDistrict_AS[value];
                    // A cached list starts with the "Pick a school" entry, so that entry is
                    // selected and no sport fetch follows.
                    SelectedSchoolName_AS = SchoolNameList_AS.First();
                }
            }
        }

        public ObservableCollection<IDValuePair> SchoolNameList_AS
        {
            get => _SchoolNameList_AS;
            set
            {
                _SchoolNameList_AS = value;
                onPropChange("SchoolNameList_AS");
            }
        }

        /// <summary>
        /// Null or an unchanged value is ignored. Any new school empties the sport and team lists
        /// and enables pickers through school. The placeholder stops the cascade there, and a real
        /// school reuses its cached sports or fetches them.
        /// </summary>
        public IDValuePair SelectedSchoolName_AS
        {
            get => _SelectedSchoolName_AS;
            set
            {
                if (_SelectedSchoolName_AS == value || value == null)
                    return;

                _SelectedSchoolName_AS = value;
                onPropChange("SelectedSchoolName_AS");

                SportList_AS = new ObservableCollection<IDValuePair>();
                TeamNameList_AS = new ObservableCollection<IDValuePair>();

                AdjustAllSchoolPicker(true, true, true, false, false);

                if (CommonHelper.AreStringsEqual(value.Value, Constants.PICK_A_SCHOOL))
                    return;

                if (!SportsOfSchool_AS.ContainsKey(value))
                {
                    SportsOfSchool_AS.Add(value, new ObservableCollection<IDValuePair>());
                }

                if (SportsOfSchool_AS[value].Count == 0)
                {
                    GetSportsOfSchool_AS();
                }
                else
                {
                    SportList_AS = SportsOfSchool_AS[value];
                    SelectedSport_AS = SportList_AS.First();
                }
            }
        }

        public ObservableCollection<IDValuePair> SportList_AS
        {
            get => _SportList_AS;
            set
            {
                _SportList_AS = value;
                onPropChange("SportList_AS");
            }
        }

        /// <summary>
        /// Same pattern one level down: null or an unchanged value is ignored, the team list is
        /// emptied, pickers are enabled through sport, the placeholder stops the cascade, and a
        /// real sport reuses or fetches its teams.
        /// </summary>
        public IDValuePair SelectedSport_AS
        {
            get => _SelectedSport_AS;
            set
            {
                if (_SelectedSport_AS == value || value == null)
                    return;

                _SelectedSport_AS = value;
                onPropChange("SelectedSport_AS");

                TeamNameList_AS = new ObservableCollection<IDValuePair>();

                AdjustAllSchoolPicker(true, true, true, true, false);

                if (CommonHelper.AreStringsEqual(value.Value, Constants.PICK_A_SPORT))
                    return;

                if (!TeamsOfSport_AS.ContainsKey(value))
                {
                    TeamsOfSport_AS.Add(value, new ObservableCollection<IDValuePair>());
                }

                if (TeamsOfSport_AS[value].Count == 0)
                {
                    GetTeamsOfSport_AS();
                }
                else
                {
                    TeamNameList_AS = TeamsOfSport_AS[value];
                    SelectedTeamName_AS = TeamNameList_AS.First();
                }
            }
        }

        public ObservableCollection<IDValuePair> TeamNameList_AS
        {
            get => _TeamNameList_AS;
            set
            {
                _TeamNameList_AS = value;
                onPropChange("TeamNameList_AS");
            }
        }

        /// <summary>
        /// End of the other-districts chain. It accepts null, starts no fetch, and enables all five
        /// pickers whenever the value changes.
        /// </summary>
        public IDValuePair SelectedTeamName_AS
        {
            get => _SelectedTeamName_AS;
            set
            {
                if (_SelectedTeamName_AS == value)
                    return;
                _SelectedTeamName_AS = value;
                onPropChange("SelectedTeamName_AS");
                AdjustAllSchoolPicker(true, true, true, true, true);
            }
        }

        /// <summary>
        /// Caches for the other-districts chain. Districts are keyed by state name and survive
        /// state changes. The other three are keyed by the selected item, and SelectedState_AS
        /// replaces them on every state change. As in the my-district chain, an empty entry means
        /// nothing has been fetched yet.
        /// </summary>
        private Dictionary<string, ObservableCollection<IDValuePair>> DistrictsOfState_AS { get; set; }
        private Dictionary<IDValuePair, ObservableCollection<IDValuePair>> SchoolsOfDistrict_AS { get; set; }
        private Dictionary<IDValuePair, ObservableCollection<IDValuePair>> SportsOfSchool_AS { get; set; }
        private Dictionary<IDValuePair, ObservableCollection<IDValuePair>> TeamsOfSport_AS { get; set; }

        /// <summary>
        /// Unlike the other fetches, this one sets ShowActivity before the connection check, so it
        /// clears it again on that early return. Selecting the first entry, "All", runs the
        /// SelectedState_AS setter, which resets the chain and leaves only the state picker
        /// enabled.
        /// </summary>
        private async Task GetAllStates()
        {
            ShowActivity = true;
            try
            {
                if (!await IsInternetAvailableAsync())
                {
                    ShowActivity = false;
                    return;
                }
                var res = await UserApiCallCoach.Get().GetStates_AllSchool();
                if (res != null)
                {
                    // Adding "All" as the first option
                    var ActiveList = new ObservableCollection<string>();
                    ActiveList.Add(AppResources.All);
                    foreach (var item in res)
                    {
                        ActiveList.Add(item);
                    }
                    StateList_AS = ActiveList;
                    SelectedState_AS = StateList_AS.First(); // Select  All as First state any way
                }
            }
            catch (Exception ex)
            {
                ShowActivity = false;
                App.GlobalLog(ex, NewRelicConstant.SCHEDULE_SEARCH_MASTER_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_ALL_STATES);
            }
            ShowActivity = false;
        }

        /// <summary>
        /// The state is captured before the connection check. A reply that arrives after the state
        /// has changed is dropped and not cached. The added "All" entry has ID 0, which is also the
        /// DistrictID SearchCommand sends for "All".
        /// </summary>
        private async Task GetDistrictsOfState_AS()
        {
            var state = SelectedState_AS;
            if (!await IsInternetAvailableAsync())
                return;

            ShowActivity = true;
            try
            {
                var res = await UserApiCallCoach.Get().GetDistrictsOfState(state);
                if (res != null && SelectedState_AS == state)
                {
                    // Adding "All" as the first option
                    var ActiveList = new ObservableCollection<IDValuePair>();
                    ActiveList.Add(new IDValuePair() { ID = 0, Value = AppResources.All });
                    foreach (var item in res)
                    {
                        ActiveList.Add(item);
                    }
                    DistrictList_AS = ActiveList;
                    // Selecting the "All" district makes its setter load every school in the state
                    // through GetSchoolsOfState_AS.
                    SelectedDistrict_AS = DistrictList_AS.First(); // Select All as First district any way
                    DistrictsOfState_AS[state] = ActiveList; // Adding District List to DistrictsOfState Dictionary
                }
            }
            catch (Exception ex)
            {
                ShowActivity = false;
                App.GlobalLog(ex, NewRelicConstant.SCHEDULE_SEARCH_MASTER_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_DISTRICTS_OF_STATE_AS);
            }
            ShowActivity = false;
        }

        /// <summary>
        /// The district is captured before the connection check. A reply for a district that is no
        /// longer selected is dropped and not cached.
        /// </summary>
        private async Task GetSchoolsOfDistrict_AS()
        {
            var district = SelectedDistrict_AS;
            if (!await IsInternetAvailableAsync())
                return;

            ShowActivity = true;
            try
            {
                var res = await UserApiCallCoach.Get().GetSchoolsOfDistrict(district.ID);
                if (res != null && SelectedDistrict_AS == district)
                {
                    // Adding "Pick A School" as the first option
                    var ActiveList = new ObservableCollection<IDValuePair>();
                    var pickASchool = new IDValuePair() { ID = 0, Value = AppResources.PickASchool };
                    ActiveList.Add(pickASchool);
                    foreach (var item in res)
                    {
                        ActiveList.Add(item);
                    }
                    SchoolNameList_AS = ActiveList;
                    // The placeholder has ID 0 and is selected first, so no sport fetch runs until
                    // the user picks a real school.
                    SelectedSchoolName_AS = SchoolNameList_AS.First(); // Select Pick a School as First school any way
                    SchoolsOfDistrict_AS[district] = ActiveList; // Adding School List to SchoolsOfDistrict Dictionary
                }
            }
            catch (Exception ex)
            {
                ShowActivity = false;
                App.GlobalLog(ex, NewRelicConstant.SCHEDULE_SEARCH_MASTER_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_SCHOOLS_OF_DISTRICT_AS);
            }
            ShowActivity = false;
        }

        /// <summary>
        /// Used only for the "All" district. It asks for the schools of the whole selected state
        /// but checks and caches under the captured "All" entry, because that entry is the key
        /// SelectedDistrict_AS looks up.
        /// </summary>
        private async Task GetSchoolsOfState_AS()
        {
            var district = SelectedDistrict_AS;
            if (!await IsInternetAvailableAsync())
                return;

            ShowActivity = true;
            try
            {
                var res = await UserApiCallCoach.Get().GetSchoolsOfState(SelectedState_AS);
                if (res != null && SelectedDistrict_AS == district)
                {
                    // Adding "Pick A School" as the first option
                    var ActiveList = new ObservableCollection<IDValuePair>();
                    var pickASchool = new IDValuePair() { ID = 0, Value = AppResources.PickASchool };
                    ActiveList.Add(pickASchool);
                    foreach (var item in res)
                    {
                        ActiveList.Add(item);
                    }
                    SchoolNameList_AS = ActiveList;
                    SelectedSchoolName_AS = SchoolNameList_AS.First(); // Select Pick a School as First school any way
                    SchoolsOfDistrict_AS[district] = ActiveList; // Adding School List to SchoolsOfDistrict Dictionary
                }
            }
            catch (Exception ex)
            {
                ShowActivity = false;
                App.GlobalLog(ex, NewRelicConstant.SCHEDULE_SEARCH_MASTER_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_SCHOOLS_OF_STATE_AS);
            }
            ShowActivity = false;
        }

        /// <summary>
        /// The school is captured before the connection check. A reply for a school that is no
        /// longer selected is dropped. The added placeholder has ID 0, and it is what the
        /// SelectedSport_AS setter stops on.
        /// </summary>
        private async Task GetSportsOfSchool_AS()
        {
            var school = SelectedSchoolName_AS;
            if (!await IsInternetAvailableAsync())
                return;

            ShowActivity = true;
            try
            {
                var res = await UserApiCallCoach.Get().GetAllSportsInSchool(school.ID);
                if (res != null && SelectedSchoolName_AS == school)
                {
                    // Adding "Pick A Sport" as the first option
                    var ActiveList = new ObservableCollection<IDValuePair>();
                    var pickASport = new IDValuePair() { ID = 0, Value = AppResources.PickASport };
                    ActiveList.Add(pickASport);
                    foreach (var item in res)
                    {
                        ActiveList.Add(item);
                    }
                    SportList_AS = ActiveList;
                    SelectedSport_AS = SportList_AS.First(); // Select Pick a Sport as First sport any way
                    SportsOfSchool_AS[school] = ActiveList; // Adding Sport List to SportsOfSchool Dictionary
                }
            }
            catch (Exception ex)
            {
                ShowActivity = false;
                App.GlobalLog(ex, NewRelicConstant.SCHEDULE_SEARCH_MASTER_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_SPORTS_OF_SCHOOL_AS);
            }
            ShowActivity = false;
        }

        /// <summary>
        /// The sport is captured before the connection check, while the school ID is read when the
        /// request starts. A reply for a sport that is no longer selected is dropped and not
        /// cached.
        /// </summary>
        private async Task GetTeamsOfSport_AS()
        {
            var sport = SelectedSport_AS;
            if (!await IsInternetAvailableAsync())
                return;

            ShowActivity = true;
            try
            {
                var res = await UserApiCallCoach.Get().GetTeamsBySchoolSport(SelectedSchoolName_AS.ID, sport.ID);
                if (res != null && SelectedSport_AS == sport)
                {
                    // Adding "Pick A Team" as the first option
                    var ActiveList = new ObservableCollection<IDValuePair>();
                    var pickATeam = new IDValuePair() { ID = 0, Value = AppResources.PickATeam };
                    ActiveList.Add(pickATeam);
                    foreach (var item in res)
                    {
                        ActiveList.Add(item);
                    }
                    TeamNameList_AS = ActiveList;
                    // The "Pick a team" entry is selected first; its ID of 0 is what SearchCommand
                    // sends when no real team is chosen.
                    SelectedTeamName_AS = TeamNameList_AS.First(); // Select Pick a Team as First Team any way
                    TeamsOfSport_AS[sport] = ActiveList; // Adding Team List to TeamsOfSport Dictionary
                }
            }
            catch (Exception ex)
            {
                ShowActivity = false;
                App.GlobalLog(ex, NewRelicConstant.SCHEDULE_SEARCH_MASTER_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_TEAMS_OF_SPORT_AS);
            }
            ShowActivity = false;
        }

        /// <summary>
        /// Switches back to the my-district chain by selecting the entry with ID 0. First throws if
        /// there is no such entry, and the list built in the constructor has one.
        /// </summary>
        public Command CancelCmd => _cancelCmd ?? (_cancelCmd = new Command(async () =>
        {
            SelectedIndex = RadBtnList.Where(x => x.ID == 0).First();
        }));
    }
}
