/*
 * Backs a page for viewing, adding and editing one scheduled game. CallPageApis picks the mode
 * from App.EditMode_Schedule: in edit mode it copies App.SelectedSchedule into bindable properties
 * and builds an action list, and otherwise it sets defaults and starts the cascaded school, sport,
 * level and team pickers. Each picker setter reads a dictionary cache keyed by the parent item.
 * When the cached list is empty it fetches the children from the coach API, picks a default and so
 * sets off the next level. UpdateCommand dispatches on SelectedAction to a server call, and each
 * successful call pops the page and refreshes other pages found on the navigation stack.
 */
using CommunityToolkit.Maui.Core;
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

namespace RalriVio.PageModels.Coach
{
    /// <summary>
    /// Members called here without a qualifier, such as onPropChange, ShowToastMessage,
    /// SimpleAlert, ShowLoading, HideLoading, ShowActivity, Navigation, Push and
    /// IsInternetAvailableAsync, are not declared in this class, so they come from BasePageModel or
    /// its ancestors.
    /// </summary>
    public class ScheduleDetailPageModel : BasePageModel
    {
        /// <summary>
        /// Signature of AddOrRemoveHeight. The argument is the new visibility of the section that
        /// was just toggled, so true means the section opened and the view has to add room for it.
        /// </summary>
        public delegate void EventAction(bool AddHeight);

        #region Fields

        /// <summary>
        /// ShowTime and ShowTimeios are always set to opposite values by SetTimeValues, and InitNew
        /// sets ShowTime to true.
        /// </summary>
        bool _showTime;
        bool _showTimeios;
        bool _editEnable;
        ObservableCollection<string> _actionList;
        bool _isSelectedActionSelected;
        bool _showSaveBtn;
        bool _showDeleteBtn;
        bool _showActionList;
        /// <summary>
        /// Both edit colors start as the enabled color. CallPageApis sets EditEnableColor again
        /// from EditEnable once the page loads.
        /// </summary>
        Color _editSummaryEnableColor = AppColors.PICKER_ENABLE_COLOR;
        Color _editEnableColor = AppColors.PICKER_ENABLE_COLOR;
        Color _actionColor;
        /// <summary>
        /// Starts as an empty string rather than null, so the comparisons with "Reschedule" in the
        /// picker setters work before any action is picked.
        /// </summary>
        string _selectedAction = string.Empty;
        /// <summary>
        /// Each rotation is flipped between 0 and 90 by SectionShowHideCommand and drives a
        /// section's arrow.
        /// </summary>
        double _travelArrowRotation, _summaryArrowRotation, _notesArrowRotation, _privacyArrowRotation;
        Command _sectionShowHideCommand;
        bool _showNotes;
        string _GameNotes;
        bool _showTravel;
        double _travelHeight, _summaryHeight, _privacyHeight;
        /// <summary>
        /// Null means no time was entered. CreateTimeString turns null into an empty string when
        /// saving, and SetTimeValues turns an empty stored string back into null.
        /// </summary>
        TimeSpan? _studentDismissalTime, _busDepartureTime, _busReturnTime;
        bool _showSummary, _showPrivacy;
        bool _schedulePublic, _gameResultsPublic, _summaryPublic, _travelDetailsPublic, _practicePublic;
        string _OwnSchoolname;

        ObservableCollection<string> _LocationItemSource;
        string _SelectedLocation;
        /// <summary>
        /// Filled by GetSchedulePickerOptions, and each list starts with a placeholder venue whose
        /// ID is -1. SelectedLocation swaps VenueItemSource between the home list and the away
        /// list.
        /// </summary>
        ObservableCollection<Venue> _AwayVenues;
        ObservableCollection<Venue> _HomeVenues;
        ObservableCollection<Venue> _VenueItemSource;
        Venue _SelectedVenue;
        string _SelectedVenueAddress;
        ObservableCollection<IDValuePair> _GameTypeItemSource;
        IDValuePair _SelectedGameType;
        /// <summary>
        /// The setters keep both dates without a time of day. The times are added back only when
        /// the schedule is posted or the facility is checked, as StartDate + StartTime and EndDate
        /// + EndTime.
        /// </summary>
        DateTime _StartDate, _EndDate;
        TimeSpan _StartTime, _EndTime;
        bool _StartTBD, _EndTBD;
        bool _StartDatePickerEnabled, _EndDatePickerEnabled;
        Color _SDP_BGColor, _EDP_BGColor;
        string _GameTitle, _OppTeamName, _OppTeamNameWColon, _SpecialNotes;
        bool _Televised;
        string _GameSummary, _OwnScore, _OppScore;
        Command _UpdateCommand, _CancelCommand, _deleteCommand;

        string _SelectedBusAT_Hour;
        string _SelectedBusAT_Minute;
        string _SelectedBusAT_AMPM;
        string _SelectedBusDT_Hour;
        string _SelectedBusDT_Minute;
        string _SelectedBusDT_AMPM;
        string _SelectedStudentDT_Hour;
        string _SelectedStudentDT_Minute;
        string _SelectedStudentDT_AMPM;

        bool _hasGameAttachment;
        /// <summary>
        /// Set once a download succeeds, so later taps open the file already on disk. It is never
        /// reset within a page model.
        /// </summary>
        bool pdfDownloaded = false;
        /// <summary>
        /// Runs when the page model is created, so each new instance asks App.Utility for the
        /// "PDFFiles" temp folder.
        /// </summary>
        string storePath = App.Utility.CreateTempFolder("PDFFiles");
        Command _openGameAttachmentCommand;
        Command _deleteGameAttachmentCommand;

        /// <summary>
        /// Cache levels for the cascaded pickers, keyed by the parent picker item. An empty list
        /// means the children have not been fetched yet. Each fetch method stores its loaded list,
        /// with the -1 placeholder first, back under the parent key. SportsOfSchool gets its keys
        /// in getMySchools, LevelsOfSport in getSportsOfSelectedSchool, and TeamsOfLevel in
        /// getLevelsOfSelectedSchoolAndSport.
        /// </summary>
        Dictionary<IDValuePair, ObservableCollection<IDValuePair>> SportsOfSchool;
        Dictionary<IDValuePair, ObservableCollection<IDValuePair>> LevelsOfSport;
        Dictionary<IDValuePair, ObservableCollection<IDValuePair>> TeamsOfLevel;
        bool _SchoolEnabled;
        bool _SportEnabled;
        bool _LevelEnabled;
        bool _TeamEnabled;
        Color _SchoolPickerColor;
        Color _SportPickerColor;
        Color _LevelPickerColor;
        Color _TeamPickerColor;
        bool _VenueLocationEnabled;
        Color _VenueLocationBGColor;

        IDValuePair _SelectedSchool;
        ObservableCollection<IDValuePair> _SchoolList__MS;
        IDValuePair _SelectedSport_MS;
        ObservableCollection<IDValuePair> _SportList_MS;
        IDValuePair _SelectedTeam;
        ObservableCollection<IDValuePair> _TeamList_MS;
        IDValuePair _SelectedLevel;
        ObservableCollection<IDValuePair> _LevelList_MS;

        /// <summary>
        /// Once true, the fetch methods stop matching App.SchedulePreSelectedValues and use the
        /// default choice instead. It is set when a preselected ID is -1 or when a preselected team
        /// has been matched.
        /// </summary>
        bool PickerPreselectedValsDisabled = false;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Only allocates empty collections and sets flags. Loading starts when the page calls
        /// CallPageApis. When App.SelectedSchedule is null, _SelectedSchedule stays null, and the
        /// fetch methods read that as adding a new game.
        /// </summary>
        public ScheduleDetailPageModel(bool editEnable = true) : base(true)
        {
            EditEnable = editEnable;
            IsNotRootPage = true;
            PageTitle = AppResources.GameDetail;
            ShowLogo = true;
            ShowTitle = false;

            if (App.SelectedSchedule != null)
                this._SelectedSchedule = App.SelectedSchedule;

            DeleteBtnVisible = false;
            GameTypeItemSource = new ObservableCollection<IDValuePair>();
            VenueItemSource = new ObservableCollection<Venue>();

            SportsOfSchool = new Dictionary<IDValuePair, ObservableCollection<IDValuePair>>();
            LevelsOfSport = new Dictionary<IDValuePair, ObservableCollection<IDValuePair>>();
            TeamsOfLevel = new Dictionary<IDValuePair, ObservableCollection<IDValuePair>>();

            // The venue and location pickers stay locked until GetSchedulePickerOptions has loaded
            // their items.
            VenueLocationEnabled = false;
            VenueLocationBGColor = AppColors.DISABLE_GRAY_COLOR;

            // The chained assignment runs every setter, so all five properties raise a change
            // notice with false.
            ShowNotes = ShowPrivacy = ShowTravel = ShowSummary = ShowDeleteBtn = false;
        }

        /// <summary>
        /// Prepares the pickers for a new game: only the school picker is enabled, and each lower
        /// picker is enabled later by the fetch that fills it. getMySchools is started without
        /// being awaited, so InitNew returns before the schools arrive and CallPageApis goes on to
        /// set the dates while the fetch is pending.
        /// </summary>
        private void InitNew()
        {
            SchoolEnabled = true;
            SchoolPickerColor = AppColors.PICKER_ENABLE_COLOR;
            SportEnabled = false;
            SportPickerColor = AppColors.DISABLE_GRAY_COLOR;
            LevelEnabled = false;
            LevelPickerColor = AppColors.DISABLE_GRAY_COLOR;
            TeamEnabled = false;
            TeamPickerColor = AppColors.DISABLE_GRAY_COLOR;

            // In add mode the admin comes from the app-wide athletic director ID. In edit mode
            // CallPageApis takes it from the stored schedule.
            AdminID = App.AthleticDirectorID;

            SchoolList_MS = [];
            SportList_MS = [];
            LevelList_MS = [];
            TeamList_MS = [];
            LocationItemSource = [];

            ShowTime = true;
            getMySchools();
        }

        #endregion Constructors

        #region Properties

        public bool ShowTime
        {
            get => _showTime;
            set
            {
                _showTime = value;
                onPropChange();
            }
        }

        public bool ShowTimeios
        {
            get => _showTimeios;
            set
            {
                _showTimeios = value;
                onPropChange();
            }
        }

        public Color EditSummaryEnableColor
        {
            get => _editSummaryEnableColor;
            set
            {
                _editSummaryEnableColor = value;
                onPropChange();
            }
        }

        public bool EditEnable
        {
            get => _editEnable;
            set
            {
                _editEnable = value;
                onPropChange();
            }
        }

        public Color EditEnableColor
        {
            get => _editEnableColor;
            set
            {
                _editEnableColor = value;
                onPropChange();
            }
        }

        public ObservableCollection<string> ActionList
        {
            get => _actionList;
            set
            {
                _actionList = value;
                onPropChange();
            }
        }

        public bool IsSelectedActionSelected
        {
            get => _isSelectedActionSelected;
            set
            {
                _isSelectedActionSelected = value;
                onPropChange();
            }
        }

        /// <summary>
        /// Holds the displayed, localized label. The setter maps it to a fixed English key so the
        /// switch below does not depend on the app language. A label that matches none of the six
        /// resources leaves the key empty, and then the switch changes nothing but the change
        /// notice for SelectedAction is still raised.
        /// </summary>
        public string SelectedAction
        {
            get => _selectedAction;
            set
            {
                try
                {
                    _selectedAction = value;
                    IsSelectedActionSelected = !string.IsNullOrEmpty(value);
                    var action = string.Empty;
                    if (value == AppResources.EditGameCamelCase)
                        action = "Edit Game";
                    else if (value == AppResources.Postpone)
                        action = "Postpone";
                    else if (value == AppResources.Cancel)
                        action = "Cancel";
                    else if (value == AppResources.Delete)
                        action = "Delete";
                    else if (value == AppResources.Reschedule)
                        action = "Reschedule";
                    else if (value == AppResources.UndoPostpone)
                        action = "Undo Postpone";

                    // The UI flags are set in a call to the main thread that is not awaited, so
                    // the setter returns before they apply. An exception inside the lambda is
                    // swallowed by its empty catch and does not reach the outer catch.
                    MainThread.InvokeOnMainThreadAsync(() =>
                    {
                        try
                        {
                            switch (action)
                            {
                                case "Edit Game":
                                    // Edit Game unlocks the start date picker, the venue and
                                    // location pickers and EditEnable. When the current user is
                                    // not the game's creator, only the colors change and
                                    // SchoolEnabled, SportEnabled, LevelEnabled and TeamEnabled
                                    // keep their values. The creator also gets those four flags
                                    // set to true.
                                    StartDatePickerEnabled = VenueLocationEnabled = EditEnable = true;
                                    if (_SelectedSchedule.CreatorID != App.CurrentUser.UserId)
                                    {
                                        // Setting SDP_BGColor to the enabled color also sets
                                        // StartDatePickerEnabled to true through its setter.
                                        EditEnableColor = SDP_BGColor = EditSummaryEnableColor = SchoolPickerColor = SportPickerColor = LevelPickerColor = TeamPickerColor = VenueLocationBGColor = AppColors.PICKER_ENABLE_COLOR;
                                    }
                                    else
                                    {
                                        EditEnableColor = SDP_BGColor = EditSummaryEnableColor = SchoolPickerColor = SportPickerColor = LevelPickerColor = TeamPickerColor = VenueLocationBGColor = AppColors.PICKER_ENABLE_COLOR;

                                        SchoolEnabled = true;
                                        SchoolPickerColor = AppColors.PICKER_ENABLE_COLOR;
                                        SportEnabled = true;
                                        SportPickerColor = AppColors.PICKER_ENABLE_COLOR;
                                        LevelEnabled = true;
                                        LevelPickerColor = AppColors.PICKER_ENABLE_COLOR;
                                        TeamEnabled = true;
                                        TeamPickerColor = AppColors.PICKER_ENABLE_COLOR;

                                        VenueLocationEnabled = true;
                                        VenueLocationBGColor = AppColors.PICKER_ENABLE_COLOR;
                                        SDP_BGColor = AppColors.PICKER_ENABLE_COLOR;
                                    }
                                    ActionColor = AppColors.EDIT_GAME_COLOR;
                                    ShowSaveBtn = true;
                                    break;
                                case "Postpone":
                                    ActionColor = AppColors.POSTPONE_COLOR;
                                    ShowSaveBtn = true;
                                    break;
                                // Reschedule changes the page title and opens the date, venue and
                                // location pickers. The four school-to-team pickers only change
                                // color. Elsewhere SelectedAction equal to "Reschedule" keeps the
                                // child lists when the sport or level changes, sends game ID 0 to
                                // the server, and makes ExecuteUpdateCommand call Reschedule after
                                // a successful save.
                                case "Reschedule":
                                    ActionColor = AppColors.SAVE_BUTTON_GREEN_COLOR;
                                    PageTitle = AppResources.RescheduleGame;
                                    EditEnable = true;
                                    EditEnableColor = AppColors.PICKER_ENABLE_COLOR;
                                    VenueLocationEnabled = true;
                                    VenueLocationBGColor = AppColors.PICKER_ENABLE_COLOR;
                                    SDP_BGColor = AppColors.PICKER_ENABLE_COLOR;
                                    ShowSaveBtn = true;

                                    SchoolPickerColor = AppColors.PICKER_ENABLE_COLOR;
                                    SportPickerColor = AppColors.PICKER_ENABLE_COLOR;
                                    LevelPickerColor = AppColors.PICKER_ENABLE_COLOR;
                                    TeamPickerColor = AppColors.PICKER_ENABLE_COLOR;
                                    StartDatePickerEnabled = true;
                                    StartDatePickerEnabled = true;

                                    break;
                                // Cancel and Delete share the same color and only reveal the save
                                // button. The server call happens later in UpdateCommand.
                                case "Cancel":
                                case "Delete":
                                    ActionColor = AppColors.CANCEL_SCHEDULE_COLOR;
                                    ShowSaveBtn = true;
                                    break;
                                case "Undo Postpone":
                                    ShowSaveBtn = true;
                                    break;
                            }
                            // Raised inside the main-thread call, after all the flags above have
                            // been set.
                            onPropChange(nameof(SelectedAction));
                        }
                        catch (Exception) { }
                    });
                }
                catch (Exception ex)
                {
                    // Catches only exceptions raised before the dispatch, because the dispatched
                    // work has its own empty catch. Exceptions are logged through App.GlobalLog
                    // with a tag naming this setter.
                    App.GlobalLog(ex, NewRelicConstant.SCHEDULE_DETAIL_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.SELECTED_ACTION);
                }
            }
        }

        public bool ShowSaveBtn
        {
            get => _showSaveBtn;
            set
            {
                _showSaveBtn = value;
                onPropChange();
            }
        }

        public bool ShowDeleteBtn
        {
            get => _showDeleteBtn;
            set
            {
                _showDeleteBtn = value;
                onPropChange();
            }
        }

        public bool ShowActionList
        {
            get => _showActionList;
            set
            {
                _showActionList = value;
                onPropChange();
            }
        }

        public Color ActionColor
        {
            get => _actionColor;
            set
            {
                _actionColor = value;
                onPropChange();
            }
        }

        /// <summary>
        /// Raised by SectionShowHideCommand after each toggle, so the view can grow or shrink the
        /// page by one section's height.
        /// </summary>
        public event EventAction AddOrRemoveHeight;

        /// <summary>
        /// The command parameter is a section name: "NOTES", "TRAVEL", "SUMMARY" or "PRIVACY". Each
        /// case flips the section's visibility, flips its arrow between 0 and 90 and raises
        /// AddOrRemoveHeight with the new visibility. For example, a first tap on "NOTES" sets
        /// ShowNotes to true and NotesArrowRotation to 90 and raises the event with true. Any other
        /// string, or a parameter that is not a string, does nothing.
        /// </summary>
        public Command SectionShowHideCommand
        {
            get => _sectionShowHideCommand ?? (_sectionShowHideCommand = new Command((s) =>
            {
                var sectionName = s as string;
                switch (sectionName)
                {
                    case "NOTES":
                        ShowNotes = !ShowNotes;
                        NotesArrowRotation = NotesArrowRotation == 0 ? 90 : 0;
                        AddOrRemoveHeight?.Invoke(ShowNotes);
                        break;
                    case "TRAVEL":
                        ShowTravel = !ShowTravel;
                        TravelArrowRotation = TravelArrowRotation == 0 ? 90 : 0;
                        AddOrRemoveHeight?.Invoke(ShowTravel);
                        break;
                    case "SUMMARY":
                        ShowSummary = !ShowSummary;
                        SummaryArrowRotation = SummaryArrowRotation == 0 ? 90 : 0;
                        AddOrRemoveHeight?.Invoke(ShowSummary);
                        break;
                    case "PRIVACY":
                        ShowPrivacy = !ShowPrivacy;
                        PrivacyArrowRotation = PrivacyArrowRotation == 0 ? 90 : 0;
                        AddOrRemoveHeight?.Invoke(ShowPrivacy);
                        break;
                }
            }));
        }

        public double NotesArrowRotation
        {
            get => _notesArrowRotation;
            set
            {
                _notesArrowRotation = value;
                onPropChange();
            }
        }

        public bool ShowNotes
        {
            get => _showNotes;
            set
            {
                _showNotes = value;
                onPropChange();
            }
        }

        public string GameNotes
        {
            get => _GameNotes;
            set
            {
                _GameNotes = value;
                onPropChange();
            }
        }

        public double TravelArrowRotation
        {
            get => _travelArrowRotation;
            set
            {
                _travelArrowRotation = value;
                onPropChange();
            }
        }
        public bool ShowTravel
        {
            get => _showTravel;
            set
            {
                _showTravel = value;
                onPropChange();
            }
        }

        public double TravelHeight
        {
            get => _travelHeight;
            set
            {
                _travelHeight = value;
                onPropChange();
            }
        }

        /// <summary>
        /// Unlike most setters here, the three time setters skip the change notice when the value
        /// is unchanged. Two nulls compare equal.
        /// </summary>
        public TimeSpan? StudentDismissalTime
        {
            get => _studentDismissalTime;
            set
            {
                if (_studentDismissalTime == value)
                    return;

                _studentDismissalTime = value;
                onPropChange();
            }
        }

        public TimeSpan? BusDepartureTime
        {
            get => _busDepartureTime;
            set
            {
                if (_busDepartureTime == value)
                    return;

                _busDepartureTime = value;
                onPropChange();
            }
        }

        public TimeSpan? BusReturnTime
        {
            get => _busReturnTime;
            set
            {
                if (_busReturnTime == value)
                    return;

                _busReturnTime = value;
                onPropChange();
            }
        }

        public double SummaryArrowRotation
        {
            get => _summaryArrowRotation;
            set
            {
                _summaryArrowRotation = value;
                onPropChange();
            }
        }

        public bool ShowSummary
        {
            get => _showSummary;
            set
            {
                _showSummary = value;
                onPropChange();
            }
        }
        public double SummaryHeight
        {
            get => _summaryHeight;
            set
            {
                _summaryHeight = value;
                onPropChange();
            }
        }

        /// <summary>
        /// Loads the five privacy flags for a team. It returns early when offline or when the
        /// selected team is the -1 placeholder, so SelectedTeam must not be null. When a schedule
        /// is loaded it asks for the schedule's TeamID rather than the picked team. A null response
        /// leaves the flags as they were, and exceptions are logged and not shown.
        /// </summary>
        async Task GetTeamPrivacySettings()
        {
            try
            {
                if (!await IsInternetAvailableAsync()) return;
                if (SelectedTeam.ID == -1) return;
                var teamID = _SelectedSchedule == null ? SelectedTeam.ID : _SelectedSchedule.TeamID;
                var _theTeamPrivacy = await ScheduleApiCallCoach.Get().GetTeamPrivacySettings(teamID);
                if (_theTeamPrivacy != null)
                {
                    SchedulePublic = _theTeamPrivacy.isSchedulePublic;
                    GameResultsPublic = _theTeamPrivacy.isResultsPublic;
                    SummaryPublic = _theTeamPrivacy.isSummaryPublic;
                    TravelDetailsPublic = _theTeamPrivacy.isBusPublic;
                    PracticePublic = _theTeamPrivacy.isPracticePublic;
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.SCHEDULE_DETAIL_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_TEAM_PRIVACY_SETTINGS);
            }
        }

        /// <summary>
        /// Sends the picked team's ID and all five flags. An alert appears only when the response
        /// is non-null and its string form is not "true", so a null response gives no message.
        /// </summary>
        async Task SaveTeamPrivacySettings()
        {
            try
            {
                if (!await IsInternetAvailableAsync()) return;
                var saveSuccess = await ScheduleApiCallCoach.Get().SaveTeamPrivacySettings(teamId: SelectedTeam.ID, TravelDetailsPublic: TravelDetailsPublic, SummaryPublic: SummaryPublic, GameResultsPublic: GameResultsPublic, SchedulePublic: SchedulePublic, PracticePublic: PracticePublic);
                if (saveSuccess != null && !CommonHelper.AreStringsEqual(CommonHelper.ConvertToString(saveSuccess), "true"))
                {
                    await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(AppResources.SavingPrivacyFailed);
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.SCHEDULE_DETAIL_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.SAVE_TEAM_PRIVACY_SETTINGS);
            }
        }

        public double PrivacyArrowRotation
        {
            get => _privacyArrowRotation;
            set
            {
                _privacyArrowRotation = value;
                onPropChange();
            }
        }

        public bool ShowPrivacy
        {
            get => _showPrivacy;
            set
            {
                _showPrivacy = value;
                onPropChange();
            }
        }

        public double PrivacyHeight
        {
            get => _privacyHeight;
            set
            {
                _privacyHeight = value;
                onPropChange();
            }
        }

        /// <summary>
        /// The five privacy flags are bound to switches, filled by GetTeamPrivacySettings and sent
        /// back by SaveTeamPrivacySettings after a successful game save.
        /// </summary>
        public bool SchedulePublic
        {
            get => _schedulePublic;
            set
            {
                _schedulePublic = value;
                onPropChange();
            }
        }

        public bool GameResultsPublic
        {
            get => _gameResultsPublic;
            set
            {
                _gameResultsPublic = value;
                onPropChange();
            }
        }

        public bool SummaryPublic
        {
            get => _summaryPublic;
            set
            {
                _summaryPublic = value;
                onPropChange();
            }
        }

        public bool TravelDetailsPublic
        {
            get => _travelDetailsPublic;
            set
            {
                _travelDetailsPublic = value;
                onPropChange();
            }
        }

        public bool PracticePublic
        {
            get => _practicePublic;
            set
            {
                _practicePublic = value;
                onPropChange();
            }
        }

        /// <summary>
        /// Null while adding a game. Members that read its fields are reached only in edit mode or
        /// behind a null check, except the commands bound to edit-only controls.
        /// </summary>
        public ScheduleMobile _SelectedSchedule { get; set; }
        /// <summary>
        /// A plain auto-property: setting it raises no property-change notice.
        /// </summary>
        public string PageTitle { get; set; }

        public string OwnSchoolname
        {
            get => _OwnSchoolname;
            set
            {
                _OwnSchoolname = value;
                onPropChange();
            }
        }

        public ObservableCollection<string> LocationItemSource
        {
            get => _LocationItemSource;
            set
            {
                _LocationItemSource = value;
                onPropChange();
            }
        }
        /// <summary>
        /// Expects "Home" or "Away" as offered by LocationItemSource, and any other non-null text
        /// picks the away list. Null is stored and returns without a change notice. In add mode the
        /// first venue becomes selected, which after GetSchedulePickerOptions is the "--/--"
        /// placeholder. An empty list asks for null, and the SelectedVenue setter ignores that.
        /// </summary>
        public string SelectedLocation
        {
            get => _SelectedLocation;
            set
            {
                _SelectedLocation = value;
                if (value == null) return;
                ShowToastMessage("Location Value: " + value);
                // Both modes swap the list in the same way. Only add mode goes on to choose a
                // venue.
                if (App.EditMode_Schedule)
                {
                    // In edit mode only the venue list is swapped. The current venue is kept so
                    // the caller can select the stored one.
                    if (CommonHelper.AreStringsEqual(value, "Home"))
                    {
                        VenueItemSource = _HomeVenues;
                    }
                    else
                    {
                        VenueItemSource = _AwayVenues;
                    }
                }
                else
                {
                    if (CommonHelper.AreStringsEqual(value, "Home"))
                        VenueItemSource = _HomeVenues;
                    else
                        VenueItemSource = _AwayVenues;

                    // VenueItemSource must be non-null here, which holds once
                    // GetSchedulePickerOptions has built both venue lists.
                    if (VenueItemSource.Count > 0)
                        SelectedVenue = VenueItemSource.First();
                    else
                        SelectedVenue = null;
                }

                onPropChange(nameof(SelectedLocation));
            }
        }

        /// <summary>
        /// Replaced as a whole rather than changed in place, so the picker rebinds to the new list.
        /// </summary>
        public ObservableCollection<Venue> VenueItemSource
        {
            get => _VenueItemSource;
            set
            {
                _VenueItemSource = value;
                onPropChange("VenueItemSource");
            }
        }

        /// <summary>
        /// Null is dropped, so the previous venue stays selected when the list empties. The address
        /// shown always follows the venue that was last set.
        /// </summary>
        public Venue SelectedVenue
        {
            get => _SelectedVenue;
            set
            {
                if (value == null) return;
                _SelectedVenue = value;
                ShowToastMessage("Venue Value: " + value.Name);
                onPropChange("SelectedVenue");
                if (value != null) SelectedVenueAddress = value.Address;
                else SelectedVenueAddress = string.Empty;
            }
        }

        public string SelectedVenueAddress
        {
            get => _SelectedVenueAddress;
            set
            {
                _SelectedVenueAddress = value;
                onPropChange();
            }
        }

        public ObservableCollection<IDValuePair> GameTypeItemSource
        {
            get => _GameTypeItemSource;
            set
            {
                _GameTypeItemSource = value;
                onPropChange("GameTypeItemSource");
            }
        }

        /// <summary>
        /// The value must be non-null, because the toast reads value.Value before the change notice
        /// is raised.
        /// </summary>
        public IDValuePair SelectedGameType
        {
            get => _SelectedGameType;
            set
            {
                _SelectedGameType = value;
                ShowToastMessage("GameType value: " + value.Value);
                onPropChange("SelectedGameType");
            }
        }

        /// <summary>
        /// Stores only the date. The early return compares the incoming date with the stored one,
        /// so setting the same day with a new time does nothing. When the new start day is after
        /// EndDate, EndDate is moved forward to match. For example, moving the start to the 12th
        /// while the end is the 10th sets the end to the 12th, and then the EndDate setter stops
        /// because the 12th is not before the 12th.
        /// </summary>
        public DateTime StartDate
        {
            get => _StartDate;
            set
            {
                if (value.Date == _StartDate) return;
                _StartDate = value.Date;
                ShowToastMessage("StartDate Value:" + CommonHelper.ConvertToString(value));
                onPropChange("StartDate");
                if (value.Date > EndDate.Date) EndDate = value.Date;
            }
        }

        /// <summary>
        /// Stores only the date. When the new end day is before StartDate, StartDate is pulled back
        /// to match, so the two setters keep StartDate on or before EndDate.
        /// </summary>
        public DateTime EndDate
        {
            get => _EndDate;
            set
            {
                if (_EndDate == value) return;
                _EndDate = value.Date;
                onPropChange("EndDate");
                if (value.Date < StartDate.Date) StartDate = value.Date;
            }
        }

        /// <summary>
        /// When both dates are the same day and the new start is later than EndTime, EndTime is
        /// raised to match. For example, a start of 15:00 against an end of 14:00 gives an end of
        /// 15:00. When the dates differ, the times are not compared.
        /// </summary>
        public TimeSpan StartTime
        {
            get => _StartTime;
            set
            {
                if (_StartTime == value) return;
                _StartTime = value;
                onPropChange("StartTime");
                ShowToastMessage("StartTime Value:" + CommonHelper.ConvertToString(value));
                if (StartDate.Date == EndDate.Date && value > EndTime)
                    EndTime = value;
            }
        }

        /// <summary>
        /// Mirror of StartTime: on a single-day game an end earlier than the start pulls StartTime
        /// down to it.
        /// </summary>
        public TimeSpan EndTime
        {
            get => _EndTime;
            set
            {
                if (_EndTime == value) return;
                _EndTime = value;
                onPropChange("EndTime");
                if (StartDate.Date == EndDate.Date && value < StartTime)
                    StartTime = value;
            }
        }
        /// <summary>
        /// Affects the start date picker only while EditEnable is true. TBD true disables the
        /// picker and makes it gray. The SDP_BGColor setter sets StartDatePickerEnabled again from
        /// the color, so the two lines agree.
        /// </summary>
        public bool StartTBD
        {
            get => _StartTBD;
            set
            {
                _StartTBD = value;
                if (EditEnable)
                {
                    StartDatePickerEnabled = !value;
                    SDP_BGColor = !value ? AppColors.PICKER_ENABLE_COLOR : AppColors.DISABLE_GRAY_COLOR;
                }
                onPropChange("StartTBD");
            }
        }

        /// <summary>
        /// Unlike StartTBD, this applies whether or not editing is enabled.
        /// </summary>
        public bool EndTBD
        {
            get => _EndTBD;
            set
            {
                _EndTBD = value;
                EndDatePickerEnabled = !value;
                EDP_BGColor = !value ? AppColors.PICKER_ENABLE_COLOR : AppColors.DISABLE_GRAY_COLOR;
                onPropChange("EndTBD");
            }
        }

        public bool StartDatePickerEnabled
        {
            get => _StartDatePickerEnabled;
            set
            {
                _StartDatePickerEnabled = value;
                onPropChange();
            }
        }

        public bool EndDatePickerEnabled
        {
            get => _EndDatePickerEnabled;
            set
            {
                _EndDatePickerEnabled = value;
                onPropChange();
            }
        }

        /// <summary>
        /// The color drives StartDatePickerEnabled: the enabled color turns the picker on and any
        /// other color turns it off. An assignment to this color therefore overrides an earlier
        /// StartDatePickerEnabled value, as in LoadSchoolsWithPickersLocked, where the gray color
        /// leaves the picker off even when EditEnable is true.
        /// </summary>
        public Color SDP_BGColor
        {
            get => _SDP_BGColor;
            set
            {
                _SDP_BGColor = value;
                if (_SDP_BGColor == AppColors.PICKER_ENABLE_COLOR)
                {
                    StartDatePickerEnabled = true;
                }
                else
                {
                    StartDatePickerEnabled = false;
                }

                onPropChange();
            }
        }

        public Color EDP_BGColor
        {
            get => _EDP_BGColor;
            set
            {
                _EDP_BGColor = value;
                onPropChange("EDP_BGColor");
            }
        }

        /// <summary>
        /// Set from the stored schedule in edit mode and from App.AthleticDirectorID in InitNew.
        /// </summary>
        int AdminID { get; set; }

        public string GameTitle
        {
            get => _GameTitle;
            set
            {
                _GameTitle = value;
                onPropChange("GameTitle");
            }
        }

        /// <summary>
        /// Rebuilds GameTitle as "&lt;team&gt; vs &lt;opponent&gt;" and OppTeamNameWColon as
        /// "&lt;opponent&gt;:" when a team is selected. For example, team "Varsity" and opponent
        /// "Eagles" give "Varsity vs Eagles" and "Eagles:". With no team only the name is stored.
        /// In edit mode CallPageApis assigns GameTitle right after this, so the stored title
        /// replaces the built one.
        /// </summary>
        public string OppTeamName
        {
            get => _OppTeamName;
            set
            {
                _OppTeamName = value;
                onPropChange("OppTeamName");
                if (SelectedTeam == null) return;
                ShowToastMessage("Opponent Value: " + value);
                GameTitle = SelectedTeam.Value + " vs " + value;
                OppTeamNameWColon = value + ":";
            }
        }

        public string OppTeamNameWColon
        {
            get => _OppTeamNameWColon;
            set
            {
                _OppTeamNameWColon = value;
                onPropChange("OppTeamNameWColon");
            }
        }

        public string SpecialNotes
        {
            get => _SpecialNotes;
            set
            {
                _SpecialNotes = value;
                onPropChange("SpecialNotes");
            }
        }

        public bool Televised
        {
            get => _Televised;
            set
            {
                _Televised = value;
                onPropChange("Televised");
            }
        }

        public string GameSummary
        {
            get => _GameSummary;
            set
            {
                _GameSummary = value;
                onPropChange("GameSummary");
            }
        }

        public string OwnScore
        {
            get => _OwnScore;
            set
            {
                _OwnScore = value;
                onPropChange("OwnScore");
            }
        }

        public string OppScore
        {
            get => _OppScore;
            set
            {
                _OppScore = value;
                onPropChange("OppScore");
            }
        }

        #endregion Properties

        #region COMMANDS
        /// <summary>
        /// Entry point the page must call to load data, because the constructor only allocates.
        /// Edit mode fills every field from the stored schedule, and add mode resets the fields and
        /// starts the picker chain through InitNew. Both modes end by starting GetGameTypes without
        /// awaiting it, so this returns before the game types arrive. Exceptions are logged, not
        /// shown.
        /// </summary>
        public async Task CallPageApis()
        {
            try
            {
                if (App.EditMode_Schedule)
                {
                    PageTitle = EditEnable ? AppResources.EditGame : AppResources.GameDetail;
                    EditEnableColor = EditEnable ? AppColors.PICKER_ENABLE_COLOR : AppColors.DISABLE_GRAY_COLOR;
                    DeleteBtnVisible = true;

                    ShowActionList = true;
                    // The stored type decides the actions. A postponed game offers Reschedule and
                    // undo postpone. A rescheduled or canceled game hides the action list and save
                    // button and shows the delete button, which uses DeleteCommand. Every other
                    // type offers edit, postpone, cancel and delete.
                    switch (CommonHelper.ConvertStringToLower(_SelectedSchedule.Type))
                    {
                        case "postponed":
                            ActionList = new ObservableCollection<string> { AppResources.Reschedule, AppResources.UndoPostponeCamelCase };
                            break;
                        case "rescheduled":
                        case "canceled":
                            ShowActionList = false;
                            ShowSaveBtn = false;
                            ShowDeleteBtn = true;
                            break;
                        default:
                            ActionList = new ObservableCollection<string> { AppResources.EditGameCamelCase, AppResources.Postpone, AppResources.Cancel, AppResources.Delete };
                            break;
                    }

                    // Started on the main thread without awaiting. The assignments below run while
                    // the schools are still loading, and once they arrive all four pickers and the
                    // start date picker are locked.
                    MainThread.InvokeOnMainThreadAsync(LoadSchoolsWithPickersLocked);

                    AdminID = _SelectedSchedule.AdminID;
                    // Order matters. The dates first start at the DateTime default, so setting
                    // StartDate moves EndDate to the same day before the stored EndDate is
                    // applied. StartTime may likewise raise EndTime for a moment. If the stored
                    // end time is earlier than the start on the same day, the EndTime setter
                    // lowers StartTime to match.
                    StartDate = _SelectedSchedule.StartDate.Date;
                    StartTime = _SelectedSchedule.StartTime;
                    StartTBD = _SelectedSchedule.StartTBD;
                    EndDate = _SelectedSchedule.EndDate.Date;

                    EndTime = _SelectedSchedule.EndTime;
                    EndTBD = _SelectedSchedule.EndTBD;
                    OppTeamName = _SelectedSchedule.OppTeamName;
                    GameTitle = _SelectedSchedule.GameTitle;
                    SpecialNotes = _SelectedSchedule.SpecialNotes;
                    GameNotes = _SelectedSchedule.GameNotes;
                    Televised = _SelectedSchedule.Televised;

                    OwnScore = _SelectedSchedule.OwnScore;
                    OppScore = _SelectedSchedule.OppScore;
                    GameSummary = _SelectedSchedule.GameSummary;

                    // Each call also sets ShowTime and ShowTimeios, so the bus arrival time, set
                    // last, decides which pair of flags remains.
                    StudentDismissalTime = SetTimeValues(_SelectedSchedule.Student_Dismissal_Time);
                    BusDepartureTime = SetTimeValues(_SelectedSchedule.Bus_Departure_Time);
                    BusReturnTime = SetTimeValues(_SelectedSchedule.Bus_Arrival_Time);

                    // True only for a non-null, non-zero attachment ID.
                    HasGameAttachment = (_SelectedSchedule.GameAttachmentId != null && _SelectedSchedule.GameAttachmentId != 0);
                }
                else
                {
                    PageTitle = AppResources.AddGame;
                    ShowActionList = false;
                    ShowSaveBtn = true;

                    // Sets the backing field directly, so the OppTeamName setter does not rebuild
                    // GameTitle or raise a notice.
                    _OppTeamName = string.Empty;
                    InitNew();

                    // A new game starts today at the current time and ends one hour later. For
                    // example, 14:20 gives an end of 15:20, and 23:30 gives an EndTime of 24:30,
                    // which EndDate + EndTime turns into 00:30 the next day. ExecuteUpdateCommand
                    // sets EndTime to StartTime plus one hour again in add mode.
                    StartDate = DateTime.Now.Date;
                    StartTime = DateTime.Now.TimeOfDay;
                    StartTBD = false;
                    EndDate = DateTime.Now.Date;
                    EndTime = DateTime.Now.TimeOfDay.Add(new TimeSpan(1, 0, 0));
                    EndTBD = false;
                    HasGameAttachment = false;

                    BusDepartureTime = null;
                    BusReturnTime = null;
                    StudentDismissalTime = null;
                    GameTitle = string.Empty;
                    SpecialNotes = string.Empty;
                    Televised = false;
                    GameNotes = string.Empty;
                    OwnScore = string.Empty;
                    OppScore = string.Empty;
                    GameSummary = string.Empty;
                    SelectedVenueAddress = string.Empty;
                }
                GetGameTypes();
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.SCHEDULE_DETAIL_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.CALL_PAGE_APIS);
            }
        }

        /// <summary>
        /// Null gives an empty string. Otherwise the time is added to today's date and shown as a
        /// 12-hour "hh:mm tt" string, so 13:05 becomes "01:05 PM", with the AM/PM text taken from
        /// the current culture. A span of 24 hours or more rolls into the next day and shows only
        /// the clock time.
        /// </summary>
        string CreateTimeString(TimeSpan? time)
        {
            if (!time.HasValue) return string.Empty;
            var timeOfToday = DateTime.Today.Add(time.Value);
            return timeOfToday.ToString("hh:mm tt");
        }

        /// <summary>
        /// Puts the default date in front of the text and parses it with the current culture. For
        /// example, "06:30 PM" gives 18:30. A failed parse leaves parsedTime at its default, so the
        /// result is 00:00 and no error is raised.
        /// </summary>
        TimeSpan ConvertTime(string time)
        {
            DateTime.TryParse(default(DateTime).ToShortDateString() + " " + time, out var parsedTime);
            return parsedTime.TimeOfDay;
        }

        /// <summary>
        /// Loads the home and away venue lists for the selected school and sport, so SelectedSchool
        /// and SelectedSport_MS must both be non-null. getLevelsOfSelectedSchoolAndSport awaits it
        /// before building the level list. The venue and location pickers are left unlocked only
        /// when EditEnable is true.
        /// </summary>
        async Task GetSchedulePickerOptions()
        {
            if (!await IsInternetAvailableAsync()) return;
            ShowActivity = true;
            try
            {
                // The game ID argument is 0 in add mode, 0 when SelectedAction is "Reschedule" and
                // 0 when no schedule is loaded. Otherwise it is the stored schedule's ID.
                var _theSchedulePickerOptions = await ScheduleApiCallCoach.Get().GetSchedulePickerOptions(SelectedSchool.ID, SelectedSport_MS.ID, App.EditMode_Schedule ? (SelectedAction != null && CommonHelper.AreStringsEqual(SelectedAction, "Reschedule")) ? 0 : _SelectedSchedule != null ? _SelectedSchedule.ID : 0 : 0);
                if (_theSchedulePickerOptions != null)
                {
                    // Each list starts with a "--/--" placeholder whose ID is -1. The validation
                    // in FacilityCheck treats that placeholder as no venue chosen.
                    _AwayVenues = new ObservableCollection<Venue>() { new Venue { ID = -1, Address = string.Empty, Name = "--/--" } };
                    _HomeVenues = new ObservableCollection<Venue>() { new Venue { ID = -1, Address = string.Empty, Name = "--/--" } };

                    // The response must hold both "away" and "home" keys. A missing key throws
                    // KeyNotFoundException, which is logged by the catch, and the location list is
                    // then not rebuilt.
                    foreach (var item in _theSchedulePickerOptions["away"])
                        _AwayVenues.Add(item);
                    foreach (var item in _theSchedulePickerOptions["home"])
                        _HomeVenues.Add(item);

                    LocationItemSource = new ObservableCollection<string> { "Home", "Away" };
                    // In edit mode the stored location code "H" selects Home and the stored
                    // HomeVenueID, and any other code selects Away and AwayVenueID. The
                    // SelectedLocation setter does not change the venue in edit mode, so a stored
                    // ID that is not in the list leaves the previous venue selected.
                    if (App.EditMode_Schedule)
                    {
                        if (CommonHelper.AreStringsEqual(_SelectedSchedule.Location, "H"))
                        {
                            SelectedLocation = "Home";
                            foreach (var item in VenueItemSource)
                            {
                                if (item.ID == _SelectedSchedule.HomeVenueID)
                                {
                                    SelectedVenue = item;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            SelectedLocation = "Away";

                            foreach (var item in VenueItemSource)
                            {
                                if (item.ID == _SelectedSchedule.AwayVenueID)
                                {
                                    SelectedVenue = item;
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // In add mode the SelectedLocation setter then selects the first home
                        // venue, which is the placeholder.
                        SelectedLocation = SelectedLocation = "Home";
                    }
                    VenueLocationEnabled = EditEnable;
                    VenueLocationBGColor = EditEnable ? AppColors.PICKER_ENABLE_COLOR : AppColors.DISABLE_GRAY_COLOR;
                }
            }
            catch (Exception ex)
            {
                ShowActivity = false;
                App.GlobalLog(ex, NewRelicConstant.SCHEDULE_DETAIL_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_SCHEDULE_PICKER_OPTIONS);
            }
            ShowActivity = false;
        }

        /// <summary>
        /// Loads game types with a "--/--" placeholder of ID -1 first. In edit mode the stored
        /// GameType.ID is matched, and no match leaves SelectedGameType as it was. In add mode the
        /// placeholder is selected, so FacilityCheck reports the game type as required until the
        /// user picks one.
        /// </summary>
        async Task GetGameTypes()
        {
            if (!await IsInternetAvailableAsync()) return;
            ShowActivity = true;

            try
            {
                var gameTypes = await ScheduleApiCallCoach.Get().GetGameTypes();
                if (gameTypes != null)
                {
                    var gameTypes2 = new ObservableCollection<IDValuePair>() { new IDValuePair { ID = -1, Value = "--/--" } };
                    foreach (IDValuePair item in gameTypes)
                    {
                        gameTypes2.Add(item);
                    }
                    GameTypeItemSource = gameTypes2;

                    if (App.EditMode_Schedule)
                    {
                        foreach (var item in GameTypeItemSource)
                        {
                            if (item.ID == _SelectedSchedule.GameType.ID)
                            {
                                SelectedGameType = item;
                                break;
                            }
                        }
                    }
                    else
                    {
                        SelectedGameType = GameTypeItemSource.First();
                    }
                }
            }
            catch (Exception ex)
            {
                ShowActivity = false;
                App.GlobalLog(ex, NewRelicConstant.SCHEDULE_DETAIL_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_GAME_TYPES);
            }
            ShowActivity = false;
        }

        /// <summary>
        /// Dispatches on the displayed action label. Cancel, Delete and Postpone are compared with
        /// their resources and undo postpone with the literal "Undo Postpone". Every other value,
        /// including an empty one in add mode, goes through FacilityCheck and then the full save.
        /// None of the tasks are awaited, so the command returns at once.
        /// </summary>
        public Command UpdateCommand
        {
            get => _UpdateCommand ?? (_UpdateCommand = new Command(() =>
            {
                if (CommonHelper.AreStringsEqual(SelectedAction, AppResources.Cancel))
                {
                    CancelSchedule();
                }
                else if (CommonHelper.AreStringsEqual(SelectedAction, AppResources.Delete))
                {
                    DeleteSchedule();
                }
                else if (CommonHelper.AreStringsEqual(SelectedAction, AppResources.Postpone))
                {
                    PostponeSchedule();
                }
                else if (CommonHelper.AreStringsEqual(SelectedAction, "Undo Postpone"))
                {
                    UnpostponeSchedule();
                }
                else
                {
                    FacilityCheck();
                }
            }));
        }

        /// <summary>
        /// Validates the form, then asks the server whether the venue is free between the combined
        /// start and end. A missing sport, level, team, venue or game type, or one still on its -1
        /// placeholder, counts as missing. So does an empty opponent or a null location. Each
        /// missing field is added as " Name,", and then the last comma becomes a period. For
        /// example, a missing sport and venue give " Sport, Venue." after the required-fields text.
        /// </summary>
        async Task FacilityCheck()
        {
            if (!await IsInternetAvailableAsync()) return;
            var inCommanKeepingAlert = string.Empty;
            if (SelectedSport_MS == null)
            {
                inCommanKeepingAlert += " " + AppResources.Sport + ",";
            }
            else if (SelectedSport_MS?.ID == -1)
            {
                inCommanKeepingAlert += " " + AppResources.Sport + ",";
            }
            if (SelectedLevel == null)
            {
                inCommanKeepingAlert += " " + AppResources.Level + ",";
            }
            else if (SelectedLevel?.ID == -1)
            {
                inCommanKeepingAlert += " " + AppResources.Level + ",";
            }
            if (SelectedTeam == null)
            {
                inCommanKeepingAlert += " " + AppResources.Team + ",";
            }
            else if (SelectedTeam?.ID == -1)
            {
                inCommanKeepingAlert += " " + AppResources.Team + ",";
            }
            if (SelectedVenue == null)
            {
                inCommanKeepingAlert += " " + AppResources.Venue + ",";
            }
            else if (SelectedVenue?.ID == -1)
            {
                inCommanKeepingAlert += " " + AppResources.Venue + ",";
            }
            if (string.IsNullOrEmpty(OppTeamName))
            {
                inCommanKeepingAlert += " " + AppResources.Opponent + ",";
            }
            if (SelectedLocation == null)
            {
                inCommanKeepingAlert += " " + AppResources.Location + ",";
            }
            if (SelectedGameType == null)
            {
                inCommanKeepingAlert += " " + AppResources.GameType + ",";
            }
            else if (SelectedGameType?.ID == -1)
            {
                inCommanKeepingAlert += " " + AppResources.GameType + ",";
            }

            if (!string.IsNullOrEmpty(inCommanKeepingAlert))
            {
                inCommanKeepingAlert = inCommanKeepingAlert.Substring(0, inCommanKeepingAlert.Length - 1);
                inCommanKeepingAlert += ".";
                SimpleAlert(AppResources.TheFollowingFieldsAreRequired + inCommanKeepingAlert);
                return;
            }

            ShowActivity = true;
            try
            {
                // Uses the same game ID rule as GetSchedulePickerOptions, but reads
                // App.SelectedSchedule.
                var _theFacilityAvailable = await ScheduleApiCallCoach.Get().IsFacilityAvailable(SelectedVenue.ID, StartDate + StartTime, EndDate + EndTime, App.EditMode_Schedule ? CommonHelper.AreStringsEqual(SelectedAction, "Reschedule") ? 0 : App.SelectedSchedule.ID : 0);
                if (_theFacilityAvailable != null)
                {
                    ShowActivity = false;
                    // A "true" reply saves at once. Any other reply asks the user to confirm, and
                    // Confirm saves anyway. A null reply only clears the activity indicator. The
                    // save runs on the main thread without being awaited.
                    if (CommonHelper.AreStringsEqual(CommonHelper.ConvertToString(_theFacilityAvailable), "true")) //Criteria success
                    {
                        MainThread.InvokeOnMainThreadAsync(() =>
                        {
                            ExecuteUpdateCommand();
                        });
                    }
                    else
                    {
                        if (await Acr.UserDialogs.UserDialogs.Instance.ConfirmAsync(AppResources.TheFacilityNotAvailableForSelectedTimeframe, null, AppResources.Confirm, AppResources.Cancel))
                        {
                            MainThread.InvokeOnMainThreadAsync(() =>
                            {
                                ExecuteUpdateCommand();
                            });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.SCHEDULE_DETAIL_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.FACILITY_CHECK);
            }
            ShowActivity = false;
        }

        /// <summary>
        /// Compares the form with the stored schedule and returns true at the first field that
        /// differs. String fields use ordinal !=, so null and an empty string count as different
        /// for OppTeamName, SpecialNotes and GameNotes.
        /// </summary>
        private bool GameInfoIsDirty()
        {
            try
            {
                // SelectedLocation's first letter ("Home" gives "H", "Away" gives "A") is compared
                // with the stored location code, which uses the same "H" and "A" codes. The
                // venue counts as changed only if its ID matches neither the stored
                // home nor the stored away venue ID. The stored GameTitle is trimmed and loses its
                // last three characters before it is compared with the current trimmed title. A
                // stored title shorter than three characters makes Substring throw, and the catch
                // below then reports the game as not dirty. Bus and dismissal times are compared
                // as "hh:mm tt" strings, so the stored strings must use exactly that format to
                // count as equal.
                if (!CommonHelper.AreStringsEqual(SelectedLocation.Substring(0, 1), _SelectedSchedule.Location)) return true;
                else if (SelectedVenue.ID != _SelectedSchedule.HomeVenueID && SelectedVenue.ID != _SelectedSchedule.AwayVenueID) return true;
                else if (StartDate.Date != _SelectedSchedule.StartDate.Date) return true;
                else if (StartTime != _SelectedSchedule.StartTime) return true;
                else if (StartTBD != _SelectedSchedule.StartTBD) return true;
                else if (EndDate.Date != _SelectedSchedule.EndDate.Date) return true;
                else if (EndTime != _SelectedSchedule.EndTime) return true;
                else if (EndTBD != _SelectedSchedule.EndTBD) return true;
                else if (OppTeamName != _SelectedSchedule.OppTeamName) return true;

                else if (!CommonHelper.AreStringsEqual(CommonHelper.ConvertToTrimString(CommonHelper.ConvertToTrimString(_SelectedSchedule.GameTitle).Substring(0, CommonHelper.ConvertToTrimString(_SelectedSchedule.GameTitle).Length - 3)), CommonHelper.ConvertToTrimString(GameTitle))) return true;

                else if (SpecialNotes != _SelectedSchedule.SpecialNotes) return true;
                else if (SelectedGameType.ID != _SelectedSchedule.GameType.ID) return true;
                else if (Televised != _SelectedSchedule.Televised) return true;
                else if (GameNotes != _SelectedSchedule.GameNotes) return true;

                else if (CreateTimeString(BusDepartureTime) != _SelectedSchedule.Bus_Departure_Time) return true;
                else if (CreateTimeString(BusReturnTime) != _SelectedSchedule.Bus_Arrival_Time) return true;
                else if (CreateTimeString(StudentDismissalTime) != _SelectedSchedule.Student_Dismissal_Time) return true;

                return false;
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.SCHEDULE_DETAIL_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GAME_INFO_IS_DIRTY);
                return false;
            }
        }

        /// <summary>
        /// Ordinal comparison of the three score and summary strings. Null against an empty string
        /// counts as changed. _SelectedSchedule must be non-null, which holds because only edit
        /// mode calls this.
        /// </summary>
        private bool GameScoreNSummaryIsDirty()
        {
            if (OwnScore != _SelectedSchedule.OwnScore) return true;

            else if (OppScore != _SelectedSchedule.OppScore) return true;

            else if (GameSummary != _SelectedSchedule.GameSummary) return true;

            return false;
        }

        /// <summary>
        /// Runs after FacilityCheck. It validates again, builds a PostSchedule from the form and
        /// posts it. On success it saves the privacy flags, shows an alert, reschedules when asked,
        /// refreshes other pages and pops this page.
        /// </summary>
        async Task ExecuteUpdateCommand()
        {
            if (!await IsInternetAvailableAsync()) return;

            var inCommanKeepingAlert = string.Empty;

            // This list is joined with ", ", and two characters are removed before the period. For
            // example, " Team, Opponent, " becomes " Team, Opponent.". Unlike FacilityCheck, a
            // venue on its -1 placeholder is not counted as missing here.
            if (SelectedSport_MS == null)
            {
                inCommanKeepingAlert += " " + AppResources.Sport + ", ";
            }
            else if (SelectedSport_MS?.ID == -1)
            {
                inCommanKeepingAlert += " " + AppResources.Sport + ", ";
            }
            if (SelectedLevel == null)
            {
                inCommanKeepingAlert += " " + AppResources.Level + ", ";
            }
            else if (SelectedLevel?.ID == -1)
            {
                inCommanKeepingAlert += " " + AppResources.Level + ", ";
            }
            if (SelectedTeam == null)
            {
                inCommanKeepingAlert += " " + AppResources.Team + ", ";
            }
            else if (SelectedTeam?.ID == -1)
            {
                inCommanKeepingAlert += " " + AppResources.Team + ", ";
            }
            if (string.IsNullOrEmpty(OppTeamName))
            {
                inCommanKeepingAlert += " " + AppResources.Opponent + ", ";
            }
            if (SelectedLocation == null)
            {
                inCommanKeepingAlert += " " + AppResources.Location + ", ";
            }
            if (SelectedVenue == null)
            {
                inCommanKeepingAlert += " " + AppResources.Venue + ", ";
            }
            if (SelectedGameType == null)
            {
                inCommanKeepingAlert += " " + AppResources.GameType + ", ";
            }
            else if (SelectedGameType?.ID == -1)
            {
                inCommanKeepingAlert += " " + AppResources.GameType + ", ";
            }

            if (!string.IsNullOrEmpty(inCommanKeepingAlert))
            {
                inCommanKeepingAlert = inCommanKeepingAlert.Substring(0, inCommanKeepingAlert.Length - 2);
                inCommanKeepingAlert += ".";
                SimpleAlert(AppResources.TheFollowingFieldsAreRequired + inCommanKeepingAlert);
                return;
            }

            ShowLoading();
            try
            {
                var comments = string.Empty;

                // Previous_Data is an HTML fragment of the original venue, opponent, start and
                // special notes in edit mode. In add mode only the labels remain, with empty
                // values.
                comments += "<b>Location/Venue:</b> " + (App.EditMode_Schedule ? App.SelectedSchedule.OriginalFacilityName : string.Empty) + "<br>";
                comments += "<b>Opponent:</b> " + (App.EditMode_Schedule ? App.SelectedSchedule.OriginalOppTeamName : string.Empty) + "<br>";
                comments += "<b>Date / Time:</b> " + (App.EditMode_Schedule ? App.SelectedSchedule.OriginalStartDate.ToString("MMM dd yyyy h:mm tt") : string.Empty) + "<br>";
                comments += "<b>Special Notes:</b> " + (App.EditMode_Schedule ? App.SelectedSchedule.OriginalSpecialNotes : string.Empty) + "<br>";
                // In add mode the end is always one hour after the start, and this replaces
                // anything the user entered.
                if (!App.EditMode_Schedule) EndTime = StartTime.Add(new System.TimeSpan(1, 0, 0));

                // GameID follows the same rule as FacilityCheck. The selected venue ID goes into
                // FieldID for "home" and into OppFieldAwayID for "away", and the other field is 0.
                // GameType_ID is 31 for "home" and 32 otherwise. GameTitle is rebuilt from the
                // team and opponent rather than taken from the GameTitle property. For Reschedule,
                // SpecialNotes becomes the RescheduledFrom text with the original month
                // abbreviation and day, for example " <RescheduledFrom> Mar 5".
                PostSchedule postScheduleObject = new()
                {
                    GameID = App.EditMode_Schedule ? CommonHelper.AreStringsEqual(SelectedAction, "Reschedule") ? 0 : App.SelectedSchedule.ID : 0,
                    SpType = SelectedGameType.ID,
                    UserGuid = App.CurrentUser.UserGuid,
                    CreatorID = App.EditMode_Schedule ? _SelectedSchedule.CreatorID : -1,
                    AdminID = App.EditMode_Schedule ? App.SelectedSchedule.AdminID : App.AthleticDirectorID,
                    StartDate = StartDate + StartTime,
                    StartTBD = StartTBD,
                    EndDate = EndDate + EndTime,
                    EndTBD = EndTBD,
                    DateType_ID = 37,
                    SchoolID = SelectedSchool.ID,
                    SportID = SelectedSport_MS.ID,
                    LevelID = SelectedLevel.ID,
                    TeamID = SelectedTeam.ID,
                    FieldID = CommonHelper.AreStringsEqual(SelectedLocation, "home") ? SelectedVenue.ID : 0,
                    OppFieldAwayID = CommonHelper.AreStringsEqual(SelectedLocation, "away") ? SelectedVenue.ID : 0,
                    GameTitle = SelectedTeam.Value + " " + AppResources.vs + " " + OppTeamName,
                    SpecialNotes = CommonHelper.AreStringsEqual(SelectedAction, "Reschedule") ? $" {AppResources.RescheduledFrom} {App.SelectedSchedule.StartDate.ToString("MMM")} {CommonHelper.ConvertToString(App.SelectedSchedule.StartDate.Day)}" : SpecialNotes,
                    GameNotes = GameNotes,
                    OnTV = Televised,
                    OppTeamName = OppTeamName,
                    GameType_ID = CommonHelper.AreStringsEqual(SelectedLocation, "home") ? 31 : 32,
                    Bus_Departure_Time = CreateTimeString(BusDepartureTime),
                    Bus_Arrival_Time = CreateTimeString(BusReturnTime),
                    Student_Dismissal_Time = CreateTimeString(StudentDismissalTime),
                    Previous_Data = comments,
                    Last_Edited_By_ID = App.CurrentUser.UserGuid,
                    OwnScore = OwnScore,
                    OppScore = OppScore,
                    GameSummary = GameSummary
                };

                // The dirty flags are sent only when editing an existing game.
                if (App.EditMode_Schedule)
                {
                    postScheduleObject.GameInfoIsDirty = GameInfoIsDirty();
                    postScheduleObject.GameScoreNSummaryIsDirty = GameScoreNSummaryIsDirty();
                }

                // When App.DefaultDateFormatFlag is set, a month after June gives the current year
                // and any other month gives the year before. For example, in March of year Y the
                // value is Y-1, and in September it is Y. Without the flag it is always the
                // current year.
                var date1 = DateTime.Now;
                int at = date1.Month > 6 ? date1.Year : date1.Year - 1;
                if (!App.DefaultDateFormatFlag)
                    at = DateTime.Now.Year;
                postScheduleObject.Year = at;

                var _updateGameSuccess = await ScheduleApiCallCoach.Get().UpdateSchedule(postScheduleObject);
                if (_updateGameSuccess != null)
                {
                    // Success means the lowercased reply contains "success" anywhere.
                    if (CommonHelper.ConvertStringToLower(CommonHelper.ConvertToString(_updateGameSuccess)).Contains("success"))
                    {
                        // Started without awaiting, so the privacy save runs alongside the success
                        // alert and the navigation.
                        SaveTeamPrivacySettings();

                        await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(AppResources.UpdateSuccess);

                        // Not awaited. Reschedule then sends the new start date for the stored
                        // game while this method goes on to navigate.
                        if (CommonHelper.AreStringsEqual(SelectedAction, "Reschedule")) Reschedule();

                        // Other pages are found by type name on the main page's navigation stack.
                        // A search result page is asked to search again and the main page clears
                        // its cache. Each binding context is cast with as, so a context of another
                        // type throws, and the exception is logged by the catch.
                        if (App.EditMode_Schedule || App.SchedulePreSelectedValues != null)
                        {
                            var navigationStack = Microsoft.Maui.Controls.Application.Current.MainPage.Navigation.NavigationStack;
                            var result = navigationStack.Where(p => CommonHelper.AreStringsEqual(p.GetType().Name, "ScheduleSearchResultPage")).FirstOrDefault();
                            if (result != null)
                            {
                                (result.BindingContext as ScheduleSearchDetailPageModel).SearchScheduleTask();
                            }

                            var result2 = navigationStack.Where(p => CommonHelper.AreStringsEqual(p.GetType().Name, "MainPage")).FirstOrDefault();
                            if (result2 != null)
                            {
                                (result2.BindingContext as MainPageModel).resetCache();
                            }
                        }
                        HideLoading();
                        App.Settings.SetAppRatePopupShow(true);
                        // Pops only after the other pages have been refreshed, whereas the cancel,
                        // delete and postpone paths pop first and then search the stack.
                        await Navigation.PopAsync();
                        return;
                    }
                    // A reply without "success" shows the update error. A null reply only hides
                    // the loading indicator.
                    HideLoading();
                    await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(AppResources.ErrorUpdatingSchedule);
                }
                else
                {
                    HideLoading();
                }
            }
            catch (Exception ex)
            {
                HideLoading();
                App.GlobalLog(ex, NewRelicConstant.SCHEDULE_DETAIL_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.EXECUTE_UPDATE_COMMAND);
            }
        }

        /// <summary>
        /// Leaves the page without saving, but only when the device is online. PopAsync is not
        /// awaited.
        /// </summary>
        public Command CancelCommand
        {
            get => _CancelCommand ?? (_CancelCommand = new Command(async () =>
            {
                if (!await IsInternetAvailableAsync()) return;
                Navigation.PopAsync();
                return;
            }));
        }

        /// <summary>
        /// Reached from the delete button, which CallPageApis shows for rescheduled or canceled
        /// games. It calls DeleteCanceledGameById. Success means the reply is "true", and any other
        /// reply just hides the loading indicator. Only an exception shows the delete error.
        /// </summary>
        public Command DeleteCommand
        {
            get => _deleteCommand ?? (_deleteCommand = new Command(async () =>
            {
                if (!await IsInternetAvailableAsync()) return;
                ShowLoading();

                try
                {
                    var _theDeleteSuccess = await ScheduleApiCallCoach.Get().DeleteCanceledGameById(_SelectedSchedule.ID);
                    if (_theDeleteSuccess != null)
                    {
                        if (CommonHelper.AreStringsEqual(CommonHelper.ConvertToString(_theDeleteSuccess), "true"))
                        {
                            await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(AppResources.DeletingGameSuccess);
                            // Pops before searching the stack, so the page that remains on top is
                            // refreshed after this page has gone.
                            await Navigation.PopAsync();
                            if (App.EditMode_Schedule || App.SchedulePreSelectedValues != null)
                            {
                                var navigationStack2 = Microsoft.Maui.Controls.Application.Current.MainPage.Navigation.NavigationStack;
                                var result = navigationStack2.Where(p => CommonHelper.AreStringsEqual(p.GetType().Name, "ScheduleSearchResultPage")).FirstOrDefault();
                                if (result != null)
                                {
                                    (result.BindingContext as ScheduleSearchDetailPageModel).SearchScheduleTask();
                                }

                                var result2 = navigationStack2.Where(p => CommonHelper.AreStringsEqual(p.GetType().Name, "MainPage")).FirstOrDefault();
                                if (result2 != null)
                                {
                                    (result2.BindingContext as MainPageModel).resetCache();
                                }
                            }
                        }
                    }
                    HideLoading();
                }
                catch (Exception ex)
                {
                    HideLoading();
                    SimpleAlert(AppResources.DeletingScheduleError);
                    App.GlobalLog(ex, NewRelicConstant.SCHEDULE_DETAIL_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.DELETE_SCHEDULE_COMMAND);
                }
            }));
        }

        /// <summary>
        /// Success requires the reply "true". Any other reply, including null, shows the cancel
        /// error. HideLoading runs right after the call and again on failure, which has no further
        /// effect.
        /// </summary>
        async Task CancelSchedule()
        {
            try
            {
                if (!await IsInternetAvailableAsync()) return;
                ShowLoading();

                var _theCancelledGameId = await ScheduleApiCallCoach.Get().CancelScheduleByID(_SelectedSchedule.ID);
                HideLoading();
                if (_theCancelledGameId != null)
                {
                    if (CommonHelper.AreStringsEqual(CommonHelper.ConvertToString(_theCancelledGameId), "true"))
                    {
                        await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(AppResources.CancelScheduleSuccess);
                        await Navigation.PopAsync();
                        if (App.EditMode_Schedule || App.SchedulePreSelectedValues != null)
                        {
                            var navigationStack2 = Microsoft.Maui.Controls.Application.Current.MainPage.Navigation.NavigationStack;
                            var result = navigationStack2.Where(p => CommonHelper.AreStringsEqual(p.GetType().Name, "ScheduleSearchResultPage")).FirstOrDefault();
                            if (result != null)
                            {
                                (result.BindingContext as ScheduleSearchDetailPageModel).SearchScheduleTask();
                            }

                            var result2 = navigationStack2.Where(p => CommonHelper.AreStringsEqual(p.GetType().Name, "MainPage")).FirstOrDefault();
                            if (result2 != null)
                            {
                                (result2.BindingContext as MainPageModel).resetCache();
                            }
                        }
                    }
                    else
                    {
                        HideLoading();
                        SimpleAlert(AppResources.CancelScheduleError);
                    }
                }
                else
                {
                    HideLoading();
                    SimpleAlert(AppResources.CancelScheduleError);
                }
            }
            catch (Exception ex)
            {
                HideLoading();
                SimpleAlert(AppResources.CancelScheduleError);
                App.GlobalLog(ex, NewRelicConstant.SCHEDULE_DETAIL_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.CANCEL_SCHEDULE);
            }
        }

        /// <summary>
        /// Uses DeleteGameById, while DeleteCommand uses DeleteCanceledGameById. A reply other than
        /// "true" shows the delete error, and a null reply shows nothing.
        /// </summary>
        async Task DeleteSchedule()
        {
            try
            {
                if (!await IsInternetAvailableAsync()) return;
                ShowLoading();

                var _theDeleteSuccess = await ScheduleApiCallCoach.Get().DeleteGameById(_SelectedSchedule.ID);
                if (_theDeleteSuccess != null)
                {
                    if (CommonHelper.AreStringsEqual(CommonHelper.ConvertToString(_theDeleteSuccess), "true"))
                    {
                        await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(AppResources.DeletingGameSuccess);
                        await Navigation.PopAsync();
                        if (App.EditMode_Schedule || App.SchedulePreSelectedValues != null)
                        {
                            var navigationStack2 = Microsoft.Maui.Controls.Application.Current.MainPage.Navigation.NavigationStack;
                            var result = navigationStack2.Where(p => CommonHelper.AreStringsEqual(p.GetType().Name, "ScheduleSearchResultPage")).FirstOrDefault();
                            if (result != null)
                            {
                                (result.BindingContext as ScheduleSearchDetailPageModel).SearchScheduleTask();
                            }

                            var result2 = navigationStack2.Where(p => CommonHelper.AreStringsEqual(p.GetType().Name, "MainPage")).FirstOrDefault();
                            if (result2 != null)
                            {
                                (result2.BindingContext as MainPageModel).resetCache();
                            }
                        }
                    }
                    else
                    {
                        SimpleAlert(AppResources.DeletingScheduleError);
                    }
                }
                HideLoading();
            }
            catch (Exception ex)
            {
                HideLoading();
                SimpleAlert(AppResources.DeletingScheduleError);
                App.GlobalLog(ex, NewRelicConstant.SCHEDULE_DETAIL_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.DELETE_SELECTED_ITEMS);
            }
        }

        /// <summary>
        /// Same flow as DeleteSchedule, with the postpone call and messages. A null reply shows no
        /// error.
        /// </summary>
        async Task PostponeSchedule()
        {
            try
            {
                if (!await IsInternetAvailableAsync()) return;
                ShowLoading();
                var _thePostponedGameId = await ScheduleApiCallCoach.Get().PostponeScheduleByID(_SelectedSchedule.ID);
                if (_thePostponedGameId != null)
                {
                    if (CommonHelper.AreStringsEqual(CommonHelper.ConvertToString(_thePostponedGameId), "true"))
                    {
                        await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(AppResources.PostponeGameSuccess);
                        await Navigation.PopAsync();
                        if (App.EditMode_Schedule || App.SchedulePreSelectedValues != null)
                        {
                            var navigationStack2 = Microsoft.Maui.Controls.Application.Current.MainPage.Navigation.NavigationStack;
                            var result = navigationStack2.Where(p => CommonHelper.AreStringsEqual(p.GetType().Name, "ScheduleSearchResultPage")).FirstOrDefault();
                            if (result != null)
                            {
                                (result.BindingContext as ScheduleSearchDetailPageModel).SearchScheduleTask();
                            }

                            var result2 = navigationStack2.Where(p => CommonHelper.AreStringsEqual(p.GetType().Name, "MainPage")).FirstOrDefault();
                            if (result2 != null)
                            {
                                (result2.BindingContext as MainPageModel).resetCache();
                            }
                        }
                    }
                    else
                    {
                        SimpleAlert(AppResources.PostponeScheduleError);
                    }
                }
                HideLoading();
            }
            catch (Exception ex)
            {
                HideLoading();
                SimpleAlert(AppResources.PostponeScheduleError);
                App.GlobalLog(ex, NewRelicConstant.SCHEDULE_DETAIL_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.POSTPONE_SCHEDULE);
            }
        }

        /// <summary>
        /// Unlike PostponeSchedule, a null reply here shows the undo-postpone error.
        /// </summary>
        async Task UnpostponeSchedule()
        {
            try
            {
                if (!await IsInternetAvailableAsync()) return;
                ShowLoading();
                var _theUnpostponedGameId = await ScheduleApiCallCoach.Get().UnpostponeScheduleByID(_SelectedSchedule.ID);
                if (_theUnpostponedGameId != null)
                {
                    if (CommonHelper.AreStringsEqual(CommonHelper.ConvertToString(_theUnpostponedGameId), "true"))
                    {
                        await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(AppResources.UndoPostponeActivitySuccess);
                        await Navigation.PopAsync();
                        if (App.EditMode_Schedule || App.SchedulePreSelectedValues != null)
                        {
                            var navigationStack2 = Microsoft.Maui.Controls.Application.Current.MainPage.Navigation.NavigationStack;
                            var result = navigationStack2.Where(p => CommonHelper.AreStringsEqual(p.GetType().Name, "ScheduleSearchResultPage")).FirstOrDefault();
                            if (result != null)
                            {
                                (result.BindingContext as ScheduleSearchDetailPageModel).SearchScheduleTask();
                            }

                            var result2 = navigationStack2.Where(p => CommonHelper.AreStringsEqual(p.GetType().Name, "MainPage")).FirstOrDefault();
                            if (result2 != null)
                            {
                                (result2.BindingContext as MainPageModel).resetCache();
                            }
                        }
                        HideLoading();
                    }
                    else
                    {
                        HideLoading();
                        SimpleAlert(AppResources.UndoPostponingScheduleError);
                    }
                }
                else
                {
                    HideLoading();
                    SimpleAlert(AppResources.UndoPostponingScheduleError);
                }
            }
            catch (Exception ex)
            {
                HideLoading();
                SimpleAlert(AppResources.UndoPostponingScheduleError);
                App.GlobalLog(ex, NewRelicConstant.SCHEDULE_DETAIL_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.UNPOSTPONE_SCHEDULE);
            }
        }

        /// <summary>
        /// Runs after UpdateSchedule has posted the game with GameID 0. It calls the
        /// UnpostponeScheduleByID overload that takes the stored game's ID and the new StartDate.
        /// Only a reply that is non-null and not "true" shows an alert. An exception shows a
        /// different resource from that case.
        /// </summary>
        async Task Reschedule()
        {
            try
            {
                if (!await IsInternetAvailableAsync()) return;
                ShowLoading();
                var _theRescheduledGameID = await ScheduleApiCallCoach.Get().UnpostponeScheduleByID(_SelectedSchedule.ID, StartDate);
                if (_theRescheduledGameID != null)
                {
                    if (!CommonHelper.AreStringsEqual(CommonHelper.ConvertToString(_theRescheduledGameID), "true"))
                    {
                        await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(AppResources.ReschedulingGameError);
                    }
                }
                HideLoading();
            }
            catch (Exception ex)
            {
                HideLoading();
                SimpleAlert(AppResources.ReschedulingScheduleError);
                App.GlobalLog(ex, NewRelicConstant.SCHEDULE_DETAIL_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.RESCHEDULE);
            }
        }

        #endregion COMMANDS

        #region CustomMethods

        /// <summary>
        /// A plain property: false from the constructor and true in edit mode, with no change
        /// notice.
        /// </summary>
        public bool DeleteBtnVisible { get; set; }

        public ObservableCollection<string> Bus_Hour_ItemSource { get; set; }
        public ObservableCollection<string> Bus_Minute_ItemSource { get; set; }
        public ObservableCollection<string> Bus_AMPM_ItemSource { get; set; }

        public string SelectedBusAT_Hour
        {
            get => _SelectedBusAT_Hour;
            set
            {
                _SelectedBusAT_Hour = value;
                onPropChange();
            }
        }

        public string SelectedBusAT_Minute
        {
            get => _SelectedBusAT_Minute;
            set
            {
                _SelectedBusAT_Minute = value;
                onPropChange();
            }
        }

        public string SelectedBusAT_AMPM
        {
            get => _SelectedBusAT_AMPM;
            set
            {
                _SelectedBusAT_AMPM = value;
                onPropChange();
            }
        }

        public string SelectedBusDT_Hour
        {
            get => _SelectedBusDT_Hour;
            set
            {
                _SelectedBusDT_Hour = value;
                onPropChange();
            }
        }

        public string SelectedBusDT_Minute
        {
            get => _SelectedBusDT_Minute;
            set
            {
                _SelectedBusDT_Minute = value;
                onPropChange();
            }
        }

        public string SelectedBusDT_AMPM
        {
            get => _SelectedBusDT_AMPM;
            set
            {
                _SelectedBusDT_AMPM = value;
                onPropChange();
            }
        }

        public string SelectedStudentDT_Hour
        {
            get => _SelectedStudentDT_Hour;
            set
            {
                _SelectedStudentDT_Hour = value;
                onPropChange();
            }
        }

        public string SelectedStudentDT_Minute
        {
            get => _SelectedStudentDT_Minute;
            set
            {
                _SelectedStudentDT_Minute = value;
                onPropChange();
            }
        }

        public string SelectedStudentDT_AMPM
        {
            get => _SelectedStudentDT_AMPM;
            set
            {
                _SelectedStudentDT_AMPM = value;
                onPropChange();
            }
        }

        /// <summary>
        /// Set in CallPageApis from the stored attachment ID and cleared after a successful delete.
        /// </summary>
        public bool HasGameAttachment
        {
            get => _hasGameAttachment;
            set
            {
                _hasGameAttachment = value;
                onPropChange();
            }
        }

        /// <summary>
        /// Downloads the game's PDF once to "GameAttachment.pdf" in the temp folder and then opens
        /// the viewer page. A null attachment ID returns silently. A failed download shows an alert
        /// and leaves pdfDownloaded false, so the next tap tries again. The app-wide path and
        /// clean-up flag are set before the page is created, so the viewer can read them.
        /// </summary>
        public Command OpenGameAttachmentCommand
        {
            get => _openGameAttachmentCommand ?? (_openGameAttachmentCommand = new Command(async () =>
            {
                try
                {
                    if (!await IsInternetAvailableAsync()) return;

                    if (_SelectedSchedule.GameAttachmentId == null) return;

                    var downloadedPDF = "GameAttachment";
                    string FileLocalLocation = App.Utility.GetFilePathFromFolderPathAndFileName(storePath, downloadedPDF + ".pdf");
                    if (!pdfDownloaded)
                    {
                        ShowLoading();
                        var didPdfFileDownload = await ScheduleApiCallCoach.Get().GetGameAttachment(_SelectedSchedule, FileLocalLocation);
                        HideLoading();

                        if (didPdfFileDownload)
                        {
                            pdfDownloaded = true;
                        }
                        else
                        {
                            SimpleAlert(AppResources.ErrorWhileDownloadingPdf);
                            return;
                        }
                    }
                    App.SelectedPDFURI = FileLocalLocation;
                    App.ReadyToCleanPdfTempFolder = false;
                    var detailPage = App.ViewFactory.CreatePage(AppMode.Coach, ".Coach.PDFViewerPageModel", ".Coach.PDFViewerPage", false, null, null, null, false, false);

                    Push(detailPage);
                }
                catch (Exception ex)
                {
                    App.GlobalLog(ex, NewRelicConstant.SCHEDULE_DETAIL_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.OPEN_GAME_ATTACHMENT_COMMAND);
                }
            }));
        }

        /// <summary>
        /// Asks for confirmation before calling the server. Success here means the reply equals
        /// "success", not "true". On success the page hides the attachment and clears it on the
        /// matching items of other open pages. The online check sits outside the try, so its
        /// exceptions are not logged here.
        /// </summary>
        public Command DeleteGameAttachmentCommand
        {
            get => _deleteGameAttachmentCommand ?? (_deleteGameAttachmentCommand = new Command(async () =>
            {
                if (!await IsInternetAvailableAsync()) return;
                try
                {
                    if (!await Acr.UserDialogs.UserDialogs.Instance.ConfirmAsync(AppResources.PleaseConfirmYouWouldLikeToDeleteThisAttachment, AppResources.Alert, AppResources.Confirm, AppResources.Cancel))
                        return;

                    ShowLoading();
                    var _theRespond = await ScheduleApiCallCoach.Get().DeleteGameAttachment(_SelectedSchedule);
                    HideLoading();
                    if (_theRespond != null && CommonHelper.AreStringsEqual(CommonHelper.ConvertToString(_theRespond), "success"))
                    {
                        HasGameAttachment = false;
                        RefreshTargetGame();
                        SimpleAlert(AppResources.PDFDeleted);
                    }
                    else
                    {
                        SimpleAlert(AppResources.ErrorWhiledeletingPdfFile);
                    }
                }
                catch (Exception ex)
                {
                    App.GlobalLog(ex, NewRelicConstant.SCHEDULE_DETAIL_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.DELETE_GAME_ATTACHMENT_COMMAND);
                }
            }));
        }

        /// <summary>
        /// Clears GameAttachmentId on the matching game in the main page's event list and in the
        /// search results, so those lists stop showing the attachment. Only the first item with the
        /// same ID on each page is changed. Exceptions, such as a binding context of another type,
        /// are logged.
        /// </summary>
        void RefreshTargetGame()
        {
            try
            {
                var navigationStack = Microsoft.Maui.Controls.Application.Current.MainPage.Navigation.NavigationStack;
                var result = navigationStack.Where(p => CommonHelper.AreStringsEqual(p.GetType().Name, "MainPage")).FirstOrDefault();
                if (result != null)
                {
                    var eventToRefresh = (result.BindingContext as MainPageModel).EventListItemSource.Where(g => g.ID == _SelectedSchedule.ID).FirstOrDefault();
                    if (eventToRefresh != null)
                    {
                        eventToRefresh.GameAttachmentId = null;
                    }
                }
                var result2 = navigationStack.Where(p => CommonHelper.AreStringsEqual(p.GetType().Name, "ScheduleSearchResultPage")).FirstOrDefault();
                if (result2 != null)
                {
                    var eventToRefresh = (result2.BindingContext as ScheduleSearchDetailPageModel).ScheduleList.Where(g => g.ID == _SelectedSchedule.ID).FirstOrDefault();
                    if (eventToRefresh != null)
                    {
                        eventToRefresh.GameAttachmentId = null;
                    }
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.SCHEDULE_DETAIL_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.REFRESH_TARGET_GAME);
            }
        }
        #endregion CustomMethods

        #region VMCustomMethods
        public bool SchoolEnabled
        {
            get => _SchoolEnabled;
            set
            {
                _SchoolEnabled = value;
                onPropChange();
            }
        }
        public bool SportEnabled
        {
            get => _SportEnabled;
            set
            {
                _SportEnabled = value;
                onPropChange();
            }
        }
        public bool LevelEnabled
        {
            get => _LevelEnabled;
            set
            {
                _LevelEnabled = value;
                onPropChange();
            }
        }
        public bool TeamEnabled
        {
            get => _TeamEnabled;
            set
            {
                _TeamEnabled = value;
                onPropChange();
            }
        }

        public Color SchoolPickerColor
        {
            get => _SchoolPickerColor;
            set
            {
                _SchoolPickerColor = value;
                onPropChange();
            }
        }

        public Color SportPickerColor
        {
            get => _SportPickerColor;
            set
            {
                _SportPickerColor = value;
                onPropChange();
            }
        }

        public Color LevelPickerColor
        {
            get => _LevelPickerColor;
            set
            {
                _LevelPickerColor = value;
                onPropChange();
            }
        }

        public Color TeamPickerColor
        {
            get => _TeamPickerColor;
            set
            {
                _TeamPickerColor = value;
                onPropChange();
            }
        }

        /// <summary>
        /// Turned on by the Edit Game and Reschedule actions and by GetSchedulePickerOptions when
        /// EditEnable is true. The sport and level setters turn it off while no usable sport is
        /// chosen.
        /// </summary>
        public bool VenueLocationEnabled
        {
            get => _VenueLocationEnabled;
            set
            {
                _VenueLocationEnabled = value;
                onPropChange();
            }
        }

        public Color VenueLocationBGColor
        {
            get => _VenueLocationBGColor;
            set
            {
                _VenueLocationBGColor = value;
                onPropChange();
            }
        }

        /// <summary>
        /// Assigning the same item returns at once. Otherwise the three child lists are always
        /// replaced by empty collections first. The -1 placeholder disables and clears the lower
        /// pickers. Any other school must be a key that getMySchools added, or the indexer throws
        /// KeyNotFoundException out of the setter. An empty cache starts getSportsOfSelectedSchool
        /// without awaiting it, and a filled cache is reused at once.
        /// </summary>
        public IDValuePair SelectedSchool
        {
            get => _SelectedSchool;
            set
            {
                if (_SelectedSchool == value) return;
                _SelectedSchool = value;
                onPropChange(nameof(SelectedSchool));
                if (value != null) OwnSchoolname = value.Value + ":";

                SportList_MS = new ObservableCollection<IDValuePair>();
                LevelList_MS = new ObservableCollection<IDValuePair>();
                TeamList_MS = new ObservableCollection<IDValuePair>();
                if (value != null)
                {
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
                    }
                    else
                    {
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
                            ShowToastMessage("School value: " + value.Value);
                            getSportsOfSelectedSchool();
                        }
                        else
                        {
                            ShowToastMessage("School value: " + value.Value);

                            SportList_MS = SportsOfSchool[value];
                            // A list of exactly two entries, the placeholder and one sport,
                            // selects the real sport. Any other count selects the first entry, the
                            // placeholder. For example, [placeholder, Soccer] picks Soccer and
                            // [placeholder, A, B] picks the placeholder.
                            SelectedSport_MS = SportList_MS.Count == 2 ? SportList_MS.Last() : SportList_MS.First();

                            SportEnabled = true;
                            SportPickerColor = AppColors.PICKER_ENABLE_COLOR;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Assigning the same item returns at once. The level list is kept while the action is
        /// "Reschedule", and the team list is always cleared. A value whose text equals
        /// Constants.PICK_A_SPORT locks levels, teams, location and venue and empties their lists.
        /// Any other value must be a key that getSportsOfSelectedSchool added to LevelsOfSport.
        /// </summary>
        public IDValuePair SelectedSport_MS
        {
            get => _SelectedSport_MS;
            set
            {
                if (_SelectedSport_MS == value) return;
                _SelectedSport_MS = value;
                onPropChange("SelectedSport_MS");
                if (!CommonHelper.AreStringsEqual(SelectedAction, "Reschedule"))
                    LevelList_MS = new ObservableCollection<IDValuePair>();
                TeamList_MS = new ObservableCollection<IDValuePair>();

                if (value == null) return;
                if (CommonHelper.AreStringsEqual(value.Value, Constants.PICK_A_SPORT))
                {
                    LevelEnabled = false;
                    LevelPickerColor = AppColors.DISABLE_GRAY_COLOR;
                    TeamEnabled = false;
                    TeamPickerColor = AppColors.DISABLE_GRAY_COLOR;

                    VenueLocationEnabled = false;
                    VenueLocationBGColor = AppColors.DISABLE_GRAY_COLOR;
                    SelectedLocation = null;
                    SelectedVenue = null;
                    VenueItemSource = new ObservableCollection<Venue>();
                    LocationItemSource = new ObservableCollection<string>();
                    return;
                }

                if (EditEnable && App.EditMode_Schedule)
                {
                    LevelEnabled = true;
                    LevelPickerColor = AppColors.PICKER_ENABLE_COLOR;
                }

                // An empty cache also clears location and venue and then fetches the levels, which
                // reloads the venue options too. A cached list skips GetSchedulePickerOptions, so
                // the current location and venue lists stay as they are.
                if (LevelsOfSport[value].Count == 0)
                {
                    LevelEnabled = false;
                    LevelPickerColor = AppColors.DISABLE_GRAY_COLOR;
                    TeamEnabled = false;
                    TeamPickerColor = AppColors.DISABLE_GRAY_COLOR;

                    VenueLocationEnabled = false;
                    VenueLocationBGColor = AppColors.DISABLE_GRAY_COLOR;
                    SelectedLocation = null;
                    SelectedVenue = null;
                    VenueItemSource = new ObservableCollection<Venue>();
                    LocationItemSource = new ObservableCollection<string>();

                    ShowToastMessage("Sport value: " + value.Value);

                    getLevelsOfSelectedSchoolAndSport();
                }
                else
                {
                    LevelList_MS = LevelsOfSport[value];
                    SelectedLevel = LevelList_MS.Count == 2 ? LevelList_MS.Last() : LevelList_MS.First();

                    LevelEnabled = true;
                    LevelPickerColor = AppColors.PICKER_ENABLE_COLOR;

                    ShowToastMessage("Sport value: " + value.Value);
                }
            }
        }

        public ObservableCollection<IDValuePair> SchoolList_MS
        {
            get => _SchoolList__MS;
            set
            {
                _SchoolList__MS = value;
                onPropChange("SchoolList_MS");
            }
        }


        public ObservableCollection<IDValuePair> SportList_MS
        {
            get => _SportList_MS;
            set
            {
                _SportList_MS = value;
                onPropChange("SportList_MS");
            }
        }

        /// <summary>
        /// There is no equality check, so each assignment of a real team starts
        /// GetTeamPrivacySettings without awaiting it and reloads the privacy flags.
        /// </summary>
        public IDValuePair SelectedTeam
        {
            get => _SelectedTeam;
            set
            {
                _SelectedTeam = value;
                if (value != null && value.ID != -1)
                {
                    GetTeamPrivacySettings();
                    ShowToastMessage("Team value: " + value.Value);
                }
                onPropChange("SelectedTeam");
            }
        }

        public ObservableCollection<IDValuePair> TeamList_MS
        {
            get => _TeamList_MS;
            set
            {
                _TeamList_MS = value;
                onPropChange("TeamList_MS");
            }
        }

        /// <summary>
        /// Works like SelectedSport_MS one level down. The team list is kept for "Reschedule", and
        /// text equal to Constants.PICK_A_LEVEL_STARTCASE locks the team picker. Any other value
        /// must be a TeamsOfLevel key added by getLevelsOfSelectedSchoolAndSport. An empty cache
        /// fetches the teams, and a cached list reuses them with the same two-entry rule.
        /// </summary>
        public IDValuePair SelectedLevel
        {
            get => _SelectedLevel;
            set
            {
                if (_SelectedLevel == value) return;
                _SelectedLevel = value;
                onPropChange("SelectedLevel");
                if (!CommonHelper.AreStringsEqual(SelectedAction, "Reschedule"))
                    TeamList_MS = new ObservableCollection<IDValuePair>();
                if (value == null) return;

                if (CommonHelper.AreStringsEqual(value.Value, Constants.PICK_A_LEVEL_STARTCASE))
                {
                    TeamEnabled = false;
                    TeamPickerColor = AppColors.DISABLE_GRAY_COLOR;
                    SelectedTeam = null;
                    return;
                }

                if (EditEnable && App.EditMode_Schedule)
                {
                    TeamEnabled = true;
                    TeamPickerColor = AppColors.PICKER_ENABLE_COLOR;
                }

                if (TeamsOfLevel[value].Count == 0)
                {
                    TeamEnabled = false;
                    TeamPickerColor = AppColors.DISABLE_GRAY_COLOR;
                    SelectedTeam = null;
                    ShowToastMessage("Level value: " + value.Value);
                    getTeamsOfSelectedSchoolAndSportAndLevel();
                }
                else
                {
                    ShowToastMessage("Level value: " + value.Value);
                    TeamList_MS = TeamsOfLevel[value];
                    SelectedTeam = TeamList_MS.Count == 2 ? TeamList_MS.Last() : TeamList_MS.First();
                }
            }
        }

        public ObservableCollection<IDValuePair> LevelList_MS
        {
            get => _LevelList_MS;
            set
            {
                _LevelList_MS = value;
                onPropChange("LevelList_MS");
            }
        }

        /// <summary>
        /// Loads the schools, with no placeholder, and gives each one an empty sport cache.
        /// Dictionary.Add throws ArgumentException for a key already present, the catch logs it,
        /// and the remaining schools are then not listed. Without preselected values the stored
        /// SchoolID is matched in edit mode, and the first school is chosen otherwise. An empty
        /// list makes First throw, and that is logged. With preselected values their SchoolID is
        /// matched, and no match leaves the picker unset.
        /// </summary>
        async Task getMySchools()
        {

            if (!await IsInternetAvailableAsync()) return;
            ShowActivity = true;
            try
            {
                var schools = await UserApiCallCoach.Get().GetSChools();
                if (schools != null)
                {
                    var _SchoolList = new ObservableCollection<IDValuePair>();

                    foreach (IDValuePair school in schools)
                    {
                        _SchoolList.Add(school);
                        SportsOfSchool.Add(school, new ObservableCollection<IDValuePair>());
                    }

                    SchoolList_MS = _SchoolList;
                    if (App.SchedulePreSelectedValues == null)
                    {
                        if (_SelectedSchedule != null)
                        {
                            foreach (var item in SchoolList_MS)
                            {
                                if (item.ID == _SelectedSchedule.SchoolID)
                                {
                                    SelectedSchool = item;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            SelectedSchool = SchoolList_MS.First();
                        }
                    }
                    else
                    {
                        foreach (var item in SchoolList_MS)
                        {
                            if (item.ID == App.SchedulePreSelectedValues.SchoolID)
                            {
                                SelectedSchool = item;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ShowActivity = false;
                App.GlobalLog(ex, NewRelicConstant.SCHEDULE_DETAIL_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_MY_SCHOOLS);
            }
            ShowActivity = false;
        }

        async Task getSportsOfSelectedSchool()
        {

            // Captures the school before awaiting. When the reply arrives after the user has
            // picked another school, it is dropped.
            var school = SelectedSchool;
            if (!await IsInternetAvailableAsync()) return;
            ShowActivity = true;
            try
            {
                var sports = await UserApiCallCoach.Get().GetSports(school.ID);
                if (sports != null && SelectedSchool == school)
                {
                    var _SportList = new ObservableCollection<IDValuePair>();
                    var _DefaultSport = new IDValuePair { ID = -1, Value = AppResources.PickASport };
                    _SportList.Add(_DefaultSport);

                    // App.CoachAppDistrictMode decides the filter. Both lists every sport. Regular
                    // lists active sports. Travel lists active sports when App.CoachAppMode is
                    // Regular and inactive ones otherwise. Any other mode lists only the
                    // placeholder. Each listed sport gets an empty level cache.
                    switch (App.CoachAppDistrictMode)
                    {
                        case ModeType.Both:
                            foreach (IDValuePair sport in sports)
                            {
                                _SportList.Add(sport);
                                LevelsOfSport.Add(sport, new ObservableCollection<IDValuePair>());
                            }
                            break;
                        case ModeType.Regular:
                            foreach (IDValuePair sport in sports)
                            {
                                if (sport.Active)
                                {
                                    _SportList.Add(sport);
                                    LevelsOfSport.Add(sport, new ObservableCollection<IDValuePair>());
                                }
                            }
                            break;
                        case ModeType.Travel:
                            if (App.CoachAppMode == ModeType.Regular)
                            {
                                foreach (IDValuePair sport in sports)
                                {
                                    if (sport.Active)
                                    {
                                        _SportList.Add(sport);
                                        LevelsOfSport.Add(sport, new ObservableCollection<IDValuePair>());
                                    }
                                }
                            }
                            else
                            {
                                foreach (IDValuePair sport in sports)
                                {
                                    if (!sport.Active)
                                    {
                                        _SportList.Add(sport);
                                        LevelsOfSport.Add(sport, new ObservableCollection<IDValuePair>());
                                    }
                                }
                            }
                            break;
                    }

                    SportList_MS = _SportList;
                    SportsOfSchool[school] = SportList_MS;
                    if (App.SchedulePreSelectedValues == null)
                    {
                        if (_SelectedSchedule != null)
                        {
                            // The stored sport is matched only while EditEnable is false. With
                            // editing on, the loop never selects anything, and the fallback below
                            // unlocks the picker and uses the two-entry rule.
                            foreach (var item in SportList_MS)
                            {
                                if (item.ID == _SelectedSchedule.SportID && !EditEnable)
                                {
                                    SelectedSport_MS = item;
                                    break;
                                }
                            }
                            if (SelectedSport_MS == null)
                            {
                                SportEnabled = true;
                                SportPickerColor = AppColors.PICKER_ENABLE_COLOR;
                                SelectedSport_MS = SportList_MS.Count == 2 ? SportList_MS.Last() : _DefaultSport;
                            }
                        }
                        else
                        {
                            SportEnabled = true;
                            SportPickerColor = AppColors.PICKER_ENABLE_COLOR;
                            SelectedSport_MS = SportList_MS.Count == 2 ? SportList_MS.Last() : _DefaultSport;
                        }
                    }
                    else
                    {
                        SportEnabled = true;
                        SportPickerColor = AppColors.PICKER_ENABLE_COLOR;

                        // Preselected values are used until PickerPreselectedValsDisabled is set.
                        // A preselected SportID of -1 uses the two-entry rule and sets that flag,
                        // so later fetches ignore the preselected values.
                        if (PickerPreselectedValsDisabled)
                        {
                            SelectedSport_MS = SportList_MS.Count == 2 ? SportList_MS.Last() : _DefaultSport;
                        }
                        else
                        {
                            if (App.SchedulePreSelectedValues.SportID == -1)
                            {
                                SelectedSport_MS = SportList_MS.Count == 2 ? SportList_MS.Last() : _DefaultSport;
                                PickerPreselectedValsDisabled = true;
                            }
                            else
                            {
                                foreach (var item in SportList_MS)
                                {
                                    if (item.ID == App.SchedulePreSelectedValues.SportID)
                                    {
                                        SelectedSport_MS = item;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ShowActivity = false;
                App.GlobalLog(ex, NewRelicConstant.SCHEDULE_DETAIL_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_SPORTS_OF_SELECTED_SCHOOL);
            }
            ShowActivity = false;
        }

        async Task getLevelsOfSelectedSchoolAndSport()
        {

            // Captures the sport before awaiting and drops the reply if the sport changed
            // meanwhile. The venue options are loaded first, then the levels with a "pick a level"
            // placeholder of ID -1, and each level gets an empty team cache.
            var sport = SelectedSport_MS;
            if (!await IsInternetAvailableAsync()) return;
            ShowActivity = true;
            try
            {
                var levels = await UserApiCallCoach.Get().GetLevels(SelectedSchool.ID, sport.ID);
                if (levels != null && SelectedSport_MS == sport)
                {
                    await GetSchedulePickerOptions();
                    var _LevelList = new ObservableCollection<IDValuePair>();

                    if (levels.Count >= 0)
                    {
                        IDValuePair _DefaultLevel = new() { ID = -1, Value = AppResources.PickALevel };
                        _LevelList.Add(_DefaultLevel);
                        foreach (IDValuePair level in levels)
                        {
                            _LevelList.Add(level);
                            TeamsOfLevel.Add(level, new ObservableCollection<IDValuePair>());
                        }
                        LevelList_MS = _LevelList;
                        LevelsOfSport[sport] = LevelList_MS;

                        if (App.SchedulePreSelectedValues == null)
                        {
                            if (_SelectedSchedule != null)
                            {
                                // As with sports, the stored level is matched only while
                                // EditEnable is false. Otherwise the fallback enables the picker
                                // and applies the two-entry rule.
                                foreach (var item in LevelList_MS)
                                {
                                    if (item.ID == _SelectedSchedule.LevelID && !EditEnable)
                                    {
                                        SelectedLevel = item;
                                        break;
                                    }
                                }
                                if (SelectedLevel == null)
                                {
                                    SelectedLevel = LevelList_MS.Count == 2 ? LevelList_MS.Last() : _DefaultLevel;
                                    LevelEnabled = true;
                                    LevelPickerColor = AppColors.PICKER_ENABLE_COLOR;
                                }
                            }
                            else
                            {
                                SelectedLevel = LevelList_MS.Count == 2 ? LevelList_MS.Last() : _DefaultLevel;
                                LevelEnabled = true;
                                LevelPickerColor = AppColors.PICKER_ENABLE_COLOR;
                            }
                        }
                        else
                        {
                            LevelEnabled = true;
                            LevelPickerColor = AppColors.PICKER_ENABLE_COLOR;

                            if (PickerPreselectedValsDisabled)
                            {
                                SelectedLevel = LevelList_MS.Count == 2 ? LevelList_MS.Last() : _DefaultLevel;
                            }
                            else
                            {
                                // A preselected LevelID of -1 switches preselection off. A matched
                                // level does not switch it off, so the team fetch still uses the
                                // preselected TeamID.
                                if (App.SchedulePreSelectedValues.LevelID == -1)
                                {
                                    SelectedLevel = LevelList_MS.Count == 2 ? LevelList_MS.Last() : _DefaultLevel;
                                    PickerPreselectedValsDisabled = true;
                                }
                                else
                                {
                                    foreach (var item in LevelList_MS)
                                    {
                                        if (item.ID == App.SchedulePreSelectedValues.LevelID)
                                        {

                                            SelectedLevel = item;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ShowActivity = false;
                App.GlobalLog(ex, NewRelicConstant.SCHEDULE_DETAIL_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_LEVELS_OF_SELECTED_SCHOOL_AND_SPORT);
            }
            ShowActivity = false;
        }

        async Task getTeamsOfSelectedSchoolAndSportAndLevel()
        {

            // Captures the level before awaiting and drops the reply if the level changed
            // meanwhile. Teams are the last level, so they get no cache of their own.
            var level = SelectedLevel;
            if (!await IsInternetAvailableAsync()) return;
            ShowActivity = true;
            try
            {
                var teams = await UserApiCallCoach.Get().GetTeams(SelectedSchool.ID, SelectedSport_MS.ID, level.ID);
                if (teams != null && SelectedLevel == level)
                {
                    var _TeamList = new ObservableCollection<IDValuePair>();

                    if (teams.Count >= 0)
                    {
                        IDValuePair _DefaultTeam = new() { ID = -1, Value = AppResources.PickATeam };
                        _TeamList.Add(_DefaultTeam);
                        foreach (IDValuePair team in teams)
                        {
                            _TeamList.Add(team);
                        }
                        TeamList_MS = _TeamList;
                        TeamsOfLevel[level] = TeamList_MS;

                        if (App.SchedulePreSelectedValues == null)
                        {
                            if (_SelectedSchedule != null)
                            {
                                foreach (var item in TeamList_MS)
                                {
                                    if (item.ID == _SelectedSchedule.TeamID && !EditEnable)
                                    {
                                        SelectedTeam = item;
                                        break;
                                    }
                                }
                                if (SelectedTeam == null)
                                {
                                    TeamEnabled = true;
                                    TeamPickerColor = AppColors.PICKER_ENABLE_COLOR;
                                    SelectedTeam = TeamList_MS.Count == 2 ? TeamList_MS.Last() : _DefaultTeam;
                                }
                            }
                            else
                            {
                                TeamEnabled = true;
                                TeamPickerColor = AppColors.PICKER_ENABLE_COLOR;
                                SelectedTeam = TeamList_MS.Count == 2 ? TeamList_MS.Last() : _DefaultTeam;
                            }
                        }
                        else
                        {
                            TeamEnabled = true;
                            TeamPickerColor = AppColors.PICKER_ENABLE_COLOR;
                            if (PickerPreselectedValsDisabled)
                            {
                                SelectedTeam = TeamList_MS.Count == 2 ? TeamList_MS.Last() : _DefaultTeam;
                            }
                            else
                            {
                                if (App.SchedulePreSelectedValues.TeamID == -1)
                                {
                                    SelectedTeam = TeamList_MS.Count == 2 ? TeamList_MS.Last() : _DefaultTeam;
                                    PickerPreselectedValsDisabled = true;
                                }
                                else
                                {
                                    // A matched preselected team sets
                                    // PickerPreselectedValsDisabled, so the preselected values
                                    // apply only to the first chain of loads and later picker
                                    // changes use the two-entry rule.
                                    foreach (var item in TeamList_MS)
                                    {
                                        if (item.ID == App.SchedulePreSelectedValues.TeamID)
                                        {
                                            SelectedTeam = item;
                                            PickerPreselectedValsDisabled = true;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ShowActivity = false;
                App.GlobalLog(ex, NewRelicConstant.SCHEDULE_DETAIL_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_TEAMS_OF_SELECTED_SCHOOL_AND_SPORT_AND_LEVEL);
            }
            ShowActivity = false;
        }
        #endregion VMCustomMethods


        /// <summary>
        /// Awaits only the school fetch. The sport, level and team fetches started by the setters
        /// are still running when the pickers are locked. In edit mode with EditEnable true,
        /// getSportsOfSelectedSchool finds no match and sets SportEnabled back to true when it
        /// completes after this lock.
        /// </summary>
        async void LoadSchoolsWithPickersLocked()
        {
            await getMySchools();
            SchoolEnabled = false;
            SchoolPickerColor = AppColors.DISABLE_GRAY_COLOR;
            SportEnabled = false;
            SportPickerColor = AppColors.DISABLE_GRAY_COLOR;
            LevelEnabled = false;
            LevelPickerColor = AppColors.DISABLE_GRAY_COLOR;
            TeamEnabled = false;
            TeamPickerColor = AppColors.DISABLE_GRAY_COLOR;
            ActionColor = AppColors.EDIT_GAME_COLOR;

            // The gray SDP_BGColor on the next line sets StartDatePickerEnabled to false again
            // through its setter, whatever EditEnable is.
            StartDatePickerEnabled = EditEnable;
            SDP_BGColor = AppColors.DISABLE_GRAY_COLOR;
        }

        /// <summary>
        /// An empty or null stored time gives null and shows the ShowTime control. Any other text
        /// is parsed by ConvertTime and shows the ShowTimeios control instead. For example, "07:15
        /// PM" gives 19:15.
        /// </summary>
        public TimeSpan? SetTimeValues(string inputTime)
        {
            TimeSpan? retVal = null;
            if (string.IsNullOrEmpty(inputTime))
            {
                ShowTime = true;
                ShowTimeios = false;
            }
            else
            {
                ShowTime = false;
                ShowTimeios = true;
                retVal = ConvertTime(inputTime);
            }
            return retVal;
        }
    }
}
