/*
 * Lets a coach pick a school and then a sport or activity, and lists that pair's equipment entries
 * of one equipment type. The constructor maps its code to the type and subtitle, then loads the
 * schools. Selecting the first school starts a sports fetch, and selecting that fetch's first
 * entry starts the equipment fetch. In this way the SelectedSchool and SelectedSportActivity
 * setters drive all loading. Sports lists are cached per school in SportsActivitiesOfSchool, and
 * tapping an entry pushes InventoryListPageModel. Every appearance after the first reloads the
 * equipment.
 */
using RalriVio.CoachApiCall;
using RalriVio.Enums;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using RalriVio.Models;
using RalriVio.PageModels.Shared;
using LorvaRel.Objects;
using LorvaRel.Objects.Enums;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Microsoft.Maui.Controls;
using System.Collections.ObjectModel;
using System.Linq;
using Plugin.Firebase.Auth;

namespace RalriVio.PageModels.Coach
{
    public class InventoryTypeListPageModel : BasePageModel
    {
        #region Properties

        /// <summary>
        /// Set in the constructor. The first OnAppearing only clears it, because the selection
        /// chain started by GetSchools already loads the equipment.
        /// </summary>
        private bool _first;
        private FAEquipmentType _FAEquipmentType;
        private string _sportAndActivitiesPicker;
        private string _subTitle;
        private bool _footerVisible;
        private string _footerText;
        private ObservableCollection<FAEquipmentCell> _inventoryList;

        #endregion Properties

        #region Constructor

        public InventoryTypeListPageModel(int code) : base(true)
        {
            IsNotRootPage = true;
            ShowLogo = true;
            ShowTitle = false;

            // Code 0 is instruments, 1 is miscellaneous and 2 is uniforms. Any other code leaves
            // SubTitle null and the equipment type at its default value.
            switch (code)
            {
                case 0:
                    SubTitle = AppResources.Instruments;
                    _FAEquipmentType = FAEquipmentType.Instruments;
                    break;
                case 1:
                    SubTitle = AppResources.Miscellaneous;
                    _FAEquipmentType = FAEquipmentType.Misc;
                    break;
                case 2:
                    SubTitle = AppResources.Uniforms;
                    _FAEquipmentType = FAEquipmentType.Uniforms;
                    break;
            }

            InventoryList = new ObservableCollection<FAEquipmentCell>();
            // The label comes from App.CoachAppMode: Sports gives the sport prompt, and any other
            // mode gives the activity prompt.
            SportAndActivitiesPicker = App.CoachAppMode == ModeType.Sports ? Constants.SELECT_SPORT : Constants.SELECT_ACTIVITY;
            // The dictionary is created before GetSchools runs, because the SelectedSchool setter
            // reads and fills it.
            SportsActivitiesOfSchool = new Dictionary<IDValuePair, ObservableCollection<IDValuePair>>();
            FooterVisible = false;
            // Built from AppResources.No, the lowercased subtitle and AppResources.Entered, joined
            // with spaces. It is shown only when a fetch returns an empty list.
            FooterText = AppResources.No + " " + CommonHelper.ConvertStringToLower(SubTitle) + " " + AppResources.Entered;
            _first = true;
            //Call Get School API on Page Load
            GetSchools();
        }

        #endregion Constructor

        public override void OnAppearing(params object[] o)
        {
            base.OnAppearing(o);
            if (_first)
            {
                _first = false;
            }
            else
            {
                GetFAEquipment();
            }
        }

        #region Info Properties

        public string SportAndActivitiesPicker
        {
            get { return _sportAndActivitiesPicker; }
            set { _sportAndActivitiesPicker = value; onPropChange("SportAndActivitiesPicker"); }
        }

        public string SubTitle
        {
            get { return _subTitle; }
            set { _subTitle = value; onPropChange("SubTitle"); }
        }

        public bool FooterVisible
        {
            get { return _footerVisible; }
            set { _footerVisible = value; onPropChange("FooterVisible"); }
        }

        public string FooterText
        {
            get { return _footerText; }
            set { _footerText = value; onPropChange("FooterText"); }
        }

        public ObservableCollection<FAEquipmentCell> InventoryList
        {
            get { return _inventoryList; }
            set { _inventoryList = value; onPropChange("InventoryList"); }
        }

        #endregion Info Properties

        #region FA Equipment Cell Tap Command

        private Command _fAEquipmentCellTapCommand;
        public Command FAEquipmentCellTapCommand
        {
            get
            {
                return _fAEquipmentCellTapCommand ?? (_fAEquipmentCellTapCommand = new Command(async e =>
                {
                    try
                    {
                        if (!await IsInternetAvailableAsync()) { return; }

                        // A null parameter shows the retrieval error instead of navigating.
                        if (e == null)
                        {
                            AlertAsync(AppResources.ErrorWhileRetrievingEquipments);
                            return;
                        }

                        var equipmentInfo = e as FAEquipmentCell;

                        // The object array follows the parameter order of InventoryListPageModel's
                        // constructor: the tapped entry, the equipment type, the school ID and the
                        // sport/activity ID.
                        var nextView = App.ViewFactory.CreatePageWithGrid(AppMode.Coach, ".Coach.InventoryListPageModel", ".Coach.InventoryListPage", true, new object[] { equipmentInfo, _FAEquipmentType, SelectedSchool.ID, SelectedSportActivity.ID }, null, null, true, true);
                        await Push(nextView);
                    }
                    catch (Exception ex)
                    {
                        App.GlobalLog(ex, NewRelicConstant.INVENTORY_TYPE_LIST_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.FA_EQUIPMENT_CELL_TAP_COMMAND);
                    }
                })); }
        }

        #endregion FA Equipment Cell Tap Command

        #region Get Schools

        private ObservableCollection<IDValuePair> _schoolList;
        public ObservableCollection<IDValuePair> SchoolList
        {
            get { return _schoolList; }
            set { _schoolList = value; onPropChange("SchoolList"); }
        }

        private async Task GetSchools()
        {
            try
            {
                if (!await IsInternetAvailableAsync()) { return; }

                var response = await UserApiCallCoach.Get().GetSChools();

                if (response != null)
                {
                    ObservableCollection<IDValuePair> coll = new ObservableCollection<IDValuePair>();
                    // A placeholder with ID -1 goes first, so the picker starts on a prompt.
                    // GetFAEquipment treats any ID of zero or below as no selection.
                    coll.Add(new IDValuePair { ID = -1, Value = Constants.SELECT_SCHOOL });

                    foreach (IDValuePair school in response)
                    {
                        coll.Add(school);
                    }

                    SchoolList = coll;

                    // Selecting the placeholder runs the SelectedSchool setter. That setter finds
                    // no cached list for it and so requests sports with ID -1.
                    SelectedSchool = SchoolList.First();
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.INVENTORY_TYPE_LIST_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_MY_SCHOOLS);
            }
        }

        #endregion Get Schools

        #region Get Sports/Activities

        private ObservableCollection<IDValuePair> _sportActivityList;
        public ObservableCollection<IDValuePair> SportActivityList
        {
            get { return _sportActivityList; }
            set { _sportActivityList = value; onPropChange("SportActivityList"); }
        }

        private IDValuePair _selectedSportActivity;
        public IDValuePair SelectedSportActivity
        {
            get { return _selectedSportActivity; }
            set
            {
                // Assigning the same object again does nothing, so no duplicate equipment fetch
                // starts.
                if (_selectedSportActivity == value)
                    return;
                _selectedSportActivity = value;
                onPropChange("SelectedSportActivity");

                // Setting null only stores the value. Any other value, including a placeholder,
                // calls GetFAEquipment, which clears the list when the ID is zero or below.
                if (_selectedSportActivity != null)
                    GetFAEquipment();
            }
        }

        //need a dictionary that maps school to that schools list of sports
        public Dictionary<IDValuePair, ObservableCollection<IDValuePair>> SportsActivitiesOfSchool;

        private IDValuePair _SelectedSchool;
        public IDValuePair SelectedSchool
        {
            get { return _SelectedSchool; }
            set
            {
                if (_SelectedSchool == value)
                    return;

                _SelectedSchool = value;
                onPropChange("SelectedSchool");

                // The picker list is emptied at once, so the previous school's sports are not
                // shown while a fetch runs.
                SportActivityList = new ObservableCollection<IDValuePair>();

                // The school object itself is the key, so the value must not be null, because
                // Dictionary rejects null keys. A school seen for the first time gets an empty
                // entry.
                if (!SportsActivitiesOfSchool.ContainsKey(value))
                    SportsActivitiesOfSchool.Add(value, new ObservableCollection<IDValuePair>());

                // An empty cached list means the school has not been loaded yet, and the fetch
                // fills the entry. A loaded list always holds at least the placeholder, so it
                // never counts as empty again.
                if (SportsActivitiesOfSchool[value].Count == 0)
                    GetSportsOfSelectedSchoolActivity();
                else
                {
                    SportActivityList = SportsActivitiesOfSchool[value];
                    // First() is the cached placeholder, so selecting it runs GetFAEquipment,
                    // which clears the equipment list.
                    SelectedSportActivity = SportActivityList.First();
                }
            }
        }

        private async Task GetSportsOfSelectedSchoolActivity()
        {
            try
            {
                if (!await IsInternetAvailableAsync()) { return; }

                // Uses SelectedSchool as it is when the call starts.
                var response = await UserApiCallCoach.Get().GetSports(SelectedSchool.ID);

                if (response != null)
                {
                    ObservableCollection<IDValuePair> coll = new ObservableCollection<IDValuePair>();

                    //Add the default Select Sport option
                    IDValuePair defaultSport = new IDValuePair { ID = -1, Value = App.CoachAppMode == ModeType.Sports ? Constants.PICK_A_SPORT : Constants.PICK_AN_ACTIVITY };
                    // The placeholder's text depends on App.CoachAppMode, while the filtering
                    // below depends on App.CoachAppDistrictMode.
                    coll.Add(defaultSport);


                    // Sports keeps every entry and Activities keeps only Active ones.
                    // ActivitiesTryout keeps Active entries when the coach mode is Activities and
                    // inactive ones otherwise. Any other district mode leaves just the
                    // placeholder.
                    switch (App.CoachAppDistrictMode)
                    {
                        case ModeType.Sports:
                            //Add all the other sports
                            foreach (IDValuePair school in response)
                            {
                                coll.Add(school);
                            }
                            break;

                        case ModeType.Activities:
                            //Add current year activities
                            foreach (IDValuePair school in response)
                            {
                                if (school.Active)
                                    coll.Add(school);
                            }
                            break;

                        case ModeType.ActivitiesTryout:
                            if (App.CoachAppMode == ModeType.Activities)
                            {
                                foreach (IDValuePair school in response)
                                {
                                    if (school.Active)
                                        coll.Add(school);
                                }
                            }
                            else
                            {
                                foreach (IDValuePair school in response)
                                {
                                    if (!school.Active)
                                        coll.Add(school);
                                }
                            }

                            break;
                    }

                    SportActivityList = coll;
                    // Selecting the placeholder triggers GetFAEquipment, which clears the
                    // equipment list and hides the footer.
                    SelectedSportActivity = SportActivityList.First();

                    // Stores the list so that later selections of this school skip the request.
                    SportsActivitiesOfSchool[_SelectedSchool] = SportActivityList;
                }

            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.INVENTORY_TYPE_LIST_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_SPORTS_OF_SELECTED_SCHOOL);
            }
        }
        #endregion Get Sports/Activities

        #region Get FA Equipment
        private async Task GetFAEquipment()
        {
            if (!await IsInternetAvailableAsync()) { return; }

            // This check runs after the connection check. A placeholder selection (ID -1) clears
            // the list and hides the footer without calling the API.
            if (SelectedSchool?.ID <= 0 || SelectedSportActivity?.ID <= 0) { InventoryList = new ObservableCollection<FAEquipmentCell>(); FooterVisible = false; return; }

            try
            {
                ShowLoading();

                // The returned collection replaces the list directly. A null result leaves
                // InventoryList null and FooterVisible unchanged.
                InventoryList = await UserApiCallCoach.Get().GetFAEquipment((int)_FAEquipmentType, SelectedSchool.ID, SelectedSportActivity.ID);



                HideLoading();

                if (InventoryList != null)
                {
                    // The footer shows only for a result that is empty but not null, and any
                    // non-empty result hides it.
                    FooterVisible = InventoryList.Count == 0;
                }

            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.INVENTORY_TYPE_LIST_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_FA_EQUIPMENT);
                // Both the success path and this path hide the loading indicator, so a failing
                // request does not leave it showing.
                HideLoading();
                AlertAsync(AppResources.ErrorWhileRetrievingEquipmentList);
            }
        }
        #endregion Get FA Equipment
    }
}
