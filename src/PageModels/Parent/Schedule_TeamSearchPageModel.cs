/*
 * Lists the teams of one school, sport and level, and opens a team's public schedule when one is
 * tapped. The constructor keeps the school, sport and level ids and display texts in private
 * fields, then starts GetTeams, which fills TeamList. The tap command reads those same fields,
 * together with the tapped item, to build the TeamModel it hands to the schedule page. Both
 * network paths return quietly when there is no internet. Otherwise they show the loading
 * indicator and, on failure, hide it, log the error and show an alert.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Microsoft.AppCenter.Crashes;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using LorvaRel.Objects;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using RalriVio.Models.APIModel;
using RalriVio.PageModels.Shared;
using RalriVio.PublicApiCall;

namespace RalriVio.PageModels.Parent
{
    public class Schedule_TeamSearchPageModel : BasePageModel
    {
        /// <summary>
        /// Set once in the constructor and read again by TeamTappedCmd to describe the chosen team
        /// to the next page.
        /// </summary>
        private Guid _districtId;
        private int _schoolId;
        private int _sportId;
        private int _levelId;
        private string _sportName;
        private string _levelName;
        private string _schoolName;
        private string _schoolAddress;
        public Schedule_TeamSearchPageModel(int schoolId, int sportId, int levelId,
            string sportName, string levelName, Guid districtId, string schoolName, string schoolAddress)
            : base(true)
        {
            IsNotRootPage = true;
            PageTitle = AppResources.TeamSearch;
            ShowLogo = true;
            ShowTitle = false;
            IsAddVisible = App.showAds;
            _schoolId = schoolId;
            _sportId = sportId;
            _levelId = levelId;
            _sportName = sportName;
            _levelName = levelName;
            _districtId = districtId;
            _schoolName = schoolName;
            _schoolAddress = schoolAddress;
            // Not awaited, so the constructor returns before any teams arrive. The list reaches
            // the view later through TeamList's change notification.
            GetTeams(schoolId, sportId, levelId);
        }

        /// <summary>
        /// Invoked after every team load, whether it succeeds or fails. When it is null, nothing
        /// happens.
        /// </summary>
        public Action RefreshAdView { get; set; }
        /// <summary>
        /// For example, "Soccer" and "Varsity" give "Soccer - Varsity".
        /// </summary>
        public string SportLevelName => _sportName + " - " + _levelName;

        private ObservableCollection<IDValuePair> _teamList;
        /// <summary>
        /// The setter replaces the whole collection and raises the change notification, which is
        /// why GetTeams assigns a new collection instead of adding to the old one.
        /// </summary>
        public ObservableCollection<IDValuePair> TeamList
        {
            get { return _teamList; }
            set
            {
                _teamList = value;
                onPropChange(nameof(TeamList));
            }
        }

        private IDValuePair _selectedTeam;
        public IDValuePair SelectedTeam
        {
            get { return _selectedTeam; }
            set
            {
                _selectedTeam = value;
                onPropChange(nameof(SelectedTeam));
            }
        }

        private Command _teamTappedCmd;
        public Command TeamTappedCmd
        {
            get
            {
                // Built on first access and cached by ??=, so every later read returns the same
                // command.
                return _teamTappedCmd ??= new Command(async (e) =>
                        {
                            try
                            {
                                // Returns before ShowLoading, so there is no indicator left to
                                // hide.
                                if (!await IsInternetAvailableAsync())
                                {
                                    return;
                                }
                                ShowLoading();
                                // The command parameter is cast with as. Anything that is not an
                                // IDValuePair becomes null, the next line then throws on
                                // SelectedTeam.ID, and the catch block shows the alert.
                                SelectedTeam = e as IDValuePair;
                                var scheduleList = await EventApiCallPublic.Get().GetPublicScheduleByTeamID(CommonHelper.ConvertToString(SelectedTeam.ID));
                                // Hidden before the result is inspected, so both the alert path
                                // and the navigation path run with the indicator off.
                                HideLoading();
                                if (scheduleList == null)
                                {
                                    // A null schedule shows the same message as the catch block.
                                    Alert(AppResources.ErrorWhileLookingUpLevels);
                                    return;
                                }
                                // LevelShortName gets the full level name, because no separate
                                // short name is stored among the fields.
                                var team = new TeamModel()
                                {
                                    SportName = _sportName,
                                    LevelName = _levelName,
                                    LevelShortName = _levelName,
                                    DistrictGuid = _districtId,
                                    SchoolIDInt = _schoolId,
                                    SportIDInt = _sportId,
                                    TeamIDInt = SelectedTeam.ID,
                                    SchoolName = _schoolName,
                                    FullAddress = _schoolAddress,
                                    TeamName = SelectedTeam.Value
                                };
                                // The fetched schedule travels inside the model, so the next page
                                // receives the events directly.
                                team.Events = scheduleList;

                                // Navigates by page-model name, passing school name, address, the
                                // built team and true as arguments.
                                await base.Push(".Parent.TeamSchedulePageModel", true, new object[] { _schoolName, _schoolAddress, team, true }, null, true, true);
                            }
                            catch (Exception ex)
                            {
                                HideLoading();
                                Crashes.TrackError(ex);
                                Alert(AppResources.ErrorWhileLookingUpLevels);
                                App.GlobalLog(ex, NewRelicConstant.SCHEDULE_TEAM_SEARCH_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.TEAM_TAPPED_CMD);
                            }
                        });
            }
        }

        /// <summary>
        /// Fetches the teams for the given ids and publishes them as TeamList, then asks for an ad
        /// refresh.
        /// </summary>
        private async Task GetTeams(int schoolId, int sportId, int levelId)
        {
            try
            {
                if (!await IsInternetAvailableAsync())
                {
                    return;
                }
                ShowLoading();
                var temp = new ObservableCollection<IDValuePair>();
                var teamList = await GroupApiCallPublic.Get().GetTeams(schoolId, sportId, levelId);
                // A null result still leads to an empty TeamList and no alert.
                if (teamList != null)
                {
                    foreach (var l in teamList)
                    {
                        // Teams with a null or empty Value are dropped; for example, three results
                        // with one blank name give two rows.
                        if (!string.IsNullOrEmpty(l.Value))
                        {
                            temp.Add(l);
                        }
                    }
                }

                TeamList = new ObservableCollection<IDValuePair>(temp);
                HideLoading();
                RefreshAdView?.Invoke();
            }
            catch (Exception ex)
            {
                // Failures hide the indicator, log the error, alert the user and still call
                // RefreshAdView.
                HideLoading();
                App.GlobalLog(ex, NewRelicConstant.SCHEDULE_TEAM_SEARCH_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_TEAMS);
                Alert(AppResources.ErrorWhileLookingUpTeams);
                RefreshAdView?.Invoke();
            }
        }
    }
}
