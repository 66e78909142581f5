using Newtonsoft.Json;
using LorvaRel.Objects;
using RalriVio.CoachApiCall;
using RalriVio.Helpers;
using RalriVio.Models;
using RalriVio.PageModels.Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace RalriVio.PageModels.Coach
{
    public partial class NewInjuryPageModel : BasePageModel
    {
        /// <summary>
        /// Rebuilds the referral list from the server and, when editing, ticks the saved referrals.
        /// Does nothing offline, so the list keeps its previous contents.
        /// </summary>
        private async Task ReloadReferredTo()
        {
            try
            {
                if (await IsInternetAvailableAsync())
                {
                    var referredToObj = await AthleteApiCallCoach.Get().PhysicianReferrals(CommonHelper.ConvertToString(App.DistrictGuid));
                    if (referredToObj != null)
                    {
                        IEnumerable<IDValuePairForCB> ReferredTosList = JsonConvert.DeserializeObject<IEnumerable<IDValuePairForCB>>(CommonHelper.ConvertToString(referredToObj));
                        // Replaces the collection rather than clearing it, so every tick starts
                        // from false.
                        ReferredTo = new System.Collections.ObjectModel.ObservableCollection<IDValuePairForCB>(ReferredTosList);

                        //we are updating
                        if (_existingInjury?.PhysicianReferrals.Count() > 0)
                        {
                            foreach (var pr in _existingInjury.PhysicianReferrals)
                            {
                                // First throws if a saved referral ID is missing from the fetched
                                // list; the catch then logs it, and later saved referrals stay
                                // unticked and the selection text is not shown.
                                ReferredTo.First(x => x.ID == pr.PhysicianReferralId).IsSelected = true;
                            }

                            SelectedReferredTo = buildSelectedCheckboxesFromSourceAsString(ReferredTo);
                            SelectedReferredToTextColor = CommonHelper.AreStringsEqual(SelectedReferredTo, Constants.CLICK_TO_SELECT) ? AppColors.DISABLE_GRAY_COLOR : AppColors.BLACK_COLOR;
                            SelectedReferredToRowHeight = 30d;
                            SelectedReferredToIsNotVisible = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged; the form stays usable without referrals.
                App.GlobalLog(ex, NewRelicConstant.NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_REFERRED_TO);
            }
        }
    }
}
