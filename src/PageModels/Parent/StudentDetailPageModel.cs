/*
 * Drives a parent's detail screen for one student. The constructor sets default headers, section
 * toggle states and list heights, then starts loading the student's teams and upcoming events;
 * OnAppearing loads the forms each time the page shows. Form loading splits one server list into
 * regular, online and health forms and picks a district GUID from those results or from a fallback
 * lookup. It then runs the eligibility, healthcare-partner logo and state-form requests, which
 * depend on that GUID. A single toggle command opens or closes each section, recomputes that
 * section's height from its item count and raises AddOrRemoveHeight so the view can resize.
 */
using RalriVio.Enums;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using RalriVio.Models;
using RalriVio.Models.APIModel;
using RalriVio.PageModels.Shared;
using RalriVio.PublicApiCall;
using RalriVio.Pages.Parent;
using Microsoft.AppCenter.Crashes;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.ApplicationModel;
using Newtonsoft.Json;

namespace RalriVio.PageModels.Parent
{
    /// <summary>
    /// Every bindable property setter here calls onPropChange so the view refreshes. Section
    /// heights are computed in this class from item counts in units of FORMS_LIST_HEIGHT, plus
    /// fixed header or footer amounts, and are then pushed to the view through these properties.
    /// </summary>
    public class StudentDetailPageModel : BasePageModel
    {
        #region Properties

        public delegate void EventAction();

        /// <summary>
        /// Raised with no arguments at the end of each ViewCloseCommand run. Subscribers must read
        /// the height properties themselves to learn the new sizes.
        /// </summary>
        public event EventAction AddOrRemoveHeight;

        /// <summary>
        /// Becomes true on the first GetStudentFormMini run. Later runs, one per OnAppearing, skip
        /// the full AdjustFormUI/AdjustHealthFormUI and toggle pass and refresh only the
        /// online-forms sizing.
        /// </summary>
        private bool _isPageAlreadyLoad = false;

        /// <summary>
        /// Static, so the last form URL resolved by FormTappedCmd is shared by every instance of
        /// this page model and is kept after the page goes away.
        /// </summary>
        public static string PageUrl = string.Empty;

        /// <summary>
        /// Compared with a state form's ShowColor in GetStudentStateForms: a match gives the status
        /// "Approved" and anything else gives "Rejected".
        /// </summary>
        string APPROVED_COLOR_STRING = AppColors.APPROVED_COLOR_STRING;

        /// <summary>
        /// The row unit behind most section sizes. A list is usually count × 60, so 3 teams give
        /// 180. Empty sections reserve a single 60-unit row so their footer text has room.
        /// </summary>
        private const int FORMS_LIST_HEIGHT = 60;

        /// <summary>
        /// Set in the constructor to a temp folder. GetHealthCareLogo joins it with the logo file
        /// name to get the path the logo download is written to.
        /// </summary>
        private string _storePath = string.Empty;

        #endregion

        /// <summary>
        /// StudentMini is the source of every student id, district id and name that the later API
        /// calls and page pushes use, so it must be assigned before GetTeamModels starts.
        /// </summary>
        public StudentDetailPageModel(StudentCell s) : base(true)
        {
            IsNotRootPage = true;
            ShowLogo = false;
            ShowTitle = true;
            StudentMini = s;
            // Only the first whitespace-separated word of the name goes into the headers, and
            // RemoveEmptyEntries skips leading or doubled spaces, so " Ana  Ruiz" gives "Ana". The
            // name must contain at least one non-space character for First() to return a value.
            string[] nameSplit = s.Name.Split(new[] { " " }, StringSplitOptions.RemoveEmptyEntries);
            string firstName = nameSplit.First();
            Next5EventHeaderText = firstName + AppResources.NextXEvents;
            // This starts as the first name alone. GetTeamModels appends the possessive and
            // schedules suffix to it, so the value must be set before that load runs.
            ScheduleHeaderText = firstName;
            FormsHeaderText = AppResources.FormsTitleCase;
            EligibilityHeaderText = AppResources.Eligibility;
            // For each section, rotation -90 with the text Close means open, and rotation 90 with
            // the text View means closed. ViewCloseCommand tests only the rotation, so text and
            // rotation must always be set as a pair.
            ViewCloseN5EText = AppResources.Close;
            ViewCloseN5ERotation = -90;
            ViewCloseTMListText = AppResources.Close;
            ViewCloseTMListRotation = -90;
            ViewCloseFormsListText = AppResources.Close;
            ViewCloseFormsListRotation = -90;
            ViewCloseHealthFormsListText = AppResources.Close;
            ViewCloseHealthFormsListRotation = -90;
            // Eligibility is the only section that starts closed, with View text, rotation 90 and
            // a height of 0 set just below.
            ViewCloseEligibilityListText = AppResources.View;
            ViewCloseEligibilityListRotation = 90;
            Next5Events = new ObservableCollection<ScheduleCell>();
            TMlist = new ObservableCollection<TeamModel>();
            StudentEligibilityList = new ObservableCollection<AthleteSportMobile>();
            // The team and event lists start one row high until GetTeamModels replaces these
            // heights with values based on real counts.
            TMlistHeight = FORMS_LIST_HEIGHT;
            Next5EventListHeight = FORMS_LIST_HEIGHT;
            Next5EventsFooterVisible = true;
            Next5EventsFooterHeight = FORMS_LIST_HEIGHT;
            Next5EventsFooterText = string.Empty;
            IsNext5EventFrameVisible = true;
            IsTMListFrameVisible = true;
            // Started without await, so the constructor finishes while teams and events load. The
            // method runs synchronously only until its first awaited call, and the remaining setup
            // below usually completes before its results arrive.
            GetTeamModels();
            EligibilityListHeight = 0;
            StudentFormsListVisible = false;
            StudentOnlineFormsListVisible = false;
            FormsListHeight = FORMS_LIST_HEIGHT;
            OnlineFormsListHeight = FORMS_LIST_HEIGHT;
            FormsListFooterVisible = true;
            FormsListFooterHeight = FORMS_LIST_HEIGHT;
            FormsListFooterText = string.Empty;
            FormsListFooterTextColor = AppColors.FORMS_LIST_FOOTER_TEXT_COLOR_GREY;
            StudentHealthFormsList = new ObservableCollection<StudentFormMiniCell>();
            StudentFormsList = new ObservableCollection<StudentFormMiniCell>();
            StudentOnlineFormsList = new ObservableCollection<StudentFormMiniCell>();
            ShowHealth = true;
            // Creates the folder the healthcare-partner logo is downloaded into.
            _storePath = App.Utility.CreateTempFolder("InjuryFiles");
            // Both form heights are set to one row above and then to 0 here, so the forms sections
            // start with no height. Setting OnlineFormsListHeight to 0 also sets
            // ShowAndHideListFooter to false through its setter.
            FormsListHeight = 0.0;
            OnlineFormsListHeight = 0.0;
        }

        /// <summary>
        /// Being async void, this returns to its caller at the first await. Forms reload every time
        /// the page appears, and any failure inside GetStudentFormMini is caught and logged there.
        /// </summary>
        public override async void OnAppearing(params object[] o)
        {
            base.OnAppearing(o);
            await GetStudentFormMini();
        }

        #region Bind Health care Logo

        /// <summary>
        /// The link HealthCareLogoTappedCommand opens. It is set only when the form-link response
        /// carries a logo name, so without a logo the tap does nothing.
        /// </summary>
        private string HealthcarePartnerURL = string.Empty;

        /// <summary>
        /// False from the constructor onward. Only a non-null logo download in GetHealthCareLogo
        /// sets it to true; an empty logo name or any exception sets it back to false.
        /// </summary>
        public bool ShowLogo
        {
            get => _showLogo;
            set
            {
                _showLogo = value;
                onPropChange(nameof(ShowLogo));
            }
        }
        private bool _showLogo;


        /// <summary>
        /// Needs DistrictGuid, so GetStudentFormMini calls it only after choosing the GUID. With no
        /// internet or a null response, ShowLogo keeps its current value. An empty logo name hides
        /// the logo; otherwise the partner URL is stored and the logo is downloaded.
        /// </summary>
        private async Task GetStudentFormLink()
        {
            try
            {
                if (!await IsInternetAvailableAsync()) return;
                var response = await StudentApiCallPublic.Get().GetStudentFormLink(CommonHelper.ConvertToString(DistrictGuid));
                if (response != null)
                {
                    if (!string.IsNullOrEmpty(response.HealthcarePartnerLogo))
                    {
                        // A missing URL is stored as empty, which makes
                        // HealthCareLogoTappedCommand ignore taps on the logo.
                        HealthcarePartnerURL = string.IsNullOrEmpty(response.HealthcarePartnerURL) ? string.Empty : response.HealthcarePartnerURL;
                        await GetHealthCareLogo(response.HealthcarePartnerLogo);
                    }
                    else
                    {
                        ShowLogo = false;
                    }
                }
            }
            catch (Exception ex)
            {
                ShowLogo = false;
                App.GlobalLog(ex, $"{NewRelicConstant.STUDENT_DETAIL_PAGEMODEL}{NewRelicConstant.DOT}{NewRelicConstant.GET_STUDENT_FORM_LINK}");
            }
        }

        /// <summary>
        /// Downloads the logo file to a path inside _storePath and shows the returned bytes through
        /// ImgSrc. A null result leaves ShowLogo unchanged. HideLoading runs on both the success
        /// and the exception paths. The no-internet return comes before ShowLoading, so that path
        /// needs no hide.
        /// </summary>
        private async Task GetHealthCareLogo(string healthCareLogo)
        {
            try
            {
                if (!await IsInternetAvailableAsync()) return;
                ShowLoading();
                var filePath = App.Utility.GetFilePathFromFolderPathAndFileName(_storePath, healthCareLogo);

                var response = await StudentApiCallPublic.Get().GetHealthcarePartnerLogoDetails(healthCareLogo, filePath);
                if (response != null)
                {
                    ShowLogo = true;
                    ImgSrc = response;
                }
                HideLoading();
            }
            catch (Exception ex)
            {
                ShowLogo = false;
                HideLoading();
                App.GlobalLog(ex, $"{NewRelicConstant.STUDENT_DETAIL_PAGEMODEL}{NewRelicConstant.DOT}{NewRelicConstant.GET_HEALTH_CARE_LOGO}");
            }
        }

        /// <summary>
        /// Assigned once in the constructor. Read for ID, DistrictID, MaintItem_ID, Name,
        /// SchoolName and DefaultDateFormat throughout the page model.
        /// </summary>
        public StudentCell StudentMini { get; set; }

        #endregion

        #region Show/Hide Next 5 Events

        private Command _viewCloseCommand = null;

        /// <summary>
        /// The parameter is converted to an int and matched against the five section constants; any
        /// other value changes nothing but still raises AddOrRemoveHeight. An open section
        /// (rotation -90) collapses to height 0. A closed one reopens and has its height
        /// recomputed, so 3 eligibility items give 180.
        /// </summary>
        public Command ViewCloseCommand => _viewCloseCommand ?? (_viewCloseCommand = new Command((e) =>
        {
            switch (CommonHelper.ConvertToInteger(e))
            {
                // When this section reopens, its height is Next5Events.Count × 60 with no footer
                // row, so reopening it with zero events gives a height of 0.
                case OpenCloseView:
                    if (ViewCloseN5ERotation == -90)
                    {
                        ViewCloseN5ERotation = 90;
                        ViewCloseN5EText = AppResources.View;
                        Next5EventListHeight = 0;
                    }
                    else
                    {
                        ViewCloseN5ERotation = -90;
                        ViewCloseN5EText = AppResources.Close;
                        Next5EventListHeight = Next5Events.Count * FORMS_LIST_HEIGHT;
                    }
                    break;
                case OpenCloseViewList:
                    if (ViewCloseTMListRotation == -90)
                    {
                        ViewCloseTMListRotation = 90;
                        ViewCloseTMListText = AppResources.View;
                        TMlistHeight = 0;
                    }
                    else
                    {
                        ViewCloseTMListRotation = -90;
                        ViewCloseTMListText = AppResources.Close;
                        TMlistHeight = TMlist.Count * FORMS_LIST_HEIGHT;
                    }
                    break;
                // Closing hides both the regular and the online forms lists. Reopening hands off
                // to AdjustFormUI, which recomputes both heights and the footer from the current
                // lists.
                case FormListView:
                    if (ViewCloseFormsListRotation == -90)
                    {
                        ViewCloseFormsListRotation = 90;
                        ViewCloseFormsListText = AppResources.View;
                        FormsListHeight = 0;
                        OnlineFormsListHeight = 0;
                    }
                    else
                    {
                        ViewCloseFormsListRotation = -90;
                        ViewCloseFormsListText = AppResources.Close;
                        AdjustFormUI();
                    }
                    break;
                // Reopening calls AdjustHealthFormUI without awaiting it. Its heights and footer
                // are set before its first await, so they apply at once, while its ShowHealth
                // lookup finishes later.
                case HealthListView:
                    if (ViewCloseHealthFormsListRotation == -90)
                    {
                        ViewCloseHealthFormsListRotation = 90;
                        ViewCloseHealthFormsListText = AppResources.View;
                        HealthFormsListHeight = 0;
                    }
                    else
                    {
                        ViewCloseHealthFormsListRotation = -90;
                        ViewCloseHealthFormsListText = AppResources.Close;
                        AdjustHealthFormUI();
                    }
                    break;
                case EligibilityListView:
                    if (ViewCloseEligibilityListRotation == -90)
                    {
                        ViewCloseEligibilityListRotation = 90;
                        ViewCloseEligibilityListText = AppResources.View;
                        EligibilityListHeight = 0;
                    }
                    else
                    {
                        ViewCloseEligibilityListRotation = -90;
                        ViewCloseEligibilityListText = AppResources.Close;
                        EligibilityListHeight = StudentEligibilityList.Count * FORMS_LIST_HEIGHT;
                    }
                    break;
            }
            // Raised after every toggle, including the ones run from the load methods, which may
            // run before the page has subscribed.
            AddOrRemoveHeight?.Invoke();
        }));

        private Command _healthCareLogoTappedCommand = null;

        /// <summary>
        /// Opens the partner URL with the system launcher and sets App.IsPowerByLogoClicked just
        /// before. Does nothing offline or when no URL was stored.
        /// </summary>
        public Command HealthCareLogoTappedCommand => _healthCareLogoTappedCommand ?? (_healthCareLogoTappedCommand = new Command(async e =>
        {
            if (!await IsInternetAvailableAsync()) return;
            if (!string.IsNullOrEmpty(HealthcarePartnerURL))
            {
                App.IsPowerByLogoClicked = true;
                await Launcher.OpenAsync(HealthcarePartnerURL);
            }
        }));

        /// <summary>
        /// Section keys for ViewCloseCommand. The load methods pass these values directly, and any
        /// other caller must send the same numbers for a toggle to happen.
        /// </summary>
        private const int OpenCloseView = 0;
        private const int OpenCloseViewList = 1;
        private const int FormListView = 2;
        private const int HealthListView = 3;
        private const int EligibilityListView = 4;

        /// <summary>
        /// Raw image bytes of the healthcare-partner logo, set only by GetHealthCareLogo.
        /// </summary>
        public byte[] ImgSrc
        {
            get => _imgSrc;
            set
            {
                _imgSrc = value;
                onPropChange(nameof(ImgSrc));
            }
        }
        private byte[] _imgSrc;

        public string ViewCloseN5EText
        {
            get => _viewCloseN5EText;
            set
            {
                _viewCloseN5EText = value;
                onPropChange(nameof(ViewCloseN5EText));
            }
        }
        private string _viewCloseN5EText;

        public double ViewCloseN5ERotation
        {
            get => _viewCloseN5ERotation;
            set
            {
                _viewCloseN5ERotation = value;
                onPropChange(nameof(ViewCloseN5ERotation));
            }
        }
        private double _viewCloseN5ERotation;

        /// <summary>
        /// Has no change notification. It is set once in the constructor from the first name.
        /// </summary>
        public string Next5EventHeaderText { get; set; }

        #endregion

        /// <summary>
        /// Expects a non-null ScheduleCell with a non-null Gender. Pushes the game detail page with
        /// the event and a title built as sport, upper-cased gender and level, for example "Soccer
        /// (GIRLS) - Varsity".
        /// </summary>
        public Command EventTapCommand => _eventTapCommand ?? (_eventTapCommand = new Command(async (e) =>
        {
            if (!await IsInternetAvailableAsync()) return;
            SelectedEvent = e as ScheduleCell;
            Push(".Parent.GameDetailPageModel", true, new object[] { SelectedEvent, $"{SelectedEvent.SportName} ({SelectedEvent.Gender.ToUpper()}) - {SelectedEvent.LevelName}" }, null, true, false);
        }));

        private Command _eventTapCommand = null;

        public ScheduleCell SelectedEvent
        {
            get => _selectedEvent;
            set
            {
                _selectedEvent = value;
                onPropChange(nameof(SelectedEvent));
            }
        }
        private ScheduleCell _selectedEvent = null;

        /// <summary>
        /// GetTeamModels replaces this collection as a whole rather than editing it, and the
        /// setter's notification makes the view rebind to the new list.
        /// </summary>
        public ObservableCollection<ScheduleCell> Next5Events
        {
            get => _next5Events;
            set
            {
                _next5Events = value;
                onPropChange(nameof(Next5Events));
            }
        }
        private ObservableCollection<ScheduleCell> _next5Events = null;

        public double Next5EventListHeight
        {
            get => _next5EventListHeight;
            set
            {
                _next5EventListHeight = value;
                onPropChange(nameof(Next5EventListHeight));
            }
        }
        private double _next5EventListHeight;

        public double Next5EventsFooterHeight
        {
            get => _next5EventsFooterHeight;
            set
            {
                _next5EventsFooterHeight = value;
                onPropChange(nameof(Next5EventsFooterHeight));
            }
        }
        private double _next5EventsFooterHeight;


        /// <summary>
        /// Shown only when no upcoming events were found, together with a 60-unit footer height and
        /// the no-upcoming-events text.
        /// </summary>
        public bool Next5EventsFooterVisible
        {
            get => _next5EventsFooterVisible;
            set
            {
                _next5EventsFooterVisible = value;
                onPropChange(nameof(Next5EventsFooterVisible));
            }
        }
        private bool _next5EventsFooterVisible = false;

        public string Next5EventsFooterText
        {
            get => _next5EventsFooterText;
            set
            {
                _next5EventsFooterText = value;
                onPropChange(nameof(Next5EventsFooterText));
            }
        }
        private string _next5EventsFooterText;

        /// <summary>
        /// Set to false by GetTeamModels when no upcoming events remain after filtering.
        /// </summary>
        public bool IsNext5EventFrameVisible
        {
            get => _isNext5EventFrameVisible;
            set
            {
                _isNext5EventFrameVisible = value;
                onPropChange(nameof(IsNext5EventFrameVisible));
            }
        }
        private bool _isNext5EventFrameVisible = false;

        public string ViewCloseTMListText
        {
            get => _viewCloseTMListText;
            set
            {
                _viewCloseTMListText = value;
                onPropChange(nameof(ViewCloseTMListText));
            }
        }
        private string _viewCloseTMListText = null;

        public double ViewCloseTMListRotation
        {
            get => _viewCloseTMListRotation;
            set
            {
                _viewCloseTMListRotation = value;
                onPropChange(nameof(ViewCloseTMListRotation));
            }
        }
        private double _viewCloseTMListRotation;



        /// <summary>
        /// Set to false by GetTeamModels when the student has no teams.
        /// </summary>
        public bool IsTMListFrameVisible
        {
            get => _isTMListFrameVisible;
            set
            {
                _isTMListFrameVisible = value;
                onPropChange(nameof(IsTMListFrameVisible));
            }
        }
        private bool _isTMListFrameVisible = false;

        /// <summary>
        /// One request returns the student's teams with their events. The teams fill TMlist. All
        /// teams' events are pooled, filtered to those starting now or later, sorted by start and
        /// cut to five to fill Next5Events. With no internet, the constructor defaults stay as they
        /// are.
        /// </summary>
        private async Task GetTeamModels()
        {
            try
            {
                if (!await IsInternetAvailableAsync()) return;
                ShowLoading();
                var response = await GroupApiCallPublic.Get().GetTeamsByStudentID(
                    CommonHelper.ConvertToString(StudentMini.ID),
                    CommonHelper.ConvertToString(StudentMini.DefaultDateFormat)
                );
                // An empty response skips all list and header work, so the one-row defaults set in
                // the constructor remain.
                if (!string.IsNullOrEmpty(response))
                {
                    var json = JsonConvert.DeserializeObject<TeamResultsModel>(response);
                    ObservableCollection<TeamModel> results = new ObservableCollection<TeamModel>();
                    var tempList = new List<ScheduleModel>();
                    // When Results is null, the team list ends up empty and no events are pooled.
                    if (json?.Results != null)
                    {
                        foreach (TeamModel item in json.Results)
                        {
                            results.Add(item);
                            tempList.AddRange(item.Events);
                        }
                    }

                    TMlist = results;
                    // For example, 4 teams give 240, and 0 teams give 0 with the frame hidden.
                    TMlistHeight = TMlist.Count * FORMS_LIST_HEIGHT;
                    IsTMListFrameVisible = TMlist.Count > 0;

                    // The team section starts open, so this toggle closes it: rotation becomes 90,
                    // the text becomes View and TMlistHeight becomes 0, replacing the height just
                    // computed. Opening it later restores count × 60.
                    ViewCloseCommand.Execute(OpenCloseViewList);

                    // Header and event failures are caught here and sent to Crashes only, so
                    // execution still reaches HideLoading.
                    try
                    {
                        if (json.Results != null && json.Results.FirstOrDefault() != null)
                        {
                            // With year text, the header becomes, for "Ana", "Ana's <year text>
                            // <Schedules>". If the first team has no year text, the header stays
                            // as the first name alone. With no teams at all, it becomes "Ana's
                            // <Schedules>".
                            if (!string.IsNullOrEmpty(json.Results.FirstOrDefault().ScheduleYearText))
                                ScheduleHeaderText =
                                    $"{ScheduleHeaderText}'s {json.Results.FirstOrDefault().ScheduleYearText} {AppResources.Schedules}";
                        }
                        else
                        {
                            ScheduleHeaderText = $"{ScheduleHeaderText}'s {AppResources.Schedules}";
                        }

                        // Takes the current UTC time converted to the "US/Central" zone id. An
                        // event is kept only when its start, converted to device local time, is at
                        // or after that value. If the zone id cannot be resolved, the inner catch
                        // handles it.
                        var today = TimeZoneInfo.ConvertTimeBySystemTimeZoneId(DateTime.UtcNow, "US/Central");
                        tempList = tempList.Where(e => e.StartDateTimeOffset.HasValue &&
                                                       e.StartDateTimeOffset.Value.LocalDateTime >= today).ToList();
                        // Value cannot be null here because the filter above dropped every event
                        // without a start.
                        tempList = tempList.OrderBy(e => e.StartDateTimeOffset.Value.LocalDateTime).ToList();
                        ObservableCollection<ScheduleCell> tempEvents = new ObservableCollection<ScheduleCell>();
                        // Takes at most five events. For example, 8 future events give the five
                        // earliest, and 2 give both.
                        for (int i = 0; i < tempList.Count && i < 5; i++)
                        {
                            tempEvents.Add(ScheduleCell.ConvertToScheduleCell(tempList[i]));
                        }

                        Next5Events = tempEvents;
                        // With events, the height is count × 60 and the footer is hidden. Without
                        // events, one 60-unit row is kept for the no-upcoming-events footer and
                        // the frame is hidden.
                        if (Next5Events.Count > 0)
                        {
                            Next5EventListHeight = Next5Events.Count * FORMS_LIST_HEIGHT;
                            Next5EventsFooterVisible = false;
                            Next5EventsFooterHeight = 0;
                            Next5EventsFooterText = string.Empty;
                            IsNext5EventFrameVisible = true;
                        }
                        else
                        {
                            Next5EventListHeight = FORMS_LIST_HEIGHT;
                            Next5EventsFooterVisible = true;
                            Next5EventsFooterHeight = FORMS_LIST_HEIGHT;
                            Next5EventsFooterText = AppResources.NoUpcomingEventsAtThisTime;
                            IsNext5EventFrameVisible = false;
                        }
                        // This section also starts open, so the toggle collapses it to 0 and
                        // leaves it for the user to open.
                        ViewCloseCommand.Execute(OpenCloseView);
                    }
                    catch (Exception ex)
                    {
                        Crashes.TrackError(ex);
                    }
                }
                HideLoading();
            }
            catch (Exception ex)
            {
                HideLoading();
                // Exceptions carrying this deserialization message end the method quietly after
                // HideLoading. Every other exception is tracked and logged.
                if (ex.Message.Contains(
                        "Cannot deserialize the current JSON object (e.g. {\"name\":\"value\"}) into type 'System.Collections.Generic.List`1[LorvaRelParent.Classes.APIModel.ScheduleModel]'"))
                {
                    return;
                }

                Crashes.TrackError(ex);
                App.GlobalLog(ex, $"{NewRelicConstant.STUDENT_DETAIL_PAGEMODEL}{NewRelicConstant.DOT}{NewRelicConstant.GET_TEAM_MODELS}");
            }
        }

        public string ScheduleHeaderText
        {
            get => _scheduleHeaderText;
            set
            {
                _scheduleHeaderText = value;
                onPropChange(nameof(ScheduleHeaderText));
            }
        }

        public ObservableCollection<TeamModel> TMlist
        {
            get => _tMlist;
            set
            {
                _tMlist = value;
                onPropChange(nameof(TMlist));
            }
        }
        private ObservableCollection<TeamModel> _tMlist;
        public double TMlistHeight
        {
            get => _tMlistHeight;
            set
            {
                _tMlistHeight = value;
                onPropChange(nameof(TMlistHeight));
            }
        }
        private double _tMlistHeight;

        public TeamModel SelectedTeam
        {
            get => _selectedTeam;
            set
            {
                _selectedTeam = value;
                onPropChange(nameof(SelectedTeam));
            }
        }
        private TeamModel _selectedTeam;
        public string _scheduleHeaderText;

        /// <summary>
        /// Appends " (GENDER)" to the team's SportName unless it already ends with that suffix, so
        /// repeated taps do not stack it; "Soccer" with gender "boys" gives "Soccer (BOYS)". The
        /// TeamModel held in TMlist is changed in place. The page push then passes name, school,
        /// team and false.
        /// </summary>
        public Command ScheduleTapCommand => _scheduleTapCommand ?? (_scheduleTapCommand = new Command(async (e) =>
        {
            if (!await IsInternetAvailableAsync()) return;
            SelectedTeam = e as TeamModel;
            string genderSuffix = " (" + SelectedTeam.Gender.ToUpper() + ")";
            if (!SelectedTeam.SportName.EndsWith(genderSuffix))
                SelectedTeam.SportName = SelectedTeam.SportName + genderSuffix;
            Push(".Parent.TeamSchedulePageModel", true, new object[] { StudentMini.Name, StudentMini.SchoolName, SelectedTeam, false }, null, true, true);

        }));
        private Command _scheduleTapCommand = null;

        #region Show/Hide Eligibility

        public string ViewCloseEligibilityListText
        {
            get => _viewCloseEligibilityListText;
            set
            {
                _viewCloseEligibilityListText = value;
                onPropChange(nameof(ViewCloseEligibilityListText));
            }
        }
        private string _viewCloseEligibilityListText;

        public double ViewCloseEligibilityListRotation
        {
            get => _viewCloseEligibilityListRotation;
            set
            {
                _viewCloseEligibilityListRotation = value;
                onPropChange(nameof(ViewCloseEligibilityListRotation));
            }
        }
        private double _viewCloseEligibilityListRotation;

        public ObservableCollection<AthleteSportMobile> StudentEligibilityList
        {
            get => _studentEligibilityList;
            set
            {
                _studentEligibilityList = value;
                onPropChange(nameof(StudentEligibilityList));
            }
        }
        private ObservableCollection<AthleteSportMobile> _studentEligibilityList = null;

        public string EligibilityHeaderText { get; set; }

        public double EligibilityListHeight
        {
            get => _eligibilityListHeight;
            set
            {
                _eligibilityListHeight = value;
                onPropChange(nameof(EligibilityListHeight));
            }
        }
        private double _eligibilityListHeight;
        /// <summary>
        /// Empty until GetStudentFormMini picks it from the form results or the district lookup.
        /// The eligibility, form-link and state-form requests and the activities page all depend on
        /// it.
        /// </summary>
        public Guid DistrictGuid { get; set; }

        /// <summary>
        /// Has no internet check of its own. It flattens each group's SportLevelEligibility into
        /// the eligibility list. When no per-sport entries exist, it adds general eligibility rows
        /// chosen by the district mode. The list is replaced here, but EligibilityListHeight
        /// changes only when the section is toggled.
        /// </summary>
        public async Task GetStudentEligibility()
        {

            try
            {
                var response = await StudentApiCallPublic.Get().GetStudentEligibility(CommonHelper.ConvertToString(DistrictGuid), CommonHelper.ConvertToString(StudentMini.ID));
                if (!string.IsNullOrEmpty(response))
                {
                    // Error replies arrive as plain text in the body, so they are recognized by
                    // substring before any JSON parsing and leave the list untouched.
                    if (!response.Contains("The request is invalid") && !response.Contains("Invalid District GUID!"))
                    {
                        var templist = JsonConvert.DeserializeObject<ObservableCollection<AthleteEligibilityModel>>(response);
                        StudentEligibilityList = new ObservableCollection<AthleteSportMobile>();
                        foreach (var item in templist)
                        {
                            if (item.SportLevelEligibility.Count != 0)
                            {
                                // Serializing and then deserializing converts each eligibility
                                // entry to AthleteSportMobile by matching JSON property names.
                                var eligibility = JsonConvert.DeserializeObject<List<AthleteSportMobile>>(CommonHelper.ConvertToString(JsonConvert.SerializeObject(item.SportLevelEligibility)));
                                foreach (var item2 in eligibility)
                                {
                                    StudentEligibilityList.Add(item2);
                                }
                            }
                        }
                        // For the fallback, fine-arts values are read from index 0 and sports
                        // values from index 1 of the parsed groups. AthleticsOnly adds the sports
                        // row, FineArtsOnly adds the fine-arts row, Both adds both, and any other
                        // mode adds nothing.
                        if (StudentEligibilityList.Count == 0)
                        {
                            switch (CommonHelper.ConvertToInteger(await StudentApiCallPublic.Get().GetDistrictModetype(CommonHelper.ConvertToString(DistrictGuid))))
                            {
                                case (int)e_DisctrictModeType.AthleticsOnly:
                                    StudentEligibilityList.Add(new AthleteSportMobile() { SportName = AppResources.Sports, Eligible = templist[1].GeneralEligible, OnlineFormYearText = templist[1].OnlineFormYearText });
                                    break;
                                case (int)e_DisctrictModeType.FineArtsOnly:
                                    StudentEligibilityList.Add(new AthleteSportMobile() { SportName = AppResources.FineArts, Eligible = templist[0].GeneralEligible, OnlineFormYearText = templist[0].OnlineFormYearText });
                                    break;
                                case (int)e_DisctrictModeType.Both:
                                    StudentEligibilityList.Add(new AthleteSportMobile() { SportName = AppResources.FineArts, Eligible = templist[0].GeneralEligible, OnlineFormYearText = templist[0].OnlineFormYearText });
                                    StudentEligibilityList.Add(new AthleteSportMobile() { SportName = AppResources.Sports, Eligible = templist[1].GeneralEligible, OnlineFormYearText = templist[1].OnlineFormYearText });
                                    break;
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                App.GlobalLog(exception, $"{NewRelicConstant.STUDENT_DETAIL_PAGEMODEL}{NewRelicConstant.DOT}{NewRelicConstant.GET_STUDENT_ELIGIBILITY}");
            }
        }

        /// <summary>
        /// Must run after GetStudentEligibility, because it takes SeasonId and AthleteId from the
        /// first eligibility item and returns early when that list is empty. At most one state form
        /// is added, at the top of the online forms list.
        /// </summary>
        public async Task GetStudentStateForms()
        {
            try
            {
                if (StudentEligibilityList == null || StudentEligibilityList.Count == 0 || StudentMini == null)
                    return;

                var sportDetail = StudentEligibilityList[0];
                var response = await StudentApiCallPublic.Get().GetStudentStateForms(
                    CommonHelper.ConvertToString(DistrictGuid),
                    sportDetail.SeasonId,
                    CommonHelper.ConvertToString(StudentMini.MaintItem_ID),
                    sportDetail.AthleteId
                );

                if (response == null) return;

                var stateForms = JsonConvert.DeserializeObject<StudentStateFormsResponse>(response);
                // Stops when the parse gives null, when IsShowStateForms is null or false, or when
                // the response carries any message text.
                if (stateForms == null || stateForms.IsShowStateForms != true || !string.IsNullOrEmpty(stateForms.Message)) return;

                // Inserted at index 0 so the state form leads the online list. GetStudentFormMini
                // creates a new online list before each call, so repeated appearances do not pile
                // up copies.
                StudentOnlineFormsList.Insert(0, new StudentFormMiniCell
                {
                    ID = CommonHelper.ConvertToGuid(stateForms.AthleteGuid),
                    AthFormID = stateForms.MainItemID,
                    FormStatus = CommonHelper.AreStringsEqual(stateForms.ShowColor, APPROVED_COLOR_STRING)
                        ? "Approved"
                        : "Rejected",
                    FormName = stateForms.OrgFlowName,
                    FormStatusDisplay = $"{stateForms.ApplicationLinkText} {stateForms.ApplicationStatus}",
                    IsOnlineForm = true,
                    UrlPrefix = stateForms.ApplicationUrl
                });

                // For example, 2 online forms after the insert give 2 × 60 + 180 = 300. The
                // non-zero height also turns on ShowAndHideListFooter.
                OnlineFormsListHeight = StudentOnlineFormsList.Count * FORMS_LIST_HEIGHT + ElectronicHeaderHeight;
            }
            catch (Exception exception)
            {
                App.GlobalLog(exception, $"{NewRelicConstant.STUDENT_DETAIL_PAGEMODEL}{NewRelicConstant.DOT}{NewRelicConstant.GET_STUDENT_STATE_FORMS}");
            }
        }

        #endregion

        #region Show/Hide Forms

        public string ViewCloseFormsListText
        {
            get => _viewCloseFormsListText;
            set
            {
                _viewCloseFormsListText = value;
                onPropChange(nameof(ViewCloseFormsListText));
            }
        }
        private string _viewCloseFormsListText;

        public double ViewCloseFormsListRotation
        {
            get => _viewCloseFormsListRotation;
            set
            {
                _viewCloseFormsListRotation = value;
                onPropChange(nameof(ViewCloseFormsListRotation));
            }
        }
        private double _viewCloseFormsListRotation;

        public ObservableCollection<StudentFormMiniCell> StudentFormsList
        {
            get => _studentFormsList;
            set
            {
                _studentFormsList = value;
                onPropChange(nameof(StudentFormsList));
            }
        }
        private ObservableCollection<StudentFormMiniCell> _studentFormsList;

        public ObservableCollection<StudentFormMiniCell> StudentOnlineFormsList
        {
            get => _studentOnlineFormsList;
            set
            {
                _studentOnlineFormsList = value;
                onPropChange(nameof(StudentOnlineFormsList));
            }
        }
        private ObservableCollection<StudentFormMiniCell> _studentOnlineFormsList;

        public bool StudentOnlineFormsListVisible
        {
            get => _studentOnlineFormsListVisible;
            set
            {
                _studentOnlineFormsListVisible = value;
                onPropChange(nameof(StudentOnlineFormsListVisible));
            }
        }
        private bool _studentOnlineFormsListVisible;

        /// <summary>
        /// This flag is used to show or hide the List Footer
        /// </summary>
        public bool ShowAndHideListFooter
        {
            get => _showAndHideListFooter;
            set
            {
                _showAndHideListFooter = value;
                onPropChange(nameof(ShowAndHideListFooter));
            }
        }
        private bool _showAndHideListFooter = false;

        public bool StudentFormsListVisible
        {
            get => _studentFormsListVisible;
            set
            {
                _studentFormsListVisible = value;
                onPropChange(nameof(StudentFormsListVisible));
            }
        }
        private bool _studentFormsListVisible;

        /// <summary>
        /// Sizes used for the forms sections: 140 is the online area when there are no forms at
        /// all, 20 is the footer height in that case, 180 is added for the online header, and 60 is
        /// the height of each online row.
        /// </summary>
        private const int OnlineFormsListDefaultHeight = 140;
        private const int FormsListFooterDefaultHeight = 20;
        private const int ElectronicHeaderHeight = 180;
        private const int SingleOnlineFormHeight = 60;

        public string FormsHeaderText { get; set; }

        /// <summary>
        /// The OnAppearing entry point. It loads the student's forms, sorts them into lists, fixes
        /// DistrictGuid and sizes the forms sections. It then runs eligibility, logo and state
        /// forms in that order. executeViewCloseCmd controls whether the first load runs the forms
        /// and health toggles.
        /// </summary>
        public async Task GetStudentFormMini(bool executeViewCloseCmd = true)
        {
            try
            {
                var response = await
                    StudentApiCallPublic.Get().GetStudentFormsByID(CommonHelper.ConvertToString(StudentMini.DistrictID),
                        CommonHelper.ConvertToString(StudentMini.ID),
                        CommonHelper.ConvertToString(StudentMini.DefaultDateFormat),
                        CommonHelper.ConvertToString(App.CurrentUser.UserGuid));

                // Both an empty body and a literal "[]" count as having no forms and take the
                // district-lookup branch.
                if (!string.IsNullOrEmpty(response) && !CommonHelper.AreStringsEqual(response, "[]"))
                {
                    var number_forms =
                        JsonConvert.DeserializeObject<ObservableCollection<StudentFormMiniCell>>(response);
                    foreach (StudentFormMiniCell item in number_forms)
                    {
                        item.FormName = CommonHelper.ConvertToTrimString(item.FormName);
                    }

                    // FormLocation 1 feeds the regular list when IsOnlineForm is false and the
                    // online list when it is true. Health forms are matched on
                    // eFormLocation.Health. Forms with another location or no location appear in
                    // no list.
                    StudentFormsList = new ObservableCollection<StudentFormMiniCell>(number_forms.Where(x =>
                        x.FormLocation.HasValue && x.FormLocation.Value == 1 && !x.IsOnlineForm));

                    StudentHealthFormsList = new ObservableCollection<StudentFormMiniCell>(number_forms.Where(
                        x => x.FormLocation.HasValue && x.FormLocation.Value == (int)eFormLocation.Health));

                    StudentOnlineFormsList = new ObservableCollection<StudentFormMiniCell>(number_forms.Where(x =>
                        x.FormLocation.HasValue && x.FormLocation.Value == 1 && x.IsOnlineForm));

                    foreach (var healthForm in StudentHealthFormsList)
                    {
                        // "Completed" only when the last online submission falls on today's device
                        // date. Otherwise, including a null date, the status is "Incompleted". The
                        // escaped slashes make the date print as MM/dd/yyyy with literal slashes
                        // whatever the culture.
                        healthForm.HealthFormStatus = healthForm.LastOnlineFormDateCreated?.Date == DateTime.Now.Date
                            ? "Completed"
                            : "Incompleted";
                        healthForm.HealthFormStatus = $"{healthForm.HealthFormStatus} {AppResources.ForToday} {DateTime.Now:MM\\/dd\\/yyyy}";
                    }

                    // GUID priority: when regular forms exist, use the first health form's GUID if
                    // there is one, else the first regular form's. With no regular forms, use the
                    // first online form's. With only health forms, DistrictGuid is left unchanged.
                    if (StudentFormsList.Count != 0)
                    {
                        DistrictGuid = StudentHealthFormsList.Count != 0
                            ? StudentHealthFormsList[0].DistrictGuid
                            : StudentFormsList[0].DistrictGuid;
                    }
                    else if (StudentOnlineFormsList.Count != 0)
                    {
                        DistrictGuid = StudentOnlineFormsList[0].DistrictGuid;
                    }
                }
                else
                {
                    // With no forms, the online list is cleared and the GUID comes from a lookup
                    // by DistrictID. A JSON failure there is only logged, so the sizing and
                    // follow-up calls below still run.
                    StudentOnlineFormsList = new ObservableCollection<StudentFormMiniCell>();
                    var districtGuid = await
                        StudentApiCallPublic.Get()
                            .GetStudentDistrictGuidByID(CommonHelper.ConvertToString(StudentMini.DistrictID));

                    if (!string.IsNullOrWhiteSpace(districtGuid))
                    {
                        try
                        {
                            var districtResponse = JsonConvert.DeserializeObject<DistrictResponse>(districtGuid);
                            if (districtResponse != null)
                            {
                                DistrictGuid = districtResponse.GuidID;
                            }
                        }
                        catch (JsonException ex)
                        {
                            App.GlobalLog(ex, $"{NewRelicConstant.STUDENT_DETAIL_PAGEMODEL}{NewRelicConstant.DOT}{NewRelicConstant.GET_STUDENT_FORM_MINI_JSON}");
                        }
                    }
                }

                // The first load sizes both forms areas. The forms and health sections start open,
                // so the default toggles collapse them: the forms, online and health heights all
                // become 0. Passing false leaves them at the sizes AdjustFormUI and
                // AdjustHealthFormUI set.
                if (!_isPageAlreadyLoad)
                {
                    _isPageAlreadyLoad = true;
                    AdjustFormUI();
                    AdjustHealthFormUI();
                    if (executeViewCloseCmd)
                    {
                        ViewCloseCommand.Execute(FormListView);
                        ViewCloseCommand.Execute(HealthListView);
                    }
                }
                else if (StudentOnlineFormsList.Count > 0)
                {
                    // Later appearances refresh only the online area when it has forms. For
                    // example, 1 online form gives 60 + 180 = 240, along with the blue
                    // click-a-form footer.
                    OnlineFormsListHeight = StudentOnlineFormsList.Count * SingleOnlineFormHeight + ElectronicHeaderHeight;
                    StudentOnlineFormsListVisible = true;
                    FormsListFooterVisible = true;
                    FormsListFooterHeight = SingleOnlineFormHeight;
                    FormsListFooterText = AppResources.ClickOnAFormAboveToFillItOut;
                    FormsListFooterTextColor = AppColors.FORMS_LIST_FOOTER_TEXT_COLOR_BLUE;
                }

                // Order matters: eligibility needs DistrictGuid, and the state-form step reads the
                // first eligibility item. Each of the three methods catches its own errors, so a
                // failure in one does not stop the next.
                await GetStudentEligibility();
                await GetStudentFormLink();
                await GetStudentStateForms();
            }
            catch (Exception exception)
            {
                App.GlobalLog(exception, $"{NewRelicConstant.STUDENT_DETAIL_PAGEMODEL}{NewRelicConstant.DOT}{NewRelicConstant.GET_STUDENT_FORM_MINI}");
            }
        }

        /// <summary>
        /// Regular forms take count × 60 plus 45 for a header. Online forms take count × 60 plus
        /// 180, with the blue footer. When both lists are empty, the grey no-forms footer is 20
        /// high inside a 140 online area. For example, 2 regular and 0 online forms give heights of
        /// 165 and 0.
        /// </summary>
        private void AdjustFormUI()
        {
            if (StudentFormsList.Count > 0)
            {
                FormsListHeight = StudentFormsList.Count * FORMS_LIST_HEIGHT + 45;
                StudentFormsListVisible = true;
            }
            else
            {
                StudentFormsListVisible = false;
                FormsListHeight = 0;
            }

            if (StudentOnlineFormsList.Count > 0)
            {
                OnlineFormsListHeight = StudentOnlineFormsList.Count * SingleOnlineFormHeight + ElectronicHeaderHeight;
                StudentOnlineFormsListVisible = true;
                FormsListFooterVisible = true;
                FormsListFooterHeight = SingleOnlineFormHeight;
                FormsListFooterText = AppResources.ClickOnAFormAboveToFillItOut;
                FormsListFooterTextColor = AppColors.FORMS_LIST_FOOTER_TEXT_COLOR_BLUE;
            }
            else
            {
                StudentOnlineFormsListVisible = false;
                OnlineFormsListHeight = 0;
            }

            if (StudentOnlineFormsList.Count == 0 && StudentFormsList.Count == 0)
            {
                FormsListFooterVisible = true;
                FormsListFooterTextColor = AppColors.FORMS_LIST_FOOTER_TEXT_COLOR_GREY;
                FormsListFooterHeight = FormsListFooterDefaultHeight;
                FormsListFooterText = AppResources.NoFormsAtThisTime;
                OnlineFormsListHeight = OnlineFormsListDefaultHeight;
            }
        }

        public double FormsListHeight
        {
            get => _formsListHeight;
            set
            {
                _formsListHeight = value;
                onPropChange(nameof(FormsListHeight));
            }
        }
        private double _formsListHeight;

        public double OnlineFormsListHeight
        {
            get => _onlineFormsListHeight;
            set
            {
                _onlineFormsListHeight = value;
                // Any non-zero online height, including the 140 empty-state value, turns
                // ShowAndHideListFooter on; 0 turns it off.
                ShowAndHideListFooter = _onlineFormsListHeight == 0 ? false : true;
                onPropChange(nameof(OnlineFormsListHeight));
            }
        }
        private double _onlineFormsListHeight;

        public double FormsListFooterHeight
        {
            get => _formsListFooterHeight;
            set
            {
                _formsListFooterHeight = value;
                onPropChange(nameof(FormsListFooterHeight));
            }
        }
        private double _formsListFooterHeight;

        public bool FormsListFooterVisible
        {
            get => _formsListFooterVisible;
            set
            {
                _formsListFooterVisible = value;
                onPropChange(nameof(FormsListFooterVisible));
            }
        }
        private bool _formsListFooterVisible;

        public string FormsListFooterText
        {
            get => _formsListFooterText;
            set
            {
                _formsListFooterText = value;
                onPropChange(nameof(FormsListFooterText));
            }
        }
        private string _formsListFooterText;

        public Color FormsListFooterTextColor
        {
            get => _formsListFooterTextColor;
            set
            {
                _formsListFooterTextColor = value;
                onPropChange(nameof(FormsListFooterTextColor));
            }
        }
        private Color _formsListFooterTextColor;

        public StudentFormMiniCell SelectedForm
        {
            get => _selectedForm;
            set
            {
                _selectedForm = value;
                onPropChange(nameof(SelectedForm));
            }
        }
        private StudentFormMiniCell _selectedForm = null;

        /// <summary>
        /// Resolves a fill-in link for the tapped form from the server. It then opens the link in
        /// the in-app web view when the district allows web-view access, or in the system launcher
        /// otherwise.
        /// </summary>
        public Command FormTappedCmd => _formTappedCmd ?? (_formTappedCmd = new Command(async (e) =>
        {
            try
            {
                if (!await IsInternetAvailableAsync()) return;

                // Taps are ignored unless at least one online or health form is listed, whichever
                // list the tapped form came from.
                if (StudentOnlineFormsList.Count == 0 && StudentHealthFormsList.Count == 0)
                    return;

                if (e == null) return;

                var selectedForm = e as StudentFormMiniCell;
                if (selectedForm.ID == null) return;

                // A form without a district GUID gets an alert pointing the user to the website,
                // and no request is sent.
                if (selectedForm.DistrictGuid == Guid.Empty)
                {
                    SimpleAlert(
                        $"{AppResources.ForTheBestExperienceCompletingYour} {selectedForm.FormName}{AppResources.PleaseVisitOurWebsite}");
                    return;
                }

                string formId = CommonHelper.ConvertToString(selectedForm.ID);
                string athleteId = CommonHelper.ConvertToString(StudentMini.ID);
                string districtGUID = CommonHelper.ConvertToString(selectedForm.DistrictGuid);
                ShowLoading();
                // The query carries the district GUID, form id, athlete id, parent user GUID and a
                // fixed origin value.
                var response = await RestService.Get(
                    $"{PublicApiCall.PublicEndpoint.StudentEndpointPublic.STUDENT_GET_STUDENT_FORM_LINK}{PublicAttribute.QUESTION_MARK}" +
                    $"{PublicAttribute.DISTRICT_GUID}{districtGUID}{PublicAttribute.AMPERSAND}" +
                    $"{PublicAttribute.ONLINE_FORM_ID}{formId}{PublicAttribute.AMPERSAND}" +
                    $"{PublicAttribute.ATHLETE_GUID}{athleteId}{PublicAttribute.AMPERSAND}" +
                    $"{PublicAttribute.PARENT_ID}{CommonHelper.ConvertToString(App.CurrentUser.UserGuid)}{PublicAttribute.AMPERSAND}" +
                    $"{PublicAttribute.ORIGIN}UnifiedApp");

                HideLoading();

                SelectedForm = null;
                // The body is a JSON string literal. Decoding it gives either the form URL or the
                // word "error", which is compared through AreStringsEqual.
                response = JsonConvert.DeserializeObject<string>(response);
                if (CommonHelper.AreStringsEqual(response, "error"))
                {
                    AlertAsync(AppResources.ErrorWhileLoadingForm);
                    return;
                }

                PageUrl = response;

                var webviewResult = await StudentApiCallPublic.Get().GetWebViewAccess(
                    CommonHelper.ConvertToString(selectedForm.DistrictGuid), CommonHelper.ConvertToString(selectedForm.ID));
                if (webviewResult)
                {
                    await Navigation.PushAsync(new WebViewPage(response, selectedForm.FormName, districtGUID));
                }
                else
                {
                    Launcher.OpenAsync(new Uri(response));
                }

                // Runs after either the web view or the launcher opens the form.
                App.Settings.SetAppRatePopupShow(true);
            }
            catch (Exception ex)
            {
                // Any failure hides the loader, shows the form-loading error alert and is both
                // tracked and logged.
                Crashes.TrackError(ex);
                HideLoading();
                AlertAsync(AppResources.ErrorWhileLoadingForm);
                App.GlobalLog(ex, $"{NewRelicConstant.STUDENT_DETAIL_PAGEMODEL}{NewRelicConstant.DOT}{NewRelicConstant.FORM_TAPPED_CMD}");
            }
        }));
        private Command _formTappedCmd = null;

        private Command _addRemoveActivities = null;
        public Command AddRemoveActivities => _addRemoveActivities ?? (_addRemoveActivities = new Command(async e =>
        {
            try
            {
                if (!await IsInternetAvailableAsync()) return;
                // Passes the current DistrictGuid, which is still empty if forms have not finished
                // loading.
                Push(".Parent.SportActivitiesPageModel", true, new object[] { StudentMini, DistrictGuid }, null, false, false);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                HideLoading();
                AlertAsync(AppResources.ErrorWhileLoadingForm);
                App.GlobalLog(ex, $"{NewRelicConstant.STUDENT_DETAIL_PAGEMODEL}{NewRelicConstant.DOT}{NewRelicConstant.ADD_REMOVE_ACTIVITIES}");
            }
        }));

        #endregion

        #region Show/Hide HealthForms

        public string ViewCloseHealthFormsListText
        {
            get => _viewCloseHealthFormsListText;
            set
            {
                _viewCloseHealthFormsListText = value;
                onPropChange(nameof(ViewCloseHealthFormsListText));
            }
        }
        private string _viewCloseHealthFormsListText;

        public double ViewCloseHealthFormsListRotation
        {
            get => _viewCloseHealthFormsListRotation;
            set
            {
                _viewCloseHealthFormsListRotation = value;
                onPropChange(nameof(ViewCloseHealthFormsListRotation));
            }
        }
        private double _viewCloseHealthFormsListRotation;


        public double HealthFormsListHeight
        {
            get => _healthFormsListHeight;
            set
            {
                _healthFormsListHeight = value;
                onPropChange(nameof(HealthFormsListHeight));
            }
        }
        private double _healthFormsListHeight;

        public double HealthFormsListFooterHeight
        {
            get => _healthFormsListFooterHeight;
            set
            {
                _healthFormsListFooterHeight = value;
                onPropChange(nameof(HealthFormsListFooterHeight));
            }
        }
        private double _healthFormsListFooterHeight;

        public bool HealthFormsListFooterVisible
        {
            get => _healthFormsListFooterVisible;
            set
            {
                _healthFormsListFooterVisible = value;
                onPropChange(nameof(HealthFormsListFooterVisible));
            }
        }
        private bool _healthFormsListFooterVisible;

        public string HealthFormsListFooterText
        {
            get => _healthFormsListFooterText;
            set
            {
                _healthFormsListFooterText = value;
                onPropChange(nameof(HealthFormsListFooterText));
            }
        }
        private string _healthFormsListFooterText;

        /// <summary>
        /// Held as a string color value, unlike FormsListFooterTextColor, which is a Color.
        /// </summary>
        public string HealthFormsListFooterTextColor
        {
            get => _healthFormsListFooterTextColor;
            set
            {
                _healthFormsListFooterTextColor = value;
                onPropChange(nameof(HealthFormsListFooterTextColor));
            }
        }
        private string _healthFormsListFooterTextColor;

        /// <summary>
        /// True from the constructor. It is replaced by the district health-tracking flag whenever
        /// AdjustHealthFormUI receives a non-empty response.
        /// </summary>
        public bool ShowHealth

        {
            get => _showHealth;
            set
            {
                _showHealth = value;
                onPropChange(nameof(ShowHealth));
            }
        }
        private bool _showHealth;

        public ObservableCollection<StudentFormMiniCell> StudentHealthFormsList
        {
            get => _studentHealthFormsList;
            set
            {
                _studentHealthFormsList = value;
                onPropChange(nameof(StudentHealthFormsList));
            }
        }
        private ObservableCollection<StudentFormMiniCell> _studentHealthFormsList;
        /// <summary>
        /// The list height is the form count × 60 plus one 60-unit footer row, so 3 forms give 240
        /// and none gives 60 for the footer alone. It then asks whether the district tracks health
        /// and stores the parsed bool in ShowHealth.
        /// </summary>
        private async Task AdjustHealthFormUI()
        {
            if (StudentHealthFormsList.Count > 0)
            {
                HealthFormsListHeight = StudentHealthFormsList.Count * FORMS_LIST_HEIGHT + FORMS_LIST_HEIGHT;
                HealthFormsListFooterVisible = true;
                HealthFormsListFooterHeight = FORMS_LIST_HEIGHT;
                HealthFormsListFooterText = AppResources.ClickOnAHealthFormAboveToFillItOut;
                HealthFormsListFooterTextColor = "#007BFF";
            }
            else
            {
                HealthFormsListHeight = FORMS_LIST_HEIGHT;
                HealthFormsListFooterVisible = true;
                HealthFormsListFooterHeight = FORMS_LIST_HEIGHT;
                HealthFormsListFooterText = AppResources.NoFormsAtThisTime;
                HealthFormsListFooterTextColor = AppColors.HEALTH_FORMS_LIST_FOOTER_TEXT_COLOR;
            }
            var response = await StudentApiCallPublic.Get().GetDistrictHealthTracking(CommonHelper.ConvertToString(StudentMini.DistrictID));
            if (!string.IsNullOrEmpty(response))
            {
                ShowHealth = JsonConvert.DeserializeObject<bool>(response);
            }
        }
        #endregion

        #region Remove Student

        /// <summary>
        /// Runs only after the user confirms. Any response containing "true", checked
        /// case-insensitively, counts as success and leads to the home page. Other non-empty
        /// responses show the removal error. An empty response shows nothing. An exception hides
        /// the loader and shows the removal error.
        /// </summary>
        public Command RemoveStudentCommand => _removeStudentCommand ?? (_removeStudentCommand = new Command(async () =>
        {
            try
            {
                bool confirm = await Confirm(AppResources.PleaseConfirmYoudLikeToRemoveTheStudent,
                    AppResources.Alert, AppResources.Confirm, AppResources.Cancel);
                if (!confirm) return;
                ShowLoading();
                var response = await StudentApiCallPublic.Get().RemoveStudent(
                    CommonHelper.ConvertToString(App.CurrentUser.UserGuid), StudentMini.MaintItem_ID);
                HideLoading();
                if (!string.IsNullOrEmpty(response))
                {
                    if (CommonHelper.ConvertStringToLower(response).Contains("true"))
                    {
                        await AlertAsync(AppResources.ThisStudentHasBeenRemovedFromYourAccount);
                        App.SwitchParentMainPage(ParentPageType.Home);
                        return;
                    }
                    else
                    {
                        await AlertAsync(AppResources.ErrorWhileRemovingStudent);
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                HideLoading();
                await AlertAsync(AppResources.ErrorWhileRemovingStudent);
                App.GlobalLog(ex, $"{NewRelicConstant.STUDENT_DETAIL_PAGEMODEL}{NewRelicConstant.DOT}{NewRelicConstant.REMOVE_STUDENT_COMMAND}");
            }
        }));
        private Command _removeStudentCommand = null;

        #endregion
    }
}
