/*
 * Loads the schools of the district passed in from the district search, filters them locally as
 * the user types, and opens the sport search for the chosen school. The constructor starts
 * SearchSchools with an empty name and does not await it. That call fetches from the public school
 * API and keeps the result in _fullSchoolList. Each search-bar command rebuilds SchoolList from
 * _fullSchoolList in memory, so typing makes no network request.
 */
using System.Collections.ObjectModel;

using Microsoft.Maui.Controls;

using RalriVio.Helpers;
using RalriVio.LanguageResource;
using RalriVio.Models;
using RalriVio.PageModels.Shared;
using RalriVio.PublicApiCall;

namespace RalriVio.PageModels.Parent
{
    public class Schedule_SchoolSearchPageModel : BasePageModel
    {
        /// <summary>
        /// This list is the unfiltered source for every filter pass. It starts empty, so filtering
        /// before the load finishes does nothing.
        /// </summary>
        private List<SchoolMini> _fullSchoolList = new List<SchoolMini>();
        private Guid? _districtId;
        private Command _searchBarTextChangedCommand;
        private ObservableCollection<SchoolMini> _schoolList;
        private Command _schoolSelectedCommand;
        private SchoolMini _selectedSchool;

        public Schedule_SchoolSearchPageModel(string districtname = "", Guid? districtId = null) : base(true)
        {
            this.IsNotRootPage = true;
            this.PageTitle = AppResources.SearchSchedule;


            //To show logo
            this.ShowLogo = true;
            this.ShowTitle = false;

            this._districtId = districtId;
            this.DistrictName = districtname;

            SearchSchools(string.Empty);
        }

        public string DistrictName { get; set; }

        public Command SearchBarTextChangedCommand
        {
            get
            {
                return _searchBarTextChangedCommand ?? (_searchBarTextChangedCommand = new Command((e) =>
                {
                    // The command parameter is converted to a string and used as the filter text.
                    string text = CommonHelper.ConvertToString(e);
                    filterSchoolList(text);
                }));
            }
        }

        private void filterSchoolList(string text)
        {
            // When no schools are loaded, the filter returns early and SchoolList keeps its
            // current value.
            if (_fullSchoolList == null)
                return;

            if (_fullSchoolList.Count == 0)
                return;

            string copyText = text.ToLower();
            // This is a case-insensitive substring match on SchoolName, and an empty text restores
            // the full list. Even is not recomputed here, so filtered rows keep the stripes
            // assigned at load.
            this.SchoolList = new ObservableCollection<SchoolMini>(_fullSchoolList.Where(x => x.SchoolName.ToLower().Contains(copyText)));
        }

        private async Task SearchSchools(string name)
        {
            try
            {
                if (!await IsInternetAvailableAsync())
                    return;

                this.ShowLoading();
                string districtId = string.Empty;
                // With no district, an empty string is sent as the district argument.
                if (this._districtId.HasValue)
                {
                    districtId = CommonHelper.ConvertToString(this._districtId.Value);
                }

                List<SchoolMini> schools = await SchoolApiCallPublic.Get().GetSchoolsByName(name, districtId);

                this.HideLoading();

                // A null result leaves both _fullSchoolList and SchoolList unchanged.
                if (schools != null)
                {
                    // The first school gets Even false, the second true, and the values alternate
                    // from there.
                    bool is_even = true;
                    foreach (SchoolMini schoolMini in schools)
                    {
                        is_even = !is_even;
                        schoolMini.Even = is_even;
                    }

                    _fullSchoolList = schools;
                    SchoolList = new ObservableCollection<SchoolMini>(_fullSchoolList);
                }
            }
            catch (Exception ex)
            {
                this.HideLoading();
                App.GlobalLog(ex, NewRelicConstant.SCHEDULE_SCHOOL_SEARCH_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.SEARCH_SCHOOLS);
                // The catch hides the loader, logs and alerts the user.
                this.Alert(AppResources.ErrorWhileLookingUpLevels);
            }
        }

        public ObservableCollection<SchoolMini> SchoolList
        {
            get { return _schoolList; }
            set { _schoolList = value; onPropChange("SchoolList"); }
        }

        public Command SchoolSelectedCommand
        {
            get
            {
                return _schoolSelectedCommand ?? (_schoolSelectedCommand = new Command(async () =>
                {
                    try
                    {
                        if (!await IsInternetAvailableAsync())
                            return;

                        // The order matches the Schedule_SportSearchPageModel constructor: school
                        // ID, name, full address, district ID. _districtId.Value throws when no
                        // district was given, and the catch logs it.
                        Push(".Parent.Schedule_SportSearchPageModel", true, new object[] { this.SelectedSchool.SchoolID_Int, this.SelectedSchool.SchoolName, this.SelectedSchool.DisplayFullAddress, this._districtId.Value });
                    }
                    catch (Exception ex)
                    {
                        App.GlobalLog(ex, NewRelicConstant.SCHEDULE_SCHOOL_SEARCH_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.SCHOOL_SELECTED_COMMAND);
                    }
                }));
            }
        }

        public SchoolMini SelectedSchool
        {
            get { return _selectedSchool; }
            set { _selectedSchool = value; onPropChange("SelectedSchool"); }
        }
    }
}
