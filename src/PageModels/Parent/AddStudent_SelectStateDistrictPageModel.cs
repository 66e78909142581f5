/*
 * Runs the parent's add-a-student step where a state and then a district are picked before moving
 * on to the claim page. The constructor starts loading states without awaiting them and enables
 * the state picker only after that load succeeds. Setting a non-empty SelectedState runs
 * StateUnfocusCommand, which shows the district area and starts GetDistricts. GetDistricts fills
 * both the full district list and the filtered list that EntryTextChangedCommand narrows as the
 * user types. DistrictUnfocusCommand takes the chosen district, fetches its requirements, turns
 * three flags into a page index and pushes the claim page with state, district and index.
 */
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Controls;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using RalriVio.Models;
using RalriVio.PageModels.Shared;
using RalriVio.PublicApiCall;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace RalriVio.PageModels.Parent
{
    public class AddStudent_SelectStateDistrictPageModel : BasePageModel
    {
        private ObservableCollection<String> _stateList;
        private Boolean _IsStatePickerEnabled;
        private String _StatePickerColor;
        private String _selectedState;

        private ObservableCollection<GuidValuePair> _districtList;
        private ObservableCollection<GuidValuePair> _fliterDistrictList;
        private GuidValuePair _selectedDistrict;


        private Command _stateUnfocusCommand;
        private Command _districtUnfocusCommand;
        private Boolean _isDistrictVisible;
        private String _entryText;
        private Command _entryTextChangedCommand;

        /// <summary>
        /// Starts with the state picker disabled and grey, empty state and district lists, and the
        /// district area hidden. Assigning string.Empty to SelectedState here does not trigger the
        /// district load, because the setter only runs the command for non-empty values.
        /// </summary>
        public AddStudent_SelectStateDistrictPageModel() : base(true)
        {
            IsNotRootPage = true;
            PageTitle = AppResources.AddAStudent;
            IsStatePickerEnabled = false;
            StatePickerColor = "#b8b8b8";
            StateList = new ObservableCollection<String>();
            DistrictList = new ObservableCollection<GuidValuePair>();
            IsDistrictVisible = false;
            SelectedState = string.Empty;
            // Not awaited, so the constructor returns before states arrive; the picker is enabled
            // later by GetStates itself.
            GetStates();
        }

        /// <summary>
        /// Without internet it returns at once, leaving the picker disabled and grey with an empty
        /// list.
        /// </summary>
        private async Task GetStates()
        {
            if (!await IsInternetAvailableAsync())
            {
                return;
            }
            // This local collection shadows the field, so the field changes only through the
            // StateList setter, which also raises the change notification.
            ObservableCollection<String> _stateList = new ObservableCollection<String>();
            try
            {
                var result = await AccountApiCallPublic.Get().GetStates();
                if (result != null)
                {
                    foreach (String state in result)
                    {
                        _stateList.Add(state);
                    }
                }
                // Enabling the picker and turning it white happens only on this success path; a
                // null result still enables it with an empty list.
                StateList = _stateList;
                IsStatePickerEnabled = true;
                StatePickerColor = "#FFFFFF";
            }
            catch (Exception ex)
            {
                // On failure the partly filled list is still published, but the picker stays
                // disabled.
                StateList = _stateList;
                App.GlobalLog(ex, NewRelicConstant.ADD_STUDENT_SELECT_STATE_DISTRICT_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_STATES);
            }

        }

        /// <summary>
        /// Loads districts for the current SelectedState and replaces both lists with a fresh
        /// collection rather than editing the bound ones.
        /// </summary>
        private async Task GetDistricts()
        {
            ObservableCollection<GuidValuePair> _districtList = new ObservableCollection<GuidValuePair>();
            try
            {
                ShowLoading();
                var result = await AccountApiCallPublic.Get().GetDistricts(SelectedState);
                HideLoading();
                if (result != null)
                {
                    foreach (dynamic state in result)
                    {
                        // Each item is read dynamically: id is turned into a string and parsed as
                        // a Guid, so an id that is not a valid Guid throws, lands in the catch,
                        // and only the districts added before it are kept.
                        _districtList.Add(new GuidValuePair
                        {
                            ID = new Guid(CommonHelper.ConvertToString(state.id)),
                            Value = state.districtName
                        });
                    }
                }
                DistrictList = _districtList;
                // Both properties get the same instance, so until the user types a filter the
                // filtered list shows every district.
                FliterDistrictList = _districtList;
            }
            catch (Exception ex)
            {
                DistrictList = _districtList;
                FliterDistrictList = _districtList;
                App.GlobalLog(ex, NewRelicConstant.ADD_STUDENT_SELECT_STATE_DISTRICT_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_DISTRICTS);
            }
        }

        #region Public properties
        public Boolean IsStatePickerEnabled
        {
            get
            {
                return _IsStatePickerEnabled;
            }
            set
            {
                _IsStatePickerEnabled = value;
                onPropChange(nameof(IsStatePickerEnabled));
            }
        }

        public String StatePickerColor
        {
            get
            {
                return _StatePickerColor;
            }
            set
            {
                _StatePickerColor = value;
                onPropChange(nameof(StatePickerColor));
            }
        }

        public ObservableCollection<String> StateList
        {
            get
            {
                return _stateList;
            }
            set
            {
                _stateList = value;
                onPropChange(nameof(StateList));
            }
        }

        /// <summary>
        /// The field is stored before the command runs, so the command reads the new value; the
        /// change notification follows afterwards.
        /// </summary>
        public String SelectedState
        {
            get
            {
                return _selectedState;
            }
            set
            {
                _selectedState = value;
                if (!String.IsNullOrEmpty(_selectedState))
                {
                    StateUnfocusCommand.Execute(null);
                }
                onPropChange(nameof(SelectedState));
            }
        }

        public ObservableCollection<GuidValuePair> DistrictList
        {
            get
            {
                return _districtList;
            }
            set
            {
                _districtList = value;
                onPropChange(nameof(DistrictList));
            }
        }

        public ObservableCollection<GuidValuePair> FliterDistrictList
        {
            get
            {
                return _fliterDistrictList;
            }
            set
            {
                _fliterDistrictList = value;
                onPropChange(nameof(FliterDistrictList));
            }
        }

        public GuidValuePair SelectedDistrict
        {
            get
            {
                return _selectedDistrict;
            }
            set
            {
                _selectedDistrict = value;
                onPropChange(nameof(SelectedDistrict));
            }

        }

        #endregion

        #region public Commands

        /// <summary>
        /// Created once on first access and cached, like the other commands here.
        /// </summary>
        public Command StateUnfocusCommand
        {
            get
            {
                return _stateUnfocusCommand ?? (_stateUnfocusCommand = new Command(
                async (obj) =>
                {
                    try
                    {
                        if (!await IsInternetAvailableAsync())
                        {
                            return;
                        }
                        // An empty state hides the district area and clears the full list; the
                        // filtered list is left as it was.
                        if (string.IsNullOrEmpty(SelectedState))
                        {
                            IsDistrictVisible = false;
                            DistrictList = new ObservableCollection<GuidValuePair>();
                            return;
                        }
                        else
                        {
                            IsDistrictVisible = true;
                        }
                        // Not awaited, so the command finishes while districts are still loading.
                        GetDistricts();
                    }
                    catch (Exception ex)
                    {
                        App.GlobalLog(ex, NewRelicConstant.ADD_STUDENT_SELECT_STATE_DISTRICT_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.STATE_UNFOCUS_COMMAND);
                    }
                }));
            }
        }

        /// <summary>
        /// The command parameter is expected to be the picked GuidValuePair; any other type becomes
        /// null and nothing further happens.
        /// </summary>
        public Command DistrictUnfocusCommand
        {
            get
            {
                return _districtUnfocusCommand ?? (_districtUnfocusCommand = new Command(
                async (obj) =>
                {
                    try
                    {
                        if (!await IsInternetAvailableAsync())
                        {
                            return;
                        }
                        SelectedDistrict = obj as GuidValuePair;
                        if (!String.IsNullOrEmpty(SelectedState) && SelectedDistrict != null)
                        {
                            ShowLoading();
                            // Requirements are looked up by the district's Guid converted to a
                            // string.
                            dynamic result = await AccountApiCallPublic.Get().GetDistrictRequirements(CommonHelper.ConvertToString(SelectedDistrict.ID));
                            HideLoading();
                            if (result != null)
                            {
                                try
                                {
                                    bool isSIDEnabled = CommonHelper.ConvertDynamicToBool(result.sid);
                                    bool isLastNameEnabled = CommonHelper.ConvertDynamicToBool(result.lastName);
                                    bool isDOBEnabled = CommonHelper.ConvertDynamicToBool(result.dob);
                                    // Each requirement is a pair of claim fields. Example:
                                    // lastName and dob true gives 1 whatever sid is; lastName and
                                    // sid without dob gives 2; sid and dob without lastName gives
                                    // 3; one flag or none keeps the default 1.
                                    var pageIndex = 1;

                                    if (isLastNameEnabled && isDOBEnabled)
                                        pageIndex = 1;
                                    else if (isLastNameEnabled && isSIDEnabled) 
                                        pageIndex = 2;
                                    else if (isSIDEnabled && isDOBEnabled)
                                        pageIndex = 3;

                                    // Passes state, district and page index, in that order, as the
                                    // claim page's arguments.
                                    await Push(".Parent.AddStudent_ClaimPageModel", true, new object[] { SelectedState, SelectedDistrict, pageIndex }, null, true, true);
                                }
                                catch (Exception ex)
                                {
                                    // Any error while reading the flags or navigating shows a
                                    // generic alert and is logged under a literal label instead of
                                    // the shared constants.
                                    Alert("Error");
                                    App.GlobalLog(ex, "AddStudent_SelectStateDistrictPageModel.DistrictUnfocusCommand");
                                }
                            }
                            else
                            {
                                // A null requirements result shows the localized error and stays
                                // on this page.
                                Alert(AppResources.ErrorWhileGettingDistrictRequirement);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        App.GlobalLog(ex, NewRelicConstant.ADD_STUDENT_SELECT_STATE_DISTRICT_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.DISTRICT_UNFOCUS_COMMAND);
                    }
                }));
            }
        }

        public Boolean IsDistrictVisible
        {
            get
            {
                return _isDistrictVisible;
            }
            set
            {
                _isDistrictVisible = value;
                onPropChange(nameof(IsDistrictVisible));
            }
        }

        /// <summary>
        /// Search text typed into the district box; it is only read when EntryTextChangedCommand
        /// runs.
        /// </summary>
        public String EntryText
        {
            get
            {
                return _entryText;
            }
            set
            {
                _entryText = value;
                onPropChange(nameof(EntryText));
            }
        }

        public Command EntryTextChangedCommand
        {
            get
            {
                return _entryTextChangedCommand ?? (_entryTextChangedCommand = new Command(
                async () =>
                {
                    try
                    {
                        // Case-insensitive substring match through ToLower; empty text matches
                        // every district. A null EntryText throws, which is logged and leaves the
                        // previous filtered list in place. DistrictList itself is never narrowed,
                        // so clearing the text restores all districts.
                        FliterDistrictList = new ObservableCollection<GuidValuePair>(DistrictList.Where(e => e.Value.ToLower().Contains(EntryText.ToLower())));
                    }
                    catch (Exception ex)
                    {
                        App.GlobalLog(ex, NewRelicConstant.ADD_STUDENT_SELECT_STATE_DISTRICT_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.ENTRY_TEXT_CHANGED_COMMAND);
                    }
                }));
            }
        }

        #endregion
    }
}
