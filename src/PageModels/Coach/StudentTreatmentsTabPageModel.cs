/*
 * Loads and shows one athlete's injury treatments for a school year, and opens the add/edit
 * treatment page. The constructor stores the athlete, the starting lists and an optional district,
 * then starts loads without awaiting them: an athlete lookup when App.SelectedAthlete is null, the
 * injury summary, and the current school year. Setting SelectedSchoolYear to a non-null year
 * starts GetAllTreatments, so the treatment list passed in can be replaced once the year loads.
 * The add and edit commands share App state: they set App.SelectedInjuryTreatmentId, register a
 * CrossCom callback that reloads treatments when the add/edit page reports success, and hand over
 * a PackageDelivery of [injured flag, injury list, injury id] before pushing the page.
 */
using System.Collections.ObjectModel;
using LorvaRel.Objects;
using CoachApiCall = RalriVio.CoachApiCall;
using LorvaRel.Objects.Enums;
using Constants = RalriVio.Helpers.Constants;
using NewRelicConstant = RalriVio.Helpers.NewRelicConstant;
using DataService = RalriVio.Helpers.DataService;
using CommonHelper = RalriVio.Helpers.CommonHelper;
using CrossComChannel = RalriVio.Helpers.CrossComChannel;
using PackageDelivery = RalriVio.Helpers.PackageDelivery;
using MessageModel = RalriVio.Models.MessageModel;
using UserTypeEnum = RalriVio.Models.UserTypeEnum;
using InjuryMini = RalriVio.Models.InjuryMini;
using AthleteMini = LorvaRel.Objects.AthleteMini;
using SchoolYearGetModel = RalriVio.Models.SchoolYearGetModel;
using IDValuePair = LorvaRel.Objects.IDValuePair;
using RalriVio.Models;
using RalriVio.PageModels.Shared;
using JsonConvert = Newtonsoft.Json.JsonConvert;
using Microsoft.AppCenter.Crashes;
using Microsoft.Maui.Controls;
using AppResources = RalriVio.LanguageResource.AppResources;

namespace RalriVio.PageModels.Coach
{
    public class StudentTreatmentsTabPageModel : BasePageModel
    {
        /// <summary>
        /// Stays Guid.Empty when no district is given, and is sent as a string with both the
        /// treatment and the injury requests.
        /// </summary>
        private Guid _districtIdOfChat = Guid.Empty;

        private AthleteMini _athleteMini;

        public StudentTreatmentsTabPageModel(AthleteMini athlete, List<InjuryTreatment> treatments, List<InjuryInfo> injuryList, Guid? districtIdOfChat = null) : base(true)
        {
            // A null districtIdOfChat falls back to Guid.Empty.
            _districtIdOfChat = (Guid)(districtIdOfChat ?? Guid.Empty);
            _athleteMini = athlete;
            _treatments = treatments;
            _injuryList = injuryList;
            // 2 in Pssp mode, 0 in every other mode.
            AddTreatmentRowHeight = App.CurrentAppMode == Enums.AppMode.Pssp ? 2 : 0;
            if (App.SelectedAthlete == null)
                _ = SearchAthleteTask();
            CanEditTreatment = Constants.CheckIfUserCanEdit(App.UserType, (int)PageType.Injury_PageType);
            // Both loads start without awaiting and can finish in either order; InjuryList keeps
            // the passed-in list until the summary arrives.
            _ = GetInjuriesTask();
            _ = GetSelectedYear();
        }

        #region "Properties"

        private double _addTreatmentRowHeight;

        public double AddTreatmentRowHeight
        {
            get => _addTreatmentRowHeight;
            set
            {
                _addTreatmentRowHeight = value;
                onPropChange("AddTreatmentRowHeight");
            }
        }

        private bool _noTreatments;

        public bool NoTreatments
        {
            get => _noTreatments;
            set
            {
                _noTreatments = value;
                onPropChange("NoTreatments");
            }
        }

        /// <summary>
        /// Plain auto-property with no change notification; the treatment request reads the year
        /// from SelectedSchoolYear instead.
        /// </summary>
        public int CurrentSchoolYear { get; set; }

        private List<InjuryInfo> _injuryList;

        public List<InjuryInfo> InjuryList
        {
            get => _injuryList;
            set
            {
                _injuryList = value;
                onPropChange("InjuryList");
            }
        }

        private List<InjuryTreatment> _treatments;

        public List<InjuryTreatment> Treatments
        {
            get => _treatments;
            set
            {
                _treatments = value;
                onPropChange("Treatments");
            }
        }
        private ObservableCollection<IDValuePair> _schoolYearSource;
        public ObservableCollection<IDValuePair> SchoolYearSource
        {
            get
            {
                return _schoolYearSource;
            }
            set
            {
                _schoolYearSource = value;
                onPropChange("SchoolYearSource");
            }
        }
        private SchoolYearGetModel _selectedSchoolYear;
        public SchoolYearGetModel SelectedSchoolYear
        {
            get
            {
                return _selectedSchoolYear;
            }
            set
            {
                _selectedSchoolYear = value;
                // Starts GetAllTreatments without awaiting, before the change is raised; setting
                // null stores it but leaves Treatments as they were.
                if (_selectedSchoolYear != null)
                {
                    GetAllTreatments();
                }
                onPropChange("SelectedSchoolYear");
            }
        }
        #endregion

        #region "Methods"

        public async Task GetSelectedYear()
        {
            ShowLoading();
            try
            {
                var res = await CoachApiCall.MainApiCallCoach.Get().GetCurrentSchoolYearByModeType();
                if (res != null)
                {
                    // Assigning through the property, not the field, is what triggers the
                    // treatment load.
                    SelectedSchoolYear = (SchoolYearGetModel)res;
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, $"{NewRelicConstant.STUDENT_TREATMENTS_TAB_PAGEMODEL}{NewRelicConstant.DOT}{NewRelicConstant.ADD_TREATMENT_COMMAND}");
            }
            // Placed after the try/catch so the loading indicator is cleared on failure as well.
            HideLoading();
        }
        public async Task GetAllTreatments()
        {
            try
            {
                // Keyed by athlete ID, school year and district; SelectedSchoolYear is non-null
                // here because the setter only calls this method for a non-null year.
                var resp = await CoachApiCall.AthleteApiCallCoach.Get().GetAllAthleteTreatments(CommonHelper.ConvertToString(_athleteMini.ID), CommonHelper.ConvertToString(SelectedSchoolYear.CurrentSchoolYear), CommonHelper.ConvertToString(_districtIdOfChat));
                if (resp != null)
                {
                    // Deserialization and mapping run on the thread pool, and Treatments and
                    // NoTreatments are assigned from there.
                    await Task.Run(() =>
                    {
                        ShowLoading();
                        List<InjuryTreatment> list = JsonConvert.DeserializeObject<List<InjuryTreatment>>(CommonHelper.ConvertToString(resp));
                        // True only when the user type matches none of the listed roles; for an
                        // athletic trainer it is false, so each treatment gets CoachNotesOnly =
                        // false.
                        bool isCoachNotesVisible = (App.UserType != Constants.GetSuperIntendentValue() && App.UserType != CommonHelper.ConvertEnumToInt(UserTypeEnum.ATHLETIC_DIRECTOR) && App.UserType != CommonHelper.ConvertEnumToInt(UserTypeEnum.ATHLETIC_DIRECTOR) && App.UserType != CommonHelper.ConvertEnumToInt(UserTypeEnum.ADMINISTRATOR) && App.UserType != CommonHelper.ConvertEnumToInt(UserTypeEnum.ATHLETIC_TRAINER) && App.UserType != CommonHelper.ConvertEnumToInt(UserTypeEnum.ASSISTANT_ATHLETIC_DIRECTOR));
                        Treatments = list.Select(t =>
                        {
                            t.CoachNotesOnly = isCoachNotesVisible;
                            // Only notes with NoteType 1 and null or empty text are shown as
                            // "N/A"; other note types keep their text.
                            if (t.Notes != null)
                                foreach (var item in t.Notes.Where(t => t.NoteType == 1 && (String.IsNullOrEmpty(t.Note))))
                                {
                                    item.Note = "N/A";
                                }
                            return t;
                        }).ToList();
                        // True for an empty list, e.g. a response of "[]".
                        NoTreatments = !Treatments.Any();
                        HideLoading();
                    });
                }
                // Runs whether or not the response was null, but is skipped when an earlier step
                // throws.
                ShowRatePopup();
            }
            catch (Exception ex)
            {
                // Needed because an exception inside Task.Run skips its HideLoading; for example a
                // response that deserializes to null makes list.Select throw and lands here.
                HideLoading();
                App.GlobalLog(ex, $"{NewRelicConstant.STUDENT_TREATMENTS_TAB_PAGEMODEL}{NewRelicConstant.DOT}{NewRelicConstant.GET_ALL_TREATMENTS}");
            }
        }

        public async Task GetInjuriesTask()
        {
            try
            {
                // Uses the athlete's MainItem_ID, not the ID used for treatments.
                var resp = await CoachApiCall.AthleteApiCallCoach.Get().GetInjuryListSummary(CommonHelper.ConvertToString(_athleteMini.MainItem_ID), CommonHelper.ConvertToString(_districtIdOfChat));
                if (resp != null)
                {
                    // A null response leaves InjuryList as the list passed to the constructor.
                    InjuryList = JsonConvert.DeserializeObject<List<InjuryInfo>>(CommonHelper.ConvertToString(resp));
                }
            }
            catch (Exception ex)
            {
                ShowActivity = false;
                App.GlobalLog(ex, $"{NewRelicConstant.STUDENT_TREATMENTS_TAB_PAGEMODEL}{NewRelicConstant.DOT}{NewRelicConstant.GET_INJURIES_TASK}");
            }
        }

        #endregion

        #region "Actions"
        private Command _addTreatmentCommand;

        public Command AddTreatmentCommand
        {
            get
            {
                // Created on first read and reused on later reads.
                return _addTreatmentCommand ?? (_addTreatmentCommand = new Command(obj =>
                {
                    try
                    {
                        // 0 tells the add/edit flow this is a new treatment, where editing stores
                        // the chosen treatment id.
                        App.SelectedInjuryTreatmentId = 0;
                        // Replaces any earlier channel; the callback reloads the list only when
                        // the first message's BoolVal is true.
                        App.CrossCom = new CrossComChannel(nameof(AddTreatmentPageModel), "TreatmentAddEdit", o =>
                        {
                            if ((o[0] as MessageModel).BoolVal)
                                GetAllTreatments();
                        });
                        bool isStudentInjured = true;
                        var obj1 = new List<object> { isStudentInjured };
                        var ilist = new List<InjuryMini>();
                        // A null InjuryList throws here; the exception is logged and no page is
                        // pushed.
                        foreach (var item in InjuryList)
                        {
                            ilist.Add(new InjuryMini() { ID = item.InjuryID, Value = item.ChiefComplaint, SportID = item.SportID });
                        }
                        obj1.Add(ilist);
                        // Injury id 0 for a new treatment; the edit handler passes the treatment's
                        // own InjuryId in this slot.
                        obj1.Add(0);
                        App.PkgDelivery = new PackageDelivery(nameof(StudentTreatmentsTabPageModel), nameof(AddTreatmentPageModel), obj1);
                        var pageModel = new AddTreatmentPageModel(false);
                        var page = new Pages.Coach.AddTreatmentPage { BindingContext = pageModel };
                        // Not awaited here, unlike the edit handler.
                        Push(page);
                    }
                    catch (Exception ex)
                    {
                        App.GlobalLog(ex, $"{NewRelicConstant.STUDENT_TREATMENTS_TAB_PAGEMODEL}{NewRelicConstant.DOT}{NewRelicConstant.ADD_TREATMENT_COMMAND}");
                    }
                }));
            }
        }

        /// <summary>
        /// Set once in the constructor from the user type for the injury page type; the edit
        /// handler checks it before opening the page.
        /// </summary>
        private bool _canEditTreatment;

        public bool CanEditTreatment
        {
            get => _canEditTreatment;
            set
            {
                _canEditTreatment = value;
                onPropChange("CanEditTreatment");
            }
        }

        private Command _editTreatmentCommand;

        public Command EditTreatmentCommand
        {
            get
            {
                // The tapped item's parameter is passed straight to the handler.
                return _editTreatmentCommand ?? (_editTreatmentCommand = new Command(e => EditTreatmentTapHandler(e)));
            }
        }

        public Action<object> OnTreatmetnEdit;

        /// <summary>
        /// async void, so every exception must be caught inside; all of them are logged.
        /// </summary>
        async void EditTreatmentTapHandler(object e)
        {
            try
            {
                if (CanEditTreatment)
                {
                    // The command parameter is converted to an integer treatment id.
                    App.SelectedInjuryTreatmentId = CommonHelper.ConvertToInteger(e);
                    App.CrossCom = new CrossComChannel(nameof(AddTreatmentPageModel), "TreatmentAddEdit", o =>
                    {
                        if ((o[0] as MessageModel).BoolVal)
                            GetAllTreatments();
                    });
                    // With no matching id this is null and the next line throws into the catch,
                    // after App.SelectedInjuryTreatmentId and App.CrossCom were already replaced.
                    var treatment = Treatments.FirstOrDefault(t => t.InjuryTreatmentId == App.SelectedInjuryTreatmentId);
                    // True when the treatment has no linked injury: InjuryId 0 gives true, 15
                    // gives false.
                    bool isStudentInjured = (treatment.InjuryId == 0);

                    var obj = new List<object> { isStudentInjured };
                    var ilist = new List<InjuryMini>();
                    foreach (var item in InjuryList)
                    {
                        ilist.Add(new InjuryMini() { ID = item.InjuryID, Value = item.ChiefComplaint, SportID = item.SportID });
                    }
                    obj.Add(ilist);
                    obj.Add(treatment.InjuryId);
                    App.PkgDelivery = new PackageDelivery(nameof(StudentTreatmentsTabPageModel), nameof(AddTreatmentPageModel), obj);
                    var pageModel = new AddTreatmentPageModel(false);
                    var page = new Pages.Coach.AddTreatmentPage { BindingContext = pageModel };
                    await Push(page);
                    // Returning skips the no-access alert below.
                    return;
                }
                SimpleAlert(AppResources.YouDontHaveAccessToEditTreatment);
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, $"{NewRelicConstant.STUDENT_TREATMENTS_TAB_PAGEMODEL}{NewRelicConstant.DOT}{NewRelicConstant.EDIT_TREATMENT_TAP_HANDLER}");
            }
        }

        async Task SearchAthleteTask()
        {
            try
            {
                var response = new AthleteSearchInfo();

                // Switches a shared API type setting before the search, and it stays switched
                // afterward.
                DataService.ApiType = PartnerApiType.LorvaRelAPI;
                // Searches by the athlete's SID within App.DistrictID for the current calendar
                // year, not the selected school year.
                var obj = await CoachApiCall.AthleteApiCallCoach.Get().SearchAthleteByExactSIDAndYear(App.DistrictID, _athleteMini.SID, DateTime.Now.Year);

                if (obj != null)
                {
                    List<Athlete> resp = JsonConvert.DeserializeObject<List<Athlete>>(CommonHelper.ConvertToString(obj));

                    var AthleteList = new ObservableCollection<AthleteMobile>();
                    var cnt = 0;
                    foreach (var item in resp)
                    {
                        // FormsIneligible is the inverse of IsFormsEligible; the other fields are
                        // copied as they are.
                        AthleteList.Add(new AthleteMobile
                        {
                            ID = item.ID,
                            MainItem_ID = item.MainItem_ID,
                            SID = item.SID,
                            Name = item.Name,
                            LastName = item.LastName,
                            Gender = item.Gender,
                            Grade = item.Grade,
                            School = item.School,
                            School_ID = item.School_ID,
                            SportDisplay = item.SportDisplay,
                            PerformanceSports = item.PerformanceSports,
                            Injured = item.Injured,
                            Eligible = item.Eligible,
                            PHY = item.PHY,
                            EnableConTexForInjuryInfo = item.EnableConTexForInjuryInfo,
                            FormsIneligible = !item.IsFormsEligible,
                            IsInjuredUnableToParticipate = item.IsInjuredUnableToParticipate
                        });
                        cnt++;
                    }
                    // First throws when no athlete has a matching SID, including an empty result;
                    // the catch logs it and App.SelectedAthlete stays null.
                    App.SelectedAthlete = AthleteList.First(x => x.SID == _athleteMini.SID);
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, $"{NewRelicConstant.STUDENT_TREATMENTS_TAB_PAGEMODEL}{NewRelicConstant.DOT}{NewRelicConstant.SEARCH_ATHLETE_TASK}");
            }
        }

        #endregion
    }
}
