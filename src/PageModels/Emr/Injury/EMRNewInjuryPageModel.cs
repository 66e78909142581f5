/*
 * Drives a form that creates or modifies one athlete's injury record, optionally tied to a chat or
 * a new message. The constructor sets defaults, builds pickers and multi-select lists from the
 * shared App.InjuryRefDetailsPro reference list, starts unawaited server fetches for sports,
 * guardian details and referrals, and copies an existing InjuryInfo into the form when one is
 * given. ArrowClickedCmd opens selection pages whose callbacks replace a list and rebuild its
 * summary text through buildSelectedCheckboxesFromSourceAsString. SaveInjury validates required
 * fields, posts an InjuryInfoPro, optionally saves a medical note and a treatment, then navigates
 * by the flow given at construction. Section toggles raise AddOrRemoveHeight.
 */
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
using Android.Util;
using AndroidX.AppCompat.App;
using PdfSharpCore.Pdf;
using PdfSharpCore.Pdf.IO;
using static Android.Accounts.Account;
using static Android.Util.EventLogTags;
using System;
using System.Collections.Generic;
using System.Linq;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui;
using RalriVio.Pages.Emr.Injury;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using System.Threading.Tasks;
using Microsoft.AppCenter.Crashes;
using Microsoft.Maui.Graphics;
using MvvmHelpers;
using Acr.UserDialogs;
using CommunityToolkit.Maui.Converters;
using Microsoft.CSharp.RuntimeBinder;
using RalriVio.PageModels.Coach;
using RalriVio.Models.APIModel;
using static System.Net.Mime.MediaTypeNames;
using CommunityToolkit.Maui.Core;
using Microsoft.Maui.Controls.Shapes;
using Mopups.Services;
using System.Net.Http.Headers;
using System.Web;
using FFImageLoading.Maui;
using Newtonsoft.Json.Linq;
using Microsoft.Maui.ApplicationModel.Communication;
using static RalriVio.Helpers.StaticHelpers;
using InjuryRefDetail = RalriVio.Models.InjuryRefDetail;
namespace RalriVio.PageModels.Emr.Injury;
public partial class EMRNewInjuryPageModel : BasePageModel
{
    /// <summary>
    /// Set by the page that opens this form: scrolls the form's page to a section (index, position).
    /// </summary>
    public Action<int, int> ScrollTo;

 /// <summary>
 /// Backing flag for whether the return-to-play date is unknown; the constructor starts it at true,
 /// and while it is true SaveInjury sends a null EstimatedReturnDate instead of
 /// EstimatedReturnToPlayDate.
 /// </summary>
 bool _estimatedReturnUnknown;
 public bool EstimatedReturnUnknown
 {
 get => _estimatedReturnUnknown;
 set
 {
 _estimatedReturnUnknown = value;
 OnPropertyChanged(); //to update the ui
 }
 }

 /// <summary>
 /// Set once in the constructor from the flow and from whether an existing injury was passed; as a
 /// plain auto-property it raises no change notification, so it has to be assigned before the page
 /// binds to it.
 /// </summary>
 public string PageSubTitle { get; set; }
 /// <summary>
 /// True only for the FromNewMessage flow; like PageSubTitle it is fixed at construction and raises
 /// no notification.
 /// </summary>
 public bool ShowHeader { get; set; }

 /// <summary>
 /// Flow chosen by the caller; it picks the page titles, whether the parental consent row is shown,
 /// and which navigation SaveInjury performs after a successful save.
 /// </summary>
 NewInjuryViewModelFlow _currentFlow;
 /// <summary>
 /// Athlete the injury belongs to; the constructor refuses null, so later code reads its ID,
 /// School_ID and AthleteGuid without checks.
 /// </summary>
 AthleteMobile _student;

 GridLength _haveParentalConsentRowHeight;
 /// <summary>
 /// Height of the parental consent row: RowHeight (30) in the chat and new-message flows, 0
 /// elsewhere, which hides the row rather than removing it.
 /// </summary>
 public GridLength HaveParentalConsentRowHeight
 {
 get { return _haveParentalConsentRowHeight; }
 set
 {
 _haveParentalConsentRowHeight = value;
 onPropChange(nameof(HaveParentalConsentRowHeight));
 }
 }

 /// <summary>
 /// Backing field for HaveParentalConsent, which is passed to the chat attach call and to the
 /// provider selection page after saving.
 /// </summary>
 bool _haveParentalConsent;
 bool _isConcussionVisible;
 bool _isOptionalInjuryFieldsVisible;
 bool _isOptionalTreatmentFieldsVisible;

 string _sportActivityText;

 Thickness _sportActivityStarMargin;

 string _sportActivityPickerText;
 /// <summary>
 /// Closed state of the guardian message thread; it feeds the TwoWayMessengerXref built in
 /// SaveInjury, where it forces two-way messaging off and lifts the guardian-note requirement while
 /// true.
 /// </summary>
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
 /// <summary>
 /// Height of one collapsed summary row; also the per-item height of the inline head-contact list,
 /// e.g. 4 contacts give 4 * 30 = 120.
 /// </summary>
 const int RowHeight = 30;
 // The chat page's student info heights, shown and hidden, when an injury is attached to a chat.
 const int StudentInfoStackMaxHeight = 430;
 const int StudentInfoStackMinHeight = 50;
 const int StudentInfoFrameMaxHeight = 420;
 const int StudentInfoFrameMinHeight = 40;
 /// <summary>
 /// Grid height applied to the chat page whether its student info is shown or hidden, unlike the
 /// stack and frame heights, which switch between their max and min values.
 /// </summary>
 const int StudentInfoGridHeight = 315;
 /// <summary>
 /// Text form of an existing injury's stored offset; it stays empty for a new injury, and
 /// SaveInjury checks it for "+05:00" to choose how to build the saved date and time.
 /// </summary>
 string InjuryDateInString = string.Empty;
 /// <summary>
 /// Raised when a section opens or closes, so the page can re-measure.
 /// </summary>
 public event EventAction AddOrRemoveHeight;

 /// <summary>
 /// Requires a non-null student and throws otherwise. The order below matters: picker and checkbox
 /// lists are built from App.InjuryRefDetailsPro first, because FillOutExistingInjuryInfo looks up
 /// saved IDs in those lists; when that shared list is null each Get method logs the exception and
 /// leaves its list unset.
 /// </summary>
 public EMRNewInjuryPageModel(AthleteMobile student, NewInjuryViewModelFlow flow, InjuryInfo existingInjury = null) : base(false)
 {
 if (student == null)
 {
 throw new Exception("Student must be provided in the constructor");
 }
 // Starts with the return date unknown, so a new injury sends no estimated return date unless the
 // user clears this flag.
 EstimatedReturnUnknown = true;
 _currentFlow = flow;
 // Only the new-message flow shows the student header; every other flow hides it.
 ShowHeader = _currentFlow == NewInjuryViewModelFlow.FromNewMessage;
 IsNotRootPage = true;
 ShowLogo = false;
 ShowTitle = true;
 PageTitle = AppResources.NewMessage;
 _student = student;
 StudentName = student.Name;
 SID = student.SID;
 DOB = student.DoBToString;

 // The label, picker placeholder and asterisk margin all switch on App.CoachAppMode: Sports mode
 // uses the sport texts and a left margin of 37, any other mode the activity texts and 74.
 SportActivityText = App.CoachAppMode == ModeType.Sports ? AppResources.Sport : AppResources.Activity;
 SportActivityPickerText = App.CoachAppMode == ModeType.Sports ? Constants.SELECT_SPORT : Constants.SELECT_ACTIVITY;
 SportActivityStarMargin = App.CoachAppMode == ModeType.Sports ? new Thickness(37, 0, 0, 0) : new Thickness(74, 0, 0, 0);

 _existingInjury = existingInjury;
 // Parental consent only applies when attaching to a chat or a new message; other flows get a
 // zero-height row.
 HaveParentalConsentRowHeight = (flow == NewInjuryViewModelFlow.FromChatScreen || flow == NewInjuryViewModelFlow.FromNewMessage) ? RowHeight : 0;
 HaveParentalConsent = false;

 var userGuid = App.CurrentUser.UserGuid;
 var districtId = App.DistrictID;
 // The subtitle depends on the flow and on whether an existing injury was supplied; the two
 // student-profile flows also replace PageTitle, while the chat flows keep AppResources.NewMessage
 // as the title. A flow not listed leaves PageSubTitle null.
 switch (_currentFlow)
 {
 case NewInjuryViewModelFlow.FromChatScreen:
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

 // A new form defaults the injury date and time to the current moment with both marked known;
 // FillOutExistingInjuryInfo replaces these when an offset is stored.
 InjuryDate = DateTime.Now;
 InjuryTime = DateTime.Now.TimeOfDay;
 InjuryDateUnknown = false;
 InjuryTimeUnknown = false;
 Mechanism = string.Empty;

 // Setting AddTreatmentSelected runs its setter, which clears CurrentAssessment, hides the
 // treatment section and raises AddOrRemoveHeight; the assignments just below then give the
 // treatment fields their defaults.
 AddTreatmentSelected = false;
 CurrentAssessment = string.Empty;
 TreatmentDate = DateTime.Now;
 TreatmentTime = DateTime.Now.TimeOfDay;
 MedicalNoteEntry = string.Empty;

 // Arrow rotation 0 and list height 0 mark these expandable lists as collapsed.
 AnatomicalSitesArrowRotation = 0;
 AnatomicalSiteLVHeight = 0;

 InjuryTypeArrowRotation = 0;
 InjuryTypeLVHeight = 0;

 ModalityArrowRotation = 0;
 ModalityLVHeight = 0;

 TherapeuticExerciseArrowRotation = 0;
 TherapeuticExerciseLVHeight = 0;

 // -1 means no injury yet; GetGuardianDetails replaces it with the existing injury's ID before
 // calling the server.
 _pageId = -1;

 // Not awaited, but InitGetMethods contains no await, so its lists are complete when this call
 // returns and before FillOutExistingInjuryInfo runs below.
 InitGetMethods();
 // Not awaited: this runs until its first unfinished await and completes later, so guardian flags
 // such as EnableGuardian and ShowTwoWay may be set after the defaults assigned at the end of this
 // constructor.
 GetGuardianDetails();
 // Also not awaited; SportList and SelectedSport stay unset until the sports response arrives,
 // which is why SaveInjury treats a null SelectedSport as a missing field.
 getSportsOfSelectedSchool(_student.School_ID);
 // Runs the IsConcussion setter, which rebuilds the three concussion radio lists, collapses the
 // concussion rows and raises AddOrRemoveHeight.
 IsConcussion = false;
 FirstEvaluatedDateByAT = DateTime.Now;
 FirstEvaluatedDateByPhysUnknown = false;
 FirstEvaluatedDateByPhys = DateTime.Now;
 YesForLossOfConsciousnessRowHeight = 0;
 Helmet = false;
 // The chained assignment gives all four concussion text fields an empty string, which the
 // concussion validation in SaveInjury reports as missing.
 Weight = Height = YearsPlayingSport = NumberOfConcussions = string.Empty;
 YesForMostRecentConcussionRowHeight = 0;

 // Month IDs 1 to 12 are what FillOutExistingInjuryInfo matches against MostRecentConcussionMonth
 // and what SaveInjury sends back.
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

 // Years run from 2000 to the current year inclusive, so a current year N yields N - 1999 entries;
 // each ID equals its year, matching MostRecentConcussionYear.
 for (int i = 2000; i <= DateTime.Now.Year; i++)
 {
 YearList.Add(new IDValuePair() { ID = i, Value = i.ConvertToString() });
 }

 // Concussion-related reference lists; GetHeadContactItem and GetTeamLevel run again further down,
 // and each call replaces the collection with fresh, unselected items.
 GetHeadContactItem();
 GetUnconsciousLength();
 GetTeamLevel();
 GetConcussionLocList();
 GetLossOfConsciousnessList();
 GetMostRecentLossOfConsciousnessRadBtnList();


 // Runs the setter, which collapses the optional injury section and raises AddOrRemoveHeight; an
 // existing injury turns it back on in FillOutExistingInjuryInfo.
 OptionalInjuryFieldsSelected = false;

 RequireSurgery = false;
 PlayerAbleToParticipate = true;
 EstimatedReturnToPlayDate = DateTime.Now;

 // Optional-section lists; GetReferredTo and GetReferredLocations are asynchronous and not
 // awaited, so ReferredTo and ReferredLocation fill in only after their server responses.
 GetBodySides();
 GetObservations();
 GetPalpations();
 GetInitialTreatments();
 GetReferredTo();
 GetReferredLocations();
 GetFollowUpPlans();
 GetTeamLevel();
 GetHeadContactItem();
 // An empty collection goes through the SpecialTests setter, which also sets
 // SpecialTestLVRowHeight to 0.
 SpecialTests = new ObservableCollection<SpecialTest>();

 // Runs after every list it selects into has been built; sport and referral selections for the
 // injury are applied by their own async loaders instead.
 if (_existingInjury != null)
 {
 FillOutExistingInjuryInfo();
 }

 // Guardian notification starts off with the No option checked; GetAthleteNotificationStatus may
 // later disable the guardian option entirely.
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
 // Offline means no fetch and no loading indicator, so there is nothing to hide.
 if (await IsInternetAvailableAsync() == false)
 return;

 ShowLoading();
 // Asks the server for the district's injury reference details; the dynamic result is turned into
 // text and then deserialized into a list.
 var justLookAtMe = await AthleteApiCallCoach.Get().GetInjuryRefDetailsPro(App.DistrictID.ConvertToString());
 if (justLookAtMe != null)
 {
 // Replaces the app-wide reference list that every Get method in this model filters by header.
 App.InjuryRefDetailsPro = Newtonsoft.Json.JsonConvert.DeserializeObject<List<InjuryRefDetail>>(CommonHelper.ConvertToString(justLookAtMe));

 // Lists are rebuilt only when the fetched list has entries; a null or empty result keeps the
 // current lists.
 if (App.InjuryRefDetailsPro == null || App.InjuryRefDetailsPro.Count() == 0)
 {
 }
 else
 {
 // InitValue rebuilds the optional and concussion lists and InitGetMethods the main ones, so
 // selections held in replaced collections are discarded; single-choice pickers keep a selection
 // that is still active.
 await InitValue();
 await InitGetMethods();
 }
 }
 }
 catch (Exception ex)
 {
 // HideLoading runs here and again after the try block, so the indicator is hidden on both the
 // failing and the normal path.
 HideLoading();
 App.GlobalLog(ex, NewRelicConstant.EMR_NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_INJURY_REF_DETAILS);
 }
 HideLoading();
 }
 #endregion Initialize

        public bool HaveParentalConsent
        {
            get
            {
                return _haveParentalConsent;
            }//get
            set
            {
                _haveParentalConsent = value;
                this.onPropChange("HaveParentalConsent");
            }//set
        }//HaveParentalConsent

        /// <summary>
        /// Mirrors IsConcussion; the IsConcussion setter keeps the two in step.
        /// </summary>
        public bool IsConcussionVisible
        {
            get
            {
                return _isConcussionVisible;
            }//get
            set
            {
                _isConcussionVisible = value;
                this.onPropChange("IsConcussionVisible");
            }//set
        }//IsConcussionVisible

        /// <summary>
        /// Mirrors OptionalInjuryFieldsSelected, whose setter assigns it.
        /// </summary>
        public bool IsOptionalInjuryFieldsVisible
        {
            get
            {
                return _isOptionalInjuryFieldsVisible;
            }//get
            set
            {
                _isOptionalInjuryFieldsVisible = value;
                this.onPropChange("IsOptionalInjuryFieldsVisible");
            }//set
        }//IsOptionalInjuryFieldsVisible

        /// <summary>
        /// Mirrors AddTreatmentSelected, whose setter assigns it.
        /// </summary>
        public bool IsOptionalTreatmentFieldsVisible
        {
            get
            {
                return _isOptionalTreatmentFieldsVisible;
            }//get
            set
            {
                _isOptionalTreatmentFieldsVisible = value;
                this.onPropChange("IsOptionalTreatmentFieldsVisible");
            }//set
        }//IsOptionalTreatmentFieldsVisible


        /// <summary>
        /// StudentName, SID and DOB are copied from the student once in the constructor and raise
        /// no change notification.
        /// </summary>
        public string StudentName { get; set; }

        public string SID { get; set; }

        public string DOB { get; set; }

        /// <summary>
        /// Initializes data required for creating a new injury report before they auto-load.
        /// </summary>
        public async Task InitGetMethods()
        {
            // Builds the single-choice pickers and the injury and treatment multi-select lists
            // from App.InjuryRefDetailsPro. It contains no await, so it runs synchronously; the
            // three picker loaders keep an existing active selection, while the multi-select lists
            // are replaced with new, unselected items.
            ShowLoading();

            GetSurfaceType();
            GetInjuryNature();
            GetWhereInjuryOccurred();
            GetAnatomicalSites();
            GetInjuryTypes();
            GetModalities();
            GetTherapeuticExercises();

            HideLoading();
        }//InitGetMethods

        /// <summary>
        /// Initializes data required for creating a new injury report before they auto-load without anatomy.
        /// </summary>
        public async Task InitGetMethodswithoutAnatomicalSites()
        {
            // Same as InitGetMethods but without GetAnatomicalSites, so ArrowClickedCmd can refill
            // empty lists without discarding the chosen anatomical sites or the sub-site list
            // derived from them.
            ShowLoading();

            GetSurfaceType();
            GetInjuryNature();
            GetWhereInjuryOccurred();
            GetInjuryTypes();
            GetModalities();
            GetTherapeuticExercises();

            HideLoading();
        }//InitGetMethodswithoutAnatomicalSites


        /// <summary>
        /// Named like a field but a public property; it holds -1 until GetGuardianDetails copies in
        /// the existing injury's ID, and is then passed to the guardian details request.
        /// </summary>
        public int _pageId { get; set; }

		/// <summary>
		/// Label text chosen in the constructor from App.CoachAppMode; the three Sport/Activity
		/// display properties are set together there and not changed afterwards in this model.
		/// </summary>
		public string SportActivityText
		{
			get
			{
				return _sportActivityText;
			}//get
			set
			{
				_sportActivityText = value;
				this.onPropChange("SportActivityText");
			}//set
		}//SportActivityText

		public Thickness SportActivityStarMargin
		{
			get
			{
				return _sportActivityStarMargin;
			}//get
			set
			{
				_sportActivityStarMargin = value;
				this.onPropChange("SportActivityStarMargin");
			}//set
		}//SportActivityStarMargin

		public string SportActivityPickerText
		{
			get
			{
				return _sportActivityPickerText;
			}//get
			set
			{
				_sportActivityPickerText = value;
				this.onPropChange("SportActivityPickerText");
			}//set
		}//SportActivityPickerText

		/// <summary>
		/// Set from the server's CloseThread flag and from the thread-close toggle; SaveInjury uses
		/// it to force two-way communication off and to skip the guardian-note requirement.
		/// </summary>
		public bool IsMessageThreadOrInjuryClosed
		{
			get
			{
				return _isMessageThreadOrInjuryClosed;
			}//get
			set
			{
				_isMessageThreadOrInjuryClosed = value;
				this.onPropChange("IsMessageThreadOrInjuryClosed");
			}//set
		}//IsMessageThreadOrInjuryClosed

		/// <summary>
		/// Turned on once GetGuardianDetails finds any push notification entries for this injury;
		/// nothing in this model turns it back off.
		/// </summary>
		public bool HasGuardianMessages
		{
			get
			{
				return _hasGuardianMessages;
			}//get
			set
			{
				_hasGuardianMessages = value;
				this.onPropChange("HasGuardianMessages");
			}//set
		}//HasGuardianMessages

		public bool IsMessageThreadClosed
		{
			get
			{
				return _isMessageThreadClosed;
			}//get
			set
			{
				_isMessageThreadClosed = value;
				this.onPropChange("IsMessageThreadClosed");
			}//set
		}//IsMessageThreadClosed

		/// <summary>
		/// Turned on when any earlier guardian message used two-way communication, and turned off
		/// when the server reports two-way messaging as disabled.
		/// </summary>
		public bool ShowThreadClosed
		{
			get
			{
				return _showThreadClosed;
			}//get
			set
			{
				_showThreadClosed = value;
				this.onPropChange("ShowThreadClosed");
			}//set
		}//ShowThreadClosed

		/// <summary>
		/// True only when the server allows two-way messages and the user chose to notify the
		/// guardian; recomputed by GetGuardianDetails and by ExecuteNotifyToGuardianCommand.
		/// </summary>
		public bool ShowTwoWay
		{
			get
			{
				return _showTwoWay;
			}//get
			set
			{
				_showTwoWay = value;
				this.onPropChange("ShowTwoWay");
			}//set
		}//ShowTwoWay

		/// <summary>
		/// Starts true; GetAthleteNotificationStatus turns it off when the athlete's notification
		/// status is no_notification.
		/// </summary>
		public bool EnableGuardian
		{
			get
			{
				return _enableGuardian;
			}//get
			set
			{
				_enableGuardian = value;
				this.onPropChange("EnableGuardian");
			}//set
		}//EnableGuardian

		public string NoteToGuardianDesc
		{
			get
			{
				return _noteToGuardianDesc;
			}//get
			// The value is stored before CheckGuardianTextLength runs, and that check only shows
			// an alert, so text of 500 or more characters set through this property is kept;
			// ExecuteGuardianTextChangedCommand is the path that refuses such text.
			set
			{
				_noteToGuardianDesc = value;
				CheckGuardianTextLength(_noteToGuardianDesc);
				this.onPropChange("NoteToGuardianDesc");
			}//set
		}//NoteToGuardianDesc

		/// <summary>
		/// Mirrors the attach-PDF toggle through PdfAttachedCommand.
		/// </summary>
		public bool IsPdfAttached
		{
			get
			{
				return _isPdfAttached;
			}//get
			set
			{
				_isPdfAttached = value;
				this.onPropChange("IsPdfAttached");
			}//set
		}//IsPdfAttached

		/// <summary>
		/// Set by HasTwoCommunicationCommand and cleared by GetGuardianDetails when two-way
		/// messages are not allowed; SaveInjury sends it only for a notified guardian on an open
		/// thread.
		/// </summary>
		public bool EnableTwoWayCommunication
		{
			get
			{
				return _enableTwoWayCommunication;
			}//get
			set
			{
				_enableTwoWayCommunication = value;
				this.onPropChange("EnableTwoWayCommunication");
			}//set
		}//EnableTwoWayCommunication

        /// <summary>
        /// Copies _existingInjury into the form's properties and list selections. It assumes the
        /// constructor has already built the pickers and checkbox lists, since each saved ID is
        /// matched against them; IDs not found are left unselected. Any exception, such as
        /// duplicate IDs in a ToDictionary call or a saved sub-site missing from
        /// AnatomicalSubSites, is logged and stops the copy at that point, keeping whatever was
        /// already set.
        /// </summary>
        private void FillOutExistingInjuryInfo()
        {
            try
            {
                //Date of Injury
                DateTimeOffset? dateTimeOffset = _existingInjury.InjuryDateOffset;

                //Unknowns
                InjuryDateUnknown = _existingInjury.InjuryDateUnknown;
                // The unknown flags are set before any dates, so the evaluation date setters
                // further down apply their injury-date check only when the saved injury date is
                // known.
                InjuryTimeUnknown = _existingInjury.InjuryTimeUnknown;

                //Note to Coach
                NoteToCochEntry = _existingInjury.NoteToCoach;

                //Concussion Section
                IsConcussion = _existingInjury.IsConcussion;

                // Only a stored offset changes the date and time; without one the constructor's
                // current date and time stay. The offset's text is kept for SaveInjury, and
                // LocalDateTime converts it to the device's time zone, e.g. 10:00 at +02:00 on a
                // device at +00:00 becomes 08:00.
                if (dateTimeOffset.HasValue)
                {
                    InjuryDateInString = CommonHelper.ConvertToString(dateTimeOffset.Value);
                    DateTime utc = dateTimeOffset.Value.LocalDateTime;
                    InjuryDate = utc;
                    InjuryTime = utc.TimeOfDay;
                }

                //Surface type Section
                Dictionary<int, InjuryRefDetail> surfaceTypeDictionary = SurfaceTypeList.ToDictionary(x => x.InjuryRefDetailId, x => x);
                //Nature of Injury Section
                Dictionary<int, InjuryRefDetail> injuryNatureDictionary = InjuryNatureList.ToDictionary(x => x.InjuryRefDetailId, x => x);
                //Where Injury Occurred Section
                Dictionary<int, InjuryRefDetail> injuryOccurredDictionary = WhereInjuryOccurredList.ToDictionary(x => x.InjuryRefDetailId, x => x);

                // The lookups built above are keyed by InjuryRefDetailId, and ToDictionary throws
                // on a duplicate ID. The > 0 test skips unset (0) and placeholder (-1) IDs, so an
                // injury without a surface type, or with one no longer in the list, keeps the
                // placeholder chosen by GetSurfaceType.
                if (_existingInjury.SurfaceTypeId > 0 && surfaceTypeDictionary.TryGetValue(_existingInjury.SurfaceTypeId, out InjuryRefDetail surfaceType))
                {
                    SelectedSurfaceType = surfaceType;
                }

                if (_existingInjury.InjuryNatureId > 0 && injuryNatureDictionary.TryGetValue(_existingInjury.InjuryNatureId, out InjuryRefDetail injuryNature))
                {
                    SelectedInjuryNature = injuryNature;
                }

                if (_existingInjury.InjuryOccurredId > 0 && injuryOccurredDictionary.TryGetValue(_existingInjury.InjuryOccurredId, out InjuryRefDetail injuryOccurrent))
                {
                    SelectedWhereInjuryOccurred = injuryOccurrent;
                }

                // Headers are compared as integers so a reference's header can be matched against
                // an InjuryRefHeaderPro value. Every saved reference under the site header marks
                // its matching site; the dictionary throws if the injury holds the same site
                // twice.
                if (_existingInjury.InjuryReferences.Where(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.SiteOfInjuryPro)).Count() > 0)
                {
                    Dictionary<int, InjuryRefXref> anaSitesDic = _existingInjury.InjuryReferences
                           .Where(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.SiteOfInjuryPro))
                           .ToDictionary(x => x.InjuryRefDetailId, x => x);

                    foreach (InjuryRefDetailSelectedPro site in AnatomicalSites)
                    {
                        if (anaSitesDic.ContainsKey(site.InjuryRefDetailId))
                        {
                            site.IsSelected = true;
                        }
                    }

                    // The summary is built while all saved sites are still marked. Setting
                    // SelectedAnatomicalSite next runs its setter, which clears every site flag,
                    // re-marks only the first selected site and loads that site's sub-sites; the
                    // sub-site restoration at the end of this method depends on that list.
                    SelectedAnaSites = buildSelectedCheckboxesFromSourceAsString(AnatomicalSites);
                    //set selected value for Anatomical site
                    SelectedAnatomicalSite = AnatomicalSites.FirstOrDefault(o => o.IsSelected);
                    // Gray placeholder colour when nothing matched, black once the summary names
                    // at least one item; every summary below uses the same rule.
                    SelectedAnaSitesTextColor = CommonHelper.AreStringsEqual(SelectedAnaSites, Constants.CLICK_TO_SELECT) ? AppColors.DISABLE_GRAY_COLOR : AppColors.BLACK_COLOR;
                    // Shows the collapsed summary row at 30 units and makes its text visible.
                    SelectedAnaSiteRowHeight = 30;
                    SelectedAnaSitesIsNotVisible = false;
                }

                // Injury types follow the same steps as the sites above, without a
                // single-selection property or sub-list.
                if (_existingInjury.InjuryReferences.Where(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.InjuryTypePro)).Count() > 0)
                {
                    Dictionary<int, InjuryRefXref> injuryTypesDic = _existingInjury.InjuryReferences
                               .Where(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.InjuryTypePro))
                               .ToDictionary(x => x.InjuryRefDetailId, x => x);

                    foreach (InjuryRefDetailSelectedPro site in InjuryTypes)
                    {
                        if (injuryTypesDic.ContainsKey(site.InjuryRefDetailId))
                        {
                            site.IsSelected = true;
                        }
                    }
                    SelectedInjuryTypes = buildSelectedCheckboxesFromSourceAsString(InjuryTypes);
                    SelectedInjuryTypesTextColor = CommonHelper.AreStringsEqual(SelectedInjuryTypes, Constants.CLICK_TO_SELECT) ? AppColors.DISABLE_GRAY_COLOR : AppColors.BLACK_COLOR;
                    SelectedInjuryTypesRowHeight = 30;
                    SelectedInjuryTypesIsNotVisible = false;
                }

                //Type Of Impact
                Mechanism = _existingInjury.Mechanism;


                // Concussion details are read only for a concussion; IsConcussion's setter has
                // already rebuilt the concussion radio lists, so the flags set here land on the
                // current items.
                if (IsConcussion)
                {
                    //Concussion Specific

                    //first eval date by
                    FirstEvaluatedDateByAT = _existingInjury.ATCEvaldate.GetValueOrDefault();
                    // Goes through the FirstEvaluatedDateByPhys setter, which rejects with an
                    // alert any date before the injury date while that date is known. The AT date
                    // set just above follows the same rule, and a null ATCEvaldate becomes
                    // DateTime.MinValue through GetValueOrDefault.
                    if (_existingInjury.PhysicianEvalDate == null)
                    {
                        FirstEvaluatedDateByPhysUnknown = true;
                        FirstEvaluatedDateByPhys = DateTime.Now;
                    }
                    else
                    {
                        FirstEvaluatedDateByPhysUnknown = false;
                        FirstEvaluatedDateByPhys = (DateTime)_existingInjury.PhysicianEvalDate;
                    }

                    //Conc Site of Injury
                    var concSiteSelected = ConcussionLocList.FirstOrDefault(x => x.InjuryRefDetailId == _existingInjury.ConcussionLocation);
                    // No matching location leaves every option unselected, which SaveInjury
                    // reports as missing for a concussion.
                    if (concSiteSelected != null)
                    {
                        concSiteSelected.IsSelected = true;
                    }

                    //Conc Loss Of Consciousness
                    var losSelected = LossOfConsciousnessList.FirstOrDefault(x => x.InjuryRefDetailId == _existingInjury.LossOfConsciousness);
                    if (losSelected != null)
                    {
                        losSelected.IsSelected = true;
                        // A "Yes" answer, matched on PrimaryValue text, also restores the
                        // unconscious length and opens its row.
                        if (CommonHelper.AreStringsEqual(losSelected.PrimaryValue, "Yes"))
                        {
                            //Conc Unconscious Length
                            SelectedUnconsciousLength = UnconsciousLengthList.FirstOrDefault(x => x.InjuryRefDetailId == _existingInjury.UnconsciousLength);
                            YesForLossOfConsciousnessRowHeight = GridLength.Auto;
                        }
                    }


                    //Conc Head Contact
                    var headContacts = _existingInjury.InjuryReferences.Where(x => x.InjuryRefHeader == InjuryRefHeader.HeadContact).ToList();
                    // Head contacts compare the header enum directly; each saved contact marks its
                    // matching item, and IDs without a match are skipped.
                    if (headContacts.Any())
                    {
                        foreach (var hc in headContacts)
                        {
                            var check = HeadContactItemList.FirstOrDefault(x => x.InjuryRefDetailId == hc.InjuryRefDetailId);
                            if (check != null)
                            {
                                check.IsSelected = true;
                            }
                        }
                        SelectedHeadContacts = buildSelectedCheckboxesFromSourceAsString(HeadContactItemList);
                        SelectedHeadContactsTextColor = CommonHelper.AreStringsEqual(SelectedHeadContacts, Constants.CLICK_TO_SELECT) ? AppColors.DISABLE_GRAY_COLOR : AppColors.BLACK_COLOR;
                        SelectedHeadContactRowHeight = 30;
                        SelectedHeadContactsIsNotVisible = false;
                    }

                    //Helmet - not required
                    Helmet = _existingInjury.WearingHelmet;

                    //years playing Sport at HS - optional
                    YearsPlayingSport = CommonHelper.ConvertToString(_existingInjury.YearsPlayingSport);

                    //team or level - optional
                    SelectedTeamLevel = TeamLevelList.FirstOrDefault(x => x.InjuryRefDetailId == _existingInjury.TeamLevel);

                    //height - optional
                    Height = CommonHelper.ConvertToString(_existingInjury.Height);
                    //weight - optional
                    Weight = CommonHelper.ConvertToString(_existingInjury.Weight);
                    //concussion - optional
                    NumberOfConcussions = CommonHelper.ConvertToString(_existingInjury.NumberOfConcussions);

                    //Loss Of Consciousness in last Concussion - optional
                    var mostRecentLossOfConsciousnessRadBtnSelected = MostRecentLossOfConsciousnessRadBtnList.FirstOrDefault(x => x.InjuryRefDetailId == _existingInjury.LossOfConInLastConcussion);
                    // A "Yes" answer restores month and year and opens their row; FirstOrDefault
                    // leaves either one null when the saved value is not in its list, e.g. a year
                    // before 2000.
                    if (mostRecentLossOfConsciousnessRadBtnSelected != null)
                    {
                        mostRecentLossOfConsciousnessRadBtnSelected.IsSelected = true;
                        if (CommonHelper.AreStringsEqual(mostRecentLossOfConsciousnessRadBtnSelected.PrimaryValue, "Yes"))
                        {
                            //Month
                            SelectedMonthOfMostRecentConcussion = MonthList.FirstOrDefault(x => x.ID == _existingInjury.MostRecentConcussionMonth);
                            //Year
                            SelectedYearOfMostRecentConcussion = YearList.FirstOrDefault(x => x.ID == _existingInjury.MostRecentConcussionYear);
                            YesForMostRecentConcussionRowHeight = GridLength.Auto;
                        }
                    }
                }

                // An existing injury opens the optional section whether or not it holds optional
                // data; the setter raises AddOrRemoveHeight.
                OptionalInjuryFieldsSelected = true;

                // Unlike the site block, this loops over all references and filters by header
                // inside the loop, and the dictionary is built from BodySides, so it is that list
                // whose IDs must be unique.
                if (_existingInjury.InjuryReferences.Where(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.BodySidePro)).Count() > 0)
                {
                    int bodySideHeaderValue = CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.BodySidePro);

                    Dictionary<int, InjuryRefDetailSelectedPro> bodySidesDic = BodySides.ToDictionary(x => x.InjuryRefDetailId, x => x);

                    foreach (var harmful in _existingInjury.InjuryReferences)
                    {
                        /// <param name="harmful.InjuryRefHeader">To match the bodySideHeaderValue</param>
                        /// <param name="harmful.InjuryRefDetailId">Key of the dictionary</param>
                        if (CommonHelper.ConvertToInteger(harmful.InjuryRefHeader) == bodySideHeaderValue && bodySidesDic.TryGetValue(harmful.InjuryRefDetailId, out InjuryRefDetailSelectedPro match))
                        {
                            match.IsSelected = true;
                        }
                    }

                    SelectedBodySides = buildSelectedCheckboxesFromSourceAsString(BodySides);
                    SelectedBodySidesTextColor = CommonHelper.AreStringsEqual(SelectedBodySides, Constants.CLICK_TO_SELECT) ? AppColors.DISABLE_GRAY_COLOR : AppColors.BLACK_COLOR;
                    SelectedBodySidesRowHeight = 30;
                    SelectedBodySidesIsNotVisible = false;
                }


                // Same matching as body sides, against Observations.
                if (_existingInjury.InjuryReferences.Where(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.ObservationsPro)).Count() > 0)
                {
                    int observationsHeaderValue = CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.ObservationsPro);

                    Dictionary<int, InjuryRefDetailSelectedPro> observationsDic = Observations.ToDictionary(x => x.InjuryRefDetailId, x => x);

                    foreach (var observation in _existingInjury.InjuryReferences)
                    {
                        /// <param name="observation.InjuryRefHeader">To match the observationsHeaderValue</param>
                        /// <param name="observation.InjuryRefDetailId">Key of the dictionary</param>
                        if (CommonHelper.ConvertToInteger(observation.InjuryRefHeader) == observationsHeaderValue && observationsDic.TryGetValue(observation.InjuryRefDetailId, out InjuryRefDetailSelectedPro match))
                        {
                            match.IsSelected = true;
                        }
                    }

                    SelectedObservations = buildSelectedCheckboxesFromSourceAsString(Observations);
                    SelectedObservationsTextColor = CommonHelper.AreStringsEqual(SelectedObservations, Constants.CLICK_TO_SELECT) ? AppColors.DISABLE_GRAY_COLOR : AppColors.BLACK_COLOR;
                    SelectedObservationsRowHeight = 30;
                    SelectedObservationsIsNotVisible = false;
                }


                // Same matching as body sides, against Palpations.
                if (_existingInjury.InjuryReferences.Where(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.PalpationsPro)).Count() > 0)
                {
                    int header = CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.PalpationsPro);

                    Dictionary<int, InjuryRefDetailSelectedPro> dic = Palpations.ToDictionary(x => x.InjuryRefDetailId, x => x);

                    foreach (var observation in _existingInjury.InjuryReferences)
                    {
                        /// <param name="observation.InjuryRefHeader">To match the header</param>
                        /// <param name="observation.InjuryRefDetailId">Key of the dictionary</param>
                        if (CommonHelper.ConvertToInteger(observation.InjuryRefHeader) == header && dic.TryGetValue(observation.InjuryRefDetailId, out InjuryRefDetailSelectedPro match))
                        {
                            match.IsSelected = true;
                        }
                    }

                    SelectedPalpation = buildSelectedCheckboxesFromSourceAsString(Palpations);
                    SelectedPalpationTextColor = CommonHelper.AreStringsEqual(SelectedPalpation, Constants.CLICK_TO_SELECT) ? AppColors.DISABLE_GRAY_COLOR : AppColors.BLACK_COLOR;
                    SelectedPalpationRowHeight = 30;
                    SelectedPalpationIsNotVisible = false;
                }


                // Initial treatments also carry a number: IntValue is copied as is, and
                // CustomTextValue gets its integer form or 0 when absent, e.g. 15 stays 15 and
                // null gives 0; the summary then reads like "Ice 15".
                if (_existingInjury.InjuryReferences.Where(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.InitialTreatmentPro)).Count() > 0)
                {
                    int initialTreatmentHeaderValue = CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.InitialTreatmentPro);

                    var injuryRefs = _existingInjury.InjuryReferences.Where(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == initialTreatmentHeaderValue).ToList();
                    Dictionary<int, InjuryRefDetailSelectedPro> dic = InitialTreatments.ToDictionary(x => x.InjuryRefDetailId, x => x);

                    foreach (var injuryRefXref in injuryRefs)
                    {
                        /// <param name="injuryRefXref.InjuryRefDetailId">Key of the dictionary</param>
                        if (dic.TryGetValue(injuryRefXref.InjuryRefDetailId, out InjuryRefDetailSelectedPro match))
                        {
                            match.IsSelected = true;
                            match.IntValue = injuryRefXref.IntValue;
                            match.CustomTextValue = injuryRefXref.IntValue != null ? CommonHelper.ConvertToInteger(injuryRefXref.IntValue) : 0;
                        }
                    }

                    SelectedInitialTreatments = buildSelectedCheckboxesFromSourceAsString(InitialTreatments);
                    SelectedInitialTreatmentsTextColor = CommonHelper.AreStringsEqual(SelectedInitialTreatments, Constants.CLICK_TO_SELECT) ? AppColors.DISABLE_GRAY_COLOR : AppColors.BLACK_COLOR;
                    SelectedInitialTreatmentsRowHeight = 30;
                    SelectedInitialTreatmentsIsNotVisible = false;
                }

                //required surgery - optional
                RequireSurgery = _existingInjury.RequiredSurgery;

                // Surgery and participation flags are copied unconditionally; the return date
                // below only when one was stored, otherwise the constructor's current date stays.
                PlayerAbleToParticipate = _existingInjury.EligibleToParticipate;

                if (_existingInjury.EstimatedReturnDate != null)
                {
                    EstimatedReturnToPlayDate = (DateTime)_existingInjury.EstimatedReturnDate;
                }

                //Follow Up Plan
                if (_existingInjury.FollowUpPlanID > 0)
                {
                    // No matching plan gives null, which SaveInjury treats as no follow-up plan.
                    SelectedFollowUpPlan = FollowUpPlans.FirstOrDefault(x => x.InjuryRefDetailId == _existingInjury.FollowUpPlanID);
                }

                //SpecialTest
                if (_existingInjury.InjuryReferences.Where(x => x.InjuryRefHeader == InjuryRefHeader.SpecialTests).Count() > 0)
                {
                    // Special tests are added to the existing collection rather than through the
                    // setter, so the change notice and the list height, 61 per test (3 tests give
                    // 183), are raised by hand afterwards.
                    var injurySub = _existingInjury.InjuryReferences.Where(x => x.InjuryRefHeader == InjuryRefHeader.SpecialTests).ToList();
                    foreach (var ana in injurySub)
                    {
                        SpecialTests.Add(new SpecialTest
                        {
                            TextValue = ana.TextValue,
                            RefValue = ana.RefValue,
                            InjuryRefDetailId = ana.InjuryRefDetailId,
                            InjuryId = _existingInjury.InjuryID,
                            CreatedBy = ana.CreatedBy,
                            InjuryRefHeader = ana.InjuryRefHeader
                        });
                    }
                    onPropChange("SpecialTests");
                    SpecialTestLVRowHeight = SpecialTests.Count > 0 ? SpecialTests.Count * 61 : 0;
                }

                //Anatomical Sub Sites
                if (_existingInjury.InjuryReferences.Where(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.SubSiteOfInjuryPro)).Count() > 0)
                {
                    // First throws when a saved sub-site is not among AnatomicalSubSites, which
                    // only holds children of the site chosen above; the catch logs it and the
                    // sub-site summary is not set.
                    var injurySub = _existingInjury.InjuryReferences.Where(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.SubSiteOfInjuryPro)).ToList();
                    foreach (var ana in injurySub)
                    {
                        AnatomicalSubSites.First(x => x.InjuryRefDetailId == ana.InjuryRefDetailId).IsSelected = true;
                    }

                    SelectedAnaSubSites = buildSelectedCheckboxesFromSourceAsString(AnatomicalSubSites);
                    AnatomicalSubSites.FirstOrDefault(o => o.IsSelected);
                    // The sub-site summary colour is written to SelectedAnaSitesTextColor, the
                    // same property the site summary uses.
                    SelectedAnaSitesTextColor = CommonHelper.AreStringsEqual(SelectedAnaSubSites, Constants.CLICK_TO_SELECT) ? AppColors.DISABLE_GRAY_COLOR : AppColors.BLACK_COLOR;
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.EMR_NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.FILL_OUT_EXISTING_INJURY_INFO);
            }
        }

        #region AT & PHYS Illness

        private bool _injuryDateUnknown;
        /// <summary>
        /// Also notifies InjuryDateEnabled, its inverse, so a bound date picker turns off when the
        /// date is unknown.
        /// </summary>
        public bool InjuryDateUnknown
        {
            get { return this._injuryDateUnknown; }
            set
            {
                this._injuryDateUnknown = value;
                this.onPropChange("InjuryDateUnknown");
                this.onPropChange("InjuryDateEnabled");
            }
        }

        public bool InjuryDateEnabled
        {
            get { return !InjuryDateUnknown; }
        }

        private DateTime _injuryDate;
        /// <summary>
        /// Compared by its date part in the evaluation date setters; changing it does not re-check
        /// dates already entered there.
        /// </summary>
        public DateTime InjuryDate
        {
            get { return this._injuryDate; }
            set
            {
                this._injuryDate = value;
                this.onPropChange("InjuryDate");
            }
        }

        private bool _injuryTimeUnknown;
        public bool InjuryTimeUnknown
        {
            get { return this._injuryTimeUnknown; }
            set
            {
                this._injuryTimeUnknown = value;
                this.onPropChange("InjuryTimeUnknown");
                this.onPropChange("InjuryTimeEnabled");
            }
        }

        public bool InjuryTimeEnabled
        {
            get { return !InjuryTimeUnknown; }
        }

        private TimeSpan _injuryTime;
        /// <summary>
        /// Also notifies InjuryTimeString, which is derived from this value.
        /// </summary>
        public TimeSpan InjuryTime
        {
            get { return this._injuryTime; }
            set
            {
                this._injuryTime = value;
                this.onPropChange("InjuryTime");
                this.onPropChange("InjuryTimeString");
            }
        }

        /// <summary>
        /// Formats the time on today's date as 12-hour text with the current culture's AM/PM
        /// designator, e.g. 14:05 becomes "02:05 PM"; the date is only a carrier and seconds do not
        /// appear.
        /// </summary>
        public string InjuryTimeString
        {
            get
            {
                var date_18May03 = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, InjuryTime.Hours, InjuryTime.Minutes, InjuryTime.Seconds);
                return date_18May03.ToString("hh:mm tt");
            }
        }

        private bool _isConcussion;
        /// <summary>
        /// Toggling rebuilds the three concussion radio lists, so switching concussion off and on
        /// clears those answers. An open head-contact list is collapsed first by sending "100" to
        /// ArrowClickedCmd, which toggles it; that command is asynchronous and checks connectivity
        /// first, so the collapse may finish after this setter returns.
        /// </summary>
        public bool IsConcussion
        {
            get { return this._isConcussion; }
            set
            {
                this._isConcussion = value;
                this.onPropChange("IsConcussion");
                this.onPropChange("IsConcussionText");

                if (HeadContactLVHeight > 0)
                    ArrowClickedCmd?.Execute("100");

                IsConcussionVisible = value ? true : false;

                GetLossOfConsciousnessList();
                GetConcussionLocList();
                GetMostRecentLossOfConsciousnessRadBtnList();

                // Auto lets the concussion rows size to their content and 0 hides them;
                // AddOrRemoveHeight then lets the page re-measure.
                ConcussionFieldsRowHeight = value ? GridLength.Auto : 0d;
                AddOrRemoveHeight?.Invoke();
            }
        }

        public string IsConcussionText
        {
            get { return this.IsConcussion == false ? AppResources.No : AppResources.Yes; }
        }

        private GridLength _concussionFieldsRowHeight;
        public GridLength ConcussionFieldsRowHeight
        {
            get { return this._concussionFieldsRowHeight; }
            set
            {
                this._concussionFieldsRowHeight = value;
                this.onPropChange("ConcussionFieldsRowHeight");
            }
        }

        private DateTime _firstEvaluatedDateByAT;
        /// <summary>
        /// When the injury date is known, a value whose date falls before the injury's date is
        /// refused with an alert and nothing is stored or notified; times are ignored, so with
        /// injury day 10 a value on day 9 at 23:59 is refused and day 10 at 00:00 is accepted. An
        /// unknown injury date accepts any value.
        /// </summary>
        public DateTime FirstEvaluatedDateByAT
        {
            get { return this._firstEvaluatedDateByAT; }
            set
            {
                if (!InjuryDateUnknown)
                {
                    if (value.Date < InjuryDate.Date)
                    {
                        SimpleAlert(AppResources.DateFirstEvaluatedByATMUSTBeOnOrAfterDateOfInjury);
                        return;
                    }
                }

                this._firstEvaluatedDateByAT = value;
                this.onPropChange("FirstEvaluatedDateByAT");
            }
        }

        /// <summary>
        /// An unknown injury date gives INJURY_DATE_UNKNOWN; otherwise PICKER_ENABLE_COLOR only
        /// when the full evaluation date-time is earlier than midnight of the injury day, else
        /// INJURY_DATE_UNKNOWN.
        /// </summary>
        public Color FirstEvaluatedDateByATTextColor
        {
            get
            {
                if (InjuryDateUnknown)
                    return AppColors.INJURY_DATE_UNKNOWN;
                else
                {
                    if (FirstEvaluatedDateByAT < InjuryDate.Date)
                        return AppColors.PICKER_ENABLE_COLOR;
                    else
                        return AppColors.INJURY_DATE_UNKNOWN;
                }
            }
        }

        private bool _firstEvaluatedDateByPhysUnknown;
        /// <summary>
        /// Also notifies FirstEvaluatedDateByPhysVisible, its inverse, so the physician date picker
        /// hides while the date is unknown.
        /// </summary>
        public bool FirstEvaluatedDateByPhysUnknown
        {
            get { return this._firstEvaluatedDateByPhysUnknown; }
            set
            {
                this._firstEvaluatedDateByPhysUnknown = value;
                this.onPropChange("FirstEvaluatedDateByPhysUnknown");
                this.onPropChange("FirstEvaluatedDateByPhysVisible");
            }
        }

        public bool FirstEvaluatedDateByPhysVisible
        {
            get { return !FirstEvaluatedDateByPhysUnknown; }
        }

        private DateTime _firstEvaluatedDateByPhys;
        public DateTime FirstEvaluatedDateByPhys
        {
            get { return this._firstEvaluatedDateByPhys; }
            set
            {
                // While the injury date is known, a date before it shows the alert and leaves the
                // stored value and its notification untouched.
                if (!InjuryDateUnknown && value.Date < InjuryDate.Date)
                {
                    SimpleAlert(AppResources.DateFirstEvaluatedByPhysicianMUSTBeOnOrAfterDateOfInjury);
                    return;
                }

                this._firstEvaluatedDateByPhys = value;
                this.onPropChange("FirstEvaluatedDateByPhys");
            }
        }

        private ObservableCollection<InjuryRefDetailSelectedPro> _concussionLocList;
        /// <summary>
        /// Rebuilt each time IsConcussion changes; ConcussionLocTap keeps one item selected, and
        /// SaveInjury sends the first selected item's ID.
        /// </summary>
        public ObservableCollection<InjuryRefDetailSelectedPro> ConcussionLocList
        {
            get { return this._concussionLocList; }
            set
            {
                this._concussionLocList = value;
                this.onPropChange("ConcussionLocList");
            }
        }

        private Command _concussionLocTap;
        /// <summary>
        /// Radio behaviour: every option is cleared and then the tapped one selected. The parameter
        /// has to be an InjuryRefDetailSelectedPro; the command is created on first read and
        /// cached.
        /// </summary>
        public Command ConcussionLocTap
        {
            get
            {
                return this._concussionLocTap ?? (this._concussionLocTap = new Command((e) =>
                {
                    var item = e as InjuryRefDetailSelectedPro;
                    foreach (var InjuryRefDetailSelectedPro in ConcussionLocList)
                        InjuryRefDetailSelectedPro.IsSelected = false;

                    item.IsSelected = true;
                }));
            }
        }

        private Command _showGuardianMessageCommand;
        /// <summary>
        /// Shows a fixed "Coming Soon" alert and changes no state.
        /// </summary>
        public Command ShowGuardianMessageCommand
        {
            get
            {
                return _showGuardianMessageCommand ?? (_showGuardianMessageCommand = new Command((e) =>
                {
                    Microsoft.Maui.Controls.Application.Current.MainPage.DisplayAlert("Coming Soon", "Message to Guardian is currently under Development.", AppResources.Ok);
                }));
            }
        }

        /// <summary>
        /// Each call wraps the Conc_Loc reference entries in new selectable objects, so earlier
        /// selections are dropped; when App.InjuryRefDetailsPro is null the exception is logged and
        /// the previous list stays.
        /// </summary>
        private void GetConcussionLocList()
        {
            try
            {
                var cLoclist = new ObservableCollection<InjuryRefDetailSelectedPro>();
                foreach (var item in App.InjuryRefDetailsPro.Where(x => x.InjuryRefHeader == InjuryRefHeader.Conc_Loc))
                {
                    cLoclist.Add(new InjuryRefDetailSelectedPro(item));
                }

                ConcussionLocList = cLoclist;
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.EMR_NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_CONCUSSION_LOC_LIST);
            }
        }

        private ObservableCollection<InjuryRefDetailSelectedPro> _lossOfConsciousnessList;
        public ObservableCollection<InjuryRefDetailSelectedPro> LossOfConsciousnessList
        {
            get { return this._lossOfConsciousnessList; }
            set
            {
                this._lossOfConsciousnessList = value;
                this.onPropChange("LossOfConsciousnessList");
            }
        }

        private Command _lossOfConsciousnessTap;
        /// <summary>
        /// Besides the radio selection, a "Yes" answer opens the unconscious-length row and sets
        /// ShowLossOfConsciousness, and any other answer collapses the row and clears that flag.
        /// </summary>
        public Command LossOfConsciousnessTap
        {
            get
            {
                return this._lossOfConsciousnessTap ?? (this._lossOfConsciousnessTap = new Command((e) =>
                {
                    var item = e as InjuryRefDetailSelectedPro;
                    foreach (var InjuryRefDetailSelectedPro in LossOfConsciousnessList)
                        InjuryRefDetailSelectedPro.IsSelected = false;

                    item.IsSelected = true;

                    if (CommonHelper.AreStringsEqual(item.PrimaryValue, "Yes"))
                    {
                        YesForLossOfConsciousnessRowHeight = GridLength.Auto;
                        ShowLossOfConsciousness = true;
                    }
                    else
                    {
                        YesForLossOfConsciousnessRowHeight = 0d;
                        ShowLossOfConsciousness = false;
                    }
                }));
            }
        }

        /// <summary>
        /// Sorted descending by PrimaryValue text, so with "Yes" and "No" entries "Yes" comes
        /// first.
        /// </summary>
        private void GetLossOfConsciousnessList()
        {
            try
            {
                var mostRecentLossList = App.InjuryRefDetailsPro.Where(x => x.InjuryRefHeader == InjuryRefHeader.Loss_Of_Con).Select(o => new InjuryRefDetailSelectedPro(o)).OrderByDescending(x => x.PrimaryValue);
                LossOfConsciousnessList = new ObservableCollection<InjuryRefDetailSelectedPro>(mostRecentLossList);
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.EMR_NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_LOSS_OF_CONSCIOUSNESS_LIST);
            }
        }

        /// <summary>
        /// GridLength.Auto when the loss-of-consciousness answer is "Yes", 0 otherwise; set by the
        /// tap command and by FillOutExistingInjuryInfo.
        /// </summary>
        private GridLength _yesForLossOfConsciousnessRowHeight;
        public GridLength YesForLossOfConsciousnessRowHeight
        {
            get { return this._yesForLossOfConsciousnessRowHeight; }
            set
            {
                this._yesForLossOfConsciousnessRowHeight = value;
                this.onPropChange("YesForLossOfConsciousnessRowHeight");
            }
        }

        private ObservableCollection<InjuryRefDetail> _unconsciousLengthList;
        public ObservableCollection<InjuryRefDetail> UnconsciousLengthList
        {
            get { return this._unconsciousLengthList; }
            set
            {
                this._unconsciousLengthList = value;
                this.onPropChange("UnconsciousLengthList");
            }
        }

        private InjuryRefDetail _selectedUnconsciousLength;
        public InjuryRefDetail SelectedUnconsciousLength
        {
            get { return this._selectedUnconsciousLength; }
            set
            {
                this._selectedUnconsciousLength = value;
                this.onPropChange("SelectedUnconsciousLength");
            }
        }

        /// <summary>
        /// Ordered by SortOrder; unlike the radio lists this picker holds plain InjuryRefDetail
        /// items, and its choice lives in SelectedUnconsciousLength, which SaveInjury requires when
        /// the loss-of-consciousness answer is "Yes".
        /// </summary>
        public void GetUnconsciousLength()
        {
            try
            {
                var UnconsciousLength = App.InjuryRefDetailsPro.Where(x => x.InjuryRefHeader == InjuryRefHeader.Unconscious_Length);
                UnconsciousLengthList = new ObservableCollection<InjuryRefDetail>(UnconsciousLength.OrderBy(x => x.SortOrder));
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.EMR_NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_UNCONSCIOUS_LENGTH);
            }
        }

        private ObservableCollection<InjuryRefDetailSelectedPro> _headContactItemList;
        public ObservableCollection<InjuryRefDetailSelectedPro> HeadContactItemList
        {
            get { return this._headContactItemList; }
            set
            {
                this._headContactItemList = value;
                this.onPropChange("HeadContactItemList");
            }
        }

        private double _headContactsArrowRotation;
        /// <summary>
        /// 0 means collapsed and 180 expanded; ArrowClickedCmd with "100" flips it and derives
        /// HeadContactLVHeight from the new value.
        /// </summary>
        public double HeadContactsArrowRotation
        {
            get { return this._headContactsArrowRotation; }
            set
            {
                this._headContactsArrowRotation = value;
                this.onPropChange("HeadContactsArrowRotation");
            }
        }

        private double _headContactLVHeight;
        /// <summary>
        /// Item count times RowHeight when expanded and 0 when collapsed; the IsConcussion setter
        /// reads it to decide whether to collapse the list.
        /// </summary>
        public double HeadContactLVHeight
        {
            get { return this._headContactLVHeight; }
            set
            {
                this._headContactLVHeight = value;
                this.onPropChange("HeadContactLVHeight");
            }
        }

        /// <summary>
        /// Starts at the CLICK_TO_SELECT placeholder, which callers compare against to pick the
        /// gray text colour.
        /// </summary>
        private string _selectedHeadContacts = Constants.CLICK_TO_SELECT;
        public string SelectedHeadContacts
        {
            get { return this._selectedHeadContacts; }
            set
            {
                this._selectedHeadContacts = value;
                this.onPropChange("SelectedHeadContacts");
            }
        }

        private Color _selectedHeadContactsTextColor = AppColors.DISABLE_GRAY_COLOR;
        public Color SelectedHeadContactsTextColor
        {
            get { return this._selectedHeadContactsTextColor; }
            set
            {
                this._selectedHeadContactsTextColor = value;
                this.onPropChange("SelectedHeadContactsTextColor");
            }
        }

        private double _selectedHeadContactRowHeight = RowHeight;
        /// <summary>
        /// 30 while the summary row shows; 0 while the inline list is expanded, since the list
        /// itself then shows the choices.
        /// </summary>
        public double SelectedHeadContactRowHeight
        {
            get { return this._selectedHeadContactRowHeight; }
            set
            {
                this._selectedHeadContactRowHeight = value;
                this.onPropChange("SelectedHeadContactRowHeight");
            }
        }

        private bool _selectedHeadContactsIsNotVisible;
        public bool SelectedHeadContactsIsNotVisible
        {
            get { return this._selectedHeadContactsIsNotVisible; }
            set
            {
                this._selectedHeadContactsIsNotVisible = value;
                this.onPropChange("SelectedHeadContactsIsNotVisible");
            }
        }

        /// <summary>
        /// Wraps the Head_Contacts reference entries in new selectable items; SaveInjury requires
        /// at least one selected for a concussion and sends each as an injury reference.
        /// </summary>
        private void GetHeadContactItem()
        {
            try
            {
                var items = App.InjuryRefDetailsPro.Where(x => x.InjuryRefHeader == InjuryRefHeader.Head_Contacts).Select(o => new InjuryRefDetailSelectedPro(o));
                HeadContactItemList = new ObservableCollection<InjuryRefDetailSelectedPro>(items);
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.EMR_NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_HEAD_CONTACT_ITEM);
            }
        }

        /// <summary>
        /// Yes/No text derived from Helmet; the Helmet setter notifies both.
        /// </summary>
        public string HelmetStatus
        {
            get { return this.Helmet == false ? AppResources.No : AppResources.Yes; }
        }

        private bool _helmet;
        public bool Helmet
        {
            get { return this._helmet; }
            set
            {
                this._helmet = value;
                this.onPropChange("Helmet");
                this.onPropChange("HelmetStatus");
            }
        }

        private string _yearsPlayingSport;
        /// <summary>
        /// Kept as entered text; SaveInjury requires it for a concussion and parses it into a
        /// rounded integer.
        /// </summary>
        public string YearsPlayingSport
        {
            get { return this._yearsPlayingSport; }
            set
            {
                this._yearsPlayingSport = value;
                this.onPropChange("YearsPlayingSport");
            }
        }

        private ObservableCollection<InjuryRefDetail> _teamLevelList;
        public ObservableCollection<InjuryRefDetail> TeamLevelList
        {
            get { return this._teamLevelList; }
            set
            {
                this._teamLevelList = value;
                this.onPropChange("TeamLevelList");
            }
        }

        private InjuryRefDetail _selectedTeamLevel;
        public InjuryRefDetail SelectedTeamLevel
        {
            get { return this._selectedTeamLevel; }
            set
            {
                this._selectedTeamLevel = value;
                this.onPropChange("SelectedTeamLevel");
            }
        }

        /// <summary>
        /// Team levels are the reference entries under the Alias header; SaveInjury requires one
        /// for a concussion.
        /// </summary>
        private void GetTeamLevel()
        {
            try
            {
                var teamLevel = App.InjuryRefDetailsPro.Where(x => x.InjuryRefHeader == InjuryRefHeader.Alias);
                TeamLevelList = new ObservableCollection<InjuryRefDetail>(teamLevel);
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.EMR_NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_TEAM_LEVEL);
            }
        }

        private string _height;
        public string Height
        {
            get { return this._height; }
            set
            {
                this._height = value;
                this.onPropChange("Height");
            }
        }

        private string _weight;
        public string Weight
        {
            get { return this._weight; }
            set
            {
                this._weight = value;
                this.onPropChange("Weight");
            }
        }

        private string _numberOfConcussions;
        public string NumberOfConcussions
        {
            get { return this._numberOfConcussions; }
            set
            {
                this._numberOfConcussions = value;
                this.onPropChange("NumberOfConcussions");
            }
        }

        private bool _showLossOfConsciousness;
        /// <summary>
        /// Set together with YesForLossOfConsciousnessRowHeight by LossOfConsciousnessTap.
        /// </summary>
        public bool ShowLossOfConsciousness
        {
            get { return this._showLossOfConsciousness; }
            set
            {
                this._showLossOfConsciousness = value;
                this.onPropChange("ShowLossOfConsciousness");
            }
        }

        private bool _hasForMostRecentConcussion;
        public bool HasForMostRecentConcussion
        {
            get { return this._hasForMostRecentConcussion; }
            set
            {
                this._hasForMostRecentConcussion = value;
                this.onPropChange("HasForMostRecentConcussion");
            }
        }

        private GridLength _yesForMostRecentConcussionRowHeight;
        public GridLength YesForMostRecentConcussionRowHeight
        {
            get { return this._yesForMostRecentConcussionRowHeight; }
            set
            {
                this._yesForMostRecentConcussionRowHeight = value;
                this.onPropChange("YesForMostRecentConcussionRowHeight");
            }
        }

        private ObservableCollection<InjuryRefDetailSelectedPro> _mostRecentLossOfConsciousnessRadBtnList;
        public ObservableCollection<InjuryRefDetailSelectedPro> MostRecentLossOfConsciousnessRadBtnList
        {
            get { return this._mostRecentLossOfConsciousnessRadBtnList; }
            set
            {
                this._mostRecentLossOfConsciousnessRadBtnList = value;
                this.onPropChange("MostRecentLossOfConsciousnessRadBtnList");
            }
        }

        private Command _mostRecentLossOfConsciousnessRadBtnTap;
        /// <summary>
        /// Same radio handling as LossOfConsciousnessTap; a "Yes" answer opens the month and year
        /// row and sets HasForMostRecentConcussion, any other answer closes it.
        /// </summary>
        public Command MostRecentLossOfConsciousnessRadBtnTap
        {
            get
            {
                return this._mostRecentLossOfConsciousnessRadBtnTap ?? (this._mostRecentLossOfConsciousnessRadBtnTap = new Command((e) =>
                {
                    var item = e as InjuryRefDetailSelectedPro;
                    foreach (var InjuryRefDetailSelectedPro in MostRecentLossOfConsciousnessRadBtnList)
                        InjuryRefDetailSelectedPro.IsSelected = false;

                    item.IsSelected = true;

                    if (CommonHelper.AreStringsEqual(item.PrimaryValue, "Yes"))
                    {
                        YesForMostRecentConcussionRowHeight = GridLength.Auto;
                        HasForMostRecentConcussion = true;
                    }
                    else
                    {
                        YesForMostRecentConcussionRowHeight = 0d;
                        HasForMostRecentConcussion = false;
                    }
                }));
            }
        }

        /// <summary>
        /// Built from the same Loss_Of_Con entries and order as LossOfConsciousnessList but with
        /// separate wrapper objects, so the two radio groups keep independent selections.
        /// </summary>
        private void GetMostRecentLossOfConsciousnessRadBtnList()
        {
            try
            {
                var mostRecentLossList = App.InjuryRefDetailsPro.Where(x => x.InjuryRefHeader == InjuryRefHeader.Loss_Of_Con).Select(o => new InjuryRefDetailSelectedPro(o)).OrderByDescending(x => x.PrimaryValue);
                MostRecentLossOfConsciousnessRadBtnList = new ObservableCollection<InjuryRefDetailSelectedPro>(mostRecentLossList);
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.EMR_NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_MOST_RECENT_LOSS_OF_CONSCIOUSNESS_RAD_BTN_LIST);
            }

        }

        private ObservableCollection<IDValuePair> _monthList;
        public ObservableCollection<IDValuePair> MonthList
        {
            get { return this._monthList; }
            set
            {
                this._monthList = value;
                this.onPropChange("MonthList");
            }
        }

        private ObservableCollection<IDValuePair> _yearList;
        public ObservableCollection<IDValuePair> YearList
        {
            get { return this._yearList; }
            set
            {
                this._yearList = value;
                this.onPropChange("YearList");
            }
        }

        private IDValuePair _selectedMonthOfMostRecentConcussion;
        /// <summary>
        /// Required by SaveInjury, together with the year, only when the most recent
        /// loss-of-consciousness answer is "Yes".
        /// </summary>
        public IDValuePair SelectedMonthOfMostRecentConcussion
        {
            get { return this._selectedMonthOfMostRecentConcussion; }
            set
            {
                this._selectedMonthOfMostRecentConcussion = value;
                this.onPropChange("SelectedMonthOfMostRecentConcussion");
            }
        }

        private IDValuePair _selectedYearOfMostRecentConcussion;
        public IDValuePair SelectedYearOfMostRecentConcussion
        {
            get { return this._selectedYearOfMostRecentConcussion; }
            set
            {
                this._selectedYearOfMostRecentConcussion = value;
                this.onPropChange("SelectedYearOfMostRecentConcussion");
            }
        }

        private ObservableCollection<IDValuePair> _sportList;
        /// <summary>
        /// The first entry is a -1 placeholder added by getSportsOfSelectedSchool; SaveInjury
        /// treats a null or -1 SelectedSport as missing.
        /// </summary>
        public ObservableCollection<IDValuePair> SportList
        {
            get { return this._sportList; }
            set
            {
                this._sportList = value;
                this.onPropChange("SportList");
            }
        }

        private IDValuePair _selectedSport;
        public IDValuePair SelectedSport
        {
            get { return this._selectedSport; }
            set
            {
                this._selectedSport = value;
                this.onPropChange("SelectedSport");
            }
        }

        private bool _sportPickerEnabled;
        /// <summary>
        /// For an existing injury the picker is usable only when the injury's ModeType matches the
        /// current app mode; SportPickerBGColor follows the same test, and new injuries always get
        /// an enabled picker.
        /// </summary>
        public bool SportPickerEnabled
        {
            get { return this._sportPickerEnabled; }
            set
            {
                this._sportPickerEnabled = value;
                this.onPropChange("SportPickerEnabled");
            }
        }

        private Color _sportPickerBGColor;
        public Color SportPickerBGColor
        {
            get { return this._sportPickerBGColor; }
            set
            {
                this._sportPickerBGColor = value;
                this.onPropChange("SportPickerBGColor");
            }
        }

        #endregion

        /// <summary>
        /// Loads the school's sports or activities for the current app mode and puts a -1
        /// placeholder first. Offline, it returns before showing loading and leaves SportList
        /// unset; a null response leaves the list as it was but still hides loading.
        /// </summary>
        private async Task getSportsOfSelectedSchool(int schoolID)
        {
            try
            {
                if (await IsInternetAvailableAsync() == false)
                {
                    return;
                }
                ShowLoading();
                var comapniesRes = await UserApiCallCoach.Get().GetSports(CommonHelper.ConvertToString(schoolID), CommonHelper.ConvertToInteger(App.CoachAppMode));
                if (comapniesRes != null)
                {
                    var response = JsonConvert.DeserializeObject<List<IDValuePair>>(CommonHelper.ConvertToString(comapniesRes));
                    // The placeholder goes first, e.g. a response of 2 sports yields 3 entries
                    // with the placeholder at index 0, which a new injury selects.
                    List<IDValuePair> list = new List<IDValuePair>()
                    {
                        new IDValuePair(){ID = -1, Value = App.CoachAppMode == ModeType.Sports ?  Constants.SELECT_SPORT : Constants.SELECT_ACTIVITY}
                    };
                    // A response that deserializes to null makes this loop throw; the catch hides
                    // loading and logs the exception.
                    foreach (var item in response)
                    {
                        list.Add(item);
                    }
                    SportList = new ObservableCollection<IDValuePair>(list);
                    // An existing injury gets its stored sport when it is in the list, else the
                    // placeholder, which SaveInjury then reports as missing.
                    if (_existingInjury != null)
                    {
                        var sport = SportList.Where(x => x.ID == _existingInjury.SportID).FirstOrDefault();
                        if (sport == null)
                        {
                            SelectedSport = list.FirstOrDefault();
                        }
                        else
                        {
                            SelectedSport = sport;
                        }
                        SportPickerEnabled = _existingInjury.ModeType == CommonHelper.ConvertToInteger(App.CoachAppMode) ? true : false;
                        SportPickerBGColor = _existingInjury.ModeType == CommonHelper.ConvertToInteger(App.CoachAppMode) ? AppColors.PICKER_ENABLE_COLOR : AppColors.DISABLE_GRAY_COLOR;
                    }
                    else
                    {
                        SportPickerEnabled = true;
                        SelectedSport = list.First();
                        SportPickerBGColor = AppColors.PICKER_ENABLE_COLOR;
                    }
                }
                HideLoading();
            }
            catch (Exception ex)
            {
                HideLoading();
                App.GlobalLog(ex, NewRelicConstant.EMR_NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_SPORTS_OF_SELECTED_SCHOOL);
            }
        }

        private ObservableCollection<InjuryRefDetail> _surfaceTypeList;
        public ObservableCollection<InjuryRefDetail> SurfaceTypeList
        {
            get { return _surfaceTypeList; }
            set
            {
                _surfaceTypeList = value;
                onPropChange("SurfaceTypeList");
            }
        }

        private InjuryRefDetail _selectedSurfaceType;
        public InjuryRefDetail SelectedSurfaceType
        {
            get { return _selectedSurfaceType; }
            set
            {
                _selectedSurfaceType = value;
                onPropChange("SelectedSurfaceType");
            }
        }

        /// <summary>
        /// Rebuilds the list only when nothing is selected or the selection's Active flag is false,
        /// so a repeated InitGetMethods call keeps an active choice and its list. A new list starts
        /// with a -1 placeholder, which becomes the selection and which SaveInjury reports as
        /// missing.
        /// </summary>
        public void GetSurfaceType()
        {
            try
            {
                if (SelectedSurfaceType == null || !SelectedSurfaceType.Active)
                {
                    List<InjuryRefDetail> list = new List<InjuryRefDetail>()
                {
                    new InjuryRefDetail(){InjuryRefDetailId = -1, PrimaryValue = Constants.SELECT_TYPE_OF_SURFACE}
                };
                    list.AddRange(App.InjuryRefDetailsPro.Where(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.TypeOfSurfacePro)).ToList());
                    SurfaceTypeList = new ObservableCollection<InjuryRefDetail>(list);
                    SelectedSurfaceType = SurfaceTypeList.First();
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.EMR_NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_SURFACE_TYPE);
            }
        }

        /// <summary>
        /// Methods to get Guardian details from webapi
        /// </summary>
        public async Task GetGuardianDetails()
        {
            try
            {
                if (await IsInternetAvailableAsync() == false)
                {
                    return;
                }
                // An existing injury's ID replaces the -1 default, so the server returns guardian
                // messages for that injury; a new injury sends -1 along with the Injury push
                // platform type.
                if (_existingInjury != null)
                {
                    _pageId = _existingInjury.InjuryID;
                }
                var data = await AthleteApiCallCoach.Get().GetNoteToGuardianDetailsPro(App.DistrictID, App.CurrentUser.UserId, (int)PushNotificationPlatformType.Injury, _pageId);
                if (data != null)
                {
                    NoteToGuardianDetailsModel = data;
                    // Any earlier push notification marks the injury as having guardian messages,
                    // and any of them with two-way communication shows the thread-closed control.
                    if (NoteToGuardianDetailsModel.PushNotificationInfos != null && NoteToGuardianDetailsModel.PushNotificationInfos.Any())
                    {
                        HasGuardianMessages = true;
                        if (NoteToGuardianDetailsModel.PushNotificationInfos.Any(x => x.EnableTwoWayCommunication))
                        {
                            ShowThreadClosed = true;
                        }
                    }
                    onPropChange("NoteToGuardianDetailsModel");
                    onPropChange("PushNotificationInfos");
                    // The server's CloseThread flag sets both closed flags; IsShowTwoWayControl
                    // decides whether the guardian section shows and, through it, whether
                    // SaveInjury requires a guardian note.
                    IsMessageThreadClosed = data.CloseThread;
                    IsMessageThreadOrInjuryClosed = data.CloseThread;
                    ShowGuardianSection = data.IsShowTwoWayControl;
                    if (NoteToGuardianDetailsModel != null)
                    {
                        // ShowTwoWay needs both the server's permission and NotifyToGuardian;
                        // ExecuteNotifyToGuardianCommand recomputes it when the user answers.
                        ShowTwoWay = NoteToGuardianDetailsModel.IsTwoWayMessageEnable && NotifyToGuardian;
                    }
                    // When two-way messages are not allowed, both the two-way flag and the
                    // thread-closed control are switched off, overriding what the notification
                    // check above set.
                    if (!NoteToGuardianDetailsModel.IsTwoWayMessageEnable)
                    {
                        EnableTwoWayCommunication = false;
                        ShowThreadClosed = false;
                    }
                    // The athlete's notification status is fetched only after guardian details
                    // arrive, so an offline start or a null details response skips it too.
                    await GetAthleteNotificationStatus();
                }
            }
            catch (Exception ex)
            {
                HideLoading();
                App.GlobalLog(ex, NewRelicConstant.EMR_NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_GUARDIAN_DETAILS);
            }
        }

        public async Task GetAthleteNotificationStatus()
        {
            try
            {
                if (await IsInternetAvailableAsync() == false)
                {
                    return;
                }
                // The server returns a text status for the athlete; ToLower makes the match
                // case-insensitive and each known status picks an icon file. An unknown or empty
                // status leaves the icon unchanged.
                var data = CommonHelper.ConvertToString(await AthleteApiCallCoach.Get().GetAthleteNotificationStatus(_student.ID));
                if (!string.IsNullOrEmpty(data))
                {
                    switch (data.ToLower())
                    {
                        case "mobile":
                            AtheleteStatusImage = "phone_icon.png";
                            break;
                        case "email":
                            AtheleteStatusImage = "message_icon.png";
                            break;
                        // no_notification also disables the guardian option and forces the No
                        // answer.
                        case "no_notification":
                            AtheleteStatusImage = "no_notification_icon.png";
                            EnableGuardian = false;
                            IsNoChecked = true;
                            break;
                        case "computer":
                            AtheleteStatusImage = "desktop_icon.png";
                            break;
                        default:
                            break;
                    }
                }

            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.EMR_NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_ATHLETE_NOTIFICATION_STATUS);
            }
        }

        private ObservableCollection<InjuryRefDetail> _injuryNatureList;
        public ObservableCollection<InjuryRefDetail> InjuryNatureList
        {
            get { return _injuryNatureList; }
            set
            {
                _injuryNatureList = value;
                onPropChange("InjuryNatureList");
            }
        }

        private InjuryRefDetail _selectedInjuryNature;
        public InjuryRefDetail SelectedInjuryNature
        {
            get { return _selectedInjuryNature; }
            set
            {
                _selectedInjuryNature = value;
                onPropChange("SelectedInjuryNature");
            }
        }

    /// <summary>
    /// Same rule as GetSurfaceType: the list is rebuilt, with a -1 placeholder prepended and
    /// selected, only when no active nature is selected.
    /// </summary>
    public void GetInjuryNature()
    {
        try
        {
            if (SelectedInjuryNature == null || !SelectedInjuryNature.Active)
            {
                var select = new InjuryRefDetail { InjuryRefDetailId = -1, PrimaryValue = AppResources.SelectInjuryNature };
                IEnumerable<InjuryRefDetail> pickerSource = (IEnumerable<InjuryRefDetail>)App.InjuryRefDetailsPro.Where(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.InjuryNaturePro)).Prepend(select);
                InjuryNatureList = new ObservableCollection<InjuryRefDetail>(pickerSource);
                SelectedInjuryNature = InjuryNatureList.FirstOrDefault();
            }
        }
        catch (Exception ex)
        {
            App.GlobalLog(ex, NewRelicConstant.EMR_NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_INJURY_NATURE);

        }
    }

    private ObservableCollection<InjuryRefDetail> _whereInjuryOccurredList;
    public ObservableCollection<InjuryRefDetail> WhereInjuryOccurredList
    {
        get => _whereInjuryOccurredList;
        set
        {
            _whereInjuryOccurredList = value;
            onPropChange(nameof(WhereInjuryOccurredList));
        }
    }

    private InjuryRefDetail _selectedWhereInjuryOccurred;
    public InjuryRefDetail SelectedWhereInjuryOccurred
    {
        get => _selectedWhereInjuryOccurred;
        set
        {
            _selectedWhereInjuryOccurred = value;
            onPropChange(nameof(SelectedWhereInjuryOccurred));
        }
    }

    /// <summary>
    /// Same rule again; here the header is compared as the InjuryRefHeader enum directly, and the
    /// placeholder text is a fixed English string rather than a resource.
    /// </summary>
    public void GetWhereInjuryOccurred()
    {
        try
        {
            if (SelectedWhereInjuryOccurred == null || !SelectedWhereInjuryOccurred.Active)
            {
                var select = new InjuryRefDetail { InjuryRefDetailId = -1, PrimaryValue = "Select Where Injury Occurred" };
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

    /// <summary>
    /// Required to be non-empty by SaveInjury and sent unchanged as the injury's Mechanism.
    /// </summary>
    public String Mechanism
    {
        get => _mechanism;
        set
        {
            _mechanism = value;
            onPropChange(nameof(Mechanism));
        }
    }

    private Command _arrowClickedCmd;
    /// <summary>
    /// Handles every section arrow, keyed by the string parameter: "0" to "9" open a selection page
    /// for one list, "100" and "101" toggle inline sections, and "AnatomicalSubSitesArrowClick"
    /// opens sub-sites. The command is async and created once; callers that Execute it do not wait
    /// for it to finish.
    /// </summary>
    public Command ArrowClickedCmd
    {
        get
        {
            return _arrowClickedCmd ?? (_arrowClickedCmd = new Command(async (e) =>
            {
                // Offline, nothing opens and AddOrRemoveHeight is not raised.
                if (!await IsInternetAvailableAsync())
                {
                    return;
                }

                string code = e as string;
                // With no reference data the lists are fetched and fully rebuilt; otherwise, if
                // any optional list is empty, they are rebuilt without touching the anatomical
                // sites. Either way selections in rebuilt lists are lost.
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

                // Both pages are created on each run though at most one is pushed; each run
                // subscribes its handler to a fresh page model, so handlers do not accumulate
                // across runs.
                var pageOptions = new MultiOptionsPagePro();
                var CustomPageOptions = new CustomMultiOptionsPagePro();
                switch (code)
                {
                    // The list goes to the page as JSON, so the page edits a copy; OnItemSelect
                    // hands back a collection that replaces AnatomicalSites and rebuilds the
                    // summary. The handler is attached after PushAsync returns, so it only sees
                    // selections raised after that point.
                    case "0":
                        ((MultiOptionsPageModelPro)pageOptions.BindingContext).ListJsonString = JsonConvert.SerializeObject(AnatomicalSites);
                        await Navigation.PushAsync(pageOptions);
                        ((MultiOptionsPageModelPro)pageOptions.BindingContext).Title = AppResources.AnatomicalSites;
                        ((MultiOptionsPageModelPro)pageOptions.BindingContext).OnItemSelect += delegate (object sender, ObservableCollection<InjuryRefDetailSelectedPro> sites)
                        {
                            AnatomicalSites = sites;
                            SelectedAnaSites = buildSelectedCheckboxesFromSourceAsString(AnatomicalSites);
                            SelectedAnaSitesTextColor = (CommonHelper.AreStringsEqual(SelectedAnaSites, Constants.CLICK_TO_SELECT) ? AppColors.DISABLE_GRAY_COLOR : AppColors.BLACK_COLOR);
                        };
                        break;
                    // Injury types, handled with the same page and pattern as "0".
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
                    // Modalities, and exercises under "3", use CustomMultiOptionsPagePro; the
                    // returned items keep their IntValue, which SaveTreatment sends.
                    case "2":
                        ((CustomMultiOptionsPageModelPro)CustomPageOptions.BindingContext).ListJsonString = JsonConvert.SerializeObject(Modalities);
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
                    // Body sides, and likewise observations ("5") and palpations ("6"), use the
                    // standard page as in "0".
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
                    // Initial treatments use the custom page, since their IntValue is sent with
                    // each saved injury reference.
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
                    // Referrals hold IDValuePairForCB items, so the page is flagged
                    // IsReferredToOrLocation and results come back through OnReferredItemSelect
                    // instead of OnItemSelect.
                    case "8":
                        ((MultiOptionsPageModelPro)pageOptions.BindingContext).ListJsonString = JsonConvert.SerializeObject(ReferredTo);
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

                    // Referred locations, handled exactly like the referrals in "8".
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
                    // Toggles the inline head-contact list: the expanded height is count times
                    // RowHeight, e.g. 5 contacts give 150; while expanded the summary row is
                    // hidden at height 0, and when collapsed it returns at 30 with a refreshed
                    // summary.
                    case "100":
                        HeadContactsArrowRotation = (HeadContactsArrowRotation == 0) ? 180 : 0;
                        HeadContactLVHeight = (HeadContactsArrowRotation == 180) ? (HeadContactItemList.Count * RowHeight) : 0;
                        SelectedHeadContacts = buildSelectedCheckboxesFromSourceAsString(HeadContactItemList);
                        SelectedHeadContactsTextColor = CommonHelper.AreStringsEqual(SelectedHeadContacts, Constants.CLICK_TO_SELECT) ? AppColors.DISABLE_GRAY_COLOR : AppColors.BLACK_COLOR;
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
                    // Flips the note-to-guardian arrow between 0 and 180 and inverts
                    // ShowNoteToGuardians.
                    case "101":
                        NoteToGuardianArrowRotation = (NoteToGuardianArrowRotation == 0) ? 180 : 0;
                        ShowNoteToGuardians = !ShowNoteToGuardians;
                        break;

                    // Sub-sites exist only after a site was picked through SelectedAnatomicalSite;
                    // without them the user is told to choose a site first and AddOrRemoveHeight
                    // is skipped.
                    case "AnatomicalSubSitesArrowClick":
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
                // Reached by every code except the early returns, so the page re-measures after
                // each toggle or page push.
                if (AddOrRemoveHeight is not null)
                {
                    AddOrRemoveHeight.Invoke();
                }

            }));
        }
    }

    /// <summary>
    /// Rebuilds the optional-section and concussion lists. It contains no await, so it completes
    /// synchronously, but GetReferredTo and GetReferredLocations inside it are async and continue
    /// after it returns.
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


    private Command _lVTapCommand;
    /// <summary>
    /// Toggles IsSelected on a tapped InjuryRefDetailSelected or IDValuePairForCB item; any other
    /// parameter type is ignored.
    /// </summary>
    public Command LVTapCommand
    {
        get
        {
            return _lVTapCommand ?? (_lVTapCommand = new Command((e) =>
            {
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

    private InjuryRefDetailSelectedPro _selectedAnatomicalSite;
    /// <summary>
    /// Picks one anatomical site and loads its sub-sites. Null and the current value are ignored,
    /// so re-selecting the same site keeps the existing sub-site choices.
    /// </summary>
    public InjuryRefDetailSelectedPro SelectedAnatomicalSite
    {
        get => _selectedAnatomicalSite;
        set
        {
            if (value == null || _selectedAnatomicalSite == value)
                return;
            _selectedAnatomicalSite = value;

            // This is AnatomicalSubSite
            List<InjuryRefDetailSelectedPro> allAnatomicalSubSites = new List<InjuryRefDetailSelectedPro>();
            // Candidate sub-sites are wrapped fresh from the reference list on every change, which
            // drops any earlier sub-site selection.
            foreach (var x in App.InjuryRefDetailsPro.Where(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.SubSiteOfInjuryPro)))
            {
                allAnatomicalSubSites.Add(new InjuryRefDetailSelectedPro(x));
            }

            int selectedIndex = -1;

            // Net effect of the two loops and the check below: only the site whose ID matches the
            // new value stays selected; e.g. sites with IDs 10, 20 and 30 and a value with ID 20
            // give selectedIndex 1 and only 20 marked. A value not in AnatomicalSites leaves none
            // marked.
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


            // The sub-site summary resets to the gray placeholder, matching the fresh, unselected
            // sub-site list.
            SelectedAnaSubSites = Constants.CLICK_TO_SELECT;
            SelectedAnaSitesTextColor = AppColors.DISABLE_GRAY_COLOR;

            // Both collections come from the same wrapper objects filtered by
            // ParentInjuryRefDetailID, so marking an item in one marks it in the other.
            AnatomicalSubSites = new ObservableCollection<InjuryRefDetailSelectedPro>(allAnatomicalSubSites.Where(x => x.ParentInjuryRefDetailID == _selectedAnatomicalSite.InjuryRefDetailId).ToList());
            AllAnatomicalSubSites = new ObservableCollection<InjuryRefDetailSelectedPro>(allAnatomicalSubSites.Where(x => x.ParentInjuryRefDetailID == _selectedAnatomicalSite.InjuryRefDetailId).ToList());

            // Raised last, so bindings reacting to the new site already see its sub-sites in
            // place.
            onPropChange(nameof(SelectedAnatomicalSite));
        }
    }


    private ObservableCollection<InjuryRefDetailSelectedPro> _anatomicalSites;
    public ObservableCollection<InjuryRefDetailSelectedPro> AnatomicalSites
    {
        get => _anatomicalSites;
        set
        {
            _anatomicalSites = value;
            onPropChange(nameof(AnatomicalSites));
        }
    }

    private ObservableCollection<InjuryRefDetailSelectedPro> _allAnatomicalSites;
    /// <summary>
    /// Filled alongside AnatomicalSites by GetAnatomicalSites, but with its own wrapper objects.
    /// </summary>
    public ObservableCollection<InjuryRefDetailSelectedPro> AllAnatomicalSites
    {
        get => _allAnatomicalSites;
        set
        {
            _allAnatomicalSites = value;
            onPropChange(nameof(AllAnatomicalSites));
        }
    }

    private ObservableCollection<InjuryRefDetailSelectedPro> _anatomicalSubSites;
    public ObservableCollection<InjuryRefDetailSelectedPro> AnatomicalSubSites
    {
        get => _anatomicalSubSites;
        set
        {
            _anatomicalSubSites = value;
            onPropChange(nameof(AnatomicalSubSites));
        }
    }

    private ObservableCollection<InjuryRefDetailSelectedPro> _allAnatomicalSubSites;
    public ObservableCollection<InjuryRefDetailSelectedPro> AllAnatomicalSubSites
    {
        get => _allAnatomicalSubSites;
        set
        {
            _allAnatomicalSubSites = value;
            onPropChange(nameof(AllAnatomicalSubSites));
        }
    }

        private double _anatomicalSitesArrowRotation;
        public double AnatomicalSitesArrowRotation
        {
            get => _anatomicalSitesArrowRotation;
            set
            {
                _anatomicalSitesArrowRotation = value;
                onPropChange(nameof(AnatomicalSitesArrowRotation));
            }
        }

        private GridLength _anatomicalSiteLVHeight;
        public GridLength AnatomicalSiteLVHeight
        {
            get => _anatomicalSiteLVHeight;
            set
            {
                _anatomicalSiteLVHeight = value;
                onPropChange(nameof(AnatomicalSiteLVHeight));
            }
        }

        private string _selectedAnaSites = Constants.CLICK_TO_SELECT;
        public string SelectedAnaSites
        {
            get => _selectedAnaSites;
            set
            {
                _selectedAnaSites = value;
                onPropChange(nameof(SelectedAnaSites));
            }
        }

        /// <summary>
        /// Has no initial value, so it stays null until a site is selected or sub-sites are
        /// restored, unlike the other summaries, which start at CLICK_TO_SELECT.
        /// </summary>
        private string _selectedAnaSubSites;
        public string SelectedAnaSubSites
        {
            get => _selectedAnaSubSites;
            set
            {
                _selectedAnaSubSites = value;
                onPropChange(nameof(SelectedAnaSubSites));
            }
        }

        private Color _selectedAnaSitesTextColor = AppColors.DISABLE_GRAY_COLOR;
        public Color SelectedAnaSitesTextColor
        {
            get => _selectedAnaSitesTextColor;
            set
            {
                _selectedAnaSitesTextColor = value;
                onPropChange(nameof(SelectedAnaSitesTextColor));
            }
        }

        private double _selectedAnaSiteRowHeight = RowHeight;
        public double SelectedAnaSiteRowHeight
        {
            get => _selectedAnaSiteRowHeight;
            set
            {
                _selectedAnaSiteRowHeight = value;
                onPropChange(nameof(SelectedAnaSiteRowHeight));
            }
        }

        private bool _selectedAnaSitesIsNotVisible;
        public bool SelectedAnaSitesIsNotVisible
        {
            get => _selectedAnaSitesIsNotVisible;
            set
            {
                _selectedAnaSitesIsNotVisible = value;
                onPropChange(nameof(SelectedAnaSitesIsNotVisible));
            }
        }

        /// <summary>
        /// The filtered Select is enumerated twice, once per collection, so AnatomicalSites and
        /// AllAnatomicalSites hold separate wrapper objects and a selection in one does not show in
        /// the other.
        /// </summary>
        private void GetAnatomicalSites()
        {
            try
            {
                IEnumerable<InjuryRefDetailSelectedPro> anatomicalSites = App.InjuryRefDetailsPro.Where(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.SiteOfInjuryPro)
                                                                                         ).Select(o => new InjuryRefDetailSelectedPro(o));
                AnatomicalSites = new ObservableCollection<InjuryRefDetailSelectedPro>(anatomicalSites);
                AllAnatomicalSites = new ObservableCollection<InjuryRefDetailSelectedPro>(anatomicalSites);
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.EMR_NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_ANATOMICAL_SITES);
            }
        }

        /// <summary>
        /// Loads every sub-site regardless of parent into two collections of separate wrapper
        /// objects, as GetAnatomicalSites does for sites.
        /// </summary>
        private void GetAnatomicalSubSites()
        {
            try
            {
                IEnumerable<InjuryRefDetailSelectedPro> anatomicalSubSites = App.InjuryRefDetailsPro.Where(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.SubSiteOfInjuryPro)
                                  ).Select(o => new InjuryRefDetailSelectedPro(o));
                AnatomicalSubSites = new ObservableCollection<InjuryRefDetailSelectedPro>(anatomicalSubSites);
                AllAnatomicalSubSites = new ObservableCollection<InjuryRefDetailSelectedPro>(anatomicalSubSites);
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.EMR_NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_ANATOMICAL_SUB_SITES);
            }
        }

        /// <summary>
        /// Turns a list's selected items into one summary line. Items are read through dynamic, so
        /// every item must expose IsSelected. A selectable reference item gives "PrimaryValue
        /// IntValue", a checkbox pair its Value, any other selected type an empty entry; entries
        /// are joined with ", ". E.g. Knee and Ankle without numbers give "Knee , Ankle " before
        /// trimming and "Knee , Ankle" after. Over 55 characters the text becomes its first 52 plus
        /// "...", exactly 55; empty text becomes CLICK_TO_SELECT, which callers test to pick the
        /// gray colour.
        /// </summary>
        private string buildSelectedCheckboxesFromSourceAsString(object _source)
        {
            var M = string.Empty;
            // Covariance lets an ObservableCollection of any class type match IEnumerable<object>;
            // a source that does not match goes straight to the placeholder result.
            if (_source is IEnumerable<object> source)
            {
                M = string.Join(", ", source.Where(x => (bool)((dynamic)x).IsSelected).Select(x =>
                {
                    if (x is InjuryRefDetailSelectedPro injuryRef)
                        return $"{injuryRef.PrimaryValue} {injuryRef.IntValue}";
                    if (x is IDValuePairForCB value)
                        return $"{value.Value}";
                    return string.Empty;
                }));
            }
            M = CommonHelper.ConvertToTrimString(M).TrimEnd();
            if (M.Length > 55)
                M = M.Substring(0, 52) + "...";
            if (!string.IsNullOrEmpty(M))
                return M;
            return Constants.CLICK_TO_SELECT;
        }

        private ObservableCollection<InjuryRefDetailSelectedPro> _injuryTypes;
        /// <summary>
        /// SaveInjury needs at least one selected; each selected type becomes an injury reference,
        /// the first flagged primary.
        /// </summary>
        public ObservableCollection<InjuryRefDetailSelectedPro> InjuryTypes
        {
            get => _injuryTypes;
            set
            {
                _injuryTypes = value;
                onPropChange(nameof(InjuryTypes));
            }
        }

        private GridLength _injuryTypeLVHeight;
        public GridLength InjuryTypeLVHeight
        {
            get => _injuryTypeLVHeight;
            set
            {
                _injuryTypeLVHeight = value;
                onPropChange(nameof(InjuryTypeLVHeight));
            }
        }

        private double _injuryTypeArrowRotation;
        public double InjuryTypeArrowRotation
        {
            get => _injuryTypeArrowRotation;
            set
            {
                _injuryTypeArrowRotation = value;
                onPropChange(nameof(InjuryTypeArrowRotation));
            }
        }

        private string _selectedInjuryTypes = Constants.CLICK_TO_SELECT;
        public string SelectedInjuryTypes
        {
            get => _selectedInjuryTypes;
            set
            {
                _selectedInjuryTypes = value;
                onPropChange(nameof(SelectedInjuryTypes));
            }
        }

        private Color _selectedInjuryTypesTextColor = AppColors.DISABLE_GRAY_COLOR;
        public Color SelectedInjuryTypesTextColor
        {
            get => _selectedInjuryTypesTextColor;
            set
            {
                _selectedInjuryTypesTextColor = value;
                onPropChange(nameof(SelectedInjuryTypesTextColor));
            }
        }

        private double _selectedInjuryTypesRowHeight = RowHeight;
        public double SelectedInjuryTypesRowHeight
        {
            get => _selectedInjuryTypesRowHeight;
            set
            {
                _selectedInjuryTypesRowHeight = value;
                onPropChange(nameof(SelectedInjuryTypesRowHeight));
            }
        }

        private bool _selectedInjuryTypesIsNotVisible;
        public bool SelectedInjuryTypesIsNotVisible
        {
            get => _selectedInjuryTypesIsNotVisible;
            set
            {
                _selectedInjuryTypesIsNotVisible = value;
                onPropChange(nameof(SelectedInjuryTypesIsNotVisible));
            }
        }

        private void GetInjuryTypes()
        {
            try
            {
                InjuryTypes = new ObservableCollection<InjuryRefDetailSelectedPro>(App.InjuryRefDetailsPro.Where(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.InjuryTypePro)
                ).Select(o => new InjuryRefDetailSelectedPro(o)));
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.EMR_NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_INJURY_TYPES);
            }
        }

        private double _modalityArrowRotation;
        public double ModalityArrowRotation
        {
            get => _modalityArrowRotation;
            set
            {
                _modalityArrowRotation = value;
                onPropChange(nameof(ModalityArrowRotation));
            }
        }

        private GridLength _modalityLVHeight;
        /// <summary>
        /// When its value is above zero, changing AddTreatmentSelected sends "2" to
        /// ArrowClickedCmd; the constructor starts it at 0.
        /// </summary>
        public GridLength ModalityLVHeight
        {
            get => _modalityLVHeight;
            set
            {
                _modalityLVHeight = value;
                onPropChange(nameof(ModalityLVHeight));
            }
        }

        private ObservableCollection<InjuryRefDetailSelectedPro> _modalities;
        /// <summary>
        /// Sent only with a treatment, by SaveTreatment, and not with the injury itself.
        /// </summary>
        public ObservableCollection<InjuryRefDetailSelectedPro> Modalities
        {
            get => _modalities;
            set
            {
                _modalities = value;
                onPropChange(nameof(Modalities));
            }
        }

        private string _selectedModalities = Constants.CLICK_TO_SELECT;
        public string SelectedModalities
        {
            get => _selectedModalities;
            set
            {
                _selectedModalities = value;
                onPropChange(nameof(SelectedModalities));
            }
        }

        private Color _selectedModalitiesTextColor = AppColors.DISABLE_GRAY_COLOR;
        public Color SelectedModalitiesTextColor
        {
            get => _selectedModalitiesTextColor;
            set
            {
                _selectedModalitiesTextColor = value;
                onPropChange(nameof(SelectedModalitiesTextColor));
            }
        }

        private double _selectedModalitiesRowHeight = RowHeight;
        public double SelectedModalitiesRowHeight
        {
            get => _selectedModalitiesRowHeight;
            set
            {
                _selectedModalitiesRowHeight = value;
                onPropChange(nameof(SelectedModalitiesRowHeight));
            }
        }

        private bool _selectedModalitiesIsNotVisible;
        public bool SelectedModalitiesIsNotVisible
        {
            get => _selectedModalitiesIsNotVisible;
            set
            {
                _selectedModalitiesIsNotVisible = value; 
                onPropChange(nameof(SelectedModalitiesIsNotVisible));
            }
        }

        private void GetModalities()
        {
            try
            {
                Modalities = new ObservableCollection<InjuryRefDetailSelectedPro>(App.InjuryRefDetailsPro.Where(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.ModalitiesPro)
                ).Select(o => new InjuryRefDetailSelectedPro(o)));
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.EMR_NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_MODALITIES);
            }
        }

        private double _therapeuticExerciseArrowRotation;
        public double TherapeuticExerciseArrowRotation
        {
            get => _therapeuticExerciseArrowRotation;
            set
            {
                _therapeuticExerciseArrowRotation = value;
                onPropChange(nameof(TherapeuticExerciseArrowRotation));
            }
        }

        private GridLength _therapeuticExerciseLVHeight;
        /// <summary>
        /// Same role as ModalityLVHeight, for the exercises list and code "3".
        /// </summary>
        public GridLength TherapeuticExerciseLVHeight
        {
            get => _therapeuticExerciseLVHeight;
            set
            {
                _therapeuticExerciseLVHeight = value;
                onPropChange(nameof(TherapeuticExerciseLVHeight));
            }
        }

        private ObservableCollection<InjuryRefDetailSelectedPro> _therapeuticExercises;
        /// <summary>
        /// Sent only with a treatment, by SaveTreatment, each with its IntValue.
        /// </summary>
        public ObservableCollection<InjuryRefDetailSelectedPro> TherapeuticExercises
        {
            get => _therapeuticExercises;
            set
            {
                _therapeuticExercises = value;
                onPropChange(nameof(TherapeuticExercises));
            }
        }

        private string _selectedTherapeuticExercise = Constants.CLICK_TO_SELECT;
        public string SelectedTherapeuticExercise
        {
            get => _selectedTherapeuticExercise;
            set
            {
                _selectedTherapeuticExercise = value;
                onPropChange(nameof(SelectedTherapeuticExercise));
            }
        }

        private Color _selectedTherapeuticExerciseTextColor = AppColors.DISABLE_GRAY_COLOR;
        public Color SelectedTherapeuticExerciseTextColor
        {
            get => _selectedTherapeuticExerciseTextColor;
            set
            {
                _selectedTherapeuticExerciseTextColor = value;
                onPropChange(nameof(SelectedTherapeuticExerciseTextColor));
            }
        }

        private double _selectedTherapeuticExerciseRowHeight = RowHeight;
        public double SelectedTherapeuticExerciseRowHeight
        {
            get => _selectedTherapeuticExerciseRowHeight;
            set
            {
                _selectedTherapeuticExerciseRowHeight = value;
                onPropChange(nameof(SelectedTherapeuticExerciseRowHeight));
            }
        }

        private bool _selectedTherapeuticExerciseIsNotVisible;
        public bool SelectedTherapeuticExerciseIsNotVisible
        {
            get => _selectedTherapeuticExerciseIsNotVisible;
            set
            {
                _selectedTherapeuticExerciseIsNotVisible = value;
                onPropChange(nameof(SelectedTherapeuticExerciseIsNotVisible));
            }
        }

        private void GetTherapeuticExercises()
        {
            try
            {
                TherapeuticExercises = new ObservableCollection<InjuryRefDetailSelectedPro>(App.InjuryRefDetailsPro.Where(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.TherapeuticExercisePro)
                ).Select(o => new InjuryRefDetailSelectedPro(o)));
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.EMR_NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_THERAPEUTIC_EXERCISES);
            }
        }

        private GridLength _additionalInjuryFieldsRowHeight = 0;
        /// <summary>
        /// Auto while the optional injury fields are shown and 0 while hidden, set by
        /// OptionalInjuryFieldsSelected.
        /// </summary>
        public GridLength AdditionalInjuryFieldsRowHeight { get => _additionalInjuryFieldsRowHeight; set { _additionalInjuryFieldsRowHeight = value; onPropChange(nameof(AdditionalInjuryFieldsRowHeight)); } }

        private bool _optionalInjuryFieldsSelected;
        /// <summary>
        /// When false, SaveInjury leaves out body sides, observations, palpations, initial
        /// treatments, special tests, referrals, surgery, participation, return date and follow-up
        /// plan, even if they hold values.
        /// </summary>
        public bool OptionalInjuryFieldsSelected {
            get => _optionalInjuryFieldsSelected;
            set
            {
                _optionalInjuryFieldsSelected = value;
                onPropChange(nameof(OptionalInjuryFieldsSelected));
                IsOptionalInjuryFieldsVisible = value ? true : false;
                AdditionalInjuryFieldsRowHeight = value ? GridLength.Auto : 0;
                if (AddOrRemoveHeight != null) AddOrRemoveHeight();
            }
        }

        private ObservableCollection<InjuryRefDetailSelectedPro> _bodysides;
        public ObservableCollection<InjuryRefDetailSelectedPro> BodySides
        {
            get => _bodysides;
            set
            {
                _bodysides = value;
                onPropChange(nameof(BodySides));
            }
        }

        private double _bodySidesArrowRotation;
        public double BodySidesArrowRotation
        {
            get => _bodySidesArrowRotation;
            set
            {
                _bodySidesArrowRotation = value;
                onPropChange(nameof(BodySidesArrowRotation));
            }
        }

        private GridLength _bodySidesLVHeight;
        public GridLength BodySidesLVHeight
        {
            get => _bodySidesLVHeight;
            set
            {
                _bodySidesLVHeight = value;
                onPropChange(nameof(BodySidesLVHeight));
            }
        }

        private string _selectedBodySides = Constants.CLICK_TO_SELECT;
        public string SelectedBodySides
        {
            get => _selectedBodySides;
            set
            {
                _selectedBodySides = value;
                onPropChange(nameof(SelectedBodySides));
            }
        }

        private Color _selectedBodySidesTextColor = AppColors.DISABLE_GRAY_COLOR;
        public Color SelectedBodySidesTextColor
        {
            get => _selectedBodySidesTextColor;
            set
            {
                _selectedBodySidesTextColor = value;
                onPropChange(nameof(SelectedBodySidesTextColor));
            }
        }

        private double _selectedBodySidesRowHeight = RowHeight;
        public double SelectedBodySidesRowHeight
        {
            get => _selectedBodySidesRowHeight;
            set
            {
                _selectedBodySidesRowHeight = value;
                onPropChange(nameof(SelectedBodySidesRowHeight));
            }
        }

        private bool _selectedBodySidesIsNotVisible;
        public bool SelectedBodySidesIsNotVisible
        {
            get => _selectedBodySidesIsNotVisible;
            set
            {
                _selectedBodySidesIsNotVisible = value;
                onPropChange(nameof(SelectedBodySidesIsNotVisible));
            }
        }

        private void GetBodySides()
        {
            try
            {
                BodySides = new ObservableCollection<InjuryRefDetailSelectedPro>(App.InjuryRefDetailsPro.Where(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.BodySidePro)
                ).Select(o => new InjuryRefDetailSelectedPro(o)));
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.EMR_NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_BODY_SIDES);
            }
        }

        private ObservableCollection<InjuryRefDetailSelectedPro> _observations;
        public ObservableCollection<InjuryRefDetailSelectedPro> Observations
        {
            get => _observations;
            set
            {
                _observations = value;
                onPropChange(nameof(Observations));
            }
        }

        private double _observationsArrowRotation;
        public double ObservationsArrowRotation
        {
            get => _observationsArrowRotation;
            set
            {
                _observationsArrowRotation = value;
                onPropChange(nameof(ObservationsArrowRotation));
            }
        }

        private GridLength _observationsLVHeight;
        public GridLength ObservationsLVHeight
        {
            get => _observationsLVHeight;
            set
            {
                _observationsLVHeight = value;
                onPropChange(nameof(ObservationsLVHeight));
            }
        }

        private string _selectedObservations = Constants.CLICK_TO_SELECT;
        public string SelectedObservations
        {
            get => _selectedObservations;
            set
            {
                _selectedObservations = value;
                onPropChange(nameof(SelectedObservations));
            }
        }

        private Color _selectedObservationsTextColor = AppColors.DISABLE_GRAY_COLOR;
        public Color SelectedObservationsTextColor
        {
            get => _selectedObservationsTextColor;
            set
            {
                _selectedObservationsTextColor = value;
                onPropChange(nameof(SelectedObservationsTextColor));
            }
        }

        private double _selectedObservationsRowHeight = RowHeight;
        public double SelectedObservationsRowHeight
        {
            get => _selectedObservationsRowHeight;
            set
            {
                _selectedObservationsRowHeight = value;
                onPropChange(nameof(SelectedObservationsRowHeight));
            }
        }

        private bool _selectedObservationsIsNotVisible;
        public bool SelectedObservationsIsNotVisible
        {
            get => _selectedObservationsIsNotVisible;
            set
            {
                _selectedObservationsIsNotVisible = value;
                onPropChange(nameof(SelectedObservationsIsNotVisible));
            }
        }

        private void GetObservations()
        {
            try
            {
                Observations = new ObservableCollection<InjuryRefDetailSelectedPro>(App.InjuryRefDetailsPro.Where(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.ObservationsPro)
                ).Select(o => new InjuryRefDetailSelectedPro(o)));
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.EMR_NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_OBSERVATION);
            }
        }

        private double _noteToGuardianArrowRotation;
        /// <summary>
        /// Flipped between 0 and 180 by ArrowClickedCmd with "101".
        /// </summary>
        public double NoteToGuardianArrowRotation
        {
            get => _noteToGuardianArrowRotation;
            set
            {
                _noteToGuardianArrowRotation = value;
                onPropChange(nameof(NoteToGuardianArrowRotation));
            }
        }

        private double _guardianInnerNoteArrowRotation;
        /// <summary>
        /// Flipped between 0 and 180 by ShowHideInnerNoteMsgCommand together with ShowInnerNote.
        /// </summary>
        public double GuardianInnerNoteArrowRotation
        {
            get => _guardianInnerNoteArrowRotation;
            set
            {
                _guardianInnerNoteArrowRotation = value;
                onPropChange(nameof(GuardianInnerNoteArrowRotation));
            }
        }

        private bool _showNoteToGuardians;
        public bool ShowNoteToGuardians
        {
            get => _showNoteToGuardians;
            set
            {
                _showNoteToGuardians = value;
                onPropChange(nameof(ShowNoteToGuardians));
            }
        }

        private bool _showInnerNote;
        public bool ShowInnerNote
        {
            get => _showInnerNote;
            set
            {
                _showInnerNote = value;
                onPropChange(nameof(ShowInnerNote));
            }
        }

        private bool _showGuardianNote;
        public bool ShowGuardianNote
        {
            get => _showGuardianNote;
            set
            {
                _showGuardianNote = value;
                onPropChange(nameof(ShowGuardianNote));
            }
        }

        
        private bool _notifyToGuardian;
        /// <summary>
        /// Set from the Yes/No answer; SaveInjury sends the guardian note only when true and
        /// requires it when the thread is open and the guardian section is shown.
        /// </summary>
        public bool NotifyToGuardian
        {
            get => _notifyToGuardian;
            set
            {
                _notifyToGuardian = value;
                onPropChange(nameof(NotifyToGuardian));
            }
        }

        private bool _showGuardianSection;
        /// <summary>
        /// Taken from the server's IsShowTwoWayControl; part of the condition under which
        /// SaveInjury requires a guardian note.
        /// </summary>
        public bool ShowGuardianSection
        {
            get => _showGuardianSection;
            set
            {
                _showGuardianSection = value;
                onPropChange(nameof(ShowGuardianSection));
            }
        }

        private bool _isYesChecked;
        /// <summary>
        /// Kept opposite to IsNoChecked by ExecuteNotifyToGuardianCommand;
        /// GetAthleteNotificationStatus sets IsNoChecked on its own.
        /// </summary>
        public bool IsYesChecked
        {
            get => _isYesChecked;
            set
            {
                _isYesChecked = value;
                onPropChange(nameof(IsYesChecked));
            }
        }

        private bool _isNoChecked;
        public bool IsNoChecked
        {
            get => _isNoChecked;
            set
            {
                _isNoChecked = value;
                onPropChange(nameof(IsNoChecked));
            }
        }

        private bool _isOneWayMessagesChecked;
        /// <summary>
        /// Kept opposite to IsTwoWayMessagesChecked by ExecuteHasTwoCommunicationCommand.
        /// </summary>
        public bool IsOneWayMessagesChecked
        {
            get => _isOneWayMessagesChecked;
            set
            {
                _isOneWayMessagesChecked = value;
                onPropChange(nameof(IsOneWayMessagesChecked));
            }
        }

        private bool _isTwoWayMessagesChecked;
        public bool IsTwoWayMessagesChecked
        {
            get => _isTwoWayMessagesChecked;
            set
            {
                _isTwoWayMessagesChecked = value;
                onPropChange(nameof(IsTwoWayMessagesChecked));
            }
        }

        private NoteToGuardianDetailsModel _noteToGuardianDetailsModel;
        /// <summary>
        /// The getter creates an empty model on first read, and again after null is assigned, so
        /// reads never return null.
        /// </summary>
        public NoteToGuardianDetailsModel NoteToGuardianDetailsModel { get => _noteToGuardianDetailsModel ?? (_noteToGuardianDetailsModel = new NoteToGuardianDetailsModel()); set { _noteToGuardianDetailsModel = value; onPropChange(nameof(NoteToGuardianDetailsModel)); } }

        private string _atheleteStatusImage;
        /// <summary>
        /// Icon file name set by GetAthleteNotificationStatus; null until a known status arrives.
        /// </summary>
        public string AtheleteStatusImage { get => _atheleteStatusImage; set { _atheleteStatusImage = value; onPropChange(nameof(AtheleteStatusImage)); } }

        private Command<string> _notifyToGuardianCommand;
        public Command<string> NotifyToGuardianCommand => _notifyToGuardianCommand ?? (_notifyToGuardianCommand = new Command<string>(ExecuteNotifyToGuardianCommand));

        /// <summary>
        /// Only "Yes", compared with CommonHelper.AreStringsEqual, selects notifying; any other
        /// argument, including null, selects No. ShowTwoWay is recomputed from the new answer and
        /// AddOrRemoveHeight lets the page resize for the shown or hidden guardian fields.
        /// </summary>
        void ExecuteNotifyToGuardianCommand(string arg)
        {
            if (CommonHelper.AreStringsEqual(arg, "Yes"))
            {
                IsYesChecked = true;
                IsNoChecked = false;
            }
            else
            {
                IsYesChecked = false;
                IsNoChecked = true;
            }
            NotifyToGuardian = IsYesChecked;
            ShowTwoWay = NoteToGuardianDetailsModel.IsTwoWayMessageEnable && NotifyToGuardian;
            if (AddOrRemoveHeight != null) AddOrRemoveHeight();
        }

        private Command<ToggledEventArgs> _showHideInnerNoteMsgCommand;
        public Command<ToggledEventArgs> ShowHideInnerNoteMsgCommand => _showHideInnerNoteMsgCommand ?? (_showHideInnerNoteMsgCommand = new Command<ToggledEventArgs>(ExecuteShowHideInnerNoteMsgCommand));

        /// <summary>
        /// The toggle arguments are ignored; the arrow and the inner note's visibility flip
        /// together on each call.
        /// </summary>
        void ExecuteShowHideInnerNoteMsgCommand(ToggledEventArgs args)
        {
            GuardianInnerNoteArrowRotation = GuardianInnerNoteArrowRotation == 0 ? 180 : 0;
            ShowInnerNote = !ShowInnerNote;
        }

        private Command<ToggledEventArgs> _pdfAttachedCommand;
        public Command<ToggledEventArgs> PdfAttachedCommand => _pdfAttachedCommand ?? (_pdfAttachedCommand = new Command<ToggledEventArgs>(ExecutePdfAttachedCommand));

        /// <summary>
        /// Mirrors the switch's new state into IsPdfAttached.
        /// </summary>
        void ExecutePdfAttachedCommand(ToggledEventArgs args)
        {
            IsPdfAttached = args.Value;
        }

    private Command<string> _hasTwoCommunicationCommand;
    public Command<string> HasTwoCommunicationCommand =>
     _hasTwoCommunicationCommand ??
     (_hasTwoCommunicationCommand = new Command<string>(ExecuteHasTwoCommunicationCommand));

    /// <summary>
    /// "OneWayMessage" selects one-way; any other argument selects two-way, and
    /// EnableTwoWayCommunication follows the two-way choice.
    /// </summary>
    private void ExecuteHasTwoCommunicationCommand(string args)
    {
        if (CommonHelper.AreStringsEqual(args, "OneWayMessage"))
        {
            IsOneWayMessagesChecked = true;
            IsTwoWayMessagesChecked = false;
        }
        else
        {
            IsOneWayMessagesChecked = false;
            IsTwoWayMessagesChecked = true;
        }
        EnableTwoWayCommunication = IsTwoWayMessagesChecked;
    }

    private Command<TextChangedEventArgs> _guardianTextChangedCommand;
    public Command<TextChangedEventArgs> GuardianTextChangedCommand =>
        _guardianTextChangedCommand ??
        (_guardianTextChangedCommand = new Command<TextChangedEventArgs>(ExecuteGuardianTextChangedCommand));

    /// <summary>
    /// Text of 500 characters or more is refused with an alert and NoteToGuardianDesc keeps its
    /// earlier value; e.g. 499 characters are stored and 500 are not.
    /// </summary>
    private void ExecuteGuardianTextChangedCommand(TextChangedEventArgs args)
    {
        if (args.NewTextValue.Length >= 500)
        {
            SimpleAlert($"{AppResources.TheCharacterLimitForAMessageIsX} {500}");
            return;
        }
        NoteToGuardianDesc = args.NewTextValue;
    }

    /// <summary>
    /// Alert only, used by the NoteToGuardianDesc setter after the value is already stored; null or
    /// empty text passes without an alert.
    /// </summary>
    private void CheckGuardianTextLength(string newText)
    {
        if (!string.IsNullOrEmpty(newText) && newText.Length >= 500)
        {
            SimpleAlert($"{AppResources.TheCharacterLimitForAMessageIsX} {500}");
            return;
        }
    }

    private Command<ToggledEventArgs> _threadCloseCheckedChangeCommand;
    public Command<ToggledEventArgs> ThreadCloseCheckedChangeCommand =>
        _threadCloseCheckedChangeCommand ??
        (_threadCloseCheckedChangeCommand = new Command<ToggledEventArgs>(ExecuteThreadCloseCheckedChangeCommand));

    /// <summary>
    /// The thread-close toggle writes straight into the combined closed flag that SaveInjury reads.
    /// </summary>
    private void ExecuteThreadCloseCheckedChangeCommand(ToggledEventArgs args)
    {
        IsMessageThreadOrInjuryClosed = args.Value;
    }


    private ObservableCollection<InjuryRefDetailSelectedPro> _palpations;
    public ObservableCollection<InjuryRefDetailSelectedPro> Palpations
    {
        get { return _palpations; }
        set
        {
            _palpations = value;
            onPropChange(nameof(Palpations));
        }
    }

    private double _palpationArrowRotation;
    public double PalpationArrowRotation
    {
        get { return _palpationArrowRotation; }
        set
        {
            _palpationArrowRotation = value;
            onPropChange(nameof(PalpationArrowRotation));
        }
    }

    private GridLength _palpationLVHeight;
    public GridLength PalpationLVHeight
    {
        get { return _palpationLVHeight; }
        set
        {
            _palpationLVHeight = value;
            onPropChange(nameof(PalpationLVHeight));
        }
    }

    private string _selectedPalpation = Constants.CLICK_TO_SELECT;
    public string SelectedPalpation
    {
        get { return _selectedPalpation; }
        set
        {
            _selectedPalpation = value;
            onPropChange(nameof(SelectedPalpation));
        }
    }

    private Color _selectedPalpationTextColor = AppColors.DISABLE_GRAY_COLOR;
    public Color SelectedPalpationTextColor
    {
        get { return _selectedPalpationTextColor; }
        set
        {
            _selectedPalpationTextColor = value;
            onPropChange(nameof(SelectedPalpationTextColor));
        }
    }

    private double _selectedPalpationRowHeight = RowHeight;
    public double SelectedPalpationRowHeight
    {
        get { return _selectedPalpationRowHeight; }
        set
        {
            _selectedPalpationRowHeight = value;
            onPropChange(nameof(SelectedPalpationRowHeight));
        }
    }

    private bool _selectedPalpationIsNotVisible;
    public bool SelectedPalpationIsNotVisible
    {
        get { return _selectedPalpationIsNotVisible; }
        set
        {
            _selectedPalpationIsNotVisible = value;
            onPropChange(nameof(SelectedPalpationIsNotVisible));
        }
    }

    /// <summary>
    /// Builds the same kind of fresh, unselected list as the other loaders, with an explicit loop
    /// instead of Select.
    /// </summary>
    private void GetPalpations()
    {
        try
        {
            List<InjuryRefDetailSelectedPro> temp = new List<InjuryRefDetailSelectedPro>();

            foreach (var InjuryRefDetail in App.InjuryRefDetailsPro
                .Where(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.PalpationsPro)))
            {
                temp.Add(new InjuryRefDetailSelectedPro(InjuryRefDetail));
            }
            Palpations = new ObservableCollection<InjuryRefDetailSelectedPro>(temp);
        }
        catch (Exception ex)
        {
            App.GlobalLog(ex, NewRelicConstant.EMR_NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_PALPATIONS);
        }
    }

    private ObservableCollection<InjuryRefDetailSelectedPro> _initialTreatments;
    /// <summary>
    /// Each selected item is sent with its IntValue when the optional section is on.
    /// </summary>
    public ObservableCollection<InjuryRefDetailSelectedPro> InitialTreatments
    {
        get { return _initialTreatments; }
        set
        {
            _initialTreatments = value;
            onPropChange(nameof(InitialTreatments));
        }
    }

    private double _initialTreatmentsArrowRotation;
    public double InitialTreatmentsArrowRotation
    {
        get { return _initialTreatmentsArrowRotation; }
        set
        {
            _initialTreatmentsArrowRotation = value;
            onPropChange(nameof(InitialTreatmentsArrowRotation));
        }
    }

    private GridLength _initialTreatmentsLVHeight;
    public GridLength InitialTreatmentsLVHeight
    {
        get { return _initialTreatmentsLVHeight; }
        set
        {
            _initialTreatmentsLVHeight = value;
            onPropChange(nameof(InitialTreatmentsLVHeight));
        }
    }

    private string _selectedInitialTreatments = Constants.CLICK_TO_SELECT;
    public string SelectedInitialTreatments
    {
        get { return _selectedInitialTreatments; }
        set
        {
            _selectedInitialTreatments = value;
            onPropChange(nameof(SelectedInitialTreatments));
        }
    }

    private Color _selectedInitialTreatmentsTextColor = AppColors.DISABLE_GRAY_COLOR;
    public Color SelectedInitialTreatmentsTextColor
    {
        get { return _selectedInitialTreatmentsTextColor; }
        set
        {
            _selectedInitialTreatmentsTextColor = value;
            onPropChange(nameof(SelectedInitialTreatmentsTextColor));
        }
    }

    private double _selectedInitialTreatmentsRowHeight = RowHeight;
    public double SelectedInitialTreatmentsRowHeight
    {
        get { return _selectedInitialTreatmentsRowHeight; }
        set
        {
            _selectedInitialTreatmentsRowHeight = value;
            onPropChange(nameof(SelectedInitialTreatmentsRowHeight));
        }
    }

    private bool _selectedInitialTreatmentsIsNotVisible;
    public bool SelectedInitialTreatmentsIsNotVisible
    {
        get { return _selectedInitialTreatmentsIsNotVisible; }
        set
        {
            _selectedInitialTreatmentsIsNotVisible = value;
            onPropChange(nameof(SelectedInitialTreatmentsIsNotVisible));
        }
    }

    private void GetInitialTreatments()
    {
        try
        {
            InitialTreatments = new ObservableCollection<InjuryRefDetailSelectedPro>(
                        App.InjuryRefDetailsPro
                        .Where(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.InitialTreatmentPro))
                        .Select(o => new InjuryRefDetailSelectedPro(o)));
        }
        catch (Exception ex)
        {
            App.GlobalLog(ex, NewRelicConstant.EMR_NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_INITIAL_TREATMENTS);
        }
    }

    private ObservableCollection<IDValuePairForCB> _referredTo;
    /// <summary>
    /// Filled from the server by GetReferredTo, not from App.InjuryRefDetailsPro, and null until
    /// that response arrives.
    /// </summary>
    public ObservableCollection<IDValuePairForCB> ReferredTo
    {
        get { return _referredTo; }
        set
        {
            _referredTo = value;
            onPropChange(nameof(ReferredTo));
        }
    }

    private double _referredToArrowRotation;
    public double ReferredToArrowRotation
    {
        get { return _referredToArrowRotation; }
        set
        {
            _referredToArrowRotation = value;
            onPropChange(nameof(ReferredToArrowRotation));
        }
    }

    private GridLength _referredToLVHeight;
    public GridLength ReferredToLVHeight
    {
        get { return _referredToLVHeight; }
        set
        {
            _referredToLVHeight = value;
            onPropChange(nameof(ReferredToLVHeight));
        }
    }

    private string _selectedReferredTo = Constants.CLICK_TO_SELECT;
    public string SelectedReferredTo
    {
        get { return _selectedReferredTo; }
        set
        {
            _selectedReferredTo = value;
            onPropChange(nameof(SelectedReferredTo));
        }
    }

    private Color _selectedReferredToTextColor = AppColors.DISABLE_GRAY_COLOR;
    public Color SelectedReferredToTextColor
    {
        get { return _selectedReferredToTextColor; }
        set
        {
            _selectedReferredToTextColor = value;
            onPropChange(nameof(SelectedReferredToTextColor));
        }
    }

    private double _selectedReferredToRowHeight = RowHeight;
    public double SelectedReferredToRowHeight
    {
        get { return _selectedReferredToRowHeight; }
        set
        {
            _selectedReferredToRowHeight = value;
            onPropChange(nameof(SelectedReferredToRowHeight));
        }
    }

    private bool _selectedReferredToIsNotVisible;
    public bool SelectedReferredToIsNotVisible
    {
        get { return _selectedReferredToIsNotVisible; }
        set
        {
            _selectedReferredToIsNotVisible = value;
            onPropChange(nameof(SelectedReferredToIsNotVisible));
        }
    }

    /// <summary>
    /// Loads the district's physician referral options and, for an existing injury, marks the ones
    /// it already has. Offline or with a null response ReferredTo is left as it was.
    /// </summary>
    public async Task GetReferredTo()
    {
        try
        {
            if (await IsInternetAvailableAsync())
            {
                dynamic _result = await AthleteApiCallCoach.Get().PhysicianReferrals(CommonHelper.ConvertToString(App.DistrictGuid));
                if (_result != null)
                {
                    ReferredTo = new ObservableCollection<IDValuePairForCB>(JsonConvert.DeserializeObject<IEnumerable<IDValuePairForCB>>(CommonHelper.ConvertToString(_result)));
                    // Comparing with true treats a missing existing injury as having no referrals;
                    // matching uses a HashSet of saved referral IDs, so a repeated saved ID marks
                    // its option once.
                    if (_existingInjury?.PhysicianReferrals.Any() == true)
                    {
                        var referralIds = _existingInjury.PhysicianReferrals.Select(e => e.PhysicianReferralId).ToHashSet();
                        foreach (var item in ReferredTo.Where(x => referralIds.Contains(x.ID)))
                        {
                            item.IsSelected = true;
                        }
                        SelectedReferredTo = buildSelectedCheckboxesFromSourceAsString(ReferredTo);
                        SelectedReferredToTextColor = CommonHelper.AreStringsEqual(SelectedReferredTo, Constants.CLICK_TO_SELECT) ? AppColors.DISABLE_GRAY_COLOR : AppColors.BLACK_COLOR;
                        SelectedReferredToRowHeight = 30;
                        SelectedReferredToIsNotVisible = false;
                    }

                }
            }
        }
        catch (Exception ex)
        {
            App.GlobalLog(ex, NewRelicConstant.EMR_NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_REFERRED_TO);
        }
    }

    private ObservableCollection<IDValuePairForCB> _referredLocation;
    /// <summary>
    /// Filled from the server by GetReferredLocations and null until that response arrives.
    /// </summary>
    public ObservableCollection<IDValuePairForCB> ReferredLocation
    {
        get { return _referredLocation; }
        set
        {
            _referredLocation = value;
            onPropChange(nameof(ReferredLocation));
        }
    }

    private double _referredLocationArrowRotation;
    public double ReferredLocationArrowRotation
    {
        get { return _referredLocationArrowRotation; }
        set
        {
            _referredLocationArrowRotation = value;
            onPropChange(nameof(ReferredLocationArrowRotation));
        }
    }

    private GridLength _referredLocationLVHeight;
    public GridLength ReferredLocationLVHeight
    {
        get { return _referredLocationLVHeight; }
        set
        {
            _referredLocationLVHeight = value;
            onPropChange(nameof(ReferredLocationLVHeight));
        }
    }

    private string _selectedReferredLocation = Constants.CLICK_TO_SELECT;
    public string SelectedReferredLocation
    {
        get { return _selectedReferredLocation; }
        set
        {
            _selectedReferredLocation = value;
            onPropChange(nameof(SelectedReferredLocation));
        }
    }

    private Color _selectedReferredLocationTextColor = AppColors.DISABLE_GRAY_COLOR;
    public Color SelectedReferredLocationTextColor
    {
        get { return _selectedReferredLocationTextColor; }
        set
        {
            _selectedReferredLocationTextColor = value;
            onPropChange(nameof(SelectedReferredLocationTextColor));
        }
    }

    private double _selectedReferredLocationRowHeight = RowHeight;
    public double SelectedReferredLocationRowHeight
    {
        get { return _selectedReferredLocationRowHeight; }
        set
        {
            _selectedReferredLocationRowHeight = value;
            onPropChange(nameof(SelectedReferredLocationRowHeight));
        }
    }

    private bool _selectedReferredLocationIsNotVisible;
    public bool SelectedReferredLocationIsNotVisible
    {
        get { return _selectedReferredLocationIsNotVisible; }
        set
        {
            _selectedReferredLocationIsNotVisible = value;
            onPropChange(nameof(SelectedReferredLocationIsNotVisible));
        }
    }

    /// <summary>
    /// Facility referral counterpart of GetReferredTo, with the same offline, null and
    /// existing-injury handling.
    /// </summary>
    public async Task GetReferredLocations()
    {
        try
        {
            if (await IsInternetAvailableAsync())
            {
                dynamic _result = await AthleteApiCallCoach.Get().FacilityReferrals(CommonHelper.ConvertToString(App.DistrictGuid));
                if (_result != null)
                {
                    ReferredLocation = new ObservableCollection<IDValuePairForCB>(JsonConvert.DeserializeObject<IEnumerable<IDValuePairForCB>>(CommonHelper.ConvertToString(_result)));
                    if (_existingInjury?.FacilityReferrals.Any() == true)
                    {
                        var referralIds = _existingInjury.FacilityReferrals.Select(e => e.FacilityReferralId)
                    .ToHashSet();

                foreach (var item in ReferredLocation.Where(x => referralIds.Contains(x.ID)))
                {
                    item.IsSelected = true;
                }
                SelectedReferredLocation = buildSelectedCheckboxesFromSourceAsString(ReferredLocation);
                SelectedReferredLocationTextColor = CommonHelper.AreStringsEqual(SelectedReferredLocation, Constants.CLICK_TO_SELECT) ? AppColors.DISABLE_GRAY_COLOR : AppColors.BLACK_COLOR;
                SelectedReferredLocationRowHeight = 30;
                SelectedReferredLocationIsNotVisible = false;
            }
            }
        }
    }
        catch (Exception ex)
        {
            App.GlobalLog(ex, NewRelicConstant.EMR_NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_REFERRED_LOCATIONS);
        }
    }

    private bool _requireSurgery;
    /// <summary>
    /// Also notifies RequireSurgeryText, the Yes/No text derived from it.
    /// </summary>
    public bool RequireSurgery
    {
        get { return _requireSurgery; }
        set
        {
            _requireSurgery = value;
            onPropChange(nameof(RequireSurgery));
            onPropChange(nameof(RequireSurgeryText));
        }
    }

    private bool _playerAbleToParticipate;
    public bool PlayerAbleToParticipate
    {
        get { return _playerAbleToParticipate; }
        set
        {
            _playerAbleToParticipate = value;
            onPropChange(nameof(PlayerAbleToParticipate));
            onPropChange(nameof(PlayerAbleToParticipateText));
        }
    }

    /// <summary>
    /// Yes/No resource text for the two flags; their setters raise the change notices for these.
    /// </summary>
    public string RequireSurgeryText => RequireSurgery == false ? AppResources.No : AppResources.Yes;

    public string PlayerAbleToParticipateText => PlayerAbleToParticipate == false ? AppResources.No : AppResources.Yes;

    private DateTime _estimatedReturnToPlayDate;
    /// <summary>
    /// Sent only when the optional section is on and EstimatedReturnUnknown is false.
    /// </summary>
    public DateTime EstimatedReturnToPlayDate
    {
        get { return _estimatedReturnToPlayDate; }
        set
        {
            _estimatedReturnToPlayDate = value;
            onPropChange(nameof(EstimatedReturnToPlayDate));
        }
    }

    private ObservableCollection<InjuryRefDetail> _followUpPlans;
    /// <summary>
    /// Has no placeholder entry, so an unset SelectedFollowUpPlan is null, which SaveInjury skips.
    /// </summary>
    public ObservableCollection<InjuryRefDetail> FollowUpPlans
    {
        get { return _followUpPlans; }
        set
        {
            _followUpPlans = value;
            onPropChange(nameof(FollowUpPlans));
        }
    }

    private InjuryRefDetail _selectedFollowUpPlan;
    public InjuryRefDetail SelectedFollowUpPlan
    {
        get { return _selectedFollowUpPlan; }
        set
        {
            _selectedFollowUpPlan = value;
            onPropChange(nameof(SelectedFollowUpPlan));
        }
    }

    /// <summary>
    /// Selects the FollowUpPlan entries by comparing the enum header directly.
    /// </summary>
    private void GetFollowUpPlans()
    {
        try
        {
            var data = App.InjuryRefDetailsPro
                .Where(x => x.InjuryRefHeader == LorvaRel.Objects.Enums.InjuryRefHeader.FollowUpPlan);

            FollowUpPlans = new ObservableCollection<InjuryRefDetail>(data);
        }
        catch (Exception ex)
        {
            App.GlobalLog(ex, NewRelicConstant.EMR_NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_FOLLOW_UP_PLANS);
        }
    }

    private ObservableCollection<SpecialTest> _specialTests;
    /// <summary>
    /// A null assignment is ignored, so this setter never stores null. The list height is 61 per
    /// test, e.g. 2 tests give 122; Add and Remove elsewhere bypass the setter and recompute it
    /// themselves.
    /// </summary>
    public ObservableCollection<SpecialTest> SpecialTests
    {
        get { return _specialTests; }
        set
        {
            if (value == null)
                return;
            _specialTests = value;
            onPropChange(nameof(SpecialTests));
            SpecialTestLVRowHeight = value.Count > 0 ? value.Count * 61 : 0;
        }
    }

    private GridLength _specialTestLVRowHeight;
    public GridLength SpecialTestLVRowHeight
    {
        get { return _specialTestLVRowHeight; }
        set
        {
            _specialTestLVRowHeight = value;
            onPropChange(nameof(SpecialTestLVRowHeight));
        }
    }

    private Command _deleteSpTestCommand;
    /// <summary>
    /// Removes a special test after the user confirms; the dialog's title and confirm button both
    /// use AppResources.Confirm. A parameter that is not a SpecialTest is ignored.
    /// </summary>
    public Command DeleteSpTestCommand =>
        _deleteSpTestCommand ??
        (_deleteSpTestCommand = new Command(async (e) =>
        {
            if (e is SpecialTest)
            {
                if (await UserDialogs.Instance.ConfirmAsync(AppResources.PleaseConfirmYouWouldLikeToRemoveThisSpecialTest, AppResources.Confirm, AppResources.Confirm, AppResources.Cancel, default))
                {
                    SpecialTests.Remove(e as SpecialTest);
                    onPropChange(nameof(SpecialTests));
                    SpecialTestLVRowHeight = SpecialTests.Count > 0 ? SpecialTests.Count * 61 : 0;
                }
            }
        }));


    private Command _addSpecialTestCommand;
    /// <summary>
    /// Opens the add-special-test page modally; its callback appends a test with the chosen
    /// reference and the result text. InjuryId and CreatedBy are left unset here and filled when
    /// SaveInjury copies the tests.
    /// </summary>
    public Command AddSpecialTestCommand =>
        _addSpecialTestCommand ??
        (_addSpecialTestCommand = new Command(async () =>
        {
            try
            {
                var sp = new EMRAddSpecialTestPageModel();
                sp.EMRFollowUpAction = new Action<InjuryRefDetail, string>((selectedSpecialTest, testResult) =>
                {
                    SpecialTests.Add(new SpecialTest()
                    {
                        TextValue = testResult,
                        InjuryRefDetailId = selectedSpecialTest.InjuryRefDetailId,
                        RefValue = selectedSpecialTest.PrimaryValue
                    });

                    onPropChange(nameof(SpecialTests));
                    SpecialTestLVRowHeight = SpecialTests.Count > 0 ? SpecialTests.Count * 61 : 0;
                });

                var specialTestPg = new EMRAddSpecialTestPage()
                {
                    BindingContext = sp
                };
                await Navigation.PushModalAsync(specialTestPg);
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.EMR_NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.ADD_SPECIAL_TEST_COMMAND);
            }
        }));

    private string _medicalNoteEntry;
    /// <summary>
    /// After a successful save, non-empty text is posted as a chat message by
    /// CreateMedicalNoteAsync and, when a treatment is added, also stored as that treatment's
    /// medical note.
    /// </summary>
    public string MedicalNoteEntry
    {
        get { return _medicalNoteEntry; }
        set
        {
            _medicalNoteEntry = value;
            onPropChange(nameof(MedicalNoteEntry));
        }
    }

    private string _noteToCochEntry;
    /// <summary>
    /// Sent trimmed as the injury's NoteToCoach; null or empty becomes an empty string.
    /// </summary>
    public string NoteToCochEntry
    {
        get { return _noteToCochEntry; }
        set
        {
            _noteToCochEntry = value;
            onPropChange(nameof(NoteToCochEntry));
        }
    }

    private Command _saveCommand;
    public Command SaveCommand =>
        _saveCommand ??
        (_saveCommand = new Command(async () =>
        {
            await SaveInjury();
        }));

        /// <summary>
        /// Posts MedicalNoteEntry as a CreateInjury message to the given chat, with the sender type
        /// following the app mode. It returns true only when the server's saved message has an ID
        /// other than Guid.Empty, compared as text; offline, a null response or any exception gives
        /// false.
        /// </summary>
        public async Task<bool> CreateMedicalNoteAsync(Guid ChatID, Guid districtId)
        {
            try
            {
                if (await IsInternetAvailableAsync())
                {
                    //Create a new chat message object
                    dynamic newMessage = new
                    {
                        ChatMessage = new ChatMessage
                        {
                            ChatId = ChatID,
                            CreatedByRecipientId = App.CurrentUser.UserGuid,
                            MessageText = MedicalNoteEntry,
                            MessageType = ChatMessageType.CreateInjury,
                            CreatedByRecipientType = App.CurrentAppMode == AppMode.Coach ? ChatRecipientType.Coach : ChatRecipientType.Athlete
                        },
                        DistrictId = districtId
                    };

                    // Convert the model to a JSON string and call the API
                    var response = await ChatApiCallCoach.Get().ChangeChatMessage(JsonConvert.SerializeObject(newMessage));

                    // Check if the response is null and handle error
                    if (response != null)
                    {
                        ChatMessage chatMessageSaved = JsonConvert.DeserializeObject<ChatMessage>(CommonHelper.ConvertToString(response));
                        return !CommonHelper.AreStringsEqual(CommonHelper.ConvertToString(chatMessageSaved.ChatMessageId), CommonHelper.ConvertToString(Guid.Empty));
                    }
                    return false;
                }
                else
                    return false;
            }
            catch (Exception EX)
            {
                App.GlobalLog(EX, NewRelicConstant.EMR_NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.CREATE_MEDICAL_NOTE_ASYNC);
                return false;
            }
        }

        /// <summary>
        /// Validates, builds and posts the injury, then runs the follow-up steps. Offline it does
        /// nothing. Validation runs in two passes, general fields then concussion fields, and each
        /// pass shows one alert listing everything missing and returns before anything is sent.
        /// </summary>
        private async Task SaveInjury()
        {
            try
            {
                if (await IsInternetAvailableAsync())
                {
                    string Message = string.Empty;
                    // Each missing field appends its label and ", ", e.g. no sport and no
                    // mechanism give "Sport, Injury Mechanism, " after
                    // AppResources.TheFollowingFieldsAreRequired. A -1 ID marks a picker's
                    // placeholder as unset.
                    if (SelectedSport == null || SelectedSport.ID == -1)
                        Message += "Sport, ";

                    if (SelectedSurfaceType == null || SelectedSurfaceType.InjuryRefDetailId == -1)
                        Message += "Type of Surface, ";

                    if (SelectedInjuryNature == null || SelectedInjuryNature.InjuryRefDetailId == -1)
                        Message += "Injury Nature, ";

                    if (SelectedWhereInjuryOccurred == null || SelectedWhereInjuryOccurred.InjuryRefDetailId == -1)
                        Message += "Where Injury Occured, ";

                    if (string.IsNullOrEmpty(Mechanism))
                        Message += "Injury Mechanism, ";

                    if (AnatomicalSites.Where(x => x.IsSelected).Count() == 0)
                        Message += "Anatomical Site, ";

                    if (InjuryTypes.Where(x => x.IsSelected).Count() == 0)
                        Message += "Injury Type, ";

                    // The assessment is trimmed before the check, so whitespace-only text counts
                    // as missing when a treatment is being added.
                    CurrentAssessment = CommonHelper.ConvertToTrimString(CurrentAssessment);

                    if (AddTreatmentSelected)
                    {
                        if (string.IsNullOrEmpty(CurrentAssessment))
                            Message += "Current Assessment, ";
                    }

                    if (!string.IsNullOrEmpty(Message))
                    {
                        SimpleAlert(AppResources.TheFollowingFieldsAreRequired + Message);
                        return;
                    }

                    // The First calls in the concussion block further down rely on this pass
                    // having guaranteed one selected item in each radio group and a selected team
                    // level.
                    if (IsConcussion)
                    {
                        Message = string.Empty;

                        if (ConcussionLocList.Where(x => x.IsSelected).Count() == 0)
                            Message += AppResources.ConcussionOccurredAt + ", ";

                        if (LossOfConsciousnessList.Where(x => x.IsSelected).Count() == 0)
                            Message += AppResources.LossOfConsciousness + ", ";
                        else if (CommonHelper.AreStringsEqual(LossOfConsciousnessList.Where(x => x.IsSelected).First().PrimaryValue, "Yes") && SelectedUnconsciousLength == null)
                            Message += AppResources.IfYesHowLongWasAthleteUnconsciousFor + ", ";

                        if (HeadContactItemList.Where(x => x.IsSelected).Count() == 0)
                            Message += AppResources.WhatMadeContactWithAthleteHeadOrNeck + ", ";

                        if (string.IsNullOrEmpty(YearsPlayingSport))
                            Message += AppResources.YearsPlayingSport + ", ";

                        if (SelectedTeamLevel == null)
                            Message += AppResources.TeamLevel + ", ";

                        if (string.IsNullOrEmpty(Height))
                            Message += AppResources.Health + ", ";

                        if (string.IsNullOrEmpty(Weight))
                            Message += AppResources.Weight + ", ";

                        if (string.IsNullOrEmpty(NumberOfConcussions))
                            Message += AppResources.PreviousNumberOfConcussions + ", ";

                        if (MostRecentLossOfConsciousnessRadBtnList.Where(x => x.IsSelected).Count() == 0)
                            Message += AppResources.LossOfConsciousnessInMostRecentPreviousConcussion + ", ";
                        else if (CommonHelper.AreStringsEqual(MostRecentLossOfConsciousnessRadBtnList.Where(x => x.IsSelected).First().PrimaryValue, "Yes"))
                        {
                            if (SelectedMonthOfMostRecentConcussion == null || SelectedYearOfMostRecentConcussion == null)
                                Message += AppResources.IfYesDateOfMostRecentPreviousConcussion + ", ";
                        }

                        if (!string.IsNullOrEmpty(Message))
                        {
                            SimpleAlert(AppResources.TheFollowingFieldsAreRequiredToReportAConcussion + Message);
                            return;
                        }
                    }

                    // A new injury is sent with InjuryID 0; EMR is fixed at 3 and ModeType carries
                    // the current app mode as an integer.
                    var injury = new InjuryInfoPro
                    {
                        InjuryID = _existingInjury != null ? _existingInjury.InjuryID : 0,
                        AthleteID = _student.ID,
                        ModeType = CommonHelper.ConvertToInteger(App.CoachAppMode),
                        EMR = 3,
                    };

                    // Four cases of the unknown flags: unknown date with known time combines today
                    // with InjuryTime; known date with unknown time uses the injury date at 00:00;
                    // both unknown send no date; both known build a full date-time. The unknown
                    // flags are sent with the value in every case.
                    if (InjuryDateUnknown && !InjuryTimeUnknown)
                    {
                        injury.InjuryDateOffset = StaticHelpers.DateAndTimeCombine(DateTime.Now.Date, InjuryTime);
                        injury.InjuryDateUnknown = true;
                        injury.InjuryTimeUnknown = false;
                    }
                    else if (!InjuryDateUnknown && InjuryTimeUnknown)
                    {
                        injury.InjuryDateOffset = StaticHelpers.DateAndTimeCombine(InjuryDate, new TimeSpan());
                        injury.InjuryDateUnknown = false;
                        injury.InjuryTimeUnknown = true;
                    }
                    else if (InjuryDateUnknown && InjuryTimeUnknown)
                    {
                        injury.InjuryDateOffset = null;
                        injury.InjuryDateUnknown = true;
                        injury.InjuryTimeUnknown = true;
                    }
                    else
                    {
                        // When the existing injury's offset text contains "+05:00", the date and
                        // time are added and the resulting DateTime is converted implicitly, which
                        // takes the device's local offset; otherwise
                        // Helpers.Constants.GetDateTimeWithCSTOffSet builds the value. A new
                        // injury has an empty InjuryDateInString and takes the second path.
                        if (InjuryDateInString.Contains("+05:00"))
                        {
                            var dtOffset = InjuryDate + InjuryTime;
                            injury.InjuryDateOffset = dtOffset;
                        }
                        else
                        {
                            injury.InjuryDateOffset = Helpers.Constants.GetDateTimeWithCSTOffSet(InjuryDate, InjuryTime);
                        }
                        injury.InjuryDateUnknown = false;
                        injury.InjuryTimeUnknown = false;
                    }

                    // No null checks are needed here because validation already rejected null or
                    // placeholder selections.
                    injury.SportID = SelectedSport.ID;
                    injury.SurfaceTypeId = SelectedSurfaceType.InjuryRefDetailId;
                    injury.InjuryNatureId = SelectedInjuryNature.InjuryRefDetailId;
                    injury.InjuryOccurredId = SelectedWhereInjuryOccurred.InjuryRefDetailId;
                    injury.Mechanism = Mechanism;
                    injury.ModifiedBy = App.CurrentUser.UserId;
                    // Existing injuries keep their status; new ones are sent as "Open".
                    injury.Status = _existingInjury != null ? _existingInjury.Status : "Open";

                    var listOfRef = new List<InjuryRefXref>();


                    // Within each group the first selected item is flagged PrimaryRecord and later
                    // ones are not, e.g. sites A, B and C give true, false, false; the counter
                    // resets before each group and every row carries InjuryId 0.
                    int primaryCount = 0;
                    foreach (var item in AnatomicalSubSites.Where(x => x.IsSelected))
                    {
                        listOfRef.Add(new InjuryRefXref
                        {
                            InjuryId = 0,
                            InjuryRefDetailId = item.InjuryRefDetailId,
                            InjuryRefHeader = item.InjuryRefHeader,
                            PrimaryRecord = primaryCount == 0,
                            CreatedBy = App.CurrentUser.UserId,
                        });
                        primaryCount = primaryCount + 1;
                    }


                    primaryCount = 0;
                    foreach (var item in AnatomicalSites.Where(x => x.IsSelected))
                    {
                        listOfRef.Add(new InjuryRefXref
                        {
                            InjuryId = 0,
                            InjuryRefDetailId = item.InjuryRefDetailId,
                            InjuryRefHeader = item.InjuryRefHeader,
                            PrimaryRecord = primaryCount == 0,
                            CreatedBy = App.CurrentUser.UserId,
                        });
                        primaryCount = primaryCount + 1;
                    }


                    primaryCount = 0;
                    foreach (var item in InjuryTypes.Where(x => x.IsSelected))
                    {
                        listOfRef.Add(new InjuryRefXref
                        {
                            InjuryId = 0,
                            InjuryRefDetailId = item.InjuryRefDetailId,
                            InjuryRefHeader = item.InjuryRefHeader,
                            PrimaryRecord = primaryCount == 0,
                            CreatedBy = App.CurrentUser.UserId,
                        });
                        primaryCount = primaryCount + 1;
                    }

                    // Optional-section data is added only while the section is on.
                    if (OptionalInjuryFieldsSelected)
                    {
                        primaryCount = 0;
                        foreach (var item in BodySides.Where(x => x.IsSelected))
                        {
                            listOfRef.Add(new InjuryRefXref
                            {
                                InjuryId = 0,
                                InjuryRefDetailId = item.InjuryRefDetailId,
                                InjuryRefHeader = item.InjuryRefHeader,
                                PrimaryRecord = primaryCount == 0,
                                CreatedBy = App.CurrentUser.UserId,
                            });
                            primaryCount = primaryCount + 1;
                        }

                        primaryCount = 0;
                        foreach (var item in Observations.Where(x => x.IsSelected))
                        {
                            listOfRef.Add(new InjuryRefXref
                            {
                                InjuryId = 0,
                                InjuryRefDetailId = item.InjuryRefDetailId,
                                InjuryRefHeader = item.InjuryRefHeader,
                                PrimaryRecord = primaryCount == 0,
                                CreatedBy = App.CurrentUser.UserId,
                            });
                            primaryCount = primaryCount + 1;
                        }


                        primaryCount = 0;
                        foreach (var item in Palpations.Where(x => x.IsSelected))
                        {
                            listOfRef.Add(new InjuryRefXref
                            {
                                InjuryId = 0,
                                InjuryRefDetailId = item.InjuryRefDetailId,
                                InjuryRefHeader = item.InjuryRefHeader,
                                PrimaryRecord = primaryCount == 0,
                                CreatedBy = App.CurrentUser.UserId,
                            });
                            primaryCount = primaryCount + 1;
                        }


                        primaryCount = 0;
                        foreach (var item in InitialTreatments.Where(x => x.IsSelected))
                        {
                            listOfRef.Add(new InjuryRefXref
                            {
                                InjuryId = 0,
                                InjuryRefDetailId = item.InjuryRefDetailId,
                                InjuryRefHeader = item.InjuryRefHeader,
                                PrimaryRecord = primaryCount == 0,
                                CreatedBy = App.CurrentUser.UserId,
                                IntValue = item.IntValue
                            });
                            primaryCount = primaryCount + 1;
                        }

                        // A JSON round trip copies SpecialTests into InjuryRefXref objects,
                        // matching by property name, so edits to the copies leave the bound tests
                        // alone; each copy gets InjuryId 0, the current user and the Special_Tests
                        // header.
                        var copySpecialTests = JsonConvert.DeserializeObject<List<InjuryRefXref>>(JsonConvert.SerializeObject(SpecialTests));

                        foreach (var item in copySpecialTests)
                        {
                            item.InjuryId = 0;
                            item.CreatedBy = App.CurrentUser.UserId;
                            item.InjuryRefHeader = InjuryRefHeader.Special_Tests;
                        }

                        listOfRef.AddRange(copySpecialTests);


                        // Referral options come from server lists, so these loops need ReferredTo
                        // and ReferredLocation to have loaded.
                        List<PhysicianReferral> lstRef = new List<PhysicianReferral>();
                        foreach (var item in ReferredTo.Where(x => x.IsSelected))
                        {
                            lstRef.Add(new PhysicianReferral
                            {
                                PhysicianReferralId = item.ID,
                                InjuryId = 0,
                                CreatedBy = App.CurrentUser.UserId,
                                DoDelete = false
                            });
                        }

                        injury.PhysicianReferrals = lstRef;

                        List<FacilityReferral> lstFac = new List<FacilityReferral>();
                        foreach (var item in ReferredLocation.Where(x => x.IsSelected))
                        {
                            lstFac.Add(new FacilityReferral
                            {
                                FacilityReferralId = item.ID,
                                CreatedBy = App.CurrentUser.UserId,
                            });
                        }

                        injury.FacilityReferrals = lstFac;
                        injury.RequiredSurgery = RequireSurgery;
                        injury.EligibleToParticipate = PlayerAbleToParticipate;

                        // EstimatedReturnUnknown decides between sending null and the picked date.
                        if (EstimatedReturnUnknown)
                            injury.EstimatedReturnDate = null;
                        else
                            injury.EstimatedReturnDate = EstimatedReturnToPlayDate;

                        // A null plan leaves FollowUpPlanID and FollowUpPlan at their defaults.
                        if (SelectedFollowUpPlan != null)
                        {
                            injury.FollowUpPlanID = SelectedFollowUpPlan.InjuryRefDetailId;
                            injury.FollowUpPlan = SelectedFollowUpPlan.PrimaryValue;
                        }
                    }

                    injury.IsConcussion = IsConcussion;

                    // Concussion fields are sent only for a concussion; IsConcussion itself is
                    // sent either way.
                    if (IsConcussion)
                    {
                        injury.ATCEvaldate = FirstEvaluatedDateByAT;
                        if (FirstEvaluatedDateByPhysUnknown)
                            injury.PhysicianEvalDate = null;
                        else
                            injury.PhysicianEvalDate = FirstEvaluatedDateByPhys;

                        injury.ConcussionLocation = ConcussionLocList.Where(x => x.IsSelected).First().InjuryRefDetailId;
                        var currentLossOfCon = LossOfConsciousnessList.Where(x => x.IsSelected).First();
                        injury.LossOfConsciousness = currentLossOfCon.InjuryRefDetailId;
                        // The unconscious length is sent only for a "Yes" answer, for which
                        // validation guaranteed a selection.
                        if (CommonHelper.AreStringsEqual(currentLossOfCon.PrimaryValue, "Yes"))
                        {
                            injury.UnconsciousLength = SelectedUnconsciousLength.InjuryRefDetailId;
                        }

                        // Head contacts join the same reference list as the injury data, with
                        // their own primary flag starting at the first selected contact.
                        primaryCount = 0;
                        foreach (var injurySt in HeadContactItemList.Where(x => x.IsSelected))
                        {
                            listOfRef.Add(new InjuryRefXref
                            {
                                InjuryId = 0,
                                InjuryRefDetailId = injurySt.InjuryRefDetailId,
                                InjuryRefHeader = injurySt.InjuryRefHeader,
                                PrimaryRecord = primaryCount == 0,
                                CreatedBy = App.CurrentUser.UserId,
                            });
                            primaryCount = primaryCount + 1;
                        }

                        injury.WearingHelmet = Helmet;
                        injury.YearsPlayingSport = CommonHelper.ConvertToInteger(Math.Round(Convert.ToDouble(YearsPlayingSport)));
                        injury.TeamLevel = SelectedTeamLevel.InjuryRefDetailId;
                        injury.Height = CommonHelper.ConvertToInteger(Math.Round(Convert.ToDouble(Height)));
                        injury.Weight = CommonHelper.ConvertToInteger(Math.Round(Convert.ToDouble(Weight)));
                        injury.NumberOfConcussions = CommonHelper.ConvertToInteger(Math.Round(Convert.ToDouble(NumberOfConcussions)));

                        var currLossOfConInLastConcussion = MostRecentLossOfConsciousnessRadBtnList.Where(x => x.IsSelected).First();
                        injury.LossOfConInLastConcussion = currLossOfConInLastConcussion.InjuryRefDetailId;

                        if (CommonHelper.AreStringsEqual(currLossOfConInLastConcussion.PrimaryValue, "Yes"))
                        {
                            injury.MostRecentConcussionMonth = SelectedMonthOfMostRecentConcussion.ID;
                            injury.MostRecentConcussionYear = SelectedYearOfMostRecentConcussion.ID;
                        }
                    }

                    // With a guardian notified, the note goes out and two-way communication is on
                    // only if the thread is open and two-way was chosen, e.g. a closed thread
                    // gives false whatever the choice. Without notification the note is empty and
                    // two-way is off; the closed flag is sent either way.
                    if (NotifyToGuardian)
                        injury.twoWayMessengerXref = new TwoWayMessengerXref() { NoteToGuardiansMessage = NoteToGuardianDesc, EnableTwoWayCommunication = !IsMessageThreadOrInjuryClosed && EnableTwoWayCommunication, IsMessageThreadClosed = IsMessageThreadOrInjuryClosed };
                    else
                        injury.twoWayMessengerXref = new TwoWayMessengerXref { NoteToGuardiansMessage = string.Empty, EnableTwoWayCommunication = false, IsMessageThreadClosed = IsMessageThreadOrInjuryClosed };




                    // The guardian note is required only when the thread is open, the guardian
                    // section is shown and the user chose to notify; this check comes after
                    // validation but before anything is sent.
                    if (!IsMessageThreadOrInjuryClosed && ShowGuardianSection && NotifyToGuardian)
                    {
                        if (string.IsNullOrEmpty(NoteToGuardianDesc))
                        {
                            await AlertAsync(AppResources.GuardianNoteFieldIsRequired);
                            HideLoading();
                            return;
                        }
                    }

                    injury.InjuryReferences = listOfRef;
                    injury.CreatedBy = App.CurrentUser.UserId;

                    injury.NoteToCoach = string.IsNullOrEmpty(NoteToCochEntry) ? string.Empty : CommonHelper.ConvertToTrimString(NoteToCochEntry);

                    // The loading indicator shows only around the network call; the validation
                    // alerts above appear without it.
                    ShowLoading();
                    var saveInjuryString = JsonConvert.SerializeObject(injury);
                    dynamic result = await AthleteApiCallCoach.Get().SaveInjuryInformation(saveInjuryString);
                    HideLoading();
                    if (result != null)
                    {
                        // The update message goes out as soon as the server answers, before the
                        // returned InjuryID is checked. WeakReferenceMessenger sends this model as
                        // the message under the string token, so only recipients registered with
                        // that token receive it.
                        var injuryResult = JsonConvert.DeserializeObject<InjuryInfoModel>(CommonHelper.ConvertToString(result));
                        WeakReferenceMessenger.Default.Send<object, string>(this, "EVENT_ON_INJURY_UPDATE");
                        // An InjuryID above 0 marks a successful save; otherwise the user gets
                        // ErrorWhileSavingInjury and stays on the page.
                        if (injuryResult.InjuryID > 0)
                        {
                            // A failed medical note only alerts; the flow continues to the
                            // treatment and the navigation.
                            MedicalNoteEntry = CommonHelper.ConvertToTrimString(MedicalNoteEntry);
                            if (!string.IsNullOrEmpty(MedicalNoteEntry))
                            {
                                ShowLoading();
                                bool chatResult = await CreateMedicalNoteAsync(injuryResult.ChatId, injuryResult.districtId);
                                HideLoading();
                                if (!chatResult)
                                    SimpleAlert(AppResources.ErrorWhileSavingMedicalNote);
                            }

                            // A failed treatment save, signalled by InjuryTreatmentId 0, alerts
                            // and returns before navigation, so the page stays open although the
                            // injury is already saved.
                            if (AddTreatmentSelected)
                            {
                                ShowLoading();
                                var response = await SaveTreatment(injuryResult.InjuryID);
                                HideLoading();
                                if (response.InjuryTreatmentId == 0)
                                {
                                    SimpleAlert(AppResources.ErrorWhileAddingNewTreatment);
                                    return;
                                }
                            }

                            // Navigation after saving depends on the flow: back to the chat, on to
                            // provider selection, or back to the student overview after refreshing
                            // it; any other flow stays on this page.
                            switch (_currentFlow)
                            {
                                case NewInjuryViewModelFlow.FromChatScreen:
                                    await AttachInjuryToChatAndNavigateBackToChatScreen(injuryResult.InjuryGuid);
                                    break;
                                case NewInjuryViewModelFlow.FromNewMessage:
                                    var approvedProviders = await GetApprovedProvidersBySchoolId();
                                    App.Settings.SetAppRatePopupShow(true);
                                    // The provider page is created with its arguments in this
                                    // order: student, flow, parental consent, approved providers
                                    // and the saved injury.
                                    await App.PushPage(App.ViewFactory.CreatePageWithGrid(AppMode.Coach, ".Coach.SelectProvidersPageModel", ".Coach.SelectProvidersPage", true, new object[] { _student, _currentFlow, HaveParentalConsent, approvedProviders, injuryResult }));
                                    break;
                                case NewInjuryViewModelFlow.FromStudentProfile_New:
                                case NewInjuryViewModelFlow.FromStudentProfile_Existing:
                                    // The student overview is found in the navigation stack by
                                    // type name; when present, its Health tab's injury list is
                                    // refreshed and whichever injury overview is selected reloads
                                    // its info and notes before this page pops. Without it, the
                                    // page simply pops.
                                    var page = Navigation.NavigationStack.Where(x => CommonHelper.AreStringsEqual(x.GetType().Name, "NewStudentOverviewPage")).FirstOrDefault();
                                    if (page != null)
                                    {
                                        var vm = page.BindingContext as NewStudentOverviewPageModel;

                                        // GetInjuriesTask is called without await, so the Health
                                        // list may finish refreshing after this page closes.
                                        if (vm._viewList.Count > 0)
                                            ((vm._viewList.Where(x => CommonHelper.AreStringsEqual(x.Key, "Health")).FirstOrDefault().Value).BindingContext as StudentInjuriesTabPageModel).GetInjuriesTask();

                                        if (CommonHelper.AreStringsEqual(vm.SelectedView.GetType().Name, "NewInjuryOverviewPage"))
                                        {
                                            var bindingContext = vm.SelectedView.BindingContext as NewInjuryOverviewPageModel;
                                            await bindingContext.GetInjuryInfo();
                                            await bindingContext.GetMedicalNotes();
                                            await bindingContext.GetCoachNotes();
                                        }

                                        if (CommonHelper.AreStringsEqual(vm.SelectedView.GetType().Name, "EMRNewInjuryOverviewPage"))
                                        {
                                            var bindingContext = vm.SelectedView.BindingContext as EMRNewInjuryOverviewPageModel;
                                            await bindingContext.GetInjuryInfo();
                                            await bindingContext.GetMedicalNotes();
                                            await bindingContext.GetCoachNotes();
                                        }
                                    }
                                    App.Settings.SetAppRatePopupShow(true);
                                    await Pop();
                                    break;
                                default:
                                    break;
                            }
                        }
                        else
                        {
                            SimpleAlert(AppResources.ErrorWhileSavingInjury);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HideLoading();
                App.GlobalLog(ex, NewRelicConstant.EMR_NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.SAVE_INJURY);
            }
        }

    /// <summary>
    /// Returns the school's approved providers for the provider selection page; offline, a null
    /// response or an exception each yield an empty list.
    /// </summary>
    private async Task<List<LorvaRel.Objects.ProviderApproved>> GetApprovedProvidersBySchoolId()
    {
        if (!await IsInternetAvailableAsync())
        {
            return new List<LorvaRel.Objects.ProviderApproved>();
        }
        try
        {
            ShowLoading();
            var response = await ChatApiCallCoach.Get().GetApprovedProvidersBySchoolId(_student.School_ID);

            HideLoading();
            if (response != null)
            {
                return JsonConvert.DeserializeObject<List<LorvaRel.Objects.ProviderApproved>>(CommonHelper.ConvertToString(response));
            }
            else
            {
                return new List<LorvaRel.Objects.ProviderApproved>();
            }
        }
        catch (Exception ex)
        {
            App.GlobalLog(ex, NewRelicConstant.EMR_NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_APPROVED_PROVIDERS_BY_SCHOOL_ID);
            return new List<LorvaRel.Objects.ProviderApproved>();
        }
    }

        #region Methods

        /// <summary>
        /// Attaches the saved injury to the most recent ChatPage's chat, updates that chat page's
        /// model, then trims the navigation stack back to it. A ChatPage must be in the stack;
        /// otherwise the exception is logged and nothing navigates.
        /// </summary>
        private async Task AttachInjuryToChatAndNavigateBackToChatScreen(Guid injuryId)
        {
            try
            {
                if (!await IsInternetAvailableAsync())
                    return;
                ShowLoading();
                var lastChatPageVM = (Navigation.NavigationStack.Where(x => x.GetType().Name.AreStringsEqual("ChatPage")).LastOrDefault().BindingContext as ChatPageModel)!;

                var response = await ChatApiCallCoach.Get().AttachInjuryToGeneralChat(lastChatPageVM.ChatID, injuryId.ConvertToString(), App.CurrentUser.UserGuid.ConvertToString(), _student.AthleteGuid.ConvertToString(), HaveParentalConsent.ConvertToString());

                // A null response gives an empty AthleteAndInjuryMini, so the chat page still
                // receives a non-null StudentInfo.
                var jsonResponse = response is not null ? JsonConvert.DeserializeObject<AthleteAndInjuryMini>(CommonHelper.ConvertToString(response)) : new AthleteAndInjuryMini();

                lastChatPageVM.StudentInfo = jsonResponse;
                lastChatPageVM._haveParentalConsent = HaveParentalConsent;
                lastChatPageVM.RefreshStudentBubleThing();

                var currentNavigationStack = Microsoft.Maui.Controls.Application.Current!.MainPage!.Navigation.NavigationStack;
                var chatPageIndexes = new List<int>();

                for (int i = 0; i < currentNavigationStack.Count; i++)
                {
                    if (currentNavigationStack[i].GetType().Name.AreStringsEqual("ChatPage"))
                    {
                        chatPageIndexes.Add(i);
                    }
                }

                // Pages after the last ChatPage are collected first and removed afterwards, so
                // removal does not shift indexes inside the loop; the top page, this form, is kept
                // and closed by Pop. E.g. stack Home, ChatPage, A, B, this form gives chat index 1
                // and start 2, removes A and B, and Pop returns to ChatPage.
                int lastChatPageIndex = chatPageIndexes.Last() + 1;

                var pagesToRemove = new List<Page>();

                for (; lastChatPageIndex < currentNavigationStack.Count - 1; lastChatPageIndex++)
                {
                    pagesToRemove.Add(currentNavigationStack[lastChatPageIndex]);
                }

                foreach (var page in pagesToRemove)
                {
                    Navigation.RemovePage(page);
                }
                // The chat page's stack and frame heights follow its own ShowStudentInfo state,
                // switching between the max and min constants.
                lastChatPageVM.StudentInfoStackHeight = lastChatPageVM.ShowStudentInfo ? StudentInfoStackMaxHeight : StudentInfoStackMinHeight;
                lastChatPageVM.StudentInfoFrameHeight = lastChatPageVM.ShowStudentInfo ? StudentInfoFrameMaxHeight : StudentInfoFrameMinHeight;
                lastChatPageVM.StudentInfoGridHeight = StudentInfoGridHeight;
                HideLoading();
                App.Settings.SetAppRatePopupShow(true);

                await Pop();
            }
            catch (Exception exc)
            {
                App.GlobalLog(exc, $"{NewRelicConstant.EMR_NEW_INJURY_PAGEMODEL}{NewRelicConstant.DOT}{NewRelicConstant.ATTACH_INJURY_TO_CHAT_AND_NAVIGATE_BACK_TO_CHAT_SCREEN}");
            }
        }

        #endregion
        #region Treatment PROPERTIES

        private GridLength _treatmentSectionRowHeight = 0;
        /// <summary>
        /// Auto while a treatment is being added and 0 otherwise, set by AddTreatmentSelected.
        /// </summary>
        public GridLength TreatmentSectionRowHeight
        {
            get => _treatmentSectionRowHeight;
            set
            {
                _treatmentSectionRowHeight = value;
                onPropChange(nameof(TreatmentSectionRowHeight));
            }
        }

        private bool _addTreatmentSelected;
        /// <summary>
        /// Every change, on or off, clears CurrentAssessment, so toggling the treatment section
        /// discards typed assessment text. Expanded modality or exercise lists trigger
        /// ArrowClickedCmd with "2" or "3"; the section's visibility and height follow the value
        /// and the page is told to re-measure. SaveInjury saves a treatment only while this is
        /// true.
        /// </summary>
        public bool AddTreatmentSelected
        {
            get => _addTreatmentSelected;
            set
            {
                _addTreatmentSelected = value;
                onPropChange(nameof(AddTreatmentSelected));
                CurrentAssessment = string.Empty;

                if (ModalityLVHeight.Value > 0)
                    ArrowClickedCmd?.Execute("2");

                if (TherapeuticExerciseLVHeight.Value > 0)
                    ArrowClickedCmd?.Execute("3");

                if (value)
                {
                    IsOptionalTreatmentFieldsVisible = true;
                    TreatmentSectionRowHeight = GridLength.Auto;
                }
                else
                {
                    IsOptionalTreatmentFieldsVisible = false;
                    TreatmentSectionRowHeight = 0d;
                }

                if (AddOrRemoveHeight != null) AddOrRemoveHeight();
            }
        }

        private string _currentAssessment;
        /// <summary>
        /// Trimmed by SaveInjury and required only when a treatment is added; sent trimmed again as
        /// the treatment's assessment.
        /// </summary>
        public string CurrentAssessment
        {
            get => _currentAssessment;
            set
            {
                _currentAssessment = value;
                onPropChange(nameof(CurrentAssessment));
            }
        }

        private DateTime _treatmentDate;
        /// <summary>
        /// Combined with TreatmentTime in SaveTreatment to form the treatment's date and time.
        /// </summary>
        public DateTime TreatmentDate
        {
            get => _treatmentDate;
            set
            {
                _treatmentDate = value;
                onPropChange(nameof(TreatmentDate));
            }
        }

        private TimeSpan _treatmentTime;
        public TimeSpan TreatmentTime
        {
            get => _treatmentTime;
            set
            {
                _treatmentTime = value;
                onPropChange(nameof(TreatmentTime));
            }
        }

        #endregion
        #region Treatment FUNCTIONS





        /// <summary>
        /// Builds and posts one treatment for the injury just saved. Failure is signalled through
        /// InjuryTreatmentId 0: offline or an exception return a new empty treatment, and a null
        /// response returns the unsent treatment, whose ID is still 0.
        /// </summary>
        private async Task<InjuryTreatmentPro> SaveTreatment(int NewInjuryID)
        {
            try
            {
                if (!await IsInternetAvailableAsync())
                    return new InjuryTreatmentPro();

                var medicalNote = new InjuryTreatmentNote();
                var transferNote = new InjuryTreatmentNote();
                var notes = new List<InjuryTreatmentNote>();

                // TreatmentDate's date plus TreatmentTime gets the device's current UTC offset,
                // e.g. 09:30 on a device at -05:00 becomes 09:30 -05:00.
                var treatment = new InjuryTreatmentPro
                {
                    InjuryTreatmentId = 0,
                    EMR = (int)EMRType.UploadEMR,
                    InjuryTreatmentGuid = Guid.Empty,
                    TreatmentDate = new DateTimeOffset(TreatmentDate.Date + TreatmentTime, DateTimeOffset.Now.Offset),
                    CurrentAssessment = CurrentAssessment.ConvertToTrimString()
                };

                // Two notes are sent with every treatment: the trimmed medical note from
                // MedicalNoteEntry and an empty transfer note.
                medicalNote.InjuryTreatmentNoteId = 0;
                medicalNote.Note = MedicalNoteEntry.ConvertToTrimString();
                medicalNote.NoteType = (int)NoteTypes.MedicalNote;

                transferNote.InjuryTreatmentNoteId = 0;
                transferNote.Note = string.Empty;
                transferNote.NoteType = (int)NoteTypes.TransferNote;

                notes.Add(medicalNote);
                notes.Add(transferNote);

                treatment.Notes = notes;

                var treatmentReferences = new List<InjuryTreatmentRefXrefPro>();

                // Modalities and exercises carry their IntValue; anatomical sites and sub-sites
                // are sent as plain references.
                foreach (var modality in Modalities.Where(x => x.IsSelected))
                {
                    treatmentReferences.Add(new InjuryTreatmentRefXrefPro()
                    {
                        InjuryTreatmentId = 0,
                        InjuryRefDetailId = modality.InjuryRefDetailId,
                        InjuryRefHeader = modality.InjuryRefHeader,
                        CreatedBy = App.CurrentUser.UserId,
                        IntValue = modality.IntValue
                    });
                }

                foreach (var therapeuticExercise in TherapeuticExercises.Where(x => x.IsSelected))
                {
                    treatmentReferences.Add(new InjuryTreatmentRefXrefPro()
                    {
                        InjuryTreatmentId = 0,
                        InjuryRefDetailId = therapeuticExercise.InjuryRefDetailId,
                        InjuryRefHeader = therapeuticExercise.InjuryRefHeader,
                        CreatedBy = App.CurrentUser.UserId,
                        IntValue = therapeuticExercise.IntValue
                    });
                }

                foreach (var anatomicalSite in AnatomicalSites.Where(x => x.IsSelected))
                {
                    treatmentReferences.Add(new InjuryTreatmentRefXrefPro()
                    {
                        InjuryTreatmentId = 0,
                        InjuryRefDetailId = anatomicalSite.InjuryRefDetailId,
                        InjuryRefHeader = anatomicalSite.InjuryRefHeader,
                        CreatedBy = App.CurrentUser.UserId,
                    });
                }
                foreach (var anatomicalSubSite in AnatomicalSubSites.Where(x => x.IsSelected))
                {
                    treatmentReferences.Add(new InjuryTreatmentRefXrefPro()
                    {
                        InjuryTreatmentId = 0,
                        InjuryRefDetailId = anatomicalSubSite.InjuryRefDetailId,
                        InjuryRefHeader = anatomicalSubSite.InjuryRefHeader,
                        CreatedBy = App.CurrentUser.UserId,
                    });
                }

                treatment.TreatmentReferences = treatmentReferences;
                treatment.ModifiedBy = App.CurrentUser.UserId;
                treatment.AthleteId = _student.ID;
                treatment.SportId = SelectedSport.ID;
                treatment.InjuryId = NewInjuryID;
                // Guardian messaging is switched off for the treatment, independent of the
                // injury's guardian settings.
                treatment.twoWayMessengerXref = new TwoWayMessengerXref()
                {
                    NoteToGuardiansMessage = string.Empty,
                    EnableTwoWayCommunication = false,
                    IsMessageThreadClosed = false,
                    NoteToGuardians = false,
                    AttachTheInjuryPdfOverview = false,
                };
                var treatmentResponse = JsonConvert.SerializeObject(treatment);
                var response = await AthleteApiCallCoach.Get().SaveInjuryTreatment(treatmentResponse);


                if (response is not null)
                    treatment = JsonConvert.DeserializeObject<InjuryTreatmentPro>(CommonHelper.ConvertToString(response));
                return treatment;
            }
            catch (Exception exc)
            {
                App.GlobalLog(exc, $"{NewRelicConstant.EMR_NEW_INJURY_PAGEMODEL}{NewRelicConstant.DOT}{NewRelicConstant.SAVE_TREATMENT}");
                return new InjuryTreatmentPro();
            }
        }

        #endregion


        #region Private Methods

        #endregion

    /// <summary>
    /// Parameterless delegate type of AddOrRemoveHeight, which the hosting page handles to
    /// re-measure after sections open or close.
    /// </summary>
    public delegate void EventAction();
}
