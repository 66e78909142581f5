/*
 * Backs a coach page that searches students by name or ID, optionally limited to one school, and
 * opens an injury-attachment page for the student picked. The constructor starts loading the
 * school list without awaiting it, and puts a placeholder entry with ID -1 at the front. Typing
 * runs OnStudentNameOrIDTextChangedComd, which flips SearchStudentEnabled, and that setter also
 * derives the button colors. SearchStudentCmd builds an AthleteSearchInfo and awaits
 * SearchStudentByNameOrIDTask, which replaces LVItemSource; it then shows either the list header
 * or the empty-result footer. StudentSelectedCmd loads the student's open injuries through
 * GetInjuriesTask and pushes the next page with them.
 */
using RalriVio.CoachApiCall;
using RalriVio.Enums;
using RalriVio.Models;
using RalriVio.PageModels.Shared;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using System.Collections.ObjectModel;
using System.Linq;
using LorvaRel.Objects;
using LorvaRel.Objects.Enums;
using Newtonsoft.Json;

namespace RalriVio.PageModels.Coach
{
    public class SearchStudentDetailPageModel : BasePageModel
    {
        #region Variables

        private string _studentNameOrID;
        private bool _searchStudentEnabled;
        private Color _searchBtnTextColor;
        private Color _searchBtnBGColor;
        private Command _onStudentNameOrIDTextChangedComd;
        private ObservableCollection<IDValuePair> _schoolList;
        private IDValuePair _selectedSchool;
        private ObservableCollection<AthleteMobile> _lVItemSource;
        private AthleteMobile _selectedStudent;
        /// <summary>
        /// Height shared by the list header and the empty-result footer; only one of the two gets
        /// it at a time, the other gets 0.
        /// </summary>
        private const int HeaderHeight = 30;
        private Command _searchStudentCmd;
        private bool _searchResultLabelVisible;
        private double _lVHeaderHeight;
        private bool _lVHeaderVisible;
        private double _lVFooterHeight;
        private bool _lVFooterVisible;
        private Command _studentSelectedCmd;

        #endregion

        #region Constructors

        public SearchStudentDetailPageModel() : base(false)
        {
            IsNotRootPage = true;
            ShowLogo = false;
            ShowTitle = true;
            PageTitle = AppResources.NewMessage;

            StudentNameOrID = string.Empty;
            SearchStudentEnabled = false;
            SearchResultLabelVisible = false;

            LVItemSource = new ObservableCollection<AthleteMobile>();

            // Not awaited: getMySchools runs synchronously only up to its first await, so the
            // constructor returns before SchoolList is filled. Its exceptions are caught and
            // logged inside it, not here.
            getMySchools();
            StudentNameOrID = string.Empty;
            // The button starts enabled even with empty text; SearchStudentCmd repeats the length
            // check itself, so an early tap only shows an alert.
            SearchStudentEnabled = true;

        }

        #endregion

        #region Public Properties

        public string StudentNameOrID
        {
            get { return _studentNameOrID; }
            set
            {
                _studentNameOrID = value;
                onPropChange("StudentNameOrID");
            }
        }

        public bool SearchStudentEnabled
        {
            get { return _searchStudentEnabled; }
            set
            { 
                _searchStudentEnabled = value;
                onPropChange("SearchStudentEnabled");

                // Enabled color depends on the app mode: blue in Athlete mode, red otherwise.
                // Disabled is gray in both modes.
                if (App.CoachAppMode == ModeType.Athlete)
                {
                    SearchBtnBGColor = _searchStudentEnabled ? AppColors.BUTTON_BLUE_COLOR : AppColors.DISABLE_GRAY_COLOR;
                }
                else
                {
                    SearchBtnBGColor = _searchStudentEnabled ? AppColors.FINE_ART_RED_COLOR : AppColors.DISABLE_GRAY_COLOR;
                }
                

                SearchBtnTextColor = _searchStudentEnabled ? AppColors.PICKER_ENABLE_COLOR : AppColors.PICKER_ENABLE_COLOR;
            }
        }

        public Color SearchBtnBGColor
        {
            get { return _searchBtnBGColor; }
            set { _searchBtnBGColor = value; onPropChange("SearchBtnBGColor"); }
        }

        public Color SearchBtnTextColor
        {
            get { return _searchBtnTextColor; }
            set { _searchBtnTextColor = value; onPropChange("SearchBtnTextColor"); }
        }

        public Command OnStudentNameOrIDTextChangedComd
        {
            get
            {
                return _onStudentNameOrIDTextChangedComd ?? (_onStudentNameOrIDTextChangedComd = new Command(() =>
                {
                    // Enabled only when the converted input is longer than one character, e.g.
                    // "ab" enables the button and "a" disables it. This matches the two-character
                    // minimum in SearchStudentCmd.
                    SearchStudentEnabled = CommonHelper.ConvertToTrimString(StudentNameOrID).Length > 1;
                }));
            }
        }

        public ObservableCollection<IDValuePair> SchoolList
        {
            get { return _schoolList; }
            set
            {
                _schoolList = value;
                onPropChange("SchoolList");
            }
        }

        public IDValuePair SelectedSchool
        {
            get { return _selectedSchool; }
            set
            {
                _selectedSchool = value;
                onPropChange("SelectedSchool");
            }
        }

        public ObservableCollection<AthleteMobile> LVItemSource
        {
            get { return _lVItemSource; }
            set
            {
                _lVItemSource = value;
                onPropChange("LVItemSource");
            }
        }

        public AthleteMobile SelectedStudent
        {
            get { return _selectedStudent; }
            set
            {
                _selectedStudent = value;
                onPropChange("SelectedStudent");
            }
        }

        public Command SearchStudentCmd
        {
            get
            {
                return _searchStudentCmd ?? (_searchStudentCmd = new Command(async () =>
                {
                    try
                    {
                        // The normalised text is written back to the bound property before
                        // validation, so the entry shows exactly what is searched.
                        StudentNameOrID = CommonHelper.ConvertToTrimString(StudentNameOrID);

                        if (string.IsNullOrEmpty(StudentNameOrID) || StudentNameOrID.Length < 2)
                        {
                            SimpleAlert(AppResources.PleaseEnterAtLeastXCharactersForStudentNameOrID);
                            return;
                        }

                        DateTime dt = DateTime.Now;
                        // School-year style: from July to December the current year is used, and
                        // from January to June the previous year, so March gives last year and
                        // September gives this year.
                        int enterYear = (dt.Month > 6) ? dt.Year : dt.Year - 1;
                        // When DefaultDateFormatFlag is false, the month rule is dropped and the
                        // current calendar year is always sent.
                        if (!App.DefaultDateFormatFlag)
                            enterYear = DateTime.Now.Year;
                        AthleteSearchInfo searchInfo = new AthleteSearchInfo()
                        {
                            NameOrSID = CommonHelper.ConvertToTrimString(StudentNameOrID),
                            UserGuid = App.CurrentUser.UserGuid,
                            EnterYear = enterYear,
                            ModeType = (int)App.CoachAppMode
                        };
                        // ID -1 is the placeholder added by getMySchools, so choosing it (or
                        // having no selection) leaves SchoolID unset on the request.
                        if (SelectedSchool != null)
                        {
                            if (SelectedSchool?.ID != -1)
                            {
                                searchInfo.SchoolID = SelectedSchool.ID;
                            }
                        }
                        // Awaited so that LVItemSource holds the new results before the header and
                        // footer are computed. If the task returns early (offline or null
                        // response), the previous list stays and drives the layout.
                        await SearchStudentByNameOrIDTask(searchInfo);
                        SearchResultLabelVisible = true;
                        // Exactly one of header and footer is visible: results give a 30-high
                        // header and no footer, and zero results give a 30-high footer and no
                        // header.
                        LVHeaderHeight = (LVItemSource.Count > 0) ? HeaderHeight : 0;
                        LVHeaderVisible = (LVItemSource.Count > 0);
                        LVFooterHeight = (LVItemSource.Count == 0) ? HeaderHeight : 0;
                        LVFooterVisible = (LVItemSource.Count == 0);
                    }
                    catch (Exception ex)
                    {
                        // Failures are only logged; the user sees no alert from this command.
                        App.GlobalLog(ex, NewRelicConstant.SEARCH_STUDENT_DETAIL_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.SEARCH_STUDENT_CMD);
                    }
                }));
            }
        }

        public bool SearchResultLabelVisible
        {
            get { return _searchResultLabelVisible; }
            set { _searchResultLabelVisible = value; onPropChange("SearchResultLabelVisible"); }
        }

        public double LVHeaderHeight
        {
            get { return _lVHeaderHeight; }
            set { _lVHeaderHeight = value; onPropChange("LVHeaderHeight"); }
        }

        public bool LVHeaderVisible
        {
            get { return _lVHeaderVisible; }
            set { _lVHeaderVisible = value; onPropChange("LVHeaderVisible"); }
        }

        public double LVFooterHeight
        {
            get { return _lVFooterHeight; }
            set { _lVFooterHeight = value; onPropChange("LVFooterHeight"); }
        }

        public bool LVFooterVisible
        {
            get { return _lVFooterVisible; }
            set { _lVFooterVisible = value; onPropChange("LVFooterVisible"); }
        }

        public Command StudentSelectedCmd
        {
            get
            {
                // The command parameter is the tapped list item, cast with "as"; anything that is
                // not an AthleteMobile becomes null here.
                return _studentSelectedCmd ?? (_studentSelectedCmd = new Command(async e =>
                {
                    try
                    {
                        if (!await IsInternetAvailableAsync())
                            return;
                        AthleteMobile student = e as AthleteMobile;
                        // GetInjuriesTask returns null when offline and an empty collection on
                        // error, and either is passed on as is.
                        ObservableCollection<InjuryInfo> lstInjuredParts = await GetInjuriesTask(student);
                        // The view factory creates the page model named by the string and hands it
                        // this argument array: the open injuries, the student, and a flow marker
                        // saying the page came from the new-message path.
                        var view = App.ViewFactory.CreatePageWithGrid(AppMode.Coach, ".Coach.AttachInjuryPageModel",
                            ".Coach.AttachInjuryPage", true, new object[] { lstInjuredParts, student, NewInjuryViewModelFlow.FromNewMessage }, null, null, false, false);
                        await Push(view);
                    }
                    catch (Exception ex)
                    {
                        App.GlobalLog(ex, NewRelicConstant.SEARCH_STUDENT_DETAIL_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.STUDENT_SELECTED_CMD);
                    }
                }));
            }
        }

        #endregion

        #region Functions (private)

        /// <summary>
        /// Fills SchoolList with a leading "select school (optional)" entry at ID -1 followed by
        /// the schools from the coach API, and chooses a default selection.
        /// </summary>
        private async Task getMySchools()
        {
            if (!await IsInternetAvailableAsync())
                return;

            // ShowActivity is reset to false in the finally block below.
            ShowActivity = true;

            try
            {
                // The API type is set to Coach before the request is made through
                // UserApiCallCoach.
                DataService.ApiType = PartnerApiType.Coach;
                var response = await UserApiCallCoach.Get().GetSChools();
                // A null response leaves SchoolList and SelectedSchool unchanged (null on first
                // load).
                if (response != null)
                {
                    var schoolList = new List<IDValuePair>
                    {
                       new IDValuePair(){ID = -1, Value = Constants.SELECT_SCHOOL_OPTIONAL}
                    };
                    schoolList.AddRange(response);
                    SchoolList = new ObservableCollection<IDValuePair>(schoolList);
                    // A count of 2 means exactly one real school, which is preselected; e.g. one
                    // school gives [placeholder, school] and selects the school, while zero or
                    // several schools select the placeholder.
                    if (SchoolList.Count == 2)
                    {
                        SelectedSchool = SchoolList[1];
                    }
                    else
                    {
                        SelectedSchool = SchoolList.First();
                    }

                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.SEARCH_STUDENT_DETAIL_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_MY_SCHOOLS);
            }
            finally
            {
                ShowActivity = false;
            }
        }

        /// <summary>
        /// Runs the athlete search and replaces LVItemSource with a freshly mapped list; the
        /// loading indicator is hidden on both the success and the error path.
        /// </summary>
        private async Task SearchStudentByNameOrIDTask(AthleteSearchInfo searchInfo)
        {
            try
            {
                // The offline check comes before ShowLoading, so an early return leaves no
                // indicator showing.
                if (!await IsInternetAvailableAsync())
                    return;

                ShowLoading();

                var response = await AthleteApiCallCoach.Get().GetAllAthletes(searchInfo);
                
                if (response != null)
                {
                    // A new collection is built and assigned instead of clearing the old one, so a
                    // single LVItemSource change notification updates the list.
                    var list = new ObservableCollection<AthleteMobile>();
                    foreach (var a in response)
                    {
                        // Fields are copied one by one, except FormsIneligible, which is the
                        // inverse of IsFormsEligible, and IsFlagged, which is computed by
                        // Constants.HasWarningNotes on the source record.
                        list.Add(new AthleteMobile()
                        {
                            ID = a.ID,
                            MainItem_ID = a.MainItem_ID,
                            SID = a.SID,
                            Name = a.Name,
                            LastName = a.LastName,
                            Gender = a.Gender,
                            Grade = a.Grade,
                            School = a.School,
                            School_ID = a.School_ID,
                            SportDisplay = a.SportDisplay,
                            PerformanceSports = a.PerformanceSports,
                            Injured = a.Injured,
                            Eligible = a.Eligible,
                            PHY = a.PHY,
                            FormsIneligible = !a.IsFormsEligible,
                            IsInjuredUnableToParticipate = a.IsInjuredUnableToParticipate,
                            DoB = a.DoB,
                            AthleteGuid = a.AthleteGuid,
                            IsFlagged = Constants.HasWarningNotes(a)
                        });
                    }
                    LVItemSource = list;
                }
                HideLoading();
            }
            catch (Exception ex)
            {
                HideLoading();
                App.GlobalLog(ex, NewRelicConstant.SEARCH_STUDENT_DETAIL_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.SEARCH_STUDENT_BY_NAME_OR_ID_TASK);
            }
        }

        /// <summary>
        /// Fetches the student's injury summary and keeps only entries whose DescriptiveStatus
        /// equals "Injury Open" according to CommonHelper.AreStringsEqual.
        /// </summary>
        private async Task<ObservableCollection<InjuryInfo>> GetInjuriesTask(AthleteMobile student)
        {
            if (!await IsInternetAvailableAsync())
                return null;
            ObservableCollection<InjuryInfo> res = new ObservableCollection<InjuryInfo>();
            try
            {
                ShowLoading();
                // The response arrives as an object; it is converted to a string and then
                // deserialised as a JSON list of InjuryInfo.
                object response = await AthleteApiCallCoach.Get().GetInjuryListSummary(CommonHelper.ConvertToString(student.MainItem_ID));
                if (response != null)
                {
                    List<InjuryInfo> resultList = (JsonConvert.DeserializeObject<List<InjuryInfo>>(CommonHelper.ConvertToString(response)))
                     .Where(i => CommonHelper.AreStringsEqual(i.DescriptiveStatus, "Injury Open")).ToList();

                    res = new ObservableCollection<InjuryInfo>(resultList);
                }
                HideLoading();
            }
            catch (Exception ex)
            {
                HideLoading();
                // On any error the result is reset to an empty collection, so the caller never
                // receives a partly built list.
                res = new ObservableCollection<InjuryInfo>();
                App.GlobalLog(ex, NewRelicConstant.SEARCH_STUDENT_DETAIL_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_INJURIES_TASK);
            }
            return res;
        }

        #endregion
    }
}
