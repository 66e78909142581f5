using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Newtonsoft.Json;
using LorvaRel.Objects;
using LorvaRel.Objects.Enums;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using RalriVio.Models;
using RalriVio.Pages.Coach;
using RalriVio.PageModels.Shared;

namespace RalriVio.PageModels.Coach;

public partial class NewInjuryPageModel : BasePageModel
{
    #region Initial Injury Info Section
    public ObservableCollection<InjuryRefDetail> WhereInjuryOccurredList
    {
        get { return _whereInjuryOccurredList; }
        set { _whereInjuryOccurredList = value; onPropChange("WhereInjuryOccurredList"); }
    }

    public InjuryRefDetail SelectedWhereInjuryOccurred
    {
        get { return _selectedWhereInjuryOccurred; }
        set { _selectedWhereInjuryOccurred = value; onPropChange("SelectedWhereInjuryOccurred"); }
    }

    /// <summary>
    /// async void: callers cannot await this, so the list may still be stale when the caller
    /// continues, and exceptions are only logged by the catch below.
    /// </summary>
    public async void GetWhereInjuryOccurred()
    {
        try
        {
            await LoadInjuryRefList();

            // The list is only rebuilt when there is no current choice or the chosen item has
            // become inactive, so a valid user choice is never reset.
            if (SelectedWhereInjuryOccurred == null || !SelectedWhereInjuryOccurred.Active)
            {
                // A placeholder with id -1 goes first so the picker starts on a prompt instead of
                // a real location; code reading the choice should treat -1 as no selection.
                var injuryRefDetails = new List<InjuryRefDetail>
                {
                    new InjuryRefDetail
                    {
                        InjuryRefDetailId = -1,
                        PrimaryValue = AppResources.SelectWhereInjuryOccurred
                    }
                };

                // This throws if App.InjuryRefDetails is still null after the load attempt; the
                // catch below then logs it and the list stays as it was.
                injuryRefDetails.AddRange(App.InjuryRefDetails.Where(x => x.InjuryRefHeader == InjuryRefHeader.InjuryOccurred));

                WhereInjuryOccurredList = new ObservableCollection<InjuryRefDetail>(injuryRefDetails);
                SelectedWhereInjuryOccurred = WhereInjuryOccurredList.First();
            }
        }
        catch (Exception ex)
        {
            App.GlobalLog(ex, $"{NewRelicConstant.NEW_INJURY_PAGEMODEL}{NewRelicConstant.DOT}{NewRelicConstant.GET_WHERE_INJURY_OCCURRED}");
        }
    }

    private string _mechanism { get; set; }
    public string Mechanism
    {
        get => _mechanism;
        set
        {
            _mechanism = value;
            onPropChange("Mechanism");
        }
    }

    public Command ArrowClickedCmd
    {
        get
        {
            // The command is built once and cached, so the same instance is returned on every get
            // and bindings do not see a new command each time.
            return _arrowClickedCmd ?? (_arrowClickedCmd = new Command(async e =>
            {
                // Nothing is loaded or opened while offline; the tap is silently dropped.
                if (!await IsInternetAvailableAsync())
                {
                    return;
                }

                // The command parameter is a string code from the view: "0" to "9" open a
                // multi-select page, "100" toggles the inline head contact list, "101" toggles the
                // note to guardians; any other value only triggers the height callback.
                var code = e as string;
                // Both loads run before the switch so every branch below can read the reference
                // lists; the per-case null-or-empty checks then rebuild only the one collection
                // that branch needs.
                await LoadInjuryRefList();
                await LoadAllDropDownList();
                var pageOptions = new MultiOptionsPage();
                switch (code)
                {
                    case "0": // anatomical sites
                        if (AnatomicalSites == null || AnatomicalSites.Count == 0)
                        {
                            GetAnatomicalSites();
                        }

                        (pageOptions.BindingContext as MultiOptionsPageModel).ListJsonString = JsonConvert.SerializeObject(AnatomicalSites);
                        // The title and handler are set after the push; the event must be
                        // subscribed before the user confirms a choice on that page.
                        await Navigation.PushAsync(pageOptions);
                        (pageOptions.BindingContext as MultiOptionsPageModel).Title = AppResources.AnatomicalSites;
                        (pageOptions.BindingContext as MultiOptionsPageModel).OnItemSelect += (_, sites) =>
                        {
                            AnatomicalSites = sites;
                            SelectedAnaSites = buildSelectedCheckboxesFromSourceAsString(AnatomicalSites);
                            // Grey marks the placeholder text and black marks real choices; the
                            // test depends on buildSelectedCheckboxesFromSourceAsString returning
                            // CLICK_TO_SELECT when nothing is ticked.
                            SelectedAnaSitesTextColor = CommonHelper.AreStringsEqual(SelectedAnaSites, Constants.CLICK_TO_SELECT) ? AppColors.DISABLE_GRAY_COLOR : AppColors.BLACK_COLOR;
                        };
                        break;

                    case "1": // injury type
                        if (InjuryTypes == null || InjuryTypes.Count == 0)
                        {
                            GetInjuryTypes();
                        }

                        (pageOptions.BindingContext as MultiOptionsPageModel).ListJsonString = JsonConvert.SerializeObject(InjuryTypes);
                        await Navigation.PushAsync(pageOptions);
                        (pageOptions.BindingContext as MultiOptionsPageModel).Title = AppResources.InjuryType;
                        (pageOptions.BindingContext as MultiOptionsPageModel).OnItemSelect += (_, sites) =>
                        {
                            InjuryTypes = sites;
                            SelectedInjuryTypes = buildSelectedCheckboxesFromSourceAsString(InjuryTypes);
                            SelectedInjuryTypesTextColor = CommonHelper.AreStringsEqual(SelectedInjuryTypes, Constants.CLICK_TO_SELECT) ? AppColors.DISABLE_GRAY_COLOR : AppColors.BLACK_COLOR;
                        };
                        break;

                    case "2": // modalities
                        if (Modalities == null || Modalities.Count == 0)
                        {
                            GetModalities();
                        }

                        (pageOptions.BindingContext as MultiOptionsPageModel).ListJsonString = JsonConvert.SerializeObject(Modalities);
                        await Navigation.PushAsync(pageOptions);
                        (pageOptions.BindingContext as MultiOptionsPageModel).Title = AppResources.Modalities;
                        (pageOptions.BindingContext as MultiOptionsPageModel).OnItemSelect += (_, modalities) =>
                        {
                            Modalities = modalities;
                            SelectedModalities = buildSelectedCheckboxesFromSourceAsString(Modalities);
                            SelectedModalitiesTextColor = CommonHelper.AreStringsEqual(SelectedModalities, Constants.CLICK_TO_SELECT) ? AppColors.DISABLE_GRAY_COLOR : AppColors.BLACK_COLOR;
                        };
                        break;

                    case "3": // therapeutic exercises
                        if (TherapeuticExercises == null || TherapeuticExercises.Count == 0)
                        {
                            GetTherapeuticExercises();
                        }

                        (pageOptions.BindingContext as MultiOptionsPageModel).ListJsonString = JsonConvert.SerializeObject(TherapeuticExercises);
                        await Navigation.PushAsync(pageOptions);
                        (pageOptions.BindingContext as MultiOptionsPageModel).Title = AppResources.TherapeuticExercises;
                        (pageOptions.BindingContext as MultiOptionsPageModel).OnItemSelect += (_, therapeuticExercises) =>
                        {
                            TherapeuticExercises = therapeuticExercises;
                            SelectedTherapeuticExercise = buildSelectedCheckboxesFromSourceAsString(TherapeuticExercises);
                            SelectedTherapeuticExerciseTextColor = CommonHelper.AreStringsEqual(SelectedTherapeuticExercise, Constants.CLICK_TO_SELECT) ? AppColors.DISABLE_GRAY_COLOR : AppColors.BLACK_COLOR;
                        };
                        break;

                    case "4": // bodysides
                        if (BodySides == null || BodySides.Count == 0)
                        {
                            GetBodySides();
                        }

                        (pageOptions.BindingContext as MultiOptionsPageModel).ListJsonString = JsonConvert.SerializeObject(BodySides);
                        await Navigation.PushAsync(pageOptions);
                        (pageOptions.BindingContext as MultiOptionsPageModel).Title = AppResources.BodySide;
                        (pageOptions.BindingContext as MultiOptionsPageModel).OnItemSelect += (_, bodySites) =>
                        {
                            BodySides = bodySites;
                            SelectedBodySides = buildSelectedCheckboxesFromSourceAsString(BodySides);
                            SelectedBodySidesTextColor = CommonHelper.AreStringsEqual(SelectedBodySides, Constants.CLICK_TO_SELECT) ? AppColors.DISABLE_GRAY_COLOR : AppColors.BLACK_COLOR;
                        };
                        break;

                    case "5": // observations
                        if (Observations == null || Observations.Count == 0)
                        {
                            GetObservations();
                        }

                        (pageOptions.BindingContext as MultiOptionsPageModel).ListJsonString = JsonConvert.SerializeObject(Observations);
                        await Navigation.PushAsync(pageOptions);
                        (pageOptions.BindingContext as MultiOptionsPageModel).Title = AppResources.Observation;
                        (pageOptions.BindingContext as MultiOptionsPageModel).OnItemSelect += (_, observations) =>
                        {
                            Observations = observations;
                            SelectedObservations = buildSelectedCheckboxesFromSourceAsString(Observations);
                            SelectedObservationsTextColor = CommonHelper.AreStringsEqual(SelectedObservations, Constants.CLICK_TO_SELECT) ? AppColors.DISABLE_GRAY_COLOR : AppColors.BLACK_COLOR;
                        };
                        break;

                    case "6": // palpations
                        if (Palpations == null || Palpations.Count == 0)
                        {
                            GetPalpations();
                        }

                        (pageOptions.BindingContext as MultiOptionsPageModel).ListJsonString = JsonConvert.SerializeObject(Palpations);
                        await Navigation.PushAsync(pageOptions);
                        (pageOptions.BindingContext as MultiOptionsPageModel).Title = AppResources.Palpation;
                        (pageOptions.BindingContext as MultiOptionsPageModel).OnItemSelect += (_, palpations) =>
                        {
                            Palpations = palpations;
                            SelectedPalpation = buildSelectedCheckboxesFromSourceAsString(Palpations);
                            SelectedPalpationTextColor = CommonHelper.AreStringsEqual(SelectedPalpation, Constants.CLICK_TO_SELECT) ? AppColors.DISABLE_GRAY_COLOR : AppColors.BLACK_COLOR;
                        };
                        break;

                    case "7": // initial treatments
                        if (InitialTreatments == null || InitialTreatments.Count == 0)
                        {
                            GetInitialTreatments();
                        }

                        (pageOptions.BindingContext as MultiOptionsPageModel).ListJsonString = JsonConvert.SerializeObject(InitialTreatments);
                        await Navigation.PushAsync(pageOptions);
                        (pageOptions.BindingContext as MultiOptionsPageModel).Title = AppResources.InitialTreatment;
                        (pageOptions.BindingContext as MultiOptionsPageModel).OnItemSelect += (_, initialTreatments) =>
                        {
                            InitialTreatments = initialTreatments;
                            SelectedInitialTreatments = buildSelectedCheckboxesFromSourceAsString(InitialTreatments);
                            SelectedInitialTreatmentsTextColor = CommonHelper.AreStringsEqual(SelectedInitialTreatments, Constants.CLICK_TO_SELECT) ? AppColors.DISABLE_GRAY_COLOR : AppColors.BLACK_COLOR;
                        };
                        break;
                    case "8":// referred to
                        if (ReferredTo == null || ReferredTo.Count == 0)
                        {
                            GetReferredTo();
                        }

                        (pageOptions.BindingContext as MultiOptionsPageModel).ListJsonString = JsonConvert.SerializeObject(ReferredTo);
                        // Referred-to and referred-location pages use OnReferredItemSelect instead
                        // of OnItemSelect, so the flag and handler must stay paired.
                        await Navigation.PushAsync(pageOptions);
                        (pageOptions.BindingContext as MultiOptionsPageModel).IsReferredToOrLocation = true;
                        (pageOptions.BindingContext as MultiOptionsPageModel).Title = AppResources.ReferredTo;
                        (pageOptions.BindingContext as MultiOptionsPageModel).OnReferredItemSelect += (_, referredTo) =>
                        {
                            ReferredTo = referredTo;
                            SelectedReferredTo = buildSelectedCheckboxesFromSourceAsString(ReferredTo);
                            SelectedReferredToTextColor = CommonHelper.AreStringsEqual(SelectedReferredTo, Constants.CLICK_TO_SELECT) ? AppColors.DISABLE_GRAY_COLOR : AppColors.BLACK_COLOR;
                        };
                        break;

                    case "9":// referred location
                        if (ReferredLocation == null || ReferredLocation.Count == 0)
                        {
                            GetReferredLocations();
                        }

                        (pageOptions.BindingContext as MultiOptionsPageModel).ListJsonString = JsonConvert.SerializeObject(ReferredLocation);
                        await Navigation.PushAsync(pageOptions);
                        (pageOptions.BindingContext as MultiOptionsPageModel).IsReferredToOrLocation = true;
                        (pageOptions.BindingContext as MultiOptionsPageModel).Title = AppResources.ReferredLocation;
                        (pageOptions.BindingContext as MultiOptionsPageModel).OnReferredItemSelect += (_, data) =>
                        {
                            ReferredLocation = data;
                            SelectedReferredLocation = buildSelectedCheckboxesFromSourceAsString(ReferredLocation);
                            SelectedReferredLocationTextColor = CommonHelper.AreStringsEqual(SelectedReferredLocation, Constants.CLICK_TO_SELECT) ? AppColors.DISABLE_GRAY_COLOR : AppColors.BLACK_COLOR;
                        };
                        break;

                    case "100": // Head Contact CheckBoxList
                        if (HeadContactItemList == null || HeadContactItemList.Count == 0)
                        {
                            GetHeadContactItem();
                        }

                        // The list height is the row count times the row height, e.g. 6 items at
                        // 40 gives 240; a collapsed list gets 0.
                        var rowHeight = RowHeight;

                        // Rotation toggles between 0 (collapsed) and 180 (expanded); the height
                        // below depends on the new value, so this line must come first.
                        HeadContactsArrowRotation = HeadContactsArrowRotation == 0 ? 180 : 0;
                        HeadContactLVHeight = HeadContactsArrowRotation == 180 ? HeadContactItemList.Count * rowHeight : 0;
                        SelectedHeadContacts = buildSelectedCheckboxesFromSourceAsString(HeadContactItemList);
                        SelectedHeadContactsTextColor = CommonHelper.AreStringsEqual(SelectedHeadContacts, Constants.CLICK_TO_SELECT) ? AppColors.DISABLE_GRAY_COLOR : AppColors.BLACK_COLOR;

                        // While the list is open the one-line summary row is hidden (height 0);
                        // when it is closed the summary shows at a fixed 30.
                        if (HeadContactLVHeight > 0)
                        {
                            SelectedHeadContactRowHeight = 0;
                            SelectedHeadContactsIsNotVisible = true;
                        }
                        else
                        {
                            SelectedHeadContactRowHeight = 30;
                            SelectedHeadContactsIsNotVisible = false;
                        }
                        break;

                    case "101": // note to guardians
                        NoteToGuardianArrowRotation = NoteToGuardianArrowRotation == 0 ? 180 : 0;
                        ShowNoteToGuardians = !ShowNoteToGuardians;
                        break;
                }

                // Runs after every code, including unknown ones, so the host page can re-measure
                // its layout once the expanded or collapsed sections change height.
                AddOrRemoveHeight?.Invoke();
            }));
        }
    }
    #endregion

    private async Task LoadInjuryRefList()
    {
        // The null check comes first so Count() is never called on a null list.
        if (App.InjuryRefDetails == null || App.InjuryRefDetails?.Count() == 0)
        {
            if (IsApiLoading == false)
            {
                await GetInjuryRefDetails();
            }
        }
    }

    private async Task LoadAllDropDownList()
    {
        // Each list is only filled when empty, so values the user already ticked are not
        // discarded; these collections must be non-null before this runs or Count throws.
        if (SportList.Count == 0)
        {
            await getSportsOfSelectedSchool(_student.School_ID);
        }

        if (SurfaceTypeList.Count == 0)
        {
            GetSurfaceType();
        }

        if (InjuryNatureList.Count == 0)
        {
            GetInjuryNature();
        }

        // GetWhereInjuryOccurred is not awaited, so its list may still be empty when the next
        // steps run.
        if (WhereInjuryOccurredList.Count == 0)
        {
            GetWhereInjuryOccurred();
        }

        if (AnatomicalSites.Count == 0)
        {
            GetAnatomicalSites();
        }

        if (InjuryTypes.Count == 0)
        {
            GetInjuryTypes();
        }

        if (BodySides.Count == 0)
        {
            GetBodySides();
        }

        if (Observations.Count == 0)
        {
            GetObservations();
        }

        if (Palpations.Count == 0)
        {
            GetPalpations();
        }

        if (InitialTreatments.Count == 0)
        {
            GetInitialTreatments();
        }

        if (FollowUpPlans.Count == 0)
        {
            GetFollowUpPlans();
        }

        if (TeamLevelList.Count == 0)
        {
            GetTeamLevel();
        }

        if (HeadContactItemList.Count == 0)
        {
            GetHeadContactItem();
        }

        if (Modalities.Count == 0)
        {
            GetModalities();
        }

        if (TherapeuticExercises.Count == 0)
        {
            GetTherapeuticExercises();
        }
    }

    /// <summary>
    /// Fills the lists that do not depend on user choices; each Get call resets that list's ticked
    /// state.
    /// </summary>
    private async Task InitValue()
    {
        GetBodySides();
        GetObservations();
        GetPalpations();
        GetInitialTreatments();
        GetReferredTo();
        GetReferredLocations();
        GetFollowUpPlans();
        GetTeamLevel();
        GetHeadContactItem();
    }

    #region Data Section
    public Command LVTapCommand
    {
        get
        {
            // Flips the IsSelected flag on a tapped row; any other parameter type is ignored.
            return _lVTapCommand ?? (_lVTapCommand = new Command(e =>
            {
                if (e is InjuryRefDetailSelected)
                {
                    ((e as InjuryRefDetailSelected)).IsSelected = !((e as InjuryRefDetailSelected)).IsSelected;
                }
                else if (e is IDValuePairForCB)
                {
                    ((e as IDValuePairForCB)).IsSelected = !((e as IDValuePairForCB)).IsSelected;
                }
            }));
        }
    }

    public ObservableCollection<InjuryRefDetailSelected> AnatomicalSites
    {
        get { return _anatomicalSites; }
        set { _anatomicalSites = value; onPropChange("AnatomicalSites"); }
    }

    public ObservableCollection<InjuryRefDetailSelected> AllAnatomicalSites
    {
        get { return _allAnatomicalSites; }
        set { _allAnatomicalSites = value; onPropChange("AllAnatomicalSites"); }
    }

    public double AnatomicalSitesArrowRotation
    {
        get { return _anatomicalSitesArrowRotation; }
        set { _anatomicalSitesArrowRotation = value; onPropChange("AnatomicalSitesArrowRotation"); }
    }

    public GridLength AnatomicalSiteLVHeight
    {
        get { return _anatomicalSiteLVHeight; }
        set { _anatomicalSiteLVHeight = value; onPropChange("AnatomicalSiteLVHeight"); }
    }

    public string SelectedAnaSites
    {
        get { return _selectedAnaSites; }
        set { _selectedAnaSites = value; onPropChange("SelectedAnaSites"); }
    }

    public Color SelectedAnaSitesTextColor
    {
        get { return _selectedAnaSitesTextColor; }
        set { _selectedAnaSitesTextColor = value; onPropChange("SelectedAnaSitesTextColor"); }
    }

    public double SelectedAnaSiteRowHeight
    {
        get { return _selectedAnaSiteRowHeight; }
        set { _selectedAnaSiteRowHeight = value; onPropChange("SelectedAnaSiteRowHeight"); }
    }

    public bool SelectedAnaSitesIsNotVisible
    {
        get { return _selectedAnaSitesIsNotVisible; }
        set { _selectedAnaSitesIsNotVisible = value; onPropChange("SelectedAnaSitesIsNotVisible"); }
    }

    /// <summary>
    /// Both collections start from the same items, so a tick on one also shows in the other while
    /// they share them; a later replacement from the options page breaks that sharing.
    /// </summary>
    private void GetAnatomicalSites()
    {
        try
        {
            var sites = new List<InjuryRefDetailSelected>();

            // Each reference row is wrapped in a fresh InjuryRefDetailSelected, so every call
            // discards earlier ticks.
            sites.AddRange(App.InjuryRefDetails.Where(x => x.InjuryRefHeader == InjuryRefHeader.AnatomicalSite).Select(x => new InjuryRefDetailSelected(x)));

            AnatomicalSites = new ObservableCollection<InjuryRefDetailSelected>(sites);
            AllAnatomicalSites = new ObservableCollection<InjuryRefDetailSelected>(sites);
        }
        catch (Exception ex)
        {
            App.GlobalLog(ex, $"{NewRelicConstant.NEW_INJURY_PAGEMODEL}{NewRelicConstant.DOT}{NewRelicConstant.GET_ANATOMICAL_SITES}");
        }
    }

    /// <summary>
    /// Builds the comma-joined text of ticked items, e.g. "Knee, Ankle"; an unsupported type,
    /// nothing ticked, or a string trimmed to empty all give CLICK_TO_SELECT.
    /// </summary>
    private string buildSelectedCheckboxesFromSourceAsString(object _source)
    {
        string _CBToShow = string.Empty;

        if (_source is ObservableCollection<InjuryRefDetailSelected>)
        {
            ObservableCollection<InjuryRefDetailSelected> _temp = _source as ObservableCollection<InjuryRefDetailSelected>;

            if (_temp != null)
            {
                _CBToShow = string.Join(", ", _temp.Where(x => x.IsSelected).Select(x => x.PrimaryValue));
            }
        }
        else if (_source is ObservableCollection<IDValuePairForCB>)
        {
            ObservableCollection<IDValuePairForCB> _temp = _source as ObservableCollection<IDValuePairForCB>;
            if (_temp != null)
            {
                _CBToShow = string.Join(", ", _temp.Where(x => x.IsSelected).Select(x => x.Value));
            }
        }

        // Trimming happens before the empty check, so text that becomes empty after trimming still
        // shows the placeholder.
        _CBToShow = Constants.TrimStringForCheckBox(_CBToShow);
        return string.IsNullOrEmpty(_CBToShow) ? Constants.CLICK_TO_SELECT : _CBToShow;
    }
    #endregion

    #region Injury Classification Section
    public ObservableCollection<InjuryRefDetailSelected> InjuryTypes
    {
        get { return _injuryTypes; }
        set { _injuryTypes = value; onPropChange("InjuryTypes"); }
    }

    public GridLength InjuryTypeLVHeight
    {
        get { return _injuryTypeLVHeight; }
        set { _injuryTypeLVHeight = value; onPropChange("InjuryTypeLVHeight"); }
    }

    public double InjuryTypeArrowRotation
    {
        get { return _injuryTypeArrowRotation; }
        set { _injuryTypeArrowRotation = value; onPropChange("InjuryTypeArrowRotation"); }
    }

    public string SelectedInjuryTypes
    {
        get { return _selectedInjuryTypes; }
        set { _selectedInjuryTypes = value; onPropChange("SelectedInjuryTypes"); }
    }

    public Color SelectedInjuryTypesTextColor
    {
        get { return _selectedInjuryTypesTextColor; }
        set { _selectedInjuryTypesTextColor = value; onPropChange("SelectedInjuryTypesTextColor"); }
    }

    public double SelectedInjuryTypesRowHeight
    {
        get { return _selectedInjuryTypesRowHeight; }
        set { _selectedInjuryTypesRowHeight = value; onPropChange("SelectedInjuryTypesRowHeight"); }
    }

    public bool SelectedInjuryTypesIsNotVisible
    {
        get { return _selectedInjuryTypesIsNotVisible; }
        set { _selectedInjuryTypesIsNotVisible = value; onPropChange("SelectedInjuryTypesIsNotVisible"); }
    }
    #endregion
}
