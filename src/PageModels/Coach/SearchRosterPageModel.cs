/*
 * Drives a cascading search form: picking a school loads its sports, a sport loads its levels, a
 * level loads its teams, and SearchCommand then opens the attendance overview for that choice.
 * Every picker list starts with a placeholder whose ID is -1, and a list with exactly one real
 * entry has that entry chosen automatically, which cascades into the next load. Each selection
 * setter clears the lists below it, greys out dependent pickers, and then either reuses a list
 * cached in SportsOfSchool, LevelsOfSport or TeamsOfLevel or starts an unawaited fetch. Fetches
 * capture the selection before awaiting and drop the response if the user has moved on.
 */
using System.Collections.ObjectModel;
using LorvaRel.Objects;
using LorvaRel.Objects.Enums;
using RalriVio.CoachApiCall;
using RalriVio.Enums;
using RalriVio.Helpers;
using RalriVio.Models;
using RalriVio.PageModels.Shared;

namespace RalriVio.PageModels.Coach
{
	public class SearchRosterPageModel : BasePageModel
	{
		private string _teamAndProgramPicker;
		public string TeamAndProgramPicker
		{
			get => _teamAndProgramPicker;
			set
			{
				_teamAndProgramPicker = value;
				onPropChange(nameof(TeamAndProgramPicker));
			}
		}

		private string _teamAndProgramPickerTitle;
		public string TeamAndProgramPickerTitle
		{
			get => _teamAndProgramPickerTitle;
			set
			{
				_teamAndProgramPickerTitle = value;
				onPropChange(nameof(TeamAndProgramPickerTitle));
			}
		}

		private string _sportAndActivitiesPicker;
		public string SportAndActivitiesPicker
		{
			get => _sportAndActivitiesPicker;
			set
			{
				_sportAndActivitiesPicker = value;
				onPropChange(nameof(SportAndActivitiesPicker));
			}
		}
		/// <summary>
		/// Per-selection caches keyed by the chosen IDValuePair. An empty collection marks "not
		/// loaded yet", and the setters test Count == 0 to decide whether to fetch, so a key stays
		/// empty after a failed or offline request and is retried on the next pick.
		/// </summary>
		public Dictionary<IDValuePair, ObservableCollection<IDValuePair>> SportsOfSchool;
		public Dictionary<IDValuePair, ObservableCollection<IDValuePair>> LevelsOfSport;
		public Dictionary<IDValuePair, ObservableCollection<IDValuePair>> TeamsOfLevel;
		/// <summary>
		/// These initial enabled states are overwritten once the schools arrive, because selecting
		/// the school placeholder greys out every picker below it.
		/// </summary>
		public SearchRosterPageModel() : base(IsUseApiService: true)
		{
			IsNotRootPage = false;
			ShowLogo = true;
			ShowTitle = false;

			SchoolEnabled = true;
			SchoolPickerColor = AppColors.PICKER_ENABLE_COLOR;

			SportEnabled = true;
			SportPickerColor = AppColors.PICKER_ENABLE_COLOR;

			LevelEnabled = false;
			LevelPickerColor = AppColors.DISABLE_GRAY_COLOR;

			TeamEnabled = false;
			TeamPickerColor = AppColors.DISABLE_GRAY_COLOR;

			SearchEnable = AppColors.DISABLE_GRAY_COLOR;
			SearchEnableButton = false;

			// Init must run first because the selection setters index the cache dictionaries.
			// getMySchools is not awaited, so the constructor returns before the school list
			// exists.
			Init();
			getMySchools();
		}

		public void Init()
		{
			// ModeType.Organization gets team and sport wording; every other mode gets program and
			// activity wording.
			TeamAndProgramPicker = (App.CoachAppMode == ModeType.Organization) ? Constants.SELECT_TEAM_OPTIONAL : Constants.SELECT_PROGRAM_OPTIONAL;
			SportAndActivitiesPicker = (App.CoachAppMode == ModeType.Organization) ? Constants.SELECT_SPORT : Constants.SELECT_ACTIVITY;
			TeamAndProgramPickerTitle = (App.CoachAppMode == ModeType.Organization) ? Constants.PICK_TEAM_OPTIONAL : Constants.PICK_PROGRAM_OPTIONAL;

			SportsOfSchool = new Dictionary<IDValuePair, ObservableCollection<IDValuePair>>();
			LevelsOfSport = new Dictionary<IDValuePair, ObservableCollection<IDValuePair>>();
			TeamsOfLevel = new Dictionary<IDValuePair, ObservableCollection<IDValuePair>>();
		}

		private Color _SchoolPickerColor;
		public Color SchoolPickerColor
		{
			get => _SchoolPickerColor;
			set
			{
				_SchoolPickerColor = value;
				onPropChange(nameof(SchoolPickerColor));
			}
		}

		private bool _SchoolEnabled;
		public bool SchoolEnabled
		{
			get => _SchoolEnabled;
			set
			{
				_SchoolEnabled = value;
				onPropChange(nameof(SchoolEnabled));
			}
		}

		private ObservableCollection<IDValuePair> _SchoolList_MS;
		public ObservableCollection<IDValuePair> SchoolList_MS
		{
			get => _SchoolList_MS;
			set
			{
				_SchoolList_MS = value;
				onPropChange(nameof(SchoolList_MS));
			}
		}

		/// <summary>
		/// Builds the school list as a placeholder with ID -1 followed by the server's schools. A
		/// null response or no connection leaves the list untouched.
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
					var SchoolListTemp = new ObservableCollection<IDValuePair>();
					SchoolListTemp.Add(new IDValuePair() { ID = -1, Value = Constants.SELECT_SCHOOL });
					foreach (var item in res)
					{
						SchoolListTemp.Add(item);
					}
					SchoolList_MS = SchoolListTemp;
					// Selecting the placeholder runs the setter's ID == -1 branch, so sport,
					// level, team and search stay disabled until the user picks a real school.
					SelectedSchool = SchoolList_MS.First();
				}
			}
			catch (Exception ex)
			{
				ShowActivity = false;
				App.GlobalLog(ex,
					NewRelicConstant.SEARCH_ROSTER_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_MY_SCHOOLS);
			}
			ShowActivity = false;
		}

		private IDValuePair _SelectedSchool;
		public IDValuePair SelectedSchool
		{
			get => _SelectedSchool;
			set
			{
				// Setting the same item again returns early, so a rebinding picker does not wipe
				// the dependent lists.
				if (_SelectedSchool == value) return;
				_SelectedSchool = value;
				onPropChange(nameof(SelectedSchool));

				// Dependent lists are replaced before any branch runs, so no stale sports, levels
				// or teams of the previous school stay visible. value is dereferenced below, so it
				// must not be null.
				SportList_MS = new ObservableCollection<IDValuePair>();
				LevelList_MS = new ObservableCollection<IDValuePair>();
				TeamList_MS = new ObservableCollection<IDValuePair>();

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

					SearchEnable = AppColors.DISABLE_GRAY_COLOR;
					SearchEnableButton = false;
					return;
				}

				// First pick of this school: the empty entry recorded here makes the Count == 0
				// test below start the fetch.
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
					SearchEnable = AppColors.DISABLE_GRAY_COLOR;
					SearchEnableButton = false;
					SportsOfSchool.Add(value, new ObservableCollection<IDValuePair>());
				}

				// Entry is still empty, either just created or left by an earlier fetch that
				// returned nothing usable, so the pickers stay disabled while
				// getSportsOfSelectedSchool_MS runs.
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
					SearchEnable = AppColors.DISABLE_GRAY_COLOR;
					SearchEnableButton = false;
					getSportsOfSelectedSchool_MS();
					return;
				}
				SportList_MS = SportsOfSchool[value];
				// A cached list of two is placeholder plus one sport, so that sport is chosen, for
				// example [Pick a sport, Football] selects Football and cascades into loading its
				// levels; otherwise the placeholder is shown.
				SelectedSport_MS = SportList_MS.Count == 2 ? SportList_MS.Last() : SportList_MS.First();
				SportEnabled = true;
				SportPickerColor = AppColors.PICKER_ENABLE_COLOR;
			}
		}

		private Color _SportPickerColor;
		public Color SportPickerColor
		{
			get => _SportPickerColor;
			set
			{
				_SportPickerColor = value;
				onPropChange(nameof(SportPickerColor));
			}
		}

		private IDValuePair _SelectedSport_MS;
		public IDValuePair SelectedSport_MS
		{
			get => _SelectedSport_MS;
			set
			{
				// Same early return as SelectedSchool; assigning null from the parent setters only
				// clears the level and team lists.
				if (_SelectedSport_MS == value) return;
				_SelectedSport_MS = value;
				onPropChange(nameof(SelectedSport_MS));

				LevelList_MS = new ObservableCollection<IDValuePair>();
				TeamList_MS = new ObservableCollection<IDValuePair>();

				if (value == null)
					return;

				// Placeholder detection here uses the display text rather than ID -1, and both
				// mode-specific placeholder texts are checked.
				if (CommonHelper.AreStringsEqual(value.Value, Constants.PICK_A_SPORT)
					|| CommonHelper.AreStringsEqual(value.Value, Constants.PICK_AN_ACTIVITY)
					)
				{
					LevelEnabled = false;
					LevelPickerColor = AppColors.DISABLE_GRAY_COLOR;
					TeamEnabled = false;
					TeamPickerColor = AppColors.DISABLE_GRAY_COLOR;
					SelectedLevel = null;
					SelectedTeam = null;
					SearchEnable = AppColors.DISABLE_GRAY_COLOR;
					SearchEnableButton = false;
					return;
				}

				// A real sport is enough to enable search; level and team are refinements, which
				// the optional team wording reflects.
				LevelEnabled = true;
				LevelPickerColor = AppColors.PICKER_ENABLE_COLOR;

				SearchEnable = AppColors.SAVE_BUTTON_GREEN_COLOR;
				SearchEnableButton = true;

				// On a first visit search is switched off again until the level fetch below has
				// finished.
				if (!LevelsOfSport.ContainsKey(value))
				{
					LevelEnabled = false;
					LevelPickerColor = AppColors.DISABLE_GRAY_COLOR;
					TeamEnabled = false;
					TeamPickerColor = AppColors.DISABLE_GRAY_COLOR;
					SelectedLevel = null;
					SelectedTeam = null;
					SearchEnable = AppColors.DISABLE_GRAY_COLOR;
					SearchEnableButton = false;
					LevelsOfSport.Add(value, new ObservableCollection<IDValuePair>());
				}
				if (LevelsOfSport[value].Count == 0)
				{
					getLevelsOfSelectedSchoolAndSport_MS();
					return;
				}
				LevelList_MS = LevelsOfSport[value];
				// Same rule as for sports: with exactly one real level it is chosen and its teams
				// load next.
				SelectedLevel = LevelList_MS.Count == 2 ? LevelList_MS.Last() : LevelList_MS.First();
				LevelEnabled = true;
				LevelPickerColor = AppColors.PICKER_ENABLE_COLOR;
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

		private async Task getSportsOfSelectedSchool_MS()
		{
			// The school is captured before the await so the response can be matched to it
			// afterwards.
			var school = SelectedSchool;
			if (!await IsInternetAvailableAsync())
				return;
			ShowActivity = true;
			
			try
			{
				var res = await UserApiCallCoach.Get().GetSports(school.ID);
				// A response for a school the user has since left is dropped, so it can't
				// overwrite the newer school's pickers.
				if (res != null && SelectedSchool == school)
				{
					var SportListTemp = new ObservableCollection<IDValuePair>();
					// This placeholder text is one of the two the SelectedSport_MS setter tests,
					// so selecting tObj takes that setter's disabled branch.
					var tObj = new IDValuePair() { ID = -1, Value = App.CoachAppMode == ModeType.Organization ? Constants.PICK_A_SPORT : Constants.PICK_AN_ACTIVITY };
					SportListTemp.Add(tObj);
					// Filtering depends on CoachAppDistrictMode, while the placeholder text
					// depends on CoachAppMode. In Individual mode, District keeps active items
					// and any other mode keeps only inactive ones. Modes not listed here get only
					// the placeholder.
					switch (App.CoachAppDistrictMode)
					{
						case ModeType.Organization:
							foreach (var item in res) { SportListTemp.Add(item); }
							break;
						case ModeType.District:
							foreach (var item in res) { if (item.Active) SportListTemp.Add(item); }
							break;
						case ModeType.Individual:
							if (App.CoachAppMode == ModeType.District)
							{
								foreach (var item in res) { if (item.Active) SportListTemp.Add(item); }
							}
							else
							{
								foreach (var item in res) { if (!item.Active) SportListTemp.Add(item); }
							}

							break;
						default:
							break;
					}

					SportList_MS = SportListTemp;
					// If filtering leaves only the placeholder, the list has one entry and is
					// still cached, so this school is not fetched again.
					SelectedSport_MS = SportList_MS.Count == 2 ? SportList_MS.Last() : tObj;

					// The indexer overwrites the empty entry added by the setter. If
					// SelectedSchool changed during the await, the result is not used.
					SportsOfSchool[school] = SportList_MS;

					SportEnabled = true;
					SportPickerColor = AppColors.PICKER_ENABLE_COLOR;
				}
			}
			catch (Exception ex)
			{
				ShowActivity = false;
				App.GlobalLog(ex ,NewRelicConstant.SEARCH_ROSTER_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_SPORTS_OF_SELECTED_SCHOOL);
			}
			ShowActivity = false;
		}

		private async Task getLevelsOfSelectedSchoolAndSport_MS()
		{
			// Only the sport is captured; the school ID is read from SelectedSchool when the
			// request is sent.
			var sport = SelectedSport_MS;
			if (!await IsInternetAvailableAsync())
				return;
			ShowActivity = true;
			try
			{
				var res = await UserApiCallCoach.Get().GetLevels(SelectedSchool.ID, sport.ID);
				if (res != null && SelectedSport_MS == sport)
				{
					var LevelListTemp = new ObservableCollection<IDValuePair>();
					if (res.Count >= 0)
					{
						var tObj = new IDValuePair() { ID = -1, Value = Constants.PICK_A_LEVEL };
						LevelListTemp.Add(tObj);
						foreach (var item in res)
						{
							LevelListTemp.Add(item);
						}
						LevelList_MS = LevelListTemp;
						// With several levels the placeholder is shown and the user must choose;
						// with one, that level is selected and its teams load.
						SelectedLevel = LevelList_MS.Count == 2 ? LevelList_MS.Last() : tObj;
						// The cache key is captured before the await, and a sport changed
						// mid-request does not receive these levels.
						LevelsOfSport[sport] = LevelList_MS;
						LevelEnabled = true;
						LevelPickerColor = AppColors.PICKER_ENABLE_COLOR;
					}
				}
			}
			catch (Exception ex)
			{
				ShowActivity = false;
				App.GlobalLog(ex,
					NewRelicConstant.SEARCH_ROSTER_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_LEVELS_OF_SELECTED_SCHOOL_AND_SPORT);
			}
			ShowActivity = false;
		}

		private IDValuePair _SelectedLevel;
		public IDValuePair SelectedLevel
		{
			get => _SelectedLevel;
			set
			{
				// Same early return as the other selection setters.
				if (_SelectedLevel == value) return;
				_SelectedLevel = value;
				onPropChange(nameof(SelectedLevel));

				// Only the team list depends on the level, so it is the only one cleared.
				TeamList_MS = new ObservableCollection<IDValuePair>();
				if (value == null)
					return;
				// Level placeholder detection compares text, using the PICK_A_LEVEL_STARTCASE
				// constant.
				if (CommonHelper.AreStringsEqual(value.Value, Constants.PICK_A_LEVEL_STARTCASE))
				{
					SearchEnable = AppColors.DISABLE_GRAY_COLOR;
					TeamEnabled = false;
					TeamPickerColor = AppColors.DISABLE_GRAY_COLOR;
					SelectedTeam = null;
					SearchEnableButton = false;
					return;
				}

				// A real level enables the team picker and search; the team remains optional.
				TeamEnabled = true;
				TeamPickerColor = AppColors.PICKER_ENABLE_COLOR;

				SearchEnable = AppColors.SAVE_BUTTON_GREEN_COLOR;
				SearchEnableButton = true;

				// First visit of this level: search and the team picker stay off until the team
				// fetch completes.
				if (!TeamsOfLevel.ContainsKey(value))
				{
					SearchEnable = AppColors.DISABLE_GRAY_COLOR;
					SearchEnableButton = false;
					TeamEnabled = false;
					TeamPickerColor = AppColors.DISABLE_GRAY_COLOR;
					SelectedTeam = null;
					TeamsOfLevel.Add(value, new ObservableCollection<IDValuePair>());
				}
				if (TeamsOfLevel[value].Count == 0)
				{
					getTeamsOfSelectedSchoolAndSportAndLevel_MS();
					return;
				}
				// Cached teams follow the two-entry rule: placeholder plus one team selects that
				// team.
				TeamList_MS = TeamsOfLevel[value];
				SelectedTeam = TeamList_MS.Count == 2 ? TeamList_MS.Last() : TeamList_MS.First();
				TeamEnabled = true;
				TeamPickerColor = AppColors.PICKER_ENABLE_COLOR;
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

		private Color _LevelPickerColor;
		public Color LevelPickerColor
		{
			get => _LevelPickerColor;
			set
			{
				_LevelPickerColor = value;
				onPropChange(nameof(LevelPickerColor));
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

		private async Task getTeamsOfSelectedSchoolAndSportAndLevel_MS()
		{
			// Only the level is captured; school and sport IDs are read from the current
			// selections when the request is sent.
			var level = SelectedLevel;
			if (!await IsInternetAvailableAsync())
				return;
			ShowActivity = true;
			try
			{
				var res = await UserApiCallCoach.Get().GetTeams(SelectedSchool.ID, SelectedSport_MS.ID, level.ID);
				// A response for a level the user has already changed is discarded.
				if (res != null && SelectedLevel == level)
				{
					var TeamListTemp = new ObservableCollection<IDValuePair>();
					if (res.Count >= 0)
					{
						// The team placeholder follows CoachAppMode, like the sport placeholder.
						var tObj = new IDValuePair() { ID = -1, Value = App.CoachAppMode == ModeType.Organization ? Constants.PICK_A_TEAM : Constants.PICK_A_PROGRAM };
						TeamListTemp.Add(tObj);
						foreach (var item in res)
						{
							TeamListTemp.Add(item);
						}
						TeamList_MS = TeamListTemp;
						// For example [Pick a team, Varsity] selects Varsity, while three or more
						// entries leave the placeholder selected.
						SelectedTeam = TeamList_MS.Count == 2 ? TeamList_MS.Last() : tObj;
						TeamsOfLevel[level] = TeamList_MS;
						TeamEnabled = true;
						TeamPickerColor = AppColors.PICKER_ENABLE_COLOR;
						// Search is enabled even when the placeholder team stays selected, since
						// choosing a team is optional.
						SearchEnable = AppColors.SAVE_BUTTON_GREEN_COLOR;
						SearchEnableButton = true;
					}
				}
			}
			catch (Exception ex)
			{
				ShowActivity = false;
				App.GlobalLog(ex,
					NewRelicConstant.SEARCH_ROSTER_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_TEAMS_OF_SELECTED_SCHOOL_AND_SPORT_AND_LEVEL_MS);
			}
			ShowActivity = false;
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

		private Color _TeamPickerColor;
		public Color TeamPickerColor
		{
			get => _TeamPickerColor;
			set
			{
				_TeamPickerColor = value;
				onPropChange(nameof(TeamPickerColor));
			}
		}
		private IDValuePair _SelectedTeam;
		/// <summary>
		/// Unlike the other selections there is no equality check and no cascade, since nothing
		/// depends on the team.
		/// </summary>
		public IDValuePair SelectedTeam
		{
			get => _SelectedTeam;
			set
			{
				_SelectedTeam = value;
				onPropChange(nameof(SelectedTeam));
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

		private Color _searchEnable;
		/// <summary>
		/// Colour of the search button, always set alongside SearchEnableButton.
		/// </summary>
		public Color SearchEnable
		{
			get { return _searchEnable; }
			set
			{
				_searchEnable = value;
				onPropChange(nameof(SearchEnable));
			}
		}

		private bool _searchEnableButton;
		/// <summary>
		/// SearchCommand checks this flag, so it decides whether a search runs; SearchEnable only
		/// colours the button.
		/// </summary>
		public bool SearchEnableButton
		{
			get { return _searchEnableButton; }
			set
			{
				_searchEnableButton = value;
				onPropChange(nameof(SearchEnableButton));
			}
		}

		private Command _searchCommand;
		public Command SearchCommand => _searchCommand ??= new Command(async (e) =>
		{
			try
			{
				if (!await IsInternetAvailableAsync())
					return;
				// Repeated here because the command can still be invoked while the flag is false.
				if (!SearchEnableButton) { return; }
				// Team may be the ID -1 placeholder when no team was picked, and Sport is passed
				// as the whole item rather than its ID.
				AttendanceRequestInfo attendanceRequestInfo = new AttendanceRequestInfo()
				{
					SchoolId = SelectedSchool.ID,
					Sport = SelectedSport_MS,
					LevelId = SelectedLevel.ID,
					Team = SelectedTeam,
				};

				// The factory is given the page model and page names as strings plus the request
				// built above as its constructor argument, and the page is pushed onto the
				// navigation stack.
				var page = App.ViewFactory.CreatePageWithGrid(AppMode.Coach,
						".Coach.AttendanceOverviewPageModel",
						".Coach.AttendanceOverviewPage",
						hasNavBar: true,
						ConstructorObjects: new object[] { attendanceRequestInfo }
					);
				await Push(page);
			}
			catch (Exception ex)
			{
				App.GlobalLog(ex,
					NewRelicConstant.SEARCH_ROSTER_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.SEARCH_COMMAND);
			}
		});
	}
}
