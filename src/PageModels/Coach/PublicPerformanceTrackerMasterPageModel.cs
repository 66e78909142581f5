/*
 * Drives a chain of pickers (school, sport or activity, level, team or program, tracked item) and
 * then opens a detail page for the chosen tracked item. Each Selected* setter clears the lists
 * below it. It then either reuses a list cached in one of four dictionaries keyed by the parent
 * item, or starts an async loader. A loader calls the coach API, puts a placeholder first,
 * auto-selects the only real entry when there is exactly one, and stores the list in the cache.
 * Because each selection assignment runs the next setter, one choice can ripple down to the
 * tracked item, and SelectedIndex decides which tracked items the API returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Dynamic;
using LorvaRel.Objects;
using LorvaRel.Objects.Enums;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using RalriVio.Helpers;
using RalriVio.CoachApiCall;
using RalriVio.Models;
using Acr.UserDialogs;
using RalriVio.Controls;
using System.Collections.ObjectModel;

namespace RalriVio.PageModels.Coach
{
    /// <summary>
    /// Each picker has an Enabled flag and a PickerColor, and the code sets them together, so a
    /// disabled picker is also drawn in DISABLE_GRAY_COLOR and an enabled one in
    /// PICKER_ENABLE_COLOR.
    /// </summary>
    public class PublicPerformanceTrackerMasterPageModel : RalriVio.PageModels.Shared.BasePageModel
    {
        public PublicPerformanceTrackerMasterPageModel() : base(true)
        {
            IsNotRootPage = false;
            PageTitle = LanguageResource.AppResources.PerformanceTracker;
            ShowLogo = true;
            ShowTitle = false;
            ButtonViewText = LanguageResource.AppResources.ViewHistory;
            // Assigning SelectedIndex runs its setter before Init: it makes AddNewVisible true and
            // assigns a tracked-item cache, which Init then replaces with a fresh empty
            // dictionary. TeamList is still null here, so no team is selected.
            SelectedIndex = 1;
            SearchEnabled = false;

            // Init must run before any selection setter touches SportsOfSchool or the other
            // caches, and getMySchools triggers those setters once it assigns SelectedSchool.
            Init();

            // The task is not awaited, so the constructor continues as soon as the call suspends.
            // Only the school picker starts enabled, and the lower pickers stay gray until a real
            // school is chosen.
            getMySchools();
            SchoolEnabled = true;
            SchoolPickerColor = AppColors.PICKER_ENABLE_COLOR;
            SportEnabled = false;
            SportPickerColor = AppColors.DISABLE_GRAY_COLOR;
            LevelEnabled = false;
            LevelPickerColor = AppColors.DISABLE_GRAY_COLOR;
            TeamEnabled = false;
            TeamPickerColor = AppColors.DISABLE_GRAY_COLOR;
            TrackedItemEnabled = false;
            TrackedItemPickerColor = AppColors.DISABLE_GRAY_COLOR;
        }
        /// <summary>
        /// Runs the base appearing logic first and then shows the rate prompt; nothing here is
        /// awaited.
        /// </summary>
        public override async void OnAppearing(params Object[] o)
        {
            base.OnAppearing(o);
            ShowRatePopup();
        }
        List<RadioModel> _RadBtnList;
        /// <summary>
        /// Setting this list resets the screen the same way SelectedIndex does. It empties the
        /// tracked-item cache and moves the team picker back to its first entry, which is the
        /// placeholder when the list came from getTeamsOfSelectedSchoolAndSportAndLevel.
        /// </summary>
        public List<RadioModel> RadBtnList
        {
            get { return _RadBtnList; }
            set
            {
                _RadBtnList = value;
                onPropChange("RadBtnList");
                SearchEnabled = false;
                TrackedItemsOfTeam = new Dictionary<IDValuePair, ObservableCollection<IDValuePair>>();
                // Clearing the tracked item does not touch SearchEnabled, because the
                // SelectedTrackedItem setter returns early on null; the line above already set it
                // false.
                SelectedTrackedItem = null;
                // Selecting the first team (the placeholder) disables the tracked-item picker, so
                // the user must choose a team again and its items are fetched fresh. If that entry
                // is already selected, the SelectedTeam setter stops at its equality check and
                // nothing is reloaded.
                if (TeamList != null && TeamList.Count > 0)
                {
                    SelectedTeam = TeamList.First();
                }
            }
        }

        int _SelectedIndex;
        /// <summary>
        /// Chooses which tracked items are listed: the tracked-item loader sends "true" only when
        /// this is 1, and both commands set AthleticSelected for any non-zero value. Index 0 hides
        /// the add button and labels the view button ViewData; any other value shows it and uses
        /// ViewHistory.
        /// </summary>
        public int SelectedIndex
        {
            get { return _SelectedIndex; }
            set
            {
                _SelectedIndex = value;
                onPropChange("SelectedIndex");
                SearchEnabled = false;
                AddNewVisible = value == 0 ? false : true;
                ButtonViewText = value == 0 ? LanguageResource.AppResources.ViewData : LanguageResource.AppResources.ViewHistory;
                // Cached tracked items were fetched for the old index, so the whole cache is
                // replaced; otherwise a team already visited would keep showing items of the other
                // kind.
                TrackedItemsOfTeam = new Dictionary<IDValuePair, ObservableCollection<IDValuePair>>();
                SelectedTrackedItem = null;
                if (TeamList != null && TeamList.Count > 0)
                {
                    SelectedTeam = TeamList.First();
                }
            }
        }

        /// <summary>
        /// The three AddNewEntryBtn colors are assigned only from the SearchEnabled setter in this
        /// class.
        /// </summary>
        Color _addNewEntryBtnColor;
        public Color AddNewEntryBtnColor
        {
            get { return _addNewEntryBtnColor; }
            set { _addNewEntryBtnColor = value; onPropChange("AddNewEntryBtnColor"); }
        }

        Color _addNewEntryBtnTextColor;
        public Color AddNewEntryBtnTextColor
        {
            get { return _addNewEntryBtnTextColor; }
            set { _addNewEntryBtnTextColor = value; onPropChange("AddNewEntryBtnTextColor"); }
        }

        Color _addNewEntryBtnBorderColor;
        public Color AddNewEntryBtnBorderColor
        {
            get { return _addNewEntryBtnBorderColor; }
            set { _addNewEntryBtnBorderColor = value; onPropChange("AddNewEntryBtnBorderColor"); }
        }

        bool _SearchEnabled;
        /// <summary>
        /// SelectedTrackedItem sets this true for a real item and false for the placeholder, and
        /// several setters reset it to false. The button colors are updated before the change is
        /// raised. The commands do not read this flag; they check the tracked item themselves.
        /// </summary>
        public bool SearchEnabled
        {
            get { return _SearchEnabled; }
            set
            {
                _SearchEnabled = value;
                if (_SearchEnabled)
                {
                    // The cast needs a Color resource named BackgroundColor4 in the application
                    // resources, and it is read only on the true path.
                    AddNewEntryBtnColor = (Color)Application.Current.Resources["BackgroundColor4"];
                    AddNewEntryBtnTextColor = Colors.White;
                    AddNewEntryBtnBorderColor = (Color)Application.Current.Resources["BackgroundColor4"];
                }
                else
                {
                    AddNewEntryBtnColor = Colors.Gray;
                    AddNewEntryBtnTextColor = Colors.Black;
                    AddNewEntryBtnBorderColor = Colors.Gray;
                }
                onPropChange("SearchEnabled");
            }
        }

        bool _AddNewVisible;
        public bool AddNewVisible
        {
            get { return _AddNewVisible; }
            set { _AddNewVisible = value; onPropChange("AddNewVisible"); }
        }

        string _ButtonViewText;
        public string ButtonViewText
        {
            get { return _ButtonViewText; }
            set { _ButtonViewText = value; onPropChange("ButtonViewText"); }
        }

        /// <summary>
        /// These cache child lists keyed by the parent item: school to sports, sport to levels,
        /// level to teams, team to tracked items. An entry holding an empty collection means the
        /// list is not loaded yet. The setters add that empty entry before calling a loader, and
        /// the loader fills it through the indexer.
        /// </summary>
        public Dictionary<IDValuePair, ObservableCollection<IDValuePair>> SportsOfSchool { set; get; }
        public Dictionary<IDValuePair, ObservableCollection<IDValuePair>> LevelsOfSport { set; get; }
        public Dictionary<IDValuePair, ObservableCollection<IDValuePair>> TeamsOfLevel { set; get; }
        public Dictionary<IDValuePair, ObservableCollection<IDValuePair>> TrackedItemsOfTeam { set; get; }

        bool _SchoolEnabled;
        public bool SchoolEnabled
        {
            get { return _SchoolEnabled; }
            set { _SchoolEnabled = value; onPropChange("SchoolEnabled"); }
        }

        bool _SportEnabled;
        public bool SportEnabled
        {
            get { return _SportEnabled; }
            set { _SportEnabled = value; onPropChange("SportEnabled"); }
        }

        bool _LevelEnabled;
        public bool LevelEnabled
        {
            get { return _LevelEnabled; }
            set { _LevelEnabled = value; onPropChange("LevelEnabled"); }
        }

        bool _TeamEnabled;
        public bool TeamEnabled
        {
            get { return _TeamEnabled; }
            set { _TeamEnabled = value; onPropChange("TeamEnabled"); }
        }

        bool _TrackedItemEnabled;
        public bool TrackedItemEnabled
        {
            get { return _TrackedItemEnabled; }
            set { _TrackedItemEnabled = value; onPropChange("TrackedItemEnabled"); }
        }

        Color _SchoolPickerColor;
        public Color SchoolPickerColor
        {
            get { return _SchoolPickerColor; }
            set { _SchoolPickerColor = value; onPropChange("SchoolPickerColor"); }
        }

        Color _SportPickerColor;
        public Color SportPickerColor
        {
            get { return _SportPickerColor; }
            set { _SportPickerColor = value; onPropChange("SportPickerColor"); }
        }

        Color _LevelPickerColor;
        public Color LevelPickerColor
        {
            get { return _LevelPickerColor; }
            set { _LevelPickerColor = value; onPropChange("LevelPickerColor"); }
        }

        Color _TeamPickerColor;
        public Color TeamPickerColor
        {
            get { return _TeamPickerColor; }
            set { _TeamPickerColor = value; onPropChange("TeamPickerColor"); }
        }

        Color _TrackedItemPickerColor;
        public Color TrackedItemPickerColor
        {
            get { return _TrackedItemPickerColor; }
            set { _TrackedItemPickerColor = value; onPropChange("TrackedItemPickerColor"); }
        }
        string _teampickerTitle;
        public string TeampickerTitle
        {
            get { return _teampickerTitle; }
            set { _teampickerTitle = value; onPropChange("TeampickerTitle"); }
        }
        string _sportPickerTitle;
        public string SportPickerTitle
        {
            get { return _sportPickerTitle; }
            set { _sportPickerTitle = value; onPropChange("SportPickerTitle"); }
        }
        /// <summary>
        /// Picks the sport and team picker labels from CoachAppMode (Sport and Team in Athletic
        /// mode, Activity and Program otherwise) and creates empty caches. Calling it again drops
        /// every cached list.
        /// </summary>
        public void Init()
        {
            SportPickerTitle = App.CoachAppMode == ModeType.Athletic ? LanguageResource.AppResources.Sport : LanguageResource.AppResources.Activity;
            TeampickerTitle = App.CoachAppMode == ModeType.Athletic ? LanguageResource.AppResources.Team : LanguageResource.AppResources.Program;
            SportsOfSchool = new Dictionary<IDValuePair, ObservableCollection<IDValuePair>>();
            LevelsOfSport = new Dictionary<IDValuePair, ObservableCollection<IDValuePair>>();
            TeamsOfLevel = new Dictionary<IDValuePair, ObservableCollection<IDValuePair>>();
            TrackedItemsOfTeam = new Dictionary<IDValuePair, ObservableCollection<IDValuePair>>();
        }

        IDValuePair _SelectedSchool;
        /// <summary>
        /// The sport, level and team setters follow the same pattern. Ignore a repeat of the
        /// current item, replace every list below with a new empty one, then disable the lower
        /// pickers, load their list, or reuse a cached one.
        /// </summary>
        public IDValuePair SelectedSchool
        {
            get { return _SelectedSchool; }
            set
            {
                // Without this check, a binding that reassigns the same school would wipe the
                // sport, level and team lists below it.
                if (_SelectedSchool == value)
                    return;
                _SelectedSchool = value;
                onPropChange("SelectedSchool");
                // New empty collections are assigned instead of clearing the old ones, because the
                // old ones may be the very objects stored in the caches.
                SportList = new ObservableCollection<IDValuePair>();
                LevelList = new ObservableCollection<IDValuePair>();
                TeamList = new ObservableCollection<IDValuePair>();
                TrackedItemList = new ObservableCollection<IDValuePair>();
                // ID -1 is the SELECT_SCHOOL placeholder that getMySchools puts first.
                if (value.ID == -1)
                {
                    SportEnabled = false;
                    SportPickerColor = AppColors.DISABLE_GRAY_COLOR;
                    LevelEnabled = false;
                    LevelPickerColor = AppColors.DISABLE_GRAY_COLOR;
                    TeamEnabled = false;
                    TeamPickerColor = AppColors.DISABLE_GRAY_COLOR;
                    // Setting these to null still runs their setters, which clear their lower
                    // lists and then return before any loading.
                    SelectedSport = null;
                    SelectedLevel = null;
                    SelectedTeam = null;
                }
                else
                {
                    // First visit to this school. The empty entry marks it as requested, and the
                    // Count == 0 branch below starts the load.
                    if (!SportsOfSchool.ContainsKey(value))
                    {
                        SportEnabled = false;
                        SportPickerColor = AppColors.DISABLE_GRAY_COLOR;
                        LevelEnabled = false;
                        LevelPickerColor = AppColors.DISABLE_GRAY_COLOR;
                        TeamEnabled = false;
                        TeamPickerColor = AppColors.DISABLE_GRAY_COLOR;
                        SelectedSport = null;
                        SelectedLevel = null;
                        SelectedTeam = null;
                        SportsOfSchool.Add(value, new ObservableCollection<IDValuePair>());
                    }
                    // This branch also runs when an earlier load for this school returned null or
                    // threw, because the entry stays empty; choosing the school again retries the
                    // request.
                    if (SportsOfSchool[value].Count == 0)
                    {
                        SportEnabled = false;
                        SportPickerColor = AppColors.DISABLE_GRAY_COLOR;
                        LevelEnabled = false;
                        LevelPickerColor = AppColors.DISABLE_GRAY_COLOR;
                        TeamEnabled = false;
                        TeamPickerColor = AppColors.DISABLE_GRAY_COLOR;
                        SelectedSport = null;
                        SelectedLevel = null;
                        SelectedTeam = null;
                        SearchEnabled = false;
                        // Not awaited. The loader fills SportList and enables the picker when the
                        // response is applied.
                        getSportsOfSelectedSchool();
                    }
                    else
                    {
                        SportList = SportsOfSchool[value];
                        // Count 2 means the placeholder plus exactly one real entry, and that
                        // entry is picked for the user. For example, [PICK_A_SPORT, Football]
                        // selects Football and starts the level cascade. Any other count selects
                        // the placeholder at index 0.
                        SelectedSport = SportList.Count == 2 ? SportList.Last() : SportList.First();
                        SportEnabled = true;
                        SportPickerColor = AppColors.PICKER_ENABLE_COLOR;
                    }
                }
            }
        }

        ObservableCollection<IDValuePair> _SchoolList;
        public ObservableCollection<IDValuePair> SchoolList
        {
            get { return _SchoolList; }
            set { _SchoolList = value; onPropChange("SchoolList"); }
        }

        IDValuePair _SelectedSport;
        /// <summary>
        /// Same cascade one level down. A null value only clears the level, team and tracked-item
        /// lists.
        /// </summary>
        public IDValuePair SelectedSport
        {
            get { return _SelectedSport; }
            set
            {
                if (_SelectedSport == value)
                    return;
                _SelectedSport = value;
                onPropChange("SelectedSport");
                LevelList = new ObservableCollection<IDValuePair>();
                TeamList = new ObservableCollection<IDValuePair>();
                TrackedItemList = new ObservableCollection<IDValuePair>();
                if (value == null)
                    return;
                // The sport placeholder keeps level, team and tracked item disabled. Both
                // PICK_A_SPORT and the Activity-mode PICK_AN_ACTIVITY are compared here.
                if (CommonHelper.AreStringsEqual(value.Value, Constants.PICK_A_SPORT) || CommonHelper.AreStringsEqual(value.Value, Constants.PICK_AN_ACTIVITY))
                {
                    LevelEnabled = false;
                    LevelPickerColor = AppColors.DISABLE_GRAY_COLOR;
                    TeamEnabled = false;
                    TeamPickerColor = AppColors.DISABLE_GRAY_COLOR;
                    TrackedItemEnabled = false;
                    TrackedItemPickerColor = AppColors.DISABLE_GRAY_COLOR;
                }
                else
                {
                    // Enabled here, then disabled again below if this sport's levels were never
                    // requested; the loader enables the picker again when its list arrives.
                    LevelEnabled = true;
                    LevelPickerColor = AppColors.PICKER_ENABLE_COLOR;
                    if (!LevelsOfSport.ContainsKey(value))
                    {
                        LevelsOfSport.Add(value, new ObservableCollection<IDValuePair>());
                        LevelEnabled = false;
                        LevelPickerColor = AppColors.DISABLE_GRAY_COLOR;
                        TeamEnabled = false;
                        TeamPickerColor = AppColors.DISABLE_GRAY_COLOR;
                        TrackedItemEnabled = false;
                        TrackedItemPickerColor = AppColors.DISABLE_GRAY_COLOR;
                    }
                    // An empty entry also covers a response that was dropped because the sport
                    // changed during the request, so selecting the sport again fetches again.
                    if (LevelsOfSport[value].Count == 0)
                    {
                        SearchEnabled = false;
                        getLevelsOfSelectedSchoolAndSport();
                    }
                    else
                    {
                        LevelList = LevelsOfSport[value];
                        // Uses the same rule as for sports: one real level is selected at once,
                        // otherwise the placeholder is.
                        SelectedLevel = LevelList.Count == 2 ? LevelList.Last() : LevelList.First();
                        LevelEnabled = true;
                        LevelPickerColor = AppColors.PICKER_ENABLE_COLOR;
                    }
                }
            }
        }

        ObservableCollection<IDValuePair> _SportList;
        public ObservableCollection<IDValuePair> SportList
        {
            get { return _SportList; }
            set { _SportList = value; onPropChange("SportList"); }
        }

        IDValuePair _SelectedLevel;
        /// <summary>
        /// The level placeholder is PICK_A_LEVEL_STARTCASE, the value
        /// getLevelsOfSelectedSchoolAndSport puts at index 0.
        /// </summary>
        public IDValuePair SelectedLevel
        {
            get { return _SelectedLevel; }
            set
            {
                if (_SelectedLevel == value)
                    return;
                _SelectedLevel = value;
                onPropChange("SelectedLevel");
                TeamList = new ObservableCollection<IDValuePair>();
                TrackedItemList = new ObservableCollection<IDValuePair>();
                if (value == null)
                    return;
                if (CommonHelper.AreStringsEqual(value.Value, Constants.PICK_A_LEVEL_STARTCASE))
                {
                    TeamEnabled = false;
                    TeamPickerColor = AppColors.DISABLE_GRAY_COLOR;
                    TrackedItemEnabled = false;
                    TrackedItemPickerColor = AppColors.DISABLE_GRAY_COLOR;
                }
                else
                {
                    TeamEnabled = true;
                    TeamPickerColor = AppColors.PICKER_ENABLE_COLOR;
                    if (!TeamsOfLevel.ContainsKey(value))
                    {
                        TeamsOfLevel.Add(value, new ObservableCollection<IDValuePair>());
                        TeamEnabled = false;
                        TeamPickerColor = AppColors.DISABLE_GRAY_COLOR;
                        TrackedItemEnabled = false;
                        TrackedItemPickerColor = AppColors.DISABLE_GRAY_COLOR;
                    }
                    if (TeamsOfLevel[value].Count == 0)
                    {
                        // Not awaited. Teams are requested for the current school and sport and
                        // the level captured by the loader.
                        getTeamsOfSelectedSchoolAndSportAndLevel();
                    }
                    else
                    {
                        TeamList = TeamsOfLevel[value];
                        SelectedTeam = TeamList.Count == 2 ? TeamList.Last() : TeamList.First();
                        TeamEnabled = true;
                        TeamPickerColor = AppColors.PICKER_ENABLE_COLOR;
                    }
                }
            }
        }

        ObservableCollection<IDValuePair> _LevelList;
        public ObservableCollection<IDValuePair> LevelList
        {
            get { return _LevelList; }
            set { _LevelList = value; onPropChange("LevelList"); }
        }

        IDValuePair _SelectedTeam;
        /// <summary>
        /// This is the last step before the tracked item. Its cache, TrackedItemsOfTeam, is the
        /// only one that is emptied outside Init, by the SelectedIndex and RadBtnList setters.
        /// </summary>
        public IDValuePair SelectedTeam
        {
            get { return _SelectedTeam; }
            set
            {
                if (_SelectedTeam == value)
                    return;
                _SelectedTeam = value;
                onPropChange("SelectedTeam");
                TrackedItemList = new ObservableCollection<IDValuePair>();
                if (value == null)
                    return;
                // Both PICK_A_TEAM and the Activity-mode PICK_A_PROGRAM placeholder are compared
                // here.
                if (CommonHelper.AreStringsEqual(value.Value, Constants.PICK_A_TEAM) || CommonHelper.AreStringsEqual(value.Value, Constants.PICK_A_PROGRAM))
                {
                    TrackedItemEnabled = false;
                    TrackedItemPickerColor = AppColors.DISABLE_GRAY_COLOR;
                }
                else
                {
                    TrackedItemEnabled = true;
                    TrackedItemPickerColor = AppColors.PICKER_ENABLE_COLOR;
                    if (!TrackedItemsOfTeam.ContainsKey(value))
                    {
                        TrackedItemEnabled = false;
                        TrackedItemPickerColor = AppColors.DISABLE_GRAY_COLOR;
                        TrackedItemsOfTeam.Add(value, new ObservableCollection<IDValuePair>());
                    }
                    if (TrackedItemsOfTeam[value].Count == 0)
                    {
                        // Not awaited. The tracked-item picker stays disabled until the loader
                        // applies its list.
                        getTrackedItemsOfSelectedSchoolAndSportAndLevelAndTeam();
                    }
                    else
                    {
                        TrackedItemList = TrackedItemsOfTeam[value];
                        SelectedTrackedItem = TrackedItemList.Count == 2 ? TrackedItemList.Last() : TrackedItemList.First();
                        TrackedItemEnabled = true;
                        TrackedItemPickerColor = AppColors.PICKER_ENABLE_COLOR;
                    }
                }
            }
        }

        ObservableCollection<IDValuePair> _TeamList;
        public ObservableCollection<IDValuePair> TeamList
        {
            get { return _TeamList; }
            set { _TeamList = value; onPropChange("TeamList"); }
        }
        IDValuePair _SelectedTrackedItem;
        /// <summary>
        /// There is no equality guard here, so every assignment re-evaluates SearchEnabled. Null
        /// leaves SearchEnabled as it was, the PICK_AN_ITEM placeholder turns it off, and any other
        /// item turns it on.
        /// </summary>
        public IDValuePair SelectedTrackedItem
        {
            get { return _SelectedTrackedItem; }
            set
            {
                _SelectedTrackedItem = value;
                onPropChange("SelectedTrackedItem");
                if (value == null)
                    return;
                if (CommonHelper.AreStringsEqual(value.Value, Constants.PICK_AN_ITEM))
                {
                    SearchEnabled = false;
                }
                else
                {
                    SearchEnabled = true;
                }
            }
        }

        ObservableCollection<IDValuePair> _TrackedItemList;
        public ObservableCollection<IDValuePair> TrackedItemList
        {
            get { return _TrackedItemList; }
            set { _TrackedItemList = value; onPropChange("TrackedItemList"); }
        }

        /// <summary>
        /// Loads the school list, which has no parent and so no cache dictionary. A null response
        /// leaves SchoolList unchanged. Otherwise SELECT_SCHOOL with ID -1 goes first and is
        /// selected, so the sport picker stays disabled until the user chooses a school.
        /// </summary>
        async Task getMySchools()
        {
            // Without a connection the method returns before the activity indicator is shown, so
            // no busy state is left on. The other loaders follow the same order.
            if (!await IsInternetAvailableAsync())
                return;
            ShowActivity = true;
            try
            {
                List<LorvaRel.Objects.IDValuePair> lstIdps = await UserApiCallCoach.Get().GetSChools();
                if (lstIdps != null)
                {
                    ObservableCollection<IDValuePair> lstIdps1 = new ObservableCollection<IDValuePair>();
                    lstIdps1.Add(new IDValuePair { ID = -1, Value = Constants.SELECT_SCHOOL });
                    
                    foreach (IDValuePair idp in lstIdps)
                    {
                        lstIdps1.Add(idp);
                    }
                    SchoolList = lstIdps1;
                    SelectedSchool = SchoolList.First();
                }
            }
            catch (Exception ex)
            {
                // ShowActivity is cleared here and again after the catch. The second assignment
                // runs on every path that got past the connection check.
                ShowActivity = false;
                App.GlobalLog(ex, NewRelicConstant.PUBLIC_PERFORMANCE_TRACKER_MASTER_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_MY_SCHOOLS);
            }

            ShowActivity = false;
        }

        /// <summary>
        /// Reads SelectedSchool when called. Lists are cached under the school captured at the
        /// start of the request.
        /// </summary>
        async Task getSportsOfSelectedSchool()
        {
            if (!await IsInternetAvailableAsync())
                return;
            ShowActivity = true;
            try
            {
                IDValuePair school = SelectedSchool;
                List<LorvaRel.Objects.IDValuePair> lstIdps = await UserApiCallCoach.Get().GetSports(school.ID);
                if (lstIdps != null)
                {
                    ObservableCollection<IDValuePair> lstIdps1 = new ObservableCollection<IDValuePair>();
                    // ID 0 marks the placeholder. Its text follows CoachAppMode and matches the
                    // values that SelectedSport treats as a placeholder.
                    IDValuePair pickASport = new IDValuePair { ID = 0, Value = App.CoachAppMode == ModeType.Athletic ? Constants.PICK_A_SPORT : Constants.PICK_AN_ACTIVITY };
                    lstIdps1.Add(pickASport);
                    // District keeps every sport, and School keeps only Active ones.
                    // DistrictSchool keeps Active ones in Activity mode and only inactive ones
                    // otherwise. Any other mode leaves just the placeholder, so there is nothing
                    // to choose.
                    switch (App.CoachAppDistrictMode)
                    {
                        case ModeType.District:
                            foreach (IDValuePair idp in lstIdps)
                            {
                                lstIdps1.Add(idp);
                            }
                            break;
                        case ModeType.School:
                            foreach (IDValuePair idp in lstIdps)
                            {
                                if (idp.Active)
                                    lstIdps1.Add(idp);
                            }
                            break;
                        case ModeType.DistrictSchool:
                            if (App.CoachAppMode == ModeType.Activity)
                            {
                                foreach (IDValuePair idp in lstIdps)
                                {
                                    if (idp.Active)
                                        lstIdps1.Add(idp);
                                }
                            }
                            else
                            {
                                foreach (IDValuePair idp in lstIdps)
                                {
                                    if (!idp.Active)
                                        lstIdps1.Add(idp);
                                }
                            }
                            break;
                    }
                    // The list is applied whatever school is selected by now; only the cache key
                    // uses the captured school. It is assigned before SelectedSport so the
                    // selected item is already in the bound list.
                    SportList = lstIdps1;
                    // Exactly one real sport is auto-selected, which runs the SelectedSport setter
                    // and may start the level load. Otherwise the placeholder keeps the lower
                    // pickers disabled.
                    SelectedSport = SportList.Count == 2 ? SportList.Last() : pickASport;
                    // The indexer replaces the empty marker entry added by SelectedSchool, or adds
                    // the entry if none exists.
                    SportsOfSchool[school] = lstIdps1;
                    SportEnabled = true;
                    SportPickerColor = AppColors.PICKER_ENABLE_COLOR;
                }
            }
            catch (Exception ex)
            {
                ShowActivity = false;
                App.GlobalLog(ex, NewRelicConstant.PUBLIC_PERFORMANCE_TRACKER_MASTER_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_SPORTS_OF_SELECTED_SCHOOL);
            }

            ShowActivity = false;
        }

        async Task getLevelsOfSelectedSchoolAndSport()
        {
            // The sport is captured before the first await so the response can be matched against
            // the selection when it arrives.
            IDValuePair sport = SelectedSport;
            if (!await IsInternetAvailableAsync())
                return;
            ShowActivity = true;
            try
            {
                // The school ID is read from the current selection at request time, not captured.
                List<LorvaRel.Objects.IDValuePair> lstIdps = await UserApiCallCoach.Get().GetLevels(SelectedSchool.ID, sport.ID);
                // If another sport was picked during the request, the response is dropped and
                // LevelsOfSport keeps its empty entry, so a later visit to this sport loads again.
                if (lstIdps != null && SelectedSport == sport)
                {
                    ObservableCollection<IDValuePair> lstIdps1 = new ObservableCollection<IDValuePair>();
                    if (lstIdps.Count >= 0)
                    {
                        IDValuePair pickALevel = new IDValuePair { ID = 0, Value = Constants.PICK_A_LEVEL_STARTCASE };
                        lstIdps1.Add(pickALevel);
                        foreach (IDValuePair idp in lstIdps)
                        {
                            lstIdps1.Add(idp);
                        }

                        LevelList = lstIdps1;
                        // For example, a response of [Varsity] becomes [PICK_A_LEVEL_STARTCASE,
                        // Varsity], and Varsity is selected at once, which starts the team load
                        // through the SelectedLevel setter.
                        SelectedLevel = LevelList.Count == 2 ? LevelList.Last() : pickALevel;
                        LevelsOfSport[sport] = LevelList;
                        LevelEnabled = true;
                        LevelPickerColor = AppColors.PICKER_ENABLE_COLOR;
                    }
                }
            }
            catch (Exception ex)
            {
                ShowActivity = false;
                App.GlobalLog(ex, NewRelicConstant.PUBLIC_PERFORMANCE_TRACKER_MASTER_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_LEVELS_OF_SELECTED_SCHOOL_AND_SPORT);
            }

            ShowActivity = false;
        }

        async Task getTeamsOfSelectedSchoolAndSportAndLevel()
        {
            // The captured level guards the result, while the school and sport IDs are read from
            // the current selections when the request is made.
            IDValuePair level = SelectedLevel;
            if (!await IsInternetAvailableAsync())
                return;
            ShowActivity = true;
            try
            {
                List<LorvaRel.Objects.IDValuePair> lstIdps = await UserApiCallCoach.Get().GetTeams(SelectedSchool.ID, SelectedSport.ID, level.ID);
                // A response for a level that is no longer selected is dropped, leaving
                // TeamsOfLevel with its empty entry for a later retry.
                if (lstIdps != null && SelectedLevel == level)
                {
                    ObservableCollection<IDValuePair> lstIdps1 = new ObservableCollection<IDValuePair>();
                    if (lstIdps.Count >= 0)
                    {
                        // The placeholder text follows CoachAppMode and matches the values
                        // SelectedTeam treats as a placeholder.
                        IDValuePair pickATeam = new IDValuePair { ID = 0, Value = App.CoachAppMode == ModeType.Athletic ? Constants.PICK_A_TEAM : Constants.PICK_A_PROGRAM };
                        lstIdps1.Add(pickATeam);
                        foreach (IDValuePair idp in lstIdps)
                        {
                            lstIdps1.Add(idp);
                        }

                        TeamList = lstIdps1;
                        SelectedTeam = TeamList.Count == 2 ? TeamList.Last() : pickATeam;
                        TeamsOfLevel[level] = TeamList;
                        TeamEnabled = true;
                        TeamPickerColor = AppColors.PICKER_ENABLE_COLOR;
                    }
                }
            }
            catch (Exception ex)
            {
                ShowActivity = false;
                App.GlobalLog(ex, NewRelicConstant.PUBLIC_PERFORMANCE_TRACKER_MASTER_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_TEAMS_OF_SELECTED_SCHOOL_AND_SPORT_AND_LEVEL);
            }

            ShowActivity = false;
        }

        async Task getTrackedItemsOfSelectedSchoolAndSportAndLevelAndTeam()
        {
            IDValuePair team = SelectedTeam;
            if (!await IsInternetAvailableAsync())
                return;
            ShowActivity = true;
            try
            {
                // The team ID is sent as a string. The second argument is "true" only for
                // SelectedIndex 1, and 0 or any other value sends "false".
                List<LorvaRel.Objects.IDValuePair> lstIdps = await UserApiCallCoach.Get().GetPerformanceTrackedItems(CommonHelper.ConvertToString(team.ID), SelectedIndex == 1 ? "true" : "false");
                if (lstIdps != null && SelectedTeam == team)
                {
                    ObservableCollection<IDValuePair> lstIdps1 = new ObservableCollection<IDValuePair>();
                    if (lstIdps.Count >= 0)
                    {
                        IDValuePair selectTrackedItem = new IDValuePair { ID = 0, Value = Constants.PICK_AN_ITEM };
                        lstIdps1.Add(selectTrackedItem);
                        foreach (IDValuePair idp in lstIdps)
                        {
                            lstIdps1.Add(idp);
                        }
                        TrackedItemList = lstIdps1;
                        // With one real item it is selected at once, which turns SearchEnabled on
                        // through the SelectedTrackedItem setter.
                        SelectedTrackedItem = TrackedItemList.Count == 2 ? TrackedItemList.Last() : selectTrackedItem;
                        // The list is cached under the team captured before the request. If
                        // SelectedTeam changed during the await, the result is not used.
                        TrackedItemsOfTeam[team] = TrackedItemList;
                        TrackedItemEnabled = true;
                        TrackedItemPickerColor = AppColors.PICKER_ENABLE_COLOR;
                    }
                }
            }
            catch (Exception ex)
            {
                ShowActivity = false;
                App.GlobalLog(ex, NewRelicConstant.PUBLIC_PERFORMANCE_TRACKER_MASTER_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_TRACKED_ITEMS_OF_SELECTED_SCHOOL_AND_SPORT_AND_LEVEL_AND_TEAM);
            }

            ShowActivity = false;
        }

        Command _selectedIndexComand;
        public Command SelectedIndexComand
        {
            get
            {
                // The command is created on first read and reused. A null parameter is ignored;
                // any other parameter is turned into text and then into an integer before it
                // becomes SelectedIndex.
                return _selectedIndexComand ?? (_selectedIndexComand = new Command(async (e) =>
                {
                    if (e != null)
                        SelectedIndex = CommonHelper.ConvertToInteger(CommonHelper.ConvertToString(e));
                }));
            }
        }

        Command _ViewHistoryCommand;
        public Command ViewHistoryCommand
        {
            get
            {
                // Checks for a connection, then checks the tracked item itself instead of relying
                // on SearchEnabled. No item, or the placeholder, shows the PleaseSelectAnItem
                // alert and stops.
                return _ViewHistoryCommand ?? (_ViewHistoryCommand = new Command(async () =>
                {
                    try
                    {
                        if (! await IsInternetAvailableAsync())
                            return;
                        if (SelectedTrackedItem == null || CommonHelper.AreStringsEqual(SelectedTrackedItem.Value, Constants.PICK_AN_ITEM))
                        {
                            UserDialogs.Instance.Alert(LanguageResource.AppResources.PleaseSelectAnItem);
                            return;
                        }
                        // The year defaults to the calendar year. When App.DefaultDateFormatFlag
                        // is set, SchoolYear.GetSchoolYear supplies it instead.
                        int year = DateTime.Now.Year;
                        if (App.DefaultDateFormatFlag)
                        {
                            year = SchoolYear.GetSchoolYear();
                        }
                        // AddNewSelected false tells the detail page this is a view request.
                        // AthleticSelected is true for any SelectedIndex other than 0.
                        PublicPerformanceTrackerSearchInfo searchInfo = new PublicPerformanceTrackerSearchInfo
                        {
                            TeamID = SelectedTeam.ID,
                            Year = year,
                            TrackedItem = SelectedTrackedItem.Value,
                            TrackedItemID = SelectedTrackedItem.ID,
                            AddNewSelected = false,
                            AthleticSelected = SelectedIndex == 0 ? false : true
                        };
                        // The detail page and its page model are built by the view factory, with
                        // searchInfo as the only entry in the argument array, and then pushed.
                        var nextPage = App.ViewFactory.CreatePageWithGrid(Enums.AppMode.Coach, ".Coach.PublicPerformanceTrackerDetailPageModel", ".Coach.PublicPerformanceTrackerDetailPage", true, new object[] { searchInfo }, null, null, true, true);
                        await Push(nextPage);
                    }
                    catch (Exception ex)
                    {
                        // Exceptions are caught and passed to App.GlobalLog, so a failure during
                        // the checks or navigation does not escape the command.
                        App.GlobalLog(ex, NewRelicConstant.PUBLIC_PERFORMANCE_TRACKER_MASTER_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.VIEW_HISTORY_COMMAND);
                    }
                }));
            }
        }

        Command _AddNewEntryCommand;
        public Command AddNewEntryCommand
        {
            get
            {
                // Runs the same checks and builds the same search data as ViewHistoryCommand and
                // opens the same detail page; the only difference is that AddNewSelected is true.
                return _AddNewEntryCommand ?? (_AddNewEntryCommand = new Command(async () =>
                {
                    try
                    {
                        if (!await IsInternetAvailableAsync())
                            return;
                        if (SelectedTrackedItem == null || CommonHelper.AreStringsEqual(SelectedTrackedItem.Value, Constants.PICK_AN_ITEM))
                        {
                            UserDialogs.Instance.Alert(LanguageResource.AppResources.PleaseSelectAnItem);
                            return;
                        }
                        int year = DateTime.Now.Year;
                        if (App.DefaultDateFormatFlag)
                        {
                            year = SchoolYear.GetSchoolYear();
                        }
                        PublicPerformanceTrackerSearchInfo searchInfo = new PublicPerformanceTrackerSearchInfo
                        {
                            TeamID = SelectedTeam.ID,
                            Year = year,
                            TrackedItem = SelectedTrackedItem.Value,
                            TrackedItemID = SelectedTrackedItem.ID,
                            AddNewSelected = true,
                            AthleticSelected = SelectedIndex == 0 ? false : true
                        };
                        var nextPage = App.ViewFactory.CreatePageWithGrid(Enums.AppMode.Coach, ".Coach.PublicPerformanceTrackerDetailPageModel", ".Coach.PublicPerformanceTrackerDetailPage", true, new object[] { searchInfo }, null, null, true, true);
                        await Push(nextPage);
                    }
                    catch (Exception ex)
                    {
                        // Logged under its own constant so failures of this command can be told
                        // apart from those of the view command.
                        App.GlobalLog(ex, NewRelicConstant.PUBLIC_PERFORMANCE_TRACKER_MASTER_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.ADD_NEW_ENTRY_COMMAND);
                    }
                }));
            }
        }
    }
}
