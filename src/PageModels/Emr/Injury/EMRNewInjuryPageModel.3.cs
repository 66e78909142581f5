using System;
using System.Collections.Generic;
using System.Linq;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui;
using RalriVio.Enums;
using RalriVio.Helpers;
using RalriVio.Models;
using RalriVio.PageModels.Shared;
using RalriVio.Pages.Emr.Injury;
using LorvaRel.Objects;
using LorvaRel.Objects.Enums;

namespace RalriVio.PageModels.Emr.Injury
{
    public partial class EMRNewInjuryPageModel : BasePageModel
    {
        /// <summary>
        /// Fills the entry form from _existingInjury. Each section sets its selection flags first
        /// and then rebuilds its summary text, so that order must stay. Any exception is logged and
        /// swallowed: fields already set keep their values, and the remaining sections are left as
        /// they were.
        /// </summary>
        private void FillOutExistingInjuryInfo()
        {
            // Any throw inside this block stops the fill at that point. Possible throws include a
            // duplicate key in ToDictionary or a First with no match.
            try
            {
                //Date of Injury
                DateTimeOffset? dateTimeOffset = _existingInjury.InjuryDateOffset;

                //Unknowns
                InjuryDateUnknown = _existingInjury.InjuryDateUnknown;
                InjuryTimeUnknown = _existingInjury.InjuryTimeUnknown;

                //Note to Coach
                NoteToCochEntry = _existingInjury.NoteToCoach;

                //Concussion Section
                IsConcussion = _existingInjury.IsConcussion;

                // With no stored date, InjuryDate and InjuryTime keep whatever values they already
                // had.
                if (dateTimeOffset.HasValue)
                {
                    // The display string is built from the offset value itself, before any local
                    // conversion.
                    InjuryDateInString = CommonHelper.ConvertToString(dateTimeOffset.Value);
                    // LocalDateTime converts the stored instant to the device's time zone, so this
                    // local value, not UTC, feeds both pickers.
                    DateTime utc = dateTimeOffset.Value.LocalDateTime;
                    InjuryDate = utc;
                    InjuryTime = utc.TimeOfDay;
                }

                //Surface type Section
                Dictionary<int, InjuryRefDetail> surfaceTypeDictionary = SurfaceTypeList.ToDictionary(x => x.InjuryRefDetailId, x => x);
                //Nature of Injury Section
                Dictionary<int, InjuryRefDetail> injuryNatureDictionary = InjuryNatureList.ToDictionary(x => x.InjuryRefDetailId, x => x);
                //Where Injury Occurred Section
                Dictionary<int, InjuryRefDetail> injuryOccurredDictionary = WhereInjuryOccurredList.ToDictionary(x => x.InjuryRefDetailId, x => x);

                // An id of zero or less is treated as not set. An id missing from the list leaves
                // the current selection unchanged.
                if (_existingInjury.SurfaceTypeId > 0 && surfaceTypeDictionary.TryGetValue(_existingInjury.SurfaceTypeId, out InjuryRefDetail surfaceType))
                {
                    SelectedSurfaceType = surfaceType;
                }

                if (_existingInjury.InjuryNatureId > 0 && injuryNatureDictionary.TryGetValue(_existingInjury.InjuryNatureId, out InjuryRefDetail injuryNature))
                {
                    SelectedInjuryNature = injuryNature;
                }

                if (_existingInjury.InjuryOccurredId > 0 && injuryOccurredDictionary.TryGetValue(_existingInjury.InjuryOccurredId, out InjuryRefDetail injuryOccurrent))
                {
                    SelectedWhereInjuryOccurred = injuryOccurrent;
                }

                // Reference headers are compared as integers against the enum's integer value. The
                // section is touched only when at least one reference exists under that header.
                if (_existingInjury.InjuryReferences.Where(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.SiteOfInjuryPro)).Count() > 0)
                {
                    // This throws if the injury holds the same detail id twice under this header.
                    Dictionary<int, InjuryRefXref> anaSitesDic = _existingInjury.InjuryReferences
                           .Where(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.SiteOfInjuryPro))
                           .ToDictionary(x => x.InjuryRefDetailId, x => x);

                    foreach (InjuryRefDetailSelectedPro site in AnatomicalSites)
                    {
                        if (anaSitesDic.ContainsKey(site.InjuryRefDetailId))
                        {
                            site.IsSelected = true;
                        }
                    }

                    // The summary is built from the IsSelected flags set just above.
                    // CLICK_TO_SELECT comes back when none of the saved ids matched the list.
                    SelectedAnaSites = buildSelectedCheckboxesFromSourceAsString(AnatomicalSites);
                    //set selected value for Anatomical site
                    SelectedAnatomicalSite = AnatomicalSites.FirstOrDefault(o => o.IsSelected);
                    SelectedAnaSitesTextColor = CommonHelper.AreStringsEqual(SelectedAnaSites, Constants.CLICK_TO_SELECT) ? AppColors.DISABLE_GRAY_COLOR : AppColors.BLACK_COLOR;
                    // Height 30 and the visibility flag reveal the summary row only for sections
                    // that have saved data.
                    SelectedAnaSiteRowHeight = 30;
                    SelectedAnaSitesIsNotVisible = false;
                }

                if (_existingInjury.InjuryReferences.Where(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.InjuryTypePro)).Count() > 0)
                {
                    Dictionary<int, InjuryRefXref> injuryTypesDic = _existingInjury.InjuryReferences
                               .Where(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.InjuryTypePro))
                               .ToDictionary(x => x.InjuryRefDetailId, x => x);

                    foreach (InjuryRefDetailSelectedPro site in InjuryTypes)
                    {
                        if (injuryTypesDic.ContainsKey(site.InjuryRefDetailId))
                        {
                            site.IsSelected = true;
                        }
                    }
                    // The summary must be rebuilt after the flags change, or it shows the previous
                    // state.
                    SelectedInjuryTypes = buildSelectedCheckboxesFromSourceAsString(InjuryTypes);
                    SelectedInjuryTypesTextColor = CommonHelper.AreStringsEqual(SelectedInjuryTypes, Constants.CLICK_TO_SELECT) ? AppColors.DISABLE_GRAY_COLOR : AppColors.BLACK_COLOR;
                    SelectedInjuryTypesRowHeight = 30;
                    SelectedInjuryTypesIsNotVisible = false;
                }

                //Type Of Impact
                Mechanism = _existingInjury.Mechanism;


                // IsConcussion was set earlier from the saved injury, so this block sees the
                // stored value.
                if (IsConcussion)
                {
                    //Concussion Specific

                    //first eval date by
                    FirstEvaluatedDateByAT = _existingInjury.ATCEvaldate.GetValueOrDefault();
                    // A missing physician date sets the unknown flag and puts the picker on the
                    // current time, so it never shows an empty date.
                    if (_existingInjury.PhysicianEvalDate == null)
                    {
                        FirstEvaluatedDateByPhysUnknown = true;
                        FirstEvaluatedDateByPhys = DateTime.Now;
                    }
                    else
                    {
                        FirstEvaluatedDateByPhysUnknown = false;
                        FirstEvaluatedDateByPhys = (DateTime)_existingInjury.PhysicianEvalDate;
                    }

                    //Conc Site of Injury
                    var concSiteSelected = ConcussionLocList.FirstOrDefault(x => x.InjuryRefDetailId == _existingInjury.ConcussionLocation);
                    if (concSiteSelected != null)
                    {
                        concSiteSelected.IsSelected = true;
                    }

                    //Conc Loss Of Consciousness
                    var losSelected = LossOfConsciousnessList.FirstOrDefault(x => x.InjuryRefDetailId == _existingInjury.LossOfConsciousness);
                    if (losSelected != null)
                    {
                        losSelected.IsSelected = true;
                        // The unconscious length is loaded and its row expanded (Auto height) only
                        // when the chosen answer's PrimaryValue is "Yes". Otherwise the row keeps
                        // its current height.
                        if (CommonHelper.AreStringsEqual(losSelected.PrimaryValue, "Yes"))
                        {
                            //Conc Unconscious Length
                            SelectedUnconsciousLength = UnconsciousLengthList.FirstOrDefault(x => x.InjuryRefDetailId == _existingInjury.UnconsciousLength);
                            YesForLossOfConsciousnessRowHeight = GridLength.Auto;
                        }
                    }


                    //Conc Head Contact
                    var headContacts = _existingInjury.InjuryReferences.Where(x => x.InjuryRefHeader == InjuryRefHeader.HeadContact).ToList();
                    // Unlike the other sections, head contacts compare the header enum directly
                    // instead of its integer value. Saved ids with no matching item are skipped.
                    if (headContacts.Any())
                    {
                        foreach (var hc in headContacts)
                        {
                            var check = HeadContactItemList.FirstOrDefault(x => x.InjuryRefDetailId == hc.InjuryRefDetailId);
                            if (check != null)
                            {
                                check.IsSelected = true;
                            }
                        }
                        SelectedHeadContacts = buildSelectedCheckboxesFromSourceAsString(HeadContactItemList);
                        SelectedHeadContactsTextColor = CommonHelper.AreStringsEqual(SelectedHeadContacts, Constants.CLICK_TO_SELECT) ? AppColors.DISABLE_GRAY_COLOR : AppColors.BLACK_COLOR;
                        SelectedHeadContactRowHeight = 30;
                        SelectedHeadContactsIsNotVisible = false;
                    }

                    //Helmet - not required
                    Helmet = _existingInjury.WearingHelmet;

                    //years playing Sport at HS - optional
                    YearsPlayingSport = CommonHelper.ConvertToString(_existingInjury.YearsPlayingSport);

                    //team or level - optional
                    SelectedTeamLevel = TeamLevelList.FirstOrDefault(x => x.InjuryRefDetailId == _existingInjury.TeamLevel);

                    //height - optional
                    Height = CommonHelper.ConvertToString(_existingInjury.Height);
                    //weight - optional
                    Weight = CommonHelper.ConvertToString(_existingInjury.Weight);
                    //concussion - optional
                    NumberOfConcussions = CommonHelper.ConvertToString(_existingInjury.NumberOfConcussions);

                    //Loss Of Consciousness in last Concussion - optional
                    var mostRecentLossOfConsciousnessRadBtnSelected = MostRecentLossOfConsciousnessRadBtnList.FirstOrDefault(x => x.InjuryRefDetailId == _existingInjury.LossOfConInLastConcussion);
                    // Month and year of the most recent concussion are shown only for a "Yes"
                    // answer, just like the unconscious length above.
                    if (mostRecentLossOfConsciousnessRadBtnSelected != null)
                    {
                        mostRecentLossOfConsciousnessRadBtnSelected.IsSelected = true;
                        if (CommonHelper.AreStringsEqual(mostRecentLossOfConsciousnessRadBtnSelected.PrimaryValue, "Yes"))
                        {
                            //Month
                            SelectedMonthOfMostRecentConcussion = MonthList.FirstOrDefault(x => x.ID == _existingInjury.MostRecentConcussionMonth);
                            //Year
                            SelectedYearOfMostRecentConcussion = YearList.FirstOrDefault(x => x.ID == _existingInjury.MostRecentConcussionYear);
                            YesForMostRecentConcussionRowHeight = GridLength.Auto;
                        }
                    }
                }

                // This flag is set for every existing injury, whatever the optional fields hold.
                OptionalInjuryFieldsSelected = true;

                if (_existingInjury.InjuryReferences.Where(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.BodySidePro)).Count() > 0)
                {
                    int bodySideHeaderValue = CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.BodySidePro);

                    // The dictionary is keyed by the form's own list, and each saved reference is
                    // looked up in it. Saved ids absent from the list are ignored, not thrown on.
                    Dictionary<int, InjuryRefDetailSelectedPro> bodySidesDic = BodySides.ToDictionary(x => x.InjuryRefDetailId, x => x);

                    // This loop walks every reference, so the header check in the condition is
                    // what limits it to body sides.
                    foreach (var harmful in _existingInjury.InjuryReferences)
                    {
                        /// <param name="harmful.InjuryRefHeader">To match the bodySideHeaderValue</param>
                        /// <param name="harmful.InjuryRefDetailId">Key of the dictionary</param>
                        if (CommonHelper.ConvertToInteger(harmful.InjuryRefHeader) == bodySideHeaderValue && bodySidesDic.TryGetValue(harmful.InjuryRefDetailId, out InjuryRefDetailSelectedPro match))
                        {
                            match.IsSelected = true;
                        }
                    }

                    SelectedBodySides = buildSelectedCheckboxesFromSourceAsString(BodySides);
                    SelectedBodySidesTextColor = CommonHelper.AreStringsEqual(SelectedBodySides, Constants.CLICK_TO_SELECT) ? AppColors.DISABLE_GRAY_COLOR : AppColors.BLACK_COLOR;
                    SelectedBodySidesRowHeight = 30;
                    SelectedBodySidesIsNotVisible = false;
                }


                if (_existingInjury.InjuryReferences.Where(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.ObservationsPro)).Count() > 0)
                {
                    int observationsHeaderValue = CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.ObservationsPro);

                    Dictionary<int, InjuryRefDetailSelectedPro> observationsDic = Observations.ToDictionary(x => x.InjuryRefDetailId, x => x);

                    foreach (var observation in _existingInjury.InjuryReferences)
                    {
                        /// <param name="observation.InjuryRefHeader">To match the observationsHeaderValue</param>
                        /// <param name="observation.InjuryRefDetailId">Key of the dictionary</param>
                        if (CommonHelper.ConvertToInteger(observation.InjuryRefHeader) == observationsHeaderValue && observationsDic.TryGetValue(observation.InjuryRefDetailId, out InjuryRefDetailSelectedPro match))
                        {
                            match.IsSelected = true;
                        }
                    }

                    SelectedObservations = buildSelectedCheckboxesFromSourceAsString(Observations);
                    SelectedObservationsTextColor = CommonHelper.AreStringsEqual(SelectedObservations, Constants.CLICK_TO_SELECT) ? AppColors.DISABLE_GRAY_COLOR : AppColors.BLACK_COLOR;
                    SelectedObservationsRowHeight = 30;
                    SelectedObservationsIsNotVisible = false;
                }


                if (_existingInjury.InjuryReferences.Where(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.PalpationsPro)).Count() > 0)
                {
                    int header = CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.PalpationsPro);

                    Dictionary<int, InjuryRefDetailSelectedPro> dic = Palpations.ToDictionary(x => x.InjuryRefDetailId, x => x);

                    foreach (var observation in _existingInjury.InjuryReferences)
                    {
                        /// <param name="observation.InjuryRefHeader">To match the header</param>
                        /// <param name="observation.InjuryRefDetailId">Key of the dictionary</param>
                        if (CommonHelper.ConvertToInteger(observation.InjuryRefHeader) == header && dic.TryGetValue(observation.InjuryRefDetailId, out InjuryRefDetailSelectedPro match))
                        {
                            match.IsSelected = true;
                        }
                    }

                    SelectedPalpation = buildSelectedCheckboxesFromSourceAsString(Palpations);
                    SelectedPalpationTextColor = CommonHelper.AreStringsEqual(SelectedPalpation, Constants.CLICK_TO_SELECT) ? AppColors.DISABLE_GRAY_COLOR : AppColors.BLACK_COLOR;
                    SelectedPalpationRowHeight = 30;
                    SelectedPalpationIsNotVisible = false;
                }


                if (_existingInjury.InjuryReferences.Where(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.InitialTreatmentPro)).Count() > 0)
                {
                    int initialTreatmentHeaderValue = CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.InitialTreatmentPro);

                    // Only initial-treatment references are iterated here, so the lookup below
                    // needs no header check.
                    var injuryRefs = _existingInjury.InjuryReferences.Where(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == initialTreatmentHeaderValue).ToList();
                    Dictionary<int, InjuryRefDetailSelectedPro> dic = InitialTreatments.ToDictionary(x => x.InjuryRefDetailId, x => x);

                    foreach (var injuryRefXref in injuryRefs)
                    {
                        /// <param name="injuryRefXref.InjuryRefDetailId">Key of the dictionary</param>
                        if (dic.TryGetValue(injuryRefXref.InjuryRefDetailId, out InjuryRefDetailSelectedPro match))
                        {
                            match.IsSelected = true;
                            // The saved integer travels with the selected treatment.
                            // CustomTextValue falls back to 0 when no value was saved.
                            match.IntValue = injuryRefXref.IntValue;
                            match.CustomTextValue = injuryRefXref.IntValue != null ? CommonHelper.ConvertToInteger(injuryRefXref.IntValue) : 0;
                        }
                    }

                    SelectedInitialTreatments = buildSelectedCheckboxesFromSourceAsString(InitialTreatments);
                    SelectedInitialTreatmentsTextColor = CommonHelper.AreStringsEqual(SelectedInitialTreatments, Constants.CLICK_TO_SELECT) ? AppColors.DISABLE_GRAY_COLOR : AppColors.BLACK_COLOR;
                    SelectedInitialTreatmentsRowHeight = 30;
                    SelectedInitialTreatmentsIsNotVisible = false;
                }

                //required surgery - optional
                RequireSurgery = _existingInjury.RequiredSurgery;

                // Eligibility is copied even when the injury is not a concussion.
                PlayerAbleToParticipate = _existingInjury.EligibleToParticipate;

                // With no saved return date, the picker keeps its current value.
                if (_existingInjury.EstimatedReturnDate != null)
                {
                    EstimatedReturnToPlayDate = (DateTime)_existingInjury.EstimatedReturnDate;
                }

                //Follow Up Plan
                if (_existingInjury.FollowUpPlanID > 0)
                {
                    // This becomes null when the saved plan id is not in FollowUpPlans.
                    SelectedFollowUpPlan = FollowUpPlans.FirstOrDefault(x => x.InjuryRefDetailId == _existingInjury.FollowUpPlanID);
                }

                //SpecialTest
                if (_existingInjury.InjuryReferences.Where(x => x.InjuryRefHeader == InjuryRefHeader.SpecialTests).Count() > 0)
                {
                    var injurySub = _existingInjury.InjuryReferences.Where(x => x.InjuryRefHeader == InjuryRefHeader.SpecialTests).ToList();
                    foreach (var ana in injurySub)
                    {
                        // Items are appended without clearing SpecialTests, so entries already in
                        // the collection stay.
                        SpecialTests.Add(new SpecialTest
                        {
                            TextValue = ana.TextValue,
                            RefValue = ana.RefValue,
                            InjuryRefDetailId = ana.InjuryRefDetailId,
                            InjuryId = _existingInjury.InjuryID,
                            CreatedBy = ana.CreatedBy,
                            InjuryRefHeader = ana.InjuryRefHeader
                        });
                    }
                    // A change notification is raised by name after the bulk add, so the list view
                    // refreshes.
                    onPropChange("SpecialTests");
                    // Each row gets 61 units; for example, 3 tests give a height of 183.
                    SpecialTestLVRowHeight = SpecialTests.Count > 0 ? SpecialTests.Count * 61 : 0;
                }

                //Anatomical Sub Sites
                if (_existingInjury.InjuryReferences.Where(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.SubSiteOfInjuryPro)).Count() > 0)
                {
                    var injurySub = _existingInjury.InjuryReferences.Where(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.SubSiteOfInjuryPro)).ToList();
                    foreach (var ana in injurySub)
                    {
                        // First throws when a saved sub-site id is missing from
                        // AnatomicalSubSites. The catch then skips the summary lines below.
                        AnatomicalSubSites.First(x => x.InjuryRefDetailId == ana.InjuryRefDetailId).IsSelected = true;
                    }

                    SelectedAnaSubSites = buildSelectedCheckboxesFromSourceAsString(AnatomicalSubSites);
                    AnatomicalSubSites.FirstOrDefault(o => o.IsSelected);
                    SelectedAnaSitesTextColor = CommonHelper.AreStringsEqual(SelectedAnaSubSites, Constants.CLICK_TO_SELECT) ? AppColors.DISABLE_GRAY_COLOR : AppColors.BLACK_COLOR;
                }
            }
            catch (Exception ex)
            {
                // Errors are logged under a name joined from the page model and method constants.
                // Nothing is rethrown, so the caller gets no signal that the fill stopped early.
                App.GlobalLog(ex, NewRelicConstant.EMR_NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.FILL_OUT_EXISTING_INJURY_INFO);
            }
        }
    }
}
