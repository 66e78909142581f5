/*
 * Fetches three equipment counts for the coach's equipment tracker screen and shows each as a
 * number followed by the localized Items text. Tapping a category opens an inventory list page.
 * The constructor starts the fetch without awaiting it, so the three count properties start null
 * and fill in later, each raising a change notification. Both the fetch and the tap command stop
 * quietly when no internet is available. Any exception is logged under a key naming this page
 * model and the failing member.
 */
using RalriVio.CoachApiCall;
using RalriVio.Enums;
using RalriVio.Helpers;
using RalriVio.Models;
using System;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using RalriVio.Models.APIModel;

namespace RalriVio.PageModels.Coach
{
    public class EquipmentTrackerPageModel : Shared.BasePageModel
    {
        private string _instrumentsCount;
        private string _miscellaneousCount;
        private string _uniformsCount;

        /// <summary>
        /// Created lazily by TapCmd and then reused, so every binding gets the same Command
        /// instance.
        /// </summary>
        private Command _tapCmd; 
        #region constructor
        public EquipmentTrackerPageModel() : base(true)
        {
            IsNotRootPage = false;
            ShowLogo = true;
            ShowTitle = false;
            GetFAEquipmentCount();
        }
        #endregion
        #region properties

        public string InstrumentsCount
        {
            get { return _instrumentsCount; }
            set
            {
                _instrumentsCount = value;
                onPropChange("InstrumentsCount");
            }
        }

        public string MiscellaneousCount
        {
            get { return _miscellaneousCount; }
            set
            {
                _miscellaneousCount = value;
                onPropChange("MiscellaneousCount");
            }
        }

        public string UniformsCount
        {
            get { return _uniformsCount; }
            set
            {
                _uniformsCount = value;
                onPropChange("UniformsCount");
            }
        }
        #endregion

        #region methods
        /// <summary>
        /// Leaves the counts untouched when offline or when the API returns null. For example, a
        /// response with InstrumentsCount 5 gives InstrumentsCount as "5", a space and the
        /// localized Items text.
        /// </summary>
        private async Task GetFAEquipmentCount()
        {
            try
            {
                if (!await IsInternetAvailableAsync())
                    return;
                EquipmentCountInfo _FAResponse = await UserApiCallCoach.Get().GetFAEquipmentCount();
                if (_FAResponse != null)
                {
                    InstrumentsCount = _FAResponse.InstrumentsCount.ConvertToString() + " " + LanguageResource.AppResources.Items;
                    MiscellaneousCount = _FAResponse.MiscellaneousCount.ConvertToString() + " " + LanguageResource.AppResources.Items;
                    UniformsCount = _FAResponse.UniformsCount.ConvertToString() + " " + LanguageResource.AppResources.Items;
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.EQUIPMENT_TRACKER_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_FA_EQUIPMENT_COUNT);
            }

        }
        #endregion

        #region Commands

        public Command TapCmd 
        { 
            get 
            { 
                return _tapCmd ?? (_tapCmd = new Command(async (e) =>
                {
                    try
                    {
                        if (!await IsInternetAvailableAsync())
                            return;
                        // The command parameter is expected to be a string holding a number. It is
                        // converted to an integer and passed as the only element of the argument
                        // array that the view factory receives for InventoryTypeListPage.
                        var Obj = e as string;
                        Page page = App.ViewFactory.CreatePageWithGrid(Enums.AppMode.Coach, ".Coach.InventoryTypeListPageModel", ".Coach.InventoryTypeListPage",
                                                                       true, new object[] { Obj.ConvertToInteger() });
                        await Push(page);
                    }
                    catch (Exception ex)
                    { 
                        App.GlobalLog(ex, NewRelicConstant.EQUIPMENT_TRACKER_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.TAP_CMD);
                    }
                }));
            } 
        }
        #endregion 
    }
}
