using CommunityToolkit.Mvvm.Input;
using Newtonsoft.Json;
using LorvaRel.Objects;
using LorvaRel.Objects.Enums;
using RalriVio.CoachApiCall;
using RalriVio.Enums;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using RalriVio.Models;
using RalriVio.PageModels.Shared;
using System.Windows.Input;

namespace RalriVio.PageModels.Coach;

public partial class NewInjuryPageModel : BasePageModel
{
    [RelayCommand]
    async Task SaveInjury()
    {
        try
        {
            if (await IsInternetAvailableAsync())
            {
                // Every missing field is collected into one comma-separated list, so the coach
                // sees all problems in a single alert. Concussion fields are checked only after
                // the general fields pass.
                var errMessage = string.Empty;
                if (SelectedSport == null || SelectedSport.ID == -1) errMessage += "Sport, ";
                if (SelectedSurfaceType == null || SelectedSurfaceType.InjuryRefDetailId == -1) errMessage += "Type of Surface, ";
                if (SelectedInjuryNature == null || SelectedInjuryNature.InjuryRefDetailId == -1) errMessage += "Injury Nature, ";
                if (SelectedWhereInjuryOccurred == null || SelectedWhereInjuryOccurred.InjuryRefDetailId == -1) errMessage += "Where Injury Occured, ";
                if (string.IsNullOrEmpty(Mechanism)) errMessage += "Injury Mechanism, ";
                if (AnatomicalSites.Where(x => x.IsSelected).Count() == 0) errMessage += "Anatomical Site, ";
                if (InjuryTypes.Where(x => x.IsSelected).Count() == 0) errMessage += "Injury Type, ";
                // The assessment is trimmed before the check, so whitespace-only input counts as
                // empty. It is required only when a treatment will be added.
                CurrentAssessment = CommonHelper.ConvertToTrimString(CurrentAssessment);
                if (AddTreatmentSelected && string.IsNullOrEmpty(CurrentAssessment)) errMessage += "Current Assessment, ";

                if (!string.IsNullOrEmpty(errMessage))
                {
                    SimpleAlert($"{AppResources.TheFollowingFieldsAreRequired}{errMessage}");
                }
                else
                {
                    // This second pass reuses errMessage. It is empty here, because the else
                    // branch is only entered when it is.
                    if (IsConcussion)
                    {
                        errMessage = string.Empty;
                        if (ConcussionLocList.Where(x => x.IsSelected).Count() == 0) errMessage += $"{AppResources.ConcussionOccurredAt}, ";
                        // Reading the first selected item assumes one choice per radio list. The
                        // unconscious length is required only when that choice reads "Yes"
                        // (compared through AreStringsEqual).
                        if (LossOfConsciousnessList.Where(x => x.IsSelected).Count() == 0)
                            errMessage += $"{AppResources.LossOfConsciousness}, ";
                        else if (CommonHelper.AreStringsEqual(LossOfConsciousnessList.Where(x => x.IsSelected).First().PrimaryValue, "Yes") && SelectedUnconsciousLength == null)
                            errMessage += $"{AppResources.IfYesHowLongWasAthleteUnconsciousFor}, ";
                        if (HeadContactItemList.Where(x => x.IsSelected).Count() == 0) errMessage += $"{AppResources.WhatMadeContactWithAthleteHeadOrNeck}, ";
                        if (string.IsNullOrEmpty(YearsPlayingSport)) errMessage += $"{AppResources.YearsPlayingSport}, ";
                        if (SelectedTeamLevel == null) errMessage += $"{AppResources.TeamLevel}, ";
                        if (string.IsNullOrEmpty(Height)) errMessage += $"{AppResources.Height}, ";
                        if (string.IsNullOrEmpty(Weight)) errMessage += $"{AppResources.Weight}, ";
                        if (string.IsNullOrEmpty(NumberOfConcussions)) errMessage += $"{AppResources.PreviousNumberOfConcussions}, ";
                        if (MostRecentLossOfConsciousnessRadBtnList.Where(x => x.IsSelected).Count() == 0)
                            errMessage += $"{AppResources.LossOfConsciousnessInMostRecentPreviousConcussion}, ";
                        else if (CommonHelper.AreStringsEqual(MostRecentLossOfConsciousnessRadBtnList.Where(x => x.IsSelected).First().PrimaryValue, "Yes") && (SelectedMonthOfMostRecentConcussion == null || SelectedYearOfMostRecentConcussion == null))
                            errMessage += $"{AppResources.IfYesDateOfMostRecentPreviousConcussion}, ";

                        if (!string.IsNullOrEmpty(errMessage))
                        {
                            SimpleAlert($"{AppResources.TheFollowingFieldsAreRequiredToReportAConcussion}{errMessage}");
                            return;
                        }
                    }

                    // InjuryID 0 means a new injury. An existing injury keeps its ID and its
                    // Status; a new one starts as "Open".
                    var injInfo = new InjuryInfo
                    {
                        InjuryID = _existingInjury != null ? _existingInjury.InjuryID : 0,
                        AthleteID = _student.ID,
                        ModeType = CommonHelper.ConvertToInteger(App.CoachAppMode)
                    };

                    // There are four cases for the unknown flags. If only the date is unknown,
                    // today's date is combined with the entered time. If only the time is unknown,
                    // midnight (an empty TimeSpan) is used. If both are unknown, no date is sent.
                    // The flags are always sent explicitly, so the server can tell a placeholder
                    // value from a real one.
                    if (InjuryDateUnknown && !InjuryTimeUnknown)
                    {
                        injInfo.InjuryDateOffset = StaticHelpers.DateAndTimeCombine(DateTime.Now.Date, InjuryTime);
                        injInfo.InjuryDateUnknown = true;
                        injInfo.InjuryTimeUnknown = false;
                    }
                    else if (!InjuryDateUnknown && InjuryTimeUnknown)
                    {
                        injInfo.InjuryDateOffset = StaticHelpers.DateAndTimeCombine(InjuryDate, new TimeSpan());
                        injInfo.InjuryDateUnknown = false;
                        injInfo.InjuryTimeUnknown = true;
                    }
                    else if (InjuryDateUnknown && InjuryTimeUnknown)
                    {
                        injInfo.InjuryDateOffset = null;
                        injInfo.InjuryDateUnknown = true;
                        injInfo.InjuryTimeUnknown = true;
                    }
                    else
                    {
                        // When the date string carries "+05:00", the offset comes from the
                        // implicit DateTime to DateTimeOffset conversion, which uses the local
                        // offset for local or unspecified kinds. Any other string goes through the
                        // CST helper. Changing this branch changes the stored instant.
                        if (InjuryDateInString.Contains("+05:00"))
                        {
                            DateTimeOffset dt1 = InjuryDate + InjuryTime;
                            injInfo.InjuryDateOffset = dt1;
                        }
                        else
                        {
                            injInfo.InjuryDateOffset = Constants.GetDateTimeWithCSTOffSet(InjuryDate, InjuryTime);
                        }

                        injInfo.InjuryDateUnknown = false;
                        injInfo.InjuryTimeUnknown = false;
                    }
                    // These dereferences are reached only after validation has rejected null or -1
                    // selections.
                    injInfo.SportID = SelectedSport.ID;
                    injInfo.SurfaceTypeId = SelectedSurfaceType.InjuryRefDetailId;
                    injInfo.InjuryNatureId = SelectedInjuryNature.InjuryRefDetailId;
                    injInfo.InjuryOccurredId = SelectedWhereInjuryOccurred.InjuryRefDetailId;
                    injInfo.Mechanism = Mechanism;
                    injInfo.ModifiedBy = App.CurrentUser.UserId;
                    injInfo.Status = _existingInjury != null ? _existingInjury.Status : "Open";
                    var refs = new List<InjuryRefXref>();

                    // For each reference group, only the first selected item is marked
                    // PrimaryRecord. keyCount is reset to 0 before every group, so each header has
                    // its own primary.
                    var keyCount = 0;
                    keyCount = 0;
                    foreach (InjuryRefDetailSelected item in AnatomicalSites.Where(x => x.IsSelected))
                    {
                        // InjuryId 0 on each reference is a placeholder. The server links these
                        // rows once the injury has an ID.
                        refs.Add(new InjuryRefXref
                        {
                            InjuryId = 0,
                            InjuryRefDetailId = item.InjuryRefDetailId,
                            InjuryRefHeader = item.InjuryRefHeader,
                            PrimaryRecord = keyCount == 0,
                            CreatedBy = App.CurrentUser.UserId
                        });
                        keyCount++;
                    }

                    keyCount = 0;
                    foreach (InjuryRefDetailSelected item in InjuryTypes.Where(x => x.IsSelected))
                    {
                        refs.Add(new InjuryRefXref
                        {
                            InjuryId = 0,
                            InjuryRefDetailId = item.InjuryRefDetailId,
                            InjuryRefHeader = item.InjuryRefHeader,
                            PrimaryRecord = keyCount == 0,
                            CreatedBy = App.CurrentUser.UserId
                        });
                        keyCount++;
                    }

                    // Body sides, observations, palpations, initial treatments, special tests,
                    // referrals, surgery, participation, return date and follow-up are sent only
                    // when the optional section is selected. Otherwise they are left at their
                    // defaults.
                    if (OptionalInjuryFieldsSelected)
                    {
                        keyCount = 0;
                        foreach (InjuryRefDetailSelected item in BodySides.Where(x => x.IsSelected))
                        {
                            refs.Add(new InjuryRefXref
                            {
                                InjuryId = 0,
                                InjuryRefDetailId = item.InjuryRefDetailId,
                                InjuryRefHeader = item.InjuryRefHeader,
                                PrimaryRecord = keyCount == 0,
                                CreatedBy = App.CurrentUser.UserId
                            });
                            keyCount++;
                        }

                        keyCount = 0;
                        foreach (InjuryRefDetailSelected item in Observations.Where(x => x.IsSelected))
                        {
                            refs.Add(new InjuryRefXref
                            {
                                InjuryId = 0,
                                InjuryRefDetailId = item.InjuryRefDetailId,
                                InjuryRefHeader = item.InjuryRefHeader,
                                PrimaryRecord = keyCount == 0,
                                CreatedBy = App.CurrentUser.UserId
                            });
                            keyCount++;
                        }

                        keyCount = 0;
                        foreach (InjuryRefDetailSelected item in Palpations.Where(x => x.IsSelected))
                        {
                            refs.Add(new InjuryRefXref
                            {
                                InjuryId = 0,
                                InjuryRefDetailId = item.InjuryRefDetailId,
                                InjuryRefHeader = item.InjuryRefHeader,
                                PrimaryRecord = keyCount == 0,
                                CreatedBy = App.CurrentUser.UserId
                            });
                            keyCount++;
                        }

                        keyCount = 0;
                        foreach (InjuryRefDetailSelected item in InitialTreatments.Where(x => x.IsSelected))
                        {
                            refs.Add(new InjuryRefXref
                            {
                                InjuryId = 0,
                                InjuryRefDetailId = item.InjuryRefDetailId,
                                InjuryRefHeader = item.InjuryRefHeader,
                                PrimaryRecord = keyCount == 0,
                                CreatedBy = App.CurrentUser.UserId
                            });
                            keyCount++;
                        }

                        // SpecialTests is converted to InjuryRefXref by a JSON round trip, so only
                        // properties whose names match survive. Each copy then gets InjuryId 0,
                        // the current user and the SpecialTests header, whatever the source held.
                        // PrimaryRecord is not set here, unlike the other reference lists.
                        var _tmp_list = JsonConvert.DeserializeObject<List<InjuryRefXref>>(JsonConvert.SerializeObject(SpecialTests));
                        foreach (var item in _tmp_list)
                        {
                            item.InjuryId = 0;
                            item.CreatedBy = App.CurrentUser.UserId;
                            item.InjuryRefHeader = InjuryRefHeader.SpecialTests;
                        }
                        refs.AddRange(_tmp_list);

                        #region Physician Referrals

                        var obj_PhyRefList = new List<PhysicianReferral>();
                        foreach (IDValuePairForCB item in ReferredTo.Where(x => x.IsSelected))
                        {
                            obj_PhyRefList.Add(new PhysicianReferral()
                            {
                                PhysicianReferralId = item.ID,
                                InjuryId = 0,
                                CreatedBy = App.CurrentUser.UserId,
                                DoDelete = false
                            });
                        }
                        injInfo.PhysicianReferrals = obj_PhyRefList;
                        #endregion

                        #region Health Facility Referrals

                        var obj_HealthFac = new List<FacilityReferral>();
                        foreach (IDValuePairForCB item in ReferredLocation.Where(x => x.IsSelected))
                        {
                            obj_HealthFac.Add(new FacilityReferral()
                            {
                                FacilityReferralId = item.ID,
                                CreatedBy = App.CurrentUser.UserId
                            });
                        }
                        injInfo.FacilityReferrals = obj_HealthFac;
                        #endregion
                        injInfo.RequiredSurgery = RequireSurgery;
                        injInfo.EligibleToParticipate = PlayerAbleToParticipate;
                        // An unknown return date is sent as null rather than the picker's value.
                        if (EstimatedReturnUnknown)
                            injInfo.EstimatedReturnDate = null;
                        else
                            injInfo.EstimatedReturnDate = EstimatedReturnToPlayDate;
                        // With no follow-up plan selected, FollowUpPlanID and FollowUpPlan keep
                        // their defaults.
                        if (SelectedFollowUpPlan != null)
                        {
                            injInfo.FollowUpPlanID = SelectedFollowUpPlan.InjuryRefDetailId;
                            injInfo.FollowUpPlan = SelectedFollowUpPlan.PrimaryValue;
                        }
                    }

                    injInfo.IsConcussion = IsConcussion;

                    if (IsConcussion)
                    {
                        injInfo.ATCEvaldate = FirstEvaluatedDateByAT;
                        // The physician evaluation date is nulled when marked unknown. The AT
                        // evaluation date is always sent.
                        if (FirstEvaluatedDateByPhysUnknown)
                            injInfo.PhysicianEvalDate = null;
                        else
                            injInfo.PhysicianEvalDate = FirstEvaluatedDateByPhys;
                        // First() is only reached after the concussion validation above. That
                        // validation guarantees at least one selection in each of these lists.
                        // Skipping it would make First() throw.
                        injInfo.ConcussionLocation = ConcussionLocList.Where(x => x.IsSelected).First().InjuryRefDetailId;
                        var _lossOfCon = LossOfConsciousnessList.Where(x => x.IsSelected).First();
                        injInfo.LossOfConsciousness = _lossOfCon.InjuryRefDetailId;
                        // SelectedUnconsciousLength is dereferenced only on "Yes". Validation has
                        // already rejected a null length in that case.
                        if (CommonHelper.AreStringsEqual(_lossOfCon.PrimaryValue, "Yes"))
                            injInfo.UnconsciousLength = SelectedUnconsciousLength.InjuryRefDetailId;

                        // Head-contact references are appended after the optional groups. They
                        // carry their own PrimaryRecord marking.
                        keyCount = 0;
                        foreach (InjuryRefDetailSelected item in HeadContactItemList.Where(x => x.IsSelected))
                        {
                            refs.Add(new InjuryRefXref
                            {
                                InjuryId = 0,
                                InjuryRefDetailId = item.InjuryRefDetailId,
                                InjuryRefHeader = item.InjuryRefHeader,
                                PrimaryRecord = keyCount == 0,
                                CreatedBy = App.CurrentUser.UserId
                            });
                            keyCount++;
                        }
                        injInfo.WearingHelmet = Helmet;
                        injInfo.YearsPlayingSport = CommonHelper.ConvertToInteger(Math.Round(Convert.ToDouble(YearsPlayingSport)));
                        injInfo.TeamLevel = SelectedTeamLevel.InjuryRefDetailId;
                        injInfo.Height = CommonHelper.ConvertToInteger(Math.Round(Convert.ToDouble(Height)));
                        injInfo.Weight = CommonHelper.ConvertToInteger(Math.Round(Convert.ToDouble(Weight)));
                        injInfo.NumberOfConcussions = CommonHelper.ConvertToInteger(Math.Round(Convert.ToDouble(NumberOfConcussions)));
                        var _mrctLOC = MostRecentLossOfConsciousnessRadBtnList.Where(x => x.IsSelected).First();
                        injInfo.LossOfConInLastConcussion = _mrctLOC.InjuryRefDetailId;

                        // The month and year of the most recent concussion are sent only for a
                        // "Yes" answer. Validation has ensured both are chosen.
                        if (CommonHelper.AreStringsEqual(_mrctLOC.PrimaryValue, "Yes"))
                        {
                            injInfo.MostRecentConcussionMonth = SelectedMonthOfMostRecentConcussion.ID;
                            injInfo.MostRecentConcussionYear = SelectedYearOfMostRecentConcussion.ID;
                        }
                    }

                    if (NotifyToGuardian)
                    {
                        // A closed thread or injury forces two-way communication off, whatever the
                        // toggle says. The closed flag is sent in both branches, so turning off
                        // guardian notification never reopens the thread.
                        injInfo.twoWayMessengerXref = new TwoWayMessengerXref
                        {
                            NoteToGuardiansMessage = NoteToGuardianDesc,
                            EnableTwoWayCommunication = IsMessageThreadOrInjuryClosed ? false : EnableTwoWayCommunication,
                            IsMessageThreadClosed = IsMessageThreadOrInjuryClosed
                        };
                    }
                    else
                    {
                        injInfo.twoWayMessengerXref = new TwoWayMessengerXref
                        {
                            NoteToGuardiansMessage = "",
                            EnableTwoWayCommunication = false,
                            IsMessageThreadClosed = IsMessageThreadOrInjuryClosed
                        };
                    }

                    // This guardian check runs after injInfo is built but before anything is sent.
                    // It returns without saving. A closed thread or injury, or a hidden guardian
                    // section, skips the check.
                    if (!IsMessageThreadOrInjuryClosed && ShowGuardianSection && NotifyToGuardian && string.IsNullOrEmpty(NoteToGuardianDesc))
                    {
                        await SimpleAlert("Guardian note field is required.");
                        // HideLoading is called here even though ShowLoading has not run yet on
                        // this path.
                        HideLoading();
                        return;
                    }

                    injInfo.InjuryReferences = refs;
                    injInfo.CreatedBy = App.CurrentUser.UserId;
                    // A null or empty coach note is sent as an empty string; otherwise it is
                    // trimmed.
                    injInfo.NoteToCoach = (string.IsNullOrEmpty(NoteToCochEntry)) ? string.Empty : CommonHelper.ConvertToTrimString(NoteToCochEntry);

                    ShowLoading();
                    var data = JsonConvert.SerializeObject(injInfo);
                    dynamic result = await AthleteApiCallCoach.Get().SaveInjuryInformation(data);
                    HideLoading();
                    // A null result ends the method silently, with no alert.
                    if (result != null)
                    {
                        var obj = (JsonConvert.DeserializeObject<InjuryInfoModel>(CommonHelper.ConvertToString(result)));
                        // The update event is sent before InjuryID is checked, so listeners are
                        // notified even when the save reports no ID.
                        Microsoft.Maui.Controls.MessagingCenter.Instance.Send<object>(this, "EVENT_ON_INJURY_UPDATE");
                        // The medical note and treatment need the server-assigned InjuryID, so
                        // they run only after the save returns a positive ID.
                        if (obj.InjuryID > 0)
                        {
                            #region Save Medical Note
                            MedicalNoteEntry = CommonHelper.ConvertToTrimString(MedicalNoteEntry);
                            if (!string.IsNullOrEmpty(MedicalNoteEntry))
                            {
                                ShowLoading();
                                bool noteSaved = await CreateMedicalNoteAsync(obj.InjuryID, obj.ChatId, obj.districtId);
                                HideLoading();
                                // A failed medical note only alerts the coach. Treatment saving
                                // and navigation still go ahead.
                                if (!noteSaved)
                                    SimpleAlert(AppResources.ErrorWhileSavingMedicalNote);
                            }
                            #endregion

                            #region Save Treatment
                            if (AddTreatmentSelected)
                            {
                                ShowLoading();
                                var treatment = await SaveTreatment(obj.InjuryID);
                                HideLoading();
                                // A treatment ID of 0 is treated as failure. It returns before
                                // navigation, so the coach stays on this page even though the
                                // injury is already saved.
                                if (treatment.InjuryTreatmentId == 0)
                                {
                                    SimpleAlert(AppResources.ErrorWhileAddingNewTreatment);
                                    return;
                                }
                            }
                            #endregion

                            // The page to return to depends on where the flow started. Any
                            // unlisted flow stays on this page.
                            switch (_currentFlow)
                            {
                                case NewInjuryViewModelFlow.FromChatScreen:
                                    await AttachInjuryToChatAndNavigateBackToChatScreen(obj.InjuryGuid);
                                    break;
                                case NewInjuryViewModelFlow.FromNewMessage:
                                    var providers = await GetApprovedProvidersBySchoolId();
                                    await App.PushPage(App.ViewFactory.CreatePageWithGrid(AppMode.Coach,
                                                                    ".Coach.SelectProvidersPageModel",
                                                                    ".Coach.SelectProvidersPage",
                                                                    true,
                                                                    new object[] { _student, _currentFlow, HaveParentalConsent, providers, obj }));
                                    break;
                                case NewInjuryViewModelFlow.FromStudentProfile_New:
                                case NewInjuryViewModelFlow.FromStudentProfile_Existing:
                                    // The open student overview page, if there is one, is
                                    // refreshed before popping. This makes the health tab and any
                                    // shown injury overview reflect the saved data.
                                    var newStuOverVw = Navigation.NavigationStack.Where(x => CommonHelper.AreStringsEqual(x.GetType().Name, "NewStudentOverviewPage")).FirstOrDefault();
                                    if (newStuOverVw != null)
                                    {
                                        var pgMdl = newStuOverVw.BindingContext as NewStudentOverviewPageModel;
                                        // This assumes _viewList has a "Health" entry whose view
                                        // is bound to StudentInjuriesTabPageModel.
                                        if (pgMdl._viewList.Count > 0)
                                            (pgMdl._viewList.Where(x => CommonHelper.AreStringsEqual(x.Key, "Health")).FirstOrDefault().Value.BindingContext as StudentInjuriesTabPageModel).GetInjuriesTask();

                                        if (CommonHelper.AreStringsEqual(pgMdl.SelectedView.GetType().Name, "NewInjuryOverviewPage"))
                                            (pgMdl.SelectedView.BindingContext as NewInjuryOverviewPageModel).GetInjuryInfo();
                                    }
                                    await Pop();
                                    break;
                                default:
                                    break;
                            }
                        }
                        else
                            SimpleAlert(AppResources.ErrorWhileSavingInjury);
                    }
                }
            }
        }
        catch (Exception ex)
        {
            // Any exception clears the loading indicator and is logged. No alert is shown to the
            // coach.
            HideLoading();
            App.GlobalLog(ex, NewRelicConstant.NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.SAVE_INJURY);
        }
    }
}
