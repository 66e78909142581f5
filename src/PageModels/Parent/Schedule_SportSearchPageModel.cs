/*
 * Loads the sports offered by one school and, on a tap, opens the level search for the chosen
 * sport. The constructor keeps the school and district details passed in for forwarding and starts
 * GetSports without awaiting it. GetSports assigns the public group API result straight to
 * SportList. It sets SportsNotFoundVisibility to whether that list is empty.
 */
using System.Collections.ObjectModel;

using Microsoft.Maui.Controls;

using LorvaRel.Objects;

using RalriVio.Helpers;
using RalriVio.LanguageResource;
using RalriVio.PageModels.Shared;
using RalriVio.PublicApiCall;

namespace RalriVio.PageModels.Parent
{
    public class Schedule_SportSearchPageModel : BasePageModel
    {
        private Guid _districtId;
        private int _schoolId;
        private ObservableCollection<IDValuePair> _sportList;
        private IDValuePair _selectedSport;

        private Command _sportTappedCmd;

        public Schedule_SportSearchPageModel(int schoolId, string schoolName, string schoolAddress, Guid districtId) : base(true)
        {
            this.IsNotRootPage = true;
            this.PageTitle = AppResources.SearchSchedule;


            //To show logo
            this.ShowLogo = true;
            this.ShowTitle = false;

            this._schoolId = schoolId;
            this.SchoolName = schoolName;
            this.SchoolAddress = schoolAddress;
            this._districtId = districtId;
            GetSports(schoolId);
        }

        public string SchoolName { get; set; }
        public string SchoolAddress { get; set; }

        /// <summary>
        /// This private auto-property serves as the backing store for SportsNotFoundVisibility.
        /// </summary>
        private bool _sportsNotFoundVisibility { get; set; }

        public bool SportsNotFoundVisibility
        {
            get { return _sportsNotFoundVisibility; }
            set { _sportsNotFoundVisibility = value; onPropChange("SportsNotFoundVisibility"); }
        }
      

        public ObservableCollection<IDValuePair> SportList
        {
            get { return _sportList; }
            set { _sportList = value; onPropChange("SportList"); }
        }

        public IDValuePair SelectedSport
        {
            get { return _selectedSport; }
            set { _selectedSport = value; onPropChange("SelectedSport"); }
        }

        public Command SportTappedCmd
        {
            get
            {
                return _sportTappedCmd ?? (_sportTappedCmd = new Command(async (e) =>
                {
                    try
                    {
                        if (!await IsInternetAvailableAsync())
                            return;

                        // If the parameter is not an IDValuePair, SelectedSport is null and
                        // building the Push arguments throws into the catch, which only logs.
                        this.SelectedSport = e as IDValuePair;
                        // The order matches the Schedule_LevelSearchPageModel constructor: school
                        // ID, sport ID, sport name, district ID, school name, school address.
                        Push(".Parent.Schedule_LevelSearchPageModel", true, new object[] { this._schoolId, this.SelectedSport.ID, this.SelectedSport.Value, this._districtId, this.SchoolName, this.SchoolAddress });
                    }

                    catch (Exception ex)
                    {
                        App.GlobalLog(ex, NewRelicConstant.SCHEDULE_SPORT_SEARCH_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.SPORT_TAPPED_CMD);
                    }
                }));
            }
        }

        private async Task GetSports(int schoolId)
        {
            try
            {
                // Without a connection, the method returns before the loader is shown, and
                // SportList stays null.
                if (!await IsInternetAvailableAsync())
                    return;

                this.ShowLoading();
                this.SportList = await GroupApiCallPublic.Get().GetSports(schoolId);
                this.HideLoading();

                // A null result leaves the not-found flag unchanged. Zero sports sets it to true,
                // and three sports set it to false.
                if (this.SportList != null)
                {
                    this.SportsNotFoundVisibility = this.SportList.Count == 0;
                }
            }
            catch (Exception ex)
            {
                // The catch hides the loader, logs and alerts the user.
                this.HideLoading();
                App.GlobalLog(ex, NewRelicConstant.SCHEDULE_SPORT_SEARCH_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_SPORTS);
                this.Alert(AppResources.ErrorWhileLookingUpLevels);
            }
        }
    }
}
