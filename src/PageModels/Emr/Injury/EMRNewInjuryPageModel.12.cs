using System.Collections.ObjectModel;
using Newtonsoft.Json;
using RalriVio.CoachApiCall;
using RalriVio.Helpers;
using RalriVio.Models;
using RalriVio.PageModels.Shared;

namespace RalriVio.PageModels.Emr.Injury;

public partial class EMRNewInjuryPageModel : BasePageModel
{
    /// <summary>
    /// Loads the district's physician referral list and, when editing, ticks the injury's saved
    /// physicians. Offline or on any exception nothing is changed and the error is only logged.
    /// </summary>
    public async Task GetReferredTo()
    {
        try
        {
            if (await IsInternetAvailableAsync())
            {
                dynamic _result = await AthleteApiCallCoach.Get().PhysicianReferrals(CommonHelper.ConvertToString(App.DistrictGuid));
                if (_result != null)
                {
                    // The list is replaced as a whole, so ticks must be reapplied after every
                    // load. A null or empty response body leaves the previous list untouched.
                    ReferredTo = new ObservableCollection<IDValuePairForCB>(JsonConvert.DeserializeObject<IEnumerable<IDValuePairForCB>>(CommonHelper.ConvertToString(_result)));
                    // Skipped when there is no existing injury or it has no saved referrals, so a
                    // new injury keeps the placeholder text and hidden row.
                    if (_existingInjury?.PhysicianReferrals.Any() == true)
                    {
                        // A hash set keeps the match linear when many physicians and saved
                        // referrals exist. Duplicate saved ids tick an item once.
                        var referralIds = _existingInjury.PhysicianReferrals.Select(e => e.PhysicianReferralId).ToHashSet();
                        foreach (var item in ReferredTo.Where(x => referralIds.Contains(x.Id)))
                        {
                            item.IsSelected = true;
                        }
                        // Must run after the ticks are set, since the text is built from the
                        // IsSelected flags.
                        SelectedReferredTo = buildSelectedCheckboxesFromSourceAsString(ReferredTo);
                        // If no saved id matched the loaded list, the text stays the placeholder
                        // and is drawn grey.
                        SelectedReferredToTextColor = CommonHelper.AreStringsEqual(SelectedReferredTo, Constants.CLICK_TO_SELECT) ? AppColors.DISABLE_GRAY_COLOR : AppColors.BLACK_COLOR;
                        SelectedReferredToRowHeight = 30;
                        SelectedReferredToIsNotVisible = false;
                    }

                }
            }
        }
        catch (Exception ex)
        {
            App.GlobalLog(ex, NewRelicConstant.EMR_NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_REFERRED_TO);
        }
    }

    /// <summary>
    /// Same flow as GetReferredTo, but for facility referrals.
    /// </summary>
    public async Task GetReferredLocations()
    {
        try
        {
            if (await IsInternetAvailableAsync())
            {
                dynamic _result = await AthleteApiCallCoach.Get().FacilityReferrals(CommonHelper.ConvertToString(App.DistrictGuid));
                if (_result != null)
                {
                    ReferredLocation = new ObservableCollection<IDValuePairForCB>(JsonConvert.DeserializeObject<IEnumerable<IDValuePairForCB>>(CommonHelper.ConvertToString(_result)));
                    if (_existingInjury?.FacilityReferrals.Any() == true)
                    {
                        var referralIds = _existingInjury.FacilityReferrals.Select(e => e.FacilityReferralId)
                    .ToHashSet();

                foreach (var item in ReferredLocation.Where(x => referralIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
                SelectedReferredLocation = buildSelectedCheckboxesFromSourceAsString(ReferredLocation);
                SelectedReferredLocationTextColor = CommonHelper.AreStringsEqual(SelectedReferredLocation, Constants.CLICK_TO_SELECT) ? AppColors.DISABLE_GRAY_COLOR : AppColors.BLACK_COLOR;
                SelectedReferredLocationRowHeight = 30;
                SelectedReferredLocationIsNotVisible = false;
            }
            }
        }
    }
        catch (Exception ex)
        {
            App.GlobalLog(ex, NewRelicConstant.EMR_NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_REFERRED_LOCATIONS);
        }
    }
}
