using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using LorvaRel.Objects;
using LorvaRel.Objects.Enums;
using RalriVio.CoachApiCall;
using RalriVio.Helpers;
using RalriVio.Models;
using RalriVio.PageModels.Shared;
using Command = Microsoft.Maui.Controls.Command;

namespace RalriVio.PageModels.Coach
{
    public partial class NewInjuryOverviewPageModel : BasePageModel
    {
        /// <summary>
        /// Builds the comma-separated Obseration text from the CC_Observation reference details
        /// that this injury carries. Names keep the order of App.InjuryRefDetails, not the order of
        /// the injury's own references.
        /// </summary>
        private void GetObseration()
        {
            try
            {
                var AllInjuryRefDetailList = new List<InjuryRefDetailSelected>();
                // Every CC_Observation detail is a candidate, and it is kept only if the injury
                // references its id. A detail id that the injury lists twice therefore still
                // appears once.
                foreach (var item in App.InjuryRefDetails.Where(x => x.InjuryRefHeader == LorvaRel.Objects.Enums.InjuryRefHeader.CC_Observation))
                    AllInjuryRefDetailList.Add(new InjuryRefDetailSelected(item));
                var _ccobsStr = string.Empty;
                // With no CC_Observation reference on the injury, Obseration is not assigned, so
                // it keeps whatever value it already had.
                if (_injuryInfo.InjuryReferences.Count(x => x.InjuryRefHeader == LorvaRel.Objects.Enums.InjuryRefHeader.CC_Observation) > 0)
                {
                    var injuryRfMapRef = _injuryInfo.InjuryReferences.Where(x => x.InjuryRefHeader == LorvaRel.Objects.Enums.InjuryRefHeader.CC_Observation).ToList();
                    foreach (var item in AllInjuryRefDetailList)
                    {
                        if (injuryRfMapRef.FirstOrDefault(x => x.InjuryRefDetailId == item.InjuryRefDetailId) != null)
                            _ccobsStr += item.PrimaryValue + ", ";
                    }
                    // Each matched name was appended with ", " after it. This cut, set by
                    // StartIndex and TrimEndLength, is what removes the separator after the last
                    // name.
                    _ccobsStr = _ccobsStr.Substring(StartIndex, _ccobsStr.Length - TrimEndLength);
                    Obseration = _ccobsStr;
                }
            }
            catch (Exception ex)
            {
                // Any failure is only logged, and Obseration keeps its earlier value.
                App.GlobalLog(ex, NewRelicConstant.NEW_INJURY_OVERVIEW_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_OBSERVATION);
            }
        }
        public string Palpations
        {
            get => _palpations;
            set
            {
                _palpations = value;
                onPropChange(nameof(Palpations));
            }
        }
        public bool ShowPalpations
        {
            get => _showPalpations;
            set
            {
                _showPalpations = value;
                onPropChange(nameof(ShowPalpations));
            }
        }
        /// <summary>
        /// Same pattern as GetObseration, for Sites_Palpated. Names follow App.InjuryRefDetails
        /// order, and Palpations stays unchanged when the injury has no such reference.
        /// </summary>
        private void GetPalpations()
        {
            try
            {
                var AllInjuryRefDetailList = new List<InjuryRefDetailSelected>();
                foreach (var item in App.InjuryRefDetails.Where(x => x.InjuryRefHeader == LorvaRel.Objects.Enums.InjuryRefHeader.Sites_Palpated))
                    AllInjuryRefDetailList.Add(new InjuryRefDetailSelected(item));

                var _palsStr = string.Empty;
                if (_injuryInfo.InjuryReferences.Count(x => x.InjuryRefHeader == LorvaRel.Objects.Enums.InjuryRefHeader.Sites_Palpated) > 0)
                {
                    var injuryRfMapRef = _injuryInfo.InjuryReferences.Where(x => x.InjuryRefHeader == LorvaRel.Objects.Enums.InjuryRefHeader.Sites_Palpated).ToList();
                    foreach (var item in AllInjuryRefDetailList)
                    {
                        if (injuryRfMapRef.FirstOrDefault(x => x.InjuryRefDetailId == item.InjuryRefDetailId) != null)
                            _palsStr += item.PrimaryValue + ", ";
                    }
                    // Drops the ", " left after the last palpated site, using the same StartIndex
                    // and TrimEndLength cut as the observation text.
                    _palsStr = _palsStr.Substring(StartIndex, _palsStr.Length - TrimEndLength);
                    Palpations = _palsStr;
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.NEW_INJURY_OVERVIEW_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_PALPATIONS);
            }
        }
        /// <summary>
        /// Searches the athletes by the injury's first name, school and district for the current
        /// calendar year, then picks the one whose ID matches the injury's AthleteID as
        /// App.SelectedAthlete.
        /// </summary>
        private async Task SearchAthleteTask()
        {
            try
            {
                // The search matches on FirstName only, so the result can contain other athletes.
                // The exact pick happens by ID below.
                var jsonStringSearchInfo = Newtonsoft.Json.JsonConvert.SerializeObject(new AthleteSearchInfo
                {
                    NameOrSID = _injuryInfo.FirstName,
                    SchoolID = _injuryInfo.SchoolID,
                    EnterYear = DateTime.Now.Year,
                    DistrictId = _injuryInfo.districtId,
                    ModeType = CommonHelper.ConvertToInteger(App.CoachAppMode)
                });
                var all = await AthleteApiCallCoach.Get()
                    .GetAllAthletesReturnDynamic(jsonStringSearchInfo);
                if (all != null)
                {
                    List<Athlete> athletes = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Athlete>>(CommonHelper.ConvertToString(all));
                    var athleteMobiles = new ObservableCollection<AthleteMobile>();
                    foreach (var item in athletes)
                    {
                        athleteMobiles.Add(new AthleteMobile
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
                            IsInjuredUnableToParticipate = item.IsInjuredUnableToParticipate,
                            AthleteGuid = item.AthleteGuid
                        });
                    }
                    // First throws when no returned athlete has the injury's AthleteID. The catch
                    // then logs it, and App.SelectedAthlete keeps its previous value.
                    App.SelectedAthlete = athleteMobiles.First(x => x.ID == _injuryInfo.AthleteID);
                }
            }
            catch (Exception ex)
            {
                // Hides the loading indicator on failure, since the success path here never hides
                // it.
                HideLoading();
                App.GlobalLog(ex, NewRelicConstant.NEW_INJURY_OVERVIEW_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.SEARCH_ATHLETE_TASK);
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
        /// <summary>
        /// Opens the add-treatment form for this injury, in its pro-version variant or its coach
        /// variant.
        /// </summary>
        public Command AddTreatmentCommand
            => _addTreatmentCommand ??= new Command(e =>
            {
                try
                {
                    // Zero marks a new treatment rather than an edit of an existing one.
                    App.SelectedInjuryTreatmentId = 0;
                    // The add form reports back on this channel. The list reloads only when the
                    // returned MessageModel has BoolVal true, meaning a treatment was saved. The
                    // reload is not awaited, and it logs its own errors.
                    App.CrossCom = new CrossComChannel(
                            typeof(AddTreatmentPageModel).Name,
                            "TreatmentAddEdit",
                            (o) =>
                            {
                                if (((MessageModel)o[0]).BoolVal)
                                {
                                    GetAllTreatments();
                                }
                            }
                        );

                    // The same flag goes both into the package and into the page model
                    // constructor, so both see one value.
                    var isHideRehabilitationPlan = false;
                    //passing the package info (Injury Info) to add treatment screen
                    var pkgObjects = new List<object>
                    {
                        isHideRehabilitationPlan
                    };
                    var injuryInfoMini = new InjuryMini
                    {
                        ID = _injuryInfo.InjuryID,
                        Value = _injuryInfo.ChiefComplaint,
                        SportID = _injuryInfo.SportID,
                    };
                    pkgObjects.Add(injuryInfoMini);
                    // Package order is fixed: the hide-rehabilitation flag, then the InjuryMini,
                    // then 0. The receiving model reads them by position.
                    pkgObjects.Add(0);
                    // Set before Push so the new page model can read the package when it opens.
                    App.PkgDelivery = new PackageDelivery(
                             typeof(NewInjuryOverviewPageModel).Name,
                          typeof(AddTreatmentPageModel).Name,
                          pkgObjects);

                    if (App.Settings.GetProVersion())
                    {
                        var atpm = new Emr.Treatment.EMRAddTreatmentPageModel(isHideRehabilitationPlan);
                        var pg = new Pages.Emr.Treatment.EMRAddTreatmentPage
                        {
                            BindingContext = atpm
                        };
                        Push(pg);
                    }
                    else
                    {
                        var atpm = new AddTreatmentPageModel(isHideRehabilitationPlan);
                        var pg = new Pages.Coach.AddTreatmentPage
                        {
                            BindingContext = atpm
                        };
                        Push(pg);
                    }
                }
                catch (Exception ex)
                {
                    App.GlobalLog(ex, $"{nameof(NewInjuryOverviewPageModel)}.{nameof(AddTreatmentCommand)}");
                }
            });

        public double TreatmentsHistoryHeight
        {
            get => _treatmentsHistoryHeight;
            set
            {
                _treatmentsHistoryHeight = value;
                onPropChange(nameof(TreatmentsHistoryHeight));
            }
        }
        public double TreatmentCellHeight
        {
            get => _treatmentCellHeight;
            set
            {
                _treatmentCellHeight = value;
                onPropChange(nameof(TreatmentCellHeight));
            }
        }
        /// <summary>
        /// Loads this injury's treatments, sets their visibility flags and, when the injury view is
        /// the one shown, sizes the history list.
        /// </summary>
        public async Task GetAllTreatments()
        {
            try
            {
                var all = await AthleteApiCallCoach.Get().GetInjuryTreatmentInformation(CommonHelper.ConvertToString(_injuryInfo.InjuryID));
                if (all != null)
                {
                    List<InjuryTreatmentModel> allTreatments = Newtonsoft.Json.JsonConvert
                        .DeserializeObject<List<InjuryTreatmentModel>>(CommonHelper.ConvertToString(all));
                    foreach (var treatment in allTreatments)
                    {
                        // CoachNotesOnly is false only for user types 16, 17, 20 and
                        // AssistantAthleticTrainer. Every other user type sees coach notes only.
                        treatment.CoachNotesOnly = (App.UserType != 16 && App.UserType != 17 && App.UserType != 20 && App.UserType != (int)VisitorType.AssistantAthleticTrainer);
                    }

                    var treatmentList = new List<InjuryTreatmentModel>();
                    // Keeps only the treatments whose InjuryId matches this injury.
                    foreach (var item in allTreatments.Where(x => x.InjuryId == _injuryInfo.InjuryID))
                    {
                        treatmentList.Add(item);
                    }
                    Treatments = treatmentList;
                    foreach (var treatment in Treatments)
                    {
                        // A section is shown only when it has content. Body side and sites are
                        // hidden when empty, and exercise and modality are hidden when the value
                        // is "N/A".
                        if (string.IsNullOrEmpty(treatment.BodySide))
                        {
                            treatment.ShowTreatmentBodySide = false;
                        }
                        else
                        {
                            treatment.ShowTreatmentBodySide = true;
                        }

                        if (treatment.TherapeuticExercise.AreStringsEqual("N/A"))
                        {
                            treatment.ShowTreatmentTherapueticExercise = false;
                        }
                        else
                        {
                            treatment.ShowTreatmentTherapueticExercise = true;
                        }

                        if (treatment.Modality.AreStringsEqual("N/A"))
                        {
                            treatment.ShowTreatmentModality = false;
                        }
                        else
                        {
                            treatment.ShowTreatmentModality = true;
                        }

                        if (string.IsNullOrEmpty(treatment.SiteOfInjury))
                        {
                            treatment.ShowTreatmentAnatomicalSites = false;
                        }
                        else
                        {
                            treatment.ShowTreatmentAnatomicalSites = true;
                        }

                        // These four assignments give the same results as the if/else blocks
                        // above, and they are the final values used for sizing.
                        treatment.ShowTreatmentBodySide = !string.IsNullOrEmpty(treatment.BodySide);
                        treatment.ShowTreatmentTherapueticExercise = !treatment.TherapeuticExercise.AreStringsEqual("N/A");
                        treatment.ShowTreatmentModality = !treatment.Modality.AreStringsEqual("N/A");
                        treatment.ShowTreatmentAnatomicalSites = !string.IsNullOrEmpty(treatment.SiteOfInjury);
                    }
                    // Sizing runs only when a NewStudentOverviewPage is on the navigation stack
                    // and its selected view is the injury page. Otherwise both heights keep their
                    // previous values.
                    var currentPage = Navigation.NavigationStack.Where(x => x.GetType().Name.AreStringsEqual("NewStudentOverviewPage")).FirstOrDefault();
                    if (currentPage != null && ((currentPage.BindingContext as NewStudentOverviewPageModel).SelectedView).GetType().Name.AreStringsEqual("NewInjuryOverviewPage")) //should run this condition only if curretn view is Injury view
                    {
                        TreatmentsHistoryHeight = SingleCellHeight;
                        double defaultHeight = RemoveHeight;
                        // With no treatments, the list and the cell each take the height of a
                        // single cell.
                        if (!Treatments.Any())
                        {
                            TreatmentCellHeight = SingleCellHeight;
                        }
                        else
                        {
                            // defaultHeight accumulates over all treatments, while
                            // TreatmentCellHeight is reset on every pass. After the last
                            // treatment, the history height is RemoveHeight plus the whole running
                            // sum. For example, with RemoveHeight 0, SingleIteration 1, row height
                            // 20 and adjust height 10, two treatments showing 2 and 4 sections
                            // give 50 and then 50 + 90 = 140.
                            foreach (var items in Treatments)
                            {
                                double totalRowCount = RemoveHeight;
                                TreatmentCellHeight = RemoveHeight;
                                if (items.ShowTreatmentAnatomicalSites)
                                {
                                    totalRowCount = totalRowCount + SingleIteration;
                                }
                                if (items.ShowTreatmentBodySide)
                                {
                                    totalRowCount = totalRowCount + SingleIteration;
                                }
                                if (items.ShowTreatmentModality)
                                {
                                    totalRowCount = totalRowCount + SingleIteration;
                                }
                                if (items.ShowTreatmentTherapueticExercise)
                                {
                                    totalRowCount = totalRowCount + SingleIteration;
                                }
                                // Each visible section adds one row of TreatmentSingleRowHeight.
                                // The adjust height is added once per treatment.
                                defaultHeight = defaultHeight + (totalRowCount * TreatmentSingleRowHeight) + TreatmentAdjustRowRowHeight;
                                TreatmentCellHeight = TreatmentCellHeight + defaultHeight;
                                TreatmentsHistoryHeight = TreatmentCellHeight;
                            }
                        }
                    }
                }
                // Runs after a successful call even when the response was null, but not after an
                // exception.
                ShowRatePopup();
            }
            catch (Exception ex)
            {
                // On failure the loading indicator is hidden and the error is logged, and the
                // existing list and heights stay as they were.
                HideLoading();
                App.GlobalLog(ex, NewRelicConstant.NEW_INJURY_OVERVIEW_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_ALL_TREATMENTS);
            }
        }
    }
}
