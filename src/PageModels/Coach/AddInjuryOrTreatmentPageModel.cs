/*
 * Lets a coach pick a student athlete so an injury or a treatment can be added for them. The
 * constructor starts loading the coach's schools and the school years without awaiting either. The
 * year radios set SelectedYear and App.SelectedYear. Typing in the name box runs
 * AthleteNameOrSIDChangedCmd, which builds a search request in GetAlthleteSearchObject and fills
 * AthleteList through SearchAthleteTask. Tapping an athlete then opens either a new-injury page or
 * an add-treatment page, chosen by PageTitle, and the pro (EMR) or standard version of that page,
 * chosen by App.Settings.GetProVersion(). Much of the state passed on to the next pages lives in
 * static App members such as SelectedAthlete, SelectedInjuryInfo, PkgDelivery and EnterYear.
 */
namespace RalriVio.PageModels.Coach
{
    using CommunityToolkit.Mvvm.Input;
    using Microsoft.CSharp.RuntimeBinder;
    using Microsoft.Maui.Controls;
    using Newtonsoft.Json;
    using LorvaRel.Objects;
    using LorvaRel.Objects.Enums;
    using RalriVio.Controls;
    using RalriVio.CoachApiCall;
    using RalriVio.Enums;
    using RalriVio.Helpers;
    using RalriVio.LanguageResource;
    using RalriVio.Models;
    using RalriVio.PageModels.Emr.Injury;
    using RalriVio.PageModels.Emr.Treatment;
    using RalriVio.PageModels.Shared;
    using RalriVio.Pages.Coach;
    using RalriVio.Pages.Emr.Treatment;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Input;

    /// <summary>
    /// Holds the search form state, the school and year radios, the result list and the commands
    /// bound by the student picker view. Each property setter raises its own change notification
    /// through onPropChange.
    /// </summary>
    public class AddInjuryOrTreatmentPageModel : BasePageModel, IDisposable
    {
        #region Properities
        private string _currentPageTitle;
        public string CurrentPageTitle
        {
            get
            {
                return _currentPageTitle;
            }
            set
            {
                _currentPageTitle = value;
                onPropChange(nameof(CurrentPageTitle));
            }
        }
        private bool _isSearchEnabled;
        private bool _isSportEnabled;
        private bool _isFlaggedVisible;
        private IDValuePair _SelectedSchool;
        private ObservableCollection<IDValuePair> _SchoolList;
        private IDValuePair _SelectedTeam;
        /// <summary>
        /// AthleteNameOrSID compares against this with &gt;=, so a two-character entry passes that
        /// check, for example "Jo".
        /// </summary>
        private const int TextLengthThree = 2;
        private string _AthleteNameOrSID;
        /// <summary>
        /// This image path also stores the flagged-only filter state. GetAlthleteSearchObject sets
        /// IsFlagged only when the path equals "radio_checked.png".
        /// </summary>
        private string _flaggedStudentImageSource = "radio_unchecked.png";
        private string _sportAndActivities;
        private string _sportAndActivitiesPicker;
        private string _teamsandProgramsText;
        private GetYearsModel _YearsModelObject;
        private ObservableCollection<AthleteMobile> _AthleteList;
        private bool _isShowNoAthleteFound;
        private bool _isListVisible;
        private bool _isCurrentYearVisible;
        private bool _isFutureYearVisible;
        private bool _isFutureYearChecked;
        private string _futureYearImgSrc;
        private string _currentYearImgSrc;
        private bool _isCurrentYearChecked;
        private string _radImageOpen;
        private string _radImageClosed;
        private string _yearradImageOpen;
        private string _yearradImageClosed;

        private Command _rosterCmd;
        private Command _flaggedStudentCommand;
        private Command _BackCommand;
        private Command _SearchCommand;
        private Command _ClearCommand;
        private Command _athleteNameOrSIDChangedCmd;
        private bool IsDisposed;
        /// <summary>
        /// Passed as a string to GetInjuryListSummary as its second argument.
        /// </summary>
        private Guid? _districtIdOfChat;
        private ObservableCollection<InjuryInfoMobile> _injuryHistoryList;

        /// <summary>
        /// Order matters here. SelectedYear and App.Settings must exist before InitYearObject
        /// resumes, because HandleYears writes into SelectedYear's fields and the loaded years are
        /// then stored in App.Settings.
        /// </summary>
        public AddInjuryOrTreatmentPageModel(string PageName) : base(true)
        {
            IsNotRootPage = true;
            PageTitle = PageName;
            ShowLogo = false;
            ShowTitle = true;
            IsSearchEnabled = true;
            IsSportEnabled = false;
            SchoolList = new ObservableCollection<IDValuePair>();
            AthleteNameOrSID = string.Empty;
            IsListVisible = false;
            RadImageOpen = "radio_checked.png";
            RadImageClosed = "radio_unchecked.png";
            YearRadImageOpen = "radio_checked.png";
            YearRadImageClosed = "radio_unchecked.png";
            IsShowNoAthleteFound = false;
            // The task is discarded, so the constructor returns before the schools arrive.
            // GetMySchools catches and logs its own exceptions.
            _ = GetMySchools();
            // InitYearObject stores the six year values in App.Settings after its request returns,
            // so an instance must exist by then.
            if (App.Settings == null)
            {
                App.Settings = new AppPreferences();
            }
            // Created before InitYearObject runs. HandleYears only assigns textToShow and value on
            // this object and never replaces it.
            SelectedYear = new CurrentYear();
            // Both year radios stay visible until HandleYears decides from the server response. If
            // that response is null, they remain visible.
            IsCurrentYearVisible = IsFutureYearVisible = true;
            InitYearObject();
            IsFlaggedVisible = false;
            CurrentPageTitle = PageName;

        }

        /// <summary>
        /// async void, so it runs fire-and-forget from the constructor. The loading overlay is
        /// hidden on success, on a null response and on an exception, and any exception is only
        /// logged.
        /// </summary>
        private async void InitYearObject()
        {
            ShowLoading();
            try
            {
                dynamic data = await UserApiCallCoach.Get().GetUsersDefaultYear();
                HideLoading();
                if (data != null)
                {
                    // The dynamic API result is turned into a string so Json.NET can deserialize
                    // it into GetYearsModel.
                    string strdata = CommonHelper.ConvertToString(data);
                    YearsModelObject = JsonConvert.DeserializeObject<GetYearsModel>(strdata);
                    // The radio state is worked out first. The same year values are then saved in
                    // App.Settings.
                    HandleYears();
                    App.Settings.SetDefaultYear(YearsModelObject.DefaultYear);
                    App.Settings.SetDefaultYearText(YearsModelObject.DefaultYearText);
                    App.Settings.SetCurrentYear(YearsModelObject.CurrentYear);
                    App.Settings.SetCurrentYearText(YearsModelObject.CurrentYearText);
                    App.Settings.SetFutureYear(YearsModelObject.FutureYear);
                    App.Settings.SetFutureYearText(YearsModelObject.FutureYearText);
                }
            }
            catch (Exception ex)
            {
                HideLoading();
                App.GlobalLog(ex, "InventoryTypeListPageModel.getSchools");
            }
        }

        /// <summary>
        /// Sets radio visibility, the checked flags and the selected year from which of the three
        /// year texts are present. There are three blocks, and a later block can overwrite an
        /// earlier one. Example: DefaultYearText is empty and the current and future texts are set.
        /// The first block's else hides both radios, then the second block shows both again and
        /// checks the current year.
        /// </summary>
        private void HandleYears()
        {
            // All three texts are present. The checked radio then follows DefaultYear. If
            // DefaultYear equals neither CurrentYear nor FutureYear, the checked flags and
            // SelectedYear are left as they were.
            if (!string.IsNullOrEmpty(YearsModelObject.DefaultYearText)
                && !string.IsNullOrEmpty(YearsModelObject.CurrentYearText)
                && !string.IsNullOrEmpty(YearsModelObject.FutureYearText))
            {
                IsCurrentYearVisible = IsFutureYearVisible;
                // if default year selected is current year
                if (YearsModelObject.DefaultYear == YearsModelObject.CurrentYear)
                {
                    IsFutureYearChecked = false;
                    IsCurrentYearChecked = true;
                    // The chained assignment gives App.SelectedYear and SelectedYear.textToShow
                    // the same text.
                    App.SelectedYear = SelectedYear.textToShow = YearsModelObject.CurrentYearText;
                    SelectedYear.value = YearsModelObject.CurrentYear;
                }

                // if default would be future year
                if (YearsModelObject.DefaultYear == YearsModelObject.FutureYear)
                {
                    App.SelectedYear = SelectedYear.textToShow = YearsModelObject.FutureYearText;
                    SelectedYear.value = YearsModelObject.FutureYear;
                    IsFutureYearChecked = true;
                    IsCurrentYearChecked = false;
                }
            }
            else
            {
                IsFutureYearChecked = false;
                IsCurrentYearChecked = false;
                IsCurrentYearVisible = IsFutureYearVisible = false;
            }

            // The default text is missing but both current and future texts exist. Both radios are
            // shown and the current year is selected.
            if (string.IsNullOrEmpty(YearsModelObject.DefaultYearText)
                && !string.IsNullOrEmpty(YearsModelObject.CurrentYearText)
                && !string.IsNullOrEmpty(YearsModelObject.FutureYearText))
            {
                IsCurrentYearVisible = IsFutureYearVisible = true;
                IsFutureYearChecked = false;
                IsCurrentYearChecked = true;
                App.SelectedYear = SelectedYear.textToShow = YearsModelObject.CurrentYearText; SelectedYear.value = YearsModelObject.CurrentYear;
            }

            // && binds tighter than ||, so this reads as (A) || (B). Both sides need a current
            // text and no future text, so the result does not depend on DefaultYearText. Only the
            // current radio is shown, and it is checked.
            if (!string.IsNullOrEmpty(YearsModelObject.DefaultYearText)
                && !string.IsNullOrEmpty(YearsModelObject.CurrentYearText)
                && string.IsNullOrEmpty(YearsModelObject.FutureYearText)
                || (string.IsNullOrEmpty(YearsModelObject.DefaultYearText)
                && !string.IsNullOrEmpty(YearsModelObject.CurrentYearText)
                && string.IsNullOrEmpty(YearsModelObject.FutureYearText)))
            {
                IsCurrentYearVisible = true;
                IsFutureYearVisible = false;
                IsFutureYearChecked = false;
                IsCurrentYearChecked = true;
                App.SelectedYear = SelectedYear.textToShow = YearsModelObject.CurrentYearText; SelectedYear.value = YearsModelObject.CurrentYear;
            }
        }

        /// <summary>
        /// Also raises SearchWarningVisible. That property is derived from this field and has no
        /// setter of its own.
        /// </summary>
        public bool IsSearchEnabled
        {
            get { return _isSearchEnabled; }
            set
            {
                _isSearchEnabled = value;
                onPropChange(nameof(IsSearchEnabled));
                onPropChange(nameof(SearchWarningVisible));
            }
        }

        public bool SearchWarningVisible
        {
            get { return !_isSearchEnabled; }
        }

        public bool IsSportEnabled
        {
            get { return _isSportEnabled; }
            set
            {
                _isSportEnabled = value;
                onPropChange(nameof(IsSportEnabled));
            }
        }

        public bool IsFlaggedVisible
        {
            get
            {
                return _isFlaggedVisible;
            }
            set
            {
                _isFlaggedVisible = value;
                onPropChange(nameof(IsFlaggedVisible));
            }
        }

        /// <summary>
        /// Assigning the same value again returns early and keeps the search. Any other school
        /// clears the typed text and the results through resetSearch. Clearing the text also
        /// recomputes IsSearchEnabled against the new school.
        /// </summary>
        public IDValuePair SelectedSchool
        {
            get { return _SelectedSchool; }
            set
            {
                if (_SelectedSchool == value)
                    return;
                _SelectedSchool = value;
                onPropChange(nameof(SelectedSchool));
                resetSearch();
            }
        }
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
        /// A null team leaves IsSearchEnabled unchanged. Any other team enables search unless its
        /// Value matches the PickATeam resource text.
        /// </summary>
        public IDValuePair SelectedTeam
        {
            get { return _SelectedTeam; }
            set
            {
                if (_SelectedTeam == value)
                    return;
                _SelectedTeam = value;
                onPropChange(nameof(SelectedTeam));
                if (value == null) return;
                IsSearchEnabled = !CommonHelper.AreStringsEqual(value.Value, AppResources.PickATeam);
            }
        }

        /// <summary>
        /// The backing field is assigned first so the condition reads the new text. The second
        /// clause can only hold when the first one does, so the result depends only on the school.
        /// Example: school ID 5 with empty text enables search, while the -1 placeholder disables
        /// it whatever is typed.
        /// </summary>
        public string AthleteNameOrSID
        {
            get { return _AthleteNameOrSID; }
            set
            {
                _AthleteNameOrSID = value;

                if ((SelectedSchool != null && SelectedSchool.ID != -1) ||
                    (SelectedSchool != null && SelectedSchool.ID != -1 &&
                    !string.IsNullOrEmpty(AthleteNameOrSID) &&
                    AthleteNameOrSID.Length >= TextLengthThree))
                {
                    IsSearchEnabled = true;
                }
                else
                {
                    IsSearchEnabled = false;
                }
                onPropChange(nameof(AthleteNameOrSID));
            }
        }

        /// <summary>
        /// Builds a new list headed by a placeholder with ID -1, which the other methods treat as
        /// "no school chosen", and appends the API results. Selecting the placeholder runs
        /// resetSearch through the SelectedSchool setter. If the call throws, SchoolList stays the
        /// empty list from the constructor and SelectedSchool stays null.
        /// </summary>
        private async Task GetMySchools()
        {
            ShowActivity = true;
            try
            {
                ObservableCollection<IDValueCheckBox> result = await UserApiCallCoach.Get().GetMySchools();

                var newList = new ObservableCollection<IDValuePair>();

                newList.Add(new IDValuePair() { ID = -1, Value = Constants.SELECT_SCHOOL });

                foreach (var addedit in result)
                {
                    // IDValueCheckBox items are added to the IDValuePair list as they are.
                    newList.Add(addedit);
                }

                SchoolList = newList;

                SelectedSchool = SchoolList.First();
            }
            catch (Exception ex)
            {
                ShowActivity = false;
                App.GlobalLog(ex, "AthleteSearchMasterViewModel.GetMySchools");
            }
            ShowActivity = false;
        }

        public string SportAndActivitiesText
        {
            get { return _sportAndActivities; }
            set
            {
                _sportAndActivities = value;
                onPropChange(nameof(SportAndActivitiesText));
            }
        }

        public string SportAndActivitiesPicker
        {
            get { return _sportAndActivitiesPicker; }
            set
            {
                _sportAndActivitiesPicker = value;
                onPropChange(nameof(SportAndActivitiesPicker));
            }
        }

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
        /// A plain auto-property with no change notification. The view sees year changes through
        /// the checked flags and image properties instead.
        /// </summary>
        public CurrentYear SelectedYear { get; set; }

        public GetYearsModel YearsModelObject
        {
            get { return _YearsModelObject; }
            set
            {
                _YearsModelObject = value;
                onPropChange(nameof(YearsModelObject));
            }
        }
        public ObservableCollection<AthleteMobile> AthleteList
        {
            get { return _AthleteList; }
            set
            {
                _AthleteList = value;
                onPropChange(nameof(AthleteList));
            }
        }

        public bool IsShowNoAthleteFound
        {
            get
            {
                return _isShowNoAthleteFound;
            }
            set
            {
                _isShowNoAthleteFound = value;
                onPropChange(nameof(IsShowNoAthleteFound));
            }
        }
        public bool IsListVisible
        {
            get
            {
                return _isListVisible;
            }
            set
            {
                _isListVisible = value;
                onPropChange(nameof(IsListVisible));
            }
        }
        public bool IsCurrentYearVisible
        {
            get
            {
                return _isCurrentYearVisible;
            }
            set
            {
                _isCurrentYearVisible = value;
                onPropChange(nameof(IsCurrentYearVisible));
            }
        }
        public bool IsFutureYearVisible
        {
            get
            {
                return _isFutureYearVisible;
            }
            set
            {
                _isFutureYearVisible = value;
                onPropChange(nameof(IsFutureYearVisible));
            }
        }
        /// <summary>
        /// The two image sources swap only when the flag is set to true. Setting it to false leaves
        /// both images as they were, so callers set the other flag to true to move the checked
        /// image.
        /// </summary>
        public bool IsFutureYearChecked
        {
            get
            {
                return _isFutureYearChecked;
            }
            set
            {
                _isFutureYearChecked = value;
                if (_isFutureYearChecked)
                {
                    FutureYearImgSrc = "radio_checked.png";
                    CurrentYearImgSrc = "radio_unchecked.png";
                }
                onPropChange(nameof(IsFutureYearChecked));
            }
        }
        public string FutureYearImgSrc
        {
            get
            {
                return _futureYearImgSrc;
            }
            set
            {
                _futureYearImgSrc = value;
                onPropChange(nameof(FutureYearImgSrc));
            }
        }
        public string CurrentYearImgSrc
        {
            get
            {
                return _currentYearImgSrc;
            }
            set
            {
                _currentYearImgSrc = value;
                onPropChange(nameof(CurrentYearImgSrc));
            }
        }
        /// <summary>
        /// Mirrors IsFutureYearChecked: only a true value moves the checked image to the
        /// current-year radio.
        /// </summary>
        public bool IsCurrentYearChecked
        {
            get
            {
                return _isCurrentYearChecked;
            }
            set
            {
                _isCurrentYearChecked = value;
                if (_isCurrentYearChecked)
                {
                    CurrentYearImgSrc = "radio_checked.png";
                    FutureYearImgSrc = "radio_unchecked.png";
                }
                onPropChange(nameof(IsCurrentYearChecked));

            }
        }
        public string RadImageOpen
        {
            get { return _radImageOpen; }
            set
            {
                _radImageOpen = value;
                onPropChange(nameof(RadImageOpen));
            }
        }
        public string RadImageClosed
        {
            get { return _radImageClosed; }
            set
            {
                _radImageClosed = value;
                onPropChange(nameof(RadImageClosed));
            }
        }

        public string FlaggedStudentImageSource
        {
            get { return _flaggedStudentImageSource; }
            set
            {
                _flaggedStudentImageSource = value;
                onPropChange(nameof(FlaggedStudentImageSource));
            }
        }

        public string YearRadImageOpen
        {
            get { return _yearradImageOpen; }
            set
            {
                _yearradImageOpen = value;
                onPropChange(nameof(YearRadImageOpen));
            }
        }
        public string YearRadImageClosed
        {
            get { return _yearradImageClosed; }
            set
            {
                _yearradImageClosed = value;
                onPropChange(nameof(YearRadImageClosed));
            }
        }
        #endregion

        #region Commands

        /// <summary>
        /// Unlike the cached commands below, this getter returns a new Command on every read.
        /// </summary>
        public ICommand CurrentYearTapCommand
        {
            get
            {
                return new Command(CurrentYearTap);
            }
        }

        /// <summary>
        /// The command parameter is expected to be the tapped Label. The selection changes only
        /// when the label text equals CurrentYearText. If the parameter is not a Label, label is
        /// null, reading label.Text throws, and the exception is logged after the overlay is
        /// hidden.
        /// </summary>
        private async void CurrentYearTap(object obj)
        {
            try
            {
                ShowLoading();
                var label = obj as Label;
                if (YearsModelObject.CurrentYearText ==
                    CommonHelper.ConvertToString(label.Text))
                {
                    IsCurrentYearChecked = true;
                    IsFutureYearChecked = false;
                    App.SelectedYear = SelectedYear.textToShow = YearsModelObject.CurrentYearText;
                    SelectedYear.value = YearsModelObject.CurrentYear;

                    ResetSearchAndSaveDefaultYear();
                }
                HideLoading();
            }
            catch (Exception ex)
            {
                HideLoading();
                App.GlobalLog(ex, "AthleteSearchMasterPageModel.CurrentYearTap");
            }
        }

        /// <summary>
        /// async void, so the tap handlers do not wait for it and HideLoading in the caller can run
        /// before the save finishes. The search is cleared first, then the server update is
        /// awaited, then the settings are written. UpdateDefaultYear logs its own exceptions, so
        /// the settings are written even when the server call fails.
        /// </summary>
        private async void ResetSearchAndSaveDefaultYear()
        {
            resetSearch();
            await UpdateDefaultYear(SelectedYear.value);
            App.Settings.SetDefaultYear(SelectedYear.value);
            App.Settings.SetDefaultYearText(SelectedYear.textToShow);
        }

        public ICommand FutureYearTapCommand
        {
            get
            {
                return new Command(FutureYearTap);
            }
        }
        /// <summary>
        /// The check flags move to the future radio before the label text is compared.
        /// SelectedYear, App.SelectedYear and the saved default change only when the text equals
        /// FutureYearText.
        /// </summary>
        private async void FutureYearTap(object obj)
        {
            try
            {
                ShowLoading();
                IsCurrentYearChecked = false;
                IsFutureYearChecked = true;
                var label = obj as Label;
                if (YearsModelObject.FutureYearText ==
                    CommonHelper.ConvertToString(label.Text))
                {
                    App.SelectedYear = SelectedYear.textToShow = YearsModelObject.FutureYearText;
                    SelectedYear.value = YearsModelObject.FutureYear;

                    resetSearch();
                    ResetSearchAndSaveDefaultYear();
                }
                HideLoading();
            }
            catch (Exception ex)
            {
                HideLoading();
                App.GlobalLog(ex, "AthleteSearchMasterPageModel.FutureYearTap");
            }
        }

        /// <summary>
        /// Clearing AthleteNameOrSID goes through its setter, so IsSearchEnabled is recomputed. The
        /// list is cleared in place rather than replaced.
        /// </summary>
        public void resetSearch()
        {
            AthleteNameOrSID = string.Empty;
            if (AthleteList != null && AthleteList.Count > 0)
            {
                AthleteList.Clear();
            }
            // After the Clear above the count is 0, so this evaluates to false whether or not the
            // list exists.
            IsListVisible = AthleteList != null ? (AthleteList.Count == 0 ? false : true) : false;
            IsShowNoAthleteFound = false;
        }

        /// <summary>
        /// The command is created once through ??= and reused, like the other cached commands. It
        /// hides results, resets the roster radio images and then calls Reset.
        /// </summary>
        public Command RosterCmd
        {
            get
            {
                return _rosterCmd ??= new Command(() =>
                {
                    IsListVisible = false;
                    IsShowNoAthleteFound = false;
                    RadImageOpen = "radio_checked.png";
                    RadImageClosed = "radio_unchecked.png";
                    // With no school selected, SelectedSchool?.ID is null, and null != -1 is true,
                    // so search is enabled. Reset then sets AthleteNameOrSID, whose setter
                    // computes IsSearchEnabled again.
                    IsSearchEnabled = SelectedSchool?.ID != -1;
                    Reset();
                });
            }
        }

        /// <summary>
        /// Toggles the flagged-only filter by swapping the image path. The search is run again only
        /// when more than two characters are typed, the same threshold AthleteNameOrSIDChangedCmd
        /// uses.
        /// </summary>
        public Command FlaggedStudentCommand
        {
            get { return _flaggedStudentCommand ??= new Command(async () => {
                FlaggedStudentImageSource = CommonHelper.AreStringsEqual(FlaggedStudentImageSource, "radio_unchecked.png") ?
                                                                            "radio_checked.png" : "radio_unchecked.png";
                if (AthleteNameOrSID.Length > 2) SearchAthlete();
            }); }
        }

        /// <summary>
        /// Replaces AthleteList with an empty collection before the changed command searches, so
        /// the old rows disappear at once.
        /// </summary>
        private void SearchAthlete()
        {
            AthleteList = new ObservableCollection<AthleteMobile>();
            AthleteNameOrSIDChangedCmd.Execute(null);
        }

        public Command BackCommand
        {
            get
            {
                return _BackCommand ??= new Command(() =>
                {
                    _ = Navigation.PopAsync();
                });
            }
        }

        /// <summary>
        /// ExecuteSearchCommand's task is not awaited here. It logs its own exceptions.
        /// </summary>
        public Command SearchCommand
        {
            get
            {
                return _SearchCommand ??= new Command(() =>
                {
                    ExecuteSearchCommand();
                });
            }
        }

        /// <summary>
        /// Opens the full result page through ViewFactory and passes the search request as the page
        /// model's only argument. When GetAlthleteSearchObject fails and returns null, nothing is
        /// pushed.
        /// </summary>
        private async Task ExecuteSearchCommand()
        {
            try
            {

                AthleteSearchInfoMobile searchInfo = GetAlthleteSearchObject();
                if (searchInfo != null)
                {
                    Page detailPage = App.ViewFactory.CreatePageWithGrid(AppMode.Coach,
                        ".Coach.AthleteSearchDetailPageModel",
                        ".Coach.AthleteSearchResultPage", true, new object[] {
                        searchInfo }, null, null, true, false);

                    await Push(detailPage);
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.ADD_INJURY_OR_TREATMENT_PAGE_MODEL + NewRelicConstant.EXECUTE_SEARCH_COMMAND);
            }
        }

        /// <summary>
        /// The text is cleared before the school is reset. If the school actually changes, the
        /// SelectedSchool setter also runs resetSearch. FirstOrDefault picks the -1 placeholder
        /// once schools are loaded, or null if the list is still empty.
        /// </summary>
        public void Reset()
        {
            try
            {
                AthleteNameOrSID = string.Empty;
                SelectedSchool = SchoolList.FirstOrDefault();
                IsListVisible = false;
                IsShowNoAthleteFound = false;
                AthleteList = new ObservableCollection<AthleteMobile>();
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, "AthleteSearchMasterPageModel.Reset");
            }
        }

        /// <summary>
        /// Unlike Reset on its own, this also turns off the flagged-only filter, so the next
        /// request sends IsFlagged false.
        /// </summary>
        public Command ClearCommand
        {
            get { return _ClearCommand ??= new Command(() => {
                FlaggedStudentImageSource = "radio_unchecked.png";
                Reset();
            }); }
        }

        /// <summary>
        /// A school other than the -1 placeholder is required, otherwise an alert is shown. More
        /// than two characters start a search: "Jo" disables search and hides the list, while "Jon"
        /// sends a request. The list and the no-result message are hidden before the request so
        /// earlier results do not remain on screen.
        /// </summary>
        public Command AthleteNameOrSIDChangedCmd
        {
            get
            {
                return _athleteNameOrSIDChangedCmd ??= new Command(async () =>
                {
                    if (SelectedSchool != null && SelectedSchool.ID != -1)
                    {
                        if (AthleteNameOrSID.Length > 2)
                        {
                            var searchInfo = GetAlthleteSearchObject();
                            IsListVisible = false;
                            IsShowNoAthleteFound = false;
                            if (searchInfo != null)
                            {
                                ShowLoading();
                                IsSearchEnabled = true;
                                await SearchAthleteTask(searchInfo);
                                HideLoading();
                            }
                        }
                        else
                        {
                            IsSearchEnabled = false;
                            IsListVisible = false;
                            IsShowNoAthleteFound = false;
                        }
                    }
                    else
                    {
                        await App.SimpleAlert(AppResources.PleaseSelectSchool);
                    }
                });
            }
        }

        /// <summary>
        /// Builds the request sent by both the inline search and the result page. It fills in a
        /// missing year and rebuilds App.CurrentUser from stored settings when that is null. Any
        /// exception, such as a null SelectedSchool or an invalid stored user GUID string, is
        /// logged and the method returns null.
        /// </summary>
        private AthleteSearchInfoMobile GetAlthleteSearchObject()
        {
            try
            {
                DateTime dt = DateTime.Now;

                if (SelectedYear == null)
                {
                    SelectedYear = new CurrentYear() { value = DateTime.Now.Year };
                }
                else
                {
                    if (!SelectedYear.value.HasValue) SelectedYear.value = DateTime.Now.Year;
                }

                if (App.CurrentUser == null)
                {
                    if (App.Settings == null)
                    {
                        App.Settings = new AppPreferences();
                    }

                    App.CurrentUser = new LorvaRelUserMini()
                    {
                        AccessToken = App.Settings.GetAccessToken(),
                        UserGuid = new Guid(App.Settings.GetCurrentUserGuid()),
                        UserName = App.Settings.GetCurrentUserName(),
                        UserType = App.Settings.GetCurrentUserType(),
                        UserTypeIdFA = App.Settings.GetUserTypeIdFA(),
                        UserTypeIdAthletics = App.Settings.GetUserTypeIdAthletics()
                    };
                }
                // Year resolution: a value of 0 falls back to SchoolYear.GetSchoolYear(). When
                // App.DefaultDateFormatFlag is false, the calendar year replaces whatever was
                // resolved. Example: SelectedYear.value 2024 with the flag true gives 2024; with
                // the flag false it gives DateTime.Now.Year.
                int year = CommonHelper.ConvertToInteger(SelectedYear.value);
                if (year == 0) { year = SchoolYear.GetSchoolYear(); }
                if (!App.DefaultDateFormatFlag)
                {
                    year = DateTime.Now.Year;
                }
                // The resolved year is also stored globally in App.EnterYear, besides being sent
                // in the request.
                App.EnterYear = year;

                // A null team or the -1 team placeholder becomes TeamID 0. SportID is always 0.
                return new AthleteSearchInfoMobile()
                {
                    SchoolID = SelectedSchool.ID,
                    NameOrSID = CommonHelper.ConvertToTrimString(AthleteNameOrSID),
                    TeamID = SelectedTeam == null ? 0
                        : SelectedTeam.ID == -1 ? 0 : SelectedTeam.ID,
                    ModeType = CommonHelper.ConvertEnumToInt<LorvaRel.Objects.Enums.ModeType>(App.CoachAppMode),
                    UserGuid = App.CurrentUser.UserGuid,
                    EnterYear = year,
                    IsFlagged = CommonHelper.AreStringsEqual(FlaggedStudentImageSource, "radio_checked.png"),
                    SportID = 0
                };
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, "AthleteSearchMasterPageModel.GetAlthleteSearchObject");
                return null;
            }
        }

        /// <summary>
        /// Exceptions are logged and swallowed so ResetSearchAndSaveDefaultYear can go on to save
        /// the settings.
        /// </summary>
        private async Task UpdateDefaultYear(int? Year)
        {
            try
            {
                await UserApiCallCoach.Get().UpdateDefaultYear(Year);
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, "AthleteSearchMasterPageModel.UpdateDefaultYear");
            }
        }

        /// <summary>
        /// Copies each API row into a new AthleteMobile. It adds a computed row background colour,
        /// FormsIneligible as the inverse of IsFormsEligible, a separator when SchoolID is 0, and
        /// IsFlagged from the warning notes.
        /// </summary>
        private async Task SearchAthleteTask(AthleteSearchInfoMobile searchInfo)
        {
            try
            {
                var result = await AthleteApiCallCoach.Get().GetAllAthletes(searchInfo);

                var newList = new ObservableCollection<AthleteMobile>();

                int ctr = 0;
                foreach (var r in result)
                {
                    newList.Add(new AthleteMobile()
                    {
                        ID = r.ID,
                        MainItem_ID = r.MainItem_ID,
                        SID = r.SID,
                        DoB = r.DoB,
                        Name = r.Name,
                        LastName = r.LastName,
                        Gender = r.Gender,
                        Grade = r.Grade,
                        School = r.School,
                        School_ID = r.School_ID,
                        SportDisplay = r.SportDisplay,
                        PerformanceSports = r.PerformanceSports,
                        Injured = r.Injured,
                        Eligible = r.Eligible,
                        PHY = r.PHY,
                        EnableConTexForInjuryInfo = r.EnableConTexForInjuryInfo,
                        BackgroundColor = Helpers.Constants.GetRowBackgroundColor(searchInfo, r),
                        FormsIneligible = !r.IsFormsEligible,
                        IsInjuredUnableToParticipate = r.IsInjuredUnableToParticipate,
                        AthleteGuid = r.AthleteGuid,
                        ShowSeparator = searchInfo.SchoolID == 0,
                        IsFlagged = Constants.HasWarningNotes(r)
                    });
                    ctr++;

                    // Each pass assigns the same growing collection. With zero results this line
                    // never runs, so AthleteList keeps its previous value.
                    AthleteList = newList;
                }

                // With more than two typed characters, the list is visible when there are results
                // and the no-athlete message shows when there are none. Shorter text always shows
                // the message.
                if (AthleteNameOrSID.Length > 2)
                {
                    IsListVisible = result.Count() != 0;
                    if (result.Count > 0)
                    {
                        IsListVisible = true;
                        IsShowNoAthleteFound = false;
                    }
                    else
                    {
                        IsListVisible = false;
                        IsShowNoAthleteFound = true;
                    }
                }
                else
                {
                    IsListVisible = false;
                    IsShowNoAthleteFound = true;
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, "AthleteSearchMasterPageModel.SearchAthleteTask");
            }
        }

        /// <summary>
        /// Never returns null. A null API result becomes an empty AthleteAndInjuryMini, so callers
        /// read default field values instead of failing.
        /// </summary>
        private async Task<AthleteAndInjuryMini> GetStudentData(Guid athlete)
        {
            AthleteAndInjuryMini result = await AthleteApiCallCoach.Get().GetAthleteAndInjuryMini(CommonHelper.ConvertToString(athlete));
            if (result != null)
            {
                return result;
            }
            return new AthleteAndInjuryMini();
        }

        #region Commands
        private Command _selectedStudentTapped;
        /// <summary>
        /// Passes the tapped athlete, the command parameter, on to SelectedStudentTap.
        /// </summary>
        public Command SelectedStudentTapped
        {
            get { return _selectedStudentTapped ??= new Command(async (e) => SelectedStudentTap(e)); }
        }
        /// <summary>
        /// PageTitle chooses the flow: the AddInjury resource text opens the injury page, and any
        /// other title goes to the treatment flow. The injuries are awaited first because
        /// AddNewTreatment reads InjuryHistoryList as soon as it starts.
        /// </summary>
        private async Task SelectedStudentTap(object e)
        {
            if (PageTitle.Equals(AppResources.AddInjury))
            {
                await AddNewInjury(e);
            }
            else
            {
                await GetInjuriesTask(e);
                AddNewTreatment();
            }
        }

        /// <summary>
        /// Resets the global injury info, stores the tapped athlete in App.SelectedAthlete and
        /// loads fresh athlete data. A reduced AthleteMobile with name, SID, birth date, school, ID
        /// and GUID is then handed to the new-injury page. If the parameter is not an
        /// AthleteMobile, the GUID read throws and the exception is logged.
        /// </summary>
        private async Task AddNewInjury(object e)
        {
            try
            {
                App.SelectedInjuryInfo = new InjuryInfo();
                AthleteMobile athleteMobile = e as AthleteMobile;
                App.SelectedAthlete = athleteMobile;
                App.ReadyToCleanPdfTempFolder = true;
                AthleteAndInjuryMini athleteAndInjuryMini = await GetStudentData(athleteMobile.AthleteGuid);
                var SelAthlete = new AthleteMobile
                {
                    Name = athleteAndInjuryMini.Name,
                    SID = athleteAndInjuryMini.SID,
                    DoB = athleteAndInjuryMini.DoB,
                    School_ID = athleteAndInjuryMini.SchoolId,
                    ID = athleteAndInjuryMini.ID,
                    AthleteGuid = athleteAndInjuryMini.Guid
                };
                // The pro flow loads the pro reference details only when they are missing or
                // empty. It then always initialises the EMR page model before pushing the page.
                if (App.Settings.GetProVersion())
                {
                    if (App.InjuryRefDetailsPro == null || App.InjuryRefDetailsPro?.Count() == 0)
                    {
                        await App.GetInjuryRefDetailsPro();
                    }

                    Page PageToPush = App.ViewFactory.CreatePageWithGrid(AppMode.Coach,
                        ".Emr.Injury.EMRNewInjuryPageModel",
                        ".Emr.Injury.EMRNewInjuryPage", true,
                    new object[] { SelAthlete, NewInjuryViewModelFlow.FromStudentProfile_New, null }, null, null, false, false);
                    EMRNewInjuryPageModel viewModelBC = PageToPush.BindingContext as EMRNewInjuryPageModel;
                    // The closure captures PageToPush, so the page model can scroll its own page
                    // through ScrollToPosition.
                    viewModelBC.ScrollTo = new Action<int, int>((index, type) =>
                    {
                        ScrollToPosition(PageToPush, index, type);
                    });
                    viewModelBC.GetUnconsciousLength();
                    await viewModelBC.InitGetMethods();
                    await Push(PageToPush);
                }
                else
                {
                    Page PageToPush = App.ViewFactory.CreatePageWithGrid(AppMode.Coach,
                        ".Coach.NewInjuryPageModel",
                        ".Coach.NewInjuryPage", true,
                    new object[] { SelAthlete, NewInjuryViewModelFlow.FromStudentProfile_New, null }, null, null, false, false);
                    NewInjuryPageModel newInjuryViewBC = PageToPush.BindingContext as NewInjuryPageModel;
                    newInjuryViewBC.ScrollTo = new Action<int, int>((index, type) =>
                    {
                        ScrollToPosition(PageToPush, index, type);
                    });
                    // In the standard flow the reference details are loaded and the page model
                    // initialised only inside this branch. When the details are already cached,
                    // the page is pushed without these two calls.
                    if (App.InjuryRefDetails == null || App.InjuryRefDetails?.Count() == 0)
                    {
                        await App.GetInjuryRefDetails(null);
                        newInjuryViewBC.GetUnconsciousLength();
                        await newInjuryViewBC.InitGetMethods();
                    }
                    await Push(PageToPush);
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.ADD_INJURY_OR_TREATMENT_PAGE_MODEL + NewRelicConstant.DOT + NewRelicConstant.ADD_INJURY_TAP_HANDLER);
            }
        }

        public ObservableCollection<InjuryInfoMobile> InjuryHistoryList
        {
            get { return _injuryHistoryList; }
            set
            {
                _injuryHistoryList = value;
                onPropChange(nameof(InjuryHistoryList));
            }
        }

        /// <summary>
        /// The list is replaced with an empty one first, so it stays empty if the athlete lookup or
        /// the summary request throws. The summary is requested by MainItem_ID, read through a cast
        /// to AthleteMini.
        /// </summary>
        public async Task GetInjuriesTask(object e)
        {
            InjuryHistoryList = new ObservableCollection<InjuryInfoMobile>();
            try
            {
                App.SelectedInjuryInfo = new InjuryInfo();
                AthleteMobile athleteMobile = e as AthleteMobile;
                App.SelectedAthlete = athleteMobile;
                App.ReadyToCleanPdfTempFolder = true;
                AthleteAndInjuryMini athleteAndInjuryMini = await GetStudentData(athleteMobile.AthleteGuid);
                dynamic GETAthleteListInjuryHistoryResult;
                ShowLoading();

                if (_districtIdOfChat == null)
                {
                    _districtIdOfChat = _districtIdOfChat ?? default;
                }

                // A null result from this call leaves the empty list in place.
                GETAthleteListInjuryHistoryResult = await AthleteApiCallCoach.Get().GetInjuryListSummary(CommonHelper.ConvertToString(((AthleteMini)athleteAndInjuryMini).MainItem_ID), CommonHelper.ConvertToString(_districtIdOfChat));
                // When the call returns null, InjuryHistoryList stays empty, and
                // AddNewTreatment then reads that empty list.
                if (GETAthleteListInjuryHistoryResult != null)
                {
                    // run in background
                    await Task.Run(() =>
                    {
                        ShowLoading();
                        // Deserialization and image mapping run on a thread-pool thread. The
                        // awaited task finishes before the HideLoading that follows it.
                        List<InjuryInfoMobile> injuryHistoryList = JsonConvert.DeserializeObject<List<InjuryInfoMobile>>(CommonHelper.ConvertToString(GETAthleteListInjuryHistoryResult));
                        InjuryHistoryList = new ObservableCollection<InjuryInfoMobile>(injuryHistoryList);

                        Dictionary<string, string> imageMapping = Constants.GetImageMapping();
                        foreach (var injury in InjuryHistoryList)
                        {
                            // The first mapping key contained in ChiefComplaint supplies the body
                            // image. If no key matches, or the complaint is null (?. gives null,
                            // which is not == true), FirstOrDefault returns a default pair with a
                            // null Value, so "chest.png" is used. When several keys match, the
                            // dictionary's enumeration order decides.
                            injury.ImagePart = imageMapping.FirstOrDefault(kvp => injury.ChiefComplaint?.Contains(kvp.Key) == true).Value ?? "chest.png";
                        }
                        HideLoading();
                    });
                }
                HideLoading();

            }
            catch (Exception ex)
            {
                HideLoading();
                App.GlobalLog(ex, NewRelicConstant.STUDENT_INJURIES_TAB_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_INJURIES_TASK);
            }
            ShowActivity = false;
        }

        /// <summary>
        /// async void, started right after GetInjuriesTask is awaited. The settings' pro flag picks
        /// the EMR or the standard treatment page. The injury choices are passed through
        /// App.PkgDelivery, not through constructor arguments.
        /// </summary>
        private async void AddNewTreatment()
        {
            try
            {
                App.SelectedInjuryTreatmentId = 0;
                bool isFrmCoach = true;
                List<object> injuryListParams = new List<object>();
                // The parameter list is positional: a true "from coach" flag, then the injuries as
                // InjuryMini items (ID, chief complaint, sport), then 0.
                injuryListParams.Add(isFrmCoach);
                List<InjuryMini> injuryMinis = new List<InjuryMini>();

                foreach (var injury in InjuryHistoryList)
                {
                    injuryMinis.Add(new InjuryMini { ID = injury.InjuryID, Value = injury.ChiefComplaint, SportID = injury.SportID });
                }
                injuryListParams.Add(injuryMinis);
                injuryListParams.Add(0);

                if (App.Settings.GetProVersion())
                {
                    App.PkgDelivery = new PackageDelivery("StudentInjuriesTabPageModel", "EMRAddTreatmentPageModel", injuryListParams);

                    var emrAddTreatmentPageModel = new EMRAddTreatmentPageModel(false);
                    EMRAddTreatmentPage nextPage = new EMRAddTreatmentPage() { BindingContext = emrAddTreatmentPageModel };
                    EMRAddTreatmentPageModel nppm = nextPage.BindingContext as EMRAddTreatmentPageModel;

                    // init() is called only when the reference details were missing and had to be
                    // loaded here.
                    if (App.InjuryRefDetailsPro == null || App.InjuryRefDetailsPro?.Count() == 0)
                    {
                        await App.GetInjuryRefDetailsPro();
                        nppm.init();
                    }
                    // Push is started without awaiting, so this method returns before navigation
                    // finishes.
                    Push(nextPage);
                }
                else
                {
                    App.PkgDelivery = new PackageDelivery("StudentInjuriesTabPageModel", "AddTreatmentPageModel", injuryListParams);

                    var AddTreatmentPageModel = new AddTreatmentPageModel(false);
                    AddTreatmentPage nextPage = new AddTreatmentPage() { BindingContext = AddTreatmentPageModel };
                    AddTreatmentPageModel nppm = nextPage.BindingContext as AddTreatmentPageModel;

                    // Same rule as the pro flow: init() runs only after the standard reference
                    // details are loaded here.
                    if (App.InjuryRefDetails == null || App.InjuryRefDetails?.Count() == 0)
                    {
                        await App.GetInjuryRefDetails(null);
                        nppm.init();
                    }
                    Push(nextPage);
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, "StudentTreatmentsTabViewModel.AddTreatmentCommand");
                App.GlobalLog(ex, NewRelicConstant.STUDENT_INJURIES_TAB_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.ADD_TREATMENT_COMMAND);
            }
        }

        #endregion

        #endregion

        #region IDisposable

        /// <summary>
        /// Only records that disposal happened. Later calls find IsDisposed set and do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!IsDisposed)
            {

                IsDisposed = true;
            }
        }

        /// <summary>
        /// Standard dispose pattern. SuppressFinalize tells the runtime not to run a finalizer for
        /// this instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
