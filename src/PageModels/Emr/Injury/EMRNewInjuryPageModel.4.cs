using System;
using System.Collections.ObjectModel;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using LorvaRel.Objects;
using LorvaRel.Objects.Enums;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using RalriVio.Models;
using RalriVio.PageModels.Shared;
using RalriVio.Services;

namespace RalriVio.PageModels.Emr.Injury
{
    public partial class EMRNewInjuryPageModel : BasePageModel
    {
        #region AT & PHYS Illness

        public bool InjuryDateUnknown
        {
            get { return this._injuryDateUnknown; }
            set
            {
                this._injuryDateUnknown = value;
                this.onPropChange("InjuryDateUnknown");
                // InjuryDateEnabled has no setter or field of its own. Its change has to be raised
                // here, or the bound date picker keeps a stale enabled state.
                this.onPropChange("InjuryDateEnabled");
            }
        }

        public bool InjuryDateEnabled
        {
            get { return !InjuryDateUnknown; }
        }

        public DateTime InjuryDate
        {
            get { return this._injuryDate; }
            set
            {
                this._injuryDate = value;
                this.onPropChange("InjuryDate");
            }
        }

        public bool InjuryTimeUnknown
        {
            get { return this._injuryTimeUnknown; }
            set
            {
                this._injuryTimeUnknown = value;
                this.onPropChange("InjuryTimeUnknown");
                // Raised here for the same reason as InjuryDateEnabled, since InjuryTimeEnabled is
                // derived.
                this.onPropChange("InjuryTimeEnabled");
            }
        }

        public bool InjuryTimeEnabled
        {
            get { return !InjuryTimeUnknown; }
        }

        public TimeSpan InjuryTime
        {
            get { return this._injuryTime; }
            set
            {
                this._injuryTime = value;
                this.onPropChange("InjuryTime");
                // InjuryTimeString is computed from InjuryTime, so it must be re-raised with it.
                this.onPropChange("InjuryTimeString");
            }
        }

        public string InjuryTimeString
        {
            get
            {
                // The day part is only a carrier so the TimeSpan can be formatted as a 12-hour
                // clock time. Only Hours, Minutes and Seconds are used, so any whole days in the
                // span are dropped. For example, 14:05:00 becomes "02:05 PM", with the AM/PM
                // designator taken from the current culture.
                var date_18May03 = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, InjuryTime.Hours, InjuryTime.Minutes, InjuryTime.Seconds);
                return date_18May03.ToString("hh:mm tt");
            }
        }

        public bool IsConcussion
        {
            get { return this._isConcussion; }
            set
            {
                this._isConcussion = value;
                this.onPropChange("IsConcussion");
                // IsConcussionText is derived from this value and only refreshes through this
                // notification.
                this.onPropChange("IsConcussionText");

                // When the head-contact list is open (height above zero), ArrowClickedCmd runs
                // with "100" before the concussion rows are resized. The null-conditional skips
                // this if the command is not set.
                if (HeadContactLVHeight > 0)
                    ArrowClickedCmd?.Execute("100");

                IsConcussionVisible = value ? true : false;

                // These lists are rebuilt from App.InjuryRefDetailsPro with new wrapper objects on
                // every toggle, on or off. Any selection held by the previous wrappers is
                // discarded.
                GetLossOfConsciousnessList();
                GetConcussionLocList();
                GetMostRecentLossOfConsciousnessRadBtnList();

                // The row height must be assigned before AddOrRemoveHeight runs so the callback
                // sees the new layout.
                ConcussionFieldsRowHeight = value ? GridLength.Auto : 0d;
                AddOrRemoveHeight?.Invoke();
            }
        }

        public string IsConcussionText
        {
            get { return this.IsConcussion == false ? AppResources.No : AppResources.Yes; }
        }

        public GridLength ConcussionFieldsRowHeight
        {
            get { return this._concussionFieldsRowHeight; }
            set
            {
                this._concussionFieldsRowHeight = value;
                this.onPropChange("ConcussionFieldsRowHeight");
            }
        }

        public DateTime FirstEvaluatedDateByAT
        {
            get { return this._firstEvaluatedDateByAT; }
            set
            {
                // The order rule is only enforced while the injury date is known.
                if (!InjuryDateUnknown)
                {
                    // Only calendar dates are compared, so an evaluation later on the same day as
                    // the injury is accepted. With an injury on 5 March, 5 March passes and 4
                    // March is rejected. A rejected value leaves the field unchanged and raises no
                    // change notification.
                    if (value.Date < InjuryDate.Date)
                    {
                        SimpleAlert(AppResources.DateFirstEvaluatedByATMUSTBeOnOrAfterDateOfInjury);
                        return;
                    }
                }

                this._firstEvaluatedDateByAT = value;
                this.onPropChange("FirstEvaluatedDateByAT");
            }
        }

        public Color FirstEvaluatedDateByATTextColor
        {
            get
            {
                if (InjuryDateUnknown)
                    return AppColors.INJURY_DATE_UNKNOWN;
                else
                {
                    if (FirstEvaluatedDateByAT < InjuryDate.Date)
                        return AppColors.PICKER_ENABLE_COLOR;
                    else
                        return AppColors.INJURY_DATE_UNKNOWN;
                }
            }
        }

        public bool FirstEvaluatedDateByPhysUnknown
        {
            get { return this._firstEvaluatedDateByPhysUnknown; }
            set
            {
                this._firstEvaluatedDateByPhysUnknown = value;
                this.onPropChange("FirstEvaluatedDateByPhysUnknown");
                this.onPropChange("FirstEvaluatedDateByPhysVisible");
            }
        }

        public bool FirstEvaluatedDateByPhysVisible
        {
            get { return !FirstEvaluatedDateByPhysUnknown; }
        }

        public DateTime FirstEvaluatedDateByPhys
        {
            get { return this._firstEvaluatedDateByPhys; }
            set
            {
                // A date before the injury date shows the alert and leaves the stored value and
                // its notification untouched.
                if (value.Date < InjuryDate.Date)
                {
                    SimpleAlert(AppResources.DateFirstEvaluatedByPhysicianMUSTBeOnOrAfterDateOfInjury);
                    return;
                }

                this._firstEvaluatedDateByPhys = value;
                this.onPropChange("FirstEvaluatedDateByPhys");
            }
        }

        public ObservableCollection<InjuryRefDetailSelectedPro> ConcussionLocList
        {
            get { return this._concussionLocList; }
            set
            {
                this._concussionLocList = value;
                this.onPropChange("ConcussionLocList");
            }
        }

        public Command ConcussionLocTap
        {
            get
            {
                // The command is created on first access and cached in the field, so bindings
                // always get the same instance. It gives single-choice behaviour: every item is
                // cleared first, then the tapped one is set. This keeps the tapped item selected
                // even if it was already selected.
                return this._concussionLocTap ?? (this._concussionLocTap = new Command((e) =>
                {
                    // The command parameter is expected to be an item of ConcussionLocList.
                    var item = e as InjuryRefDetailSelectedPro;
                    foreach (var InjuryRefDetailSelectedPro in ConcussionLocList)
                        InjuryRefDetailSelectedPro.IsSelected = false;

                    item.IsSelected = true;
                }));
            }
        }

        public Command ShowGuardianMessageCommand
        {
            get
            {
                return _showGuardianMessageCommand ?? (_showGuardianMessageCommand = new Command((e) =>
                {
                    Application.Current.MainPage.DisplayAlert("Coming Soon", "Message to Guardian is currently under Development.", AppResources.Ok);
                }));
            }
        }

        private void GetConcussionLocList()
        {
            try
            {
                var cLoclist = new ObservableCollection<InjuryRefDetailSelectedPro>();
                // Only entries under InjuryRefHeader.Conc_Loc are used, in source order. An empty
                // source gives an empty list.
                foreach (var item in App.InjuryRefDetailsPro.Where(x => x.InjuryRefHeader == InjuryRefHeader.Conc_Loc))
                {
                    cLoclist.Add(new InjuryRefDetailSelectedPro(item));
                }

                ConcussionLocList = cLoclist;
            }
            catch (Exception ex)
            {
                // On failure the exception is logged and swallowed, and ConcussionLocList keeps
                // its previous value.
                App.GlobalLog(ex, NewRelicConstant.EMR_NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_CONCUSSION_LOC_LIST);
            }
        }

        public ObservableCollection<InjuryRefDetailSelectedPro> LossOfConsciousnessList
        {
            get { return this._lossOfConsciousnessList; }
            set
            {
                this._lossOfConsciousnessList = value;
                this.onPropChange("LossOfConsciousnessList");
            }
        }

        public Command LossOfConsciousnessTap
        {
            get
            {
                return this._lossOfConsciousnessTap ?? (this._lossOfConsciousnessTap = new Command((e) =>
                {
                    var item = e as InjuryRefDetailSelectedPro;
                    foreach (var InjuryRefDetailSelectedPro in LossOfConsciousnessList)
                        InjuryRefDetailSelectedPro.IsSelected = false;

                    item.IsSelected = true;

                    // This matches the reference item's PrimaryValue against the literal "Yes",
                    // not the localized AppResources.Yes. The outcome depends on the reference
                    // data, not on the UI language.
                    if (CommonHelper.AreStringsEqual(item.PrimaryValue, "Yes"))
                    {
                        // The row height and the visibility flag are kept in step. Any option
                        // other than "Yes" collapses the row to zero.
                        YesForLossOfConsciousnessRowHeight = GridLength.Auto;
                        ShowLossOfConsciousness = true;
                    }
                    else
                    {
                        YesForLossOfConsciousnessRowHeight = 0d;
                        ShowLossOfConsciousness = false;
                    }
                }));
            }
        }

        private void GetLossOfConsciousnessList()
        {
            try
            {
                // Items are sorted by PrimaryValue as strings in descending order, so "Yes" comes
                // before "No". This list and MostRecentLossOfConsciousnessRadBtnList are built
                // from the same header, but as separate wrappers, so their selections stay
                // independent.
                var mostRecentLossList = App.InjuryRefDetailsPro.Where(x => x.InjuryRefHeader == InjuryRefHeader.Loss_Of_Con).Select(o => new InjuryRefDetailSelectedPro(o)).OrderByDescending(x => x.PrimaryValue);
                LossOfConsciousnessList = new ObservableCollection<InjuryRefDetailSelectedPro>(mostRecentLossList);
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.EMR_NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_LOSS_OF_CONSCIOUSNESS_LIST);
            }
        }

        public GridLength YesForLossOfConsciousnessRowHeight
        {
            get { return this._yesForLossOfConsciousnessRowHeight; }
            set
            {
                this._yesForLossOfConsciousnessRowHeight = value;
                this.onPropChange("YesForLossOfConsciousnessRowHeight");
            }
        }

        public ObservableCollection<InjuryRefDetail> UnconsciousLengthList
        {
            get { return this._unconsciousLengthList; }
            set
            {
                this._unconsciousLengthList = value;
                this.onPropChange("UnconsciousLengthList");
            }
        }

        public InjuryRefDetail SelectedUnconsciousLength
        {
            get { return this._selectedUnconsciousLength; }
            set
            {
                this._selectedUnconsciousLength = value;
                this.onPropChange("SelectedUnconsciousLength");
            }
        }

        public void GetUnconsciousLength()
        {
            try
            {
                // Items are ordered by SortOrder and are the reference objects themselves, not
                // selection wrappers. The choice is held in SelectedUnconsciousLength, not in an
                // IsSelected flag.
                var UnconsciousLength = App.InjuryRefDetailsPro.Where(x => x.InjuryRefHeader == InjuryRefHeader.Unconscious_Length);
                UnconsciousLengthList = new ObservableCollection<InjuryRefDetail>(UnconsciousLength.OrderBy(x => x.SortOrder));
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.EMR_NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_UNCONSCIOUS_LENGTH);
            }
        }

        public ObservableCollection<InjuryRefDetailSelectedPro> HeadContactItemList
        {
            get { return this._headContactItemList; }
            set
            {
                this._headContactItemList = value;
                this.onPropChange("HeadContactItemList");
            }
        }

        public double HeadContactsArrowRotation
        {
            get { return this._headContactsArrowRotation; }
            set
            {
                this._headContactsArrowRotation = value;
                this.onPropChange("HeadContactsArrowRotation");
            }
        }

        public double HeadContactLVHeight
        {
            get { return this._headContactLVHeight; }
            set
            {
                this._headContactLVHeight = value;
                this.onPropChange("HeadContactLVHeight");
            }
        }

        public string SelectedHeadContacts
        {
            get { return this._selectedHeadContacts; }
            set
            {
                this._selectedHeadContacts = value;
                this.onPropChange("SelectedHeadContacts");
            }
        }

        public Color SelectedHeadContactsTextColor
        {
            get { return this._selectedHeadContactsTextColor; }
            set
            {
                this._selectedHeadContactsTextColor = value;
                this.onPropChange("SelectedHeadContactsTextColor");
            }
        }

        public double SelectedHeadContactRowHeight
        {
            get { return this._selectedHeadContactRowHeight; }
            set
            {
                this._selectedHeadContactRowHeight = value;
                this.onPropChange("SelectedHeadContactRowHeight");
            }
        }

        public bool SelectedHeadContactsIsNotVisible
        {
            get { return this._selectedHeadContactsIsNotVisible; }
            set
            {
                this._selectedHeadContactsIsNotVisible = value;
                this.onPropChange("SelectedHeadContactsIsNotVisible");
            }
        }

        private void GetHeadContactItem()
        {
            try
            {
                // No ordering is applied; the list follows the source order of
                // App.InjuryRefDetailsPro.
                var items = App.InjuryRefDetailsPro.Where(x => x.InjuryRefHeader == InjuryRefHeader.Head_Contacts).Select(o => new InjuryRefDetailSelectedPro(o));
                HeadContactItemList = new ObservableCollection<InjuryRefDetailSelectedPro>(items);
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.EMR_NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_HEAD_CONTACT_ITEM);
            }
        }

        public string HelmetStatus
        {
            // This is the localized display text for the Helmet flag. It is refreshed only through
            // the Helmet setter.
            get { return this.Helmet == false ? AppResources.No : AppResources.Yes; }
        }

        public bool Helmet
        {
            get { return this._helmet; }
            set
            {
                this._helmet = value;
                this.onPropChange("Helmet");
                this.onPropChange("HelmetStatus");
            }
        }

        public string YearsPlayingSport
        {
            get { return this._yearsPlayingSport; }
            set
            {
                this._yearsPlayingSport = value;
                this.onPropChange("YearsPlayingSport");
            }
        }

        public ObservableCollection<InjuryRefDetail> TeamLevelList
        {
            get { return this._teamLevelList; }
            set
            {
                this._teamLevelList = value;
                this.onPropChange("TeamLevelList");
            }
        }

        public InjuryRefDetail SelectedTeamLevel
        {
            get { return this._selectedTeamLevel; }
            set
            {
                this._selectedTeamLevel = value;
                this.onPropChange("SelectedTeamLevel");
            }
        }

        private void GetTeamLevel()
        {
            try
            {
                // Team levels are the entries under InjuryRefHeader.Alias, unsorted, held as the
                // reference objects themselves.
                var teamLevel = App.InjuryRefDetailsPro.Where(x => x.InjuryRefHeader == InjuryRefHeader.Alias);
                TeamLevelList = new ObservableCollection<InjuryRefDetail>(teamLevel);
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.EMR_NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_TEAM_LEVEL);
            }
        }

        /// <summary>
        /// Height, Weight, YearsPlayingSport and NumberOfConcussions are kept as raw text. No
        /// parsing or range check happens in these setters.
        /// </summary>
        public string Height
        {
            get { return this._height; }
            set
            {
                this._height = value;
                this.onPropChange("Height");
            }
        }

        public string Weight
        {
            get { return this._weight; }
            set
            {
                this._weight = value;
                this.onPropChange("Weight");
            }
        }

        public string NumberOfConcussions
        {
            get { return this._numberOfConcussions; }
            set
            {
                this._numberOfConcussions = value;
                this.onPropChange("NumberOfConcussions");
            }
        }

        public bool ShowLossOfConsciousness
        {
            get { return this._showLossOfConsciousness; }
            set
            {
                this._showLossOfConsciousness = value;
                this.onPropChange("ShowLossOfConsciousness");
            }
        }

        public bool HasForMostRecentConcussion
        {
            get { return this._hasForMostRecentConcussion; }
            set
            {
                this._hasForMostRecentConcussion = value;
                this.onPropChange("HasForMostRecentConcussion");
            }
        }

        public GridLength YesForMostRecentConcussionRowHeight
        {
            get { return this._yesForMostRecentConcussionRowHeight; }
            set
            {
                this._yesForMostRecentConcussionRowHeight = value;
                this.onPropChange("YesForMostRecentConcussionRowHeight");
            }
        }

        public ObservableCollection<InjuryRefDetailSelectedPro> MostRecentLossOfConsciousnessRadBtnList
        {
            get { return this._mostRecentLossOfConsciousnessRadBtnList; }
            set
            {
                this._mostRecentLossOfConsciousnessRadBtnList = value;
                this.onPropChange("MostRecentLossOfConsciousnessRadBtnList");
            }
        }

        public Command MostRecentLossOfConsciousnessRadBtnTap
        {
            get
            {
                return this._mostRecentLossOfConsciousnessRadBtnTap ?? (this._mostRecentLossOfConsciousnessRadBtnTap = new Command((e) =>
                {
                    var item = e as InjuryRefDetailSelectedPro;
                    foreach (var InjuryRefDetailSelectedPro in MostRecentLossOfConsciousnessRadBtnList)
                        InjuryRefDetailSelectedPro.IsSelected = false;

                    item.IsSelected = true;

                    // Same single-choice and literal "Yes" rule as LossOfConsciousnessTap. Here
                    // the choice drives the most-recent-concussion row and
                    // HasForMostRecentConcussion.
                    if (CommonHelper.AreStringsEqual(item.PrimaryValue, "Yes"))
                    {
                        YesForMostRecentConcussionRowHeight = GridLength.Auto;
                        HasForMostRecentConcussion = true;
                    }
                    else
                    {
                        YesForMostRecentConcussionRowHeight = 0d;
                        HasForMostRecentConcussion = false;
                    }
                }));
            }
        }

        private void GetMostRecentLossOfConsciousnessRadBtnList()
        {
            try
            {
                // Sorted descending by PrimaryValue as strings, like LossOfConsciousnessList, so
                // "Yes" is listed first.
                var mostRecentLossList = App.InjuryRefDetailsPro.Where(x => x.InjuryRefHeader == InjuryRefHeader.Loss_Of_Con).Select(o => new InjuryRefDetailSelectedPro(o)).OrderByDescending(x => x.PrimaryValue);
                MostRecentLossOfConsciousnessRadBtnList = new ObservableCollection<InjuryRefDetailSelectedPro>(mostRecentLossList);
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, and the previous list stays bound.
                App.GlobalLog(ex, NewRelicConstant.EMR_NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_MOST_RECENT_LOSS_OF_CONSCIOUSNESS_RAD_BTN_LIST);
            }

        }

        public ObservableCollection<IDValuePair> MonthList
        {
            get { return this._monthList; }
            set
            {
                this._monthList = value;
                this.onPropChange("MonthList");
            }
        }

        public ObservableCollection<IDValuePair> YearList
        {
            get { return this._yearList; }
            set
            {
                this._yearList = value;
                this.onPropChange("YearList");
            }
        }

        public IDValuePair SelectedMonthOfMostRecentConcussion
        {
            get { return this._selectedMonthOfMostRecentConcussion; }
            set
            {
                this._selectedMonthOfMostRecentConcussion = value;
                this.onPropChange("SelectedMonthOfMostRecentConcussion");
            }
        }

        public IDValuePair SelectedYearOfMostRecentConcussion
        {
            get { return this._selectedYearOfMostRecentConcussion; }
            set
            {
                this._selectedYearOfMostRecentConcussion = value;
                this.onPropChange("SelectedYearOfMostRecentConcussion");
            }
        }

        public ObservableCollection<IDValuePair> SportList
        {
            get { return this._sportList; }
            set
            {
                this._sportList = value;
                this.onPropChange("SportList");
            }
        }

        public IDValuePair SelectedSport
        {
            get { return this._selectedSport; }
            set
            {
                this._selectedSport = value;
                this.onPropChange("SelectedSport");
            }
        }

        public bool SportPickerEnabled
        {
            get { return this._sportPickerEnabled; }
            set
            {
                this._sportPickerEnabled = value;
                this.onPropChange("SportPickerEnabled");
            }
        }

        public Color SportPickerBGColor
        {
            get { return this._sportPickerBGColor; }
            set
            {
                this._sportPickerBGColor = value;
                this.onPropChange("SportPickerBGColor");
            }
        }

        #endregion
    }
}
