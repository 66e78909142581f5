/*
 * Lets the user pick a state, loads that state's districts from the public account API, filters
 * them by typed text, and opens the school search for the tapped district. The constructor starts
 * GetStates without awaiting it. GetStates then assigns SelectedState, and for any non-empty value
 * its setter runs StateUnfocusCommand, which shows the district area and starts GetDistricts.
 * DistrictList holds the full loaded set, while FilterDistrictList holds what the filter produced.
 * Both are replaced rather than edited, and every setter raises onPropChange so bindings refresh.
 * The Even flag on each district alternates along the list to stripe rows.
 */
using System.Collections.ObjectModel;
using System.Text.Json;

using CommunityToolkit.Mvvm.Messaging;

using Microsoft.Maui.Controls;

using LorvaRel.Objects;

using RalriVio.Helpers;
using RalriVio.LanguageResource;
using RalriVio.Models;
using RalriVio.PageModels.Shared;
using RalriVio.PublicApiCall;
using RalriVio.Views;

namespace RalriVio.PageModels.Parent
{
    public class Schedule_DistrictSearchPageModel : BasePageModel
    {
        private ObservableCollection<string> _stateList;
        private string _selectedState;

        private ObservableCollection<DistrictGuidValuePair> _districtList;
        private ObservableCollection<DistrictGuidValuePair> _filterDistrictList;
        private DistrictGuidValuePair _selectedDistrict;
        private bool _isDistrictVisible;
        private string _entryText;

        private Command _entryTextChangedCommand;
        private Command _districtTapCommand;
        private Command _stateUnfocusCommand;

       

        public Schedule_DistrictSearchPageModel() : base(true)
        {
            this.IsNotRootPage = true;
            this.PageTitle = AppResources.ScheduleSearch; 


            //To show logo
            this.ShowLogo = true;
            this.ShowTitle = false;

            StateList = new ObservableCollection<string>();
            DistrictList = new ObservableCollection<DistrictGuidValuePair>();
            this.IsDistrictVisible = false;
            // An empty value does not execute StateUnfocusCommand, so no district request is made
            // while the page is being built.
            SelectedState = string.Empty;
            // This call is not awaited, so the constructor returns while states are still loading;
            // GetStates catches and logs its own errors.
            GetStates();
        }


        private async Task GetStates()
        {
            // Without a connection, StateList stays as the empty collection made in the
            // constructor.
            if (!await IsInternetAvailableAsync())
                return;

            // The leading blank entry makes the first picker option mean no state. For example, an
            // API result of A, B gives a StateList of "", A, B.
            ObservableCollection<string> temp = new ObservableCollection<string> { string.Empty }; ;
            try
            {
                ObservableCollection<string> lst = await AccountApiCallPublic.Get().GetStates();

                if (lst != null)
                {
                    foreach (string tempList in lst)
                    {
                        temp.Add(tempList);
                    }
                }

                StateList = temp;
                // Selecting the blank first entry leaves districts unloaded, because the
                // SelectedState setter ignores empty values.
                SelectedState = StateList.First();
            }
            catch (Exception ex)
            {
                // On failure the picker still gets the blank entry plus any states already copied
                // into temp.
                StateList = temp;
                App.GlobalLog(ex, NewRelicConstant.SCHEDULE_DISTRICT_SEARCH_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_STATES);
            }
        }

        private async Task GetDistricts()
        {
            ObservableCollection<DistrictGuidValuePair> temp = new ObservableCollection<DistrictGuidValuePair>();
            try
            {
                this.ShowLoading();
                // Each returned item is read dynamically and must expose id and districtName
                // members.
                List<object> lst = await AccountApiCallPublic.Get().GetDistricts(this.SelectedState);
                this.HideLoading();
                if (lst != null)
                {
                    // is_even is flipped before each add, so the first district gets Even false,
                    // the second true, the third false, and so on.
                    bool is_even = true;
                    foreach (dynamic t in lst)
                    {
                        is_even = !is_even;
                        // The id goes through its string form into a Guid. A value that is not a
                        // GUID throws into the catch, which keeps the districts added so far.
                        temp.Add(new DistrictGuidValuePair { ID = new Guid(CommonHelper.ConvertToString(t.id)), Value = t.districtName, Even = is_even });
                    }
                }

                // Both properties point at the same collection until the first filter pass
                // replaces FilterDistrictList.
                DistrictList = temp;
                FilterDistrictList = temp;
            }
            catch (Exception ex)
            {
                DistrictList = temp;
                FilterDistrictList = temp;
                App.GlobalLog(ex, NewRelicConstant.SCHEDULE_DISTRICT_SEARCH_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_DISTRICTS);
            }
        }

        public ObservableCollection<string> StateList
        {
            get
            {
                return _stateList;
            }
            set
            {
                _stateList = value;
                onPropChange("StateList");
            }
        }
        public string SelectedState
        {
            get
            {
                return _selectedState;
            }
            set
            {
                _selectedState = value;
                onPropChange("SelectedState");
                // Any non-empty state, whether set by GetStates or by the view, reloads districts
                // through the command. The argument passed is not used, because the command reads
                // SelectedState itself.
                if (!string.IsNullOrEmpty(_selectedState))
                {
                    this.StateUnfocusCommand.Execute(this.SelectedState);
                }
            }
        }

        public ObservableCollection<DistrictGuidValuePair> DistrictList
        {
            get
            {
                return _districtList;
            }
            set
            {
                _districtList = value;
                onPropChange("DistrictList");
            }
        }

        public ObservableCollection<DistrictGuidValuePair> FilterDistrictList
        {
            get
            {
                return _filterDistrictList;
            }
            set
            {
                _filterDistrictList = value;
                onPropChange("FilterDistrictList");
            }
        }

        public DistrictGuidValuePair SelectedDistrict
        {
            get
            {
                return _selectedDistrict;
            }
            set
            {
                _selectedDistrict = value;
                onPropChange("SelectedDistrict");
            }
        }

        public bool IsDistrictVisible
        {
            get { return _isDistrictVisible; }
            set { _isDistrictVisible = value; onPropChange("IsDistrictVisible"); }
        }

        public string EntryText
        {
            get { return _entryText; }
            set { _entryText = value; onPropChange("EntryText"); }
        }

        public Command EntryTextChangedCommand
        {
            get
            {
                return _entryTextChangedCommand ?? (_entryTextChangedCommand = new Command(async () =>
                {
                    try
                    {
                        // This is a case-insensitive substring match over the full DistrictList,
                        // built into a new collection, and an empty EntryText matches every
                        // district. For example, North, South and East filtered with "th" keep
                        // North and South.
                        ObservableCollection<DistrictGuidValuePair> fillter_list = new ObservableCollection<DistrictGuidValuePair>(DistrictList.Where(e => e.Value.ToLower().Contains(this.EntryText.ToLower())));
                        // Stripes are recomputed for the filtered order. The items are the same
                        // objects held in DistrictList, so their Even values there change too.
                        bool is_even = true;
                        foreach (DistrictGuidValuePair dis in fillter_list)
                        {
                            is_even = !is_even;
                            dis.Even = is_even;
                        }
                        this.FilterDistrictList = fillter_list;
                    }
                    catch (Exception ex)
                    {
                        App.GlobalLog(ex, NewRelicConstant.SCHEDULE_DISTRICT_SEARCH_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.ENTRY_TEXT_CHANGED_COMMAND);
                    }
                }));
            }
        }

        public Command DistrictTapCommand
        {
            get
            {
                return _districtTapCommand ?? (_districtTapCommand = new Command(async () =>
                {
                    try
                    {
                        if (!await IsInternetAvailableAsync())
                            return;
                            // The array order, district name then ID, matches the parameters of
                            // the Schedule_SchoolSearchPageModel constructor.
                            Push(".Parent.Schedule_SchoolSearchPageModel", true, new object[] { this.SelectedDistrict.Value, this.SelectedDistrict.ID });
                    }
                    catch (Exception ex)
                    {
                        App.GlobalLog(ex, NewRelicConstant.SCHEDULE_DISTRICT_SEARCH_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.DISTRICT_TAP_COMMAND);
                    }
                }));
            }
        }

        public Command StateUnfocusCommand
        {
            get
            {
                return _stateUnfocusCommand ?? (_stateUnfocusCommand = new Command(async (e) =>
                {
                    if (!await IsInternetAvailableAsync())
                        return;

                    // An empty state hides the district area and clears DistrictList only;
                    // FilterDistrictList keeps its last value.
                    if (string.IsNullOrEmpty(this.SelectedState))
                    {
                        this.IsDistrictVisible = false;
                        this.DistrictList = new ObservableCollection<DistrictGuidValuePair>();
                    }
                    else
                    {
                        this.IsDistrictVisible = true;
                        // This call is not awaited, so the command finishes while districts load;
                        // GetDistricts shows the loader and logs its own errors.
                        GetDistricts();
                    }
                }));
            }
        }
    }
}
