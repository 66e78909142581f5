using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Controls; // TimePicker
using Newtonsoft.Json;
using LorvaRel.Objects;
using LorvaRel.Objects.Enums;
using RalriVio.CoachApiCall;
using RalriVio.Enums;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using RalriVio.Models;
using RalriVio.PageModels.Shared;
using RalriVio.Views;
using System.Collections.ObjectModel;
using System.Runtime.Intrinsics.Arm;
using Microsoft.Maui.ApplicationModel;
using CommunityToolkit.Maui;
namespace RalriVio.PageModels.Emr.Injury;
public partial class EMRNewInjuryPageModel : BasePageModel
{
 bool _estimatedReturnUnknown;
 public bool EstimatedReturnUnknown
 {
 get => _estimatedReturnUnknown;
 set
 {
 _estimatedReturnUnknown = value;
 onPropChange(); //to update the ui
 }
 }

 public string PageSubTitle { get; set; }
 public bool ShowHeader { get; set; }

 NewInjuryViewModelFlow _currentFlow;
 AthleteMobile _student;

 GridLength _haveParentalConsentRowHeight;
 public GridLength HaveParentalConsentRowHeight
 {
 get { return _haveParentalConsentRowHeight; }
 set
 {
 _haveParentalConsentRowHeight = value;
 onPropChange(nameof(HaveParentalConsentRowHeight));
 }
 }

 bool _haveParentalConsent;
 bool _isConcussionVisible;
 bool _isOptionalInjuryFieldsVisible;
 bool _isOptionalTreatmentFieldsVisible;

 string _sportActivityText;

 Thickness _sportActivityStarMargin;

 string _sportActivityPickerText;
 bool _isMessageThreadOrInjuryClosed;
 bool _hasGuardianMessages;
 bool _isMessageThreadClosed;
 bool _showThreadClosed;
 bool _showTwoWay;
 bool _enableGuardian;
 string _noteToGuardianDesc;
 bool _isPdfAttached;
 bool _enableTwoWayCommunication;
 ///<summary>
 /// This is used when creating a message for a student with an existing injury
 /// We need to fill out all the details by that injury
 ///</summary>
 InjuryInfo _existingInjury;

 #region Initialize
 const int RowHeight = 30;

 public EMRNewInjuryPageModel(AthleteMobile student, NewInjuryViewModelFlow flow, InjuryInfo existingInjury = null) : base(false)
 {
 // Name, SID, date of birth and school all come from the student, so a null student is rejected
 // before anything is set.
 if (student == null)
 {
 throw new Exception("Student must be provided in the constructor");
 }
 // Return-to-play starts as unknown, although EstimatedReturnToPlayDate is still set to today
 // further down.
 EstimatedReturnUnknown = true;
 _currentFlow = flow;
 // The header is shown only in the new-message flow.
 ShowHeader = _currentFlow == NewInjuryViewModelFlow.FromNewMessage;
 IsNotRootPage = true;
 ShowLogo = false;
 ShowTitle = true;
 PageTitle = AppResources.NewMessage;
 _student = student;
 StudentName = student.Name;
 SID = student.SID;
 DOB = student.DoBToString;

 SportActivityText = App.CoachAppMode == ModeType.Sports ? AppResources.Sport : AppResources.Activity;
 SportActivityPickerText = App.CoachAppMode == ModeType.Sports ? Constants.SELECT_SPORT : Constants.SELECT_ACTIVITY;
 SportActivityStarMargin = App.CoachAppMode == ModeType.Sports ? new Thickness(37, 0, 0, 0) : new Thickness(74, 0, 0, 0);

 _existingInjury = existingInjury;
 // The parental consent row is 30 high only in the chat and new-message flows. A height of 0
 // collapses it in the student-profile flows.
 HaveParentalConsentRowHeight = (flow == NewInjuryViewModelFlow.FromChatScreen || flow == NewInjuryViewModelFlow.FromNewMessage) ? RowHeight : 0;
 HaveParentalConsent = false;

 var userGuid = App.CurrentUser.UserGuid;
 var districtId = App.DistrictID;
 switch (_currentFlow)
 {
 case NewInjuryViewModelFlow.FromChatScreen:
 // Chat and new-message subtitles depend on whether an existing injury was passed. The profile
 // flows set a fixed subtitle and title.
 PageSubTitle = existingInjury == null ? AppResources.AttachNewInjury : AppResources.AttachExistingInjury;
 break;
 case NewInjuryViewModelFlow.FromNewMessage:
 PageSubTitle = existingInjury == null ? AppResources.AttachStudentNewInjury : AppResources.AttachStudentExistingInjury;
 break;
 case NewInjuryViewModelFlow.FromStudentProfile_Existing:
 PageSubTitle = AppResources.ModifyInjury;
 PageTitle = AppResources.ModifyInjury;
 break;
 case NewInjuryViewModelFlow.FromStudentProfile_New:
 PageSubTitle = AppResources.CreateNewInjuryLower;
 PageTitle = AppResources.CreateNewInjuryLower;
 break;
 }

 // Injury and treatment dates and times default to the current moment, with the unknown flags
 // cleared.
 InjuryDate = DateTime.Now;
 InjuryTime = DateTime.Now.TimeOfDay;
 InjuryDateUnknown = false;
 InjuryTimeUnknown = false;
 Mechanism = string.Empty;

 AddTreatmentSelected = false;
 CurrentAssessment = string.Empty;
 TreatmentDate = DateTime.Now;
 TreatmentTime = DateTime.Now.TimeOfDay;
 MedicalNoteEntry = string.Empty;

 AnatomicalSitesArrowRotation = 0;
 AnatomicalSiteLVHeight = 0;

 InjuryTypeArrowRotation = 0;
 InjuryTypeLVHeight = 0;

 ModalityArrowRotation = 0;
 ModalityLVHeight = 0;

 TherapeuticExerciseArrowRotation = 0;
 TherapeuticExerciseLVHeight = 0;

 _pageId = -1;

 InitGetMethods();
 GetGuardianDetails();
 getSportsOfSelectedSchool(_student.School_ID);
 IsConcussion = false;
 FirstEvaluatedDateByAT = DateTime.Now;
 FirstEvaluatedDateByPhysUnknown = false;
 FirstEvaluatedDateByPhys = DateTime.Now;
 YesForLossOfConsciousnessRowHeight = 0;
 Helmet = false;
 Weight = Height = YearsPlayingSport = NumberOfConcussions = string.Empty;
 YesForMostRecentConcussionRowHeight = 0;

 MonthList = new ObservableCollection<IDValuePair>()
 {
 new IDValuePair() {  ID = 1,Value = "January" },
 new IDValuePair() {  ID = 2,Value = "February" },
 new IDValuePair() {  ID = 3,Value = "March" },
 new IDValuePair() {  ID = 4,Value = "April" },
 new IDValuePair() {  ID = 5,Value = "May" },
 new IDValuePair() {  ID = 6,Value = "June" },
 new IDValuePair() {  ID = 7,Value = "July" },
 new IDValuePair() {  ID = 8,Value = "August" },
 new IDValuePair() {  ID = 9,Value = "September" },
 new IDValuePair() {  ID = 10,Value = "October" },
 new IDValuePair() {  ID = 11,Value = "November" },
 new IDValuePair() {  ID = 12,Value = "December" },
 };

 YearList = new ObservableCollection<IDValuePair>();

 // Years run from 2000 through the current year inclusive. In 2025 that gives 26 entries.
 for (int i = 2000; i <= DateTime.Now.Year; i++)
 {
 YearList.Add(new IDValuePair() { ID = i, Value = i.ConvertToString() });
 }

 GetHeadContactItem();
 GetUnconsciousLength();
 GetTeamLevel();
 GetConcussionLocList();
 GetLossOfConsciousnessList();
 GetMostRecentLossOfConsciousnessRadBtnList();


 OptionalInjuryFieldsSelected = false;

 RequireSurgery = false;
 PlayerAbleToParticipate = true;
 EstimatedReturnToPlayDate = DateTime.Now;

 GetBodySides();
 GetObservations();
 GetPalpations();
 GetInitialTreatments();
 GetReferredTo();
 GetReferredLocations();
 GetFollowUpPlans();
 GetTeamLevel();
 GetHeadContactItem();
 SpecialTests = new ObservableCollection<SpecialTest>();

 // Existing injury details are filled in after all the defaults are set, so they overwrite them.
 if (_existingInjury != null)
 {
 FillOutExistingInjuryInfo();
 }

 // These guardian settings come after FillOutExistingInjuryInfo, so they apply even when an
 // existing injury is loaded.
 NotifyToGuardian = false;
 EnableGuardian = true;
 IsYesChecked = false;
 IsNoChecked = true;
 }

 /// <summary>
 /// Note that this must be called from outside the constructor (i.e. from OnAppearing) to
 /// ensure that the asynchronous method awaits are completed before we do any work that depends
 /// upon the need to wait
 /// </summary>
 async Task GetInjuryRefDetails()
 {
 try
 {
 // When offline, the method returns before the loading indicator is shown.
 if (await IsInternetAvailableAsync() == false)
 return;

 ShowLoading();
 var justLookAtMe = await AthleteApiCallCoach.Get().GetInjuryRefDetailsPro(App.DistrictID.ConvertToString());
 if (justLookAtMe != null)
 {
 // The parsed list replaces App.InjuryRefDetailsPro for the whole app, not just for this page.
 App.InjuryRefDetailsPro = Newtonsoft.Json.JsonConvert.DeserializeObject<IEnumerable<InjuryRefDetail>>(CommonHelper.ConvertToString(justLookAtMe));

 // A null or empty reference list leaves the page as it is. InitValue and InitGetMethods run only
 // when the list has entries, and InitValue always runs first.
 if (App.InjuryRefDetailsPro == null || App.InjuryRefDetailsPro.Count() == 0)
 {
 }
 else
 {
 await InitValue();
 await InitGetMethods();
 }
 }
 }
 catch (Exception ex)
 {
 HideLoading();
 App.GlobalLog(ex, NewRelicConstant.EMR_NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_INJURY_REF_DETAILS);
 }
 // This line runs on success, on a null response and after a caught exception.
 HideLoading();
 }
 #endregion Initialize
}
