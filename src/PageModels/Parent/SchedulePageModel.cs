/*
 * Backs the parent schedule screen with two lists loaded from the server: the schools tied to the
 * account and the user's favorite schedules. The constructor sets placeholder heights, then starts
 * GetSchoolsByAccountID and GetFavoriteSchedules without awaiting them. Each load sizes its list
 * at 60 per row, capped at 300, and shows a 60-high footer when its list is empty. OnAppearing
 * skips the first appearance, which the constructor already covered, and reloads favorites on
 * later ones. Selecting a school, a favorite or search pushes the next page, and a favorite
 * without exactly one matching team can be unfavorited.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using RalriVio.Models;
using RalriVio.Models.APIModel;
using RalriVio.PublicApiCall;
using Acr.UserDialogs;
using Microsoft.Maui.Layouts;
using Microsoft.Maui.Controls;
using Microsoft.Extensions.Configuration;
using Microsoft.Maui.Controls.Shapes;
using RalriVio.PageModels.Shared;
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.AppCenter.Crashes;

namespace RalriVio.PageModels.Parent
{
    public class SchedulePageModel : BasePageModel
    {
        /// <summary>
        /// True from construction until the first OnAppearing call, which clears it.
        /// </summary>
        private bool _first;

        private double _favoriteScheduleListHeight;
        public double FavoriteScheduleListHeight
        {
            get => _favoriteScheduleListHeight;
            set
            {
                _favoriteScheduleListHeight = value;
                onPropChange(nameof(FavoriteScheduleListHeight));
            }
        }

        private double _fSFooterHeight;
        public double FSFooterHeight
        {
            get => _fSFooterHeight;
            set
            {
                _fSFooterHeight = value;
                onPropChange(nameof(FSFooterHeight));
            }
        }

        private bool _fSFooterVisible;
        public bool FSFooterVisible
        {
            get => _fSFooterVisible;
            set
            {
                _fSFooterVisible = value;
                onPropChange(nameof(FSFooterVisible));
            }
        }

        private ObservableCollection<FavoriteScheduleCell> _favoriteScheduleList;
        public ObservableCollection<FavoriteScheduleCell> FavoriteScheduleList
        {
            get => _favoriteScheduleList;
            set
            {
                _favoriteScheduleList = value;
                onPropChange(nameof(FavoriteScheduleList));
            }
        }

        /// <summary>
        /// Replaces FavoriteScheduleList with the server result, so bindings see a new collection
        /// on each load. A null result keeps the previous height and footer values and only shows
        /// an error alert.
        /// </summary>
        public async Task GetFavoriteSchedules()
        {
            try
            {
                // Returns before ShowLoading when offline, so no spinner is left showing.
                if (!await IsInternetAvailableAsync())
                    return;

                ShowLoading();

                FavoriteScheduleList = await EventApiCallPublic.Get().GetFavoriteSchedules();
                if (FavoriteScheduleList != null)
                {
                    // Rows are 60 high: no favorites gives a 60-high list plus a visible 60-high
                    // footer, three favorites give 180, and five or more are capped at 300 with
                    // the footer hidden.
                    if (FavoriteScheduleList.Count == 0)
                    {
                        FavoriteScheduleListHeight = 60;
                        FSFooterHeight = 60;
                        FSFooterVisible = true;
                    }
                    else
                    {
                        if (FavoriteScheduleList.Count >= 5)
                            FavoriteScheduleListHeight = FavoriteScheduleList.Count > 0 ? 300 : 60;
                        else
                            FavoriteScheduleListHeight = FavoriteScheduleList.Count > 0 ? 60 * FavoriteScheduleList.Count : 60;

                        FSFooterHeight = 0;
                        FSFooterVisible = false;
                    }
                }
                else
                    AlertAsync(AppResources.ErrorWhileLoadingYourFavoriteSchedules);

                // Reached in both the loaded and the null case, so the spinner clears either way.
                HideLoading();
            }
            catch (Exception e)
            {
                // An exception skips the HideLoading above, so the spinner is hidden here before
                // logging and alerting.
                HideLoading();
                App.GlobalLog(e, NewRelicConstant.SCHEDULE_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_FAVORITE_SCHEDULES);
                AlertAsync(AppResources.ErrorWhileLoadingYourFavoriteSchedules);
            }
        }

        public SchedulePageModel() : base(true)
        {
            IsNotRootPage = false;
            PageTitle = AppResources.Schedule;

            // These placeholder sizes hold until the matching load finishes; the footers start
            // visible, with empty school footer text.
            SchoolListHeight = 60;
            SchoolList = new ObservableCollection<SchoolMini>();

            SSFooterHeight = 60;
            SSFooterVisible = true;
            SSFooterText = string.Empty;

            // For a null ClaimedStudents, the comparison becomes null != 0, which is true, so the
            // school list shows; only an empty collection hides it.
            ShowSchoolList = (App.ClaimedStudents?.Count() != 0);
            GetSchoolsByAccountID();

            FavoriteScheduleListHeight = 60;
            FSFooterHeight = 60;
            FSFooterVisible = true;
            // Both loads run alongside the rest of the constructor and each other, and each calls
            // ShowLoading and HideLoading on its own.
            GetFavoriteSchedules();

            // Set last, so the OnAppearing that follows page creation does not repeat the
            // favorites load the constructor just started.
            _first = true;
        }

        public override void OnAppearing(params object[] o)
        {
            base.OnAppearing(o);

            if (_first)
            {
                _first = false;
                return;
            }
            // Every later appearance, such as returning from a pushed page, reloads favorites so
            // that changes made elsewhere show.
            GetFavoriteSchedules();
        }

        private FavoriteScheduleCell _selectedFavoriteSchedule;
        public FavoriteScheduleCell SelectedFavoriteSchedule 
        { 
            get => _selectedFavoriteSchedule;
            set
            {
                _selectedFavoriteSchedule = value;
                onPropChange(nameof(SelectedFavoriteSchedule));
            }
        }

        private Command _favositeScheduleSelectedCommand;
        /// <summary>
        /// The command parameter must be a FavoriteScheduleCell. A null or other type leaves
        /// SelectedFavoriteSchedule null, so reading its TeamID throws and lands in the catch.
        /// </summary>
        public Command FavositeScheduleSelectedCommand => _favositeScheduleSelectedCommand ?? (_favositeScheduleSelectedCommand = new Command(async (e) =>
        {
            try
            {
                if (!await IsInternetAvailableAsync())
                    return;

                ShowLoading();

                SelectedFavoriteSchedule = e as FavoriteScheduleCell;

                // The team lookup uses the favorite's TeamID as a string; the spinner is hidden
                // before any branch, so the dialogs appear without it.
                List<TeamModel> teams = await GroupApiCallPublic.Get().GetTeamById(CommonHelper.ConvertToString(SelectedFavoriteSchedule.TeamID));
                HideLoading();

                if (teams == null)
                {
                    AlertAsync(AppResources.ErrorWhileLoadingTeamSchedule);
                    return;
                }

                // Exactly one team opens its schedule. Gender is appended to SportName, so
                // "Soccer" with "G" becomes "Soccer (G)", and TeamIDInt is taken from the
                // favorite. The school name, address, team and true are passed in that order.
                if (teams.Count == 1)
                {
                    var team = teams[0];
                    team.SportName = team.SportName + " (" + team.Gender + ")";
                    team.TeamIDInt = SelectedFavoriteSchedule.TeamID;
                    await Push(".Parent.TeamSchedulePageModel", true, new object[] { team.SchoolName, team.FullAddress, team, true }, null, true, true);
                }
                else
                {
                    // Zero or several teams lead to a confirm dialog, titled with
                    // ThisScheduleHasNotBeenMadePublic, that offers to unfavorite the schedule.
                    if (await UserDialogs.Instance.ConfirmAsync(AppResources.AreYouSureYouWantToUnfavoriteIt, AppResources.ThisScheduleHasNotBeenMadePublic,
                       AppResources.Yes, AppResources.Cancel))
                    {
                        ShowLoading();
                        var ret = await EventApiCallPublic.Get().DeleteFavoriteSchedule(SelectedFavoriteSchedule.FavoriteScheduleId);
                        HideLoading();

                        // Only a non-empty reply containing "success" as an exact-case substring
                        // reloads the list and confirms removal; any other reply ends with no
                        // message.
                        if (!string.IsNullOrEmpty(ret) && ret.Contains("success"))
                        {
                            await GetFavoriteSchedules();
                            AlertAsync(AppResources.FavoriteScheduleHasBeenRemoved);
                        }
                    }
                }
            }
            catch (Exception e2)
            {
                // Hides the spinner from whichever ShowLoading call an exception may have left
                // showing.
                HideLoading();
                AlertAsync(AppResources.ErrorWhileLoadingTeamSchedule);
                App.GlobalLog(e2, NewRelicConstant.SCHEDULE_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.FAVORITE_SCHEDULE_SELECTED_COMMAND);
            }
        }));

        //SCHOOLS SECTION
        private bool _showSchoolList;
        public bool ShowSchoolList
        {
            get => _showSchoolList;
            set
            {
                _showSchoolList = value;
                onPropChange(nameof(ShowSchoolList));
            }
        }

        private double _sSFooterHeight;
        /// <summary>
        /// Footer for the schools list, shown with NoSchedulesAvailable text when the account has
        /// no schools.
        /// </summary>
        public double SSFooterHeight
        {
            get => _sSFooterHeight;
            set
            {
                _sSFooterHeight = value;
                onPropChange(nameof(SSFooterHeight));
            }
        }

        private bool _sSFooterVisible;
        public bool SSFooterVisible
        {
            get => _sSFooterVisible;
            set
            {
                _sSFooterVisible = value;
                onPropChange(nameof(SSFooterVisible));
            }
        }

        private string _sSFooterText;
        public string SSFooterText
        {
            get => _sSFooterText;
            set
            {
                _sSFooterText = value;
                onPropChange(nameof(SSFooterText));
            }
        }

        private double _schoolListHeight;
        public double SchoolListHeight
        {
            get => _schoolListHeight;
            set
            {
                _schoolListHeight = value;
                onPropChange(nameof(SchoolListHeight));
            }
        }

        private Command _schoolSelectedCommand;
        public Command SchoolSelectedCommand => _schoolSelectedCommand ?? (_schoolSelectedCommand = new Command(async (e) =>
        {
            try
            {
                if (!await IsInternetAvailableAsync())
                    return;

                // A parameter that is not a SchoolMini leaves SelectedSchool null, so the next
                // line throws and the error is only logged.
                SelectedSchool = e as SchoolMini;

                // The target page receives the school ID, name, address and district GUID as
                // positional arguments, in this order.
                Push(".Parent.Schedule_SportSearchPageModel", true, new object[] { SelectedSchool.SchoolID_Int, SelectedSchool.SchoolName, SelectedSchool.Address, SelectedSchool.DistrictGuid }, null, true, true);
            }
            catch (Exception ee)
            {
                App.GlobalLog(ee, NewRelicConstant.SCHEDULE_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.SCHOOL_SELECTED_COMMAND);
            }
        }));

        private SchoolMini _selectedSchool;
        public SchoolMini SelectedSchool
        {
            get => _selectedSchool;
            set
            {
                _selectedSchool = value;
                onPropChange(nameof(SelectedSchool));
            }
        }

        private ObservableCollection<SchoolMini> _schoolList;
        public ObservableCollection<SchoolMini> SchoolList
        {
            get => _schoolList;
            set
            {
                _schoolList = value;
                onPropChange(nameof(SchoolList));
            }
        }

        /// <summary>
        /// Loads the account's schools and sizes the list: four schools give 240, and five or more
        /// are capped at 300. No schools shows the 60-high footer with NoSchedulesAvailable text. A
        /// null result leaves the heights and footer as they were and, unlike the favorites load,
        /// shows no alert.
        /// </summary>
        private async Task GetSchoolsByAccountID()
        {
            try
            {
                if (!await IsInternetAvailableAsync())
                    return;

                ShowLoading();

                SchoolList = await SchoolApiCallPublic.Get().GetSchoolsByAccountID();
                HideLoading();

                if (SchoolList != null)
                {
                    if (SchoolList.Count > 0)
                    {
                        SSFooterHeight = 0;
                        SSFooterVisible = false;
                        SSFooterText = string.Empty;

                        if (SchoolList.Count >= 5)
                            SchoolListHeight = SchoolList.Count > 0 ? 300 : 60;
                        else
                            SchoolListHeight = 60 * SchoolList.Count;
                    }
                    else
                    {
                        // SchoolListHeight is not reset here, so it keeps its previous value,
                        // which is 60 from the constructor on a first load.
                        SSFooterHeight = 60;
                        SSFooterVisible = true;
                        SSFooterText = AppResources.NoSchedulesAvailable;
                    }
                }
            }
            catch (Exception e)
            {
                HideLoading();
                Crashes.TrackError(e);
                App.GlobalLog(e, NewRelicConstant.SCHEDULE_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_SCHOOLS_BY_ACCOUNT_ID);
            }
        }

        private Command _searchCommand;
        public Command SearchCommand => _searchCommand ?? (_searchCommand = new Command(async () =>
        {
            if (!await IsInternetAvailableAsync())
                return;

            // Search needs only connectivity; it pushes the district search page with no
            // arguments.
            Push(".Parent.Schedule_DistrictSearchPageModel", true, null, null, true, true);
        }));
    }
}
