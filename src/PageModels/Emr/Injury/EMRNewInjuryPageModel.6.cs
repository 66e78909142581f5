using System.Collections.ObjectModel;
using Newtonsoft.Json;
using RalriVio.Enums;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using RalriVio.Models;
using RalriVio.PageModels.Shared;
using RalriVio.Pages.Emr.Injury;
using RalriVio.Services;


namespace RalriVio.PageModels.Emr.Injury;

public partial class EMRNewInjuryPageModel : BasePageModel
{
    public void GetInjuryNature()
    {
        try
        {
            // The list is rebuilt only when nothing is chosen or the chosen entry is no longer
            // active. An active choice survives repeated calls.
            if (SelectedInjuryNature == null || !SelectedInjuryNature.Active)
            {
                var select = new InjuryRefDetail { InjuryRefDetailId = -1, PrimaryValue = AppResources.SelectInjuryNature };
                // The placeholder with id -1 is prepended so it becomes item 0. Selecting the
                // first item then shows the prompt instead of a real nature. Only reference
                // details whose header converts to the injury-nature enum value are kept.
                IEnumerable<InjuryRefDetail> pickerSource = (IEnumerable<InjuryRefDetail>)App.InjuryRefDetailsPro.Where(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.InjuryNaturePro)).Prepend(select);
                InjuryNatureList = new ObservableCollection<InjuryRefDetail>(pickerSource);
                // On a freshly built list this is always the -1 placeholder, so the caller sees no
                // real choice until the user picks one.
                SelectedInjuryNature = InjuryNatureList.FirstOrDefault();
            }
        }
        catch (Exception ex)
        {
            App.GlobalLog(ex, NewRelicConstant.EMR_NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_INJURY_NATURE);

        }
    }

    public ObservableCollection<InjuryRefDetail> WhereInjuryOccurredList
    {
        get => _whereInjuryOccurredList;
        set
        {
            _whereInjuryOccurredList = value;
            onPropChange(nameof(WhereInjuryOccurredList));
        }
    }
    public InjuryRefDetail SelectedWhereInjuryOccurred
    {
        get => _selectedWhereInjuryOccurred;
        set
        {
            _selectedWhereInjuryOccurred = value;
            onPropChange(nameof(SelectedWhereInjuryOccurred));
        }
    }
    public void GetWhereInjuryOccurred()
    {
        try
        {
            // This follows the same rule as the nature picker: keep an active selection and
            // rebuild otherwise.
            if (SelectedWhereInjuryOccurred == null || !SelectedWhereInjuryOccurred.Active)
            {
                // The placeholder uses id -1, so it cannot be mistaken for a stored detail with a
                // positive id.
                var select = new InjuryRefDetail { InjuryRefDetailId = -1, PrimaryValue = "Select Where Injury Occurred" };
                // Here the header is compared directly, not through the integer conversion used
                // for injury nature.
                IEnumerable<InjuryRefDetail> pickerSource = (IEnumerable<InjuryRefDetail>)App.InjuryRefDetailsPro.Where(x => x.InjuryRefHeader == InjuryRefHeader.WHERE_INJURY_OCCURED).Prepend(select);
                WhereInjuryOccurredList = new ObservableCollection<InjuryRefDetail>(pickerSource);
                SelectedWhereInjuryOccurred = WhereInjuryOccurredList.FirstOrDefault();
            }
        }
        catch (Exception ex)
        {
            App.GlobalLog(ex, NewRelicConstant.EMR_NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_WHERE_INJURY_OCCURRED);

        }
    }

    string _mechanism;
    public String Mechanism
    {
        get => _mechanism;
        set
        {
            _mechanism = value;
            onPropChange(nameof(Mechanism));
        }
    }

    /// <summary>
    /// The command is created once and cached. The parameter is a string code that chooses which
    /// list to open or which section to toggle.
    /// </summary>
    public Command ArrowClickedCmd
    {
        get
        {
            return _arrowClickedCmd ?? (_arrowClickedCmd = new Command(async (e) =>
            {
                // Nothing opens while offline, because the reference data may need to be fetched
                // first.
                if (!await IsInternetAvailableAsync())
                {
                    return;
                }

                string code = e as string;
                // With no reference data at all, everything is reloaded. If the data exists but a
                // derived list is empty, only the derived lists are rebuilt. Anatomical sites are
                // left out because rebuilding them would drop the current site choice.
                if (App.InjuryRefDetailsPro == null || App.InjuryRefDetailsPro?.Count == 0)
                {
                    await GetInjuryRefDetails();
                }
                else if (BodySides.Count == 0 || Observations.Count == 0 || Palpations.Count == 0 ||
                    (InitialTreatments.Count == 0 && FollowUpPlans.Count == 0) || TeamLevelList.Count == 0 ||
                    HeadContactItemList.Count == 0)
                {
                    await InitValue();
                    await InitGetMethodswithoutAnatomicalSites();
                }

                // Both page kinds are created on every tap but only one is pushed. Each tap gets a
                // fresh page, so OnItemSelect handlers never pile up across taps.
                var pageOptions = new MultiOptionsPagePro();
                var CustomPageOptions = new CustomMultiOptionsPagePro();
                switch (code)
                {
                    case "0":
                        ((MultiOptionsPageModelPro)pageOptions.BindingContext).ListJsonString = JsonConvert.SerializeObject(AnatomicalSites);
                        // The list is serialized before the push, so the options page works on its
                        // own copy. Changes come back only through OnItemSelect, which replaces
                        // the whole collection.
                        await Navigation.PushAsync(pageOptions);
                        ((MultiOptionsPageModelPro)pageOptions.BindingContext).Title = AppResources.AnatomicalSites;
                        ((MultiOptionsPageModelPro)pageOptions.BindingContext).OnItemSelect += delegate (object sender, ObservableCollection<InjuryRefDetailSelectedPro> sites)
                        {
                            AnatomicalSites = sites;
                            SelectedAnaSites = buildSelectedCheckboxesFromSourceAsString(AnatomicalSites);
                            // The summary text is grey only when the builder returns the
                            // CLICK_TO_SELECT placeholder, meaning nothing was ticked. Otherwise
                            // it is black.
                            SelectedAnaSitesTextColor = (CommonHelper.AreStringsEqual(SelectedAnaSites, Constants.CLICK_TO_SELECT) ? AppColors.DISABLE_GRAY_COLOR : AppColors.BLACK_COLOR);
                        };
                        break;
                    case "1":
                        ((MultiOptionsPageModelPro)pageOptions.BindingContext).ListJsonString = JsonConvert.SerializeObject(InjuryTypes);
                        await Navigation.PushAsync(pageOptions);
                        ((MultiOptionsPageModelPro)pageOptions.BindingContext).Title = AppResources.InjuryType;
                        ((MultiOptionsPageModelPro)pageOptions.BindingContext).OnItemSelect += delegate (object sender, ObservableCollection<InjuryRefDetailSelectedPro> sites)
                        {
                            InjuryTypes = sites;
                            SelectedInjuryTypes = buildSelectedCheckboxesFromSourceAsString(InjuryTypes);
                            SelectedInjuryTypesTextColor = CommonHelper.AreStringsEqual(SelectedInjuryTypes, Constants.CLICK_TO_SELECT) ? AppColors.DISABLE_GRAY_COLOR : AppColors.BLACK_COLOR;
                        };
                        break;
                    case "2":
                        ((CustomMultiOptionsPageModelPro)CustomPageOptions.BindingContext).ListJsonString = JsonConvert.SerializeObject(Modalities);
                        // Modalities, therapeutic exercises and initial treatments use the custom
                        // options page. It raises the same OnItemSelect signature as the standard
                        // page.
                        await Navigation.PushAsync(CustomPageOptions);
                        ((CustomMultiOptionsPageModelPro)CustomPageOptions.BindingContext).Title = AppResources.Modalities;
                        ((CustomMultiOptionsPageModelPro)CustomPageOptions.BindingContext).OnItemSelect += delegate (object sender, ObservableCollection<InjuryRefDetailSelectedPro> modalities)
                        {
                            Modalities = modalities;
                            SelectedModalities = buildSelectedCheckboxesFromSourceAsString(Modalities);
                            SelectedModalitiesTextColor = CommonHelper.AreStringsEqual(SelectedModalities, Constants.CLICK_TO_SELECT) ? AppColors.DISABLE_GRAY_COLOR : AppColors.BLACK_COLOR;
                        };
                        break;
                    case "3":
                        ((CustomMultiOptionsPageModelPro)CustomPageOptions.BindingContext).ListJsonString = JsonConvert.SerializeObject(TherapeuticExercises);
                        await Navigation.PushAsync(CustomPageOptions);
                        ((CustomMultiOptionsPageModelPro)CustomPageOptions.BindingContext).Title = AppResources.TherapeuticExercises;
                        ((CustomMultiOptionsPageModelPro)CustomPageOptions.BindingContext).OnItemSelect += delegate (object sender, ObservableCollection<InjuryRefDetailSelectedPro> therapeuticExercises)
                        {
                            TherapeuticExercises = therapeuticExercises;
                            SelectedTherapeuticExercise = buildSelectedCheckboxesFromSourceAsString(TherapeuticExercises);
                            SelectedTherapeuticExerciseTextColor = CommonHelper.AreStringsEqual(SelectedTherapeuticExercise, Constants.CLICK_TO_SELECT) ? AppColors.DISABLE_GRAY_COLOR : AppColors.BLACK_COLOR;
                        };
                        break;
                    case "4":
                        ((MultiOptionsPageModelPro)pageOptions.BindingContext).ListJsonString = JsonConvert.SerializeObject(BodySides);
                        await Navigation.PushAsync(pageOptions);
                        ((MultiOptionsPageModelPro)pageOptions.BindingContext).Title = AppResources.BodySide;
                        ((MultiOptionsPageModelPro)pageOptions.BindingContext).OnItemSelect += delegate (object sender, ObservableCollection<InjuryRefDetailSelectedPro> bodySites)
                        {
                            BodySides = bodySites;
                            SelectedBodySides = buildSelectedCheckboxesFromSourceAsString(BodySides);
                            SelectedBodySidesTextColor = CommonHelper.AreStringsEqual(SelectedBodySides, Constants.CLICK_TO_SELECT) ? AppColors.DISABLE_GRAY_COLOR : AppColors.BLACK_COLOR;
                        };
                        break;
                    case "5":
                        ((MultiOptionsPageModelPro)pageOptions.BindingContext).ListJsonString = JsonConvert.SerializeObject(Observations);
                        await Navigation.PushAsync(pageOptions);
                        ((MultiOptionsPageModelPro)pageOptions.BindingContext).Title = AppResources.Observation;
                        ((MultiOptionsPageModelPro)pageOptions.BindingContext).OnItemSelect += delegate (object sender, ObservableCollection<InjuryRefDetailSelectedPro> observations)
                        {
                            Observations = observations;
                            SelectedObservations = buildSelectedCheckboxesFromSourceAsString(Observations);
                            SelectedObservationsTextColor = CommonHelper.AreStringsEqual(SelectedObservations, Constants.CLICK_TO_SELECT) ? AppColors.DISABLE_GRAY_COLOR : AppColors.BLACK_COLOR;
                        };
                        break;

                    case "6":
                        ((MultiOptionsPageModelPro)pageOptions.BindingContext).ListJsonString = JsonConvert.SerializeObject(Palpations);
                        await Navigation.PushAsync(pageOptions);
                        ((MultiOptionsPageModelPro)pageOptions.BindingContext).Title = AppResources.Palpation;
                        ((MultiOptionsPageModelPro)pageOptions.BindingContext).OnItemSelect += delegate (object sender, ObservableCollection<InjuryRefDetailSelectedPro> palpations)
                        {
                            Palpations = palpations;
                            SelectedPalpation = buildSelectedCheckboxesFromSourceAsString(Palpations);
                            SelectedPalpationTextColor = CommonHelper.AreStringsEqual(SelectedPalpation, Constants.CLICK_TO_SELECT) ? AppColors.DISABLE_GRAY_COLOR : AppColors.BLACK_COLOR;
                        };
                        break;
                    case "7":
                        ((CustomMultiOptionsPageModelPro)CustomPageOptions.BindingContext).ListJsonString = JsonConvert.SerializeObject(InitialTreatments);
                        await Navigation.PushAsync(CustomPageOptions);
                        ((CustomMultiOptionsPageModelPro)CustomPageOptions.BindingContext).Title = AppResources.InitialTreatment;
                        ((CustomMultiOptionsPageModelPro)CustomPageOptions.BindingContext).OnItemSelect += delegate (object sender, ObservableCollection<InjuryRefDetailSelectedPro> initialTreatments)
                        {
                            InitialTreatments = initialTreatments;
                            SelectedInitialTreatments = buildSelectedCheckboxesFromSourceAsString(InitialTreatments);
                            SelectedInitialTreatmentsTextColor = CommonHelper.AreStringsEqual(SelectedInitialTreatments, Constants.CLICK_TO_SELECT) ? AppColors.DISABLE_GRAY_COLOR : AppColors.BLACK_COLOR;
                        };
                        break;
                    case "8":
                        ((MultiOptionsPageModelPro)pageOptions.BindingContext).ListJsonString = JsonConvert.SerializeObject(ReferredTo);
                        // Referred-to and referred-location lists hold IDValuePairForCB items, not
                        // injury details. They need the flag below so the page reports back
                        // through OnReferredItemSelect.
                        await Navigation.PushAsync(pageOptions);

                        ((MultiOptionsPageModelPro)pageOptions.BindingContext).IsReferredToOrLocation = true;
                        ((MultiOptionsPageModelPro)pageOptions.BindingContext).Title = AppResources.ReferredTo;
                        ((MultiOptionsPageModelPro)pageOptions.BindingContext).OnReferredItemSelect += delegate (object sender, ObservableCollection<IDValuePairForCB> referredTo)
                        {
                            ReferredTo = referredTo;
                            SelectedReferredTo = buildSelectedCheckboxesFromSourceAsString(ReferredTo);
                            SelectedReferredToTextColor = CommonHelper.AreStringsEqual(SelectedReferredTo, Constants.CLICK_TO_SELECT) ? AppColors.DISABLE_GRAY_COLOR : AppColors.BLACK_COLOR;
                        };
                        break;

                    case "9":
                        ((MultiOptionsPageModelPro)pageOptions.BindingContext).ListJsonString = JsonConvert.SerializeObject(ReferredLocation);
                        await Navigation.PushAsync(pageOptions);
                        ((MultiOptionsPageModelPro)pageOptions.BindingContext).IsReferredToOrLocation = true;
                        ((MultiOptionsPageModelPro)pageOptions.BindingContext).Title = AppResources.ReferredLocation;
                        ((MultiOptionsPageModelPro)pageOptions.BindingContext).OnReferredItemSelect += delegate (object sender, ObservableCollection<IDValuePairForCB> data)
                        {
                            ReferredLocation = data;
                            SelectedReferredLocation = buildSelectedCheckboxesFromSourceAsString(ReferredLocation);
                            SelectedReferredLocationTextColor = CommonHelper.AreStringsEqual(SelectedReferredLocation, Constants.CLICK_TO_SELECT) ? AppColors.DISABLE_GRAY_COLOR : AppColors.BLACK_COLOR;
                        };
                        break;
                    case "100":
                        // The arrow rotation flips between 0 and 180, and 180 means expanded.
                        HeadContactsArrowRotation = (HeadContactsArrowRotation == 0) ? 180 : 0;
                        // The expanded height is rows times RowHeight; for example, 5 items with a
                        // RowHeight of 40 give 200. Collapsed, the height is 0.
                        HeadContactLVHeight = (HeadContactsArrowRotation == 180) ? (HeadContactItemList.Count * RowHeight) : 0;
                        // The summary is rebuilt on every toggle so it reflects checkbox taps made
                        // while the list was open.
                        SelectedHeadContacts = buildSelectedCheckboxesFromSourceAsString(HeadContactItemList);
                        SelectedHeadContactsTextColor = CommonHelper.AreStringsEqual(SelectedHeadContacts, Constants.CLICK_TO_SELECT) ? AppColors.DISABLE_GRAY_COLOR : AppColors.BLACK_COLOR;
                        // When the list is open, the one-line summary row is collapsed to height
                        // 0. When the list is closed, the summary row is shown at 30 so the chosen
                        // contacts stay visible.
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
                    case "101":
                        // The guardian note has no list height to compute. Its visibility simply
                        // flips together with the arrow.
                        NoteToGuardianArrowRotation = (NoteToGuardianArrowRotation == 0) ? 180 : 0;
                        ShowNoteToGuardians = !ShowNoteToGuardians;
                        break;

                    case "AnatomicalSubSitesArrowClick":
                        // Sub-sites are filled only after an anatomical site is chosen. With none,
                        // the user is prompted, and the early return also skips the layout
                        // callback below.
                        if (AnatomicalSubSites == null || AnatomicalSubSites.Count == 0)
                        {
                            await AlertAsync(AppResources.PleaseSelectAnatomicalSites);
                            return;
                        }
                        ((MultiOptionsPageModelPro)pageOptions.BindingContext).ListJsonString = JsonConvert.SerializeObject(AnatomicalSubSites);
                        await Navigation.PushAsync(pageOptions);
                        ((MultiOptionsPageModelPro)pageOptions.BindingContext).Title = AppResources.AnatomicalSubSite;
                        ((MultiOptionsPageModelPro)pageOptions.BindingContext).OnItemSelect += delegate (object sender, ObservableCollection<InjuryRefDetailSelectedPro> sites)
                        {
                            AnatomicalSubSites = sites;
                            SelectedAnaSubSites = buildSelectedCheckboxesFromSourceAsString(AnatomicalSubSites);
                            SelectedAnaSitesTextColor = CommonHelper.AreStringsEqual(SelectedAnaSubSites, Constants.CLICK_TO_SELECT) ? AppColors.DISABLE_GRAY_COLOR : AppColors.BLACK_COLOR;
                        };
                        break;
                }
                // This runs after every handled code, including the two toggles, so the page can
                // recompute its layout. The handlers attached above run later, when the options
                // page reports back.
                if (AddOrRemoveHeight is not null)
                {
                    AddOrRemoveHeight.Invoke();
                }

            }));
        }
    }

    /// <summary>
    /// This fills every derived list except anatomical sites and sub-sites.
    /// </summary>
    async Task InitValue()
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


    public Command LVTapCommand
    {
        get
        {
            return _lVTapCommand ?? (_lVTapCommand = new Command((e) =>
            {
                // A tap flips IsSelected on either item type the list views show. Any other
                // parameter is ignored.
                if (e is InjuryRefDetailSelected)
                {
                    (e as InjuryRefDetailSelected).IsSelected = !(e as InjuryRefDetailSelected).IsSelected;
                }
                else if (e is IDValuePairForCB)
                {
                    (e as IDValuePairForCB).IsSelected = !(e as IDValuePairForCB).IsSelected;
                }
            }));
        }
    }

    public InjuryRefDetailSelectedPro SelectedAnatomicalSite
    {
        get => _selectedAnatomicalSite;
        set
        {
            // Null and the same instance are ignored. Re-selecting the current site therefore
            // keeps its sub-sites and their selections.
            if (value == null || _selectedAnatomicalSite == value)
                return;
            _selectedAnatomicalSite = value;

            // This is AnatomicalSubSite
            List<InjuryRefDetailSelectedPro> allAnatomicalSubSites = new List<InjuryRefDetailSelectedPro>();
            // Every sub-site reference detail is wrapped first and then filtered by parent below.
            // Each call builds new wrappers, so earlier sub-site selections are not carried over.
            foreach (var x in App.InjuryRefDetailsPro.Where(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.SubSiteOfInjuryPro)))
            {
                allAnatomicalSubSites.Add(new InjuryRefDetailSelectedPro(x));
            }

            int selectedIndex = -1;

            // Anatomical site is single-choice here. Every site is cleared, and only the one whose
            // id matches gets ticked. If no id matches, all sites end up unticked.
            for (int i = 0; i < AnatomicalSites.Count; i++)
            {
                AnatomicalSites[i].IsSelected = false;
                if (AnatomicalSites[i].InjuryRefDetailId == _selectedAnatomicalSite.InjuryRefDetailId)
                {
                    selectedIndex = i;
                }
            }

            foreach (var x in AnatomicalSites)
            {
                x.IsSelected = false;
            }

            if (selectedIndex != -1)
            {
                AnatomicalSites[selectedIndex].IsSelected = true;
            }


            // Sub-sites picked under the previous site no longer apply, so the summary goes back
            // to the placeholder.
            SelectedAnaSubSites = Constants.CLICK_TO_SELECT;
            SelectedAnaSitesTextColor = AppColors.DISABLE_GRAY_COLOR;

            // Only sub-sites whose parent id equals the chosen site's id are kept. For example,
            // choosing site 12 keeps the sub-sites with ParentInjuryRefDetailID 12.
            AnatomicalSubSites = new ObservableCollection<InjuryRefDetailSelectedPro>(allAnatomicalSubSites.Where(x => x.ParentInjuryRefDetailID == _selectedAnatomicalSite.InjuryRefDetailId).ToList());
            // This is built as a second, separate collection from the same filter. The picker
            // replaces AnatomicalSubSites, while this one keeps the full set for the chosen site.
            AllAnatomicalSubSites = new ObservableCollection<InjuryRefDetailSelectedPro>(allAnatomicalSubSites.Where(x => x.ParentInjuryRefDetailID == _selectedAnatomicalSite.InjuryRefDetailId).ToList());

            // This is raised last, after the dependent lists are in place, so bindings read a
            // consistent state.
            onPropChange(nameof(SelectedAnatomicalSite));
        }
    }


    public ObservableCollection<InjuryRefDetailSelectedPro> AnatomicalSites
    {
        get => _anatomicalSites;
        set
        {
            _anatomicalSites = value;
            onPropChange(nameof(AnatomicalSites));
        }
    }

    public ObservableCollection<InjuryRefDetailSelectedPro> AllAnatomicalSites
    {
        get => _allAnatomicalSites;
        set
        {
            _allAnatomicalSites = value;
            onPropChange(nameof(AllAnatomicalSites));
        }
    }
    public ObservableCollection<InjuryRefDetailSelectedPro> AnatomicalSubSites
    {
        get => _anatomicalSubSites;
        set
        {
            _anatomicalSubSites = value;
            onPropChange(nameof(AnatomicalSubSites));
        }
    }

    public ObservableCollection<InjuryRefDetailSelectedPro> AllAnatomicalSubSites
    {
        get => _allAnatomicalSubSites;
        set
        {
            _allAnatomicalSubSites = value;
            onPropChange(nameof(AllAnatomicalSubSites));
        }
    }
}
