using CommunityToolkit.Mvvm.Messaging;
using Newtonsoft.Json;
using LorvaRel.Objects;
using RalriVio.CoachApiCall;
using RalriVio.Enums;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using RalriVio.Models;
using RalriVio.PageModels.Coach;
using RalriVio.PageModels.Emr.Injury;
using RalriVio.PageModels.Emr.Treatment;
using RalriVio.PageModels.Shared;
using RalriVio.Pages.Coach;
using RalriVio.Pages.Emr.Injury;
using RalriVio.Pages.Emr.Treatment;
using RalriVio.Pages.Shared;
using System.Collections.ObjectModel;

namespace RalriVio.PageModels.Emr.Injury
{
    public partial class EMRNewInjuryOverviewPageModel : BasePageModel
    {
        private void GetPalpations()
        {
            // The full palpation reference list gives display text. The injury's references give
            // only ids, so the two lists are joined by InjuryRefDetailId.
            var palpationList = App.InjuryRefDetailsPro.Where(x => x.InjuryRefHeader.ConvertToInteger() == InjuryRefHeaderPro.PalpationsPro.ConvertEnumToInt()).Select(o => new InjuryRefDetailSelectedPro(o)).ToList();
            var palpationRefIds = _injuryInfo.InjuryReferences.Where(x => x.InjuryRefHeader.ConvertToInteger() == InjuryRefHeaderPro.PalpationsPro.ConvertEnumToInt()).Select(x => x.InjuryRefDetailId).ToHashSet();
            // No palpation references means an empty string, so a stale value from an earlier
            // injury is cleared.
            if (palpationRefIds.Count > 0)
            {
                // Ids with no matching reference entry are skipped, and names keep the order of
                // the reference list, not the order on the injury.
                var injuryRefDetails = palpationList.Where(t => palpationRefIds.Contains(t.InjuryRefDetailId)).Select(t => t.PrimaryValue).ToList();
                Palpations = string.Join(", ", injuryRefDetails);
            }
            else
            {
                Palpations = string.Empty;
            }
        }

        async Task SearchAthleteTask()
        {
            try
            {
                AthleteSearchInfo appSearch = new AthleteSearchInfo();
                // The search goes by first name, so the exact athlete is matched by id after the
                // results come back.
                appSearch.NameOrSID = _injuryInfo.FirstName;
                appSearch.SchoolID = _injuryInfo.SchoolID;
                // The search is limited to the current calendar year on the device clock.
                appSearch.EnterYear = DateTime.Now.Year;
                appSearch.DistrictId = _injuryInfo.districtId;
                appSearch.ModeType = App.CoachAppMode.ConvertToInteger();
                var lstResult = await AthleteApiCallCoach.Get().EMRGetAllAthletes(appSearch);
                if (lstResult != null)
                {
                    var objstd = new ObservableCollection<AthleteMobile>();
                    foreach (var st in lstResult)
                    {
                        objstd.Add(new AthleteMobile()
                        {
                            ID = st.ID,
                            MainItem_ID = st.MainItem_ID,
                            SID = st.SID,
                            Name = st.Name,
                            LastName = st.LastName,
                            Gender = st.Gender,
                            Grade = st.Grade,
                            School = st.School,
                            School_ID = st.School_ID,
                            SportDisplay = st.SportDisplay,
                            PerformanceSports = st.PerformanceSports,
                            Injured = st.Injured,
                            Eligible = st.Eligible,
                            PHY = st.PHY,
                            EnableConTexForInjuryInfo = st.EnableConTexForInjuryInfo,
                            FormsIneligible = !st.IsFormsEligible,
                            IsInjuredUnableToParticipate = st.IsInjuredUnableToParticipate,
                            AthleteGuid = st.AthleteGuid
                        });
                    }
                    // First throws when the search results hold no athlete with this id. The catch
                    // below logs it, and SelectedAthlete keeps its old value.
                    App.SelectedAthlete = objstd.First(x => x.ID == _injuryInfo.AthleteID);
                }
            }
            catch (Exception ex)
            {
                // The loading indicator is hidden on failure so it cannot stay on screen after a
                // logged error.
                HideLoading();
                App.GlobalLog(ex, $"{NewRelicConstant.EMR_NEW_INJURY_OVERVIEW_PAGEMODEL}{NewRelicConstant.DOT}{NewRelicConstant.SEARCH_ATHLETE_TASK}");
            }
        }

        public int TreatmentCount
        {
            get => _treatmentCount;
            set
            {
                _treatmentCount = value;
                onPropChange(nameof(TreatmentCount));
            }
        }

        public bool ShowTreatmentDetails
        {
            get => _showTreatmentDetials;
            set
            {
                _showTreatmentDetials = value;
                onPropChange(nameof(ShowTreatmentDetails));
            }
        }

        public Command AddTreatmentCommand
        {
            get => _addTreatmentCommand ?? (_addTreatmentCommand = new Command(obj =>
            {
                try
                {
                    // Zero marks that no existing treatment is selected, since this opens the add
                    // form.
                    App.SelectedInjuryTreatmentId = 0;
                    // The callback reloads the treatments only when the treatment page reports
                    // success through BoolVal. The channel is replaced each time this command or
                    // the edit handler runs.
                    App.CrossCom = new CrossComChannel(nameof(EMRAddTreatmentPageModel), "TreatmentAddEdit", (messages) =>
                    {
                        var response = messages[0] as MessageModel;
                        if (response.BoolVal)
                        {
                            GetAllTreatments();
                        }
                    });
                    bool isForAddNew = false;
                    // Package order is a flag, the injury summary, then a number. The add page
                    // unpacks it by position, so the order must not change.
                    var selectedTreatment = new List<object> { isForAddNew, new InjuryMini { ID = _injuryInfo.InjuryID, Value = _injuryInfo.ChiefComplaint, SportID = _injuryInfo.SportID }, 0 };
                    App.PkgDelivery = new PackageDelivery(nameof(EMRNewInjuryOverviewPageModel), nameof(EMRAddTreatmentPageModel), selectedTreatment);
                    var pageModel = new EMRAddTreatmentPageModel(false);
                    var page = new EMRAddTreatmentPage()
                    {
                        BindingContext = pageModel
                    };
                    Push(page);
                }
                catch (Exception ex)
                {
                    App.GlobalLog(ex, $"NewInjuryOverviewPageModel.{nameof(AddTreatmentCommand)}");
                }
            }));
        }

        public double TreatmentsHistoryHeight
        {
            get => _treatmentsHistoryHeight;
            set { _treatmentsHistoryHeight = value; onPropChange(nameof(TreatmentsHistoryHeight)); }
        }

        public double TreatmentCellHeight
        {
            get => _treatmentCellHeight;
            set { _treatmentCellHeight = value; onPropChange(nameof(TreatmentCellHeight)); }
        }

        //GetAllTreatments
        public async Task GetAllTreatments()
        {
            try
            {
                var resultTask = await AthleteApiCallCoach.Get().GetInjuryFileListByAthleteID(_injuryInfo.InjuryID.ConvertToString());
                if (resultTask != null)
                {
                    List<InjuryTreatmentModel> allTreatments = JsonConvert.DeserializeObject<List<InjuryTreatmentModel>>(CommonHelper.ConvertToString(resultTask));
                    foreach (var item in allTreatments)
                    {
                        // The flag is true for every user type except coach, athletic director,
                        // school administrator and the app's consultant type.
                        item.CoachNotesOnly = !((App.UserType == (int)SysUserType.COACH)
                            || (App.UserType == (int)SysUserType.ATHLETIC_DIRECTOR)
                            || (App.UserType == (int)SysUserType.SCHOOL_ADMINISTRATOR)
                            || (App.UserType == App.ConsultantUserType));
                    }
                    List<InjuryTreatmentModel> lstUserTreatments = new List<InjuryTreatmentModel>();
                    // The service is called with this injury's id, yet rows are filtered by
                    // InjuryId again. Rows with any other id never reach the list.
                    foreach (var item in allTreatments.Where(x => x.InjuryId == _injuryInfo.InjuryID))
                    {
                        lstUserTreatments.Add(item);
                    }
                    Treatments = lstUserTreatments;

                    foreach (var item in Treatments)
                    {
                        if (string.IsNullOrEmpty(item.BodySide))
                        {
                            item.ShowTreatmentBodySide = false;
                        }
                        else
                        {
                            item.ShowTreatmentBodySide = true;
                        }
                        // A treatment with the literal "N/A" hides its exercise row, and an empty
                        // or missing value still shows it. The empty-string test is used only for
                        // body side and site.
                        if (item.TherapeuticExercise.AreStringsEqual("N/A"))
                        {
                            item.ShowTreatmentTherapueticExercise = false;
                        }
                        else
                        {
                            item.ShowTreatmentTherapueticExercise = true;
                        }
                        if (item.Modality.AreStringsEqual("N/A"))
                        {
                            item.ShowTreatmentModality = false;
                        }
                        else
                        {
                            item.ShowTreatmentModality = true;
                        }
                        if (string.IsNullOrEmpty(item.SiteOfInjury))
                        {
                            item.ShowTreatmentAnatomicalSites = false;
                        }
                        else
                        {
                            item.ShowTreatmentAnatomicalSites = true;
                        }

                        // These four assignments give the same results as the if/else blocks
                        // above, so either set can be changed without changing the flags.
                        item.ShowTreatmentBodySide = !string.IsNullOrEmpty(item.BodySide);
                        item.ShowTreatmentTherapueticExercise = !item.TherapeuticExercise.AreStringsEqual("N/A");
                        item.ShowTreatmentModality = !item.Modality.AreStringsEqual("N/A");
                        item.ShowTreatmentAnatomicalSites = !string.IsNullOrEmpty(item.SiteOfInjury);
                    }

                    // Heights are resized only when this overview is the selected view inside
                    // NewStudentOverviewPage on the navigation stack. Anywhere else both height
                    // properties keep their earlier values.
                    var nsp = Navigation.NavigationStack.Where(x => x.GetType().Name.AreStringsEqual(nameof(NewStudentOverviewPage))).FirstOrDefault();
                    if (nsp != null)
                    {
                        var ctx = (nsp.BindingContext as NewStudentOverviewPageModel).SelectedView;
                        if (ctx.GetType().Name.AreStringsEqual(nameof(EMRNewInjuryOverviewPage)))
                        {
                            TreatmentsHistoryHeight = 45;
                            double historyCellHeight = 0;
                            if (Treatments.Count == 0)
                            {
                                TreatmentCellHeight = 45;
                            }
                            else
                            {
                                foreach (var treatment in Treatments)
                                {
                                    double rowCount = 0;
                                    TreatmentCellHeight = 0;
                                    if (treatment.ShowTreatmentAnatomicalSites) { rowCount++; }
                                    if (treatment.ShowTreatmentBodySide) { rowCount++; }
                                    if (treatment.ShowTreatmentModality) { rowCount++; }
                                    if (treatment.ShowTreatmentTherapueticExercise) { rowCount++; }
                                    // Running total: each treatment adds 150 plus 80 per shown
                                    // row, and the sum so far is kept, not reset per treatment.
                                    // Two treatments with 2 and 0 rows give 310, then 310 + 150 =
                                    // 460.
                                    historyCellHeight += (rowCount * 80) + 150;
                                    // TreatmentCellHeight is zeroed on every pass, so after this
                                    // line it equals the running total, and after the loop it
                                    // holds the height of the whole list.
                                    TreatmentCellHeight += historyCellHeight;
                                    // The history height follows the running total; with no
                                    // treatments it stays at the 45 set above.
                                    TreatmentsHistoryHeight = TreatmentCellHeight;
                                }
                            }
                        }
                    }
                }
                // Runs after every successful call, even when the service returned null and
                // Treatments was left as it was.
                ShowRatePopup();
            }
            catch (Exception ex)
            {
                HideLoading();
                App.GlobalLog(ex, $"{NewRelicConstant.EMR_NEW_INJURY_OVERVIEW_PAGEMODEL}{NewRelicConstant.DOT}{NewRelicConstant.GET_ALL_TREATMENTS}");
            }
        }

        public bool CanEditTreatment
        {
            get => _canEditTreatment; set
            {
                _canEditTreatment = value;
                onPropChange(nameof(CanEditTreatment));
            }
        }


        public Command EditTreatmentCommand
        {
            get => _editTreatmentCommand ?? (_editTreatmentCommand = new Command(e =>
            {
                EditTreatmentTapHandler(e);
            }));
        }

        async void EditTreatmentTapHandler(object e)
        {
            try
            {
                if (CanEditTreatment)
                {
                    // Stored before the lookup below, which reads the same shared value.
                    App.SelectedInjuryTreatmentId = e.ConvertToInteger();
                    App.CrossCom = new CrossComChannel(nameof(EMRAddTreatmentPageModel), "TreatmentAddEdit", (messages) =>
                    {
                        var response = messages[0] as MessageModel;
                        if (response.BoolVal)
                        {
                            GetAllTreatments();
                        }
                    });
                    // FirstOrDefault yields null for an unknown id. Reading InjuryId then throws,
                    // and the catch only logs it.
                    var treatment = Treatments.FirstOrDefault(t => t.InjuryTreatmentId == App.SelectedInjuryTreatmentId);
                    // isForAddNew is true only when the stored treatment has no injury id, and
                    // that id is sent as the package's third item.
                    bool isForAddNew = treatment.InjuryId == 0;
                    var selectedTreatment = new List<object> { isForAddNew, new InjuryMini { ID = _injuryInfo.InjuryID, Value = _injuryInfo.ChiefComplaint, SportID = _injuryInfo.SportID }, treatment.InjuryId };
                    App.PkgDelivery = new PackageDelivery(nameof(EMRNewInjuryOverviewPageModel), nameof(EMRAddTreatmentPageModel), selectedTreatment);
                    var pageModel = new EMRAddTreatmentPageModel(false);
                    var page = new EMRAddTreatmentPage()
                    {
                        BindingContext = pageModel
                    };
                    await Push(page);
                }
                else
                {
                    SimpleAlert(AppResources.YouDontHaveAccessToEditTreatment);
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, $"{NewRelicConstant.EMR_NEW_INJURY_OVERVIEW_PAGEMODEL}{NewRelicConstant.DOT}{NewRelicConstant.EDIT_TREATMENT_TAP_HANDLER}");
            }
        }

        public bool InjuryNotesVisible
        {
            get => _injuryNotesVisible;
            set
            {
                _injuryNotesVisible = value;
                onPropChange(nameof(InjuryNotesVisible));
            }
        }

        public string InjuryNotesArrowImg
        {
            get => _injuryNotesArrowImg;
            set
            {
                _injuryNotesArrowImg = value;
                onPropChange(nameof(InjuryNotesArrowImg));
            }
        }

        public Command AddInjuryNotesCommand
        {
            get => _addInjuryNotesCommand ?? (_addInjuryNotesCommand = new Command(async (e) =>
            {
                // A null note opens the popup for a new note, while editing passes the selected
                // note.
                var pageModel = new EditNotePopupPageModel(null);
                var page = new EditNotePopup() { BindingContext = pageModel };
                await Navigation.PushModalAsync(page);
            }));
        }

        public ObservableCollection<MedNote> MedicalNotesItemSource
        {
            get { return _medicalNotesItemSource; }
            set
            {
                _medicalNotesItemSource = value;
                onPropChange(nameof(MedicalNotesItemSource));
                // The notes list height is recalculated through its own notification whenever the
                // collection is replaced.
                onPropChange("MedicalNoteHeight");
            }
        }
        public string MedicalNotesSaveEditImg
        {
            get => _medicalNotesSaveEditImg;
            set
            {
                _medicalNotesSaveEditImg = value;
                onPropChange(nameof(MedicalNotesSaveEditImg));
            }
        }

        public bool IsMedicalNotesReadOnly
        {
            get =>_isMedicalNotesReadOnly;
            set
            {
                _isMedicalNotesReadOnly = value;
                onPropChange(nameof(IsMedicalNotesReadOnly));
            }
        }

        /// <summary>
        /// The returned task is not awaited, so failures are handled only by the handler's own
        /// catch.
        /// </summary>
        public Command EditMedicalNotesCommand => _editMedicalNotesCommand ?? (_editMedicalNotesCommand = new Command((e) => { EditMedicalNotesTapHandler(e); }));
        private async Task EditMedicalNotesTapHandler(object e)
        {
            try
            {
                // A null or non-MedNote argument fails on the creator check and is logged by the
                // catch.
                var note = e as MedNote;
                // Only the note's creator may edit it. Everyone else gets an alert and the popup
                // never opens.
                if (note.CreatedByRecipientId != App.CurrentUser.UserGuid)
                {
                    SimpleAlert(AppResources.OnlyTheCreatorOfThisNoteCanModify);
                    return;
                }
                var pageModel = new EditNotePopupPageModel(note);
                var page = new EditNotePopup() { BindingContext = pageModel };
                await Navigation.PushModalAsync(page);
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, $"{NewRelicConstant.EMR_NEW_INJURY_OVERVIEW_PAGEMODEL}{NewRelicConstant.DOT}{NewRelicConstant.EDIT_MEDICAL_NOTES_TAP_HANDLER}");
            }
        }

        public double MedicalNoteLVHeight
        {
            get => _medicalNoteLVHeight;
            set
            {
                // Every assigned value is stored 15 higher, so 100 reads back as 115. Reading the
                // value and assigning it again adds another 15.
                _medicalNoteLVHeight = value + 15;
                onPropChange(nameof(MedicalNoteLVHeight));
            }
        }
    }
}
