/*
 * Shows the levels available for one school and sport and, on a tap, opens the team search with
 * the chosen level. The constructor stores the school, sport and district details it received only
 * so it can forward them, then starts GetLevels without awaiting it. GetLevels fills LevelList
 * from the public group API. Once loading ends, whether it succeeded or failed, it calls
 * RefreshAdView if the view has set one.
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
    public class Schedule_LevelSearchPageModel : BasePageModel
    {
        private Guid _districtId;
        private int _schoolId;
        private int _sportId;
        private string _schoolName;
        private string _schoolAddress;
        private ObservableCollection<IDValuePair> _levelList;
        private IDValuePair _selectedLevel;

        private Command _levelTappedCmd;

        public Schedule_LevelSearchPageModel(int schoolId, int sportId, string sportName, Guid districtId, string schoolName, string schoolAddress) : base(true)
        {
            this.IsNotRootPage = true;
            this.PageTitle = AppResources.SearchSchedule;


            //To show logo
            this.ShowLogo = true;
            this.ShowTitle = false;
            // Ad visibility follows the app-wide App.showAds value as read at construction.
            this.IsAddVisible = App.showAds;

            this._schoolId = schoolId;
            this._sportId = sportId;
            this.SportName = sportName;
            this._districtId = districtId;
            this._schoolName = schoolName;
            this._schoolAddress = schoolAddress;

            GetLevels(schoolId, sportId);
        }

        /// <summary>
        /// This callback is optional. GetLevels calls it after a load succeeds or fails, and skips
        /// it when it is null.
        /// </summary>
        public Action RefreshAdView { get; set; }

        /// <summary>
        /// This is a plain auto-property with no change notification; it is set once in the
        /// constructor and forwarded on tap.
        /// </summary>
        public string SportName { get; set; }

        public ObservableCollection<IDValuePair> LevelList
        {
            get { return _levelList; }
            set { _levelList = value; onPropChange("LevelList"); }
        }

        public IDValuePair SelectedLevel
        {
            get { return _selectedLevel; }
            set { _selectedLevel = value; onPropChange("SelectedLevel"); }
        }

        public Command LevelTappedCmd
        {
            get
            {
                return _levelTappedCmd ?? (_levelTappedCmd = new Command(async (e) =>
                {
                    try
                    {
                        if (!await IsInternetAvailableAsync())
                            return;

                        // The tapped item arrives as the command parameter. If it is not an
                        // IDValuePair, SelectedLevel becomes null and building the Push arguments
                        // throws into the catch, which only logs.
                        this.SelectedLevel = e as IDValuePair;
                        // The values are forwarded in this fixed order: school, sport, level ID,
                        // sport name, level name, district, school name, school address.
                        Push(".Parent.Schedule_TeamSearchPageModel", true, new object[] { this._schoolId, this._sportId, this.SelectedLevel.ID, this.SportName, this.SelectedLevel.Value, this._districtId, this._schoolName, this._schoolAddress });
                    }

                    catch (Exception ex)
                    {
                        App.GlobalLog(ex, NewRelicConstant.SCHEDULE_LEVEL_SEARCH_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.LEVEL_TAPPED_CMD);
                    }
                }));
            }
        }


        private async Task GetLevels(int schoolId, int sportId)
        {
            try
            {
                // Without a connection, the method returns before the loader is shown, and
                // LevelList stays null.
                if (!await IsInternetAvailableAsync())
                    return;

                this.ShowLoading();
                ObservableCollection<IDValuePair> temp = new ObservableCollection<IDValuePair>();
                ObservableCollection<IDValuePair> levels = await GroupApiCallPublic.Get().GetLevels(schoolId, sportId);
                if (levels != null)
                {
                    foreach (IDValuePair level in levels)
                    {
                        // Levels with a null or empty name are dropped; for example, names
                        // Varsity, empty and JV yield two entries.
                        if (!string.IsNullOrEmpty(level.Value))
                        {
                            temp.Add(level);
                        }
                    }
                }
                LevelList = new ObservableCollection<IDValuePair>(temp);
                this.HideLoading();
                RefreshAdView?.Invoke();
            }
            catch (Exception ex)
            {
                // Besides logging, the catch hides the loader, alerts the user and still calls
                // RefreshAdView.
                this.HideLoading();
                App.GlobalLog(ex, NewRelicConstant.SCHEDULE_LEVEL_SEARCH_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_LEVELS);
                this.Alert(AppResources.ErrorWhileLookingUpLevels);
                RefreshAdView?.Invoke();
            }
        }
    }
}
