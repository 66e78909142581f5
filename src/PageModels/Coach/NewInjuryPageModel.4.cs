using Newtonsoft.Json;
using System.Collections.ObjectModel;
using LorvaRel.Objects;
using LorvaRel.Objects.Enums;
using RalriVio.CoachApiCall;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using RalriVio.Models;
using RalriVio.PageModels.Shared;

namespace RalriVio.PageModels.Coach
{
    public partial class NewInjuryPageModel : BasePageModel
    {
        /// <summary>
        /// Loads the sports or activities for the school, depending on the app mode, and selects
        /// either the existing injury's sport or the placeholder. Does nothing when offline.
        /// </summary>
        private async Task getSportsOfSelectedSchool(int schoolID)
        {
            try
            {
                if (!await IsInternetAvailableAsync())
                {
                    return;
                }

                ShowLoading();
                var _sportListResult = await UserApiCallCoach.Get().GetSports(CommonHelper.ConvertToString(schoolID), CommonHelper.ConvertToInteger(App.CoachAppMode));
                // On a null result the sport list and picker state are left as they were, but the
                // loading indicator is still hidden below.
                if (_sportListResult != null)
                {
                    List<IDValuePair> finalSports = JsonConvert.DeserializeObject<List<IDValuePair>>(CommonHelper.ConvertToString(_sportListResult));
                    // A placeholder with ID -1 always sits first, so the picker has a "select" row
                    // even when the server returns no sports.
                    List<IDValuePair> _actualSports = new()
                    {
                        new IDValuePair(){ID = -1, Value = App.CoachAppMode == ModeType.MySpace ? Constants.SELECT_SPORT : Constants.SELECT_ACTIVITY}
                    };

                    foreach (var obj in finalSports)
                    {
                        _actualSports.Add(obj);
                    }

                    SportList = new ObservableCollection<IDValuePair>(_actualSports);

                    if (_existingInjury != null)
                    {
                        // If the saved sport is no longer in the school's list, the placeholder is
                        // selected instead of leaving the picker empty.
                        var ds_preview = SportList.Where(x => x.ID == _existingInjury.SportID).FirstOrDefault();
                        if (ds_preview == null)
                        {
                            SelectedSport = _actualSports.FirstOrDefault();
                        }
                        else
                        {
                            SelectedSport = ds_preview;
                        }

                        // The sport can be changed only when the injury was recorded in the same
                        // mode (sport or activity) the app is in now; otherwise the picker is
                        // locked and greyed.
                        SportPickerEnabled = _existingInjury.ModeType == CommonHelper.ConvertToInteger(App.CoachAppMode);
                        SportPickerBGColor = _existingInjury.ModeType == CommonHelper.ConvertToInteger(App.CoachAppMode) ? AppColors.PICKER_ENABLE_COLOR : AppColors.DISABLE_GRAY_COLOR;
                    }
                    else
                    {
                        SportPickerEnabled = true;
                        SelectedSport = _actualSports.First();
                        SportPickerBGColor = AppColors.PICKER_ENABLE_COLOR;
                    }
                }

                HideLoading();
            }
            catch (Exception ex)
            {
                HideLoading();
                App.GlobalLog(ex, NewRelicConstant.NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_SPORTS_OF_SELECTED_SCHOOL);
            }
        }
        public ObservableCollection<InjuryRefDetail> SurfaceTypeList
        {
            get
            {
                return _surfaceTypeList;
            }
            set
            {
                _surfaceTypeList = value;

                onPropChange("SurfaceTypeList");
            }
        }

        public InjuryRefDetail SelectedSurfaceType
        {
            get
            {
                return _selectedSurfaceType;
            }
            set
            {
                _selectedSurfaceType = value;
                onPropChange("SelectedSurfaceType");
            }
        }
        /// <summary>
        /// Declared async void, so callers cannot await it; its errors are only logged here.
        /// </summary>
        public async void GetSurfaceType()
        {
            try
            {
                await LoadInjuryRefList();
                // The list is rebuilt only when nothing valid is selected, so an active selection
                // made earlier is kept as is.
                if (SelectedSurfaceType == null || !SelectedSurfaceType.Active)
                {
                    var _surface = new List<InjuryRefDetail>()
                    {
                        new InjuryRefDetail()
                        {
                            // ID -1 marks the "select a surface" placeholder, which stays first
                            // ahead of the reference entries.
                            InjuryRefDetailId = -1,
                            PrimaryValue = AppResources.SelectTypeOfSurface
                        }
                    };

                    _surface.AddRange(App.InjuryRefDetails.Where(x => x.InjuryRefHeader == InjuryRefHeader.SurfaceType));
                    SurfaceTypeList = new ObservableCollection<InjuryRefDetail>(_surface);
                    SelectedSurfaceType = SurfaceTypeList.First();
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_SURFACE_TYPE);
            }
        }

        /// <summary>
        /// Fetches the note-to-guardian details for this injury and sets the messaging flags, then
        /// refreshes the athlete's notification status. Does nothing when offline.
        /// </summary>
        public async Task GetGuardianDetails()
        {
            try
            {
                if (!await IsInternetAvailableAsync())
                {
                    return;
                }

                if (_existingInjury != null)
                {
                    // When editing, the existing injury's ID is used as the page ID for the
                    // lookup.
                    _pageId = _existingInjury.InjuryID;
                }

                var result = await AthleteApiCallCoach.Get().GetNoteToGuardianDetails(App.DistrictID, App.CurrentUser.UserId, 1, _pageId);

                if (result != null)
                {
                    NoteToGuardianDetailsModel = result;
                    if (NoteToGuardianDetailsModel.PushNotificationInfos != null && NoteToGuardianDetailsModel.PushNotificationInfos.Any())
                    {
                        HasGuardianMessages = true;

                        // The thread-closed control is shown when at least one earlier message had
                        // two-way communication enabled.
                        if (NoteToGuardianDetailsModel.PushNotificationInfos.Any(x => x.EnableTwoWayCommunication))
                        {
                            ShowThreadClosed = true;
                        }
                    }

                    onPropChange("NoteToGuardianDetailsModel");
                    // Raised by name so bindings on the pushed messages refresh along with the
                    // model.
                    onPropChange("PushNotificationInfos");

                    IsMessageThreadClosed = result.CloseThread;
                    IsMessageThreadOrInjuryClosed = result.CloseThread;
                    ShowGuardianSection = result.IsShowTwoWayControl;
                    if (NoteToGuardianDetailsModel != null)
                    {
                        // Two-way messaging is shown only if the server allows it and the coach
                        // has chosen to notify the guardian.
                        ShowTwoWay = NoteToGuardianDetailsModel.IsTwoWayMessageEnable && NotifyToGuardian;
                    }

                    //if Twoway messaging is not enabled from Guardian Moble, then we should disble 2 way messaging and should not show End of thread.
                    if (!NoteToGuardianDetailsModel.IsTwoWayMessageEnable)
                    {
                        EnableTwoWayCommunication = false;
                        ShowThreadClosed = false;
                    }

                    // Runs last so a "no_notification" status can override the guardian toggle set
                    // above.
                    await GetAthleteNotificationStatus();
                }
            }
            catch (Exception ex)
            {
                // Hides a loading indicator that may have been shown elsewhere, since this method
                // does not show one.
                HideLoading();
                App.GlobalLog(ex, NewRelicConstant.NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_GUARDIAN_DETAILS);
            }
        }

        public async Task GetAthleteNotificationStatus()
        {
            try
            {
                if (!await IsInternetAvailableAsync())
                {
                    return;
                }

                var result = await AthleteApiCallCoach.Get().GetAthleteNotificationStatus(_student.ID);
                if (!string.IsNullOrEmpty(result))
                {
                    // The server's value is lowercased before matching, so casing differences
                    // still hit a case; an unknown value leaves the icon and guardian flags
                    // unchanged.
                    switch (result.ToLower() as string)
                    {
                        case "mobile":
                            AtheleteStatusImage = "phone_icon.png";
                            return;
                        case "email":
                            AtheleteStatusImage = "message_icon.png";
                            return;
                        // Only this status turns off guardian notification and ticks the "no"
                        // option; the other statuses change just the icon.
                        case "no_notification":
                            AtheleteStatusImage = "no_notification_icon.png";
                            EnableGuardian = false;
                            IsNoChecked = true;
                            return;
                        case "computer":
                            AtheleteStatusImage = "desktop_icon.png";
                            return;
                        default:
                            return;
                    }
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_ATHLETE_NOTIFICATION_STATUS);
            }
        }
        public ObservableCollection<InjuryRefDetail> InjuryNatureList
        {
            get
            {
                return _injuryNatureList;
            }
            set
            {
                _injuryNatureList = value;
                onPropChange("InjuryNatureList");
            }
        }

        public InjuryRefDetail SelectedInjuryNature
        {
            get
            {
                return _selectedInjuryNature;
            }
            set
            {
                _selectedInjuryNature = value;
                onPropChange("SelectedInjuryNature");
            }
        }
        /// <summary>
        /// Declared async void like GetSurfaceType; callers cannot await it, and its errors are
        /// only logged.
        /// </summary>
        public async void GetInjuryNature()
        {
            try
            {
                await LoadInjuryRefList();
                // An inactive selected nature is replaced, so an entry that is no longer active is
                // never kept selected.
                if (SelectedInjuryNature == null || !SelectedInjuryNature.Active)
                {
                    var _surface = new List<InjuryRefDetail>()
                    {
                        new InjuryRefDetail()
                        {
                            // ID -1 marks the "select injury nature" placeholder at the top of the
                            // list.
                            InjuryRefDetailId = -1,
                            PrimaryValue = AppResources.SelectInjuryNature
                        }
                    };

                    _surface.AddRange(App.InjuryRefDetails.Where(x => x.InjuryRefHeader == InjuryRefHeader.InjuryNature));
                    InjuryNatureList = new ObservableCollection<InjuryRefDetail>(_surface);
                    SelectedInjuryNature = InjuryNatureList.First();
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_INJURY_NATURE);
            }
        }
    }
}
