using Microsoft.AppCenter.Crashes;
using Microsoft.Maui.ApplicationModel.Communication;
using Newtonsoft.Json;
using LorvaRel.Objects;
using LorvaRel.Objects.Enums;
using RalriVio.CoachApiCall;
using RalriVio.Enums;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using RalriVio.Models;
using RalriVio.Models.APIModel;
using RalriVio.PageModels.Coach;
using RalriVio.PageModels.Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using static RalriVio.Helpers.StaticHelpers;

namespace RalriVio.PageModels.Emr.Injury
{
    public partial class EMRNewInjuryPageModel : BasePageModel
    {

        #region Private Methods
        /// <summary>
        /// Validates the form, builds an InjuryInfoPro and posts it, then saves the optional
        /// medical note and treatment and routes by _currentFlow. It is async void, so callers
        /// cannot await it; every exception ends in the catch below and is only logged.
        /// </summary>
        private async void SaveInjury()
        {
            try
            {
                // When there is no connection nothing happens here and no alert is shown from this
                // method.
                if (await IsInternetAvailableAsync())
                {
                    // Names of missing fields are appended with a trailing ", ", so the alert text
                    // ends in a comma, e.g. "Sport, Injury Type, ".
                    string Message = string.Empty;
                    // An ID of -1 is treated like no selection, so a placeholder entry in a picker
                    // still counts as missing.
                    if (SelectedSport == null || SelectedSport.ID == -1)
                        Message += "Sport, ";

                    if (SelectedSurfaceType == null || SelectedSurfaceType.InjuryRefDetailId == -1)
                        Message += "Type of Surface, ";

                    if (SelectedInjuryNature == null || SelectedInjuryNature.InjuryRefDetailId == -1)
                        Message += "Injury Nature, ";

                    if (SelectedWhereInjuryOccurred == null || SelectedWhereInjuryOccurred.InjuryRefDetailId == -1)
                        Message += "Where Injury Occured, ";

                    if (string.IsNullOrEmpty(Mechanism))
                        Message += "Injury Mechanism, ";

                    if (AnatomicalSites.Where(x => x.IsSelected).Count() == 0)
                        Message += "Anatomical Site, ";

                    if (InjuryTypes.Where(x => x.IsSelected).Count() == 0)
                        Message += "Injury Type, ";

                    // Trimmed before the check so an assessment of only spaces counts as empty
                    // when a treatment is being added.
                    CurrentAssessment = CommonHelper.ConvertToTrimString(CurrentAssessment);

                    if (AddTreatmentSelected)
                    {
                        if (string.IsNullOrEmpty(CurrentAssessment))
                            Message += "Current Assessment, ";
                    }

                    // General fields are reported first; concussion fields are checked only after
                    // these all pass, so the user may see two alerts in a row.
                    if (!string.IsNullOrEmpty(Message))
                    {
                        SimpleAlert(AppResources.TheFollowingFieldsAreRequired + Message);
                        return;
                    }

                    if (IsConcussion)
                    {
                        // Message is reset so the concussion alert lists only concussion fields.
                        Message = string.Empty;

                        if (ConcussionLocList.Where(x => x.IsSelected).Count() == 0)
                            Message += AppResources.ConcussionOccurredAt + ", ";

                        // The "how long unconscious" answer is required only when the selected
                        // option's PrimaryValue equals "Yes"; the later build step reads
                        // SelectedUnconsciousLength under the same condition, so both checks must
                        // stay in step.
                        if (LossOfConsciousnessList.Where(x => x.IsSelected).Count() == 0)
                            Message += AppResources.LossOfConsciousness + ", ";
                        else if (CommonHelper.AreStringsEqual(LossOfConsciousnessList.Where(x => x.IsSelected).First().PrimaryValue, "Yes") && SelectedUnconsciousLength == null)
                            Message += AppResources.IfYesHowLongWasAthleteUnconsciousFor + ", ";

                        if (HeadContactItemList.Where(x => x.IsSelected).Count() == 0)
                            Message += AppResources.WhatMadeContactWithAthleteHeadOrNeck + ", ";

                        if (string.IsNullOrEmpty(YearsPlayingSport))
                            Message += AppResources.YearsPlayingSport + ", ";

                        if (SelectedTeamLevel == null)
                            Message += AppResources.TeamLevel + ", ";

                        if (string.IsNullOrEmpty(Height))
                            Message += AppResources.Health + ", ";

                        if (string.IsNullOrEmpty(Weight))
                            Message += AppResources.Weight + ", ";

                        if (string.IsNullOrEmpty(NumberOfConcussions))
                            Message += AppResources.PreviousNumberOfConcussions + ", ";

                        // Month and year of the last concussion are required only for a "Yes"
                        // here, matching the assignment further down that dereferences both
                        // selections.
                        if (MostRecentLossOfConsciousnessRadBtnList.Where(x => x.IsSelected).Count() == 0)
                            Message += AppResources.LossOfConsciousnessInMostRecentPreviousConcussion + ", ";
                        else if (CommonHelper.AreStringsEqual(MostRecentLossOfConsciousnessRadBtnList.Where(x => x.IsSelected).First().PrimaryValue, "Yes"))
                        {
                            if (SelectedMonthOfMostRecentConcussion == null || SelectedYearOfMostRecentConcussion == null)
                                Message += AppResources.IfYesDateOfMostRecentPreviousConcussion + ", ";
                        }

                        if (!string.IsNullOrEmpty(Message))
                        {
                            SimpleAlert(AppResources.TheFollowingFieldsAreRequiredToReportAConcussion + Message);
                            return;
                        }
                    }

                    // InjuryID 0 with no existing injury; otherwise the existing ID is sent so the
                    // same call updates that record.
                    var injury = new InjuryInfoPro
                    {
                        InjuryID = _existingInjury != null ? _existingInjury.InjuryID : 0,
                        AthleteID = _student.ID,
                        ModeType = CommonHelper.ConvertToInteger(App.CoachAppMode),
                        EMR = 3,
                    };

                    // Four cases of unknown date and time. With an unknown date but a known time,
                    // today's date is combined with the entered time; with a known date but an
                    // unknown time, midnight is used; with both unknown, no date is sent.
                    if (InjuryDateUnknown && !InjuryTimeUnknown)
                    {
                        injury.InjuryDateOffset = StaticHelpers.DateAndTimeCombine(DateTime.Now.Date, InjuryTime);
                        injury.InjuryDateUnknown = true;
                        injury.InjuryTimeUnknown = false;
                    }
                    else if (!InjuryDateUnknown && InjuryTimeUnknown)
                    {
                        injury.InjuryDateOffset = StaticHelpers.DateAndTimeCombine(InjuryDate, new TimeSpan());
                        injury.InjuryDateUnknown = false;
                        injury.InjuryTimeUnknown = true;
                    }
                    else if (InjuryDateUnknown && InjuryTimeUnknown)
                    {
                        injury.InjuryDateOffset = null;
                        injury.InjuryDateUnknown = true;
                        injury.InjuryTimeUnknown = true;
                    }
                    else
                    {
                        // The offset is chosen by a text match on InjuryDateInString: when it
                        // contains "+05:00" the date and time are added as they stand, otherwise a
                        // CST offset is applied through the helper.
                        if (InjuryDateInString.Contains("+05:00"))
                        {
                            var dtOffset = InjuryDate + InjuryTime;
                            injury.InjuryDateOffset = dtOffset;
                        }
                        else
                        {
                            injury.InjuryDateOffset = Helpers.Constants.GetDateTimeWithCSTOffSet(InjuryDate, InjuryTime);
                        }
                        injury.InjuryDateUnknown = false;
                        injury.InjuryTimeUnknown = false;
                    }

                    // These dereferences rely on the checks above having already rejected null
                    // selections.
                    injury.SportID = SelectedSport.ID;
                    injury.SurfaceTypeId = SelectedSurfaceType.InjuryRefDetailId;
                    injury.InjuryNatureId = SelectedInjuryNature.InjuryRefDetailId;
                    injury.InjuryOccurredId = SelectedWhereInjuryOccurred.InjuryRefDetailId;
                    injury.Mechanism = Mechanism;
                    injury.ModifiedBy = App.CurrentUser.UserId;
                    injury.Status = _existingInjury != null ? _existingInjury.Status : "Open";

                    // Every multi-select list is flattened into one list of references. In each
                    // group the first selected item gets PrimaryRecord true, and primaryCount is
                    // reset before each group so each group has exactly one primary when anything
                    // is selected.
                    var listOfRef = new List<InjuryRefXref>();


                    int primaryCount = 0;
                    foreach (var item in AnatomicalSubSites.Where(x => x.IsSelected))
                    {
                        // InjuryId 0 here; the server is left to link these references to the
                        // saved injury.
                        listOfRef.Add(new InjuryRefXref
                        {
                            InjuryId = 0,
                            InjuryRefDetailId = item.InjuryRefDetailId,
                            InjuryRefHeader = item.InjuryRefHeader,
                            PrimaryRecord = primaryCount == 0,
                            CreatedBy = App.CurrentUser.UserId,
                        });
                        primaryCount = primaryCount + 1;
                    }


                    primaryCount = 0;
                    foreach (var item in AnatomicalSites.Where(x => x.IsSelected))
                    {
                        listOfRef.Add(new InjuryRefXref
                        {
                            InjuryId = 0,
                            InjuryRefDetailId = item.InjuryRefDetailId,
                            InjuryRefHeader = item.InjuryRefHeader,
                            PrimaryRecord = primaryCount == 0,
                            CreatedBy = App.CurrentUser.UserId,
                        });
                        primaryCount = primaryCount + 1;
                    }


                    primaryCount = 0;
                    foreach (var item in InjuryTypes.Where(x => x.IsSelected))
                    {
                        listOfRef.Add(new InjuryRefXref
                        {
                            InjuryId = 0,
                            InjuryRefDetailId = item.InjuryRefDetailId,
                            InjuryRefHeader = item.InjuryRefHeader,
                            PrimaryRecord = primaryCount == 0,
                            CreatedBy = App.CurrentUser.UserId,
                        });
                        primaryCount = primaryCount + 1;
                    }

                    // Side, observations, palpations, treatments, special tests, referrals,
                    // surgery, eligibility, return date and follow-up are sent only when the
                    // optional section is selected; otherwise those properties keep their
                    // defaults.
                    if (OptionalInjuryFieldsSelected)
                    {
                        primaryCount = 0;
                        foreach (var item in BodySides.Where(x => x.IsSelected))
                        {
                            listOfRef.Add(new InjuryRefXref
                            {
                                InjuryId = 0,
                                InjuryRefDetailId = item.InjuryRefDetailId,
                                InjuryRefHeader = item.InjuryRefHeader,
                                PrimaryRecord = primaryCount == 0,
                                CreatedBy = App.CurrentUser.UserId,
                            });
                            primaryCount = primaryCount + 1;
                        }

                        primaryCount = 0;
                        foreach (var item in Observations.Where(x => x.IsSelected))
                        {
                            listOfRef.Add(new InjuryRefXref
                            {
                                InjuryId = 0,
                                InjuryRefDetailId = item.InjuryRefDetailId,
                                InjuryRefHeader = item.InjuryRefHeader,
                                PrimaryRecord = primaryCount == 0,
                                CreatedBy = App.CurrentUser.UserId,
                            });
                            primaryCount = primaryCount + 1;
                        }


                        primaryCount = 0;
                        foreach (var item in Palpations.Where(x => x.IsSelected))
                        {
                            listOfRef.Add(new InjuryRefXref
                            {
                                InjuryId = 0,
                                InjuryRefDetailId = item.InjuryRefDetailId,
                                InjuryRefHeader = item.InjuryRefHeader,
                                PrimaryRecord = primaryCount == 0,
                                CreatedBy = App.CurrentUser.UserId,
                            });
                            primaryCount = primaryCount + 1;
                        }


                        primaryCount = 0;
                        // Initial treatments also carry IntValue, which no other group copies.
                        foreach (var item in InitialTreatments.Where(x => x.IsSelected))
                        {
                            listOfRef.Add(new InjuryRefXref
                            {
                                InjuryId = 0,
                                InjuryRefDetailId = item.InjuryRefDetailId,
                                InjuryRefHeader = item.InjuryRefHeader,
                                PrimaryRecord = primaryCount == 0,
                                CreatedBy = App.CurrentUser.UserId,
                                IntValue = item.IntValue
                            });
                            primaryCount = primaryCount + 1;
                        }

                        // Round-tripping through JSON makes separate copies, so setting InjuryId,
                        // CreatedBy and the header below does not change the SpecialTests bound to
                        // the page.
                        var copySpecialTests = JsonConvert.DeserializeObject<List<InjuryRefXref>>(JsonConvert.SerializeObject(SpecialTests));

                        foreach (var item in copySpecialTests)
                        {
                            item.InjuryId = 0;
                            item.CreatedBy = App.CurrentUser.UserId;
                            item.InjuryRefHeader = InjuryRefHeader.Special_Tests;
                        }

                        listOfRef.AddRange(copySpecialTests);


                        List<PhysicianReferral> lstRef = new List<PhysicianReferral>();
                        foreach (var item in ReferredTo.Where(x => x.IsSelected))
                        {
                            lstRef.Add(new PhysicianReferral
                            {
                                PhysicianReferralId = item.ID,
                                InjuryId = 0,
                                CreatedBy = App.CurrentUser.UserId,
                                DoDelete = false
                            });
                        }

                        injury.PhysicianReferrals = lstRef;

                        List<FacilityReferral> lstFac = new List<FacilityReferral>();
                        // Facility referrals set only the ID and creator, unlike physician
                        // referrals, which also send InjuryId and DoDelete.
                        foreach (var item in ReferredLocation.Where(x => x.IsSelected))
                        {
                            lstFac.Add(new FacilityReferral
                            {
                                FacilityReferralId = item.ID,
                                CreatedBy = App.CurrentUser.UserId,
                            });
                        }

                        injury.FacilityReferrals = lstFac;
                        injury.RequiredSurgery = RequireSurgery;
                        injury.EligibleToParticipate = PlayerAbleToParticipate;

                        // An unknown return date is sent as null rather than the picker value.
                        if (EstimatedReturnUnknown)
                            injury.EstimatedReturnDate = null;
                        else
                            injury.EstimatedReturnDate = EstimatedReturnToPlayDate;

                        if (SelectedFollowUpPlan != null)
                        {
                            injury.FollowUpPlanID = SelectedFollowUpPlan.InjuryRefDetailId;
                            injury.FollowUpPlan = SelectedFollowUpPlan.PrimaryValue;
                        }
                    }

                    injury.IsConcussion = IsConcussion;

                    if (IsConcussion)
                    {
                        injury.ATCEvaldate = FirstEvaluatedDateByAT;
                        if (FirstEvaluatedDateByPhysUnknown)
                            injury.PhysicianEvalDate = null;
                        else
                            injury.PhysicianEvalDate = FirstEvaluatedDateByPhys;

                        // First() is safe here only because validation rejected an empty selection
                        // in these lists when IsConcussion is true.
                        injury.ConcussionLocation = ConcussionLocList.Where(x => x.IsSelected).First().InjuryRefDetailId;
                        var currentLossOfCon = LossOfConsciousnessList.Where(x => x.IsSelected).First();
                        injury.LossOfConsciousness = currentLossOfCon.InjuryRefDetailId;
                        if (CommonHelper.AreStringsEqual(currentLossOfCon.PrimaryValue, "Yes"))
                        {
                            injury.UnconsciousLength = SelectedUnconsciousLength.InjuryRefDetailId;
                        }

                        primaryCount = 0;
                        foreach (var injurySt in HeadContactItemList.Where(x => x.IsSelected))
                        {
                            listOfRef.Add(new InjuryRefXref
                            {
                                InjuryId = 0,
                                InjuryRefDetailId = injurySt.InjuryRefDetailId,
                                InjuryRefHeader = injurySt.InjuryRefHeader,
                                PrimaryRecord = primaryCount == 0,
                                CreatedBy = App.CurrentUser.UserId,
                            });
                            primaryCount = primaryCount + 1;
                        }

                        injury.WearingHelmet = Helmet;
                        injury.YearsPlayingSport = CommonHelper.ConvertToInteger(Math.Round(Convert.ToDouble(YearsPlayingSport)));
                        injury.TeamLevel = SelectedTeamLevel.InjuryRefDetailId;
                        injury.Height = CommonHelper.ConvertToInteger(Math.Round(Convert.ToDouble(Height)));
                        injury.Weight = CommonHelper.ConvertToInteger(Math.Round(Convert.ToDouble(Weight)));
                        injury.NumberOfConcussions = CommonHelper.ConvertToInteger(Math.Round(Convert.ToDouble(NumberOfConcussions)));

                        var currLossOfConInLastConcussion = MostRecentLossOfConsciousnessRadBtnList.Where(x => x.IsSelected).First();
                        injury.LossOfConInLastConcussion = currLossOfConInLastConcussion.InjuryRefDetailId;

                        if (CommonHelper.AreStringsEqual(currLossOfConInLastConcussion.PrimaryValue, "Yes"))
                        {
                            injury.MostRecentConcussionMonth = SelectedMonthOfMostRecentConcussion.ID;
                            injury.MostRecentConcussionYear = SelectedYearOfMostRecentConcussion.ID;
                        }
                    }

                    // Even when the guardian is not notified, an empty messenger record is still
                    // sent so the thread-closed state is kept.
                    if (NotifyToGuardian)
                        injury.twoWayMessengerXref = new TwoWayMessengerXref() { NoteToGuardiansMessage = NoteToGuardianDesc, EnableTwoWayCommunication = !IsMessageThreadOrInjuryClosed && EnableTwoWayCommunication, IsMessageThreadClosed = IsMessageThreadOrInjuryClosed };
                    else
                        injury.twoWayMessengerXref = new TwoWayMessengerXref { NoteToGuardiansMessage = string.Empty, EnableTwoWayCommunication = false, IsMessageThreadClosed = IsMessageThreadOrInjuryClosed };




                    // This check runs after the whole payload is built but before anything is
                    // sent, so a missing guardian note stops the save with no server call.
                    if (!IsMessageThreadOrInjuryClosed && ShowGuardianSection && NotifyToGuardian)
                    {
                        if (string.IsNullOrEmpty(NoteToGuardianDesc))
                        {
                            await SimpleAlert(AppResources.GuardianNoteFieldIsRequired);
                            HideLoading();
                            return;
                        }
                    }

                    injury.InjuryReferences = listOfRef;
                    injury.CreatedBy = App.CurrentUser.UserId;

                    // A null or empty coach note is sent as an empty string, never null.
                    injury.NoteToCoach = string.IsNullOrEmpty(NoteToCochEntry) ? string.Empty : CommonHelper.ConvertToTrimString(NoteToCochEntry);

                    ShowLoading();
                    var saveInjuryString = JsonConvert.SerializeObject(injury);
                    dynamic result = await AthleteApiCallCoach.Get().SaveInjuryInformation(saveInjuryString);
                    HideLoading();
                    // A null result ends the method silently, with no alert.
                    if (result != null)
                    {
                        var injuryResult = JsonConvert.DeserializeObject<InjuryInfoModel>(CommonHelper.ConvertToString(result));
                        // The update event is sent whenever a result comes back, before InjuryID
                        // is checked, so listeners refresh even when the save reports failure.
                        MessagingCenter.Instance.Send<object>(this, "EVENT_ON_INJURY_UPDATE");
                        if (injuryResult.InjuryID > 0)
                        {
                            // The medical note is saved separately against the returned chat and
                            // district; if it fails, the flow still continues.
                            MedicalNoteEntry = CommonHelper.ConvertToTrimString(MedicalNoteEntry);
                            if (!string.IsNullOrEmpty(MedicalNoteEntry))
                            {
                                ShowLoading();
                                bool chatResult = await CreateMedicalNoteAsync(injuryResult.ChatId, injuryResult.districtId);
                                HideLoading();
                                if (!chatResult)
                                    SimpleAlert(AppResources.ErrorWhileSavingMedicalNote);
                            }

                            // A failed treatment save stops the flow before navigation, but the
                            // injury itself is already saved.
                            if (AddTreatmentSelected)
                            {
                                ShowLoading();
                                var response = await SaveTreatment(injuryResult.InjuryID);
                                HideLoading();
                                if (response.InjuryTreatmentId == 0)
                                {
                                    SimpleAlert(AppResources.ErrorWhileAddingNewTreatment);
                                    return;
                                }
                            }

                            // Navigation depends on where the screen was opened from; flows not
                            // listed stay on this page.
                            switch (_currentFlow)
                            {
                                case NewInjuryViewModelFlow.FromChatScreen:
                                    await AttachInjuryToChatAndNavigateBackToChatScreen(injuryResult.InjuryGuid);
                                    break;
                                case NewInjuryViewModelFlow.FromNewMessage:
                                    var approvedProviders = await GetApprovedProvidersBySchoolId();
                                    App.Settings.SetAppRatePopupShow(true);
                                    await App.PushPage(App.ViewFactory.CreatePageWithGrid(AppMode.Coach, ".Coach.SelectProvidersPageModel", ".Coach.SelectProvidersPage", true, new object[] { _student, _currentFlow, HaveParentalConsent, approvedProviders, injuryResult }));
                                    break;
                                case NewInjuryViewModelFlow.FromStudentProfile_New:
                                case NewInjuryViewModelFlow.FromStudentProfile_Existing:
                                    // The overview page is found by type name on the navigation
                                    // stack; if it is absent the refresh is skipped, but the page
                                    // is still popped.
                                    var page = Navigation.NavigationStack.Where(x => CommonHelper.AreStringsEqual(x.GetType().Name, "NewStudentOverviewPage")).FirstOrDefault();
                                    if (page != null)
                                    {
                                        var vm = page.BindingContext as NewStudentOverviewPageModel;

                                        // This assumes a "Health" entry exists whenever the list
                                        // is non-empty; if it is missing, FirstOrDefault gives a
                                        // null value and the call throws into the catch before Pop
                                        // runs.
                                        if (vm._viewList.Count > 0)
                                            ((vm._viewList.Where(x => CommonHelper.AreStringsEqual(x.Key, "Health")).FirstOrDefault().Value).BindingContext as StudentInjuriesTabPageModel).GetInjuriesTask();

                                        // Only one of the two overview page models is refreshed,
                                        // chosen by the type name of the selected view.
                                        if (CommonHelper.AreStringsEqual(vm.SelectedView.GetType().Name, "NewInjuryOverviewPage"))
                                        {
                                            var bindingContext = vm.SelectedView.BindingContext as NewInjuryOverviewPageModel;
                                            await bindingContext.GetInjuryInfo();
                                            await bindingContext.GetMedicalNotes();
                                            await bindingContext.GetCoachNotes();
                                        }

                                        if (CommonHelper.AreStringsEqual(vm.SelectedView.GetType().Name, "EMRNewInjuryOverviewPage"))
                                        {
                                            var bindingContext = vm.SelectedView.BindingContext as EMRNewInjuryOverviewPageModel;
                                            await bindingContext.GetInjuryInfo();
                                            await bindingContext.GetMedicalNotes();
                                            await bindingContext.GetCoachNotes();
                                        }
                                    }
                                    App.Settings.SetAppRatePopupShow(true);
                                    await Pop();
                                    break;
                                default:
                                    break;
                            }
                        }
                        else
                        {
                            SimpleAlert(AppResources.ErrorWhileSavingInjury);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Hides any loading indicator that was left showing when a step threw.
                HideLoading();
                App.GlobalLog(ex, NewRelicConstant.EMR_NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.SAVE_INJURY);
            }
        }
        #endregion
    }
}
