/*
 * Drives a cascading filter: school, then sport, then level, then team. Each selection's setter
 * clears every list below it and starts an unawaited load of the next list. Each loader builds a
 * fresh collection with a -1 placeholder first and then swaps it in. The constructor starts the
 * school load and the school-year load side by side. SetYear keeps SelectedYear, App.SelectedYear
 * and the two radio images in step, and the year taps persist the choice through SaveDefaultYear.
 * SearchCommand turns the current selections into an AthleteSearchInfoMobile via
 * GetAthleteSearchObject and pushes the results page with it.
 */
using System.Collections.ObjectModel;
using Newtonsoft.Json;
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
    /// The coach's athlete search (the Athletes tab, AthleteSearchPage): a school, optionally a
    /// sport, level and team, a name or SID and the school year narrow the search, whose results open on
    /// AthleteSearchResultPage (AthleteSearchDetailPageModel). Each list starts with a placeholder
    /// whose ID is -1.
    /// </summary>
    public class AthleteSearchMasterPageModel : BasePageModel
    {
        public AthleteSearchMasterPageModel() : base(true)
        {
            IsNotRootPage = false;
            ShowLogo = true;
            ShowTitle = false;
            // The lists start empty so the pickers are bound to a real collection before the
            // loaders replace them.
            SchoolList = new ObservableCollection<IDValuePair>();
            SportList = new ObservableCollection<IDValuePair>();
            LevelList = new ObservableCollection<IDValuePair>();
            TeamList = new ObservableCollection<IDValuePair>();
            AthleteNameOrSID = string.Empty;
            // The unchecked image means the flagged-only filter starts off; GetAthleteSearchObject
            // sets IsFlagged only when this holds the checked image.
            FlaggedStudentImageSource = "radio_unchecked.png";
            // SelectedYear is created here because SetYear only writes its fields and never
            // creates it.
            SelectedYear = new CurrentYear();
            // Not awaited: the lists and the year radios fill in when the calls return.
            _ = GetMySchools();
            _ = InitYearObject();
        }

        #region Properties

        private ObservableCollection<IDValuePair> _schoolList;
        public ObservableCollection<IDValuePair> SchoolList
        {
            get => _schoolList;
            set { _schoolList = value; onPropChange(nameof(SchoolList)); }
        }

        private IDValuePair _selectedSchool;
        /// <summary>
        /// A real school loads its sports; the placeholder clears sport, level and team.
        /// </summary>
        public IDValuePair SelectedSchool
        {
            get => _selectedSchool;
            set
            {
                // Re-selecting the same item returns early, so the lower lists are not wiped and
                // reloaded.
                if (_selectedSchool == value) return;
                _selectedSchool = value;
                onPropChange(nameof(SelectedSchool));
                // The lower lists and selections are cleared before any load starts, so a sport,
                // level or team from the previous school cannot survive. Nulling SelectedSport
                // also runs its own setter, which clears level and team again unless it was
                // already null.
                SportList = new ObservableCollection<IDValuePair>();
                LevelList = new ObservableCollection<IDValuePair>();
                TeamList = new ObservableCollection<IDValuePair>();
                SelectedSport = null;
                SelectedLevel = null;
                SelectedTeam = null;
                // A null or placeholder school loads nothing, leaving sport, level and team empty.
                if (value != null && value.ID != -1)
                {
                    _ = GetSportsOfSelectedSchool();
                }
            }
        }

        private ObservableCollection<IDValuePair> _sportList;
        public ObservableCollection<IDValuePair> SportList
        {
            get => _sportList;
            set { _sportList = value; onPropChange(nameof(SportList)); }
        }

        private IDValuePair _selectedSport;
        /// <summary>
        /// A real sport loads its levels at the school.
        /// </summary>
        public IDValuePair SelectedSport
        {
            get => _selectedSport;
            set
            {
                if (_selectedSport == value) return;
                _selectedSport = value;
                onPropChange(nameof(SelectedSport));
                // Only the levels and teams are cleared; the school and its sport list stay as
                // they are.
                LevelList = new ObservableCollection<IDValuePair>();
                TeamList = new ObservableCollection<IDValuePair>();
                SelectedLevel = null;
                SelectedTeam = null;
                // The placeholder sport (-1) loads no levels, so the level and team pickers stay
                // empty.
                if (value != null && value.ID != -1)
                {
                    _ = GetLevelsOfSelectedSchoolAndSport();
                }
            }
        }

        private ObservableCollection<IDValuePair> _levelList;
        public ObservableCollection<IDValuePair> LevelList
        {
            get => _levelList;
            set { _levelList = value; onPropChange(nameof(LevelList)); }
        }

        private IDValuePair _selectedLevel;
        /// <summary>
        /// A real level loads the teams of the school, sport and level.
        /// </summary>
        public IDValuePair SelectedLevel
        {
            get => _selectedLevel;
            set
            {
                if (_selectedLevel == value) return;
                _selectedLevel = value;
                onPropChange(nameof(SelectedLevel));
                TeamList = new ObservableCollection<IDValuePair>();
                SelectedTeam = null;
                // The teams load only for a real level; the placeholder leaves TeamList empty and
                // SelectedTeam null.
                if (value != null && value.ID != -1)
                {
                    _ = GetTeamsOfSelectedSchoolAndSportAndLevel();
                }
            }
        }

        private ObservableCollection<IDValuePair> _teamList;
        public ObservableCollection<IDValuePair> TeamList
        {
            get => _teamList;
            set { _teamList = value; onPropChange(nameof(TeamList)); }
        }

        private IDValuePair _selectedTeam;
        public IDValuePair SelectedTeam
        {
            get => _selectedTeam;
            // The team is the end of the cascade, so setting it clears and loads nothing.
            set { _selectedTeam = value; onPropChange(nameof(SelectedTeam)); }
        }

        private string _athleteNameOrSID;
        public string AthleteNameOrSID
        {
            get => _athleteNameOrSID;
            set { _athleteNameOrSID = value; onPropChange(nameof(AthleteNameOrSID)); }
        }

        private string _flaggedStudentImageSource;
        /// <summary>
        /// The flagged-only filter; the image name holds its state.
        /// </summary>
        public string FlaggedStudentImageSource
        {
            get => _flaggedStudentImageSource;
            set { _flaggedStudentImageSource = value; onPropChange(nameof(FlaggedStudentImageSource)); }
        }

        public CurrentYear SelectedYear { get; set; }

        private GetYearsModel _yearsModelObject;
        public GetYearsModel YearsModelObject
        {
            get => _yearsModelObject;
            set { _yearsModelObject = value; onPropChange(nameof(YearsModelObject)); }
        }

        private bool _isCurrentYearVisible;
        public bool IsCurrentYearVisible
        {
            get => _isCurrentYearVisible;
            set { _isCurrentYearVisible = value; onPropChange(nameof(IsCurrentYearVisible)); }
        }

        private bool _isFutureYearVisible;
        public bool IsFutureYearVisible
        {
            get => _isFutureYearVisible;
            set { _isFutureYearVisible = value; onPropChange(nameof(IsFutureYearVisible)); }
        }

        private string _currentYearImgSrc = "radio_checked.png";
        public string CurrentYearImgSrc
        {
            get => _currentYearImgSrc;
            set { _currentYearImgSrc = value; onPropChange(nameof(CurrentYearImgSrc)); }
        }

        private string _futureYearImgSrc = "radio_unchecked.png";
        public string FutureYearImgSrc
        {
            get => _futureYearImgSrc;
            set { _futureYearImgSrc = value; onPropChange(nameof(FutureYearImgSrc)); }
        }

        #endregion

        #region Loading

        private async Task GetMySchools()
        {
            // Offline, this returns before ShowActivity is set, leaving SchoolList empty and no
            // school selected.
            if (!await IsInternetAvailableAsync())
                return;
            ShowActivity = true;
            try
            {
                var result = await UserApiCallCoach.Get().GetSChools();
                var list = new ObservableCollection<IDValuePair> { new IDValuePair { ID = -1, Value = Constants.SELECT_SCHOOL } };
                if (result != null)
                {
                    foreach (var item in result)
                    {
                        list.Add(item);
                    }
                }
                // Count is read after the placeholder is added. For example, one school back gives
                // a count of 2, so Last picks that school and its setter loads the sports. No
                // school gives a count of 1, and First is the placeholder.
                SchoolList = list;
                // A single school is chosen at once; otherwise the placeholder stays.
                SelectedSchool = SchoolList.Count == 2 ? SchoolList.Last() : SchoolList.First();
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.ATHLETE_SEARCH_MASTER_VIEWMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_MY_SCHOOLS);
            }
            // Reached after both success and a caught exception, so the activity indicator is
            // always turned off once it was turned on.
            ShowActivity = false;
        }

        private async Task GetSportsOfSelectedSchool()
        {
            try
            {
                // The school ID is read when the call starts; this runs only from the
                // SelectedSchool setter with a real school.
                var result = await UserApiCallCoach.Get().GetSports(SelectedSchool.ID);
                var list = new ObservableCollection<IDValuePair> { new IDValuePair { ID = -1, Value = Constants.PICK_A_SPORT } };
                if (result != null)
                {
                    foreach (var item in result)
                    {
                        list.Add(item);
                    }
                }
                // SelectedSport is left null here (the school setter cleared it), so the user must
                // pick a sport; teams are handled differently.
                SportList = list;
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.ATHLETE_SEARCH_MASTER_VIEWMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_SPORTS_OF_SELECTED_SCHOOL);
            }
        }

        private async Task GetLevelsOfSelectedSchoolAndSport()
        {
            try
            {
                // Needs both SelectedSchool and SelectedSport; it is started only by the
                // SelectedSport setter after a real sport was chosen.
                var result = await UserApiCallCoach.Get().GetLevels(SelectedSchool.ID, SelectedSport.ID);
                var list = new ObservableCollection<IDValuePair> { new IDValuePair { ID = -1, Value = Constants.PICK_A_LEVEL } };
                if (result != null)
                {
                    foreach (var item in result)
                    {
                        list.Add(item);
                    }
                }
                LevelList = list;
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.ATHLETE_SEARCH_MASTER_VIEWMODEL + NewRelicConstant.DOT + nameof(GetLevelsOfSelectedSchoolAndSport));
            }
        }

        private async Task GetTeamsOfSelectedSchoolAndSportAndLevel()
        {
            try
            {
                var result = await UserApiCallCoach.Get().GetTeams(SelectedSchool.ID, SelectedSport.ID, SelectedLevel.ID);
                var list = new ObservableCollection<IDValuePair> { new IDValuePair { ID = -1, Value = Constants.PICK_A_TEAM } };
                if (result != null)
                {
                    foreach (var item in result)
                    {
                        list.Add(item);
                    }
                }
                TeamList = list;
                // The placeholder team is selected at once; GetAthleteSearchObject sends it as
                // TeamID 0.
                SelectedTeam = TeamList.First();
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.ATHLETE_SEARCH_MASTER_VIEWMODEL + NewRelicConstant.DOT + nameof(GetTeamsOfSelectedSchoolAndSportAndLevel));
            }
        }

        /// <summary>
        /// Reads the user's default, current and future school year; the default one is checked.
        /// Without a future year only the current one is offered.
        /// </summary>
        private async Task InitYearObject()
        {
            try
            {
                var data = await UserApiCallCoach.Get().GetUsersDefaultYear();
                // With no data, YearsModelObject stays null, so both year taps do nothing (see
                // their null checks).
                if (data == null)
                    return;
                // The response is turned into a string and then parsed as JSON into GetYearsModel.
                YearsModelObject = JsonConvert.DeserializeObject<GetYearsModel>(CommonHelper.ConvertToString(data));
                // Each year's radio is shown only when its display text is non-empty.
                IsCurrentYearVisible = !string.IsNullOrEmpty(YearsModelObject.CurrentYearText);
                IsFutureYearVisible = !string.IsNullOrEmpty(YearsModelObject.FutureYearText);
                // The future year is picked only when it is offered and is the user's default; in
                // every other case, including a default equal to neither year, the current year is
                // checked.
                SetYear(IsFutureYearVisible && YearsModelObject.DefaultYear == YearsModelObject.FutureYear);
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.ATHLETE_SEARCH_MASTER_VIEWMODEL + NewRelicConstant.DOT + nameof(InitYearObject));
            }
        }

        /// <summary>
        /// Sets the year without saving it, so the initial load does not write the default back to
        /// the server. The two images are always set opposite, so exactly one radio shows as
        /// checked.
        /// </summary>
        private void SetYear(bool future)
        {
            SelectedYear.value = future ? YearsModelObject.FutureYear : YearsModelObject.CurrentYear;
            SelectedYear.textToShow = future ? YearsModelObject.FutureYearText : YearsModelObject.CurrentYearText;
            App.SelectedYear = SelectedYear.textToShow;
            CurrentYearImgSrc = future ? "radio_unchecked.png" : "radio_checked.png";
            FutureYearImgSrc = future ? "radio_checked.png" : "radio_unchecked.png";
        }

        #endregion

        #region Commands

        private Command _currentYearTapCommand;
        public Command CurrentYearTapCommand => _currentYearTapCommand ??= new Command(async () =>
        {
            if (YearsModelObject == null) return;
            SetYear(false);
            // SetYear runs first so SaveDefaultYear sends the newly chosen value.
            await SaveDefaultYear();
        });

        private Command _futureYearTapCommand;
        public Command FutureYearTapCommand => _futureYearTapCommand ??= new Command(async () =>
        {
            // A future tap is ignored when no future year is offered, so SetYear never reads an
            // empty future year.
            if (YearsModelObject == null || !IsFutureYearVisible) return;
            SetYear(true);
            await SaveDefaultYear();
        });

        /// <summary>
        /// The chosen year becomes the user's default on the server and in the settings.
        /// </summary>
        private async Task SaveDefaultYear()
        {
            try
            {
                // The server is updated first; if it throws, the local settings are not written
                // and the error is logged, while the radios keep the new choice.
                await UserApiCallCoach.Get().UpdateDefaultYear(SelectedYear.value);
                App.Settings.SetDefaultYear(SelectedYear.value);
                App.Settings.SetDefaultYearText(SelectedYear.textToShow);
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.ATHLETE_SEARCH_MASTER_VIEWMODEL + NewRelicConstant.DOT + nameof(SaveDefaultYear));
            }
        }

        private Command _flaggedStudentCommand;
        public Command FlaggedStudentCommand => _flaggedStudentCommand ??= new Command(() =>
        {
            // A toggle: the unchecked image becomes checked, and any other value becomes
            // unchecked.
            FlaggedStudentImageSource = CommonHelper.AreStringsEqual(FlaggedStudentImageSource, "radio_unchecked.png") ? "radio_checked.png" : "radio_unchecked.png";
        });

        private Command _searchCommand;
        /// <summary>
        /// Without a school nothing is searched and the user is told to pick one; otherwise the
        /// results page opens and runs the search.
        /// </summary>
        public Command SearchCommand => _searchCommand ??= new Command(async () =>
        {
            try
            {
                if (!await IsInternetAvailableAsync())
                    return;
                // The placeholder (-1) counts as no school, just like null.
                if (SelectedSchool == null || SelectedSchool.ID == -1)
                {
                    await App.SimpleAlert(AppResources.PleaseSelectSchool);
                    return;
                }
                var searchInfo = GetAthleteSearchObject();
                // searchInfo is handed to the results page model as its constructor argument, and
                // that model runs the search.
                var page = App.ViewFactory.CreatePageWithGrid(AppMode.Coach,
                    ".Coach.AthleteSearchDetailPageModel",
                    ".Coach.AthleteSearchResultPage", true, new object[] { searchInfo });
                await Push(page);
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.ATHLETE_SEARCH_MASTER_VIEWMODEL + NewRelicConstant.DOT + NewRelicConstant.SEARCH_COMMAND);
            }
        });

        private Command _clearCommand;
        public Command ClearCommand => _clearCommand ??= new Command(() =>
        {
            AthleteNameOrSID = string.Empty;
            FlaggedStudentImageSource = "radio_unchecked.png";
            // Selecting the first entry (the placeholder once the schools have loaded) makes its
            // setter clear sport, level and team. The school year is not reset.
            SelectedSchool = SchoolList?.FirstOrDefault();
        });

        /// <summary>
        /// The search: the school, the team (0 for none), the trimmed name or SID and the chosen
        /// school year (the calendar year when none is known or the date format flag is off).
        /// </summary>
        private AthleteSearchInfoMobile GetAthleteSearchObject()
        {
            // A missing or unconvertible year value is expected to come out as 0, which falls into
            // the calendar-year branch below.
            int year = CommonHelper.ConvertToInteger(SelectedYear?.value);
            // When DefaultDateFormatFlag is off, the calendar year is used even if a school year
            // was chosen.
            if (year == 0 || !App.DefaultDateFormatFlag)
            {
                year = DateTime.Now.Year;
            }
            // Every search also stores the year it used in App.EnterYear.
            App.EnterYear = year;
            // As with the team, a null or placeholder sport is sent as SportID 0.
            return new AthleteSearchInfoMobile
            {
                SchoolID = SelectedSchool.ID,
                SportID = SelectedSport == null || SelectedSport.ID == -1 ? 0 : SelectedSport.ID,
                TeamID = SelectedTeam == null || SelectedTeam.ID == -1 ? 0 : SelectedTeam.ID,
                NameOrSID = CommonHelper.ConvertToTrimString(AthleteNameOrSID),
                ModeType = CommonHelper.ConvertEnumToInt<ModeType>(App.CoachAppMode),
                UserGuid = App.CurrentUser.UserGuid,
                EnterYear = year,
                IsFlagged = CommonHelper.AreStringsEqual(FlaggedStudentImageSource, "radio_checked.png")
            };
        }

        #endregion
    }
}
