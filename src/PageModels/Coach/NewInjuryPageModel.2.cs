using RalriVio.Helpers;
using RalriVio.PageModels.Shared;
using LorvaRel.Objects;
using LorvaRel.Objects.Enums;
using NewRelic.MAUI.Plugin;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;

namespace RalriVio.PageModels.Coach
{
    public partial class NewInjuryPageModel : BasePageModel
    {
        /// <summary>
        /// FillOutExistingInjuryInfo looks up saved ids in the reference lists, so those lists must
        /// be loaded before it runs. The loading indicator is shown before these loads and hidden
        /// after them.
        /// </summary>
        public async Task InitGetMethods()
        {
            ShowLoading();
            GetSurfaceType();
            GetInjuryNature();
            GetWhereInjuryOccurred();
            GetAnatomicalSites();
            GetInjuryTypes();
            GetModalities();

            GetTherapeuticExercises();

            HideLoading();
        }
        
        public int _pageId { get; set; }

        public string SportActivityText
        {
            get { return _sportActivityText; }
            set
            {
                _sportActivityText = value;
                onPropChange("SportActivityText");
            }
        }

        public Microsoft.Maui.Thickness SportActivityStarMargin
        {
            get { return _sportActivityStarMargin; }
            set
            {
                _sportActivityStarMargin = value;
                onPropChange("SportActivityStarMargin");
            }
        }

        public string SportActivityPickerText
        {
            get { return _sportActivityPickerText; }
            set
            {
                _sportActivityPickerText = value;
                onPropChange("SportActivityPickerText");
            }
        }

        public bool IsMessageThreadOrInjuryClosed
        {
            get
            {
             return _isMessageThreadOrInjuryClosed;   
            }
            set
            {
                _isMessageThreadOrInjuryClosed = value;
                onPropChange("IsMessageThreadOrInjuryClosed");
            }
        }
        public bool HasGuardianMessages
        {
            get
            {
                return _hasGuardianMessages;
            }
            set
            {
                _hasGuardianMessages = value;
                onPropChange("HasGuardianMessages");
            }
        }
        public bool IsMessageThreadClosed
        {
            get
            {
                return _isMessageThreadClosed;
            }
            set
            {
                _isMessageThreadClosed = value;
                onPropChange("IsMessageThreadClosed");
            }
        }
        public bool ShowThreadClosed
        {
            get
            {
                return _showThreadClosed;
            }
            set
            {
                _showThreadClosed = value;
                onPropChange("ShowThreadClosed");
            }
        }
        public bool ShowTwoWay
        {
            get
            {
                return _showTwoWay;
            }
            set
            {
                _showTwoWay = value;
                onPropChange("ShowTwoWay");
            }
        }
        public bool EnableGuardian
        {
            get
            {
                return _enableGuardian;
            }
            set
            {
                _enableGuardian = value;
                onPropChange("EnableGuardian");
            }
        }
        public string NoteToGuardianDesc
        {
            get
            {
                return _noteToGuardianDesc;
            }
            set
            {
                _noteToGuardianDesc = value;
                // The length check runs on every assignment, before bindings are notified.
                CheckGuardianTextLength(_noteToGuardianDesc);
                onPropChange("NoteToGuardianDesc");
            }
        }
        public bool IsPdfAttached
        {
            get
            {
                return _isPdfAttached;
            }
            set
            {
                _isPdfAttached = value;
                onPropChange("IsPdfAttached");
            }
        }

        public bool EnableTwoWayCommunication
        {
            get
            {
                return _enableTwoWayCommunication;
            }
            set
            {
                _enableTwoWayCommunication = value;
                onPropChange("EnableTwoWayCommunication");
            }
        }

        /// <summary>
        /// Copies a saved injury into the form. Every First lookup throws when a saved id has no
        /// match in its list. The catch then logs the error and stops, so any sections after the
        /// failing lookup keep their defaults.
        /// </summary>
        private void FillOutExistingInjuryInfo()
        {
            try
            {
                InjuryDateUnknown = _existingInjury.InjuryDateUnknown;
                InjuryTimeUnknown = _existingInjury.InjuryTimeUnknown;
                NoteToCochEntry = _existingInjury.NoteToCoach;
                if (_existingInjury.InjuryDateOffset != null)
                {
                    InjuryDateInString = CommonHelper.ConvertToString(_existingInjury.InjuryDateOffset);
                    // LocalDateTime converts the saved offset to device time, so the date and time
                    // shown are local. For example, 14:30 at +00:00 shows as 09:30 on a device at
                    // -05:00.
                    InjuryDate = _existingInjury.InjuryDateOffset.GetValueOrDefault().LocalDateTime;
                    DateTime t = InjuryDate;
                    // The time picker gets only the time-of-day part of the local date.
                    InjuryTime = t.TimeOfDay;
                }
                IsConcussion = _existingInjury.IsConcussion;

                //section 2
                if (_existingInjury.SurfaceTypeId > 0 && SurfaceTypeList.Count(x => x.InjuryRefDetailId == _existingInjury.SurfaceTypeId) == 1)
                {
                    // This runs only when exactly one list item carries the saved id. A zero id,
                    // no match or duplicate ids leave the selection unchanged.
                    SelectedSurfaceType = SurfaceTypeList.First(x => x.InjuryRefDetailId == _existingInjury.SurfaceTypeId);
                }
                if (_existingInjury.InjuryNatureId > 0 && InjuryNatureList.Count(x => x.InjuryRefDetailId == _existingInjury.InjuryNatureId) == 1)
                {
                    SelectedInjuryNature = InjuryNatureList.First(x => x.InjuryRefDetailId == _existingInjury.InjuryNatureId);
                }
                if (_existingInjury.InjuryOccurredId > 0 && WhereInjuryOccurredList.Count(x => x.InjuryRefDetailId == _existingInjury.InjuryOccurredId) == 1)
                {
                    SelectedWhereInjuryOccurred = WhereInjuryOccurredList.First(x => x.InjuryRefDetailId == _existingInjury.InjuryOccurredId);
                }

                // Each saved reference under this header must exist in AnatomicalSites, or First
                // throws. The blocks for the other headers below follow the same rule.
                if (_existingInjury.InjuryReferences.Count(x => x.InjuryRefHeader == InjuryRefHeader.Anatomical_Site_of_Injury) > 0)
                {
                    foreach (var ana in _existingInjury.InjuryReferences.Where(x => x.InjuryRefHeader == InjuryRefHeader.Anatomical_Site_of_Injury).ToList())
                    {
                        AnatomicalSites.First(x => x.InjuryRefDetailId == ana.InjuryRefDetailId).IsSelected = true;
                    }
                    // The summary falls back to CLICK_TO_SELECT when nothing is ticked, and then
                    // the text is greyed.
                    SelectedAnaSites = buildSelectedCheckboxesFromSourceAsString(AnatomicalSites);
                    SelectedAnaSitesTextColor = CommonHelper.AreStringsEqual(SelectedAnaSites, Constants.CLICK_TO_SELECT) ? AppColors.DISABLE_GRAY_COLOR : AppColors.BLACK_COLOR;
                    // Gives the summary row a fixed height and makes it visible, since a saved
                    // selection exists.
                    SelectedAnaSiteRowHeight = 30;
                    SelectedAnaSitesIsNotVisible = false;
                }
                if (_existingInjury.InjuryReferences.Count(x => x.InjuryRefHeader == InjuryRefHeader.Type_of_Injury) > 0)
                {
                    foreach (var inj in _existingInjury.InjuryReferences.Where(x => x.InjuryRefHeader == InjuryRefHeader.Type_of_Injury).ToList())
                    {
                        InjuryTypes.First(x => x.InjuryRefDetailId == inj.InjuryRefDetailId).IsSelected = true;
                    }
                    SelectedInjuryTypes = buildSelectedCheckboxesFromSourceAsString(InjuryTypes);
                    SelectedInjuryTypesTextColor = CommonHelper.AreStringsEqual(SelectedInjuryTypes, Constants.CLICK_TO_SELECT) ? AppColors.DISABLE_GRAY_COLOR : AppColors.BLACK_COLOR;
                    SelectedInjuryTypesRowHeight = 30;
                    SelectedInjuryTypesIsNotVisible = false;
                }
                Mechanism = _existingInjury.Mechanism;

                //section 3
                if (IsConcussion)
                {
                    // A missing AT evaluation date becomes DateTime.MinValue, not an unknown flag.
                    FirstEvaluatedDateByAT = _existingInjury.ATCEvaldate.GetValueOrDefault();

                    //FirstEvaluatedDateByPhys
                    if (_existingInjury.PhysicianEvalDate == null)
                    {
                        FirstEvaluatedDateByPhysUnknown = true;
                        // No physician date counts as unknown. The current time is only a
                        // placeholder for the picker.
                        FirstEvaluatedDateByPhys = DateTime.Now;
                    }
                    else
                    {
                        FirstEvaluatedDateByPhysUnknown = false;
                        FirstEvaluatedDateByPhys = _existingInjury.PhysicianEvalDate.GetValueOrDefault();
                    }

                    // Concussion location and loss of consciousness must both match a list entry,
                    // or the rest of the concussion section is skipped through the catch.
                    ConcussionLocList.First(x => x.InjuryRefDetailId == _existingInjury.ConcussionLocation).IsSelected = true;
                    var selectedLoc = LossOfConsciousnessList.First(x => x.InjuryRefDetailId == _existingInjury.LossOfConsciousness);
                    selectedLoc.IsSelected = true;
                    // The unconscious length row is filled and expanded only when the chosen
                    // option's PrimaryValue is "Yes".
                    if (CommonHelper.AreStringsEqual(selectedLoc.PrimaryValue, "Yes"))
                    {
                        SelectedUnconsciousLength = UnconsciousLengthList.First(x => x.InjuryRefDetailId == _existingInjury.UnconsciousLength);
                        YesForLossOfConsciousnessRowHeight = Microsoft.Maui.GridLength.Auto;
                    }

                    if (_existingInjury.InjuryReferences.Count(x => x.InjuryRefHeader == InjuryRefHeader.Person_Contacted_Head) > 0)
                    {
                        foreach (var hc in _existingInjury.InjuryReferences.Where(x => x.InjuryRefHeader == InjuryRefHeader.Person_Contacted_Head).ToList())
                        {
                            HeadContactItemList.First(x => x.InjuryRefDetailId == hc.InjuryRefDetailId).IsSelected = true;
                        }
                        SelectedHeadContacts = buildSelectedCheckboxesFromSourceAsString(HeadContactItemList);
                        SelectedHeadContactsTextColor = CommonHelper.AreStringsEqual(SelectedHeadContacts, Constants.CLICK_TO_SELECT) ? AppColors.DISABLE_GRAY_COLOR : AppColors.BLACK_COLOR;
                        SelectedHeadContactRowHeight = 30;
                        SelectedHeadContactsIsNotVisible = false;
                    }

                    Helmet = _existingInjury.WearingHelmet;
                    // Numeric fields are turned into strings because they bind to text entries.
                    YearsPlayingSport = CommonHelper.ConvertToString(_existingInjury.YearsPlayingSport);
                    SelectedTeamLevel = TeamLevelList.First(x => x.InjuryRefDetailId == _existingInjury.TeamLevel);
                    Height = CommonHelper.ConvertToString(_existingInjury.Height);
                    Weight = CommonHelper.ConvertToString(_existingInjury.Weight);
                    NumberOfConcussions = CommonHelper.ConvertToString(_existingInjury.NumberOfConcussions);
                    
                    var selectedConc = MostRecentLossOfConsciousnessRadBtnList.First(x => x.InjuryRefDetailId == _existingInjury.LossOfConInLastConcussion);
                    selectedConc.IsSelected = true;
                    if (CommonHelper.AreStringsEqual(selectedConc.PrimaryValue, "Yes"))
                    {
                        // Month and year are matched by ID, and only when the last concussion
                        // involved loss of consciousness.
                        SelectedMonthOfMostRecentConcussion = MonthList.First(x => x.ID == _existingInjury.MostRecentConcussionMonth);
                        SelectedYearOfMostRecentConcussion = YearList.First(x => x.ID == _existingInjury.MostRecentConcussionYear);
                        YesForMostRecentConcussionRowHeight = Microsoft.Maui.GridLength.Auto;
                    }
                }

                // section 4

                OptionalInjuryFieldsSelected = true;
                if (_existingInjury.InjuryReferences.Count(x => x.InjuryRefHeader == InjuryRefHeader.Body_Side) > 0)
                {
                    foreach (var bs in _existingInjury.InjuryReferences.Where(x => x.InjuryRefHeader == InjuryRefHeader.Body_Side).ToList())
                    {
                        BodySides.First(x => x.InjuryRefDetailId == bs.InjuryRefDetailId).IsSelected = true;
                    }
                    SelectedBodySides = buildSelectedCheckboxesFromSourceAsString(BodySides);
                    SelectedBodySidesTextColor = CommonHelper.AreStringsEqual(SelectedBodySides, Constants.CLICK_TO_SELECT) ? AppColors.DISABLE_GRAY_COLOR : AppColors.BLACK_COLOR;
                    SelectedBodySidesRowHeight = 30;
                    SelectedBodySidesIsNotVisible = false;
                }
                if (_existingInjury.InjuryReferences.Count(x => x.InjuryRefHeader == InjuryRefHeader.Observations) > 0)
                {
                    foreach (var obs in _existingInjury.InjuryReferences.Where(x => x.InjuryRefHeader == InjuryRefHeader.Observations).ToList())
                    {
                        Observations.First(x => x.InjuryRefDetailId == obs.InjuryRefDetailId).IsSelected = true;
                    }
                    SelectedObservations = buildSelectedCheckboxesFromSourceAsString(Observations);
                    SelectedObservationsTextColor = CommonHelper.AreStringsEqual(SelectedObservations, Constants.CLICK_TO_SELECT) ? AppColors.DISABLE_GRAY_COLOR : AppColors.BLACK_COLOR;
                    SelectedObservationsRowHeight = 30;
                    SelectedObservationsIsNotVisible = false;
                }
                if (_existingInjury.InjuryReferences.Count(x => x.InjuryRefHeader == InjuryRefHeader.Palpations) > 0)
                {
                    foreach (var p in _existingInjury.InjuryReferences.Where(x => x.InjuryRefHeader == InjuryRefHeader.Palpations).ToList())
                    {
                        Palpations.First(x => x.InjuryRefDetailId == p.InjuryRefDetailId).IsSelected = true;
                    }
                    SelectedPalpation = buildSelectedCheckboxesFromSourceAsString(Palpations);
                    SelectedPalpationTextColor = CommonHelper.AreStringsEqual(SelectedPalpation, Constants.CLICK_TO_SELECT) ? AppColors.DISABLE_GRAY_COLOR : AppColors.BLACK_COLOR;
                    SelectedPalpationRowHeight = 30;
                    SelectedPalpationIsNotVisible = false;
                }
                if (_existingInjury.InjuryReferences.Count(x => x.InjuryRefHeader == InjuryRefHeader.Initial_treatments) > 0)
                {
                    foreach (var it in _existingInjury.InjuryReferences.Where(x => x.InjuryRefHeader == InjuryRefHeader.Initial_treatments).ToList())
                    {
                        InitialTreatments.First(x => x.InjuryRefDetailId == it.InjuryRefDetailId).IsSelected = true;
                    }
                    SelectedInitialTreatments = buildSelectedCheckboxesFromSourceAsString(InitialTreatments);
                    SelectedInitialTreatmentsTextColor = CommonHelper.AreStringsEqual(SelectedInitialTreatments, Constants.CLICK_TO_SELECT) ? AppColors.DISABLE_GRAY_COLOR : AppColors.BLACK_COLOR;
                    SelectedInitialTreatmentsRowHeight = 30;
                    SelectedInitialTreatmentsIsNotVisible = false;
                }

                RequireSurgery = _existingInjury.RequiredSurgery;
                PlayerAbleToParticipate = _existingInjury.EligibleToParticipate;
                if (_existingInjury.EstimatedReturnDate.HasValue)
                {
                    // Left at its current value when no return date was saved.
                    EstimatedReturnToPlayDate = _existingInjury.EstimatedReturnDate.GetValueOrDefault();
                }
                if (_existingInjury.FollowUpPlanID > 0)
                {
                    // FirstOrDefault gives null for an unknown id instead of throwing, so an
                    // unmatched follow-up plan clears the selection.
                    SelectedFollowUpPlan = FollowUpPlans.FirstOrDefault(x => x.InjuryRefDetailId == _existingInjury.FollowUpPlanID);
                }
                if (_existingInjury.InjuryReferences.Count(x => x.InjuryRefHeader == InjuryRefHeader.Special_Tests) > 0)
                {
                    foreach (var obj in _existingInjury.InjuryReferences
                        .Where(x => x.InjuryRefHeader == InjuryRefHeader.Special_Tests).ToList())
                    {
                        // Tests are added to whatever SpecialTests already holds. Calling this
                        // method twice lists each test twice.
                        SpecialTests.Add(new Models.SpecialTest
                        {
                            TextValue = obj.TextValue,
                            RefValue = obj.RefValue,
                            InjuryRefDetailId = obj.InjuryRefDetailId,
                            InjuryId = _existingInjury.InjuryID,
                            CreatedBy = obj.CreatedBy,
                            InjuryRefHeader = obj.InjuryRefHeader
                        });
                    }
                    // Raised once after all additions rather than once per item.
                    onPropChange("SpecialTests");
                    // Each test row is 61 units tall, so 3 tests give a list height of 183.
                    SpecialTestLVRowHeight = SpecialTests.Count > 0 ? (SpecialTests.Count * 61) : 0;
                }
            }
            catch (Exception ex)
            {
                // The log location is built from the page-model name and the method name, joined
                // by DOT.
                App.GlobalLog(ex, NewRelicConstant.NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.FILL_OUT_EXISTING_INJURY_INFO);
            }
        }

        public bool InjuryDateUnknown
        {
            get { return _injuryDateUnknown; }
            set
            {
                _injuryDateUnknown = value;
                onPropChange("InjuryDateUnknown");
                // InjuryDateEnabled is derived from this flag and has no setter, so it has to be
                // notified here.
                onPropChange("InjuryDateEnabled");
            }
        }

        public bool InjuryDateEnabled
        {
            get { return !InjuryDateUnknown; }
        }

        public DateTime InjuryDate
        {
            get { return _injuryDate; }
            set
            {
                _injuryDate = value;
                onPropChange("InjuryDate");
            }
        }

        public bool InjuryTimeUnknown
        {
            get { return _injuryTimeUnknown; }
            set
            {
                _injuryTimeUnknown = value;
                onPropChange("InjuryTimeUnknown");
                // InjuryTimeEnabled is derived from this flag and has no setter, so it has to be
                // notified here.
                onPropChange("InjuryTimeEnabled");
            }
        }

        public bool InjuryTimeEnabled
        {
            get { return !InjuryTimeUnknown; }
        }

        public TimeSpan InjuryTime
        {
            get { return _injuryTime; }
            set
            {
                _injuryTime = value;
                onPropChange("InjuryTime");
                // InjuryTimeString is computed from InjuryTime, so it has to be notified whenever
                // the time changes.
                onPropChange("InjuryTimeString");
            }
        }

        public string InjuryTimeString
        {
            get
            {
                // Today's date only gives the time something to be formatted with. "hh:mm tt" is a
                // 12-hour clock with an AM/PM marker, so 14:05:30 displays as 02:05 PM and the
                // seconds are dropped. The marker text follows the current culture.
                return new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, InjuryTime.Hours, InjuryTime.Minutes, InjuryTime.Seconds).ToString("hh:mm tt");
            }
        }
    }
}
