using LorvaRel.Objects;
using LorvaRel.Objects.Enums;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using RalriVio.Models;
using RalriVio.PageModels.Shared;
using System.Collections.ObjectModel;

namespace RalriVio.PageModels.Coach
{
    public partial class NewInjuryPageModel : BasePageModel
    {
        #region Properties
        /// <summary>
        /// Every toggle rebuilds the loss-of-consciousness, concussion-location and most-recent
        /// lists, so any selection made in them is cleared whether the flag turns on or off.
        /// </summary>
        public bool IsConcussion
        {
            get { return _isConcussion; }
            set
            {
                _isConcussion = value;
                onPropChange("IsConcussion");
                onPropChange("IsConcussionText");

                // A head-contact list that is still expanded is collapsed through the arrow
                // command before the concussion rows change height.
                if(HeadContactLVHeight > 0)
                {
                    ArrowClickedCmd?.Execute("100");
                }

                // Same as assigning value directly.
                IsConcussionVisible = value is true ? true : false;

                GetLossOfConsciousnessList();
                GetConcussionLocList();
                GetMostRecentLossOfConsciousnessRadBtnList();
                // Auto shows the concussion rows and 0 collapses them; AddOrRemoveHeight runs last
                // so it sees the new row height.
                ConcussionFieldsRowHeight = value is true ? GridLength.Auto : 0;
                AddOrRemoveHeight?.Invoke();
            }
        }

        public string IsConcussionText
        {
            // Derived text, raised from the IsConcussion setter, since it has no setter of its
            // own.
            get => IsConcussion is false ? AppResources.No : AppResources.Yes;
        }

        public GridLength ConcussionFieldsRowHeight
        {
            get { return _concussionFieldsRowHeight; }
            set
            {
                _concussionFieldsRowHeight = value;
                onPropChange("ConcussionFieldsRowHeight");
            }
        }

        public DateTime FirstEvaluatedDateByAT
        {
            get => _firstEvaluatedDateByAT;
            set
            {
                // With the injury date unknown there is nothing to compare against, so any date is
                // accepted.
                if (InjuryDateUnknown is false)
                {
                    // Only the date parts are compared, so a time of day on either value never
                    // causes a rejection. A rejected value is not stored, and the previous date
                    // stays in place.
                    if (value.Date < InjuryDate.Date)
                    {
                        SimpleAlert(AppResources.DateFirstEvaluatedByATMUSTBeOnOrAfterDateOfInjury);
                        return;
                    }
                }

                
                _firstEvaluatedDateByAT = value;
                onPropChange("FirstEvaluatedDateByAT");
            }
        }

        public Color FirstEvaluatedDateByATTextColor 
        {
            get
            {
                if(InjuryDateUnknown is true)
                    return AppColors.INJURY_DATE_UNKNOWN;

                if(FirstEvaluatedDateByAT < InjuryDate.Date)
                    return AppColors.PICKER_ENABLE_COLOR;

                return AppColors.INJURY_DATE_UNKNOWN;
            }
        }

        public bool FirstEvaluatedDateByPhysUnknown
        {
            get => _firstEvaluatedDateByPhysUnknown;
            set
            {
                _firstEvaluatedDateByPhysUnknown = value;
                onPropChange("FirstEvaluatedDateByPhysUnknown");
                // The visibility flag has no setter, so it must be raised here whenever the
                // unknown flag changes.
                onPropChange("FirstEvaluatedDateByPhysVisible");
            }
        }

        public bool FirstEvaluatedDateByPhysVisible
        {
            get => !FirstEvaluatedDateByPhysUnknown;
        }

        public DateTime FirstEvaluatedDateByPhys
        {
            get => _firstEvaluatedDateByPhys;
            set
            {
                // This check applies whether or not InjuryDateUnknown is set. A rejected value is
                // not stored.
                if (value.Date < InjuryDate.Date)
                {
                    SimpleAlert(AppResources.DateFirstEvaluatedByPhysicianMUSTBeOnOrAfterDateOfInjury);
                    return;
                }

                _firstEvaluatedDateByPhys = value;
                onPropChange("FirstEvaluatedDateByPhys");
            }
        }

        public ObservableCollection<InjuryRefDetailSelected> ConcussionLocList
        {
            get => _concussionLocList;
            set
            {
                _concussionLocList = value;
                onPropChange("ConcussionLocList");
            }
        }

        public Command ConcussionLocTap
        {
            get
            {
                // Created once and reused, so bindings always get the same command instance.
                _concussionLocTap = _concussionLocTap ?? new Command((e) =>
                                    {
                                        // Clearing every item before marking the tapped one keeps
                                        // at most one location selected, like a radio group.
                                        InjuryRefDetailSelected tappedData = e as InjuryRefDetailSelected;
                                        foreach (var item in ConcussionLocList)
                                        {
                                            item.IsSelected = false;
                                        }
                                        tappedData.IsSelected = true;
                                    });
                return _concussionLocTap;
            }
        }

        public Command ShowGuardianMessageCommand
        {
            get
            {
                _showGuardianMessageCommand = _showGuardianMessageCommand ?? new Command((e) => 
                                            {
                                                Application.Current.MainPage.DisplayAlert("Coming Soon",
                                                                                          "Message to Guardian is currently under Development.", 
                                                                                          AppResources.Ok);
                                            });
                return _showGuardianMessageCommand;
            }
        }

        private void GetConcussionLocList()
        {
            var concussionLocList = new ObservableCollection<InjuryRefDetailSelected>();
            // Fresh wrapper objects are built on every call, so each rebuild starts with nothing
            // selected.
            foreach (var detail in App.InjuryRefDetails.Where(x => x.InjuryRefHeader == InjuryRefHeader.Brain_Location))
            {
                concussionLocList.Add(new InjuryRefDetailSelected(detail));
            }

            ConcussionLocList = concussionLocList;
        }


        public ObservableCollection<InjuryRefDetailSelected> LossOfConsciousnessList
        {
            get => _lossOfConsciousnessList;
            set
            {
                _lossOfConsciousnessList = value;
                onPropChange("LossOfConsciousnessList");
            }
        }

        public Command LossOfConsciousnessTap
        {
            get
            {
                _lossOfConsciousnessTap = _lossOfConsciousnessTap ?? new Command((e) =>
                                            {
                                                // Single-choice behaviour: all items are cleared,
                                                // then only the tapped one is set.
                                                InjuryRefDetailSelected tappedData = e as InjuryRefDetailSelected;
                                                foreach (var item in LossOfConsciousnessList)
                                                {
                                                    item.IsSelected = false;
                                                }
                                                tappedData.IsSelected = true;

                                                // Choosing "Yes" expands the follow-up rows; any
                                                // other answer collapses them and hides the
                                                // loss-of-consciousness fields.
                                                if(CommonHelper.AreStringsEqual(tappedData.PrimaryValue, "Yes"))
                                                {
                                                    YesForLossOfConsciousnessRowHeight = GridLength.Auto;
                                                    ShowLossOfConsciousness = true;
                                                }
                                                else 
                                                {
                                                    YesForLossOfConsciousnessRowHeight = 0;
                                                    ShowLossOfConsciousness = false;
                                                }
                                            });
                return _lossOfConsciousnessTap;
            }
        }

        private void GetLossOfConsciousnessList()
        {
            try
            {
                var loc = new List<InjuryRefDetailSelected>();
                foreach (var detail in App.InjuryRefDetails.Where(x => x.InjuryRefHeader == InjuryRefHeader.Loss_of_Consciousness))
                {
                    loc.Add(new InjuryRefDetailSelected(detail));
                }

                // Descending order on PrimaryValue puts "Yes" ahead of "No", since 'Y' sorts after
                // 'N'.
                LossOfConsciousnessList = new ObservableCollection<InjuryRefDetailSelected>(loc.OrderByDescending(x => x.PrimaryValue).ToList());
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, so the list keeps its previous value.
                App.GlobalLog(ex,NewRelicConstant.NEW_INJURY_PAGEMODEL 
                                + NewRelicConstant.DOT 
                                + NewRelicConstant.GET_LOSS_OF_CONSCIOUSNESS_LIST);
            }
        }
        
        public GridLength YesForLossOfConsciousnessRowHeight
        {
            get => _yesForLossOfConsciousnessRowHeight;
            set
            {
                _yesForLossOfConsciousnessRowHeight = value;
                onPropChange("YesForLossOfConsciousnessRowHeight");
            }
        }

        public ObservableCollection<InjuryRefDetail> UnconsciousLengthList
        {
            get => _unconsciousLengthList;
            set
            {
                _unconsciousLengthList = value;
                onPropChange("UnconsciousLengthList");
            }
        }

        public InjuryRefDetail SelectedUnconsciousLength
        {
            get => _selectedUnconsciousLength;
            set
            {
                _selectedUnconsciousLength = value;
                onPropChange("SelectedUnconsciousLength");
            }
        }

        public void GetUnconsciousLength()
        {
            try
            {
                var detail = App.InjuryRefDetails.Where(x => x.InjuryRefHeader == InjuryRefHeader.Unconscious_Length);
                // Lengths are shown in SortOrder, not in their source order.
                UnconsciousLengthList = new ObservableCollection<InjuryRefDetail>(detail.OrderBy(x => x.SortOrder));
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex,NewRelicConstant.NEW_INJURY_PAGEMODEL 
                                + NewRelicConstant.DOT 
                                + NewRelicConstant.GET_UNCONSCIOUS_LENGTH);
            }
        }

        public ObservableCollection<InjuryRefDetailSelected> HeadContactItemList
        {
            get { return _headContactItemList; }
            set
            {
                _headContactItemList = value;
                onPropChange("HeadContactItemList");
            }
        }

        public double HeadContactsArrowRotation
        {
            get { return _headContactsArrowRotation; }
            set
            {
                _headContactsArrowRotation = value;
                onPropChange("HeadContactsArrowRotation");
            }
        }

        public double HeadContactLVHeight
        {
            get { return _headContactLVHeight; }
            set
            {
                _headContactLVHeight = value;
                onPropChange("HeadContactLVHeight");
            }
        }

        public string SelectedHeadContacts
        {
            get { return _selectedHeadContacts; }
            set
            {
                _selectedHeadContacts = value;
                onPropChange("SelectedHeadContacts");
            }
        }

        public Color SelectedHeadContactsTextColor
        {
            get { return _selectedHeadContactsTextColor; }
            set
            {
                _selectedHeadContactsTextColor = value;
                onPropChange("SelectedHeadContactsTextColor");
            }
        }

        public double SelectedHeadContactRowHeight
        {
            get { return _selectedHeadContactRowHeight; }
            set
            {
                _selectedHeadContactRowHeight = value;
                onPropChange("SelectedHeadContactRowHeight");
            }
        }

        public bool SelectedHeadContactsIsNotVisible
        {
            get { return _selectedHeadContactsIsNotVisible; }
            set
            {
                _selectedHeadContactsIsNotVisible = value;
                onPropChange("SelectedHeadContactsIsNotVisible");
            }
        }

       /// <summary>
       /// Async void, so callers cannot await it. The try block catches exceptions from the awaited
       /// load as well as from the list build.
       /// </summary>
       private async void GetHeadContactItem()
        {
            try
            {
                // The reference data must be loaded before App.InjuryRefDetails is filtered.
                // Otherwise the head-contact list could come out empty.
                await LoadInjuryRefList();

                var HeadContactItems = new List<InjuryRefDetailSelected>();
                var detail = App.InjuryRefDetails.Where(x => x.InjuryRefHeader == InjuryRefHeader.Head_Contact_Count);
                foreach (var InjuryDetail in detail)
                {
                    HeadContactItems.Add(new InjuryRefDetailSelected(InjuryDetail));
                }

                // Head-contact items keep their source order; no sorting is applied.
                HeadContactItemList = new ObservableCollection<InjuryRefDetailSelected>(HeadContactItems);
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex,NewRelicConstant.NEW_INJURY_PAGEMODEL 
                                + NewRelicConstant.DOT 
                                + NewRelicConstant.GET_HEAD_CONTACT_ITEM);
            }
        }

        #region Personal Info
        public string HelmetStatus
        {
            // Raised from the Helmet setter, since this text has no setter of its own.
            get => Helmet is false ? AppResources.No : AppResources.Yes;
        }

        public bool Helmet
        {
            get => _helmet;
            set
            {
                _helmet = value;
                onPropChange("Helmet");
                onPropChange("HelmetStatus");
            }
        }

        public string YearsPlayingSport
        {
            get => _yearsPlayingSport;
            set
            {
                _yearsPlayingSport = value;
                onPropChange("YearsPlayingSport");
            }
        }

        public ObservableCollection<InjuryRefDetail> TeamLevelList
        {
            get => _teamLevelList;
            set
            {
                _teamLevelList = value;
                onPropChange("TeamLevelList");
            }
        }

        public InjuryRefDetail SelectedTeamLevel
        {
            get => _selectedTeamLevel;
            set
            {
                _selectedTeamLevel = value;
                onPropChange("SelectedTeamLevel");
            }
        }

        /// <summary>
        /// Async void like GetHeadContactItem: the reference list is loaded first, and any failure
        /// is logged rather than thrown to the caller.
        /// </summary>
        private async void GetTeamLevel()
        {
            try
            {
                await LoadInjuryRefList();

                var detail = App.InjuryRefDetails.Where(x => x.InjuryRefHeader == InjuryRefHeader.TeamLevel_Prefix);
                // Team levels keep their source order.
                TeamLevelList = new ObservableCollection<InjuryRefDetail>(detail);
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex,NewRelicConstant.NEW_INJURY_PAGEMODEL 
                                + NewRelicConstant.DOT 
                                + NewRelicConstant.GET_TEAM_LEVEL);
            }
        }

        public string Height
        {
            get => _height;
            set
            {
                _height = value;
                onPropChange("Height");
            }
        }

        public string Weight
        {
            get => _weight;
            set
            {
                _weight = value;
                onPropChange("Weight");
            }
        }
        #endregion

        #region Mostrecent Concussion
        public string NumberOfConcussions
        {
            get => _numberOfConcussions;
            set
            {
                _numberOfConcussions = value;
                onPropChange("NumberOfConcussions");
            }
        }

        public bool ShowLossOfConsciousness
        {
            get => _showLossOfConsciousness;
            set
            {
                _showLossOfConsciousness = value;
                onPropChange("ShowLossOfConsciousness");
            }
        }

        public bool HasForMostRecentConcussion
        {
            get => _hasForMostRecentConcussion;
            set
            {
                _hasForMostRecentConcussion = value;
                onPropChange("HasForMostRecentConcussion");
            }
        }

        public GridLength YesForMostRecentConcussionRowHeight
        {
            get => _yesForMostRecentConcussionRowHeight;
            set
            {
                _yesForMostRecentConcussionRowHeight = value;
                onPropChange("YesForMostRecentConcussionRowHeight");
            }
        }

        public ObservableCollection<InjuryRefDetailSelected> MostRecentLossOfConsciousnessRadBtnList
        {
            get => _mostRecentLossOfConsciousnessRadBtnList;
            set
            {
                _mostRecentLossOfConsciousnessRadBtnList = value;
                onPropChange("MostRecentLossOfConsciousnessRadBtnList");
            }
        }

        /// <summary>
        /// Same single-choice pattern as LossOfConsciousnessTap, wrapped in a try. A failure leaves
        /// the earlier selection and row state partly changed, and the error is logged.
        /// </summary>
        public Command MostRecentLossOfConsciousnessRadBtnTap
        {
            get
            {
                _mostRecentLossOfConsciousnessRadBtnTap = _mostRecentLossOfConsciousnessRadBtnTap ?? new Command((e) =>
                                                        {
                                                            try
                                                            {
                                                                InjuryRefDetailSelected tappedData = e as InjuryRefDetailSelected;
                                                                foreach (var item in MostRecentLossOfConsciousnessRadBtnList)
                                                                {
                                                                    item.IsSelected = false;
                                                                }
                                                                tappedData.IsSelected = true;

                                                                // "Yes" expands the most-recent-concussion detail
                                                                // rows; any other answer collapses them.
                                                                if (CommonHelper.AreStringsEqual(tappedData.PrimaryValue, "Yes"))
                                                                {
                                                                    YesForMostRecentConcussionRowHeight = GridLength.Auto;
                                                                    HasForMostRecentConcussion = true;
                                                                }
                                                                else
                                                                {
                                                                    YesForMostRecentConcussionRowHeight = 0;
                                                                    HasForMostRecentConcussion = false;
                                                                }
                                                            }
                                                            catch (Exception ex)
                                                            {
                                                                App.GlobalLog(ex,NewRelicConstant.NEW_INJURY_PAGEMODEL 
                                                                                    + NewRelicConstant.DOT 
                                                                                    + NewRelicConstant.MOST_RECENT_LOSS_OF_CONSCIOUSNESS_RAD_BTN_TAP);
                                                            }
                                                        });
                return _mostRecentLossOfConsciousnessRadBtnTap;
            }
        }

        /// <summary>
        /// Reads the same Loss_of_Consciousness details as GetLossOfConsciousnessList but wraps
        /// them in its own new objects. This keeps the two radio lists as separate collections.
        /// </summary>
        private void GetMostRecentLossOfConsciousnessRadBtnList()
        {
            try
            {
                var mostRecentList = new List<InjuryRefDetailSelected>();
                foreach (var detail in App.InjuryRefDetails.Where(x => x.InjuryRefHeader == InjuryRefHeader.Loss_of_Consciousness))
                {
                    mostRecentList.Add(new InjuryRefDetailSelected(detail));
                }

                // Descending order puts "Yes" first, matching the order of the current-injury
                // list.
                MostRecentLossOfConsciousnessRadBtnList = new ObservableCollection<InjuryRefDetailSelected>(mostRecentList.OrderByDescending(x => x.PrimaryValue).ToList());
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex,NewRelicConstant.NEW_INJURY_PAGEMODEL 
                                + NewRelicConstant.DOT 
                                + NewRelicConstant.GET_MOST_RECENT_LOSS_OF_CONSCIOUSNESS_RAD_BTN_LIST);
            }
        }

        public ObservableCollection<IDValuePair> MonthList
        {
            get => _monthList;
            set
            {
                _monthList = value;
                onPropChange("MonthList");
            }
        }

        public ObservableCollection<IDValuePair> YearList
        {
            get => _yearList;
            set
            {
                _yearList = value;
                onPropChange("YearList");
            }
        }

        public IDValuePair SelectedMonthOfMostRecentConcussion
        {
            get => _selectedMonthOfMostRecentConcussion;
            set
            {
                _selectedMonthOfMostRecentConcussion = value;
                onPropChange("SelectedMonthOfMostRecentConcussion");
            }
        }

        public IDValuePair SelectedYearOfMostRecentConcussion
        {
            get => _selectedYearOfMostRecentConcussion;
            set
            {
                _selectedYearOfMostRecentConcussion = value;
                onPropChange("SelectedYearOfMostRecentConcussion");
            }
        }

        #endregion

        #region Sport Picker
        // 1. Tracks the list of sports
        public ObservableCollection<IDValuePair> SportList
        {
            get => _sportList;
            set
            {
                _sportList = value;
                onPropChange("SportList");
            }
        }

        //2. Tracks the selected sport
        public IDValuePair SelectedSport
        {
            get => _selectedSport;
            set
            {
                _selectedSport = value;
                onPropChange("SelectedSport");
            }
        }

        //3. Tracks the picker's enabled state to manage the picker's interactability
        public bool SportPickerEnabled
        {
            get => _sportPickerEnabled;
            set
            {
                _sportPickerEnabled = value;
                onPropChange("SportPickerEnabled");
            }
        }

        //4. Tracks the picker's background color
        public Color SportPickerBGColor
        {
            get => _sportPickerBGColor;
            set
            {
                _sportPickerBGColor = value;
                onPropChange("SportPickerBGColor");
            }
        }
        #endregion

        #endregion
    }
}
