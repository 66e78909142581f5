using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using LorvaRel.Objects;
using LorvaRel.Objects.Enums;
using RalriVio.CoachApiCall;
using RalriVio.Enums;
using RalriVio.Helpers;
using RalriVio.Models;
using RalriVio.PageModels.Shared;
using RalriVio.Views.Shared;

namespace RalriVio.PageModels.Emr.Injury
{
    public partial class EMRNewInjuryPageModel : BasePageModel
    {
        /// <summary>
        /// Loads the school's sports or activities into SportList, with a placeholder entry (ID -1)
        /// always first, and picks the selected item. When offline it returns without showing the
        /// loader, so ShowLoading and HideLoading stay paired.
        /// </summary>
        private async Task getSportsOfSelectedSchool(int schoolID)
        {
            try
            {
                if (await IsInternetAvailableAsync() == false)
                {
                    return;
                }
                ShowLoading();
                var comapniesRes = await UserApiCallCoach.Get().GetSports(CommonHelper.ConvertToString(schoolID), CommonHelper.ConvertToInteger(App.CoachAppMode));
                if (comapniesRes != null)
                {
                    var response = JsonConvert.DeserializeObject<List<IDValuePair>>(CommonHelper.ConvertToString(comapniesRes));
                    List<IDValuePair> list = new List<IDValuePair>()
                    {
                        new IDValuePair(){ID = -1, Value = App.CoachAppMode == ModeType.Sports ?  Constants.SELECT_SPORT : Constants.SELECT_ACTIVITY}
                    };
                    // A null or empty JSON body leaves response null, so this loop throws and the
                    // catch hides the loader. The placeholder-only list is never assigned in that
                    // case.
                    foreach (var item in response)
                    {
                        list.Add(item);
                    }
                    SportList = new ObservableCollection<IDValuePair>(list);
                    if (_existingInjury != null)
                    {
                        // When the injury's sport is no longer offered, the selection falls back
                        // to the placeholder, so the user has to pick again.
                        var sport = SportList.Where(x => x.ID == _existingInjury.SportID).FirstOrDefault();
                        if (sport == null)
                        {
                            SelectedSport = list.FirstOrDefault();
                        }
                        else
                        {
                            SelectedSport = sport;
                        }
                        // The picker can be edited only when the injury was recorded in the
                        // current app mode. An injury from the other mode keeps its sport locked
                        // and greyed out.
                        SportPickerEnabled = _existingInjury.ModeType == CommonHelper.ConvertToInteger(App.CoachAppMode) ? true : false;
                        SportPickerBGColor = _existingInjury.ModeType == CommonHelper.ConvertToInteger(App.CoachAppMode) ? AppColors.PICKER_ENABLE_COLOR : AppColors.DISABLE_GRAY_COLOR;
                    }
                    else
                    {
                        SportPickerEnabled = true;
                        SelectedSport = list.First();
                        SportPickerBGColor = AppColors.PICKER_ENABLE_COLOR;
                    }
                }
                HideLoading();
            }
            catch (Exception ex)
            {
                HideLoading();
                App.GlobalLog(ex, NewRelicConstant.EMR_NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_SPORTS_OF_SELECTED_SCHOOL);
            }
        }

        public ObservableCollection<InjuryRefDetail> SurfaceTypeList
        {
            get { return _surfaceTypeList; }
            set
            {
                _surfaceTypeList = value;
                onPropChange("SurfaceTypeList");
            }
        }

        public InjuryRefDetail SelectedSurfaceType
        {
            get { return _selectedSurfaceType; }
            set
            {
                _selectedSurfaceType = value;
                onPropChange("SelectedSurfaceType");
            }
        }

        public void GetSurfaceType()
        {
            try
            {
                // Rebuilds the list only when nothing is selected or the selected surface type is
                // inactive, so a valid existing choice survives repeated calls.
                if (SelectedSurfaceType == null || !SelectedSurfaceType.Active)
                {
                    List<InjuryRefDetail> list = new List<InjuryRefDetail>()
                {
                    new InjuryRefDetail(){InjuryRefDetailId = -1, PrimaryValue = Constants.SELECT_TYPE_OF_SURFACE}
                };
                    // Keeps only reference details under the surface-type header. Both sides go
                    // through integer conversion so the header matches whatever type it is stored
                    // as.
                    list.AddRange(App.InjuryRefDetailsPro.Where(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.TypeOfSurfacePro)).ToList());
                    SurfaceTypeList = new ObservableCollection<InjuryRefDetail>(list);
                    // Selection resets to the placeholder (ID -1) whenever the list is rebuilt.
                    SelectedSurfaceType = SurfaceTypeList.First();
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.EMR_NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_SURFACE_TYPE);
            }
        }
        /// <summary>
        /// Methods to get Guardian details from webapi
        /// </summary>
        public async Task GetGuardianDetails()
        {
            try
            {
                if (await IsInternetAvailableAsync() == false)
                {
                    return;
                }
                if (_existingInjury != null)
                {
                    // For an existing injury the page id becomes its InjuryID, so the guardian
                    // notes load for that injury rather than for a new page.
                    _pageId = _existingInjury.InjuryID;
                }
                var data = await AthleteApiCallCoach.Get().GetNoteToGuardianDetailsPro(App.DistrictID, App.CurrentUser.UserId, (int)PushNotificationPlatformType.Injury, _pageId);
                if (data != null)
                {
                    NoteToGuardianDetailsModel = data;
                    if (NoteToGuardianDetailsModel.PushNotificationInfos != null && NoteToGuardianDetailsModel.PushNotificationInfos.Any())
                    {
                        // HasGuardianMessages and ShowThreadClosed are only ever set to true here,
                        // never cleared. A later call with no messages leaves the earlier values
                        // in place.
                        HasGuardianMessages = true;
                        if (NoteToGuardianDetailsModel.PushNotificationInfos.Any(x => x.EnableTwoWayCommunication))
                        {
                            ShowThreadClosed = true;
                        }
                    }
                    onPropChange("NoteToGuardianDetailsModel");
                    onPropChange("PushNotificationInfos");
                    IsMessageThreadClosed = data.CloseThread;
                    IsMessageThreadOrInjuryClosed = data.CloseThread;
                    ShowGuardianSection = data.IsShowTwoWayControl;
                    if (NoteToGuardianDetailsModel != null)
                    {
                        // Two-way messaging is shown only when the server enables it and the
                        // guardian is being notified. The NotifyToGuardian state must therefore be
                        // set before this call.
                        ShowTwoWay = NoteToGuardianDetailsModel.IsTwoWayMessageEnable && NotifyToGuardian;
                    }
                    // When the server turns two-way messaging off, any local two-way choice and
                    // the closed-thread control are forced off, even if messages allowed two-way
                    // above.
                    if (!NoteToGuardianDetailsModel.IsTwoWayMessageEnable)
                    {
                        EnableTwoWayCommunication = false;
                        ShowThreadClosed = false;
                    }
                    // Runs only after guardian details have loaded, so a null response also skips
                    // the athlete status icon.
                    await GetAthleteNotificationStatus();
                }
            }
            catch (Exception ex)
            {
                HideLoading();
                App.GlobalLog(ex, NewRelicConstant.EMR_NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_GUARDIAN_DETAILS);
            }
        }

        public async Task GetAthleteNotificationStatus()
        {
            try
            {
                if (await IsInternetAvailableAsync() == false)
                {
                    return;
                }
                var data = await AthleteApiCallCoach.Get().GetAthleteNotificationStatus(_student.ID);
                if (!string.IsNullOrEmpty(data))
                {
                    // The match ignores case. An unknown or empty value leaves the current icon
                    // and guardian settings unchanged.
                    switch (data.ToLower())
                    {
                        case "mobile":
                            AtheleteStatusImage = "phone_icon.png";
                            break;
                        case "email":
                            AtheleteStatusImage = "message_icon.png";
                            break;
                        case "no_notification":
                            AtheleteStatusImage = "no_notification_icon.png";
                            // An athlete with no notification channel cannot have the guardian
                            // option enabled, and the "no" choice is pre-checked to match.
                            EnableGuardian = false;
                            IsNoChecked = true;
                            break;
                        case "computer":
                            AtheleteStatusImage = "desktop_icon.png";
                            break;
                        default:
                            break;
                    }
                }

            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.EMR_NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_ATHLETE_NOTIFICATION_STATUS);
            }
        }

        public ObservableCollection<InjuryRefDetail> InjuryNatureList
        {
            get { return _injuryNatureList; }
            set
            {
                _injuryNatureList = value;
                onPropChange("InjuryNatureList");
            }
        }
        public InjuryRefDetail SelectedInjuryNature
        {
            get { return _selectedInjuryNature; }
            set
            {
                _selectedInjuryNature = value;
                onPropChange("SelectedInjuryNature");
            }
        }
    }
}
