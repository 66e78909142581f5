/*
 * Backs a coach's page for creating a schedule event or changing an existing one;
 * App.EditMode_Schedule picks the mode and App.SelectedSchedule supplies the stored event. Picking
 * a school, activity, level and program cascades through property setters: each fetches the next
 * list from the server, caches it in a per-parent dictionary and auto-selects a value. Venue and
 * privacy lookups hang off the activity and program choices. Saving is routed by the chosen
 * action: cancel, delete, postpone and undo postpone call their endpoints directly, and everything
 * else runs a required-field and facility check before posting the event and its pending itinerary
 * changes. A successful server action pops the page and tells any schedule search results page and
 * the main page on the navigation stack to reload.
 */
using LorvaRel.Objects;
using RalriVio.CoachApiCall;
using RalriVio.Enums;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using RalriVio.Models;
using RalriVio.PageModels.Shared;
using RalriVio.Pages.Coach;
using Acr.UserDialogs;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Text;

namespace RalriVio.PageModels.Coach
{
    /// <summary>
    /// Page model bound to the edit event page. Each bindable property stores its value and then
    /// raises onPropChange with its own name. Every picker's enabled state comes as a pair: an
    /// Enabled flag and a colour property, which the code sets together.
    /// </summary>
    public class EditEventPageModel : BasePageModel
    {
        #region Decalaration and Initialization
        private bool _showSaveBtn;
        private bool _showDeleteBtn;

        private bool _editEnable;
        private string _selectedAction;
        private bool _showActionList;
        private string _actionColor;

        private double _travelArrowRotation;
        private double _resultsArrowRotation;
        private double _itineraryArrowRotation;
        private double _privacyArrowRotation;
        /// <summary>
        /// Rotation_0_Degree is never assigned, so it holds the default 0. With Rotation_90_Degree
        /// it gives the two angles that each section arrow flips between. The toggle compares the
        /// current angle against 0 to decide which one to set next.
        /// </summary>
        private double Rotation_0_Degree;
        private double Rotation_90_Degree = 90;

        private Command _sectionShowHideCommand;

        private bool _showPrivacy;

        private double _privacyHeight;
        private bool _schedulePublic;
        private bool _gameResultsPublic;
        private bool _summaryPublic;
        private bool _travelDetailsPublic;
        private bool _practicePublic;
        private bool _showTravel;
        private TimeSpan _studentDismissalTime;
        private TimeSpan _busDepartureTime;

        private TimeSpan _busReturnTime;
        private string _SpecialNotes;
        private bool _showResults;
        private string _GameSummary;

        private Color _SDP_BGColor = AppColors.PICKER_ENABLE_COLOR;
        private Color _editEnableColor = AppColors.PICKER_ENABLE_COLOR;
        private bool _StartTBD;
        private bool _StartDatePickerEnabled;
        private Command _saveCommand;
        /// <summary>
        /// Set once in the constructor from App.SelectedSchedule. The dirty check, the cancel,
        /// delete, postpone and reschedule calls, the itinerary fetch and the attachment commands
        /// all read IDs and original values from it rather than from the pickers.
        /// </summary>
        public ScheduleMobile _SelectedSchedule { get; set; }
        private Command _CancelCommand;
        private Command _DeleteScheduleCommand;
        private bool _showItinerary;
        private Command _addItinerary;
        /// <summary>
        /// GameXrefs is what the itinerary list shows. NewGameXrefs and RemoveGameXrefs hold
        /// pending inserts and deletions, which are sent to the server only after the event itself
        /// saves in ExecuteUpdateCommand.
        /// </summary>
        private ObservableCollection<GameXrefMobile> _gameXrefs;
        private ObservableCollection<GameXrefMobile> _newGameXrefs;
        private ObservableCollection<GameXrefMobile> _removeGameXrefs;
        private double _listHeight;
        private Command _deletleXref;
        private Command _addressTapped;
        private string _subTitle;
        private string _eventTitle;
        private string _details;
        private DateTime _StartDate;
        private DateTime _EndDate;
        private TimeSpan _StartTime;
        private TimeSpan _EndTime;
        private ObservableCollection<string> _LocationItemSource;
        private string _SelectedLocation;
        private ObservableCollection<Venue> _AwayVenues;
        private ObservableCollection<Venue> _HomeVenues;
        private ObservableCollection<Venue> _VenueItemSource;
        private Venue _SelectedVenue;
        private string _SelectedVenueAddress;
        /// <summary>
        /// Caches for the picker cascade, keyed by the parent pair objects themselves. A key is
        /// added with an empty collection when its parent list is built, and the value is replaced
        /// by the child list once that list is fetched. An empty value tells a setter to call the
        /// server; a filled one is reused without a request.
        /// </summary>
        private Dictionary<IDValuePair, ObservableCollection<IDValuePair>> ActivityOfSchool;
        private Dictionary<IDValuePair, ObservableCollection<IDValuePair>> LevelsOfActivity;
        private Dictionary<IDValuePair, ObservableCollection<IDValuePair>> ProgramsOfLevel;
        private bool _SchoolEnabled;
        private bool _ActivityEnabled;
        private bool _LevelEnabled;
        private bool _ProgramEnabled;
        private Color _SchoolPickerColor;
        private Color _ActivityPickerColor;
        private Color _LevelPickerColor;
        private Color _ProgramPickerColor;
        private bool _VenueLocationEnabled;
        private Color _VenueLocationBGColor = AppColors.DISABLE_GRAY_COLOR;
        private IDValuePair _SelectedSchool;
        private ObservableCollection<IDValuePair> _SchoolList__MS;
        private IDValuePair _SelectedActivity_MS;
        private ObservableCollection<IDValuePair> _ActivityList_MS;
        private IDValuePair _SelectedProgram;
        private ObservableCollection<IDValuePair> _ProgramsList_MS;
        private IDValuePair _SelectedLevel;
        private ObservableCollection<IDValuePair> _LevelList_MS;
        /// <summary>
        /// Once true, the fetch methods stop matching App.SchedulePreSelectedValues and fall back
        /// to the default choice. It is set when a preselected ID is -1 or after the preselected
        /// team is applied, so preselection drives the cascade only once.
        /// </summary>
        private bool PickerPreselectedValsDisabled;
        private bool _hasGameAttachment;
        /// <summary>
        /// Set after the first successful attachment download, so later taps open the local file
        /// without fetching again; a failed download leaves it false and the next tap retries.
        /// </summary>
        private bool pdfDownloaded;
        /// <summary>
        /// Temp folder created through App.Utility when the page model is built; the attachment
        /// path always joins it with one fixed file name.
        /// </summary>
        private readonly string storePath = App.Utility.CreateTempFolder("PDFFiles");
        private Command _openGameAttachmentCommand;
        private Command _deleteGameAttachmentCommand;


        #endregion
        #region Constructor
        /// <summary>
        /// editEnable decides whether fields start editable in edit mode. It drives the subtitle
        /// text, EditEnableColor and whether the start date picker is enabled.
        /// </summary>
        public EditEventPageModel(bool editEnable = true) : base(true)
        {
            EditEnable = editEnable;
            IsNotRootPage = true;

            PageTitle = AppResources.EventDetail;
            ShowLogo = false;
            ShowTitle = true;
            ShowDeleteBtn = false;




            // Copied before either branch so the edit path and the action handlers share one
            // reference. The fetch methods later treat a non-null value as an existing event whose
            // IDs should be matched.
            _SelectedSchedule = App.SelectedSchedule;

            // These collections and caches must exist before the branches below, because the
            // cascade setters and getMySchools index into them or add to them straight away.
            VenueItemSource = new ObservableCollection<Venue>();
            ListHeight = 250;
            ActivityOfSchool = new Dictionary<IDValuePair, ObservableCollection<IDValuePair>>();
            LevelsOfActivity = new Dictionary<IDValuePair, ObservableCollection<IDValuePair>>();
            ProgramsOfLevel = new Dictionary<IDValuePair, ObservableCollection<IDValuePair>>();
            RemoveGameXrefs = new ObservableCollection<GameXrefMobile>();
            NewGameXrefs = new ObservableCollection<GameXrefMobile>();

            try
            {
                // Edit mode locks all four hierarchy pickers and fills each with the stored
                // event's single value. The cascade setters return early in edit mode unless the
                // action is Reschedule, so no lists are fetched here.
                if (App.EditMode_Schedule)
                {
                    SubTitle = EditEnable ? "Edit Event" : "Edit Details";

                    EditEnableColor = EditEnable ? AppColors.PICKER_ENABLE_COLOR : AppColors.DISABLE_GRAY_COLOR;
                    DeleteBtnVisible = true;
                    SchoolEnabled = false;
                    SchoolPickerColor = AppColors.DISABLE_GRAY_COLOR;
                    ActivityEnabled = false;
                    ActivityPickerColor = AppColors.DISABLE_GRAY_COLOR;
                    LevelEnabled = false;
                    LevelPickerColor = AppColors.DISABLE_GRAY_COLOR;
                    ProgramEnabled = false;
                    ProgramPickerColor = AppColors.DISABLE_GRAY_COLOR;
                    ActionColor = "#cccccc";
                    StartDatePickerEnabled = EditEnable;
                    SDP_BGColor = AppColors.DISABLE_GRAY_COLOR;
                    ShowActionList = true;
                    ShowSaveBtn = true;

                    // The available actions depend on the stored type, compared in lower case. A
                    // postponed event can be rescheduled or restored. A canceled or rescheduled
                    // one gets no action list and no save button, only the delete button, and
                    // ActionList stays unset. Any other type gets the four normal actions.
                    switch (CommonHelper.ConvertStringToLower(_SelectedSchedule.Type))
                    {
                        case "postponed":
                            ActionList = new ObservableCollection<string>
                            {
                                "Reschedule",
                                "Undo Postpone"
                            };
                            break;
                        case "canceled":
                        case "rescheduled":
                            {
                                ShowActionList = false;
                                ShowSaveBtn = false;
                                ShowDeleteBtn = true;
                                break;
                            }
                        default:
                            ActionList = new ObservableCollection<string>
                            {
                                "Edit Event",
                                "Postpone",
                                "Cancel",
                                "Delete"
                            };
                            break;
                    }

                    SchoolList_MS = new ObservableCollection<IDValuePair> { new IDValuePair { ID = App.SelectedSchedule.SchoolID, Value = App.SelectedSchedule.SchoolName } };
                    ActivityList_MS = new ObservableCollection<IDValuePair> { new IDValuePair { ID = App.SelectedSchedule.SportID, Value = App.SelectedSchedule.SportName } };
                    LevelList_MS = new ObservableCollection<IDValuePair> { new IDValuePair { ID = App.SelectedSchedule.LevelID, Value = App.SelectedSchedule.LevelName } };
                    ProgramsList_MS = new ObservableCollection<IDValuePair> { new IDValuePair { ID = App.SelectedSchedule.TeamID, Value = App.SelectedSchedule.TeamName } };

                    // Selecting the only item in each list runs each setter. SelectedProgram has
                    // no early return, so this also starts a privacy settings fetch when the team
                    // ID is not -1.
                    SelectedSchool = SchoolList_MS.First();
                    SelectedActivity_MS = ActivityList_MS.First();
                    SelectedLevel = LevelList_MS.First();
                    SelectedProgram = ProgramsList_MS.First();

                    StartDate = _SelectedSchedule.StartDate.Date;
                    StartTime = _SelectedSchedule.StartTime;

                    EndDate = _SelectedSchedule.EndDate.Date;
                    EndTime = _SelectedSchedule.EndTime;
                    EventTitle = _SelectedSchedule.GameTitle;
                    Details = _SelectedSchedule.Details;
                    // The stored travel times are strings. ConvertTime parses each one onto a
                    // fixed date and only the time of day is kept, so a value that fails to parse
                    // becomes 00:00.
                    StudentDismissalTime = ConvertTime(_SelectedSchedule.Student_Dismissal_Time).TimeOfDay;
                    BusDepartureTime = ConvertTime(_SelectedSchedule.Bus_Departure_Time).TimeOfDay;
                    BusReturnTime = ConvertTime(_SelectedSchedule.Bus_Arrival_Time).TimeOfDay;
                    StartTBD = _SelectedSchedule.StartTBD;
                    GameSummary = _SelectedSchedule.GameSummary;

                    // An attachment counts as present only when the ID is neither null nor 0.
                    HasGameAttachment = _SelectedSchedule.GameAttachmentId == null || _SelectedSchedule.GameAttachmentId == 0 ? false : true;
                    // Both calls are async and not awaited, so the constructor returns while the
                    // venue options and the itinerary are still loading; each method logs its own
                    // failures.
                    GetSchedulePickerOptions();

                    GetGameXrefs();
                }
                else
                {
                    // Add mode starts every date and time at the current moment and blanks the
                    // texts. It leaves the hierarchy to InitNew, which fetches schools and lets
                    // the setter cascade fill in the rest.
                    HasGameAttachment = false;

                    SubTitle = AppResources.AddEvent;

                    StartDatePickerEnabled = true;
                    ShowSaveBtn = true;
                    SelectedVenueAddress = string.Empty;

                    // Setting StartDate first pulls the still-default EndDate up to the same day.
                    // Setting StartTime then lifts EndTime from zero to match, so the later end
                    // assignments can only move the end forward slightly.
                    StartDate = DateTime.Now.Date;
                    StartTime = DateTime.Now.TimeOfDay;

                    EndDate = DateTime.Now.Date;
                    EndTime = DateTime.Now.TimeOfDay;
                    BusDepartureTime = DateTime.Now.TimeOfDay;
                    BusReturnTime = DateTime.Now.TimeOfDay;
                    StudentDismissalTime = DateTime.Now.TimeOfDay;
                    EventTitle = string.Empty;
                    Details = string.Empty;
                    GameSummary = string.Empty;
                    InitNew();
                }
            }
            catch (Exception ex)
            {
                // Any failure during setup is logged with a tag naming this page model and the
                // constructor, and is then swallowed. The page keeps whatever was set before the
                // throw.
                App.GlobalLog(ex, NewRelicConstant.EDIT_EVENT_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.EDIT_EVENT_PAGEMODEL_CONSTRUCTOR);
            }
        }
        /// <summary>
        /// Resets the hierarchy so it can be picked from scratch. The school and activity pickers
        /// are enabled, while level and program stay disabled until a parent is chosen. All lists
        /// are emptied before getMySchools refills the school list. Both the add path and the
        /// Reschedule action call it; for Reschedule it discards the stored event's one-item lists.
        /// </summary>
        private void InitNew()
        {
            try
            {
                SchoolEnabled = true;
                SchoolPickerColor = AppColors.PICKER_ENABLE_COLOR;
                ActivityEnabled = true;
                ActivityPickerColor = AppColors.PICKER_ENABLE_COLOR;
                LevelEnabled = false;
                LevelPickerColor = AppColors.DISABLE_GRAY_COLOR;
                ProgramEnabled = false;
                ProgramPickerColor = AppColors.DISABLE_GRAY_COLOR;

                // Each list is replaced with a new empty collection rather than cleared, so the
                // pickers rebind and the lists already held in the cache dictionaries keep their
                // items.
                SchoolList_MS = new ObservableCollection<IDValuePair>();
                ActivityList_MS = new ObservableCollection<IDValuePair>();
                LevelList_MS = new ObservableCollection<IDValuePair>();
                ProgramsList_MS = new ObservableCollection<IDValuePair>();
                GameXrefs = new ObservableCollection<GameXrefMobile>();
                LocationItemSource = new ObservableCollection<string>();

                getMySchools();
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.EDIT_EVENT_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.INIT_NEW);
            }
        }
        #endregion
        #region Below is for the drop down action list.
        public bool ShowSaveBtn
        {
            get => _showSaveBtn;

            set
            {
                _showSaveBtn = value;
                onPropChange("ShowSaveBtn");
            }
        }
        public bool ShowDeleteBtn
        {
            get => _showDeleteBtn;

            set
            {
                _showDeleteBtn = value;
                onPropChange("ShowDeleteBtn");
            }
        }
        public bool EditEnable
        {
            get => _editEnable;

            set
            {
                _editEnable = value;
                onPropChange("EditEnable");
            }
        }

        public Color EditEnableColor
        {
            get => _editEnableColor;
            set
            {
                _editEnableColor = value;
                onPropChange("EditEnableColor");
            }
        }

        /// <summary>
        /// Plain auto-property without change notification. It is filled in the constructor before
        /// the page binds, and stays null for canceled or rescheduled events.
        /// </summary>
        public ObservableCollection<string> ActionList
        {
            get;
            set;
        }

        /// <summary>
        /// Choosing an action only reconfigures the page; SaveCommand reads this value again to
        /// make the server call. ActionColor tints the picker for each action.
        /// </summary>
        public string SelectedAction
        {
            get => _selectedAction;
            set
            {
                _selectedAction = value;

                switch (value)
                {
                    // Edit Event unlocks every picker and reloads the schools. The hierarchy
                    // setters still return early in edit mode for any action other than
                    // Reschedule, so this updates the school list without re-running the cascade.
                    case "Edit Event":
                        ActionColor = "#cccccc";
                        EditEnable = true;
                        EditEnableColor = AppColors.PICKER_ENABLE_COLOR;
                        SchoolEnabled = true;
                        SchoolPickerColor = AppColors.PICKER_ENABLE_COLOR;
                        ActivityEnabled = true;
                        ActivityPickerColor = AppColors.PICKER_ENABLE_COLOR;
                        LevelEnabled = true;
                        LevelPickerColor = AppColors.PICKER_ENABLE_COLOR;
                        ProgramEnabled = true;
                        ProgramPickerColor = AppColors.PICKER_ENABLE_COLOR;
                        VenueLocationEnabled = true;
                        VenueLocationBGColor = AppColors.PICKER_ENABLE_COLOR;
                        StartDatePickerEnabled = true;
                        SDP_BGColor = AppColors.PICKER_ENABLE_COLOR;

                        getMySchools();
                        break;
                    case "Postpone":
                        ActionColor = "#F07A30";
                        break;
                    // Reschedule turns EditEnable on, then assigns StartTBD to itself so its
                    // setter recomputes the start date picker state from the new EditEnable.
                    // InitNew reloads the hierarchy from scratch; because SelectedAction is
                    // already Reschedule, the cascade setters run fully despite edit mode. The
                    // title, details and summary are then set again from the stored event.
                    case "Reschedule":
                        ActionColor = "#45C05F";
                        PageTitle = "Reschedule Event";
                        EditEnable = true;
                        StartTBD = StartTBD;
                        InitNew();
                        EventTitle = _SelectedSchedule.GameTitle;
                        Details = _SelectedSchedule.Details;
                        GameSummary = _SelectedSchedule.GameSummary;

                        break;
                    case "Cancel":
                    case "Delete":
                        ActionColor = "#F03030";
                        break;
                    // Undo Postpone only brings back the save button; the restore call itself runs
                    // from SaveCommand.
                    case "Undo Postpone":
                        ShowSaveBtn = true;
                        break;
                    default:
                        break;
                }

                onPropChange("SelectedAction");
            }
        }

        public bool ShowActionList
        {
            get => _showActionList;

            set
            {
                _showActionList = value;
                onPropChange("ShowActionList");
            }
        }

        public string ActionColor
        {
            get => _actionColor;

            set
            {
                _actionColor = value;
                onPropChange("ActionColor");
            }
        }
        /// <summary>
        /// The command parameter names the section and is matched case-sensitively, exactly as
        /// written in each case. Each toggle flips the section's visibility and swings its arrow
        /// between 0 and 90 degrees; an unknown name does nothing. Example: with the travel arrow
        /// at 0, TRAVEL shows the section and sets 90, and a second tap hides it and sets 0.
        /// </summary>
        public Command SectionShowHideCommand
        {
            get =>
                _sectionShowHideCommand ?? (_sectionShowHideCommand = new Command(s =>
        {
            switch (s as string)
            {
                case "TRAVEL":
                    {
                        ShowTravel = !ShowTravel;
                        TravelArrowRotation = TravelArrowRotation == Rotation_0_Degree ? Rotation_90_Degree : Rotation_0_Degree;
                        break;
                    }

                case "Results":
                    {
                        ShowResults = !ShowResults;
                        ResultsArrowRotation = ResultsArrowRotation == Rotation_0_Degree ? Rotation_90_Degree : Rotation_0_Degree;
                        break;
                    }
                case "Itinerary":
                    {
                        ShowItinerary = !ShowItinerary;
                        ItineraryArrowRotation = ItineraryArrowRotation == Rotation_0_Degree ? Rotation_90_Degree : Rotation_0_Degree;
                        break;
                    }
                case "PRIVACY":
                    {
                        ShowPrivacy = !ShowPrivacy;
                        PrivacyArrowRotation = PrivacyArrowRotation == Rotation_0_Degree ? Rotation_90_Degree : Rotation_0_Degree;
                        break;
                    }

                default:
                    break;
            }
        }));
        }
        /// <summary>
        /// Loads the five public or private flags for the team, skipping the call for the
        /// placeholder program with ID -1. When _SelectedSchedule is set, its stored TeamID is used
        /// instead of the picked program. A null result leaves the flags unchanged. SelectedProgram
        /// starts this method without awaiting it.
        /// </summary>
        private async Task GetTeamPrivacySettings()
        {
            try
            {
                if (await IsInternetAvailableAsync() == false)
                {
                    return;
                }
                if (SelectedProgram.ID == -1) return;
                int id = _SelectedSchedule == null ? SelectedProgram.ID : _SelectedSchedule.TeamID;
                var priv = await ScheduleApiCallCoach.Get().GetTeamPrivacySettings(id);
                if (priv is not null)
                {
                    SchedulePublic = priv.isSchedulePublic;
                    GameResultsPublic = priv.isResultsPublic;
                    SummaryPublic = priv.isSummaryPublic;
                    TravelDetailsPublic = priv.isBusPublic;
                    PracticePublic = priv.isPracticePublic;
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.EDIT_EVENT_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_TEAM_PRIVACY_SETTINGS);
            }
        }
        /// <summary>
        /// Writes the five flags for the picked program. Only a response whose string form equals
        /// "true" counts as success. A null response shows nothing, and any other response shows
        /// the failure alert. ExecuteUpdateCommand starts this after a successful save without
        /// awaiting it.
        /// </summary>
        private async Task SaveTeamPrivacySettings()
        {
            try
            {
                if (await IsInternetAvailableAsync() == false)
                {
                    return;
                }
                var res = await ScheduleApiCallCoach.Get().SaveTeamPrivacySettings(SelectedProgram.ID, TravelDetailsPublic, SummaryPublic, GameResultsPublic, SchedulePublic, PracticePublic);
                if (res != null)
                {
                    if (CommonHelper.AreStringsEqual(CommonHelper.ConvertToString(res), "true") == false)
                    {
                        await UserDialogs.Instance.AlertAsync(AppResources.SavingPrivacyFailed);
                    }
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.EDIT_EVENT_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.SAVE_TEAM_PRIVACY_SETTINGS);
            }
        }

        public double PrivacyArrowRotation
        {
            get => _privacyArrowRotation;

            set
            {
                _privacyArrowRotation = value;
                onPropChange("PrivacyArrowRotation");
            }
        }

        public bool ShowPrivacy
        {
            get => _showPrivacy;
            set
            {
                _showPrivacy = value;
                onPropChange("ShowPrivacy");
            }
        }

        public double PrivacyHeight
        {
            get => _privacyHeight;

            set
            {
                _privacyHeight = value;
                onPropChange("PrivacyHeight");
            }
        }

        public bool SchedulePublic
        {
            get => _schedulePublic;

            set
            {
                _schedulePublic = value;
                onPropChange("SchedulePublic");
            }
        }

        public bool GameResultsPublic
        {
            get => _gameResultsPublic;
            set
            {
                _gameResultsPublic = value;
                onPropChange("GameResultsPublic");
            }
        }

        public bool SummaryPublic
        {
            get => _summaryPublic;
            set
            {
                _summaryPublic = value;
                onPropChange("SummaryPublic");
            }
        }

        public bool TravelDetailsPublic
        {
            get => _travelDetailsPublic;

            set
            {
                _travelDetailsPublic = value;
                onPropChange("TravelDetailsPublic");
            }
        }

        public bool PracticePublic
        {
            get => _practicePublic;

            set
            {
                _practicePublic = value;
                onPropChange("PracticePublic");
            }
        }

        public double TravelArrowRotation
        {
            get => _travelArrowRotation;

            set
            {
                _travelArrowRotation = value;
                onPropChange("TravelArrowRotation");
            }
        }

        public bool ShowTravel
        {
            get => _showTravel;
            set
            {
                _showTravel = value;
                onPropChange("ShowTravel");
            }
        }



        /// <summary>
        /// The three travel time setters skip notification when the value is unchanged, so
        /// rebinding the same time raises no event.
        /// </summary>
        public TimeSpan StudentDismissalTime
        {
            get => _studentDismissalTime;

            set
            {
                if (_studentDismissalTime == value)
                {
                    return;
                }

                _studentDismissalTime = value;
                onPropChange("StudentDismissalTime");
            }
        }

        public TimeSpan BusDepartureTime
        {
            get => _busDepartureTime;

            set
            {
                if (_busDepartureTime == value)
                {
                    return;
                }

                _busDepartureTime = value;
                onPropChange("BusDepartureTime");
            }
        }

        public TimeSpan BusReturnTime
        {
            get => _busReturnTime;

            set
            {
                if (_busReturnTime == value)
                {
                    return;
                }

                _busReturnTime = value;
                onPropChange("BusReturnTime");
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

        public double ResultsArrowRotation
        {
            get => _resultsArrowRotation;

            set
            {
                _resultsArrowRotation = value;
                onPropChange("ResultsArrowRotation");
            }
        }

        public bool ShowResults
        {
            get => _showResults;
            set
            {
                _showResults = value;
                onPropChange("ShowResults");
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

        public bool StartTBD
        {
            get => _StartTBD;

            set
            {
                _StartTBD = value;
                // While the start is TBD, the start date picker is disabled and greyed out;
                // turning TBD off enables it again while editing is enabled.
                StartDatePickerEnabled = !value && EditEnable;
                SDP_BGColor = !value && EditEnable ? AppColors.PICKER_ENABLE_COLOR : AppColors.DISABLE_GRAY_COLOR;
                onPropChange("StartTBD");
            }
        }

        public bool StartDatePickerEnabled
        {
            get => _StartDatePickerEnabled;

            set
            {
                _StartDatePickerEnabled = value;
                onPropChange("StartDatePickerEnabled");
            }
        }

        public Color SDP_BGColor
        {
            get => _SDP_BGColor;
            set
            {
                _SDP_BGColor = value;
                onPropChange("SDP_BGColor");
            }
        }

        /// <summary>
        /// Joins separate hour, minute and AM/PM picker texts as hour:minute followed by the
        /// designator. It returns an empty string if any part is still the "--/--" placeholder.
        /// Example: "7", "30", "PM" gives "7:30 PM", while "7", "--/--", "PM" gives an empty
        /// string.
        /// </summary>
        private string CreateTimeString(string hour, string minute, string tt)
        {
            try
            {
                string returnStr = string.Empty;

                if (CommonHelper.AreStringsEqual(hour, "--/--") || CommonHelper.AreStringsEqual(minute, "--/--") || CommonHelper.AreStringsEqual(tt, "--/--"))
                {
                    return returnStr;
                }
                returnStr = hour + ":" + minute + " " + tt;
                return returnStr;
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.EDIT_EVENT_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.CREATE_TIME_STRING);
                return string.Empty;
            }
        }
        /// <summary>
        /// One save button serves every action. Cancel, Delete, Postpone and Undo Postpone go
        /// straight to their server calls. Edit Event, Reschedule, no choice at all (as in add
        /// mode) and any other value go through FacilityCheck, which validates and then saves. The
        /// async helpers are started without awaiting, so the command returns immediately.
        /// </summary>
        public Command SaveCommand =>
                    _saveCommand ?? (_saveCommand = new Command(() =>
                {
                    if (CommonHelper.AreStringsEqual(SelectedAction, "Cancel"))
                    {
                        CancelSchedule();
                        return;
                    }
                    if (CommonHelper.AreStringsEqual(SelectedAction, "Delete"))
                    {
                        DeleteSchedule();
                        return;
                    }
                    if (CommonHelper.AreStringsEqual(SelectedAction, "Postpone"))
                    {
                        PostponeSchedule();
                        return;
                    }
                    if (CommonHelper.AreStringsEqual(SelectedAction, "Undo Postpone"))
                    {
                        UnpostponeSchedule();
                        return;
                    }

                    FacilityCheck();
                }));
        /// <summary>
        /// First gate before saving. It builds a list of missing fields, then asks the server
        /// whether the venue is free between the combined start and end. It then either saves
        /// straight away or lets the user confirm saving despite a conflict.
        /// </summary>
        private async Task FacilityCheck()
        {
            if (await IsInternetAvailableAsync() == false)
            {
                return;
            }

            string facilityCheckMsg = string.Empty;

            // A null activity is reported only once: the ?. check yields null, which is not equal
            // to -1, so the second test adds nothing. The other fields get the same effect from
            // else-if.
            if (SelectedActivity_MS == null)
            {
                facilityCheckMsg += " " + AppResources.Activity + ",";
            }
            if (SelectedActivity_MS?.ID == -1)
            {
                facilityCheckMsg += " " + AppResources.Activity + ",";
            }
            if (SelectedLevel == null)
            {
                facilityCheckMsg += " " + AppResources.Level + ",";
            }
            else if (SelectedLevel?.ID == -1)
            {
                facilityCheckMsg += " " + AppResources.Level + ",";
            }
            if (SelectedProgram == null)
            {
                facilityCheckMsg += " " + AppResources.Program + ",";
            }
            else if (SelectedProgram?.ID == -1)
            {
                facilityCheckMsg += " " + AppResources.Program + ",";
            }
            // A venue counts as missing when it is null or is the "--/--" placeholder with ID -1,
            // which add mode selects by default because the venue lists start with it. Location is
            // only checked for null.
            if (SelectedVenue == null)
            {
                facilityCheckMsg += " " + AppResources.Venue + ",";
            }
            else if (SelectedVenue?.ID == -1)
            {
                facilityCheckMsg += " " + AppResources.Venue + ",";
            }
            if (SelectedLocation == null)
            {
                facilityCheckMsg += " " + AppResources.Location + ",";
            }

            // Each missing name was added as a space, the name and a comma. Dropping the last
            // character and appending a period turns " Level, Venue," into " Level, Venue.", which
            // follows the required-fields text.
            if (string.IsNullOrEmpty(facilityCheckMsg) == false)
            {
                facilityCheckMsg = facilityCheckMsg.Substring(0, facilityCheckMsg.Length - 1);
                facilityCheckMsg += ".";
                SimpleAlert(AppResources.TheFollowingFieldsAreRequired + facilityCheckMsg);
                return;
            }

            ShowActivity = true;

            try
            {
                // The last argument is the existing event ID only when editing in place; add mode
                // and Reschedule send 0, because a reschedule is saved as a new event. Start and
                // end are built by adding the TimeSpan to the date, so a start date at midnight
                // plus 15:30 gives 15:30 on that day.
                var res = await ScheduleApiCallCoach.Get().IsFacilityAvailable(SelectedVenue.ID, StartDate + StartTime, EndDate + EndTime, App.EditMode_Schedule == true ? CommonHelper.AreStringsEqual(SelectedAction,"Reschedule") ? 0 : App.SelectedSchedule.ID : 0);
                if (res != null)
                {
                    ShowActivity = false;

                    // Only a response whose string form equals "true" means the venue is free. The
                    // save is marshalled onto the main thread because it shows dialogs and
                    // navigates, and the returned task is not awaited. A null response falls
                    // through and only hides the activity indicator.
                    if (CommonHelper.AreStringsEqual(CommonHelper.ConvertToString(res), "true"))
                    {
                        MainThread.InvokeOnMainThreadAsync(new Action(() => ExecuteUpdateCommand()));
                        return;
                    }

                    // When the venue is taken, confirming still saves the event; declining ends
                    // the save with nothing more done.
                    if (await UserDialogs.Instance.ConfirmAsync(AppResources.TheFacilityNotAvailableForSelectedTimeframe, null, AppResources.Confirm, AppResources.Cancel) == true)
                    {
                        MainThread.InvokeOnMainThreadAsync(new Action(() => ExecuteUpdateCommand()));
                    }
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.EDIT_EVENT_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.FACILITY_CHECK);
            }
            ShowActivity = false;

        }
        /// <summary>
        /// Tells the server whether core event fields changed from the stored schedule, returning
        /// true at the first difference. Location is compared by its first letter, so "Home"
        /// becomes "H" against the stored code. The venue counts as unchanged if its ID matches
        /// either the stored home venue or the stored away venue. Any exception, such as a null
        /// location or venue, returns false.
        /// </summary>
        private bool EventInfoIsDirty()
        {
            try
            {
                if (CommonHelper.AreStringsEqual(SelectedLocation.Substring(0, 1), _SelectedSchedule.Location) == false)
                {
                    return true;
                }
                if (SelectedVenue.ID != _SelectedSchedule.HomeVenueID &&
                    SelectedVenue.ID != _SelectedSchedule.AwayVenueID)
                {
                    return true;
                }

                if (StartDate.Date != _SelectedSchedule.StartDate.Date)
                {
                    return true;
                }

                if (StartTime != _SelectedSchedule.StartTime)
                {
                    return true;
                }

                if (EndDate.Date != _SelectedSchedule.EndDate.Date)
                {
                    return true;
                }

                if (EndTime != _SelectedSchedule.EndTime)
                {
                    return true;
                }
                string oldTrimmedTitle = _SelectedSchedule.GameTitle;

                if (CommonHelper.ConvertToTrimString(EventTitle) != oldTrimmedTitle)
                {
                    return true;
                }

                if (Details != _SelectedSchedule.SpecialNotes)
                {
                    return true;
                }

                if (Details != _SelectedSchedule.Details)
                {
                    return true;
                }

                if (GameSummary != _SelectedSchedule.GameSummary)
                {
                    return true;
                }
                if (CommonHelper.ConvertToString(BusDepartureTime) != _SelectedSchedule.Bus_Departure_Time)
                {
                    return true;
                }

                if (CommonHelper.ConvertToString(BusReturnTime) != _SelectedSchedule.Bus_Arrival_Time)
                {
                    return true;
                }
                if (CommonHelper.ConvertToString(StudentDismissalTime) != _SelectedSchedule.Student_Dismissal_Time)
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.EDIT_EVENT_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.EVENT_INFO_IS_DIRTY);
                return false;
            }
        }
        /// <summary>
        /// Saves the event. It repeats the required-field check, builds the PostSchedule payload
        /// and sends it. It then applies pending itinerary deletions and inserts and saves privacy.
        /// On success it runs the reschedule step, pops the page and refreshes the pages
        /// underneath. FacilityCheck runs it on the main thread.
        /// </summary>
        private async Task ExecuteUpdateCommand()
        {
            if (await IsInternetAvailableAsync() == false)
            {
                return;
            }

            // Same check as FacilityCheck, but names are separated by a comma and a space, so two
            // trailing characters are cut. A placeholder venue is not rejected here, only a null
            // one.
            string facilityCheckMsg = string.Empty;

            if (SelectedActivity_MS == null)
            {
                facilityCheckMsg += " " + AppResources.Activity + ", ";
            }
            if (SelectedActivity_MS?.ID == -1)
            {
                facilityCheckMsg += " " + AppResources.Activity + ", ";
            }
            if (SelectedLevel == null)
            {
                facilityCheckMsg += " " + AppResources.Level + ", ";
            }
            else if (SelectedLevel?.ID == -1)
            {
                facilityCheckMsg += " " + AppResources.Level + ", ";
            }
            if (SelectedProgram == null)
            {
                facilityCheckMsg += " " + AppResources.Program + ", ";
            }
            else if (SelectedProgram?.ID == -1)
            {
                facilityCheckMsg += " " + AppResources.Program + ", ";
            }
            if (SelectedLocation == null)
            {
                facilityCheckMsg += " " + AppResources.Location + ", ";
            }
            if (SelectedVenue == null)
            {
                facilityCheckMsg += " " + AppResources.Venue + ", ";
            }

            if (string.IsNullOrEmpty(facilityCheckMsg) == false)
            {
                facilityCheckMsg = facilityCheckMsg.Substring(0, facilityCheckMsg.Length - 2);
                facilityCheckMsg += ".";
                SimpleAlert(AppResources.TheFollowingFieldsAreRequired + facilityCheckMsg);
                return;
            }

            // The loading overlay stays up until one of the exits below hides it; the catch hides
            // it as well.
            ShowLoading();

            try
            {
                // Previous_Data carries an HTML snippet of the original facility, start and
                // details. The start is formatted as month abbreviation, two-digit day, year and
                // 12-hour time with designator. In add mode those values are blank, and the
                // opponent line is always empty.
                StringBuilder str = new StringBuilder();

                str.Append("<b>Location/Venue:</b> " + (App.EditMode_Schedule == false ? string.Empty : App.SelectedSchedule.OriginalFacilityName) + "<br>");
                str.Append("<b>Opponent:</b> <br>");
                str.Append("<b>Date / Time:</b> " + (App.EditMode_Schedule == false ? string.Empty : App.SelectedSchedule.OriginalStartDate.ToString("MMM dd yyyy h:mm tt")) + "<br>");
                str.Append("<b>Details:</b> " + (App.EditMode_Schedule == false ? string.Empty : App.SelectedSchedule.OriginalDetails) + "<br>");

                // Add mode and Reschedule send GameID 0, which makes a new event; editing in place
                // sends the stored ID. A new event gets CreatorID -1 and App.AthleticDirectorID as
                // admin. The venue goes into FieldID for Home or OppFieldAwayID for Away, with the
                // other set to 0, and the game type follows the same choice. A reschedule appends
                // " Reschedule from " and the old start's month abbreviation and day to the
                // details.
                PostSchedule post = new PostSchedule
                {
                    GameID = App.EditMode_Schedule == true ? CommonHelper.AreStringsEqual(SelectedAction, "Reschedule") ? 0 : App.SelectedSchedule.ID : 0,
                    SpType = 0,
                    UserGuid = App.CurrentUser.UserGuid,
                    CreatorID = App.EditMode_Schedule == true ? _SelectedSchedule.CreatorID : -1,
                    AdminID = App.EditMode_Schedule == true ? App.SelectedSchedule.AdminID : App.AthleticDirectorID,
                    StartDate = StartDate + StartTime,
                    StartTBD = StartTBD,
                    EndDate = EndDate + EndTime,
                    EndTBD = false,
                    DateType_ID = 37,

                    SchoolID = SelectedSchool.ID,
                    SportID = SelectedActivity_MS.ID,
                    LevelID = SelectedLevel.ID,
                    TeamID = SelectedProgram.ID,
                    FieldID = CommonHelper.AreStringsEqual(SelectedLocation, "Home") ? SelectedVenue.ID : 0,
                    OppFieldAwayID = CommonHelper.AreStringsEqual(SelectedLocation, "Away") ? SelectedVenue.ID : 0,
                    GameTitle = EventTitle,
                    SpecialNotes = CommonHelper.AreStringsEqual(SelectedAction, "Reschedule") ? Details + " Reschedule from " + App.SelectedSchedule.StartDate.ToString("MMM") + " " + App.SelectedSchedule.StartDate.Day
                                                                                              : Details,
                    GameNotes = string.Empty,
                    OnTV = false,
                    OppTeamName = string.Empty,
                    GameType_ID = CommonHelper.AreStringsEqual(SelectedLocation, "Home") ? (int)GameTypeEnum.H : (int)GameTypeEnum.A,
                    Bus_Departure_Time = CreateTimeString(BusDepartureTime),
                    Bus_Arrival_Time = CreateTimeString(BusReturnTime),
                    Student_Dismissal_Time = CreateTimeString(StudentDismissalTime),
                    Previous_Data = str.ToString(),
                    Last_Edited_By_ID = App.CurrentUser.UserGuid,
                    OwnScore = string.Empty,
                    OppScore = string.Empty,
                    GameSummary = GameSummary,
                    IsFineArts = true,
                };
                // The dirty flag is only computed when editing; for new events it keeps its
                // default.
                if (App.EditMode_Schedule == true)
                {
                    post.GameInfoIsDirty = EventInfoIsDirty();
                }

                // The year is the season's starting year: July to December keep the current year,
                // while January to June use the previous one. Example: month 3 of year Y gives Y -
                // 1, and month 9 gives Y. When App.DefaultDateFormatFlag is false, the plain
                // calendar year is used instead.
                var now = DateTime.Now;
                var year =
                    now.Month > 6
                    ? now.Year
                    : now.Year - 1;
                if (App.DefaultDateFormatFlag == false)
                {
                    year = DateTime.Now.Year;
                }
                post.Year = year;

                var res = await ScheduleApiCallCoach.Get().UpdateSchedule(post);
                // A null response skips every follow-up step and just hides the loading indicator.
                if (res != null)
                {
                    //check deleted xrefs
                    if (App.EditMode_Schedule && RemoveGameXrefs.Count != 0)
                    {
                        if (await ScheduleApiCallCoach.Get().DeleteGameXref(RemoveGameXrefs) == false)
                        {
                            await UserDialogs.Instance.AlertAsync(AppResources.ErrorUpdatingItinerary);
                        }
                    }

                    string updateResult = CommonHelper.ConvertToString(res);

                    // Success is detected by "success" appearing anywhere in the lower-cased
                    // result. The result is then split on '-' so its second part can give the
                    // event ID for new itinerary items.
                    if (CommonHelper.ConvertStringToLower(updateResult).Contains("success"))
                    {
                        string[] message = updateResult.Split('-');
                        //insert new xrefs
                        if (NewGameXrefs.Count != 0)
                        {
                            foreach (var item in NewGameXrefs)
                            {
                                // New items are tied to the new event ID from the response when
                                // adding or rescheduling, and to the stored ID when editing in
                                // place. Example: a response "Success-482" splits into "Success"
                                // and "482", giving 482. NonCombinedStartDateTime gets only the
                                // start date, without the time.
                                item.CalendarGameID = App.EditMode_Schedule == true ? CommonHelper.AreStringsEqual(SelectedAction, "Reschedule") ? CommonHelper.ConvertToInteger(message[1]) : _SelectedSchedule.ID : CommonHelper.ConvertToInteger(message[1]);
                                item.NonCombinedStartDateTime = StartDate;
                                item.Type = "New";
                                item.User_ID = App.CurrentUser.UserId;
                            }
                            // Only a "success" reply finishes the save here and returns. A failed
                            // insert shows the itinerary error, and a null reply skips that alert.
                            // Either way the code then falls through to the shared finishing steps
                            // below, which still report the update as successful.
                            var receive = await ScheduleApiCallCoach.Get().AddEditGameXref(NewGameXrefs);
                            if (receive != null)
                            {
                                HideLoading();
                                if (CommonHelper.ConvertStringToLower(CommonHelper.ConvertToString(receive)).Contains("success"))
                                {
                                    SaveTeamPrivacySettings();
                                    await UserDialogs.Instance.AlertAsync(AppResources.UpdateSuccess);
                                    if (CommonHelper.AreStringsEqual(SelectedAction, "Reschedule"))
                                    {
                                        // Runs after the new event is saved and sends the old
                                        // event's ID with the new start date. It is not awaited,
                                        // so navigation goes ahead at once.
                                        Reschedule();
                                    }
                                    // The page is popped before the refresh, so the navigation
                                    // stack searched next holds only the pages underneath. Those
                                    // pages are found by type name, and their binding contexts are
                                    // told to reload.
                                    await Navigation.PopAsync();

                                    if (App.EditMode_Schedule == true || App.SchedulePreSelectedValues != null)
                                    {
                                        var pages = Application.Current.MainPage.Navigation.NavigationStack;

                                        var resultPage = pages.Where(p => CommonHelper.AreStringsEqual(p.GetType().Name, "ScheduleSearchResultPage")).FirstOrDefault();
                                        if (resultPage != null)
                                        {
                                            (resultPage.BindingContext as ScheduleSearchDetailPageModel).SearchScheduleTask();

                                        }

                                        var mainPage = pages.Where(p => CommonHelper.AreStringsEqual(p.GetType().Name, "MainPage")).FirstOrDefault();
                                        if (mainPage != null)
                                        {
                                            (mainPage.BindingContext as MainPageModel).resetCache();
                                        }
                                    }
                                    return;
                                }

                                await UserDialogs.Instance.AlertAsync(AppResources.ErrorUpdatingItinerary);
                            }

                        }

                        // Reached when there were no new itinerary items, or when their insert did
                        // not succeed.
                        HideLoading();

                        SaveTeamPrivacySettings();
                        await UserDialogs.Instance.AlertAsync(AppResources.UpdateSuccess);
                        if (CommonHelper.AreStringsEqual(SelectedAction, "Reschedule"))
                        {
                            Reschedule();
                        }

                        await Navigation.PopAsync();

                        if (App.EditMode_Schedule == true || App.SchedulePreSelectedValues != null)
                        {
                            var pages = Application.Current.MainPage.Navigation.NavigationStack;

                            var resultPage = pages.Where(p => CommonHelper.AreStringsEqual(p.GetType().Name, "ScheduleSearchResultPage")).FirstOrDefault();
                            if (resultPage != null)
                            {
                                (resultPage.BindingContext as ScheduleSearchDetailPageModel).SearchScheduleTask();

                            }

                            var mainPage = pages.Where(p => CommonHelper.AreStringsEqual(p.GetType().Name, "MainPage")).FirstOrDefault();
                            if (mainPage != null)
                            {
                                (mainPage.BindingContext as MainPageModel).resetCache();
                            }
                        }
                    }
                    else
                    {
                        // A result without "success" shows the itinerary error text, and the page
                        // stays open.
                        await UserDialogs.Instance.AlertAsync(AppResources.ErrorUpdatingItinerary);
                    }

                    HideLoading();
                }

                HideLoading();
            }
            catch (Exception ex)
            {
                HideLoading();
                App.GlobalLog(ex, NewRelicConstant.EDIT_EVENT_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.EXECUTE_UPDATE_COMMAND);
            }
        }
        /// <summary>
        /// Leaves the page without saving. It only checks for a connection first, and the pop is
        /// not awaited.
        /// </summary>
        public Command CancelCommand =>
            _CancelCommand ?? (_CancelCommand = new Command(async () =>
            {
                if (await IsInternetAvailableAsync() == false)
                {
                    return;
                }
                Navigation.PopAsync();
            }));
        /// <summary>
        /// Marks the stored event canceled on the server, hiding the loading indicator right after
        /// the call and before any dialog. Only a "true" response counts: it alerts, pops the page
        /// and refreshes the pages underneath. Any other response, a null one or an exception shows
        /// the cancel error.
        /// </summary>
        private async Task CancelSchedule()
        {
            try
            {
                if (await IsInternetAvailableAsync() == false)
                {
                    return;
                }

                ShowLoading();

                var res = await ScheduleApiCallCoach.Get().CancelScheduleByID(_SelectedSchedule.ID);
                HideLoading();

                if (res != null)
                {
                    if (CommonHelper.AreStringsEqual(CommonHelper.ConvertToString(res), "true"))
                    {
                        await UserDialogs.Instance.AlertAsync(AppResources.CancelActivitySuccess);
                        await Navigation.PopAsync();

                        // The pages underneath are refreshed only when editing or when the page
                        // was opened with preselected values. Either page may be absent from the
                        // stack, in which case it is skipped.
                        if (App.EditMode_Schedule == true || App.SchedulePreSelectedValues != null)
                        {
                            var pages = Application.Current.MainPage.Navigation.NavigationStack;
                            var resultPage = pages.Where(p => CommonHelper.AreStringsEqual(p.GetType().Name, "ScheduleSearchResultPage")).FirstOrDefault();
                            if (resultPage != null)
                            {
                                (resultPage.BindingContext as ScheduleSearchDetailPageModel).SearchScheduleTask();
                                

                            }

                            var mainPage = pages.Where(p => CommonHelper.AreStringsEqual(p.GetType().Name, "MainPage")).FirstOrDefault();
                            if (mainPage != null)
                            {
                                
                                (mainPage.BindingContext as MainPageModel).resetCache();
                            }
                        }
                    }
                    else
                    {
                        HideLoading();
                        this.SimpleAlert(AppResources.CancelScheduleError);

                    }
                }
                else
                {
                    HideLoading();
                    this.SimpleAlert(AppResources.CancelScheduleError);

                }
            }
            catch (Exception ex)
            {
                HideLoading();
                this.SimpleAlert(AppResources.CancelScheduleError);
                App.GlobalLog(ex, NewRelicConstant.EDIT_EVENT_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.CANCEL_SCHEDULE);
            }
        }

        /// <summary>
        /// Runs when Delete is picked from the action list and, unlike DeleteScheduleCommand, asks
        /// for no confirmation. A "true" response alerts, pops and refreshes. Any other or null
        /// response only hides the indicator, and only an exception shows the delete error.
        /// </summary>
        private async Task DeleteSchedule()
        {
            try
            {
                if (await IsInternetAvailableAsync() == false)
                {
                    return;
                }

                ShowLoading();

                var res = await ScheduleApiCallCoach.Get().DeleteGameById(_SelectedSchedule.ID);
                if (res != null)
                {
                    if (CommonHelper.AreStringsEqual(CommonHelper.ConvertToString(res), "true"))
                    {
                        await UserDialogs.Instance.AlertAsync(AppResources.DeletingActivitySuccess);
                        await Navigation.PopAsync();

                        if (App.EditMode_Schedule == true || App.SchedulePreSelectedValues != null)
                        {
                            var pages = Application.Current.MainPage.Navigation.NavigationStack;

                            var resultPage = pages.Where(p => CommonHelper.AreStringsEqual(p.GetType().Name, "ScheduleSearchResultPage")).FirstOrDefault();
                            if (resultPage != null)
                            {
                                (resultPage.BindingContext as ScheduleSearchDetailPageModel).SearchScheduleTask();
                                
                            }

                            var mainPage = pages.Where(p => CommonHelper.AreStringsEqual(p.GetType().Name, "MainPage")).FirstOrDefault();
                            if (mainPage != null)
                            {
                                (mainPage.BindingContext as MainPageModel).resetCache();
                            }
                        }
                        HideLoading();
                    }
                }
                HideLoading();
            }

            catch (Exception ex)
            {
                HideLoading();
                this.SimpleAlert(AppResources.DeletingScheduleError);
                App.GlobalLog(ex, NewRelicConstant.EDIT_EVENT_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.DELETE_SCHEDULE);
            }
        }
        /// <summary>
        /// Same flow as the delete action but with the postpone endpoint. A "true" response alerts,
        /// pops and refreshes; other responses just hide the indicator; exceptions show the
        /// postpone error.
        /// </summary>
        private async Task PostponeSchedule()
        {
            try
            {
                if (await IsInternetAvailableAsync() == false)
                {
                    return;
                }

                ShowLoading();

                var res = await ScheduleApiCallCoach.Get().PostponeScheduleByID(_SelectedSchedule.ID);
                if (res != null)
                {
                    if (CommonHelper.AreStringsEqual(CommonHelper.ConvertToString(res), "true"))
                    {
                        await UserDialogs.Instance.AlertAsync(AppResources.PostponeActivitySuccess);
                        await Navigation.PopAsync();

                        if (App.EditMode_Schedule == true || App.SchedulePreSelectedValues != null)
                        {
                            var pages = Application.Current.MainPage.Navigation.NavigationStack;

                            var resultPage = pages.Where(p => CommonHelper.AreStringsEqual(p.GetType().Name, "ScheduleSearchResultPage")).FirstOrDefault();
                            if (resultPage != null)
                            {
                                (resultPage.BindingContext as ScheduleSearchDetailPageModel).SearchScheduleTask();
                                
                            }

                            var mainPage = pages.Where(p => CommonHelper.AreStringsEqual(p.GetType().Name, "MainPage")).FirstOrDefault();
                            if (mainPage != null)
                            {
                                (mainPage.BindingContext as MainPageModel).resetCache();
                            }
                        }
                        HideLoading();
                    }
                }
                HideLoading();
            }

            catch (Exception ex)
            {
                HideLoading();
                this.SimpleAlert(AppResources.PostponingScheduleError);
                App.GlobalLog(ex, NewRelicConstant.EDIT_EVENT_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.POSTPONE_SCHEDULE);
            }
        }

        /// <summary>
        /// Restores a postponed event without changing its date. The flow, and its handling of each
        /// response, is the same as in PostponeSchedule.
        /// </summary>
        private async Task UnpostponeSchedule()
        {
            try
            {
                if (await IsInternetAvailableAsync() == false)
                {
                    return;
                }
                ShowLoading();

                var res = await ScheduleApiCallCoach.Get().UnpostponeScheduleByID(_SelectedSchedule.ID);
                if (res != null)
                {
                    if (CommonHelper.AreStringsEqual(CommonHelper.ConvertToString(res), "true"))
                    {
                        await UserDialogs.Instance.AlertAsync(AppResources.UndoPostponeActivitySuccess);
                        await Navigation.PopAsync();

                        if (App.EditMode_Schedule == true || App.SchedulePreSelectedValues != null)
                        {
                            var pages = Application.Current.MainPage.Navigation.NavigationStack;

                            var resultPage = pages.Where(p => CommonHelper.AreStringsEqual(p.GetType().Name, "ScheduleSearchResultPage")).FirstOrDefault();
                            if (resultPage != null)
                            {
                                (resultPage.BindingContext as ScheduleSearchDetailPageModel).SearchScheduleTask();
                                
                            }

                            var mainPage = pages.Where(p => CommonHelper.AreStringsEqual(p.GetType().Name, "MainPage")).FirstOrDefault();
                            if (mainPage != null)
                            {
                                (mainPage.BindingContext as MainPageModel).resetCache();
                            }
                        }
                        HideLoading();
                    }
                }
                HideLoading();
            }

            catch (Exception ex)
            {
                HideLoading();

                this.SimpleAlert(AppResources.UndoPostponingScheduleError);
                App.GlobalLog(ex, NewRelicConstant.EDIT_EVENT_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.UNPOSTPONE_SCHEDULE);
            }
        }
        /// <summary>
        /// Called after a rescheduled copy has been saved. It sends the stored event's ID and the
        /// picked StartDate through the date overload of the unpostpone call. Only a response other
        /// than "true" shows an alert, and a null response is ignored. An exception shows the
        /// rescheduling error and is logged.
        /// </summary>
        private async Task Reschedule()
        {
            try
            {
                if (await IsInternetAvailableAsync() == false)
                {
                    return;
                }
                ShowLoading();
                var res = await ScheduleApiCallCoach.Get().UnpostponeScheduleByID(_SelectedSchedule.ID, StartDate);
                if (res != null)
                {
                    if (CommonHelper.AreStringsEqual(CommonHelper.ConvertToString(res), "true") == false)
                    {
                        await UserDialogs.Instance.AlertAsync(AppResources.ReschedulingActivityError);
                    }
                }
                HideLoading();
            }

            catch (Exception ex)
            {
                HideLoading();

                this.SimpleAlert(AppResources.ReschedulingScheduleError);
                App.GlobalLog(ex, NewRelicConstant.EDIT_EVENT_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.RESCHEDULE);
            }
        }

        /// <summary>
        /// Auto-property without change notification, set once in edit mode. ShowDeleteBtn is the
        /// separate flag that does notify.
        /// </summary>
        public bool DeleteBtnVisible { get; set; }

        /// <summary>
        /// Path for the delete button. It asks for confirmation with yes and no texts, then deletes
        /// the stored event. On "true" it alerts, pops and refreshes; any other response, a null
        /// one or an exception shows the delete error.
        /// </summary>
        public Command DeleteScheduleCommand =>
                    _DeleteScheduleCommand ?? (_DeleteScheduleCommand = new Command(async () =>
                    {
                        if (await IsInternetAvailableAsync() == false)
                        {
                            return;
                        }

                        if (await UserDialogs.Instance.ConfirmAsync(AppResources.AreYouSureYouWantToDeleteThisSchedule, AppResources.Confirmation, AppResources.Yes, AppResources.No) == true)
                        {
                            try
                            {
                                ShowLoading();

                                var res = await ScheduleApiCallCoach.Get().DeleteGameById(_SelectedSchedule.ID);
                                HideLoading();

                                if (res != null)
                                {
                                    if (CommonHelper.AreStringsEqual(CommonHelper.ConvertToString(res), "true") == true)
                                    {
                                        await UserDialogs.Instance.AlertAsync(AppResources.DeletingScheduleSuccess);
                                        await Navigation.PopAsync();

                                        if (App.EditMode_Schedule == true || App.SchedulePreSelectedValues != null)
                                        {
                                            var pages = Application.Current.MainPage.Navigation.NavigationStack;
                                            var resultPage = pages.Where(p => CommonHelper.AreStringsEqual(p.GetType().Name, "ScheduleSearchResultPage")).FirstOrDefault();
                                            if (resultPage != null)
                                            {
                                                (resultPage.BindingContext as ScheduleSearchDetailPageModel).SearchScheduleTask();

                                            }

                                            var mainPage = pages.Where(p => CommonHelper.AreStringsEqual(p.GetType().Name, "MainPage")).FirstOrDefault();
                                            if (mainPage != null)
                                            {
                                                (mainPage.BindingContext as MainPageModel).resetCache();
                                            }
                                        }
                                    }
                                    else
                                    {
                                        HideLoading();
                                        this.SimpleAlert(AppResources.DeletingScheduleError);
                                        return;
                                    }
                                }

                                else
                                {
                                    HideLoading();
                                    this.SimpleAlert(AppResources.DeletingScheduleError);
                                }
                            }

                            catch (Exception ex)
                            {
                                HideLoading();
                                this.SimpleAlert(AppResources.DeletingScheduleError);
                                App.GlobalLog(ex, NewRelicConstant.EDIT_EVENT_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.DELETE_SCHEDULE_COMMAND);
                            }
                        }
                    }));

        #endregion
        #region Below is for the Itinerary
        public double ItineraryArrowRotation
        {
            get => _itineraryArrowRotation;

            set
            {
                _itineraryArrowRotation = value;
                onPropChange("ItineraryArrowRotation");
            }
        }

        public bool ShowItinerary
        {
            get => _showItinerary;
            set
            {
                _showItinerary = value;
                onPropChange("ShowItinerary");
            }
        }
        /// <summary>
        /// Opens the itinerary popup modally with a new page model of its own; nothing from this
        /// page model is handed to it.
        /// </summary>
        public Command AddItinerary
        {
            get =>
               _addItinerary ?? (_addItinerary = new Command(async () =>
               {
                   try
                   {
                       AddItineraryPopUpPageModel pageModel = new AddItineraryPopUpPageModel();
                       AddItineraryPopUpPage page = new AddItineraryPopUpPage
                       {
                           BindingContext = pageModel
                       };
                       await Navigation.PushModalAsync(page);
                   }
                   catch (Exception ex)
                   {
                       App.GlobalLog(ex, NewRelicConstant.EDIT_EVENT_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.ADD_ITINERARY);
                   }
               }));
        }
        public ObservableCollection<GameXrefMobile> GameXrefs
        {
            get => _gameXrefs;
            set
            {
                _gameXrefs = value;
                onPropChange("GameXrefs");
            }
        }

        public ObservableCollection<GameXrefMobile> NewGameXrefs
        {
            get => _newGameXrefs;
            set
            {
                _newGameXrefs = value;
                onPropChange("NewGameXrefs");
            }
        }
        public ObservableCollection<GameXrefMobile> RemoveGameXrefs
        {
            get => _removeGameXrefs;
            set
            {
                _removeGameXrefs = value;
                onPropChange("RemoveGameXrefs");
            }
        }

        public double ListHeight
        {
            get => _listHeight;
            set
            {
                _listHeight = value;
                onPropChange("ListHeight");
            }
        }
        /// <summary>
        /// Receives the tapped item as its parameter, drops it from the visible list and queues it
        /// in RemoveGameXrefs. The queue is sent to the server only when the event is saved in edit
        /// mode, so leaving without saving discards the removal.
        /// </summary>
        public Command DeletleXref =>
            _deletleXref ?? (_deletleXref = new Command(async (e) =>
           {
               GameXrefMobile gameXref = e as GameXrefMobile;
               GameXrefs.Remove(gameXref);
               RemoveGameXrefs.Add(gameXref);
           }));
        /// <summary>
        /// Loads the stored event's itinerary as JSON, deserializes it with Newtonsoft.Json and
        /// shows it sorted by StartTime. A null response leaves the list as it was; content that
        /// cannot be read or gives null throws, and the error is caught and logged.
        /// </summary>
        public async Task GetGameXrefs()
        {
            try
            {
                if (await IsInternetAvailableAsync() == false)
                {
                    return;
                }

                var receive = await ScheduleApiCallCoach.Get().GetGameXref(CommonHelper.ConvertToString(_SelectedSchedule.ID));
                if (receive != null)

                {
                    ObservableCollection<GameXrefMobile> temp = Newtonsoft.Json.JsonConvert.DeserializeObject<ObservableCollection<GameXrefMobile>>(CommonHelper.ConvertToString(receive));
                    GameXrefs = new ObservableCollection<GameXrefMobile>(temp.OrderBy(x => x.StartTime));

                }
            }

            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.EDIT_EVENT_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_GAME_XREFS);
            }
        }

        /// <summary>
        /// The tapped itinerary item comes in as the parameter, and an empty address does nothing.
        /// Spaces become '+' so the address fits in the query string, for example "Field House
        /// North" becomes "Field+House+North"; other characters are not encoded. iOS gets a
        /// different maps service from other platforms, and Launcher.OpenAsync passes the address
        /// to the system.
        /// </summary>
        public Command AddressTapped =>
            _addressTapped ?? (_addressTapped = new Command(async (e) =>
            {
                try
                {
                    GameXrefMobile gameXref = e as GameXrefMobile;

                    if (string.IsNullOrEmpty(gameXref.CombinedAddress))
                    {
                        return;
                    }

                    string mapsurl = string.Empty;

                    if (App.isIOS)
                    {
                        mapsurl = "http://maps.apple.com/?daddr=" + gameXref.CombinedAddress.Replace(" ", "+");
                    }
                    else
                    {
                        mapsurl = "http://maps.google.com/?daddr=" + gameXref.CombinedAddress.Replace(" ", "+");
                    }

                    await Launcher.OpenAsync(new Uri(mapsurl));
                }

                catch (Exception ex)
                {
                    App.GlobalLog(ex, NewRelicConstant.EDIT_EVENT_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.ADDRESS_TAPPED);
                }
            }));
        #endregion
        #region Below is for When Add Event
        public string SubTitle
        {
            get => _subTitle;

            set
            {
                _subTitle = value;
                onPropChange("SubTitle");
            }
        }

        public string EventTitle
        {
            get => _eventTitle;

            set
            {
                _eventTitle = value;
                onPropChange("EventTitle");
            }
        }

        public string Details
        {
            get => _details;

            set
            {
                _details = value;
                onPropChange("Details");
            }
        }

        /// <summary>
        /// Only the date part is kept, and the change check compares dates, so choosing the same
        /// day again does nothing. A start moved past the end date pulls the end to the same day:
        /// with the end on day 10, setting the start to day 12 moves the end to day 12.
        /// </summary>
        public DateTime StartDate
        {
            get { return _StartDate; }
            set
            {
                if (value.Date != _StartDate)
                {
                    _StartDate = value.Date;
                    onPropChange("StartDate");

                    if (value.Date > EndDate.Date)
                    {
                        EndDate = value.Date;
                    }
                }
            }
        }

        /// <summary>
        /// Mirror of StartDate: an end before the start date drags the start back to it. The guard
        /// compares the full value while only the date is stored. The two setters stop updating
        /// each other once their values agree.
        /// </summary>
        public DateTime EndDate
        {
            get { return _EndDate; }
            set
            {
                if (_EndDate == value)
                {
                    return;
                }

                _EndDate = value.Date;
                onPropChange("EndDate");
                if (value.Date < StartDate.Date)
                {
                    StartDate = value.Date;
                }
            }
        }

        /// <summary>
        /// On a single-day event, a start later than the end pushes the end to the start: start
        /// 14:00 with end 13:00 makes the end 14:00. On multi-day events the two times move
        /// independently.
        /// </summary>
        public TimeSpan StartTime
        {
            get { return _StartTime; }
            set
            {
                if (_StartTime == value)
                {
                    return;
                }

                _StartTime = value;
                onPropChange("StartTime");
                if (StartDate.Date == EndDate.Date && value > EndTime)
                {
                    EndTime = value;
                }
            }
        }

        /// <summary>
        /// On a single-day event, an end earlier than the start pulls the start back to it; for
        /// example, an end of 09:00 against a start of 10:00 makes the start 09:00.
        /// </summary>
        public TimeSpan EndTime
        {
            get { return _EndTime; }
            set
            {
                if (_EndTime == value)
                {
                    return;
                }

                _EndTime = value;
                onPropChange("EndTime");
                if (StartDate.Date == EndDate.Date && value < StartTime)
                {
                    StartTime = value;
                }
            }
        }

        public ObservableCollection<string> LocationItemSource
        {
            get => _LocationItemSource;
            set
            {
                _LocationItemSource = value;
                onPropChange("LocationItemSource");
            }
        }

        /// <summary>
        /// Switching between Home and Away swaps the venue list, and any value other than "Home"
        /// picks the away venues. A null value is stored and returns early without notifying, which
        /// is how choosing the activity placeholder blanks the location.
        /// </summary>
        public string SelectedLocation
        {
            get => _SelectedLocation;
            set
            {
                _SelectedLocation = value;
                if (value == null)
                {
                    return;
                }
                // In edit mode only the venue list is swapped, and no venue is picked here.
                // GetSchedulePickerOptions selects the stored venue by ID right after setting the
                // location.
                if (App.EditMode_Schedule)
                {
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
                    // Add mode then picks the first venue. After GetSchedulePickerOptions that is
                    // the "--/--" placeholder, so the user must still choose a real venue before
                    // FacilityCheck accepts the form.
                    if (CommonHelper.AreStringsEqual(value, "Home"))
                    {
                        VenueItemSource = _HomeVenues;
                    }
                    else
                    {
                        VenueItemSource = _AwayVenues;
                    }

                    if (VenueItemSource.Count > 0)
                    {
                        SelectedVenue = VenueItemSource.First();
                    }
                    else
                    {
                        SelectedVenue = null;
                    }
                }
                onPropChange("SelectedLocation");
            }
        }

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
        /// Keeps SelectedVenueAddress in step with the venue; a null venue clears it, and so does
        /// the placeholder, whose address is empty.
        /// </summary>
        public Venue SelectedVenue
        {
            get => _SelectedVenue;
            set
            {
                _SelectedVenue = value;
                onPropChange("SelectedVenue");
                if (value != null)
                {
                    SelectedVenueAddress = value.Address;
                }
                else
                {
                    SelectedVenueAddress = string.Empty;
                }
            }
        }

        public string SelectedVenueAddress
        {
            get => _SelectedVenueAddress;
            set
            {
                _SelectedVenueAddress = value;
                onPropChange("SelectedVenueAddress");
            }
        }

        public bool SchoolEnabled
        {
            get => _SchoolEnabled;
            set
            {
                _SchoolEnabled = value;
                onPropChange("SchoolEnabled");
            }
        }

        public bool ActivityEnabled
        {
            get => _ActivityEnabled;
            set
            {
                _ActivityEnabled = value;
                onPropChange("ActivityEnabled");
            }
        }

        public bool LevelEnabled
        {
            get => _LevelEnabled;
            set
            {
                _LevelEnabled = value;
                onPropChange("LevelEnabled");
            }
        }

        public bool ProgramEnabled
        {
            get => _ProgramEnabled;
            set
            {
                _ProgramEnabled = value;
                onPropChange("ProgramEnabled");
            }
        }

        public Color SchoolPickerColor
        {
            get => _SchoolPickerColor;
            set
            {
                _SchoolPickerColor = value;
                onPropChange("SchoolPickerColor");
            }
        }

        public Color ActivityPickerColor
        {
            get => _ActivityPickerColor;
            set
            {
                _ActivityPickerColor = value;
                onPropChange("ActivityPickerColor");
            }
        }

        public Color LevelPickerColor
        {
            get => _LevelPickerColor;
            set
            {
                _LevelPickerColor = value;
                onPropChange("LevelPickerColor");
            }
        }

        public Color ProgramPickerColor
        {
            get => _ProgramPickerColor;
            set
            {
                _ProgramPickerColor = value;
                onPropChange("ProgramPickerColor");
            }
        }

        public bool VenueLocationEnabled
        {
            get => _VenueLocationEnabled;
            set
            {
                _VenueLocationEnabled = value;
                onPropChange("VenueLocationEnabled");
            }
        }

        public Color VenueLocationBGColor
        {
            get => _VenueLocationBGColor;
            set
            {
                _VenueLocationBGColor = value;
                onPropChange("VenueLocationBGColor");
            }
        }

        /// <summary>
        /// Top of the picker cascade; assigning the same object again is ignored. While editing in
        /// place (any action except Reschedule), it only records the value, which lets the
        /// constructor fill one-item lists without fetching. Otherwise it empties the three child
        /// lists. It then fetches the school's activities if its cache entry is still empty, or
        /// reuses the cache and selects the first entry, the activity placeholder.
        /// </summary>
        public IDValuePair SelectedSchool
        {
            get
            {
                return _SelectedSchool;
            }
            set
            {
                if (_SelectedSchool == value)
                {
                    return;
                }
                _SelectedSchool = value;
                onPropChange("SelectedSchool");

                if (CommonHelper.AreStringsEqual(SelectedAction, "Reschedule") == false && App.EditMode_Schedule)
                {
                    return;

                }

                ActivityList_MS = new ObservableCollection<IDValuePair>();
                LevelList_MS = new ObservableCollection<IDValuePair>();
                ProgramsList_MS = new ObservableCollection<IDValuePair>();

                if (value != null)
                {
                    if (ActivityOfSchool[value].Count == 0)
                    {
                        getSportsOfSelectedSchool();
                    }
                    else
                    {
                        ActivityList_MS = ActivityOfSchool[value];
                        SelectedActivity_MS = ActivityList_MS.First();
                    }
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

        /// <summary>
        /// Second level of the cascade, with the same same-value and edit-mode early returns.
        /// Picking the placeholder disables the level, program and venue pickers and clears the
        /// location and venue lists. A real activity enables the level picker, reloads venue
        /// options for the school and activity, then fetches or reuses its levels.
        /// </summary>
        public IDValuePair SelectedActivity_MS
        {
            get
            {
                return _SelectedActivity_MS;
            }
            set
            {
                if (_SelectedActivity_MS == value)
                {
                    return;
                }
                _SelectedActivity_MS = value;
                onPropChange("SelectedActivity_MS");

                if (CommonHelper.AreStringsEqual(SelectedAction, "Reschedule") == false && App.EditMode_Schedule)
                {
                    return;

                }

                LevelList_MS = new ObservableCollection<IDValuePair>();
                ProgramsList_MS = new ObservableCollection<IDValuePair>();

                if (value == null)
                {
                    return;
                }

                if (CommonHelper.AreStringsEqual(value.Value, Constants.PICK_AN_ACTIVITY))
                {
                    LevelEnabled = false;
                    LevelPickerColor = AppColors.DISABLE_GRAY_COLOR;
                    ProgramEnabled = false;
                    ProgramPickerColor = AppColors.DISABLE_GRAY_COLOR;
                    VenueLocationEnabled = false;
                    VenueLocationBGColor = AppColors.DISABLE_GRAY_COLOR;
                    // Setting the location to null first skips its venue swap. Both lists are then
                    // replaced with empty ones, so the pickers show nothing.
                    SelectedLocation = null;
                    SelectedVenue = null;
                    VenueItemSource = new ObservableCollection<Venue>();
                    LocationItemSource = new ObservableCollection<string>();
                }
                else
                {

                    LevelEnabled = true;
                    LevelPickerColor = AppColors.PICKER_ENABLE_COLOR;
                    // Started without awaiting, so venue loading and the level lookup below run
                    // side by side.
                    GetSchedulePickerOptions();
                    if (LevelsOfActivity[value].Count == 0)
                    {
                        getLevelsOfSelectedSchoolAndSport();
                    }
                    else
                    {
                        LevelList_MS = LevelsOfActivity[value];
                        SelectedLevel = LevelList_MS.First();
                    }
                }
            }
        }

        public ObservableCollection<IDValuePair> ActivityList_MS
        {
            get => _ActivityList_MS;
            set
            {
                _ActivityList_MS = value;
                onPropChange("ActivityList_MS");
            }
        }

        /// <summary>
        /// Unlike the other hierarchy setters, it has no same-value or edit-mode check. Every
        /// assignment of a real team, including the constructor's one-item preset, therefore starts
        /// a privacy settings fetch that is not awaited.
        /// </summary>
        public IDValuePair SelectedProgram
        {
            get
            {
                return _SelectedProgram;
            }
            set
            {
                _SelectedProgram = value;

                if (value != null && value.ID != -1)
                {
                    GetTeamPrivacySettings();
                }

                onPropChange("SelectedProgram");

            }
        }

        public ObservableCollection<IDValuePair> ProgramsList_MS
        {
            get => _ProgramsList_MS;
            set
            {
                _ProgramsList_MS = value;
                onPropChange("ProgramsList_MS");
            }
        }

        /// <summary>
        /// Third level of the cascade. The level placeholder disables the program picker; a real
        /// level enables it and then fetches or reuses its programs. Unlike a change of activity, a
        /// change of level does not reload venues.
        /// </summary>
        public IDValuePair SelectedLevel
        {
            get
            {
                return _SelectedLevel;
            }
            set
            {
                if (_SelectedLevel == value)
                {
                    return;
                }
                _SelectedLevel = value;
                onPropChange("SelectedLevel");

                if (CommonHelper.AreStringsEqual(SelectedAction, "Reschedule") == false && App.EditMode_Schedule)
                {
                    return;

                }

                ProgramsList_MS = new ObservableCollection<IDValuePair>();

                if (value == null)
                {
                    return;
                }

                if (CommonHelper.AreStringsEqual(value.Value, Constants.PICK_A_LEVEL_STARTCASE))
                {
                    ProgramEnabled = false;
                    ProgramPickerColor = AppColors.DISABLE_GRAY_COLOR;
                }
                else
                {
                    ProgramEnabled = true;
                    ProgramPickerColor = AppColors.PICKER_ENABLE_COLOR;

                    if (ProgramsOfLevel[value].Count == 0)
                    {
                        getTeamsOfSelectedSchoolAndSportAndLevel();
                    }
                    else
                    {
                        ProgramsList_MS = ProgramsOfLevel[value];
                        SelectedProgram = ProgramsList_MS.First();
                    }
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
        /// Places the time on the start date and formats it with a 12-hour hh:mm tt pattern, so
        /// 15:05 gives "03:05 PM" in an English culture. The save payload sends this text for the
        /// three travel times.
        /// </summary>
        private string CreateTimeString(TimeSpan time)
        {
            var dt = StartDate.Add(time);
            return string.Format("{0 :hh:mm tt}", dt);
        }

        /// <summary>
        /// Parses a stored time string by placing it after the short date of DateTime's default
        /// value, in the current culture; callers use only the time of day. A failed parse leaves
        /// the default value, whose time of day is zero. For example, "3:45 PM" gives 15:45, and an
        /// empty string gives 00:00.
        /// </summary>
        private DateTime ConvertTime(string time)
        {
            DateTime convertTime;
            DateTime dtNow = new DateTime();
            DateTime.TryParse(dtNow.ToShortDateString() + " " + time, out convertTime);
            return convertTime;
        }

        /// <summary>
        /// Fetches the user's schools, registers each with an empty activity cache and publishes
        /// the list. It then picks a school: the preselected one when App.SchedulePreSelectedValues
        /// is set, otherwise the stored event's school, otherwise the first. Setting SelectedSchool
        /// starts the rest of the cascade. ShowActivity covers the call and is cleared on both the
        /// success and the error path.
        /// </summary>
        private async Task getMySchools()
        {
            if (await IsInternetAvailableAsync() == false)
            {
                return;
            }

            ShowActivity = true;
            try
            {
                var receive = await UserApiCallCoach.Get().GetSChools();
                if (receive != null)
                {

                    ObservableCollection<IDValuePair> tempSchoolList = new ObservableCollection<IDValuePair>();
                    foreach (IDValuePair schoolInfo in receive)
                    {
                        tempSchoolList.Add(schoolInfo);
                        ActivityOfSchool.Add(schoolInfo, new ObservableCollection<IDValuePair>());
                    }
                    SchoolList_MS = tempSchoolList;

                    if (App.SchedulePreSelectedValues == null)
                    {
                        if (_SelectedSchedule != null)
                        {
                            foreach (IDValuePair item in SchoolList_MS)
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
                        foreach (IDValuePair item in SchoolList_MS)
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
                App.GlobalLog(ex, NewRelicConstant.EDIT_EVENT_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_MY_SCHOOLS);
            }
            ShowActivity = false;
        }


        /// <summary>
        /// The selected school is captured before awaiting, and the reply is dropped if a different
        /// school was picked in the meantime, so a slow reply cannot fill the wrong list. The list
        /// starts with a placeholder of ID -1 and keeps only active activities. Each of those is
        /// registered with an empty level cache, and the finished list is cached under the school.
        /// </summary>
        private async Task getSportsOfSelectedSchool()
        {
            var school = SelectedSchool;
            if (await IsInternetAvailableAsync() == false)
            {
                return;
            }

            ShowActivity = true;
            try
            {
                var receive = await UserApiCallCoach.Get().GetSports(school.ID);
                if (receive != null && SelectedSchool == school)
                {

                    ObservableCollection<IDValuePair> tempActivityList = new ObservableCollection<IDValuePair>();

                    var pickAnActivity = new IDValuePair { ID = -1, Value = Constants.PICK_AN_ACTIVITY };
                    tempActivityList.Add(pickAnActivity);
                    foreach (IDValuePair activityInfo in receive)
                    {
                        if (activityInfo.Active)
                        {
                            tempActivityList.Add(activityInfo);
                            LevelsOfActivity.Add(activityInfo, new ObservableCollection<IDValuePair>());
                        }
                    }

                    ActivityList_MS = tempActivityList;
                    ActivityOfSchool[school] = ActivityList_MS;
                    if (App.SchedulePreSelectedValues == null)
                    {
                        if (_SelectedSchedule != null)
                        {
                            foreach (IDValuePair item in ActivityList_MS)
                            {
                                if (item.ID == _SelectedSchedule.SportID)
                                {
                                    SelectedActivity_MS = item;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // With exactly one real activity (a count of 2 including the
                            // placeholder), that activity is chosen automatically; otherwise the
                            // placeholder is shown. Example: placeholder plus one activity selects
                            // that activity, while placeholder plus two selects the placeholder.
                            SelectedActivity_MS = ActivityList_MS.Count == 2 ? ActivityList_MS.Last() : pickAnActivity;

                        }
                    }
                    else
                    {

                        // With preselected values, once preselection is disabled the default rule
                        // applies. A preselected SportID is matched by ID, and if no item matches,
                        // nothing is selected and the cascade stops. An ID of -1 applies the
                        // default rule and switches preselection off for the levels and programs
                        // that follow.
                        if (PickerPreselectedValsDisabled)
                        {
                            SelectedActivity_MS = ActivityList_MS.Count == 2 ? ActivityList_MS.Last() : pickAnActivity;
                        }
                        else if (App.SchedulePreSelectedValues.SportID != -1)
                        {
                            foreach (IDValuePair item in ActivityList_MS)
                            {
                                if (item.ID == App.SchedulePreSelectedValues.SportID)
                                {
                                    SelectedActivity_MS = item;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            SelectedActivity_MS = ActivityList_MS.Count == 2 ? ActivityList_MS.Last() : pickAnActivity;
                            PickerPreselectedValsDisabled = true;
                        }
                    }
                }
            }

            catch (Exception ex)
            {
                ShowActivity = false;
                App.GlobalLog(ex, NewRelicConstant.EDIT_EVENT_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_SPORTS_OF_SELECTED_SCHOOL);
            }
            ShowActivity = false;
        }
        /// <summary>
        /// Loads home and away venues for the selected school and activity, passing the stored
        /// event ID when editing. Both lists start with a "--/--" placeholder of ID -1, and the
        /// reply is read through its "away" and "home" keys. The location choices are then set to
        /// Home and Away, and the location is set, which swaps VenueItemSource, before the venue
        /// picker is enabled.
        /// </summary>
        private async Task GetSchedulePickerOptions()
        {
            if (await IsInternetAvailableAsync() == false)
            {
                return;
            }

            ShowActivity = true;
            try
            {
                var receive = await ScheduleApiCallCoach.Get().GetSchedulePickerOptions(SelectedSchool.ID, SelectedActivity_MS.ID, App.EditMode_Schedule == true ? App.SelectedSchedule.ID : 0);

                if (receive != null)
                {
                    _AwayVenues = new ObservableCollection<Venue>
                    {
                        new Venue { ID = -1, Address = string.Empty, Name = "--/--" }
                    };
                    _HomeVenues = new ObservableCollection<Venue>
                    {
                        new Venue { ID = -1, Address = string.Empty, Name = "--/--" }
                    };

                    foreach (Venue venue in receive["away"])
                    {
                        _AwayVenues.Add(venue);
                    }

                    foreach (Venue venue in receive["home"])
                    {
                        _HomeVenues.Add(venue);
                    }

                    LocationItemSource = new ObservableCollection<string>
                    {
                        "Home",
                        "Away"
                    };

                    if (App.EditMode_Schedule == true)
                    {

                        // The stored Location is compared with the string form of GameTypeEnum.H,
                        // and anything else is treated as Away. The venue search runs over
                        // VenueItemSource, which the SelectedLocation setter has just switched,
                        // and leaves SelectedVenue unchanged if no ID matches.
                        if (CommonHelper.AreStringsEqual(App.SelectedSchedule.Location, CommonHelper.ConvertToString(GameTypeEnum.H)))
                        {
                            SelectedLocation = "Home";
                            foreach (Venue item in VenueItemSource)
                            {
                                if (item.ID == App.SelectedSchedule.HomeVenueID)
                                {
                                    SelectedVenue = item;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            SelectedLocation = "Away";

                            foreach (Venue item in VenueItemSource)
                            {
                                if (item.ID == App.SelectedSchedule.AwayVenueID)
                                {
                                    SelectedVenue = item;
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        SelectedLocation = "Home";
                    }

                    VenueLocationEnabled = true;
                    VenueLocationBGColor = AppColors.PICKER_ENABLE_COLOR;
                }
            }

            catch (Exception ex)
            {
                ShowActivity = false;
                App.GlobalLog(ex, NewRelicConstant.EDIT_EVENT_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_SCHEDULE_PICKER_OPTIONS);
            }
            ShowActivity = false;
        }

        /// <summary>
        /// Mirror of the activity fetch, for levels. It captures the activity so a stale reply can
        /// be dropped, and prefixes a level placeholder. Levels are not filtered by an active flag,
        /// and each is registered with an empty program cache. The level is then selected by
        /// preselected ID, by the stored LevelID, or by the one-real-item rule.
        /// </summary>
        private async Task getLevelsOfSelectedSchoolAndSport()
        {
            var activity = SelectedActivity_MS;
            if (await IsInternetAvailableAsync() == false)
            {
                return;
            }

            ShowActivity = true;
            try
            {
                var receive = await UserApiCallCoach.Get().GetLevels(SelectedSchool.ID, activity.ID);
                if (receive != null && SelectedActivity_MS == activity)
                {
                    ObservableCollection<IDValuePair> tempLevelList = new ObservableCollection<IDValuePair>();
                    if (receive.Count >= 0)
                    {
                        var pickALevel = new IDValuePair { ID = -1, Value = AppResources.PickALevel };
                        tempLevelList.Add(pickALevel);
                        foreach (IDValuePair levelInfo in receive)
                        {
                            tempLevelList.Add(levelInfo);
                            ProgramsOfLevel.Add(levelInfo, new ObservableCollection<IDValuePair>());
                        }

                        LevelList_MS = tempLevelList;
                        // Levels are cached under the activity they were fetched for, so picking
                        // that activity again reuses them.
                        LevelsOfActivity[activity] = LevelList_MS;
                        if (App.SchedulePreSelectedValues == null)
                        {
                            if (_SelectedSchedule != null)
                            {
                                foreach (IDValuePair item in LevelList_MS)
                                {
                                    if (item.ID == _SelectedSchedule.LevelID)
                                    {
                                        SelectedLevel = item;
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                SelectedLevel = LevelList_MS.Count == 2 ? LevelList_MS.Last() : pickALevel;
                            }
                        }
                        else
                        {
                            if (PickerPreselectedValsDisabled)
                            {
                                SelectedLevel = LevelList_MS.Count == 2 ? LevelList_MS.Last() : pickALevel;
                            }
                            else if (App.SchedulePreSelectedValues.LevelID != -1)
                            {
                                foreach (IDValuePair item in LevelList_MS)
                                {
                                    if (item.ID == App.SchedulePreSelectedValues.LevelID)
                                    {
                                        SelectedLevel = item;
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                SelectedLevel = LevelList_MS.Count == 2 ? LevelList_MS.Last() : pickALevel;
                                PickerPreselectedValsDisabled = true;
                            }
                        }
                    }
                }
            }

            catch (Exception ex)
            {
                ShowActivity = false;
                App.GlobalLog(ex, NewRelicConstant.EDIT_EVENT_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_LEVELS_OF_SELECTED_SCHOOL_AND_SPORT);
            }
            ShowActivity = false;
        }

        /// <summary>
        /// Last step of the cascade. It checks the captured level against the current one, builds
        /// the program list with its placeholder and caches it under the level. Programs get no
        /// cache entries of their own, since no picker sits below them.
        /// </summary>
        private async Task getTeamsOfSelectedSchoolAndSportAndLevel()
        {
            var level = SelectedLevel;
            if (await IsInternetAvailableAsync() == false)
            {
                return;
            }


            ShowActivity = true;
            try
            {
                var receive = await UserApiCallCoach.Get().GetTeams(SelectedSchool.ID, SelectedActivity_MS.ID, level.ID);
                if (receive != null && SelectedLevel == level)
                {
                    ObservableCollection<IDValuePair> tempProgrammList = new ObservableCollection<IDValuePair>();
                    if (receive.Count >= 0)
                    {
                        var pickAProgram = new IDValuePair { ID = -1, Value = AppResources.PickAProgram };
                        tempProgrammList.Add(pickAProgram);
                        foreach (IDValuePair teamInfo in receive)
                        {
                            tempProgrammList.Add(teamInfo);
                        }
                        ProgramsList_MS = tempProgrammList;
                        ProgramsOfLevel[level] = ProgramsList_MS;
                        if (App.SchedulePreSelectedValues == null)
                        {
                            if (_SelectedSchedule != null)
                            {
                                foreach (IDValuePair item in ProgramsList_MS)
                                {
                                    if (item.ID == _SelectedSchedule.TeamID)
                                    {
                                        SelectedProgram = item;
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                SelectedProgram = ProgramsList_MS.Count == 2 ? ProgramsList_MS.Last() : pickAProgram;
                            }
                        }
                        else
                        {
                            if (PickerPreselectedValsDisabled)
                            {
                                SelectedProgram = ProgramsList_MS.Count == 2 ? ProgramsList_MS.Last() : pickAProgram;
                            }
                            else if (App.SchedulePreSelectedValues.TeamID != -1)
                            {
                                foreach (IDValuePair item in ProgramsList_MS)
                                {
                                    if (item.ID == App.SchedulePreSelectedValues.TeamID)
                                    {
                                        SelectedProgram = item;
                                        // Matching the preselected team is the point where
                                        // preselection has been fully applied, so it is switched
                                        // off and later changes use the default rules.
                                        PickerPreselectedValsDisabled = true;
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                SelectedProgram = ProgramsList_MS.Count == 2 ? ProgramsList_MS.Last() : pickAProgram;
                                PickerPreselectedValsDisabled = true;
                            }
                        }
                    }
                }
            }

            catch (Exception ex)
            {
                ShowActivity = false;
                App.GlobalLog(ex, NewRelicConstant.EDIT_EVENT_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_TEAMS_OF_SELECTED_SCHOOL_AND_SPORT_AND_LEVEL);
            }
            ShowActivity = false;
        }
        #endregion

        #region Game Attachment
        public bool HasGameAttachment
        {
            get => _hasGameAttachment;
            set
            {
                _hasGameAttachment = value;
                onPropChange("HasGameAttachment");
            }
        }

        /// <summary>
        /// Downloads the attachment PDF into the temp folder under a fixed name the first time it
        /// is needed, then opens it. A null attachment ID does nothing. A failed download shows an
        /// alert and leaves pdfDownloaded false, so the next tap retries. App.SelectedPDFURI and
        /// App.ReadyToCleanPdfTempFolder are set just before the file is opened with the game
        /// attachment type.
        /// </summary>
        public Command OpenGameAttachmentCommand =>
            _openGameAttachmentCommand ?? (_openGameAttachmentCommand = new Command(async () =>
            {
                try
                {
                    if (await IsInternetAvailableAsync() == false)
                    {
                        return;
                    }

                    if (_SelectedSchedule.GameAttachmentId == null)
                    {
                        return;
                    }

                    string FileLocalLocation = App.Utility.GetFilePathFromFolderPathAndFileName(storePath, "GameAttachment.pdf");


                    if (pdfDownloaded == false)
                    {
                        ShowLoading();
                        var fileDownload = await ScheduleApiCallCoach.Get().GetGameAttachment(_SelectedSchedule, FileLocalLocation);
                        HideLoading();


                        if (fileDownload == true)
                        {
                            pdfDownloaded = true;
                        }
                        else
                        {

                            this.SimpleAlert(AppResources.ErrorWhileDownloadingPdf);
                            return;
                        }
                    }

                    App.SelectedPDFURI = FileLocalLocation;
                    App.ReadyToCleanPdfTempFolder = false;
                    Constants.OpenFile(FileLocalLocation, Constants.GAME_ATTACHMENT_PDF, false);


                }
                catch (Exception ex)
                {
                    App.GlobalLog(ex, NewRelicConstant.EDIT_EVENT_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.OPEN_GAME_ATTACHMENT_COMMAND);
                }
            }));

        /// <summary>
        /// Deletes the attachment after the user confirms. Only a response whose string form equals
        /// "success" counts; anything else shows an error and keeps the attachment shown. On
        /// success the local flag is cleared, and RefreshTargetGame clears the attachment ID on the
        /// copies of this event held by other pages.
        /// </summary>
        public Command DeleteGameAttachmentCommand =>
            _deleteGameAttachmentCommand ?? (_deleteGameAttachmentCommand = new Command(async () =>
            {
                try
                {
                    if (await IsInternetAvailableAsync() == false)
                    {
                        return;
                    }

                    if (!await UserDialogs.Instance.ConfirmAsync(AppResources.PleaseConfirmYouWouldLikeToDeleteThisAttachment, AppResources.Alert, AppResources.Confirm, AppResources.Cancel))
                    {
                        return;
                    }

                    ShowLoading();

                    var response = await ScheduleApiCallCoach.Get().DeleteGameAttachment(_SelectedSchedule);


                    HideLoading();


                    if (CommonHelper.ConvertToString(response) == null || CommonHelper.AreStringsEqual(CommonHelper.ConvertToString(response), "success") == false)
                    {

                        SimpleAlert(AppResources.ErrorWhiledeletingPdfFile);
                        return;
                    }

                    HasGameAttachment = false;

                    RefreshTargetGame();

                    SimpleAlert(AppResources.PDFDeleted);
                }
                catch (Exception ex)
                {
                    App.GlobalLog(ex, NewRelicConstant.EDIT_EVENT_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.DELETE_GAME_ATTACHMENT_COMMAND);
                }
            }));
        #endregion

        #region Help Methods

        /// <summary>
        /// Finds the main page and any schedule search results page on the navigation stack by type
        /// name. In each, it sets GameAttachmentId to null on the entry with the stored event's ID,
        /// so those lists reflect the deletion without a reload. A missing page or entry is
        /// skipped, and errors are logged.
        /// </summary>
        private void RefreshTargetGame()
        {
            try
            {

                var pages = Application.Current.MainPage.Navigation.NavigationStack;

                var mainPage = pages.Where(p => CommonHelper.AreStringsEqual(p.GetType().Name, "MainPage")).FirstOrDefault();
                if (mainPage != null)
                {
                    var targetGame = (mainPage.BindingContext as MainPageModel).EventListItemSource.Where(g => g.ID == _SelectedSchedule.ID).FirstOrDefault();

                    if (targetGame != null)
                    {
                        targetGame.GameAttachmentId = null;
                    }
                }

                var resultPage = pages.Where(p => CommonHelper.AreStringsEqual(p.GetType().Name, "ScheduleSearchResultPage")).FirstOrDefault();
                if (resultPage != null)
                {
                    var targetGame = (resultPage.BindingContext as ScheduleSearchDetailPageModel).ScheduleList.Where(g => g.ID == _SelectedSchedule.ID).FirstOrDefault();
                    if (targetGame != null)
                    {
                        targetGame.GameAttachmentId = null;
                    }
                }

            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.EDIT_EVENT_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.REFRESH_TARGET_GAME);
            }
        }
        #endregion
    }
}
