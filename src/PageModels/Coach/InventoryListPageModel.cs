/*
 * Lists the individual items under one equipment entry chosen on the previous page, and opens a
 * check-in/out page for an item the coach taps. The constructor copies the entry's name, school
 * activity and ID, along with the equipment type and the school and sport IDs. It then starts the
 * item fetch without waiting for it. Every later appearance fetches again, so changes made on the
 * pushed page show up when the coach returns.
 */
using RalriVio.CoachApiCall;
using RalriVio.Enums;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using RalriVio.Models;
using RalriVio.PageModels.Shared;
using LorvaRel.Objects.Enums;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Microsoft.Maui.Controls;
using System.Collections.ObjectModel;

namespace RalriVio.PageModels.Coach
{
    public class InventoryListPageModel : BasePageModel
    {
        #region Properties

        private int _equipmentId;
        private FAEquipmentType _fAEquipmentType;
        private int _schoolId;
        private int _sportId;
        private bool _isLoaned;
        private string _equipment;
        private string _schoolActivity;
        private ObservableCollection<FAEquipmentItemCell> _inventoryList;
        /// <summary>
        /// True until the first OnAppearing, which skips the fetch because the constructor has
        /// already started one.
        /// </summary>
        private bool _first = true;

        #endregion Properties

        #region Constructor

        public InventoryListPageModel(FAEquipmentCell info, FAEquipmentType fAEquipmentType, int schoolId, int sportId) : base(true)
        {
            IsNotRootPage = true;
            ShowLogo = true;
            ShowTitle = false;

            Equipment = info.EquipName;
            SchoolActivity = info.SchoolActivity;
            _equipmentId = info.ID;
            _fAEquipmentType = fAEquipmentType;
            _schoolId = schoolId;
            _sportId = sportId;

            //Call Get Equipment List API on Page Load
            GetFAEquipmentItems();
        }

        #endregion Constructor

        public override void OnAppearing(params object[] o)
        {
            base.OnAppearing(o);
            ShowRatePopup();
            if (_first)
            {
                _first = false;
            }
            else
            {
                // Reached on every appearance after the first, for example when coming back from
                // the check-in/out page.
                GetFAEquipmentItems();
            }
        }

        #region Info Properties
        public string Equipment
        {
            get { return _equipment; }
            set { _equipment = value; onPropChange("Equipment"); }
        }

        public string SchoolActivity
        {
            get { return _schoolActivity; }
            set { _schoolActivity = value; onPropChange("SchoolActivity"); }
        }

        public ObservableCollection<FAEquipmentItemCell> InventoryList
        {
            get { return _inventoryList; }
            set { _inventoryList = value; onPropChange("InventoryList"); }
        }

        #endregion Info Properties

        #region Get Equipment List
        private async Task GetFAEquipmentItems()
        {
            try
            {
                // Without a connection the method returns before ShowLoading, so there is no
                // indicator to hide and the current list stays as it is.
                if (!await IsInternetAvailableAsync()) { return; }

                ShowLoading();

                var response = await UserApiCallCoach.Get().GetFAEquipmentItems(_equipmentId, (int)_fAEquipmentType);

                // The indicator is hidden as soon as the call returns, and the catch block hides
                // it too, so a throwing call does not leave it showing.
                HideLoading();

                // A null response leaves the previous InventoryList untouched.
                if (response != null)
                {
                    if (InventoryList != null)
                        InventoryList = new ObservableCollection<FAEquipmentItemCell>();

                    foreach (FAEquipmentItemCell item in response)
                    {
                        // Each item gets this page's equipment type before its Init is called, so
                        // Init runs with the type already set.
                        item.FAEquipmentType = _fAEquipmentType;
                        item.Init();
                    }


                    // The response collection itself becomes the bound list, which raises a single
                    // property change.
                    InventoryList = response;
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.INVENTORY_LIST_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_FA_EQUIPMENT_ITEMS);
                HideLoading();
                AlertAsync(AppResources.ErrorWhileRetrievingEquipments);
            }
        }
        #endregion Get Equipment List

        #region Check-In Out
        private Command _checkInOutTapCommand;
        public Command CheckInOutTapCommand
        {
            // The command is built on first access and reused after that.
            get { return _checkInOutTapCommand ?? (_checkInOutTapCommand = new Command(async e =>
            {
                try
                {
                    if (!await IsInternetAvailableAsync()) { return; }

                    var info = e as FAEquipmentItemCell;

                    // Items that are not available for checkout are ignored, and nothing is
                    // pushed.
                    if (info.AvailableForCheckout == true)
                    {
                        // The first argument is the negation of IsChecked, so a checked item opens
                        // with false and an unchecked one with true. The school and sport IDs are
                        // only passed along from here.
                        var nextView = App.ViewFactory.CreatePageWithGrid(AppMode.Coach, ".Coach.CheckInOutEquipmentPageModel", ".Coach.CheckInOutEquipmentPage", true, new object[] { !info.IsChecked, _fAEquipmentType, info.ID, _equipmentId, _schoolId, _sportId, info.LoanedStatus }, null, null, false, true);
                        Push(nextView);
                    }
                }
                catch (Exception ex)
                {
                    App.GlobalLog(ex, NewRelicConstant.INVENTORY_LIST_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_FA_EQUIPMENT_ITEMS);
                }
            })); }
        }

        #endregion Check-In Out
    }
}
