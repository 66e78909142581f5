/*
 * Drives a coach's screen for choosing who receives a message and then opening the matching search
 * results. The user picks schools on a separate page, and the chosen IDs then drive a chain of
 * lookups. Sports load for those schools, levels for the chosen sport and teams for the chosen
 * level, and each list offers a leading placeholder and auto-selects a sole real entry. The
 * recipient tab (player and parent, parent, player or staff) decides which filters show and which
 * values the search sends. The search button's enabled state and colour move together through
 * SearchEnabled. The constructor starts school, year and position loads without awaiting them, so
 * they finish in any order.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Graphics.Platform;
using LorvaRel.Objects;
using LorvaRel.Objects.Enums;
using RalriVio.CoachApiCall.CoachEndpoints;
using RalriVio.CoachApiCall;
using RalriVio.Enums;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using RalriVio.Models.APIModel;
using RalriVio.PageModels.Shared;
using Command = Microsoft.Maui.Controls.Command;

namespace RalriVio.PageModels.Coach;

public class TwoWayComposeMessagePageModel : BasePageModel
{
    /// <summary>
    /// Recipient tab last chosen by one of the tab tap handlers; ExecuteSearchCommand forwards it
    /// as a string to the results page.
    /// </summary>
    private TabTypes SelectedTab;

    /// <summary>
    /// Applies the reset state, then starts the position, school and year loads without awaiting
    /// them, so the constructor returns before any data arrives. The three recipient checkboxes are
    /// set to true one at a time; the first assignment still passes the at-least-one guard because
    /// its value is true. Init runs after SearchEnabled = true and assigns AthleteNameOrSID, whose
    /// setter sets SearchEnabled back to false. The page therefore starts with the Next button
    /// disabled until a team is chosen.
    /// </summary>
    public TwoWayComposeMessagePageModel() : base(true)
    {
        IsNotRootPage = true;
        ShowLogo = true;
        ShowTitle = false;

        IsStudentChecked = true;
        IsParentChecked = true;
        IsStaffChecked = true;
        SearchEnabled = true;
        SportEnabled = false;
        SportPickerColor = DisableButtonColor;
        LevelEnabled = false;
        LevelPickerColor = DisableButtonColor;
        TeamEnabled = false;
        TeamPickerColor = DisableButtonColor;

        NextButtonBackgroundColor = DisableButtonColor;

        Init();

        AllTypeTapCommand.Execute(null);

        // These dictionaries must exist before getMySchools runs, because getMySchools adds one
        // entry per school to SportsOfSchool.
        SportsOfSchool = new Dictionary<IDValuePair, ObservableCollection<IDValuePair>>();
        LevelsOfSport  = new Dictionary<SportModel, ObservableCollection<LevelModel>>();
        TeamsOfLevel   = new Dictionary<IDValuePair, ObservableCollection<IDValuePair>>();

        SchoolList  = new ObservableCollection<IDValuePair>();
        EligibilityList = new ObservableCollection<IDValuePair>();
        SportList = new ObservableCollection<IDValuePair>();

        EligibilityList = new ObservableCollection<IDValuePair>
        {
            new IDValuePair { ID = -1, Value = AppResources.All },
            new IDValuePair { ID = 1, Value = AppResources.Eligible },
            new IDValuePair { ID = 0, Value = AppResources.NonEligible },
        };
        // Index 0 is the "All" entry with ID -1, which ExecuteSearchCommand sends as an empty
        // eligibility filter.
        SelectedEligibility = EligibilityList[0];

        // Starts on the player-and-parent tab, which sets SelectedTab and the filter visibility
        // flags.
        PlayerAndParentTapCommand.Execute(null);

        //Get position list
        GetPositionList();

        getMySchools();

        getSelectedYear();
    }

    /// <summary>
    /// Loads the selectable years and picks the one the server flags as selected; if none is
    /// flagged, SelectedYear stays null. Any exception is swallowed without logging, and the
    /// loading indicator is hidden either way.
    /// </summary>
    private async void getSelectedYear()
    {
        if (!await IsInternetAvailableAsync())
            return;

        ShowLoading();

        try
        {
            // ExecuteSearchCommand later reads SelectedYear.Value, so a search depends on this
            // call having set a year.
            YearList = await NotificationApiCallCoach.Get().GetSelectedYear();

            if (YearList is not null && YearList.Count != 0)
            {
                SelectedYear = YearList.Where(o => o.IsSelected).FirstOrDefault();
            }
        }
        catch (Exception)
        {
        }

        HideLoading();
    }

    #region Variables

    #region View Parts Variables     

    /// <summary>
    /// Shared by the Next button and the sport, level and team pickers to show a disabled state;
    /// EnableButtonColor is used only for the Next button.
    /// </summary>
    private Color DisableButtonColor = AppColors.DISABLE_GRAY_COLOR;
    private Color EnableButtonColor = AppColors.SAVE_BUTTON_GREEN_COLOR;

    private string _sportAndActivities;
    public string SportAndActivitiesText
    {
        get { return _sportAndActivities; }
        set
        {
            _sportAndActivities = value;
            onPropChange(nameof(SportAndActivitiesText));
        }
    }

    private string _sportAndActivitiesPicker;
    public string SportAndActivitiesPicker
    {
        get { return _sportAndActivitiesPicker; }
        set
        {
            _sportAndActivitiesPicker = value;
            onPropChange(nameof(SportAndActivitiesPicker));
        }
    }

    private string _teamsandProgramsText;
    public string TeamsandProgramsText
    {
        get { return _teamsandProgramsText; }
        set
        {
            _teamsandProgramsText = value;
            onPropChange(nameof(TeamsandProgramsText));
        }
    }

    /// <summary>
    /// Sets the mode-dependent labels and clears the per-school, per-sport and per-level caches.
    /// Clearing AthleteNameOrSID here goes through its setter, so calling Init also turns
    /// SearchEnabled off.
    /// </summary>
    public void Init()
    {
        AthleteNameOrSID = string.Empty;

        // App.CoachAppMode picks sport wording for ModeType.Sport and activity wording for every
        // other mode.
        SportAndActivitiesText = App.CoachAppMode == ModeType.Sport ? AppResources.SelectSport : AppResources.SelectActivity;
        SportAndActivitiesPicker = App.CoachAppMode == ModeType.Sport ? AppResources.PickASport : AppResources.PickAnActivity;
        TeamsandProgramsText = App.CoachAppMode == ModeType.Sport ? AppResources.SelectTeam : AppResources.SelectProgram;

        SportsOfSchool = new Dictionary<IDValuePair, ObservableCollection<IDValuePair>>();
        LevelsOfSport = new Dictionary<SportModel, ObservableCollection<LevelModel>>();
        TeamsOfLevel = new Dictionary<IDValuePair, ObservableCollection<IDValuePair>>();
    }

    private Color _NextButtonBackgroundColor;
    public Color NextButtonBackgroundColor
    {
        get { return _NextButtonBackgroundColor; }
        set
        {
            _NextButtonBackgroundColor = value;
            onPropChange(nameof(NextButtonBackgroundColor));
        }
    }

    /// <summary>
    /// Each of the three recipient checkboxes refuses to be the last one cleared. For example, with
    /// parent and staff already false, setting IsStudentChecked to false stores true instead. It
    /// still raises the change notification so a bound checkbox flips back to checked.
    /// </summary>
    private bool _isStudentChecked;
    public bool IsStudentChecked
    {
        get { return _isStudentChecked; }
        set
        {
            if (!value && !IsParentChecked && !IsStaffChecked)
            {
                _isStudentChecked = !value;
                onPropChange(nameof(IsStudentChecked));
                return;
            }

            _isStudentChecked = value;
            onPropChange(nameof(IsStudentChecked));
        }
    }

    private bool _isParentChecked;
    public bool IsParentChecked
    {
        get { return _isParentChecked; }
        set
        {
            // Same at-least-one rule as IsStudentChecked, checked against the student and staff
            // flags.
            if (!value && !IsStudentChecked && !IsStaffChecked)
            {
                _isParentChecked = !value;
                onPropChange(nameof(IsParentChecked));
                return;
            }

            _isParentChecked = value;
            onPropChange(nameof(IsParentChecked));
        }
    }

    private bool _isStaffChecked;
    public bool IsStaffChecked
    {
        get { return _isStaffChecked; }
        set
        {
            // Same at-least-one rule, checked against the parent and student flags.
            if (!value && !IsParentChecked && !IsStudentChecked)
            {
                _isStaffChecked = !value;
                onPropChange(nameof(IsStaffChecked));
                return;
            }

            _isStaffChecked = value;
            onPropChange(nameof(IsStaffChecked));
        }
    }

    private ObservableCollection<GetYearModel> _YearList;
    public ObservableCollection<GetYearModel> YearList
    {
        get
        {
            return _YearList;
        }
        set
        {
            _YearList = value;
            onPropChange(nameof(YearList));
        }
    }

    private GetYearModel _SelectedYear;
    public GetYearModel SelectedYear
    {
        get
        {
            return _SelectedYear;
        }
        set
        {
            _SelectedYear = value;
            onPropChange(nameof(SelectedYear));
        }
    }

    /// <summary>
    /// The three eligibility flags are set together by the All, Eligible and NonEligible tap
    /// handlers. The search reads SelectedEligibility, not these flags.
    /// </summary>
    private bool _isAllTypeChecked;
    public bool IsAllTypeChecked
    {
        get { return _isAllTypeChecked; }
        set
        {
            _isAllTypeChecked = value;
            onPropChange(nameof(IsAllTypeChecked));
        }
    }

    private bool _isNonEligibleLabelTypeChecked;
    public bool IsNonEligibleLabelTypeChecked
    {
        get { return _isNonEligibleLabelTypeChecked; }
        set
        {
            _isNonEligibleLabelTypeChecked = value;
            onPropChange(nameof(IsNonEligibleLabelTypeChecked));
        }
    }

    private bool _isEligibleLabelTypeChecked;
    public bool IsEligibleLabelTypeChecked
    {
        get { return _isEligibleLabelTypeChecked; }
        set
        {
            _isEligibleLabelTypeChecked = value;
            onPropChange(nameof(IsEligibleLabelTypeChecked));
        }
    }

    private bool _isPlayerAndParentChecked;
    public bool IsPlayerAndParentChecked
    {
        get { return _isPlayerAndParentChecked; }
        set
        {
            _isPlayerAndParentChecked = value;
            onPropChange(nameof(IsPlayerAndParentChecked));
        }
    }

    private bool _isParentOnlyChecked;
    public bool IsParentOnlyChecked
    {
        get { return _isParentOnlyChecked; }
        set
        {
            _isParentOnlyChecked = value;
            onPropChange(nameof(IsParentOnlyChecked));
        }
    }

    private bool _isPlayerOnlyChecked;
    public bool IsPlayerOnlyChecked
    {
        get { return _isPlayerOnlyChecked; }
        set
        {
            _isPlayerOnlyChecked = value;
            onPropChange(nameof(IsPlayerOnlyChecked));
        }
    }

    private bool _isStaffOnlyChecked;
    public bool IsStaffOnlyChecked
    {
        get { return _isStaffOnlyChecked; }
        set
        {
            _isStaffOnlyChecked = value;
            onPropChange(nameof(IsStaffOnlyChecked));
        }
    }
    /// <summary>
    /// Shown only on the staff tab; StaffOnlyTap turns it on and the other tab handlers turn it
    /// off.
    /// </summary>
    private bool _isSearchByStaffVisible;
    public bool IsSearchByStaffVisible
    {
        get { return _isSearchByStaffVisible; }
        set
        {
            _isSearchByStaffVisible = value;
            onPropChange(nameof(IsSearchByStaffVisible));
        }
    }
    private bool _isLevelVisible;
    public bool IsLevelVisible
    {
        get { return _isLevelVisible; }
        set
        {
            _isLevelVisible = value;
            onPropChange(nameof(IsLevelVisible));
        }
    }
    private bool _isTeamVisible;
    public bool IsTeamVisible
    {
        get { return _isTeamVisible; }
        set
        {
            _isTeamVisible = value;
            onPropChange(nameof(IsTeamVisible));
        }
    }
    private bool _isEligibilityVisible;
    public bool IsEligibilityVisible
    {
        get { return _isEligibilityVisible; }
        set
        {
            _isEligibilityVisible = value;
            onPropChange(nameof(IsEligibilityVisible));
        }
    }
    /// <summary>
    /// Position applies only to staff searches, so only StaffOnlyTap shows it; the other tabs send
    /// position "0".
    /// </summary>
    private bool _isPositionVisible;
    public bool IsPositionVisible
    {
        get
        {
            return _isPositionVisible;
        }
        set
        {
            _isPositionVisible = value;
            onPropChange(nameof(IsPositionVisible));
        }
    }

    /// <summary>
    /// Holds the comma-separated summary of chosen schools shown on the school button, or the
    /// pick-a-school prompt when none are chosen.
    /// </summary>
    private string _selectedschoolText = AppResources.PickASchool;
    public string SelectedschoolText
    {
        get
        {
            return _selectedschoolText;
        }
        set
        {
            _selectedschoolText = value;
            onPropChange(nameof(SelectedschoolText));
        }
    }

    #endregion

    #endregion

    #region Properties

    #region Search

    /// <summary>
    /// Created lazily once; the lambda starts ExecuteSearchCommand without awaiting it, so the
    /// command returns before the search finishes.
    /// </summary>
    private Command _SearchCommand;
    public Command SearchCommand
    {
        get
        {
            return _SearchCommand ?? (_SearchCommand = new Command(() => { ExecuteSearchCommand(); }));
        }
    }

    /// <summary>
    /// Turns the current filters into search arguments, calls the search API and opens the results
    /// page with the results split into roster and staff lists. Placeholder selections with ID -1,
    /// and empty selections, become 0 for sport, team and level. Exceptions are logged and the
    /// loading indicator is hidden.
    /// </summary>
    private async Task ExecuteSearchCommand()
    {
        if (!await IsInternetAvailableAsync())
            return;

        ShowLoading();
        try
        {
            // SearchEnabled is checked after ShowLoading, so this early exit must hide the
            // indicator itself.
            if (!SearchEnabled)
            {
                HideLoading();
                return;
            }

            List<ComposeMessageUserModel> listComposeMessageUser = [];

            int? SportID = 0;
            if (SelectedSport is not null && SelectedSport.ID != -1)
                SportID = SelectedSport.ID;

            int? TeamID = 0;
            if (SelectedTeam is not null && SelectedTeam.ID != -1)
                TeamID = SelectedTeam.ID;

            int? LevelID = 0;
            if (SelectedLevel is not null && SelectedLevel.ID != -1)
                LevelID = SelectedLevel.ID;

            string Eligibility = string.Empty;
            if (SelectedEligibility is not null && SelectedEligibility.ID != -1)
            {
                // Maps the eligibility choice to the string the API expects: ID 1 sends "true", ID
                // 0 sends "false", and the All entry (ID -1) sends an empty string.
                Eligibility = SelectedEligibility.ID == 1 ? "true" : "false";
            }

            string PositionID = string.Empty;
            if(SelectedPosition is not null)
            {
                PositionID = SelectedPosition.ID.ConvertToString();
            }

            // Tab rules override the pickers. Player and parent tabs always send position "0". The
            // staff tab sends level 0, team 0 and no eligibility filter, even if those pickers
            // still hold values.
            if (IsPlayerAndParentChecked || IsParentOnlyChecked || IsPlayerOnlyChecked)
            {
                PositionID = "0";
            }
            else if (IsStaffOnlyChecked)
            {
                LevelID = 0;
                TeamID = 0;
                Eligibility = string.Empty;
            }

            // SelectedSchoolIDs is the comma-joined ID string built by
            // buildSelectedCheckboxesFromSourceAsString, trailing comma included, for example
            // "3,7,".
            listComposeMessageUser = await NotificationApiCallCoach.Get().SearchComposeMessage(SelectedSchoolIDs, SportID.Value, LevelID.Value, TeamID.Value, SelectedYear.Value, Eligibility, PositionID);

            if (listComposeMessageUser is not null)
            {
                // Every returned user starts checked, so the results page opens with everyone
                // selected.
                listComposeMessageUser.AsParallel().ForAll(item => item.IsChecked = true);
            }
            List<ComposeMessageUserModel> listRosterSelectedUsers = new List<ComposeMessageUserModel>();
            List<ComposeMessageUserModel> SelectedRosterUser = new List<ComposeMessageUserModel>();
            // Roster results go into two separate lists holding the same item references. The
            // results page receives both the full roster and an initially identical selected
            // roster.
            foreach (ComposeMessageUserModel item in listComposeMessageUser)
            {
                if (item.ResultType == Enums.ResultType.Roster)
                {
                    listRosterSelectedUsers.Add(item);
                    SelectedRosterUser.Add(item);
                }
            }

            List<ComposeMessageUserModel> listStaffSelectedUsers = new List<ComposeMessageUserModel>();
            foreach (ComposeMessageUserModel item in listComposeMessageUser)
            {
                if (item.ResultType == Enums.ResultType.Staff)
                {
                    listStaffSelectedUsers.Add(item);
                }
            }

            // The argument array is positional, so its order must match what the results page
            // model expects. Year, position and tab are sent as strings, and a null position
            // becomes an empty string.
            Page page = App.ViewFactory.CreatePageWithGrid(AppMode.Coach, ".Coach.ComposeMessageSearchResultPageModel", ".Coach.ComposeMessageSearchResultPage", true,
                                                            new object[] { listRosterSelectedUsers, SelectedRosterUser, listStaffSelectedUsers, SelectedSchoolIDs,
                                                                            SportID, TeamID, LevelID, SelectedYear.Value.ConvertToString(), Eligibility, PositionID == null ? string.Empty : PositionID.ConvertToString() , SelectedTab.ConvertToString() },
                                                            null, null, true, false);

            // The loading indicator stays up while the page is pushed and is hidden once Push
            // completes.
            await Push(page);
        }
        catch (Exception er)
        {
            HideLoading();
            App.GlobalLog(er, $"TwoWayComposeMessagePageModel.ExecuteSearchCommand");
        }

        HideLoading();
    }

    private Command _ResetSelectionCommand;
    public Command ResetSelectionCommand
    {
        get
        {
            return _ResetSelectionCommand ?? (_ResetSelectionCommand = new Command(() => { ExecuteResetSelectionCommand(); }));
        }
    }

    /// <summary>
    /// Restores the constructor's filter state and also clears school-related state. Every school's
    /// Active flag is cleared, the summary text returns to the prompt, and an empty PositionModel
    /// replaces the chosen position. Exceptions are swallowed without logging.
    /// </summary>
    private async Task ExecuteResetSelectionCommand()
    {
        try
        {
            IsStudentChecked = true;
            IsParentChecked = true;
            IsStaffChecked = true;
            SearchEnabled = true;
            SportEnabled = false;
            SportPickerColor = DisableButtonColor;
            LevelEnabled = false;
            LevelPickerColor = DisableButtonColor;
            TeamEnabled = false;
            TeamPickerColor = DisableButtonColor;

            NextButtonBackgroundColor = DisableButtonColor;

            // Init replaces the sport, level and team caches, and the lines below replace them
            // again before the school list is touched.
            Init();

            AllTypeTapCommand.Execute(null);
            SelectedEligibility = EligibilityList[0];

            SportsOfSchool = new Dictionary<IDValuePair, ObservableCollection<IDValuePair>>();
            LevelsOfSport = new Dictionary<SportModel, ObservableCollection<LevelModel>>();
            TeamsOfLevel = new Dictionary<IDValuePair, ObservableCollection<IDValuePair>>();
            SportList = new ObservableCollection<IDValuePair>();
            SelectedschoolText = AppResources.PickASchool;
            // Clears the Active flag on each loaded school so the multi-select page reopens with
            // nothing ticked.
            SchoolList.AsParallel().ForAll(o => o.Active = false);
            SelectedPosition = new PositionModel();
            PlayerAndParentTapCommand.Execute(null);
            // A fresh placeholder with ID -1 goes through the SelectedSchool setter's no-school
            // branch when it differs from the current value. That branch disables the pickers,
            // clears sport, level and team, and sets SearchEnabled to false, after it was set true
            // earlier in this method.
            SelectedSchool = new IDValuePair { ID = -1, Value = AppResources.PickASchool };
        }
        catch (Exception er)
        {
        }
    }

    #endregion

    #region Commands

    /// <summary>
    /// Each read of this property builds a new Command; the constructor and reset both execute it
    /// directly to select "All".
    /// </summary>
    public ICommand AllTypeTapCommand
    {
        get { return new Command(AllTypeTap); }
    }

    //All tap
    private async void AllTypeTap(object obj)
    {
        IsAllTypeChecked = true;
        IsEligibleLabelTypeChecked = false;
        IsNonEligibleLabelTypeChecked = false;
    }

    public ICommand PlayerAndParentTapCommand
    {
        get { return new Command(PlayerAndParentTap); }
    }

    //Player and parent tap
    private async void PlayerAndParentTap(object obj)
    {
        SelectedTab = TabTypes.player_parent;
        IsPlayerAndParentChecked = true;
        IsParentOnlyChecked = false;
        IsPlayerOnlyChecked = false;
        IsStaffOnlyChecked = false;
        IsSearchByStaffVisible = false;
        IsLevelVisible = true;
        IsTeamVisible = true;
        IsEligibilityVisible = true;
        IsPositionVisible = false;

        // These App-level flags are static state outside this page model; each tab handler sets
        // exactly one of the four to true.
        App.ShowParentAndStudentTab = true;
        App.ShowParentTab = false;
        App.ShowStudentTab = false;
        App.ShowStaffTab = false;

    }

    public ICommand ParentOnlyTapCommand
    {
        get { return new Command(ParentOnlyTap); }
    }

    //Parent only tap
    private async void ParentOnlyTap(object obj)
    {
        SelectedTab = TabTypes.parent;
        IsPlayerAndParentChecked = false;
        IsParentOnlyChecked = true;
        IsPlayerOnlyChecked = false;
        IsStaffOnlyChecked = false;
        IsSearchByStaffVisible = false;
        IsLevelVisible = true;
        IsTeamVisible = true;
        IsEligibilityVisible = true;
        IsPositionVisible = false;

        App.ShowParentAndStudentTab = false;
        App.ShowParentTab = true;
        App.ShowStudentTab = false;
        App.ShowStaffTab = false;
    }

    public ICommand PlayerOnlyTapCommand
    {
        get { return new Command(PlayerOnlyTap); }
    }

    //Player only tap
    private async void PlayerOnlyTap(object obj)
    {
        SelectedTab = TabTypes.player;
        IsPlayerAndParentChecked = false;
        IsParentOnlyChecked = false;
        IsPlayerOnlyChecked = true;
        IsStaffOnlyChecked = false;
        IsSearchByStaffVisible = false;
        IsLevelVisible = true;
        IsTeamVisible = true;
        IsEligibilityVisible = true;
        IsPositionVisible = false;

        App.ShowParentAndStudentTab = false;
        App.ShowParentTab = false;
        App.ShowStudentTab = true;
        App.ShowStaffTab = false;
    }

    public ICommand StaffOnlyTapCommand
    {
        get { return new Command(StaffOnlyTap); }
    }

    //Staff only tap
    private async void StaffOnlyTap(object obj)
    {
        SelectedTab = TabTypes.staff;
        IsPlayerAndParentChecked = false;
        IsParentOnlyChecked = false;
        IsPlayerOnlyChecked = false;
        IsStaffOnlyChecked = true;
        IsSearchByStaffVisible = true;
        IsLevelVisible = false;
        IsTeamVisible = false;
        IsEligibilityVisible = false;
        IsPositionVisible = true;

        App.ShowParentAndStudentTab = false;
        App.ShowParentTab = false;
        App.ShowStudentTab = false;
        App.ShowStaffTab = true;
    }

    #region GetPositionList
    /// <summary>
    /// Fetches the staff positions and wraps them in an observable list for the position picker. A
    /// null result leaves the existing list untouched, and exceptions are logged.
    /// </summary>
    private async Task GetPositionList()
    {
        if (!await IsInternetAvailableAsync())
            return;

        ShowLoading();

        try
        {
            // The result is typed dynamic, so the ObservableCollection<PositionModel> constructor
            // binds at run time and throws if the items are not PositionModel.
            dynamic listPosition = await NotificationApiCallCoach.Get().GetPositionList();
            if (listPosition != null)
            {
                ObservablePositionList = new ObservableCollection<PositionModel>(listPosition);
            }
        }
        catch (Exception er)
        {
            HideLoading();
            App.GlobalLog(er, $"TwoWayComposeMessagePageModel.GetPositionList");
        }

        HideLoading();
    }
    #endregion

    public ICommand EligibleTapCommand
    {
        get { return new Command(EligibleTypeTap); }
    }

    //Eligible tap
    private async void EligibleTypeTap(object obj)
    {
        IsAllTypeChecked = false;
        IsEligibleLabelTypeChecked = true;
        IsNonEligibleLabelTypeChecked = false;
    }

    public ICommand NonEligibleTapCommand
    {
        get { return new Command(NonEligibleTypeTap); }
    }

    //Non Eligible tap
    private async void NonEligibleTypeTap(object obj)
    {
        IsAllTypeChecked = false;
        IsEligibleLabelTypeChecked = false;
        IsNonEligibleLabelTypeChecked = true;
    }

    public ICommand SchoolTapCommand
    {
        get { return new Command(SchoolTap); }
    }

    /// <summary>
    /// Opens the school multi-select page seeded with SchoolList and handles its selection
    /// callback. The handler replaces SchoolList with copies of the returned schools and rebuilds
    /// the summary text and SelectedSchoolIDs. When at least one school is active, it clears the
    /// sport, level and team pickers and reloads sports.
    /// </summary>
    private async void SchoolTap(object obj)
    {
        if (!await IsInternetAvailableAsync())
            return;

        Page page = App.ViewFactory.CreatePageWithGrid(AppMode.Coach, ".Coach.SchoolMultiOptionPageModel", ".Coach.SchoolMultiOptionPage", true, new object[] { SchoolList }, null, null, false, false);

        await Push(page);

        ((SchoolMultiOptionPageModel)page.BindingContext).OnItemSelect += (sender, therapeuticExercises) =>
        {
            ObservableCollection<SchoolIDValuePair> items = therapeuticExercises;
            SchoolList.Clear();
            foreach (var item in items)
            {
                IDValuePair bd = new IDValuePair()
                {
                    ID = item.ID,
                    Active = item.Active,
                    Value = item.Value,
                };
                SchoolList.Add(bd);
            }

            SelectedschoolText = buildSelectedCheckboxesFromSourceAsString(items);
            // Selecting the first school runs the SelectedSchool setter. That setter may disable
            // the pickers and turn SearchEnabled off before the block below turns it back on.
            SelectedSchool = SchoolList.First();


            if (!string.IsNullOrEmpty(SelectedSchoolIDs))
            {
                SportEnabled = false;
                SportPickerColor = DisableButtonColor;
                LevelEnabled = false;
                LevelPickerColor = DisableButtonColor;
                TeamEnabled = false;
                TeamPickerColor = DisableButtonColor;
                SelectedSport = null;
                SelectedLevel = null;
                SelectedTeam = null;
                SearchEnabled = true;
                // Started without awaiting it; the sport picker enables once the sport list
                // arrives.
                getSportsOfSelectedSchool();
            }
        };
    }

    /// <summary>
    /// Comma-joined IDs of the active schools, each followed by a comma. It is written only by
    /// buildSelectedCheckboxesFromSourceAsString and read by every sport, level, team and search
    /// API call.
    /// </summary>
    private string SelectedSchoolIDs = string.Empty;
    /// <summary>
    /// Builds the button text from the active schools and rebuilds SelectedSchoolIDs as a side
    /// effect. For schools "North" (ID 3) and "South" (ID 7), the loop yields "North, South, " and
    /// "3,7,". The trimmed text then loses its last character. Text longer than 28 characters is
    /// cut to its first 25 plus "...", giving exactly 28. With no active school, the method returns
    /// the pick-a-school prompt and leaves SearchEnabled unchanged.
    /// </summary>
    private string buildSelectedCheckboxesFromSourceAsString(object _source)
    {
        string returnvalue = string.Empty;
        // For any other source type, SelectedSchoolIDs keeps its previous value and the prompt
        // text is returned.
        if (_source is ObservableCollection<SchoolIDValuePair>)
        {
            SelectedSchoolIDs = string.Empty;
            foreach (var ch in (_source as ObservableCollection<SchoolIDValuePair>).Where(x => x.Active))
            {
                returnvalue += ch.Value + ", ";
                SelectedSchoolIDs += ch.ID.ToString() + ",";
            }
        }

        returnvalue = returnvalue.ConvertToTrimString();
        if (!string.IsNullOrEmpty(returnvalue))
        {
            returnvalue = returnvalue.Substring(0, returnvalue.Length - 1);

            if (returnvalue.Length > 28)
            {
                returnvalue = returnvalue.Substring(0, 25) + "...";
            }
        }

        if (!string.IsNullOrEmpty(returnvalue))
            SearchEnabled = true;

        return string.IsNullOrEmpty(returnvalue) ? AppResources.PickASchool : returnvalue;
    }



    #endregion

    #endregion

    #region Properties

    #region Check

    /// <summary>
    /// Keeps the Next button colour in step with the flag and raises SearchWarningVisible too,
    /// because that property derives from the same field and has no setter of its own.
    /// </summary>
    private bool _searchEnabled;
    public bool SearchEnabled
    {
        get
        {
            return _searchEnabled;
        }
        set
        {
            _searchEnabled = value;

            if (_searchEnabled)
                NextButtonBackgroundColor = EnableButtonColor;
            else
                NextButtonBackgroundColor = DisableButtonColor;

            onPropChange(nameof(SearchEnabled));
            onPropChange(nameof(SearchWarningVisible));
        }
    }
    public bool SearchWarningVisible
    {
        get { return !_searchEnabled; }
    }

    private bool _SportEnabled;
    public bool SportEnabled
    {
        get { return _SportEnabled; }
        set
        {
            _SportEnabled = value;
            onPropChange(nameof(SportEnabled));
        }
    }

    private bool _LevelEnabled;
    public bool LevelEnabled
    {
        get { return _LevelEnabled; }
        set
        {
            _LevelEnabled = value;
            onPropChange(nameof(LevelEnabled));
        }
    }

    private bool _TeamEnabled;
    public bool TeamEnabled
    {
        get { return _TeamEnabled; }
        set
        {
            _TeamEnabled = value;
            onPropChange(nameof(TeamEnabled));
        }
    }

    private Color _LevelPickerColor;
    public Color LevelPickerColor
    {
        get { return _LevelPickerColor; }
        set
        {
            _LevelPickerColor = value;
            onPropChange(nameof(LevelPickerColor));
        }
    }

    private Color _SportPickerColor;
    public Color SportPickerColor
    {
        get { return _SportPickerColor; }
        set
        {
            _SportPickerColor = value;
            onPropChange(nameof(SportPickerColor));
        }
    }

    private Color _TeamPickerColor;
    public Color TeamPickerColor
    {
        get { return _TeamPickerColor; }
        set
        {
            _TeamPickerColor = value;
            onPropChange(nameof(TeamPickerColor));
        }
    }

    private IDValuePair _selectedEligibility;
    public IDValuePair SelectedEligibility
    {
        get { return _selectedEligibility; }
        set
        {
            _selectedEligibility = value;
            onPropChange(nameof(SelectedEligibility));
        }
    }

    /// <summary>
    /// Resets the sport, level and team lists whenever the school changes. ID -1 means no school,
    /// so every picker is disabled and search is turned off. A school missing from SportsOfSchool
    /// gets an empty cache entry and disabled pickers. The sport list shows only when that school's
    /// cached list has items.
    /// </summary>
    private IDValuePair _SelectedSchool;
    public IDValuePair SelectedSchool
    {
        get { return _SelectedSchool; }
        set
        {
            // Setting the same value returns early, so none of the list resets or picker changes
            // below run.
            if (_SelectedSchool == value)
                return;

            _SelectedSchool = value;
            onPropChange(nameof(SelectedSchool));

            SportList = new ObservableCollection<IDValuePair>();
            LevelList = new ObservableCollection<IDValuePair>();
            TeamList = new ObservableCollection<IDValuePair>();

            #region Sport

            if (value == null)
                return;

            if (value.ID == -1)
            {
                SportEnabled = false;
                SportPickerColor = DisableButtonColor;
                LevelEnabled = false;
                LevelPickerColor = DisableButtonColor;
                TeamEnabled = false;
                TeamPickerColor = DisableButtonColor;
                SelectedSport = null;
                SelectedLevel = null;
                SelectedTeam = null;
                SearchEnabled = false;
                return;
            }

            if (!SportsOfSchool.ContainsKey(value))
            {
                SportEnabled = false;
                SportPickerColor = DisableButtonColor;
                LevelEnabled = false;
                LevelPickerColor = DisableButtonColor;
                TeamEnabled = false;
                TeamPickerColor = DisableButtonColor;
                SelectedSport = null;
                SelectedLevel = null;
                SelectedTeam = null;
                SearchEnabled = false;
                // Adding before the count check below ensures the indexer lookup finds a key
                // instead of throwing.
                SportsOfSchool.Add(value, new ObservableCollection<IDValuePair>());
            }

            if (SportsOfSchool[value].Count > 0)
            {
                SportList = SportsOfSchool[value];
                SportEnabled = true;
                SportPickerColor = AppColors.PICKER_ENABLE_COLOR;
            }

            #endregion
        }
    }

    private ObservableCollection<IDValuePair> _eligibilityList;
    public ObservableCollection<IDValuePair> EligibilityList
    {
        get { return _eligibilityList; }
        set
        {
            _eligibilityList = value;
            onPropChange(nameof(EligibilityList));
        }
    }

    private ObservableCollection<IDValuePair> _SchoolList;
    public ObservableCollection<IDValuePair> SchoolList
    {
        get { return _SchoolList; }
        set
        {
            _SchoolList = value;
            onPropChange(nameof(SchoolList));
        }
    }

    /// <summary>
    /// Per-school sport cache keyed by the IDValuePair instance. getMySchools seeds it with an
    /// empty list per school, and the SelectedSchool setter reads it.
    /// </summary>
    public Dictionary<IDValuePair, ObservableCollection<IDValuePair>> SportsOfSchool;

    private SportModel _SelectedSport;
    /// <summary>
    /// Clears the level and team lists whenever the sport changes. The placeholder sport (ID -1)
    /// disables level and team and allows search. A real sport gets a LevelsOfSport entry if
    /// missing and triggers a level fetch.
    /// </summary>
    public SportModel SelectedSport
    {
        get { return _SelectedSport; }
        set
        {
            if (_SelectedSport == value)
                return;

            _SelectedSport = value;
            onPropChange(nameof(SelectedSport));

            LevelList = new ObservableCollection<IDValuePair>();
            TeamList = new ObservableCollection<IDValuePair>();

            #region Level

            if (value is null)
            {
                return;
            }
            else if (value.ID == -1)
            {
                LevelEnabled = false;
                LevelPickerColor = DisableButtonColor;
                TeamEnabled = false;
                TeamPickerColor = DisableButtonColor;
                SelectedLevel = null;
                SelectedTeam = null;
                SearchEnabled = true;
            }
            else
            {
                if (!LevelsOfSport.ContainsKey(value))
                {
                    LevelsOfSport.Add(value, new ObservableCollection<LevelModel>());
                    TeamEnabled = false;
                    TeamPickerColor = DisableButtonColor;
                    LevelEnabled = false;
                    LevelPickerColor = DisableButtonColor;
                    SelectedLevel = null;
                    SelectedTeam = null;
                    SearchEnabled = true;
                }

                // LevelList was replaced with an empty collection a few lines above, so for any
                // real sport this branch runs and starts a level fetch.
                if (LevelList != null)
                {
                    if (LevelList.Count == 0)
                    {
                        SearchEnabled = true;
                        // Started without awaiting it; the fetch compares SelectedSport after the
                        // call returns and drops the result if the user has since moved to another
                        // sport.
                        getLevelsOfSelectedSchoolAndSport();
                    }
                }

            }

            #endregion
        }
    }

    /// <summary>
    /// Per-sport level cache; getLevelsOfSelectedSchoolAndSport stores each fetched list here,
    /// keyed by the sport object it was requested for.
    /// </summary>
    public Dictionary<SportModel, ObservableCollection<LevelModel>> LevelsOfSport;

    private ObservableCollection<IDValuePair> _SportList;
    public ObservableCollection<IDValuePair> SportList
    {
        get { return _SportList; }
        set
        {
            _SportList = value;
            onPropChange(nameof(SportList));
        }
    }

    /// <summary>
    /// Holds the sport picker's entries, built by getSportsOfSelectedSchool with a leading
    /// placeholder.
    /// </summary>
    private ObservableCollection<SportModel> _SporObservabletList;

    public ObservableCollection<SportModel> SportObservableList
    {
        get { return _SporObservabletList; }
        set
        {
            _SporObservabletList = value;
            onPropChange(nameof(SportObservableList));
        }
    }

    private LevelModel _SelectedLevel;
    /// <summary>
    /// The level placeholder is recognised by its display name, not its ID. Choosing it disables
    /// the team picker and clears the team. Any other level starts a team fetch, because TeamList
    /// has just been replaced with an empty collection.
    /// </summary>
    public LevelModel SelectedLevel
    {
        get { return _SelectedLevel; }
        set
        {
            if (_SelectedLevel == value)
                return;

            _SelectedLevel = value;
            onPropChange(nameof(SelectedLevel));

            TeamList = new ObservableCollection<IDValuePair>();

            #region Team

            if (value is null)
            {
                return;
            }

            // This works because getLevelsOfSelectedSchoolAndSport names its placeholder with the
            // same AppResources.PickALevel string.
            if (value.Name == AppResources.PickALevel)
            {
                TeamEnabled = false;
                TeamPickerColor = DisableButtonColor;
                SelectedTeam = null;
            }
            else
            {

                if (TeamList != null)
                {
                    if (TeamList.Count == 0)
                    {
                        getTeamsOfSelectedSchoolAndSportAndLevel();
                    }
                }
            }

            #endregion
        }
    }

    private ObservableCollection<IDValuePair> _LevelList;
    public ObservableCollection<IDValuePair> LevelList
    {
        get { return _LevelList; }
        set
        {
            _LevelList = value;
            onPropChange(nameof(LevelList));
        }
    }

    private ObservableCollection<LevelModel> _observableLevelList;
    public ObservableCollection<LevelModel> ObservableLevelList
    {
        get { return _observableLevelList; }
        set
        {
            _observableLevelList = value;
            onPropChange(nameof(ObservableLevelList));
        }
    }

    private ObservableCollection<PositionModel> _observablePositionList;
    public ObservableCollection<PositionModel> ObservablePositionList
    {
        get { return _observablePositionList; }
        set
        {
            _observablePositionList = value;
            onPropChange(nameof(ObservablePositionList));
        }
    }

    private PositionModel _selectedPosition;
    public PositionModel SelectedPosition
    {
        get
        {
            return _selectedPosition;
        }
        set
        {
            _selectedPosition = value;
            onPropChange(nameof(SelectedPosition));
        }
    }

    /// <summary>
    /// Per-level team cache; its entries are only ever reset in the shown code.
    /// </summary>
    public Dictionary<IDValuePair, ObservableCollection<IDValuePair>> TeamsOfLevel;

    private TeamModel _SelectedTeam;
    /// <summary>
    /// Choosing a real team enables search, and the placeholder, identified by its name, disables
    /// it. Setting null leaves SearchEnabled unchanged.
    /// </summary>
    public TeamModel SelectedTeam
    {
        get { return _SelectedTeam; }
        set
        {
            if (_SelectedTeam == value)
                return;

            _SelectedTeam = value;
            onPropChange(nameof(SelectedTeam));

            if (value is null)
                return;

            SearchEnabled = value.TeamName != AppResources.PickATeam;
        }
    }
    private ObservableCollection<IDValuePair> _TeamList;
    public ObservableCollection<IDValuePair> TeamList
    {
        get { return _TeamList; }
        set
        {
            _TeamList = value;
            onPropChange(nameof(TeamList));
        }
    }

    private ObservableCollection<TeamModel> _observableTeamList;
    public ObservableCollection<TeamModel> ObservableTeamList
    {
        get { return _observableTeamList; }
        set
        {
            _observableTeamList = value;
            onPropChange(nameof(ObservableTeamList));
        }
    }

    private string _AthleteNameOrSID;
    /// <summary>
    /// Every assignment, including the empty string written by Init, sets SearchEnabled to false,
    /// whichever way the condition evaluates.
    /// </summary>
    public string AthleteNameOrSID
    {
        get
        {
            return _AthleteNameOrSID;
        }
        set
        {
            _AthleteNameOrSID = value;

            if (SelectedSchool != null && SelectedSchool.ID != -1 && SelectedSport != null && SelectedSport.ID != -1 || SelectedSchool != null && SelectedSchool.ID != -1 && !String.IsNullOrEmpty(AthleteNameOrSID) && AthleteNameOrSID.Length >= 2)
                SearchEnabled = false;
            else
                SearchEnabled = false;
            onPropChange(nameof(AthleteNameOrSID));
        }
    }

    #endregion

    #endregion

    #region Methods

    /// <summary>
    /// Loads the coach's schools into SchoolList and seeds SportsOfSchool with an empty sport list
    /// per school. It uses ShowActivity rather than the loading overlay.
    /// </summary>
    private async Task getMySchools()
    {
        if (!await IsInternetAvailableAsync())
            return;

        ShowActivity = true;

        try
        {
            List<IDValuePair> schoolList = await UserApiCallCoach.Get().GetSChools();

            if (schoolList != null)
            {
                ObservableCollection<IDValuePair> schoolObserList = new ObservableCollection<IDValuePair>();
                foreach (var item in schoolList)
                {
                    schoolObserList.Add(item);

                    // Dictionary.Add throws on a key already present. If that happens, the catch
                    // logs it and SchoolList keeps its previous value, because the new collection
                    // is assigned only after the loop.
                    SportsOfSchool.Add(item, new ObservableCollection<IDValuePair>());
                }

                SchoolList = schoolObserList;
            }
        }

        catch (Exception er)
        {
            ShowActivity = false;
            App.GlobalLog(er, $"AthleteSearchMasterViewModel.getMySchools");
        }

        ShowActivity = false;
    }

    /// <summary>
    /// Fetches sports for every school in SelectedSchoolIDs and builds the picker list behind a
    /// placeholder with ID -1. Which sports are kept depends on the district mode and, when that
    /// mode is All, on the app mode. Selecting the result runs the SelectedSport setter, which can
    /// cascade into level and team loads.
    /// </summary>
    private async Task getSportsOfSelectedSchool()
    {
        if (!await IsInternetAvailableAsync())
            return;

        ShowActivity = true;

        try
        {
            string SportOrActivityText = App.CoachAppMode == ModeType.Sport ? AppResources.SportTitle : AppResources.Activity;
            List<SportModel> sportList = await NotificationApiCallCoach.Get().GetSportList(SelectedSchoolIDs);

            if (sportList is not null)
            {
                ObservableCollection<SportModel> sportObserList = new ObservableCollection<SportModel>()
                {
                    new SportModel() { ID = -1, SportName = $"Pick a {SportOrActivityText}" }
                };

                // Sport mode keeps every item and Activities mode keeps active items only. All
                // mode keeps active items when the app is in Activities mode and inactive items
                // otherwise. Any other district mode leaves just the placeholder.
                switch (App.CoachAppDistrictMode)
                {
                    case ModeType.Sport:
                        foreach (var item in sportList)
                        {
                            sportObserList.Add(item);
                        }
                        break;
                    case ModeType.Activities:
                        foreach (var item in sportList)
                        {
                            if (item.Active)
                                sportObserList.Add(item);
                        }
                        break;
                    case ModeType.All:
                        if (App.CoachAppMode == ModeType.Activities)
                        {
                            foreach (var item in sportList)
                            {
                                if (item.Active)
                                    sportObserList.Add(item);
                            }
                        }
                        else
                        {
                            foreach (var item in sportList)
                            {
                                if (!item.Active)
                                    sportObserList.Add(item);
                            }
                        }
                        break;
                }

                SportObservableList = sportObserList;
                // With exactly one real sport (Count == 2 counts the placeholder), that sport is
                // chosen automatically; otherwise the placeholder is selected.
                SelectedSport = SportObservableList.Count == 2 ? SportObservableList.Last() : SportObservableList.First();
                SportEnabled = true;
                SportPickerColor = AppColors.PICKER_ENABLE_COLOR;
            }
        }

        catch (Exception er)
        {
            ShowActivity = false;
            App.GlobalLog(er, $"AthleteSearchMasterViewModel.getSportsOfSelectedSchool");
        }

        ShowActivity = false;
    }

    /// <summary>
    /// Fetches levels for the selected schools and sport and puts a placeholder first. With exactly
    /// one real level, that level is chosen, which starts the team fetch. The result is stored in
    /// LevelsOfSport and the level picker is enabled.
    /// </summary>
    private async Task getLevelsOfSelectedSchoolAndSport()
    {
        // The sport is captured before the await so the result can be matched to the request that
        // produced it.
        var sport = SelectedSport;
        if (!await IsInternetAvailableAsync())
            return;

        ShowActivity = true;
        try
        {
            List<LevelModel> levelList = await NotificationApiCallCoach.Get().GetLevelList(SelectedSchoolIDs, Convert.ToInt32(sport.ID));
            // Discards the response when SelectedSport has changed during the call, so a slow
            // reply for an earlier sport cannot overwrite the newer one's levels.
            if (levelList is not null && SelectedSport == sport)
            {
                ObservableCollection<LevelModel> levelObserList = new ObservableCollection<LevelModel>();
                if (levelList.Count >= 0)
                {
                    LevelModel pickAlevel = new LevelModel() { ID = -1, Name = AppResources.PickALevel };
                    levelObserList.Add(pickAlevel);
                    foreach (var item in levelList)
                    {
                        levelObserList.Add(item);
                    }

                    ObservableLevelList = levelObserList;
                    // For example, one returned level gives a count of 2 with the placeholder, so
                    // that level is selected; zero or several levels leave the placeholder
                    // selected.
                    SelectedLevel = ObservableLevelList.Count == 2 ? ObservableLevelList.Last() : pickAlevel;
                    LevelsOfSport[sport] = ObservableLevelList;
                    LevelEnabled = true;
                    LevelPickerColor = AppColors.PICKER_ENABLE_COLOR;
                }
            }
        }

        catch (Exception er)
        {
            ShowActivity = false;
            App.GlobalLog(er, $"AthleteSearchMasterViewModel.getLevelsOfSelectedSchoolAndSport");
        }

        ShowActivity = false;
    }

    /// <summary>
    /// Fetches teams for the current schools, sport and level and puts a placeholder first. With
    /// exactly one real team, that team is chosen, which turns on SearchEnabled through the
    /// SelectedTeam setter. Otherwise the placeholder is selected and search stays off. The team
    /// picker is then enabled.
    /// </summary>
    private async Task getTeamsOfSelectedSchoolAndSportAndLevel()
    {
        if (!await IsInternetAvailableAsync())
            return;

        ShowActivity = true;
        try
        {
            // Reads SelectedSport and SelectedLevel when the request is made, so the call depends
            // on both being set by the preceding steps in the chain.
            List<TeamModel> teamList = await NotificationApiCallCoach.Get().GetTeamList(SelectedSchoolIDs, SelectedSport.ID, SelectedLevel.ID);
            if (teamList is not null)
            {
                ObservableCollection<TeamModel> teamObserList = new ObservableCollection<TeamModel>();
                if (teamList.Count >= 0)
                {
                    TeamModel pickATeam = new TeamModel { ID = -1, TeamName = AppResources.PickATeam };
                    teamObserList.Add(pickATeam);
                    foreach (var item in teamList)
                    {
                        teamObserList.Add(item);
                    }

                    ObservableTeamList = teamObserList;
                    SelectedTeam = ObservableTeamList.Count == 2 ? ObservableTeamList.Last() : pickATeam;
                    TeamEnabled = true;
                    TeamPickerColor = AppColors.PICKER_ENABLE_COLOR;
                }
            }
        }

        catch (Exception er)
        {
            ShowActivity = false;
            App.GlobalLog(er, $"AthleteSearchMasterViewModel.getTeamsOfSelectedSchoolAndSportAndLevel");
        }

        ShowActivity = false;
    }

    #endregion

}
