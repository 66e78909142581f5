/*
 * Loads and shows one student's injuries and treatments on two switchable tabs. Construction
 * starts the injury summary load and the current school year lookup without awaiting either; once
 * the year lookup sets SelectedSchoolYear, its setter starts the treatment load for that year.
 * Injuries are split into open, return-to-play (open with an estimated return date) and closed
 * lists, and each list gets a view height of 70 per row. The add and edit commands write handoff
 * data into app-wide slots (SelectedInjuryTreatmentId, CrossCom, PkgDelivery, SelectedInjuryInfo)
 * before pushing a page. Those pages report back through a CrossCom callback or a one-shot
 * messenger registration, which reloads the treatments.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.Messaging;
using LorvaRel.Objects;
using RalriVio.Enums;
using RalriVio.Helpers;
using RalriVio.Models;
using RalriVio.Pages.Coach;
using RalriVio.PageModels.Shared;
using RalriVio.PageModels.Emr.Treatment;
using RalriVio.Pages.Emr.Treatment;
using RalriVio.PageModels.Emr.Injury;
using static RalriVio.Helpers.Constants;
using Newtonsoft.Json;
using RalriVio.CoachApiCall;
using RalriVio.LanguageResource;
using RalriVio.Pages.Emr.Injury;

namespace RalriVio.PageModels.Coach
{
    /// <summary>
    /// Every add and edit path picks between the EMR page models and the basic page models using
    /// ShowProVersion, which is read once from settings when the model is created.
    /// </summary>
    public class StudentInjuriesTabPageModel : BasePageModel
    {
        // Pro version flag
        bool ShowProVersion = App.Settings.GetProVersion();

        // Fields
        ContentView StudentTreatmentContentView;
        /// <summary>
        /// Auto in Nurse mode and zero otherwise, so the add-injury row takes no space outside that
        /// mode.
        /// </summary>
        private GridLength _addInjuryRowHeight;
        private readonly AthleteMini _athleteMini;
        private Guid _districtIdOfChat;
        /// <summary>
        /// Starts as the list passed to the constructor, and each successful GetAllTreatments call
        /// replaces it with freshly loaded data.
        /// </summary>
        private List<InjuryTreatmentModel> _treatments;
        private bool _showAddButton;
        private Color _injuryiesTabColor;
        private Color _treatmentsTabColor;
        private Color _injuriesTextColor;
        private Color _treatmentsTextColor;
        private ContentView _treatmentPageContent;
        private Command _tabClicked;
        private bool _showTreatments;
        private ObservableCollection<IDValuePair> _schoolYearSource;
        private SchoolYearGetModel _selectedSchoolYear;
        private Command _addTreatmentCommand;
        private bool _canEditTreatment;
        private Command _editTreatmentCommand;
        public System.Action<object> OnTreatmetnEdit;
        private bool _noTreatments;
        private bool _showInjuries;
        private ObservableCollection<InjuryInfoMobile> _injuryHistoryList;
        private ObservableCollection<InjuryInfoMobile> _openinjuryList;
        private double _openInjuryListHeight;
        private ObservableCollection<InjuryInfoMobile> _rtpinjuryList;
        private double _rTPInjuryListHeight;
        private ObservableCollection<InjuryInfoMobile> _closedinjuryList;
        private double _closedInjuryListHeight;
        /// <summary>
        /// Height units per injury row; for example, two open injuries give an OpenInjuryListHeight
        /// of 140.
        /// </summary>
        const int InjuryRowHeight = 70;
        private InjuryInfo _injuryHistorySelectedItem;
        private Command _addInjuryCommand;
        private Command _injuryTapCommand;
        /// <summary>
        /// The treatments view is built once and bound to this model, so every switch to the
        /// Treatments tab reuses the same view and the same data. None of the async loads are
        /// awaited, so the constructor returns before any data arrives. Treatments only load after
        /// GetSelectedYear finds a year.
        /// </summary>
        public StudentInjuriesTabPageModel(AthleteMini athleteMini, List<InjuryTreatmentModel> treatments, Guid? districtIdOfChat = null) : base(showLoadingText: true)
        {
            StudentTreatmentContentView = new StudentTreatmentsTabPage();
            StudentTreatmentContentView.BindingContext = this;

            // Guid.Empty stands in when no chat district is given. It is always converted to a
            // string and sent with the treatment and injury API calls.
            _districtIdOfChat = districtIdOfChat ?? Guid.Empty;
            _athleteMini = athleteMini;
            _treatments = treatments;

            // Both enum values are compared as ints.
            AddInjuryRowHeight = (int)App.CurrentAppMode == (int)AppMode.Nurse ? GridLength.Auto : (GridLength)0;

            ShowInjuries = true;
            ShowTreatments = false;

            CanEditTreatment = false;

            if (App.SelectedAthlete == null)
            {
                // Only runs when no athlete is selected app-wide. It fills App.SelectedAthlete by
                // searching on this athlete's SID.
                SearchAthleteTask();
            }

            GetInjuriesTask();

            GetSelectedYear();

            // User types 15 and 18 get no add button; every other type does.
            ShowAddButton = (App.UserType == 15 || App.UserType == 18) ? false : true;
            // This result gates both the treatment edit handler and the injury tap handler.
            CanEditTreatment = CheckIfUserCanEdit(App.UserType, 2);
        }

        public GridLength AddInjuryRowHeight { get => _addInjuryRowHeight; set { _addInjuryRowHeight = value; onPropChange(); } }

        /// <summary>
        /// Also raises TreatmentsHistoryHeight, so anything bound to that name refreshes when the
        /// list is replaced.
        /// </summary>
        public List<InjuryTreatmentModel> Treatments { get => _treatments; set { _treatments = value; onPropChange(); onPropChange("TreatmentsHistoryHeight"); } }

        public bool ShowAddButton { get => _showAddButton; set { _showAddButton = value; onPropChange(); } }

        /// <summary>
        /// Computed from ShowInjuries on each read; the ShowInjuries setter raises change for this
        /// name so the tab colour updates.
        /// </summary>
        public Color InjuryiesTabColor => ShowInjuries ? AppColors.PICKER_ENABLE_COLOR : AppColors.TABS_AND_ICON_BG_COLOR;

        public Color TreatmentsTabColor => ShowTreatments ? AppColors.PICKER_ENABLE_COLOR : AppColors.TABS_AND_ICON_BG_COLOR;

        public Color InjuriesTextColor => ShowInjuries ? AppColors.BLACK_COLOR : AppColors.PICKER_ENABLE_COLOR;

        public Color TreatmentsTextColor => ShowTreatments ? AppColors.BLACK_COLOR : AppColors.PICKER_ENABLE_COLOR;

        public ContentView TreatmentPageContent { get => _treatmentPageContent; set { _treatmentPageContent = value; onPropChange(); } }

        /// <summary>
        /// The parameter is the tab name as a string, and any other value leaves the state
        /// unchanged. The treatments view is assigned to TreatmentPageContent only when the
        /// Treatments tab is chosen, so it is not shown until that first switch.
        /// </summary>
        public Command TabClicked => _tabClicked ?? (_tabClicked = new Command(async (e) =>
        {
            switch (e as string)
            {
                case "Injuries":
                    ShowInjuries = true;
                    ShowTreatments = false;
                    break;
                case "Treatments":
                    ShowInjuries = false;
                    ShowTreatments = true;
                    TreatmentPageContent = StudentTreatmentContentView;
                    break;
                default:
                    break;
            }
        }));

        /// <summary>
        /// Raising the two colour property names here keeps the computed tab colours in step with
        /// the selected tab.
        /// </summary>
        public bool ShowTreatments { get => _showTreatments; set { _showTreatments = value; onPropChange(); onPropChange("TreatmentsTextColor"); onPropChange("TreatmentsTabColor"); } }

        public ObservableCollection<IDValuePair> SchoolYearSource { get => _schoolYearSource; set { _schoolYearSource = value; onPropChange(); } }

        /// <summary>
        /// Setting a non-null year starts GetAllTreatments without awaiting it. A null year only
        /// raises the change, and any previous treatments stay in place.
        /// </summary>
        public SchoolYearGetModel SelectedSchoolYear
        {
            get => _selectedSchoolYear;
            set
            {
                _selectedSchoolYear = value;
                if (_selectedSchoolYear != null)
                {
                    GetAllTreatments();
                }
                onPropChange();
            }
        }

        /// <summary>
        /// When offline, or when the API returns null, SelectedSchoolYear stays unset and no
        /// treatments are loaded.
        /// </summary>
        public async Task GetSelectedYear()
        {
            try
            {
                if (await IsInternetAvailableAsync())
                {
                    var recentSchoolYearInfo = await MainApiCallCoach.Get().GetCurrentSchoolYearByModeType();
                    if (recentSchoolYearInfo != null)
                    {
                        // The cast throws if the result is some other type; the catch below logs
                        // it, and the year stays unset.
                        SelectedSchoolYear = (SchoolYearGetModel)recentSchoolYearInfo;
                    }
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.STUDENT_INJURIES_TAB_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_SELECTED_YEAR);
            }
        }

        /// <summary>
        /// Opens the add-treatment page in either the EMR or the basic form. The page receives a
        /// payload list through App.PkgDelivery and can trigger a treatment reload when it closes.
        /// </summary>
        public Command AddTreatmentCommand => _addTreatmentCommand ?? (_addTreatmentCommand = new Command(async (e) =>
        {
            try
            {
                if (await IsInternetAvailableAsync())
                {
                    // Zero is written so that no treatment id left by an earlier edit stays in the
                    // shared slot.
                    App.SelectedInjuryTreatmentId = 0;

                    // The callback reloads treatments only when the first posted-back item is a
                    // MessageModel whose BoolVal is true. The reload is not awaited.
                    App.CrossCom = new RalriVio.Helpers.CrossComChannel(nameof(AddTreatmentPageModel), "TreatmentAddEdit", (postBack) =>
                    {
                        if ((postBack[0] as RalriVio.Models.MessageModel).BoolVal)
                            GetAllTreatments();
                    });

                    // Explicitly specify the mode for page creation
                    bool isNewTreatment = true;
                    // Payload layout: index 0 is the new-treatment flag, index 1 is the injury
                    // dropdown list, and index 2 is the injury id, which is 0 here. The edit
                    // handler builds the same shape.
                    var checkForMode = new List<object> { isNewTreatment };
                    var itemList = new List<RalriVio.Models.InjuryMini>();
                    // If the injury load has not finished, InjuryHistoryList is null and this loop
                    // throws. The catch logs the error and no page opens.
                    foreach (var item in InjuryHistoryList)
                        itemList.Add(new RalriVio.Models.InjuryMini { ID = item.InjuryID, Value = item.ChiefComplaint, SportID = item.SportID });
                    checkForMode.Add(itemList);
                    checkForMode.Add(0);

                    if (ShowProVersion)
                    {
                        App.PkgDelivery = new RalriVio.Helpers.PackageDelivery(nameof(StudentInjuriesTabPageModel), nameof(EMRAddTreatmentPageModel), checkForMode);

                        EMRAddTreatmentPageModel addTreatmentViewBC = new EMRAddTreatmentPageModel(false);
                        var page = new EMRAddTreatmentPage { BindingContext = addTreatmentViewBC };

                        var nppm = page.BindingContext as EMRAddTreatmentPageModel;

                        // Reference data is fetched only when missing or empty, and init runs only
                        // after such a fetch.
                        if (App.InjuryRefDetailsPro == null || App.InjuryRefDetailsPro?.Count() == 0)
                        {
                            await App.GetInjuryRefDetailsPro(); // this is so that it doesnt erase the data from app.InjuryRefDetails when using the back button 3 times on an injury.
                            nppm.init();
                        }

                        // this is a hack for updating the refereshview after coming back from the last edit treatment page.
                        WeakReferenceMessenger.Default.Unregister<object, string>(this, "EVENT_ON_TREATMENT_ADD_UPDATE");
                        // The handler is unregistered first so that tapping add repeatedly never
                        // leaves two handlers. The handler then unregisters itself after one
                        // reload, making it fire once per add.
                        WeakReferenceMessenger.Default.Register<object, string>(this, "EVENT_ON_TREATMENT_ADD_UPDATE", async (r, obj) =>
                        {
                            await GetAllTreatments();

                            WeakReferenceMessenger.Default.Unregister<object, string>(this, "EVENT_ON_TREATMENT_ADD_UPDATE");
                        });

                        Push(page);
                    }
                    else
                    {
                        App.PkgDelivery = new RalriVio.Helpers.PackageDelivery(nameof(StudentInjuriesTabPageModel), nameof(AddTreatmentPageModel), checkForMode);
                        AddTreatmentPageModel addTreatmentViewBC = new AddTreatmentPageModel(false);
                        var page = new AddTreatmentPage { BindingContext = addTreatmentViewBC };

                        // we need data for injury number dropdown. 

                        var nppm = page.BindingContext as AddTreatmentPageModel;

                        if (App.InjuryRefDetails == null || App.InjuryRefDetails?.Count() == 0)
                        {
                            await App.GetInjuryRefDetails(); //this is so that the ondisappearing doesnt erase the data from app.InjuryRefDetails when using the back button 3 times on an injury.
                            nppm.init();
                        }

                        // The basic path reloads treatments before pushing; the EMR path relies on
                        // the messenger event instead.
                        await GetAllTreatments();

                        Push(page);
                    } 
                }
            }
            catch (Exception ex)
            {
                // The same exception is logged twice, under two different tags.
                App.GlobalLog(ex, "StudentTreatmentsTabViewModel.AddTreatmentCommand");
                App.GlobalLog(ex, NewRelicConstant.STUDENT_INJURIES_TAB_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.ADD_TREATMENT_COMMAND);
            }

        }));

        public bool CanEditTreatment { get => _canEditTreatment; set { _canEditTreatment = value; onPropChange(); } }

        public Command EditTreatmentCommand => _editTreatmentCommand ?? (_editTreatmentCommand = new Command((e) => { EditTreatmentTapHandler(e); }));

        /// <summary>
        /// Runs as async void behind the command, so the try/catch here is the only place its
        /// exceptions are handled. The tapped item must be an InjuryTreatmentModel; otherwise
        /// selectedModel is null, the access below throws, and the error is logged.
        /// </summary>
        async void EditTreatmentTapHandler(object e)
        {
            try
            {
                if (await IsInternetAvailableAsync())
                {
                    var selectedModel = e as InjuryTreatmentModel;

                    // Checked before CanEditTreatment. The warning text depends on the Pro setting
                    // read fresh at this point, not on the ShowProVersion field.
                    if (!selectedModel.IsAllowedToEdit)
                    {
                        if (App.Settings.GetProVersion())
                        {
                            await App.SimpleAlert(AppResources.ProVersionTreatmentWarning);
                        }
                        else
                        {
                            await App.SimpleAlert(AppResources.BasicVersionTreatmentWarning);
                        }
                        return;
                    }

                    // The same tapped object is read as InjuryTreatment to get its treatment id
                    // and injury id. If it is not one, this is null and the access below throws,
                    // which is caught and logged.
                    var treatment_MdSelected = e as InjuryTreatment;

                    if (CanEditTreatment)
                    {
                        App.SelectedInjuryTreatmentId = treatment_MdSelected.InjuryTreatmentId;
                        App.CrossCom = new RalriVio.Helpers.CrossComChannel(nameof(AddTreatmentPageModel), "TreatmentAddEdit", (postBack) =>
                        {
                            if ((postBack[0] as RalriVio.Models.MessageModel).BoolVal)
                                GetAllTreatments();
                        });

                        var tmd = treatment_MdSelected;
                        // For example, InjuryId 0 gives the payload [true, list, 0], and InjuryId
                        // 42 gives [false, list, 42].
                        var isNewTreatment = tmd.InjuryId == 0;
                        var list = new List<object> { isNewTreatment };
                        var itemList = new List<RalriVio.Models.InjuryMini>();
                        foreach (var item in InjuryHistoryList)
                            itemList.Add(new RalriVio.Models.InjuryMini { ID = item.InjuryID, Value = item.ChiefComplaint, SportID = item.SportID });
                        list.Add(itemList);
                        list.Add(tmd.InjuryId);

                        if (ShowProVersion)
                        {
                            // Unlike the add path, the edit path always refetches reference data,
                            // even when some is already held.
                            await App.GetInjuryRefDetailsPro();

                            App.PkgDelivery = new RalriVio.Helpers.PackageDelivery(nameof(StudentInjuriesTabPageModel), nameof(EMRAddTreatmentPageModel), list);
                            // IsPublicTreatment from the tapped item is handed to the page model
                            // constructor, whereas the add path always passes false.
                            EMRAddTreatmentPageModel addTreatmentViewBC = new EMRAddTreatmentPageModel(selectedModel.IsPublicTreatment);


                            var page = new EMRAddTreatmentPage { BindingContext = addTreatmentViewBC };

                            await GetAllTreatments();

                            await Push(page);
                        }
                        else
                        {
                            await App.GetInjuryRefDetails();
                            App.PkgDelivery = new RalriVio.Helpers.PackageDelivery(nameof(StudentInjuriesTabPageModel), nameof(AddTreatmentPageModel), list);
                            AddTreatmentPageModel addTreatmentViewBC = new AddTreatmentPageModel(selectedModel.IsPublicTreatment);
                            var page = new AddTreatmentPage { BindingContext = addTreatmentViewBC };

                            await GetAllTreatments();

                            await Push(page);
                        }
                    }
                    else
                    {
                        await App.SimpleAlert(AppResources.YouDontHaveAccessToEditTreatment);
                    }
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.STUDENT_INJURIES_TAB_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.EDIT_TREATMENT_TAP_HANDLER);
            }

        }

        public bool NoTreatments { get => _noTreatments; set { _noTreatments = value; onPropChange(); } }

        /// <summary>
        /// Reads SelectedSchoolYear; if it is null, the property access throws and the catch logs
        /// the error. Deserializing and annotating run inside Task.Run, so Treatments and
        /// NoTreatments are assigned and raise their changes from a thread-pool thread.
        /// </summary>
        public async Task GetAllTreatments()
        {
            try
            {
                if (await IsInternetAvailableAsync())
                {
                    var currentSchoolYear = SelectedSchoolYear;
                    var treatmentData = await AthleteApiCallCoach.Get().GetAllAthleteTreatments(CommonHelper.ConvertToString(_athleteMini.ID), CommonHelper.ConvertToString(currentSchoolYear.CurrentSchoolYear), CommonHelper.ConvertToString(_districtIdOfChat));
                    if (treatmentData != null)
                    {
                        await Task.Run(() =>
                        {
                            ShowLoading();

                            List<InjuryTreatmentModel> treatmentsInJson = JsonConvert.DeserializeObject<List<InjuryTreatmentModel>>(CommonHelper.ConvertToString(treatmentData));

                            // False for superintendent, athletic director, administrator, athletic
                            // trainer and assistant athletic director users, and true for every
                            // other user type. The value is copied onto each treatment's
                            // CoachNotesOnly.
                            bool isCoachNotesVisible = !(App.UserType == GetSuperIntendentValue() || App.UserType == CommonHelper.ConvertEnumToInt(UserTypeEnum.ATHLETIC_DIRECTOR) || App.UserType == CommonHelper.ConvertEnumToInt(UserTypeEnum.ADMINISTRATOR) || App.UserType == CommonHelper.ConvertEnumToInt(UserTypeEnum.ATHLETIC_TRAINER) || App.UserType == CommonHelper.ConvertEnumToInt(UserTypeEnum.ASSISTANT_ATHLETIC_DIRECTOR));

                            var updatedTreatments = treatmentsInJson.Select(t =>
                            {
                                t.CoachNotesOnly = isCoachNotesVisible;

                                if (t.Notes != null)
                                {
                                    // Only notes of type 1 with null or empty text are changed, to
                                    // "N/A". Other note types keep their text as is.
                                    foreach (var n in t.Notes.Where(n => n.NoteType == 1))
                                    {
                                        if (String.IsNullOrEmpty(n.Note))
                                        {
                                            n.Note = "N/A";
                                        }
                                    }
                                }
                                    
                                return t;
                            }).ToList();

                            Treatments = updatedTreatments;

                            // True when the loaded list is empty, so the view can show its empty
                            // state.
                            NoTreatments = !Treatments.Any();

                            HideLoading();
                        });
                    }

                    // Runs whenever the device is online, even when the API returned null.
                    ShowRatePopup();
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.STUDENT_INJURIES_TAB_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_ALL_TREATMENTS);
            }
        }

        public bool ShowInjuries { get => _showInjuries; set { _showInjuries = value; onPropChange(); onPropChange("InjuriesTextColor"); onPropChange("InjuryiesTabColor"); } }

        public ObservableCollection<InjuryInfoMobile> InjuryHistoryList { get => _injuryHistoryList; set { _injuryHistoryList = value; onPropChange(); } }

        public ObservableCollection<InjuryInfoMobile> OpenInjuryList { get => _openinjuryList; set { _openinjuryList = value; onPropChange(); } }

        public double OpenInjuryListHeight { get => _openInjuryListHeight; set { _openInjuryListHeight = value; onPropChange(); } }

        public ObservableCollection<InjuryInfoMobile> RTPInjuryList { get => _rtpinjuryList; set { _rtpinjuryList = value; onPropChange(); } }

        public double RTPInjuryListHeight { get => _rTPInjuryListHeight; set { _rTPInjuryListHeight = value; onPropChange(); } }

        public ObservableCollection<InjuryInfoMobile> ClosedInjuryList { get => _closedinjuryList; set { _closedinjuryList = value; onPropChange(); } }

        public double ClosedInjuryListHeight { get => _closedInjuryListHeight; set { _closedInjuryListHeight = value; onPropChange(); } }

        /// <summary>
        /// The injury summary is requested with the athlete's MainItem_ID, while the treatment call
        /// uses ID.
        /// </summary>
        public async Task GetInjuriesTask()
        {
            try
            {
                if (await IsInternetAvailableAsync())
                {
                    // ShowLoading is called here and again inside Task.Run. HideLoading is called
                    // inside Task.Run, after it completes and on exceptions, so the indicator is
                    // cleared on every online path.
                    ShowLoading();

                    var injuryListData = await AthleteApiCallCoach.Get().GetInjuryListSummary(CommonHelper.ConvertToString(_athleteMini.MainItem_ID), CommonHelper.ConvertToString(_districtIdOfChat));
                    if (injuryListData != null)
                    {
                        await Task.Run(() =>
                        {
                            ShowLoading();
                            List<InjuryInfoMobile> injuryListInJson = JsonConvert.DeserializeObject<List<InjuryInfoMobile>>(CommonHelper.ConvertToString(injuryListData));
                            InjuryHistoryList = new ObservableCollection<InjuryInfoMobile>(injuryListInJson);

                            var imageMapping = GetImageMapping();
                            foreach (var injury in InjuryHistoryList)
                            {
                                // Each injury gets the image of the first mapping key found in its
                                // ChiefComplaint, following the mapping's enumeration order. A
                                // null complaint, or one with no matching key, falls back to
                                // chest.png.
                                injury.ImagePart = imageMapping.FirstOrDefault(kvp => injury.ChiefComplaint?.Contains(kvp.Key) ?? false).Value ?? "chest.png";
                            }

                            // Filter the list to include only those items where Status is "Open"
                            OpenInjuryList = new ObservableCollection<InjuryInfoMobile>(InjuryHistoryList.Where(x => CommonHelper.AreStringsEqual(x.Status, "Open")));
                            // Open injuries with an estimated return date move to the
                            // return-to-play list, and Except then removes them from the open
                            // list, so the two lists never share an item. For example, three open
                            // injuries where one has a date give open 2, RTP 1, and heights 140
                            // and 70.
                            RTPInjuryList = new ObservableCollection<InjuryInfoMobile>(OpenInjuryList.Where(x => x.EstimatedReturnDate.HasValue));
                            OpenInjuryList = new ObservableCollection<InjuryInfoMobile>(OpenInjuryList.Except(RTPInjuryList));
                            // The status must equal "Close" by the helper's comparison. Injuries
                            // with any other status appear in none of the three lists but stay in
                            // InjuryHistoryList.
                            ClosedInjuryList = new ObservableCollection<InjuryInfoMobile>(InjuryHistoryList.Where(x => CommonHelper.AreStringsEqual(x.Status, "Close")));

                            OpenInjuryListHeight = OpenInjuryList.Count * InjuryRowHeight;
                            RTPInjuryListHeight = RTPInjuryList.Count * InjuryRowHeight;
                            ClosedInjuryListHeight = ClosedInjuryList.Count * InjuryRowHeight;
                            HideLoading();
                        });
                    }

                    ShowRatePopup();
                    HideLoading();
                }
                else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                HideLoading();
                App.GlobalLog(ex, NewRelicConstant.STUDENT_INJURIES_TAB_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_INJURIES_TASK);
            }

            // Reached after an online load or after a caught exception; the offline branch returns
            // earlier.
            ShowActivity = false;
        }

        /// <summary>
        /// Typed InjuryInfo, but the tap handler assigns InjuryInfoMobile items to it. It is used
        /// only to show which row was tapped.
        /// </summary>
        public InjuryInfo InjuryHistorySelectedItem
        {
            get => _injuryHistorySelectedItem;
            set
            {
                _injuryHistorySelectedItem = value;
                onPropChange();
            }
        }

        public Command AddInjuryCommand => _addInjuryCommand ?? (_addInjuryCommand = new Command(async (e) => { AddInjuryTapHandler(e); }));
        /// <summary>
        /// Clears App.SelectedInjuryInfo to a fresh InjuryInfo and builds an AthleteMobile from the
        /// athlete summary. It then opens the EMR or the basic new-injury page, which is created by
        /// name through the view factory.
        /// </summary>
        async Task AddInjuryTapHandler(object e)
        {
            try
            {
                if (await IsInternetAvailableAsync())
                {
                    App.SelectedInjuryInfo = new LorvaRel.Objects.InjuryInfo();

                    // Guid is copied into AthleteGuid and SchoolId into School_ID. The other
                    // copied fields keep their names.
                    var aMobile = new RalriVio.Models.AthleteMobile { Name = _athleteMini.Name, SID = _athleteMini.SID, DoB = _athleteMini.DoB, School_ID = _athleteMini.SchoolId, ID = _athleteMini.ID, AthleteGuid = _athleteMini.Guid };

                    if (ShowProVersion)
                    {
                        if (App.InjuryRefDetailsPro == null || App.InjuryRefDetailsPro?.Count() == 0)
                            await App.GetInjuryRefDetailsPro();

                        // The factory resolves the page model and page from these name suffixes.
                        // The argument array is the athlete, the flow value for a new injury from
                        // the student profile, and null.
                        var page = App.ViewFactory.CreatePageWithGrid(
                            AppMode.Coach,
                            ".Emr.Injury.EMRNewInjuryPageModel",
                            ".Emr.Injury.EMRNewInjuryPage",
                            true,
                            new object[] { aMobile, NewInjuryViewModelFlow.FromStudentProfile_New, null },
                            null
                        );
                                                
                        var newInjuryViewBC = page.BindingContext as EMRNewInjuryPageModel;
                        // Gives the page model a way to scroll its own page, passing the index and
                        // type through to ScrollToPosition.
                        newInjuryViewBC.ScrollTo = (index, type) => ScrollToPosition(page, index, type);
                        // In the EMR path these two setup calls always run; in the basic path they
                        // run only when reference data had to be fetched first.
                        newInjuryViewBC.GetUnconsciousLength();
                        await newInjuryViewBC.InitGetMethods();

                        await Push(page);
                    }
                    else
                    {
                        var page = App.ViewFactory.CreatePageWithGrid(
                            AppMode.Coach, ".Coach.NewInjuryPageModel", ".Coach.NewInjuryPage",
                            true,
                            new object[]          { aMobile, NewInjuryViewModelFlow.FromStudentProfile_New, null }
                        );
                        
                        var newInjuryViewBC = page.BindingContext as NewInjuryPageModel;
                        newInjuryViewBC.ScrollTo = (index, type) => ScrollToPosition(page, index, type);

                        if (App.InjuryRefDetails == null || App.InjuryRefDetails?.Count() == 0)
                        {
                            await App.GetInjuryRefDetails();
                            newInjuryViewBC.GetUnconsciousLength();
                            await newInjuryViewBC.InitGetMethods();
                        }

                        await Push(page);
                    }

                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.STUDENT_INJURIES_TAB_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.ADD_INJURY_TAP_HANDLER);
            }
        }
        public Command InjuryTapCommand => _injuryTapCommand ?? (_injuryTapCommand = new Command((e) => { InjuryTapHandler(e); }));
        /// <summary>
        /// Any InjuryInfoMobile tap is first shown as selected. Beyond that, the tapped injury's
        /// overview is placed inside the student overview page rather than pushed as a new page.
        /// </summary>
        async void InjuryTapHandler(object e)
        {
            if (e is InjuryInfoMobile item && item is InjuryInfoMobile info)
            {
                InjuryHistorySelectedItem = info;
            }

            try
            {
                if (CanEditTreatment)
                {
                    InjuryInfoMobile temp = new InjuryInfoMobile();

                    // A null parameter leaves an empty InjuryInfoMobile in temp. A non-null
                    // parameter of another type makes the cast throw, which is caught and logged.
                    if (e != null)
                        temp = (InjuryInfoMobile)e;

                    if (!temp.IsAllowedToEdit)
                    {
                        if (App.Settings.GetProVersion())
                        {
                            await App.SimpleAlert(AppResources.ProVersionInjuryWarning);
                        }
                        else
                        {
                            await App.SimpleAlert(AppResources.BasicVersionInjuryWarning);
                        }
                        return;
                    }
                    
                    // Clears the selection set above before the overview opens.
                    InjuryHistorySelectedItem = null;
                    App.SelectedInjuryInfo = temp;
                    // This flag is set false in the shared app state before the overview opens.
                    App.ReadyToCleanPdfTempFolder = false;

                    if (ShowProVersion)
                    {
                        EMRNewInjuryOverviewPageModel newInjuryOverviewViewBC = new EMRNewInjuryOverviewPageModel(temp, Treatments, _districtIdOfChat);
                        EMRNewInjuryOverviewPage newInjuryOverviewPage = new EMRNewInjuryOverviewPage { BindingContext = newInjuryOverviewViewBC };

                        // The overview is shown only if a page whose type name is
                        // NewStudentOverviewPage is on the navigation stack. With none found, the
                        // tap opens nothing.
                        Page currentPage = Navigation.NavigationStack.Where(x => CommonHelper.AreStringsEqual(x.GetType().Name, "NewStudentOverviewPage")).FirstOrDefault();

                        if (currentPage is not null)
                        {
                            (currentPage.BindingContext as NewStudentOverviewPageModel).SelectedView = newInjuryOverviewPage;
                        }
                    }
                    else
                    {
                        NewInjuryOverviewPageModel newInjuryOverviewViewBC = new NewInjuryOverviewPageModel(temp, Treatments, _districtIdOfChat);
                        NewInjuryOverviewPage newInjuryOverviewPage = new NewInjuryOverviewPage { BindingContext = newInjuryOverviewViewBC };

                        Page currentPage = Navigation.NavigationStack.Where(x => CommonHelper.AreStringsEqual(x.GetType().Name, "NewStudentOverviewPage")).FirstOrDefault();

                        if (currentPage is not null)
                        {
                            (currentPage.BindingContext as NewStudentOverviewPageModel).SelectedView = newInjuryOverviewPage;
                        }
                    }
                }
                else
                {
                    await App.SimpleAlert(AppResources.YouDontHaveAccessToEditTreatment);
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.STUDENT_INJURIES_TAB_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.INJURY_TAP_HANDLER);
            }
        }

        #region for search athlete api issue
        /// <summary>
        /// Runs only from the constructor and only when App.SelectedAthlete is null. It searches by
        /// district, SID and the current calendar year.
        /// </summary>
        async Task SearchAthleteTask()
        {
            try
            {
                if (await IsInternetAvailableAsync())
                {
                    AthleteSearchInfo athleteSearchModel = new AthleteSearchInfo();

                    // force set the Partner Api type to R1 when searching the athlete for this screen,
                    // as currently we want only R1s athletes not student exam athletes
                    DataService.ApiType = LorvaRel.Objects.Enums.PartnerApiType.R1;

                    // This ApiType assignment is global, so it stays R1 for later data service
                    // calls too.
                    var jsonResult = await AthleteApiCallCoach.Get().SearchAthleteByExactSIDAndYear(App.DistrictID, _athleteMini.SID, DateTime.Now.Year);

                    if (jsonResult != null)
                    {
                        // Each result is copied into an AthleteMobile. FormsIneligible is stored
                        // as the negation of IsFormsEligible.
                        List<LorvaRel.Objects.Athlete> result = JsonConvert.DeserializeObject<List<LorvaRel.Objects.Athlete>>(CommonHelper.ConvertToString(jsonResult));
                        var tempList = new ObservableCollection<AthleteMobile>();
                        int index = 0;
                        foreach (var ath in result)
                        {
                            tempList.Add(new AthleteMobile
                            {
                                ID = ath.ID,
                                MainItem_ID = ath.MainItem_ID,
                                SID = ath.SID,
                                Name = ath.Name,
                                LastName = ath.LastName,
                                Gender = ath.Gender,
                                Grade = ath.Grade,
                                School = ath.School,
                                School_ID = ath.School_ID,
                                SportDisplay = ath.SportDisplay,
                                PerformanceSports = ath.PerformanceSports,
                                Injured = ath.Injured,
                                Eligible = ath.Eligible,
                                PHY = ath.PHY,
                                EnableConTexForInjuryInfo = ath.EnableConTexForInjuryInfo,
                                FormsIneligible = !ath.IsFormsEligible,
                                IsInjuredUnableToParticipate = ath.IsInjuredUnableToParticipate // for conical exam
                            });
                            index++;
                        }

                        // First throws when no result has this SID; the catch logs it and
                        // App.SelectedAthlete stays null.
                        App.SelectedAthlete = tempList.First(x => x.SID == _athleteMini.SID);
                    }
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.STUDENT_INJURIES_TAB_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.SEARCH_ATHLETE_TASK);
            }
        }
        #endregion
    }
}
