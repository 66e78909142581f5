/*
 * Backs a form for recording a new injury, or changing an existing one, for one athlete. The
 * constructor picks titles by flow, seeds defaults, builds pick lists from the app-wide
 * App.InjuryRefDetails cache (GetInjuryRefDetails fills it when empty), starts background loads of
 * sports, referrals and guardian details, and, given an existing injury, marks its stored choices.
 * Multi-select lists are edited on a pushed MultiOptionsPage through ArrowClickedCmd, and their
 * summary text comes from buildSelectedCheckboxesFromSourceAsString. SaveInjury validates, builds
 * an InjuryInfo, posts it, may then post a medical note and a treatment, and navigates by flow.
 * AddOrRemoveHeight tells the page to re-measure when sections open or close.
 */
using System.Collections;
using System.Collections.ObjectModel;
using System.Dynamic;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading.Tasks;
using System.Web;
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Maui.Graphics.Text;
using Newtonsoft.Json;
using Plugin.Firebase.CloudMessaging;
using LorvaRel.Objects;
using LorvaRel.Objects.Enums;
using RalriVio;
using RalriVio.CoachApiCall;
using RalriVio.Enums;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using RalriVio.Models;
using RalriVio.PageModels.Shared;
using NewRelic.MAUI.Plugin;
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using RalriVio.Pages.Coach;
using CommunityToolkit.Maui.Views;
using Acr.UserDialogs;
using LorvaRel.Objects.SignalR;
using AppResources = RalriVio.LanguageResource.AppResources;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using System.Windows.Input;
using Microsoft.AspNetCore.SignalR.Client;
using InjuryRefDetail = LorvaRel.Objects.InjuryRefDetail;

namespace RalriVio.PageModels.Coach;

public partial class NewInjuryPageModel : BasePageModel
{
    /// <summary>
    /// Plain auto-property with no change notification, so a bound view sees only the value present
    /// when it binds; within this class only the constructor's switch on the flow assigns it, and
    /// flows not named in that switch leave it null.
    /// </summary>
    public string PageSubTitle { get; set; }
    /// <summary>
    /// Hides the base member with new; the constructor makes it true only for the FromNewMessage
    /// flow, so the other entry points show no header.
    /// </summary>
    public new bool ShowHeader { get; set; }

    /// <summary>
    /// Backing field for EstimatedReturnUnknown. The constructor starts it true, and while it stays
    /// true SaveInjury sends a null EstimatedReturnDate instead of EstimatedReturnToPlayDate, but
    /// only when the optional injury fields are expanded.
    /// </summary>
    private bool _estimatedReturnUnknown;
    /// <summary>
    /// Fixed for the model's lifetime; it picks the page title and subtitle, whether the
    /// parental-consent row is shown, and which navigation SaveInjury performs after a successful
    /// save.
    /// </summary>
    private NewInjuryViewModelFlow _currentFlow;
    /// <summary>
    /// The athlete the injury belongs to; its ID, School_ID and AthleteGuid feed the sports,
    /// notification-status, provider, chat-attach and save calls, so the constructor refuses a null
    /// value.
    /// </summary>
    private AthleteMobile _student;
    /// <summary>
    /// StudentName, SID and DOB are copied once from the athlete in the constructor and raise no
    /// change notification afterwards.
    /// </summary>
    public string StudentName { get; set; }
    public string SID { get; set; }
    public string DOB { get; set; }
    /// <summary>
    /// Row height for the parental-consent control: RowHeight (30) in the two chat-related flows,
    /// where the consent value is sent along with the injury, and 0 elsewhere so the row collapses.
    /// </summary>
    private GridLength _haveParentalConsentRowHeight;
    /// <summary>
    /// Starts false. AttachInjuryToChatAndNavigateBackToChatScreen sends it as text to the attach
    /// call, puts it in the broadcast payload and copies it to the chat page model; the
    /// FromNewMessage flow passes it to the provider-selection page.
    /// </summary>
    private bool _haveParentalConsent;
    /// <summary>
    /// These three visibility flags mirror IsConcussion, OptionalInjuryFieldsSelected and
    /// AddTreatmentSelected; each is written only by the matching setter in this class.
    /// </summary>
    private bool _isConcussionVisible;
    private bool _isOptionalInjuryFieldsVisible;
    private bool _isOptionalTreatmentFieldsVisible;
    /// <summary>
    /// Label, picker placeholder and star margin for the sport picker, chosen in the constructor
    /// from App.CoachAppMode (Athletics versus any other mode).
    /// </summary>
    private string _sportActivityText;
    private Thickness _sportActivityStarMargin;
    private string _sportActivityPickerText;
    // Message
    private bool _isMessageThreadOrInjuryClosed;
    /// <summary>
    /// Set true by GetGuardianDetails when the guardian details hold any push notification info;
    /// nothing in this class sets it back to false.
    /// </summary>
    private bool _hasGuardianMessages;
    /// <summary>
    /// Loaded from the guardian details' CloseThread value; IsMessageThreadOrInjuryClosed starts
    /// from the same value but can later be toggled on its own.
    /// </summary>
    private bool _isMessageThreadClosed;
    /// <summary>
    /// Turned on when any earlier guardian notification had two-way communication enabled, and
    /// forced off again when the guardian details say two-way messaging is not enabled.
    /// </summary>
    private bool _showThreadClosed;
    /// <summary>
    /// Recomputed as IsTwoWayMessageEnable AND NotifyToGuardian, both when guardian details arrive
    /// and whenever the notify Yes/No choice changes.
    /// </summary>
    private bool _showTwoWay;
    /// <summary>
    /// Starts true; GetAthleteNotificationStatus turns it off when the athlete's status is
    /// no_notification.
    /// </summary>
    private bool _enableGuardian;
    /// <summary>
    /// Backing field for the guardian note text; SaveInjury sends it only when NotifyToGuardian is
    /// on and requires it to be non-empty in one case.
    /// </summary>
    private string _noteToGuardianDesc;
    /// <summary>
    /// Set straight from the PDF toggle's value by PdfAttachedCommand.
    /// </summary>
    bool _isPdfAttached;
    /// <summary>
    /// Set by HasTwoCommunicationCommand, forced false when the guardian side has two-way messaging
    /// off, and ignored by SaveInjury while the thread-or-injury-closed flag is on.
    /// </summary>
    private bool _enableTwoWayCommunication;
    /// <summary>
    /// Null for a new injury. When present it pre-fills the form, supplies the injury ID for
    /// guardian details, preselects the sport and referrals, and keeps its ID and Status on save.
    /// </summary>
    private InjuryInfo _existingInjury;

    /// <summary>
    /// Height in units of each collapsed summary row, and the per-item height of the inline
    /// head-contact list; for example 5 head-contact items open to 5 * 30 = 150.
    /// </summary>
    private const int RowHeight = 30;

    /// <summary>
    /// Left margins for the required-field star beside the sport label: 37 in Athletics mode, 74 in
    /// every other mode, applied as the left edge of a Thickness.
    /// </summary>
    private const int AthleticsLeftThickness = 37;
    private const int LeftThickness = 74;

    /// <summary>
    /// Set while GetInjuryRefDetails is running and cleared in its finally block, so
    /// LoadInjuryRefList does not start a second fetch of the reference cache while one is in
    /// flight.
    /// </summary>
    private bool IsApiLoading = false;


    /// <summary>
    /// Order matters here: pick lists are built before FillOutExistingInjuryInfo searches them, and
    /// the guardian, sport and referral loads run without being awaited, so their results land
    /// after the constructor returns. When the reference cache is already filled, the async void
    /// list builders finish synchronously because their await completes at once.
    /// </summary>
    public NewInjuryPageModel(AthleteMobile student, NewInjuryViewModelFlow flow, InjuryInfo existingInjury = null) : base(false)
    {
        // A null athlete is rejected with a plain Exception, since almost every later step reads
        // from it.
        if (student is null)
        {
            throw new Exception("Student must be provided in the constructor");
        }

        // Going through the property (not the field) also raises the change notification; true
        // means the estimated return date is treated as unknown until the user clears it.
        EstimatedReturnUnknown = true;

        _currentFlow = flow;
        // The header is shown only when arriving from a new message.
        ShowHeader = _currentFlow == NewInjuryViewModelFlow.FromNewMessage;
        IsNotRootPage = true;
        ShowLogo = false;
        ShowTitle = true;
        // Default title; the two student-profile flows overwrite it in the switch below.
        PageTitle = AppResources.NewMessage;
        _student = student;
        StudentName = student.Name;
        SID = student.SID;
        DOB = student.DoBToString;

        // Athletics mode shows the Sport wording and every other mode the Activity wording; the
        // picker placeholder and star margin follow the same test.
        SportActivityText = App.CoachAppMode == ModeType.Athletics ? AppResources.Sport : AppResources.Activity;
        SportActivityPickerText = App.CoachAppMode == ModeType.Athletics ? Constants.SELECT_SPORT : Constants.SELECT_ACTIVITY;
        SportActivityStarMargin = App.CoachAppMode == ModeType.Athletics ? new Thickness(AthleticsLeftThickness, 0, 0, 0) : new Thickness(LeftThickness, 0, 0, 0);

        _existingInjury = existingInjury;

        // The consent row is visible (30) only in FromChatScreen and FromNewMessage, the two flows
        // that send HaveParentalConsent onward.
        HaveParentalConsentRowHeight = flow == NewInjuryViewModelFlow.FromChatScreen || flow == NewInjuryViewModelFlow.FromNewMessage ? RowHeight : 0;
        HaveParentalConsent = false;

        var athleteGuardianId = App.CurrentUser.UserGuid;
        var districtId = App.DistrictID;

        // Chat flows choose a subtitle by whether an existing injury was handed in; profile flows
        // set both title and subtitle to the modify or create wording.
        switch (_currentFlow)
        {
            case NewInjuryViewModelFlow.FromChatScreen:
                PageSubTitle = _existingInjury is null ? AppResources.AttachNewInjury : AppResources.AttachExistingInjury;
                break;
            case NewInjuryViewModelFlow.FromNewMessage:
                PageSubTitle = _existingInjury is null ? AppResources.AttachStudentNewInjury : AppResources.AttachStudentExistingInjury;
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

        // Injury Occurance Section
        InjuryDate = DateTime.Now;
        // Both injury date and time start at the moment the form opens; InjuryTimeString formats
        // the time for display.
        InjuryTime = DateTime.Now.TimeOfDay;
        InjuryDateUnknown = false;
        InjuryTimeUnknown = false;
        // Starting empty means SaveInjury lists Injury Mechanism as missing until the user types
        // something.
        Mechanism = string.Empty;

        // Treatment
        AddTreatmentSelected = false;
        // Treatment fields start empty and at the current date and time; they are only sent when
        // AddTreatmentSelected is on at save time.
        CurrentAssessment = string.Empty;
        TreatmentDate = DateTime.Now;
        TreatmentTime = DateTime.Now.TimeOfDay;
        MedicalNoteEntry = string.Empty;

        // Rotation 0 and height 0 put each expandable list in its collapsed state; the double 0
        // converts implicitly to a GridLength.
        AnatomicalSitesArrowRotation = 0;
        AnatomicalSiteLVHeight = 0;

        InjuryTypeArrowRotation = 0;
        InjuryTypeLVHeight = 0;

        ModalityArrowRotation = 0;
        ModalityLVHeight = 0;

        TherapeuticExerciseArrowRotation = 0;
        TherapeuticExerciseLVHeight = 0;

        // -1 is the page id sent to GetNoteToGuardianDetails for a new injury; GetGuardianDetails
        // replaces it with the existing injury's ID when there is one.
        _pageId = -1;
        // Not awaited. InitGetMethods contains no await of its own, so it runs to its end here,
        // but its three async void builders may finish later if the reference cache has to be
        // fetched first.
        InitGetMethods();

        // Discarding the task lets guardian details load in the background; failures are logged
        // inside GetGuardianDetails.
        _ = GetGuardianDetails();
        // Also not awaited; SportList and SelectedSport are filled when the sports call returns,
        // which is after FillOutExistingInjuryInfo has run.
        getSportsOfSelectedSchool(_student.School_ID);

        // Concussion
        IsConcussion = false;
        // Evaluation dates default to now. Their setters reject a date earlier than InjuryDate's
        // day; now falls on the injury's default day, so the defaults pass.
        FirstEvaluatedDateByAT = DateTime.Now;
        FirstEvaluatedDateByPhysUnknown = false;
        FirstEvaluatedDateByPhys = DateTime.Now;

        // Hidden until a Yes answer for loss of consciousness is tapped or loaded from an existing
        // injury.
        YesForLossOfConsciousnessRowHeight = 0;

        Helmet = false;

        // The chained assignment sets all four text fields to empty; the concussion validation in
        // SaveInjury reports each empty one as missing.
        Height = Weight = NumberOfConcussions = YearsPlayingSport = string.Empty;

        YesForMostRecentConcussionRowHeight = 0;

        // Month IDs 1 to 12 are what SaveInjury sends as MostRecentConcussionMonth and what
        // FillOutExistingInjuryInfo looks up by ID.
        MonthList = new ObservableCollection<IDValuePair>()
        {
            new IDValuePair()
            {
                // Only the ID is stored and sent; the English Value text is what the picker
                // displays.
                ID = 1,
                Value = "January",
            },
            new IDValuePair()
            {
                ID = 2,
                Value = "February",
            },
            new IDValuePair()
            {
                ID = 3,
                Value = "March",
            },
            new IDValuePair()
            {
                ID = 4,
                Value = "April",
            },
            new IDValuePair()
            {
                ID = 5,
                Value = "May",
            },
            new IDValuePair()
            {
                ID = 6,
                Value = "June",
            },
            new IDValuePair()
            {
                ID = 7,
                Value = "July",
            },
            new IDValuePair()
            {
                ID = 8,
                Value = "August",
            },
            new IDValuePair()
            {
                ID = 9,
                Value = "September",
            },
            new IDValuePair()
            {
                ID = 10,
                Value = "October",
            },
            new IDValuePair()
            {
                ID = 11,
                Value = "November",
            },
            new IDValuePair()
            {
                ID = 12,
                Value = "December",
            }
        };

        // Years run from 2000 through the current year inclusive, so the list holds (current year
        // - 1999) entries; each ID is the year itself.
        YearList = new ObservableCollection<IDValuePair>();

        for (int i = 2000; i <= DateTime.Now.Year; i++)
        {
            YearList.Add(new IDValuePair()
            {
                ID = i,
                Value = CommonHelper.ConvertToString(i)
            });
        }

        // Concussion lists are built even when IsConcussion is false, so they exist before an
        // existing injury's answers are marked.
        GetHeadContactItem();
        
        // UnconsciousLength is ordered by SortOrder; team levels come from the TeamLevel_Prefix
        // header.
        GetUnconsciousLength();
        GetTeamLevel();

        // These three lists were already rebuilt by the IsConcussion assignment above; each call
        // replaces the list again with fresh wrappers from the cache.
        GetConcussionLocList();
        GetLossOfConsciousnessList();
        GetMostRecentLossOfConsciousnessRadBtnList();

        // Optional Injury Information
        OptionalInjuryFieldsSelected = false;

        // Player Status
        RequireSurgery = false;
        // Participation defaults to allowed and the estimated return date to now.
        PlayerAbleToParticipate = true;
        EstimatedReturnToPlayDate = DateTime.Now;

        // Initial Treatment

        GetBodySides();

        // Observation, palpation and initial-treatment lists are built synchronously from the
        // cache; BodySides was built just before.
        GetObservations();
        GetPalpations();
        GetInitialTreatments();

        // Referrals
        GetReferredTo();
        // GetReferredTo and GetReferredLocations return tasks that are not awaited; each fetches
        // its list from the API and, for an existing injury, marks the stored referrals when the
        // call returns.
        GetReferredLocations();

        // Follow Up
        GetFollowUpPlans();

        // Each call replaces its list with a new one built from the cache, so only the latest list
        // is bound.
        GetTeamLevel();

        GetHeadContactItem();

        // Special Tests
        SpecialTests = new ObservableCollection<SpecialTest>();

        // Runs after the lists above exist, because it marks items by looking them up in those
        // lists.
        if (_existingInjury != null)
        {
            FillOutExistingInjuryInfo();
        }

        // Note to Guardian
        NotifyToGuardian = false;
        // Guardian controls start enabled; the notification-status call can disable them later.
        EnableGuardian = true;

        // Text Message
        IsYesChecked = false;
        // No starts checked, matching NotifyToGuardian starting false.
        IsNoChecked = true;
    }

    /// <summary>
    /// Fetches the district's reference details into the app-wide App.InjuryRefDetails cache, then
    /// rebuilds every pick list from it. A failure is logged and leaves the cache as it was;
    /// IsApiLoading is cleared in finally whatever happens.
    /// </summary>
    private async Task GetInjuryRefDetails()
    {
        try
        {
            // Offline, nothing is fetched and the cache stays empty, so the next LoadInjuryRefList
            // call tries again.
            if (!await IsInternetAvailableAsync()) return;
            ShowLoading();
            IsApiLoading = true;
            // The district id is sent as text; the raw result is turned back into text and
            // deserialized with Newtonsoft.
            var result = await AthleteApiCallCoach.Get().GetInjuryRefDetails(CommonHelper.ConvertToString(App.DistrictID));
            if (result != null)
            {
                App.InjuryRefDetails
                    = JsonConvert.DeserializeObject<IEnumerable<InjuryRefDetail>>(CommonHelper.ConvertToString(result));

                // An empty or null result leaves the existing lists alone; only a non-empty cache
                // triggers the rebuild.
                if (App.InjuryRefDetails is not null && App.InjuryRefDetails.Count() > 0)
                {
                    // InitValue rebuilds the treatment, referral, follow-up, team-level and
                    // head-contact lists, then InitGetMethods rebuilds the injury-occurrence and
                    // classification lists.
                    await InitValue();
                    await InitGetMethods();
                }
            }
        }
        catch (Exception ex)
        {
            HideLoading();
            App.GlobalLog(ex, NewRelicConstant.NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_INJURY_REF_DETAILS);
            App.GlobalLog(ex);
        }
        finally
        {
            IsApiLoading = false;
        }

        HideLoading();
    }

    /// <summary>
    /// The raw flag for an unknown return date; it only affects the saved value, not the date field
    /// itself.
    /// </summary>
    public bool EstimatedReturnUnknown
    {
        get => _estimatedReturnUnknown;
        set
        {
            _estimatedReturnUnknown = value;
            onPropChange(nameof(EstimatedReturnUnknown));
        }
    }

    public GridLength HaveParentalConsentRowHeight
    {
        get => _haveParentalConsentRowHeight;
        set
        {
            _haveParentalConsentRowHeight = value;
            onPropChange(nameof(HaveParentalConsentRowHeight));
        }
    }

    public bool HaveParentalConsent
    {
        get => _haveParentalConsent;
        set
        {
            _haveParentalConsent = value;
            onPropChange(nameof(HaveParentalConsent));
        }
    }

    public bool IsConcussionVisible
    {
        get => _isConcussionVisible;
        set
        {
            _isConcussionVisible = value;
            onPropChange(nameof(IsConcussionVisible));
        }
    }

    public bool IsOptionalInjuryFieldsVisible
    {
        get => _isOptionalInjuryFieldsVisible;
        set
        {
            _isOptionalInjuryFieldsVisible = value;
            onPropChange(nameof(IsOptionalInjuryFieldsVisible));
        }
    }

    public bool IsOptionalTreatmentFieldsVisible
    {
        get => _isOptionalTreatmentFieldsVisible;
        set
        {
            _isOptionalTreatmentFieldsVisible = value;
            onPropChange(nameof(IsOptionalTreatmentFieldsVisible));
        }
    }

    /// <summary>
    /// Raw text of an existing injury's stored offset. SaveInjury checks it for a particular offset
    /// literal to decide how to rebuild the offset; for a new injury it stays empty.
    /// </summary>
    private string InjuryDateInString = string.Empty;
    private bool _injuryDateUnknown;
    private DateTime _injuryDate;
    private bool _injuryTimeUnknown;
    private TimeSpan _injuryTime;
    private bool _isConcussion;
    /// <summary>
    /// GridLength.Auto while IsConcussion is true and 0 otherwise, so the concussion block
    /// collapses.
    /// </summary>
    private GridLength _concussionFieldsRowHeight;
    private DateTime _firstEvaluatedDateByAT;
    private bool _firstEvaluatedDateByPhysUnknown;
    private DateTime _firstEvaluatedDateByPhys;
    private ObservableCollection<InjuryRefDetailSelected> _concussionLocList;
    private Command _concussionLocTap;
    private Command _showGuardianMessageCommand;

    private ObservableCollection<InjuryRefDetailSelected> _lossOfConsciousnessList;
    private Command _lossOfConsciousnessTap;
    private GridLength _yesForLossOfConsciousnessRowHeight;
    private ObservableCollection<InjuryRefDetail> _unconsciousLengthList;
    private InjuryRefDetail _selectedUnconsciousLength;

    // Head Contact Section
    private ObservableCollection<InjuryRefDetailSelected> _headContactItemList;
    /// <summary>
    /// The head-contact list opens inline rather than on a separate page; rotation 180 means open
    /// and LV height is items times RowHeight.
    /// </summary>
    private double _headContactsArrowRotation;
    private double _headContactLVHeight;
    private bool _selectedHeadContactsIsNotVisible;
    /// <summary>
    /// Every multi-select summary starts as the Constants.CLICK_TO_SELECT placeholder in the
    /// disabled gray with a RowHeight-high row; once something is chosen the text turns black.
    /// </summary>
    private Color _selectedHeadContactsTextColor = AppColors.DISABLE_GRAY_COLOR;
    private string _selectedHeadContacts = Constants.CLICK_TO_SELECT;
    private double _selectedHeadContactRowHeight = RowHeight;
    private bool _helmet;
    private string _yearsPlayingSport;
    private ObservableCollection<InjuryRefDetail> _teamLevelList;
    private InjuryRefDetail _selectedTeamLevel;
    private string _height;
    private string _weight;
    private string _numberOfConcussions;
    private bool _showLossOfConsciousness;
    private bool _hasForMostRecentConcussion;
    private GridLength _yesForMostRecentConcussionRowHeight;
    private ObservableCollection<InjuryRefDetailSelected> _mostRecentLossOfConsciousnessRadBtnList;
    private Command _mostRecentLossOfConsciousnessRadBtnTap;
    private ObservableCollection<IDValuePair> _monthList;
    private ObservableCollection<IDValuePair> _yearList;
    private IDValuePair _selectedMonthOfMostRecentConcussion;
    private IDValuePair _selectedYearOfMostRecentConcussion;
    private ObservableCollection<IDValuePair> _sportList;
    private IDValuePair _selectedSport;
    private bool _sportPickerEnabled;
    private Color _sportPickerBGColor;


    // Injury Occurrence Section
    private ObservableCollection<InjuryRefDetail> _surfaceTypeList;
    /// <summary>
    /// Each single-choice picker's list starts with a -1 placeholder item, and the selected item is
    /// what SaveInjury checks and sends.
    /// </summary>
    private InjuryRefDetail _selectedSurfaceType;
    private ObservableCollection<InjuryRefDetail> _injuryNatureList;
    private InjuryRefDetail _selectedInjuryNature;
    private ObservableCollection<InjuryRefDetail> _whereInjuryOccurredList;
    private InjuryRefDetail _selectedWhereInjuryOccurred;

    // Inner LV taps
    private Command _arrowClickedCmd;
    private Command _lVTapCommand;

    // Optional Injury Information Section
    private ObservableCollection<InjuryRefDetailSelected> _anatomicalSites;
    /// <summary>
    /// Built from the same list as AnatomicalSites, so the two collections share item objects until
    /// AnatomicalSites is replaced by the options page's result.
    /// </summary>
    private ObservableCollection<InjuryRefDetailSelected> _allAnatomicalSites;
    private double _anatomicalSitesArrowRotation;
    private GridLength _anatomicalSiteLVHeight;
    private Color _selectedAnaSitesTextColor = AppColors.DISABLE_GRAY_COLOR;
    private string _selectedAnaSites = Constants.CLICK_TO_SELECT;
    private double _selectedAnaSiteRowHeight = RowHeight;
    private bool _selectedAnaSitesIsNotVisible;

    private ObservableCollection<InjuryRefDetailSelected> _injuryTypes;
    private double _injuryTypeArrowRotation;
    private GridLength _injuryTypeLVHeight;
    private Color _selectedInjuryTypesTextColor = AppColors.DISABLE_GRAY_COLOR;
    private string _selectedInjuryTypes = Constants.CLICK_TO_SELECT;
    private double _selectedInjuryTypesRowHeight = RowHeight;
    private bool _selectedInjuryTypesIsNotVisible;

    private double _modalityArrowRotation;
    private GridLength _modalityLVHeight;
    private Color _selectedModalitiesTextColor = AppColors.DISABLE_GRAY_COLOR;
    private string _selectedModalities = Constants.CLICK_TO_SELECT;
    private double _selectedModalitiesRowHeight = RowHeight;
    private ObservableCollection<InjuryRefDetailSelected> _modalities;
    private bool _selectedModalitiesIsNotVisible;

    private double _therapeuticExerciseArrowRotation;
    private GridLength _therapeuticExerciseLVHeight;
    private Color _selectedTherapeuticExerciseTextColor = AppColors.DISABLE_GRAY_COLOR;
    private string _selectedTherapeuticExercise = Constants.CLICK_TO_SELECT;
    private double _selectedTherapeuticExerciseRowHeight = RowHeight;
    private ObservableCollection<InjuryRefDetailSelected> _therapeuticExercises;
    private bool _selectedTherapeuticExerciseIsNotVisible;

    /// <summary>
    /// Row height of the optional injury block: Auto when OptionalInjuryFieldsSelected is on, 0
    /// otherwise.
    /// </summary>
    private GridLength _additionalInjuryFieldsRowHeight = 0;
    private bool _optionalInjuryFieldsSelected;

    // Initial Treatment Section
    private ObservableCollection<InjuryRefDetailSelected> _bodysides;
    /// <summary>
    /// Body sides, observations, palpations and initial treatments are sent only when the optional
    /// injury fields are expanded at save time.
    /// </summary>
    private double _bodySidesArrowRotation;
    private GridLength _bodySidesLVHeight;
    private Color _selectedBodySidesTextColor = AppColors.DISABLE_GRAY_COLOR;
    private string _selectedBodySides = Constants.CLICK_TO_SELECT;
    private double _selectedBodySidesRowHeight = RowHeight;
    private bool _selectedBodySidesIsNotVisible;

    private ObservableCollection<InjuryRefDetailSelected> _observations;
    private double _observationsArrowRotation;
    private GridLength _observationsLVHeight;
    private Color _selectedObservationsTextColor = AppColors.DISABLE_GRAY_COLOR;
    private string _selectedObservations = Constants.CLICK_TO_SELECT;
    private double _selectedObservationsRowHeight = RowHeight;
    private bool _selectedObservationsIsNotVisible;

    /// <summary>
    /// 0 or 180 degrees for the guardian-note arrows; each toggle flips between the two.
    /// </summary>
    private double _noteToGuardianArrowRotation;
    private double _guardianInnerNoteArrowRotation;

    // Note to guardian section
    private bool _showNoteToGuardians;
    /// <summary>
    /// Guardian note section flags; NotifyToGuardian is the one SaveInjury reads to decide whether
    /// the note is sent.
    /// </summary>
    private bool _showGuardianNote;
    private bool _notifyToGuardian;
    private bool _showInnerNote;
    private bool _showGuardianSection;
    
    /// <summary>
    /// The Yes/No radio pair for notifying guardians; ExecuteNotifyToGuardianCommand keeps exactly
    /// one of them checked.
    /// </summary>
    private bool _isYesChecked;
    private bool _isNoChecked;

    private bool _isOneWayMessagesChecked;
    private bool _isTwoWayMessagesChecked;

    /// <summary>
    /// Guardian details returned by the API; the public property creates an empty one on first read
    /// so callers never get null.
    /// </summary>
    private NoteToGuardianDetailsModel _noteToGuardianDetailsModel;

    private string _atheleteStatusImage;

    private Command<string> _notifyToGuardianCommand;
    private Command<ToggledEventArgs> _showHideInnerNoteMsgCommand;
    private Command<ToggledEventArgs> _pdfAttachedCommand;
    private Command<string> _hasTwoCommunicationCommand;
    private Command<TextChangedEventArgs> _guardianTextChangedCommand;
    private Command<ToggledEventArgs> _threadCloseCheckedChangeCommand;
    

    /// <summary>
    /// Palpation summary fields, following the same text, color, row-height and visibility pattern
    /// as the other multi-selects.
    /// </summary>
    private ObservableCollection<InjuryRefDetailSelected> _palpations;
    private double _palpationArrowRotation;
    private GridLength _palpationLVHeight;
    private Color _selectedPalpationTextColor = AppColors.DISABLE_GRAY_COLOR;
    private string _selectedPalpation = Constants.CLICK_TO_SELECT;
    private double _selectedPalpationRowHeight = RowHeight;
    private bool _selectedPalpationIsNotVisible;

    private ObservableCollection<InjuryRefDetailSelected> _initialTreatments;
    private double _initialTreatmentsArrowRotation;
    private GridLength _initialTreatmentsLVHeight;
    private Color _selectedInitialTreatmentsTextColor = AppColors.DISABLE_GRAY_COLOR;
    private string _selectedInitialTreatments = Constants.CLICK_TO_SELECT;
    private double _selectedInitialTreatmentsRowHeight = RowHeight;
    private bool _selectedInitialTreatmentsIsNotVisible;

    /// <summary>
    /// Referral lists hold IDValuePairForCB items instead of InjuryRefDetailSelected, so their
    /// summaries are built from Value and their options page uses a separate event.
    /// </summary>
    private ObservableCollection<IDValuePairForCB> _referredTo;
    private double _referredToArrowRotation;
    private GridLength _referredToLVHeight;
    private Color _selectedReferredToTextColor = AppColors.DISABLE_GRAY_COLOR;
    private string _selectedReferredTo = Constants.CLICK_TO_SELECT;
    private double _selectedReferredToRowHeight = RowHeight;
    private bool _selectedReferredToIsNotVisible;

    private ObservableCollection<IDValuePairForCB> _referredLocation;
    private double _referredLocationArrowRotation;
    private GridLength _referredLocationLVHeight;
    private Color _selectedReferredLocationTextColor = AppColors.DISABLE_GRAY_COLOR;
    private string _selectedReferredLocation = Constants.CLICK_TO_SELECT;
    private double _selectedReferredLocationRowHeight = RowHeight;
    private bool _selectedReferredLocationIsNotVisible;

    /// <summary>
    /// Player-status fields; SaveInjury sends them only when the optional injury fields are
    /// expanded.
    /// </summary>
    private bool _requireSurgery;
    private bool _playerAbleToParticipate;
    private DateTime _estimatedReturnToPlayDate;

    private ObservableCollection<InjuryRefDetail> _followUpPlans;
    private InjuryRefDetail _selectedFollowUpPlan;
    /// <summary>
    /// Special tests are kept as SpecialTest models and converted to InjuryRefXref records through
    /// JSON at save time.
    /// </summary>
    private ObservableCollection<SpecialTest> _specialTests;
    private GridLength _specialTestLVRowHeight;
    private Command _deleteSpTestCommand;
    private Command _addSpecialTestCommand;
    private string _medicalNoteEntry;
    private string _noteToCochEntry;
    private Command _saveCommand;
    private bool _addTreatmentSelected;
    private string _currentAssessment;
    private DateTime _treatmentDate;
    private TimeSpan _treatmentTime;

    /// <summary>
    /// Raised after a section opens or closes so the page can recompute its height; new hides a
    /// member of the same name on the base class.
    /// </summary>
    public new event EventAction AddOrRemoveHeight;

    public Action<int, int> ScrollTo;

    /// <summary>
    /// Treatment block height: Auto while AddTreatmentSelected is on, 0 when off.
    /// </summary>
    private GridLength _treatmentSectionRowHeight = 0;

        /// <summary>
        /// Builds the injury-occurrence and classification lists from the cache. Nothing is awaited
        /// inside, so the loading indicator is hidden as soon as the calls return, which for the
        /// three async void builders can be before their lists are filled if the cache must be
        /// fetched first.
        /// </summary>
        public async Task InitGetMethods()
        {
            ShowLoading();
            GetSurfaceType();
            GetInjuryNature();
            GetWhereInjuryOccurred();
            GetAnatomicalSites();
            GetInjuryTypes();
            GetModalities();

            GetTherapeuticExercises();

            HideLoading();
        }

        
        /// <summary>
        /// -1 for a new injury, the existing injury's ID otherwise; used only as the page id in the
        /// guardian-details request.
        /// </summary>
        public int _pageId { get; set; }

        /// <summary>
        /// The sport/activity text properties raise change by string name; they are set once in the
        /// constructor.
        /// </summary>
        public string SportActivityText
        {
            get { return _sportActivityText; }
            set
            {
                _sportActivityText = value;
                onPropChange("SportActivityText");
            }
        }

        public Microsoft.Maui.Thickness SportActivityStarMargin
        {
            get { return _sportActivityStarMargin; }
            set
            {
                _sportActivityStarMargin = value;
                onPropChange("SportActivityStarMargin");
            }
        }

        public string SportActivityPickerText
        {
            get { return _sportActivityPickerText; }
            set
            {
                _sportActivityPickerText = value;
                onPropChange("SportActivityPickerText");
            }
        }

        /// <summary>
        /// Combined closed flag: starts from the server's CloseThread, is toggled by
        /// ThreadCloseCheckedChangeCommand, and at save time forces two-way communication off and
        /// skips the guardian-note requirement.
        /// </summary>
        public bool IsMessageThreadOrInjuryClosed
        {
            get
            {
             return _isMessageThreadOrInjuryClosed;   
            }
            set
            {
                _isMessageThreadOrInjuryClosed = value;
                onPropChange("IsMessageThreadOrInjuryClosed");
            }
        }

        public bool HasGuardianMessages
        {
            get
            {
                return _hasGuardianMessages;
            }
            set
            {
                _hasGuardianMessages = value;
                onPropChange("HasGuardianMessages");
            }
        }

        public bool IsMessageThreadClosed
        {
            get
            {
                return _isMessageThreadClosed;
            }
            set
            {
                _isMessageThreadClosed = value;
                onPropChange("IsMessageThreadClosed");
            }
        }

        public bool ShowThreadClosed
        {
            get
            {
                return _showThreadClosed;
            }
            set
            {
                _showThreadClosed = value;
                onPropChange("ShowThreadClosed");
            }
        }

        public bool ShowTwoWay
        {
            get
            {
                return _showTwoWay;
            }
            set
            {
                _showTwoWay = value;
                onPropChange("ShowTwoWay");
            }
        }

        public bool EnableGuardian
        {
            get
            {
                return _enableGuardian;
            }
            set
            {
                _enableGuardian = value;
                onPropChange("EnableGuardian");
            }
        }

        /// <summary>
        /// Storing the value happens before the length check, so text of 500 or more characters is
        /// kept even though an alert is shown.
        /// </summary>
        public string NoteToGuardianDesc
        {
            get
            {
                return _noteToGuardianDesc;
            }
            set
            {
                _noteToGuardianDesc = value;
                // CheckGuardianTextLength only alerts; it does not block or trim the value.
                CheckGuardianTextLength(_noteToGuardianDesc);
                onPropChange("NoteToGuardianDesc");
            }
        }

        /// <summary>
        /// Set from the PDF toggle; SaveInjury does not read it.
        /// </summary>
        public bool IsPdfAttached
        {
            get
            {
                return _isPdfAttached;
            }
            set
            {
                _isPdfAttached = value;
                onPropChange("IsPdfAttached");
            }
        }

        public bool EnableTwoWayCommunication
        {
            get
            {
                return _enableTwoWayCommunication;
            }
            set
            {
                _enableTwoWayCommunication = value;
                onPropChange("EnableTwoWayCommunication");
            }
        }

        /// <summary>
        /// Copies an existing injury into the form. Stored references are matched to list items by
        /// InjuryRefDetailId, mostly with First, so an id missing from a list throws; the catch
        /// logs it and every later field stays at its default. The lists it searches must already
        /// be built by the constructor.
        /// </summary>
        private void FillOutExistingInjuryInfo()
        {
            try
            {
                InjuryDateUnknown = _existingInjury.InjuryDateUnknown;
                InjuryTimeUnknown = _existingInjury.InjuryTimeUnknown;
                NoteToCochEntry = _existingInjury.NoteToCoach;
                // The stored offset is shown in local time, and the time picker takes that local
                // time of day; the raw text is kept for SaveInjury.
                if (_existingInjury.InjuryDateOffset != null)
                {
                    InjuryDateInString = CommonHelper.ConvertToString(_existingInjury.InjuryDateOffset);
                    InjuryDate = _existingInjury.InjuryDateOffset.GetValueOrDefault().LocalDateTime;
                    DateTime t = InjuryDate;
                    InjuryTime = t.TimeOfDay;
                }
                // Setting IsConcussion rebuilds the three concussion radio lists, so the
                // concussion answers must be marked after this assignment or they would land on
                // discarded wrappers.
                IsConcussion = _existingInjury.IsConcussion;

                //section 2
                if (_existingInjury.SurfaceTypeId > 0 && SurfaceTypeList.Count(x => x.InjuryRefDetailId == _existingInjury.SurfaceTypeId) == 1)
                {
                    SelectedSurfaceType = SurfaceTypeList.First(x => x.InjuryRefDetailId == _existingInjury.SurfaceTypeId);
                }
                // Injury nature and where-it-occurred follow the same rule: positive id and
                // exactly one match, else the placeholder stays.
                if (_existingInjury.InjuryNatureId > 0 && InjuryNatureList.Count(x => x.InjuryRefDetailId == _existingInjury.InjuryNatureId) == 1)
                {
                    SelectedInjuryNature = InjuryNatureList.First(x => x.InjuryRefDetailId == _existingInjury.InjuryNatureId);
                }
                if (_existingInjury.InjuryOccurredId > 0 && WhereInjuryOccurredList.Count(x => x.InjuryRefDetailId == _existingInjury.InjuryOccurredId) == 1)
                {
                    SelectedWhereInjuryOccurred = WhereInjuryOccurredList.First(x => x.InjuryRefDetailId == _existingInjury.InjuryOccurredId);
                }

                // Anatomical sites: every referenced item is marked, then the summary text, its
                // color, its row height of 30 and its visibility are refreshed to show the
                // choices.
                if (_existingInjury.InjuryReferences.Count(x => x.InjuryRefHeader == InjuryRefHeader.Anatomical_Site_of_Injury) > 0)
                {
                    foreach (var ana in _existingInjury.InjuryReferences.Where(x => x.InjuryRefHeader == InjuryRefHeader.Anatomical_Site_of_Injury).ToList())
                    {
                        AnatomicalSites.First(x => x.InjuryRefDetailId == ana.InjuryRefDetailId).IsSelected = true;
                    }
                    SelectedAnaSites = buildSelectedCheckboxesFromSourceAsString(AnatomicalSites);
                    SelectedAnaSitesTextColor = CommonHelper.AreStringsEqual(SelectedAnaSites, Constants.CLICK_TO_SELECT) ? AppColors.DISABLE_GRAY_COLOR : AppColors.BLACK_COLOR;
                    SelectedAnaSiteRowHeight = 30;
                    SelectedAnaSitesIsNotVisible = false;
                }
                // Injury types follow the same pattern as anatomical sites.
                if (_existingInjury.InjuryReferences.Count(x => x.InjuryRefHeader == InjuryRefHeader.Type_of_Injury) > 0)
                {
                    foreach (var inj in _existingInjury.InjuryReferences.Where(x => x.InjuryRefHeader == InjuryRefHeader.Type_of_Injury).ToList())
                    {
                        InjuryTypes.First(x => x.InjuryRefDetailId == inj.InjuryRefDetailId).IsSelected = true;
                    }
                    SelectedInjuryTypes = buildSelectedCheckboxesFromSourceAsString(InjuryTypes);
                    SelectedInjuryTypesTextColor = CommonHelper.AreStringsEqual(SelectedInjuryTypes, Constants.CLICK_TO_SELECT) ? AppColors.DISABLE_GRAY_COLOR : AppColors.BLACK_COLOR;
                    SelectedInjuryTypesRowHeight = 30;
                    SelectedInjuryTypesIsNotVisible = false;
                }
                // Mechanism is copied as stored; a null value counts as empty in SaveInjury's
                // required-field check.
                Mechanism = _existingInjury.Mechanism;

                //section 3
                if (IsConcussion)
                {
                    // A missing trainer date becomes DateTime's default value. The setter compares
                    // it with InjuryDate's day; an earlier date raises the alert and leaves the
                    // field at its constructor default of now.
                    FirstEvaluatedDateByAT = _existingInjury.ATCEvaldate.GetValueOrDefault();

                    //FirstEvaluatedDateByPhys
                    if (_existingInjury.PhysicianEvalDate == null)
                    {
                        FirstEvaluatedDateByPhysUnknown = true;
                        FirstEvaluatedDateByPhys = DateTime.Now;
                    }
                    else
                    {
                        FirstEvaluatedDateByPhysUnknown = false;
                        FirstEvaluatedDateByPhys = _existingInjury.PhysicianEvalDate.GetValueOrDefault();
                    }

                    // Exactly one concussion location is marked, matching the single-choice radio
                    // behavior of ConcussionLocTap.
                    ConcussionLocList.First(x => x.InjuryRefDetailId == _existingInjury.ConcussionLocation).IsSelected = true;
                    // The loss-of-consciousness answer is marked; when its text equals Yes the
                    // unconscious-length picker is selected and its row opened with Auto height.
                    var selectedLoc = LossOfConsciousnessList.First(x => x.InjuryRefDetailId == _existingInjury.LossOfConsciousness);
                    selectedLoc.IsSelected = true;
                    if (CommonHelper.AreStringsEqual(selectedLoc.PrimaryValue, "Yes"))
                    {
                        SelectedUnconsciousLength = UnconsciousLengthList.First(x => x.InjuryRefDetailId == _existingInjury.UnconsciousLength);
                        YesForLossOfConsciousnessRowHeight = Microsoft.Maui.GridLength.Auto;
                    }

                    // Head contacts are multi-choice, so every stored one is marked before the
                    // summary is rebuilt.
                    if (_existingInjury.InjuryReferences.Count(x => x.InjuryRefHeader == InjuryRefHeader.Person_Contacted_Head) > 0)
                    {
                        foreach (var hc in _existingInjury.InjuryReferences.Where(x => x.InjuryRefHeader == InjuryRefHeader.Person_Contacted_Head).ToList())
                        {
                            HeadContactItemList.First(x => x.InjuryRefDetailId == hc.InjuryRefDetailId).IsSelected = true;
                        }
                        SelectedHeadContacts = buildSelectedCheckboxesFromSourceAsString(HeadContactItemList);
                        SelectedHeadContactsTextColor = CommonHelper.AreStringsEqual(SelectedHeadContacts, Constants.CLICK_TO_SELECT) ? AppColors.DISABLE_GRAY_COLOR : AppColors.BLACK_COLOR;
                        SelectedHeadContactRowHeight = 30;
                        SelectedHeadContactsIsNotVisible = false;
                    }

                    // Numeric answers are turned into strings for the entry fields; SaveInjury
                    // parses them back.
                    Helmet = _existingInjury.WearingHelmet;
                    YearsPlayingSport = CommonHelper.ConvertToString(_existingInjury.YearsPlayingSport);
                    // Team level uses First, so a stored id not in TeamLevelList throws and ends
                    // the fill-out.
                    SelectedTeamLevel = TeamLevelList.First(x => x.InjuryRefDetailId == _existingInjury.TeamLevel);
                    Height = CommonHelper.ConvertToString(_existingInjury.Height);
                    Weight = CommonHelper.ConvertToString(_existingInjury.Weight);
                    NumberOfConcussions = CommonHelper.ConvertToString(_existingInjury.NumberOfConcussions);
                    
                    // Same Yes test as above for the previous concussion; Yes also selects its
                    // month and year by ID and opens their row.
                    var selectedConc = MostRecentLossOfConsciousnessRadBtnList.First(x => x.InjuryRefDetailId == _existingInjury.LossOfConInLastConcussion);
                    selectedConc.IsSelected = true;
                    if (CommonHelper.AreStringsEqual(selectedConc.PrimaryValue, "Yes"))
                    {
                        SelectedMonthOfMostRecentConcussion = MonthList.First(x => x.ID == _existingInjury.MostRecentConcussionMonth);
                        SelectedYearOfMostRecentConcussion = YearList.First(x => x.ID == _existingInjury.MostRecentConcussionYear);
                        YesForMostRecentConcussionRowHeight = Microsoft.Maui.GridLength.Auto;
                    }
                }

                // section 4

                OptionalInjuryFieldsSelected = true;
                // Body sides, observations, palpations and initial treatments are restored with
                // the same mark-then-summarize pattern.
                if (_existingInjury.InjuryReferences.Count(x => x.InjuryRefHeader == InjuryRefHeader.Body_Side) > 0)
                {
                    foreach (var bs in _existingInjury.InjuryReferences.Where(x => x.InjuryRefHeader == InjuryRefHeader.Body_Side).ToList())
                    {
                        BodySides.First(x => x.InjuryRefDetailId == bs.InjuryRefDetailId).IsSelected = true;
                    }
                    SelectedBodySides = buildSelectedCheckboxesFromSourceAsString(BodySides);
                    SelectedBodySidesTextColor = CommonHelper.AreStringsEqual(SelectedBodySides, Constants.CLICK_TO_SELECT) ? AppColors.DISABLE_GRAY_COLOR : AppColors.BLACK_COLOR;
                    SelectedBodySidesRowHeight = 30;
                    SelectedBodySidesIsNotVisible = false;
                }
                if (_existingInjury.InjuryReferences.Count(x => x.InjuryRefHeader == InjuryRefHeader.Observations) > 0)
                {
                    foreach (var obs in _existingInjury.InjuryReferences.Where(x => x.InjuryRefHeader == InjuryRefHeader.Observations).ToList())
                    {
                        Observations.First(x => x.InjuryRefDetailId == obs.InjuryRefDetailId).IsSelected = true;
                    }
                    SelectedObservations = buildSelectedCheckboxesFromSourceAsString(Observations);
                    SelectedObservationsTextColor = CommonHelper.AreStringsEqual(SelectedObservations, Constants.CLICK_TO_SELECT) ? AppColors.DISABLE_GRAY_COLOR : AppColors.BLACK_COLOR;
                    SelectedObservationsRowHeight = 30;
                    SelectedObservationsIsNotVisible = false;
                }
                if (_existingInjury.InjuryReferences.Count(x => x.InjuryRefHeader == InjuryRefHeader.Palpations) > 0)
                {
                    foreach (var p in _existingInjury.InjuryReferences.Where(x => x.InjuryRefHeader == InjuryRefHeader.Palpations).ToList())
                    {
                        Palpations.First(x => x.InjuryRefDetailId == p.InjuryRefDetailId).IsSelected = true;
                    }
                    SelectedPalpation = buildSelectedCheckboxesFromSourceAsString(Palpations);
                    SelectedPalpationTextColor = CommonHelper.AreStringsEqual(SelectedPalpation, Constants.CLICK_TO_SELECT) ? AppColors.DISABLE_GRAY_COLOR : AppColors.BLACK_COLOR;
                    SelectedPalpationRowHeight = 30;
                    SelectedPalpationIsNotVisible = false;
                }
                if (_existingInjury.InjuryReferences.Count(x => x.InjuryRefHeader == InjuryRefHeader.Initial_treatments) > 0)
                {
                    foreach (var it in _existingInjury.InjuryReferences.Where(x => x.InjuryRefHeader == InjuryRefHeader.Initial_treatments).ToList())
                    {
                        InitialTreatments.First(x => x.InjuryRefDetailId == it.InjuryRefDetailId).IsSelected = true;
                    }
                    SelectedInitialTreatments = buildSelectedCheckboxesFromSourceAsString(InitialTreatments);
                    SelectedInitialTreatmentsTextColor = CommonHelper.AreStringsEqual(SelectedInitialTreatments, Constants.CLICK_TO_SELECT) ? AppColors.DISABLE_GRAY_COLOR : AppColors.BLACK_COLOR;
                    SelectedInitialTreatmentsRowHeight = 30;
                    SelectedInitialTreatmentsIsNotVisible = false;
                }

                RequireSurgery = _existingInjury.RequiredSurgery;
                PlayerAbleToParticipate = _existingInjury.EligibleToParticipate;
                if (_existingInjury.EstimatedReturnDate.HasValue)
                {
                    EstimatedReturnToPlayDate = _existingInjury.EstimatedReturnDate.GetValueOrDefault();
                }
                // FirstOrDefault here, so a follow-up plan id not in the list leaves no plan
                // selected instead of throwing.
                if (_existingInjury.FollowUpPlanID > 0)
                {
                    SelectedFollowUpPlan = FollowUpPlans.FirstOrDefault(x => x.InjuryRefDetailId == _existingInjury.FollowUpPlanID);
                }
                // Each stored special test becomes a SpecialTest tied to the existing injury's ID.
                if (_existingInjury.InjuryReferences.Count(x => x.InjuryRefHeader == InjuryRefHeader.Special_Tests) > 0)
                {
                    foreach (var obj in _existingInjury.InjuryReferences
                        .Where(x => x.InjuryRefHeader == InjuryRefHeader.Special_Tests).ToList())
                    {
                        SpecialTests.Add(new Models.SpecialTest
                        {
                            TextValue = obj.TextValue,
                            RefValue = obj.RefValue,
                            InjuryRefDetailId = obj.InjuryRefDetailId,
                            InjuryId = _existingInjury.InjuryID,
                            CreatedBy = obj.CreatedBy,
                            InjuryRefHeader = obj.InjuryRefHeader
                        });
                    }
                    // Adding to the collection does not raise a change for the property itself, so
                    // it is raised by name.
                    onPropChange("SpecialTests");
                    // Each special test row is 61 units high, so 3 tests give 183 and none gives
                    // 0.
                    SpecialTestLVRowHeight = SpecialTests.Count > 0 ? (SpecialTests.Count * 61) : 0;
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.FILL_OUT_EXISTING_INJURY_INFO);
            }
        }

        /// <summary>
        /// InjuryDateEnabled is computed from this flag, so its change is raised here too.
        /// </summary>
        public bool InjuryDateUnknown
        {
            get { return _injuryDateUnknown; }
            set
            {
                _injuryDateUnknown = value;
                onPropChange("InjuryDateUnknown");
                onPropChange("InjuryDateEnabled");
            }
        }

        public bool InjuryDateEnabled
        {
            get { return !InjuryDateUnknown; }
        }

        /// <summary>
        /// Holds the picker's date; when the date is known SaveInjury combines it with InjuryTime.
        /// </summary>
        public DateTime InjuryDate
        {
            get { return _injuryDate; }
            set
            {
                _injuryDate = value;
                onPropChange("InjuryDate");
            }
        }

        /// <summary>
        /// InjuryTimeEnabled is computed from this flag, so its change is raised here too.
        /// </summary>
        public bool InjuryTimeUnknown
        {
            get { return _injuryTimeUnknown; }
            set
            {
                _injuryTimeUnknown = value;
                onPropChange("InjuryTimeUnknown");
                onPropChange("InjuryTimeEnabled");
            }
        }

        public bool InjuryTimeEnabled
        {
            get { return !InjuryTimeUnknown; }
        }

        /// <summary>
        /// InjuryTimeString is computed from this value, so its change is raised alongside.
        /// </summary>
        public TimeSpan InjuryTime
        {
            get { return _injuryTime; }
            set
            {
                _injuryTime = value;
                onPropChange("InjuryTime");
                onPropChange("InjuryTimeString");
            }
        }

        /// <summary>
        /// Places the time's hours, minutes and seconds on today's date only to format them; "hh:mm
        /// tt" gives a 12-hour clock, so 14:05 shows as 02:05 with the afternoon designator.
        /// </summary>
        public string InjuryTimeString
        {
            get
            {
                return new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, InjuryTime.Hours, InjuryTime.Minutes, InjuryTime.Seconds).ToString("hh:mm tt");
            }
        }

        #region Properties

        /// <summary>
        /// Turning the concussion flag on or off collapses the head-contact list if it is open,
        /// rebuilds the concussion radio lists, shows or hides the concussion block and asks the
        /// page to re-measure.
        /// </summary>
        public bool IsConcussion
        {
            get { return _isConcussion; }
            set
            {
                _isConcussion = value;
                onPropChange("IsConcussion");
                onPropChange("IsConcussionText");

                // Code 100 toggles the inline head-contact list, so executing it while the list is
                // open closes it; the command first checks connectivity, so the close can come
                // after this setter returns.
                if(HeadContactLVHeight > 0)
                {
                    ArrowClickedCmd?.Execute("100");
                }

                IsConcussionVisible = value is true ? true : false;

                // The rebuilt lists are new wrapper objects, so marks made on the old wrappers are
                // no longer in the lists.
                GetLossOfConsciousnessList();
                GetConcussionLocList();
                GetMostRecentLossOfConsciousnessRadBtnList();
                ConcussionFieldsRowHeight = value is true ? GridLength.Auto : 0;
                AddOrRemoveHeight?.Invoke();
            }
        }

        public string IsConcussionText
        {
            get => IsConcussion is false ? AppResources.No : AppResources.Yes;
        }

        public GridLength ConcussionFieldsRowHeight
        {
            get { return _concussionFieldsRowHeight; }
            set
            {
                _concussionFieldsRowHeight = value;
                onPropChange("ConcussionFieldsRowHeight");
            }
        }

        /// <summary>
        /// The trainer's evaluation date may not be earlier than the injury's day while the injury
        /// date is known. For example, an injury on day 10 and a chosen day of 9 shows the alert
        /// and keeps the old value.
        /// </summary>
        public DateTime FirstEvaluatedDateByAT
        {
            get => _firstEvaluatedDateByAT;
            set
            {
                if (InjuryDateUnknown is false)
                {
                    if (value.Date < InjuryDate.Date)
                    {
                        SimpleAlert(AppResources.DateFirstEvaluatedByATMUSTBeOnOrAfterDateOfInjury);
                        return;
                    }
                }

                
                _firstEvaluatedDateByAT = value;
                onPropChange("FirstEvaluatedDateByAT");
            }
        }

        /// <summary>
        /// An unknown injury date gives INJURY_DATE_UNKNOWN; an evaluation earlier than the
        /// injury's day gives PICKER_ENABLE_COLOR; anything else gives INJURY_DATE_UNKNOWN. No
        /// setter in this class raises a change for it.
        /// </summary>
        public Color FirstEvaluatedDateByATTextColor 
        {
            get
            {
                if(InjuryDateUnknown is true)
                    return AppColors.INJURY_DATE_UNKNOWN;

                if(FirstEvaluatedDateByAT < InjuryDate.Date)
                    return AppColors.PICKER_ENABLE_COLOR;

                return AppColors.INJURY_DATE_UNKNOWN;
            }
        }

        /// <summary>
        /// Raising FirstEvaluatedDateByPhysVisible too keeps the picker hidden while the physician
        /// date is unknown.
        /// </summary>
        public bool FirstEvaluatedDateByPhysUnknown
        {
            get => _firstEvaluatedDateByPhysUnknown;
            set
            {
                _firstEvaluatedDateByPhysUnknown = value;
                onPropChange("FirstEvaluatedDateByPhysUnknown");
                onPropChange("FirstEvaluatedDateByPhysVisible");
            }
        }

        public bool FirstEvaluatedDateByPhysVisible
        {
            get => !FirstEvaluatedDateByPhysUnknown;
        }

        public DateTime FirstEvaluatedDateByPhys
        {
            get => _firstEvaluatedDateByPhys;
            set
            {
                // As with the trainer's date, the check applies only while the injury date is
                // known. A rejected value is not stored.
                if (InjuryDateUnknown is false && value.Date < InjuryDate.Date)
                {
                    SimpleAlert(AppResources.DateFirstEvaluatedByPhysicianMUSTBeOnOrAfterDateOfInjury);
                    return;
                }

                _firstEvaluatedDateByPhys = value;
                onPropChange("FirstEvaluatedDateByPhys");
            }
        }

        public ObservableCollection<InjuryRefDetailSelected> ConcussionLocList
        {
            get => _concussionLocList;
            set
            {
                _concussionLocList = value;
                onPropChange("ConcussionLocList");
            }
        }

        /// <summary>
        /// Single-choice behavior for concussion location: every item is cleared, then the tapped
        /// one is marked. The parameter must be an InjuryRefDetailSelected.
        /// </summary>
        public Command ConcussionLocTap
        {
            get
            {
                // The command is created on first read and reused afterwards.
                _concussionLocTap = _concussionLocTap ?? new Command((e) =>
                                    {
                                        InjuryRefDetailSelected tappedData = e as InjuryRefDetailSelected;
                                        foreach (var item in ConcussionLocList)
                                        {
                                            item.IsSelected = false;
                                        }
                                        tappedData.IsSelected = true;
                                    });
                return _concussionLocTap;
            }
        }

        /// <summary>
        /// Shows a fixed notice; the alert's task is not awaited.
        /// </summary>
        public Command ShowGuardianMessageCommand
        {
            get
            {
                _showGuardianMessageCommand = _showGuardianMessageCommand ?? new Command((e) => 
                                            {
                                                Application.Current.MainPage.DisplayAlert("Coming Soon",
                                                                                          "Message to Guardian is currently under Development.", 
                                                                                          AppResources.Ok);
                                            });
                return _showGuardianMessageCommand;
            }
        }

        /// <summary>
        /// Wraps each Brain_Location reference detail for selection, in cache order, and replaces
        /// the bound list.
        /// </summary>
        private void GetConcussionLocList()
        {
            var concussionLocList = new ObservableCollection<InjuryRefDetailSelected>();
            foreach (var detail in App.InjuryRefDetails.Where(x => x.InjuryRefHeader == InjuryRefHeader.Brain_Location))
            {
                concussionLocList.Add(new InjuryRefDetailSelected(detail));
            }

            ConcussionLocList = concussionLocList;
        }


        public ObservableCollection<InjuryRefDetailSelected> LossOfConsciousnessList
        {
            get => _lossOfConsciousnessList;
            set
            {
                _lossOfConsciousnessList = value;
                onPropChange("LossOfConsciousnessList");
            }
        }

        /// <summary>
        /// Same single-choice pattern as ConcussionLocTap; a tapped Yes also opens the
        /// unconscious-length row, any other answer closes it.
        /// </summary>
        public Command LossOfConsciousnessTap
        {
            get
            {
                _lossOfConsciousnessTap = _lossOfConsciousnessTap ?? new Command((e) =>
                                            {
                                                InjuryRefDetailSelected tappedData = e as InjuryRefDetailSelected;
                                                foreach (var item in LossOfConsciousnessList)
                                                {
                                                    item.IsSelected = false;
                                                }
                                                tappedData.IsSelected = true;

                                                // The match is on the PrimaryValue text Yes, not on
                                                // an id.
                                                if(CommonHelper.AreStringsEqual(tappedData.PrimaryValue, "Yes"))
                                                {
                                                    YesForLossOfConsciousnessRowHeight = GridLength.Auto;
                                                    ShowLossOfConsciousness = true;
                                                }
                                                else 
                                                {
                                                    YesForLossOfConsciousnessRowHeight = 0;
                                                    ShowLossOfConsciousness = false;
                                                }
                                            });
                return _lossOfConsciousnessTap;
            }
        }

        /// <summary>
        /// Wraps each Loss_of_Consciousness detail and orders them descending by PrimaryValue, so
        /// with the values Yes and No, Yes is listed first.
        /// </summary>
        private void GetLossOfConsciousnessList()
        {
            try
            {
                var loc = new List<InjuryRefDetailSelected>();
                foreach (var detail in App.InjuryRefDetails.Where(x => x.InjuryRefHeader == InjuryRefHeader.Loss_of_Consciousness))
                {
                    loc.Add(new InjuryRefDetailSelected(detail));
                }

                LossOfConsciousnessList = new ObservableCollection<InjuryRefDetailSelected>(loc.OrderByDescending(x => x.PrimaryValue).ToList());
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex,NewRelicConstant.NEW_INJURY_PAGEMODEL 
                                + NewRelicConstant.DOT 
                                + NewRelicConstant.GET_LOSS_OF_CONSCIOUSNESS_LIST);
            }
        }

        
        public GridLength YesForLossOfConsciousnessRowHeight
        {
            get => _yesForLossOfConsciousnessRowHeight;
            set
            {
                _yesForLossOfConsciousnessRowHeight = value;
                onPropChange("YesForLossOfConsciousnessRowHeight");
            }
        }

        public ObservableCollection<InjuryRefDetail> UnconsciousLengthList
        {
            get => _unconsciousLengthList;
            set
            {
                _unconsciousLengthList = value;
                onPropChange("UnconsciousLengthList");
            }
        }

        public InjuryRefDetail SelectedUnconsciousLength
        {
            get => _selectedUnconsciousLength;
            set
            {
                _selectedUnconsciousLength = value;
                onPropChange("SelectedUnconsciousLength");
            }
        }

        /// <summary>
        /// Public and synchronous; it reads the cache directly without LoadInjuryRefList, and
        /// orders the Unconscious_Length details by SortOrder.
        /// </summary>
        public void GetUnconsciousLength()
        {
            try
            {
                var detail = App.InjuryRefDetails.Where(x => x.InjuryRefHeader == InjuryRefHeader.Unconscious_Length);
                UnconsciousLengthList = new ObservableCollection<InjuryRefDetail>(detail.OrderBy(x => x.SortOrder));
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex,NewRelicConstant.NEW_INJURY_PAGEMODEL 
                                + NewRelicConstant.DOT 
                                + NewRelicConstant.GET_UNCONSCIOUS_LENGTH);
            }
        }

        public ObservableCollection<InjuryRefDetailSelected> HeadContactItemList
        {
            get { return _headContactItemList; }
            set
            {
                _headContactItemList = value;
                onPropChange("HeadContactItemList");
            }
        }

        public double HeadContactsArrowRotation
        {
            get { return _headContactsArrowRotation; }
            set
            {
                _headContactsArrowRotation = value;
                onPropChange("HeadContactsArrowRotation");
            }
        }

        public double HeadContactLVHeight
        {
            get { return _headContactLVHeight; }
            set
            {
                _headContactLVHeight = value;
                onPropChange("HeadContactLVHeight");
            }
        }

        public string SelectedHeadContacts
        {
            get { return _selectedHeadContacts; }
            set
            {
                _selectedHeadContacts = value;
                onPropChange("SelectedHeadContacts");
            }
        }

        public Color SelectedHeadContactsTextColor
        {
            get { return _selectedHeadContactsTextColor; }
            set
            {
                _selectedHeadContactsTextColor = value;
                onPropChange("SelectedHeadContactsTextColor");
            }
        }

        public double SelectedHeadContactRowHeight
        {
            get { return _selectedHeadContactRowHeight; }
            set
            {
                _selectedHeadContactRowHeight = value;
                onPropChange("SelectedHeadContactRowHeight");
            }
        }

        public bool SelectedHeadContactsIsNotVisible
        {
            get { return _selectedHeadContactsIsNotVisible; }
            set
            {
                _selectedHeadContactsIsNotVisible = value;
                onPropChange("SelectedHeadContactsIsNotVisible");
            }
        }

       /// <summary>
       /// async void, so callers cannot wait for it; it ensures the cache is loaded, then wraps
       /// every Head_Contact_Count detail for multi-selection. Errors are logged here because they
       /// cannot reach a caller.
       /// </summary>
       private async void GetHeadContactItem()
        {
            try
            {
                // When the cache is already filled this await completes at once and the list is
                // built before the method returns to its caller.
                await LoadInjuryRefList();

                var HeadContactItems = new List<InjuryRefDetailSelected>();
                var detail = App.InjuryRefDetails.Where(x => x.InjuryRefHeader == InjuryRefHeader.Head_Contact_Count);
                foreach (var InjuryDetail in detail)
                {
                    HeadContactItems.Add(new InjuryRefDetailSelected(InjuryDetail));
                }

                HeadContactItemList = new ObservableCollection<InjuryRefDetailSelected>(HeadContactItems);
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex,NewRelicConstant.NEW_INJURY_PAGEMODEL 
                                + NewRelicConstant.DOT 
                                + NewRelicConstant.GET_HEAD_CONTACT_ITEM);
            }
        }

        #region Personal Info

        /// <summary>
        /// Yes/No text for the helmet switch; the Helmet setter raises its change.
        /// </summary>
        public string HelmetStatus
        {
            get => Helmet is false ? AppResources.No : AppResources.Yes;
        }

        public bool Helmet
        {
            get => _helmet;
            set
            {
                _helmet = value;
                onPropChange("Helmet");
                onPropChange("HelmetStatus");
            }
        }

        public string YearsPlayingSport
        {
            get => _yearsPlayingSport;
            set
            {
                _yearsPlayingSport = value;
                onPropChange("YearsPlayingSport");
            }
        }

        public ObservableCollection<InjuryRefDetail> TeamLevelList
        {
            get => _teamLevelList;
            set
            {
                _teamLevelList = value;
                onPropChange("TeamLevelList");
            }
        }

        public InjuryRefDetail SelectedTeamLevel
        {
            get => _selectedTeamLevel;
            set
            {
                _selectedTeamLevel = value;
                onPropChange("SelectedTeamLevel");
            }
        }

        /// <summary>
        /// async void like GetHeadContactItem; team levels are the TeamLevel_Prefix details in
        /// cache order.
        /// </summary>
        private async void GetTeamLevel()
        {
            try
            {
                await LoadInjuryRefList();

                var detail = App.InjuryRefDetails.Where(x => x.InjuryRefHeader == InjuryRefHeader.TeamLevel_Prefix);
                TeamLevelList = new ObservableCollection<InjuryRefDetail>(detail);
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex,NewRelicConstant.NEW_INJURY_PAGEMODEL 
                                + NewRelicConstant.DOT 
                                + NewRelicConstant.GET_TEAM_LEVEL);
            }
        }

        /// <summary>
        /// Height and Weight are kept as text; SaveInjury parses them to numbers and rounds them.
        /// </summary>
        public string Height
        {
            get => _height;
            set
            {
                _height = value;
                onPropChange("Height");
            }
        }

        public string Weight
        {
            get => _weight;
            set
            {
                _weight = value;
                onPropChange("Weight");
            }
        }

        #endregion
        #region Mostrecent Concussion

        /// <summary>
        /// Previous concussion count, also kept as text and rounded to a whole number at save time.
        /// </summary>
        public string NumberOfConcussions
        {
            get => _numberOfConcussions;
            set
            {
                _numberOfConcussions = value;
                onPropChange("NumberOfConcussions");
            }
        }

        public bool ShowLossOfConsciousness
        {
            get => _showLossOfConsciousness;
            set
            {
                _showLossOfConsciousness = value;
                onPropChange("ShowLossOfConsciousness");
            }
        }

        /// <summary>
        /// Set by the previous-concussion radio tap; Yes shows the month and year pickers.
        /// </summary>
        public bool HasForMostRecentConcussion
        {
            get => _hasForMostRecentConcussion;
            set
            {
                _hasForMostRecentConcussion = value;
                onPropChange("HasForMostRecentConcussion");
            }
        }

        public GridLength YesForMostRecentConcussionRowHeight
        {
            get => _yesForMostRecentConcussionRowHeight;
            set
            {
                _yesForMostRecentConcussionRowHeight = value;
                onPropChange("YesForMostRecentConcussionRowHeight");
            }
        }

        public ObservableCollection<InjuryRefDetailSelected> MostRecentLossOfConsciousnessRadBtnList
        {
            get => _mostRecentLossOfConsciousnessRadBtnList;
            set
            {
                _mostRecentLossOfConsciousnessRadBtnList = value;
                onPropChange("MostRecentLossOfConsciousnessRadBtnList");
            }
        }

        /// <summary>
        /// Single-choice tap for loss of consciousness in the previous concussion; Yes opens the
        /// month/year row, any other answer closes it. Errors, such as a parameter of another type,
        /// are logged.
        /// </summary>
        public Command MostRecentLossOfConsciousnessRadBtnTap
        {
            get
            {
                _mostRecentLossOfConsciousnessRadBtnTap = _mostRecentLossOfConsciousnessRadBtnTap ?? new Command((e) =>
                                                        {
                                                            try
                                                            {
                                                                InjuryRefDetailSelected tappedData = e as InjuryRefDetailSelected;
                                                                foreach (var item in MostRecentLossOfConsciousnessRadBtnList)
                                                                {
                                                                    item.IsSelected = false;
                                                                }
                                                                tappedData.IsSelected = true;

                                                                if (CommonHelper.AreStringsEqual(tappedData.PrimaryValue, "Yes"))
                                                                {
                                                                    YesForMostRecentConcussionRowHeight = GridLength.Auto;
                                                                    HasForMostRecentConcussion = true;
                                                                }
                                                                else
                                                                {
                                                                    YesForMostRecentConcussionRowHeight = 0;
                                                                    HasForMostRecentConcussion = false;
                                                                }
                                                            }
                                                            catch (Exception ex)
                                                            {
                                                                App.GlobalLog(ex,NewRelicConstant.NEW_INJURY_PAGEMODEL 
                                                                                    + NewRelicConstant.DOT 
                                                                                    + NewRelicConstant.MOST_RECENT_LOSS_OF_CONSCIOUSNESS_RAD_BTN_TAP);
                                                            }
                                                        });
                return _mostRecentLossOfConsciousnessRadBtnTap;
            }
        }

        /// <summary>
        /// Uses the same Loss_of_Consciousness header as LossOfConsciousnessList but separate
        /// wrapper objects, so the two questions keep independent answers; Yes is listed first for
        /// the same reason.
        /// </summary>
        private void GetMostRecentLossOfConsciousnessRadBtnList()
        {
            try
            {
                var mostRecentList = new List<InjuryRefDetailSelected>();
                foreach (var detail in App.InjuryRefDetails.Where(x => x.InjuryRefHeader == InjuryRefHeader.Loss_of_Consciousness))
                {
                    mostRecentList.Add(new InjuryRefDetailSelected(detail));
                }

                MostRecentLossOfConsciousnessRadBtnList = new ObservableCollection<InjuryRefDetailSelected>(mostRecentList.OrderByDescending(x => x.PrimaryValue).ToList());
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex,NewRelicConstant.NEW_INJURY_PAGEMODEL 
                                + NewRelicConstant.DOT 
                                + NewRelicConstant.GET_MOST_RECENT_LOSS_OF_CONSCIOUSNESS_RAD_BTN_LIST);
            }
        }

        public ObservableCollection<IDValuePair> MonthList
        {
            get => _monthList;
            set
            {
                _monthList = value;
                onPropChange("MonthList");
            }
        }

        public ObservableCollection<IDValuePair> YearList
        {
            get => _yearList;
            set
            {
                _yearList = value;
                onPropChange("YearList");
            }
        }

        /// <summary>
        /// Month and year picked for the previous concussion; SaveInjury sends their IDs when that
        /// answer is Yes.
        /// </summary>
        public IDValuePair SelectedMonthOfMostRecentConcussion
        {
            get => _selectedMonthOfMostRecentConcussion;
            set
            {
                _selectedMonthOfMostRecentConcussion = value;
                onPropChange("SelectedMonthOfMostRecentConcussion");
            }
        }

        public IDValuePair SelectedYearOfMostRecentConcussion
        {
            get => _selectedYearOfMostRecentConcussion;
            set
            {
                _selectedYearOfMostRecentConcussion = value;
                onPropChange("SelectedYearOfMostRecentConcussion");
            }
        }

        #endregion
        #region Sport Picker


        // 1. Tracks the list of sports
        public ObservableCollection<IDValuePair> SportList
        {
            // Filled by getSportsOfSelectedSchool, with a placeholder of ID -1 at the start.
            get => _sportList;
            set
            {
                _sportList = value;
                onPropChange("SportList");
            }
        }

        //2. Tracks the selected sport
        public IDValuePair SelectedSport
        {
            get => _selectedSport;
            set
            {
                // SaveInjury rejects a null selection or the placeholder ID -1.
                _selectedSport = value;
                onPropChange("SelectedSport");
            }
        }

        //3. Tracks the picker's enabled state to manage the picker's interactability
        public bool SportPickerEnabled
        {
            get => _sportPickerEnabled;
            set
            {
                _sportPickerEnabled = value;
                onPropChange("SportPickerEnabled");
            }
        }

        //4. Tracks the picker's background color
        public Color SportPickerBGColor
        {
            get => _sportPickerBGColor;
            set
            {
                _sportPickerBGColor = value;
                onPropChange("SportPickerBGColor");
            }
        }

        #endregion
        #endregion

        /// <summary>
        /// Loads the school's sports for the current mode, puts an ID -1 placeholder first, and
        /// picks the selection: the existing injury's sport if it is in the list, otherwise the
        /// placeholder. Offline it returns before the loading indicator is shown.
        /// </summary>
        private async Task getSportsOfSelectedSchool(int schoolID)
        {
            try
            {
                if (!await IsInternetAvailableAsync())
                {
                    return;
                }

                ShowLoading();
                // School id and mode are both sent; the mode enum is converted to its integer
                // value.
                var _sportListResult = await UserApiCallCoach.Get().GetSports(CommonHelper.ConvertToString(schoolID), CommonHelper.ConvertToInteger(App.CoachAppMode));
                if (_sportListResult != null)
                {
                    List<IDValuePair> finalSports = JsonConvert.DeserializeObject<List<IDValuePair>>(CommonHelper.ConvertToString(_sportListResult));
                    // The placeholder text is the sport wording in MySpace mode and the activity
                    // wording otherwise.
                    List<IDValuePair> _actualSports = new()
                    {
                        new IDValuePair(){ID = -1, Value = App.CoachAppMode == ModeType.MySpace ? Constants.SELECT_SPORT : Constants.SELECT_ACTIVITY}
                    };

                    foreach (var obj in finalSports)
                    {
                        _actualSports.Add(obj);
                    }

                    SportList = new ObservableCollection<IDValuePair>(_actualSports);

                    if (_existingInjury != null)
                    {
                        // An existing injury whose sport is not in this school's list falls back
                        // to the placeholder, which SaveInjury then rejects until another sport is
                        // chosen.
                        var ds_preview = SportList.Where(x => x.ID == _existingInjury.SportID).FirstOrDefault();
                        if (ds_preview == null)
                        {
                            SelectedSport = _actualSports.FirstOrDefault();
                        }
                        else
                        {
                            SelectedSport = ds_preview;
                        }

                        // An injury recorded under a different mode keeps its sport read-only: the
                        // picker is disabled and gray. For example, a stored ModeType that differs
                        // from the current mode's integer disables it.
                        SportPickerEnabled = _existingInjury.ModeType == CommonHelper.ConvertToInteger(App.CoachAppMode);
                        SportPickerBGColor = _existingInjury.ModeType == CommonHelper.ConvertToInteger(App.CoachAppMode) ? AppColors.PICKER_ENABLE_COLOR : AppColors.DISABLE_GRAY_COLOR;
                    }
                    else
                    {
                        // A new injury always gets an enabled picker starting on the placeholder.
                        SportPickerEnabled = true;
                        SelectedSport = _actualSports.First();
                        SportPickerBGColor = AppColors.PICKER_ENABLE_COLOR;
                    }
                }

                // Reached after a successful call, including a null result, which leaves the sport
                // list unchanged.
                HideLoading();
            }
            catch (Exception ex)
            {
                HideLoading();
                App.GlobalLog(ex, NewRelicConstant.NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_SPORTS_OF_SELECTED_SCHOOL);
            }
        }

        public ObservableCollection<InjuryRefDetail> SurfaceTypeList
        {
            get
            {
                return _surfaceTypeList;
            }
            set
            {
                _surfaceTypeList = value;

                onPropChange("SurfaceTypeList");
            }
        }

        public InjuryRefDetail SelectedSurfaceType
        {
            get
            {
                return _selectedSurfaceType;
            }
            set
            {
                _selectedSurfaceType = value;
                onPropChange("SelectedSurfaceType");
            }
        }

        /// <summary>
        /// async void; the list is rebuilt only when nothing is selected or the selected item is
        /// not Active, so an active selection made earlier survives later calls.
        /// </summary>
        public async void GetSurfaceType()
        {
            try
            {
                await LoadInjuryRefList();
                if (SelectedSurfaceType == null || !SelectedSurfaceType.Active)
                {
                    var _surface = new List<InjuryRefDetail>()
                    {
                        new InjuryRefDetail()
                        {
                            // -1 marks the placeholder; SaveInjury treats that id as no choice.
                            InjuryRefDetailId = -1,
                            PrimaryValue = AppResources.SelectTypeOfSurface
                        }
                    };

                    // The surface types follow the placeholder in cache order.
                    _surface.AddRange(App.InjuryRefDetails.Where(x => x.InjuryRefHeader == InjuryRefHeader.SurfaceType));
                    SurfaceTypeList = new ObservableCollection<InjuryRefDetail>(_surface);
                    SelectedSurfaceType = SurfaceTypeList.First();
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_SURFACE_TYPE);
            }
        }

        /// <summary>
        /// Loads guardian messaging details for this injury, or for page id -1 when new, and
        /// derives the guardian flags from them; it then asks for the athlete's notification
        /// status, which can override some of them.
        /// </summary>
        public async Task GetGuardianDetails()
        {
            try
            {
                if (!await IsInternetAvailableAsync())
                {
                    return;
                }

                if (_existingInjury != null)
                {
                    // The existing injury's ID becomes the page id used in the request below.
                    _pageId = _existingInjury.InjuryID;
                }

                var result = await AthleteApiCallCoach.Get().GetNoteToGuardianDetails(App.DistrictID, App.CurrentUser.UserId, 1, _pageId);

                if (result != null)
                {
                    NoteToGuardianDetailsModel = result;
                    // Any existing guardian message marks the thread as having messages; two-way
                    // on any one of them shows the thread-closed control.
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

                    // Both closed flags start from the server's CloseThread value.
                    IsMessageThreadClosed = result.CloseThread;
                    IsMessageThreadOrInjuryClosed = result.CloseThread;
                    // The server decides whether the guardian two-way controls appear at all.
                    ShowGuardianSection = result.IsShowTwoWayControl;
                    if (NoteToGuardianDetailsModel != null)
                    {
                        // Uses NotifyToGuardian's value at this moment;
                        // ExecuteNotifyToGuardianCommand recomputes it when the Yes/No choice
                        // changes.
                        ShowTwoWay = NoteToGuardianDetailsModel.IsTwoWayMessageEnable && NotifyToGuardian;
                    }

                    //if Twoway messaging is not enabled from Guardian Moble, then we should disble 2 way messaging and should not show End of thread.
                    if (!NoteToGuardianDetailsModel.IsTwoWayMessageEnable)
                    {
                        EnableTwoWayCommunication = false;
                        ShowThreadClosed = false;
                    }

                    // Called last so a no_notification status can turn the guardian controls off
                    // after the details above are applied.
                    await GetAthleteNotificationStatus();
                }
            }
            catch (Exception ex)
            {
                HideLoading();
                App.GlobalLog(ex, NewRelicConstant.NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_GUARDIAN_DETAILS);
            }
        }

        /// <summary>
        /// Maps the athlete's notification channel to an icon. The text is compared in lower case;
        /// an unknown value changes nothing, and no_notification also disables guardian controls
        /// and selects No.
        /// </summary>
        public async Task GetAthleteNotificationStatus()
        {
            try
            {
                if (!await IsInternetAvailableAsync())
                {
                    return;
                }

                // The result is turned into text; null or empty leaves everything unchanged.
                var result = CommonHelper.ConvertToString(await AthleteApiCallCoach.Get().GetAthleteNotificationStatus(_student.ID));
                if (!string.IsNullOrEmpty(result))
                {
                    switch (result.ToLower() as string)
                    {
                        case "mobile":
                            AtheleteStatusImage = "phone_icon.png";
                            return;
                        case "email":
                            AtheleteStatusImage = "message_icon.png";
                            return;
                        // With no channel for the athlete, notifying guardians is switched off and
                        // No is checked.
                        case "no_notification":
                            AtheleteStatusImage = "no_notification_icon.png";
                            EnableGuardian = false;
                            IsNoChecked = true;
                            return;
                        case "computer":
                            AtheleteStatusImage = "desktop_icon.png";
                            return;
                        default:
                            return;
                    }
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_ATHLETE_NOTIFICATION_STATUS);
            }
        }

        public ObservableCollection<InjuryRefDetail> InjuryNatureList
        {
            get
            {
                return _injuryNatureList;
            }
            set
            {
                _injuryNatureList = value;
                onPropChange("InjuryNatureList");
            }
        }

        public InjuryRefDetail SelectedInjuryNature
        {
            get
            {
                return _selectedInjuryNature;
            }
            set
            {
                _selectedInjuryNature = value;
                onPropChange("SelectedInjuryNature");
            }
        }

        /// <summary>
        /// Same pattern as GetSurfaceType: rebuild only when there is no active selection, -1
        /// placeholder first, then the InjuryNature details.
        /// </summary>
        public async void GetInjuryNature()
        {
            try
            {
                await LoadInjuryRefList();
                if (SelectedInjuryNature == null || !SelectedInjuryNature.Active)
                {
                    var _surface = new List<InjuryRefDetail>()
                    {
                        new InjuryRefDetail()
                        {
                            InjuryRefDetailId = -1,
                            PrimaryValue = AppResources.SelectInjuryNature
                        }
                    };

                    _surface.AddRange(App.InjuryRefDetails.Where(x => x.InjuryRefHeader == InjuryRefHeader.InjuryNature));
                    InjuryNatureList = new ObservableCollection<InjuryRefDetail>(_surface);
                    SelectedInjuryNature = InjuryNatureList.First();
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_INJURY_NATURE);
            }
        }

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
    /// Same rebuild rule and placeholder pattern, for the InjuryOccurred details.
    /// </summary>
    public async void GetWhereInjuryOccurred()
    {
        try
        {
            await LoadInjuryRefList();

            if (SelectedWhereInjuryOccurred == null || !SelectedWhereInjuryOccurred.Active)
            {
                var injuryRefDetails = new List<InjuryRefDetail>
                {
                    new InjuryRefDetail
                    {
                        InjuryRefDetailId = -1,
                        PrimaryValue = AppResources.SelectWhereInjuryOccurred
                    }
                };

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

    /// <summary>
    /// Private auto-property used as the backing store for Mechanism.
    /// </summary>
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

    /// <summary>
    /// One command serves every expandable list, keyed by the string passed in. Codes 0 to 9 push a
    /// MultiOptionsPage with that list and take the result back through an event; 100 and 101
    /// toggle inline sections. Offline it does nothing, and for every other outcome it raises
    /// AddOrRemoveHeight.
    /// </summary>
    public Command ArrowClickedCmd
    {
        get
        {
            return _arrowClickedCmd ?? (_arrowClickedCmd = new Command(async e =>
            {
                if (!await IsInternetAvailableAsync())
                {
                    return;
                }

                // The parameter is expected as text; any other type becomes null and matches no
                // case.
                var code = e as string;
                // Ensures the reference cache and then every list are present before a list is
                // shown.
                await LoadInjuryRefList();
                await LoadAllDropDownList();
                // A fresh options page is created for each tap, so each subscription below belongs
                // to one page instance.
                var pageOptions = new MultiOptionsPage();
                switch (code)
                {
                    // An empty or missing list is rebuilt before being serialized; the page
                    // receives the list as JSON text, so marks on it reach this model only through
                    // the event handler.
                    case "0": // anatomical sites
                        if (AnatomicalSites == null || AnatomicalSites.Count == 0)
                        {
                            GetAnatomicalSites();
                        }

                        (pageOptions.BindingContext as MultiOptionsPageModel).ListJsonString = JsonConvert.SerializeObject(AnatomicalSites);
                        // The title and handler are set after the push returns.
                        await Navigation.PushAsync(pageOptions);
                        (pageOptions.BindingContext as MultiOptionsPageModel).Title = AppResources.AnatomicalSites;
                        (pageOptions.BindingContext as MultiOptionsPageModel).OnItemSelect += (_, sites) =>
                        {
                            // The returned collection replaces the whole list; the summary and its
                            // color are recomputed, while row height and visibility stay as they
                            // are.
                            AnatomicalSites = sites;
                            SelectedAnaSites = buildSelectedCheckboxesFromSourceAsString(AnatomicalSites);
                            SelectedAnaSitesTextColor = CommonHelper.AreStringsEqual(SelectedAnaSites, Constants.CLICK_TO_SELECT) ? AppColors.DISABLE_GRAY_COLOR : AppColors.BLACK_COLOR;
                        };
                        break;

                    // Codes 1 to 7 repeat the same steps for injury types, modalities, therapeutic
                    // exercises, body sides, observations, palpations and initial treatments.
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
                    // The two referral lists hold IDValuePairForCB items, so the page is told so
                    // and results come back through OnReferredItemSelect instead of OnItemSelect.
                    case "8":// referred to
                        if (ReferredTo == null || ReferredTo.Count == 0)
                        {
                            GetReferredTo();
                        }

                        (pageOptions.BindingContext as MultiOptionsPageModel).ListJsonString = JsonConvert.SerializeObject(ReferredTo);
                        await Navigation.PushAsync(pageOptions);
                        (pageOptions.BindingContext as MultiOptionsPageModel).IsReferredToOrLocation = true;
                        (pageOptions.BindingContext as MultiOptionsPageModel).Title = AppResources.ReferredTo;
                        (pageOptions.BindingContext as MultiOptionsPageModel).OnReferredItemSelect += (_, referredTo) =>
                        {
                            // The returned referral collection replaces the old one; SaveInjury
                            // reads its IsSelected flags.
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

                    // The head-contact list opens inline: rotation flips between 0 and 180, and
                    // when open its height is items times RowHeight, for example 4 items give 120.
                    case "100": // Head Contact CheckBoxList
                        if (HeadContactItemList == null || HeadContactItemList.Count == 0)
                        {
                            // GetHeadContactItem is async void; if it must fetch the cache first,
                            // the count below still sees the old list.
                            GetHeadContactItem();
                        }

                        var rowHeight = RowHeight;

                        HeadContactsArrowRotation = HeadContactsArrowRotation == 0 ? 180 : 0;
                        HeadContactLVHeight = HeadContactsArrowRotation == 180 ? HeadContactItemList.Count * rowHeight : 0;
                        SelectedHeadContacts = buildSelectedCheckboxesFromSourceAsString(HeadContactItemList);
                        SelectedHeadContactsTextColor = CommonHelper.AreStringsEqual(SelectedHeadContacts, Constants.CLICK_TO_SELECT) ? AppColors.DISABLE_GRAY_COLOR : AppColors.BLACK_COLOR;

                        // While the inline list is open the summary row is collapsed to 0 and
                        // hidden; closing it shows the refreshed summary at 30.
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

                    // Flips the guardian-note arrow and section visibility; no list is involved.
                    case "101": // note to guardians
                        NoteToGuardianArrowRotation = NoteToGuardianArrowRotation == 0 ? 180 : 0;
                        ShowNoteToGuardians = !ShowNoteToGuardians;
                        break;
                }

                // Raised for every code, including ones that matched no case, so the page
                // re-measures after each tap.
                AddOrRemoveHeight?.Invoke();
            }));
        }
    }

    #endregion

    /// <summary>
    /// Fetches the reference cache only when it is null or empty and no fetch is already running. A
    /// caller arriving during a running fetch returns at once without waiting for it.
    /// </summary>
    private async Task LoadInjuryRefList()
    {
        if (App.InjuryRefDetails == null || App.InjuryRefDetails?.Count() == 0)
        {
            if (IsApiLoading == false)
            {
                await GetInjuryRefDetails();
            }
        }
    }

    /// <summary>
    /// Refills any list whose Count is 0, reading Count on every list directly. Only the sports
    /// call is awaited; the other builders are synchronous or async void.
    /// </summary>
    private async Task LoadAllDropDownList()
    {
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
    /// Rebuilds the treatment, referral, follow-up, team-level and head-contact lists; nothing here
    /// is awaited, so the referral fetches finish later.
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

    /// <summary>
    /// Toggles the tapped item's IsSelected for either item type; any other parameter type is
    /// ignored.
    /// </summary>
    public Command LVTapCommand
    {
        get
        {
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
    /// Wraps each AnatomicalSite detail and stores the same wrappers in both AnatomicalSites and
    /// AllAnatomicalSites.
    /// </summary>
    private void GetAnatomicalSites()
    {
        try
        {
            var sites = new List<InjuryRefDetailSelected>();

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
    /// Builds the summary text for a multi-select list: the selected items' display values joined
    /// with a comma and space, passed through Constants.TrimStringForCheckBox, or the
    /// click-to-select placeholder when nothing results. For example, selected Knee and Ankle join
    /// to "Knee, Ankle" before trimming.
    /// </summary>
    private string buildSelectedCheckboxesFromSourceAsString(object _source)
    {
        string _CBToShow = string.Empty;

        // Reference-detail items show PrimaryValue and referral items show Value; a source of any
        // other type yields the placeholder.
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

        _CBToShow = Constants.TrimStringForCheckBox(_CBToShow);
        // An empty result after trimming falls back to the placeholder, which callers compare
        // against to choose gray or black text.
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

        /// <summary>
        /// Wraps each InjuryTypes detail; SaveInjury requires at least one of them to be selected.
        /// </summary>
        private void GetInjuryTypes()
        {
            try
            {
                var temp = new List<InjuryRefDetailSelected>();
                foreach (var x in App.InjuryRefDetails.Where(x => x.InjuryRefHeader == InjuryRefHeader.InjuryTypes).ToList())
                {
                    temp.Add(new(x));
                }
                InjuryTypes = new ObservableCollection<InjuryRefDetailSelected>(temp);
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, $"{NewRelicConstant.NEW_INJURY_PAGEMODEL}{NewRelicConstant.DOT}{NewRelicConstant.GET_INJURY_TYPES}");
            }
        }

        public double ModalityArrowRotation
        {
            get { return _modalityArrowRotation; }
            set { _modalityArrowRotation = value; onPropChange(nameof(ModalityArrowRotation)); }
        }

        public GridLength ModalityLVHeight
        {
            get { return _modalityLVHeight; }
            set { _modalityLVHeight = value; onPropChange(nameof(ModalityLVHeight)); }
        }

        public ObservableCollection<InjuryRefDetailSelected> Modalities
        {
            get { return _modalities; }
            set { _modalities = value; onPropChange(nameof(Modalities)); }
        }

        public string SelectedModalities
        {
            get { return _selectedModalities; }
            set { _selectedModalities = value; onPropChange(nameof(SelectedModalities)); }
        }

        public Color SelectedModalitiesTextColor
        {
            get { return _selectedModalitiesTextColor; }
            set { _selectedModalitiesTextColor = value; onPropChange(nameof(SelectedModalitiesTextColor)); }
        }

        public double SelectedModalitiesRowHeight
        {
            get { return _selectedModalitiesRowHeight; }
            set { _selectedModalitiesRowHeight = value; onPropChange(nameof(SelectedModalitiesRowHeight)); }
        }

        public bool SelectedModalitiesIsNotVisible
        {
            get { return _selectedModalitiesIsNotVisible; }
            set { _selectedModalitiesIsNotVisible = value; onPropChange(nameof(SelectedModalitiesIsNotVisible)); }
        }

        /// <summary>
        /// Modalities and therapeutic exercises are sent only with a treatment, through
        /// SaveTreatment.
        /// </summary>
        private void GetModalities()
        {
            try
            {
                var temp = new List<InjuryRefDetailSelected>();
                foreach (var x in App.InjuryRefDetails.Where(x => x.InjuryRefHeader == InjuryRefHeader.Modalities).ToList())
                {
                    temp.Add(new(x));
                }
                Modalities = new ObservableCollection<InjuryRefDetailSelected>(temp);
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, $"{NewRelicConstant.NEW_INJURY_PAGEMODEL}{NewRelicConstant.DOT}{NewRelicConstant.GET_MODALITIES}");
            }
        }

        public double TherapeuticExerciseArrowRotation
        {
            get { return _therapeuticExerciseArrowRotation; }
            set { _therapeuticExerciseArrowRotation = value; onPropChange(nameof(TherapeuticExerciseArrowRotation)); }
        }

        public GridLength TherapeuticExerciseLVHeight
        {
            get { return _therapeuticExerciseLVHeight; }
            set { _therapeuticExerciseLVHeight = value; onPropChange(nameof(TherapeuticExerciseLVHeight)); }
        }

        public ObservableCollection<InjuryRefDetailSelected> TherapeuticExercises
        {
            get { return _therapeuticExercises; }
            set { _therapeuticExercises = value; onPropChange(nameof(TherapeuticExercises)); }
        }

        public string SelectedTherapeuticExercise
        {
            get { return _selectedTherapeuticExercise; }
            set { _selectedTherapeuticExercise = value; onPropChange(nameof(SelectedTherapeuticExercise)); }
        }

        public Color SelectedTherapeuticExerciseTextColor
        {
            get { return _selectedTherapeuticExerciseTextColor; }
            set { _selectedTherapeuticExerciseTextColor = value; onPropChange(nameof(SelectedTherapeuticExerciseTextColor)); }
        }

        public double SelectedTherapeuticExerciseRowHeight
        {
            get { return _selectedTherapeuticExerciseRowHeight; }
            set { _selectedTherapeuticExerciseRowHeight = value; onPropChange(nameof(SelectedTherapeuticExerciseRowHeight)); }
        }

        public bool SelectedTherapeuticExerciseIsNotVisible
        {
            get { return _selectedTherapeuticExerciseIsNotVisible; }
            set { _selectedTherapeuticExerciseIsNotVisible = value; onPropChange(nameof(SelectedTherapeuticExerciseIsNotVisible)); }
        }

        private void GetTherapeuticExercises()
        {
            try
            {
                var temp = new List<InjuryRefDetailSelected>();
                foreach (var x in App.InjuryRefDetails.Where(x => x.InjuryRefHeader == InjuryRefHeader.TherapeuticExercises).ToList())
                {
                    temp.Add(new(x));
                }
                TherapeuticExercises = new ObservableCollection<InjuryRefDetailSelected>(temp);
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, $"{NewRelicConstant.NEW_INJURY_PAGEMODEL}{NewRelicConstant.DOT}{NewRelicConstant.GET_THERAPEUTIC_EXERCISES}");
            }
        }

        public GridLength AdditionalInjuryFieldsRowHeight
        {
            get { return _additionalInjuryFieldsRowHeight; }
            set { _additionalInjuryFieldsRowHeight = value; onPropChange(nameof(AdditionalInjuryFieldsRowHeight)); }
        }

        /// <summary>
        /// Opens or closes the optional injury block and decides, at save time, whether body sides,
        /// observations, palpations, initial treatments, special tests, referrals, player status
        /// and follow-up are sent.
        /// </summary>
        public bool OptionalInjuryFieldsSelected
        {
            get { return _optionalInjuryFieldsSelected; }
            set
            {
                _optionalInjuryFieldsSelected = value; onPropChange(nameof(OptionalInjuryFieldsSelected));
                IsOptionalInjuryFieldsVisible = value == true ? true : false;
                // Auto lets the block size to its content; 0.0 collapses it.
                AdditionalInjuryFieldsRowHeight = value == true ? GridLength.Auto : 0.0;
                // Tells the page to re-measure after the block changes size.
                AddOrRemoveHeight?.Invoke();
            }
        }

        public ObservableCollection<InjuryRefDetailSelected> BodySides
        {
            get { return _bodysides; }
            set { _bodysides = value; onPropChange(nameof(BodySides)); }
        }

        public double BodySidesArrowRotation
        {
            get { return _bodySidesArrowRotation; }
            set { _bodySidesArrowRotation = value; onPropChange(nameof(BodySidesArrowRotation)); }
        }

        public GridLength BodySidesLVHeight
        {
            get { return _bodySidesLVHeight; }
            set { _bodySidesLVHeight = value; onPropChange(nameof(BodySidesLVHeight)); }
        }

        public string SelectedBodySides
        {
            get { return _selectedBodySides; }
            set { _selectedBodySides = value; onPropChange(nameof(SelectedBodySides)); }
        }

        public Color SelectedBodySidesTextColor
        {
            get { return _selectedBodySidesTextColor; }
            set { _selectedBodySidesTextColor = value; onPropChange(nameof(SelectedBodySidesTextColor)); }
        }

        public double SelectedBodySidesRowHeight
        {
            get { return _selectedBodySidesRowHeight; }
            set { _selectedBodySidesRowHeight = value; onPropChange(nameof(SelectedBodySidesRowHeight)); }
        }

        public bool SelectedBodySidesIsNotVisible
        {
            get { return _selectedBodySidesIsNotVisible; }
            set { _selectedBodySidesIsNotVisible = value; onPropChange(nameof(SelectedBodySidesIsNotVisible)); }
        }

        /// <summary>
        /// Wraps each BodySides detail in cache order.
        /// </summary>
        private void GetBodySides()
        {
            try
            {
                var temp = new List<InjuryRefDetailSelected>();
                foreach (var x in App.InjuryRefDetails.Where(x => x.InjuryRefHeader == InjuryRefHeader.BodySides).ToList())
                {
                    temp.Add(new(x));
                }
                BodySides = new ObservableCollection<InjuryRefDetailSelected>(temp);
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, $"{NewRelicConstant.NEW_INJURY_PAGEMODEL}{NewRelicConstant.DOT}{NewRelicConstant.GET_BODY_SIDES}");
            }
        }

        public ObservableCollection<InjuryRefDetailSelected> Observations
        {
            get { return _observations; }
            set { _observations = value; onPropChange(nameof(Observations)); }
        }

        public double ObservationsArrowRotation
        {
            get { return _observationsArrowRotation; }
            set { _observationsArrowRotation = value; onPropChange(nameof(ObservationsArrowRotation)); }
        }

        public GridLength ObservationsLVHeight
        {
            get { return _observationsLVHeight; }
            set { _observationsLVHeight = value; onPropChange(nameof(ObservationsLVHeight)); }
        }

        public string SelectedObservations
        {
            get { return _selectedObservations; }
            set { _selectedObservations = value; onPropChange(nameof(SelectedObservations)); }
        }

        public Color SelectedObservationsTextColor
        {
            get { return _selectedObservationsTextColor; }
            set { _selectedObservationsTextColor = value; onPropChange(nameof(SelectedObservationsTextColor)); }
        }

        public double SelectedObservationsRowHeight
        {
            get { return _selectedObservationsRowHeight; }
            set { _selectedObservationsRowHeight = value; onPropChange(nameof(SelectedObservationsRowHeight)); }
        }

        public bool SelectedObservationsIsNotVisible
        {
            get { return _selectedObservationsIsNotVisible; }
            set { _selectedObservationsIsNotVisible = value; onPropChange(nameof(SelectedObservationsIsNotVisible)); }
        }

        /// <summary>
        /// Wraps each Observations detail in cache order.
        /// </summary>
        private void GetObservations()
        {
            try
            {
                var temp = new List<InjuryRefDetailSelected>();
                foreach (var x in App.InjuryRefDetails.Where(x => x.InjuryRefHeader == InjuryRefHeader.Observations).ToList())
                {
                    temp.Add(new(x));
                }
                Observations = new ObservableCollection<InjuryRefDetailSelected>(temp);
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, $"{NewRelicConstant.NEW_INJURY_PAGEMODEL}{NewRelicConstant.DOT}{NewRelicConstant.GET_OBSERVATION}");
            }
        }

        #region Guardian Note Code

        public double NoteToGuardianArrowRotation
        {
            get { return _noteToGuardianArrowRotation; }
            set { _noteToGuardianArrowRotation = value; onPropChange(nameof(NoteToGuardianArrowRotation)); }
        }

        public double GuardianInnerNoteArrowRotation
        {
            get { return _guardianInnerNoteArrowRotation; }
            set { _guardianInnerNoteArrowRotation = value; onPropChange(nameof(GuardianInnerNoteArrowRotation)); }
        }

        public bool ShowNoteToGuardians
        {
            get { return _showNoteToGuardians; }
            set { _showNoteToGuardians = value; onPropChange(nameof(ShowNoteToGuardians)); }
        }

        public bool ShowInnerNote
        {
            get { return _showInnerNote; }
            set { _showInnerNote = value; onPropChange(nameof(ShowInnerNote)); }
        }

        public bool ShowGuardianNote
        {
            get { return _showGuardianNote; }
            set { _showGuardianNote = value; onPropChange(nameof(ShowGuardianNote)); }
        }

        /// <summary>
        /// The switch that decides whether a guardian note is sent; changed only through
        /// ExecuteNotifyToGuardianCommand within this class.
        /// </summary>
        public bool NotifyToGuardian
        {
            get { return _notifyToGuardian; }
            set { _notifyToGuardian = value; onPropChange(nameof(NotifyToGuardian)); }
        }

        public bool ShowGuardianSection
        {
            get { return _showGuardianSection; }
            set { _showGuardianSection = value; onPropChange(nameof(ShowGuardianSection)); }
        }

        public bool IsYesChecked
        {
            get { return _isYesChecked; }
            set { _isYesChecked = value; onPropChange(nameof(IsYesChecked)); }
        }

        public bool IsNoChecked
        {
            get { return _isNoChecked; }
            set { _isNoChecked = value; onPropChange(nameof(IsNoChecked)); }
        }

        public bool IsOneWayMessagesChecked
        {
            get { return _isOneWayMessagesChecked; }
            set { _isOneWayMessagesChecked = value; onPropChange(nameof(IsOneWayMessagesChecked)); }
        }

        public bool IsTwoWayMessagesChecked
        {
            get { return _isTwoWayMessagesChecked; }
            set { _isTwoWayMessagesChecked = value; onPropChange(nameof(IsTwoWayMessagesChecked)); }
        }

        public NoteToGuardianDetailsModel NoteToGuardianDetailsModel
        {
            // Creates an empty model on first read, so code that reads IsTwoWayMessageEnable
            // before the guardian details arrive gets the empty model's value instead of a null.
            get { return _noteToGuardianDetailsModel ?? (_noteToGuardianDetailsModel = new()); }
            set
            {
                _noteToGuardianDetailsModel = value;
                onPropChange(nameof(NoteToGuardianDetailsModel));
            }
        }

        public string AtheleteStatusImage
        {
            get { return _atheleteStatusImage; }
            set { _atheleteStatusImage = value; onPropChange(nameof(AtheleteStatusImage)); }
        }

        /// <summary>
        /// Exactly the text Yes checks Yes; any other argument, including null, checks No.
        /// NotifyToGuardian follows Yes, and ShowTwoWay is recomputed from it.
        /// </summary>
        private void ExecuteNotifyToGuardianCommand(string arg)
        {
            try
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
                AddOrRemoveHeight?.Invoke();
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, $"{NewRelicConstant.NEW_INJURY_PAGEMODEL}{NewRelicConstant.DOT}{NewRelicConstant.EXECUTE_NOTIFY_TO_GUARDIAN_COMMAND}");
            }
        }

        public Command<string> NotifyToGuardianCommand => _notifyToGuardianCommand ?? (_notifyToGuardianCommand = new Command<string>(ExecuteNotifyToGuardianCommand));

        /// <summary>
        /// Ignores the toggle's value and simply flips the inner-note arrow and visibility.
        /// </summary>
        private void ExecuteShowHideInnerNoteMsgCommand(ToggledEventArgs args)
        {
            GuardianInnerNoteArrowRotation = GuardianInnerNoteArrowRotation == 0 ? 180 : 0;
            ShowInnerNote = !ShowInnerNote;
        }

        public Command<ToggledEventArgs> ShowHideInnerNoteMsgCommand => _showHideInnerNoteMsgCommand ?? (_showHideInnerNoteMsgCommand = new Command<ToggledEventArgs>(ExecuteShowHideInnerNoteMsgCommand));

        private void ExecutePdfAttachedCommand(ToggledEventArgs args)
        {
            // Copies the toggle's on/off state.
            IsPdfAttached = args.Value;
        }

        public Command<ToggledEventArgs> PdfAttachedCommand => _pdfAttachedCommand ?? (_pdfAttachedCommand = new Command<ToggledEventArgs>(ExecutePdfAttachedCommand));

        /// <summary>
        /// Exactly the text OneWayMessage selects one-way; anything else selects two-way, and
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

        public Command<string> HasTwoCommunicationCommand => _hasTwoCommunicationCommand ?? (_hasTwoCommunicationCommand = new Command<string>(ExecuteHasTwoCommunicationCommand));

        /// <summary>
        /// Text of 500 or more characters shows the limit alert and is not stored; 499 characters
        /// are stored. Stored text goes through the NoteToGuardianDesc setter, whose own check only
        /// alerts.
        /// </summary>
        private void ExecuteGuardianTextChangedCommand(TextChangedEventArgs args)
        {
            if (args.NewTextValue.Length >= 500)
            {
                SimpleAlert($"{AppResources.TheCharacterLimitForAMessageIsX} {500}");
                return;
            }
            else
            {
                NoteToGuardianDesc = args.NewTextValue;
            }
        }

        public Command<TextChangedEventArgs> GuardianTextChangedCommand => _guardianTextChangedCommand ?? (_guardianTextChangedCommand = new Command<TextChangedEventArgs>(ExecuteGuardianTextChangedCommand));

        /// <summary>
        /// Alerts when non-empty text reaches 500 characters; it never changes the text.
        /// </summary>
        private void CheckGuardianTextLength(string newText)
        {
            if (String.IsNullOrEmpty(newText) == false && newText.Length >= 500)
            {
                SimpleAlert($"{AppResources.TheCharacterLimitForAMessageIsX} {500}");
                return;
            }
        }

        #endregion

        private void ExecuteThreadCloseCheckedChangeCommand(ToggledEventArgs args)
        {
            // Sets only the combined closed flag; IsMessageThreadClosed keeps the server's value.
            IsMessageThreadOrInjuryClosed = args.Value;
        }

        public Command<ToggledEventArgs> ThreadCloseCheckedChangeCommand => _threadCloseCheckedChangeCommand ?? (_threadCloseCheckedChangeCommand = new Command<ToggledEventArgs>(ExecuteThreadCloseCheckedChangeCommand));

        public ObservableCollection<InjuryRefDetailSelected> Palpations
        {
            get { return _palpations; }
            set { _palpations = value; onPropChange(nameof(Palpations)); }
        }

        public double PalpationArrowRotation
        {
            get { return _palpationArrowRotation; }
            set { _palpationArrowRotation = value; onPropChange(nameof(PalpationArrowRotation)); }
        }

        public GridLength PalpationLVHeight
        {
            get { return _palpationLVHeight; }
            set { _palpationLVHeight = value; onPropChange(nameof(PalpationLVHeight)); }
        }

        public string SelectedPalpation
        {
            get { return _selectedPalpation; }
            set { _selectedPalpation = value; onPropChange(nameof(SelectedPalpation)); }
        }

        public Color SelectedPalpationTextColor
        {
            get { return _selectedPalpationTextColor; }
            set { _selectedPalpationTextColor = value; onPropChange(nameof(SelectedPalpationTextColor)); }
        }

        public double SelectedPalpationRowHeight
        {
            get { return _selectedPalpationRowHeight; }
            set { _selectedPalpationRowHeight = value; onPropChange(nameof(SelectedPalpationRowHeight)); }
        }

        public bool SelectedPalpationIsNotVisible
        {
            get { return _selectedPalpationIsNotVisible; }
            set { _selectedPalpationIsNotVisible = value; onPropChange(nameof(SelectedPalpationIsNotVisible)); }
        }

        /// <summary>
        /// Wraps each Palpation detail in cache order.
        /// </summary>
        private void GetPalpations()
        {
            try
            {
                var temp = new List<InjuryRefDetailSelected>();
                foreach (var x in App.InjuryRefDetails.Where(x => x.InjuryRefHeader == InjuryRefHeader.Palpation).ToList())
                {
                    temp.Add(new(x));
                }
                Palpations = new ObservableCollection<InjuryRefDetailSelected>(temp);
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, $"{NewRelicConstant.NEW_INJURY_PAGEMODEL}{NewRelicConstant.DOT}{NewRelicConstant.GET_PALPATIONS}");
            }
        }

        public ObservableCollection<InjuryRefDetailSelected> InitialTreatments
        {
            get { return _initialTreatments; }
            set { _initialTreatments = value; onPropChange(nameof(InitialTreatments)); }
        }

        public double InitialTreatmentsArrowRotation
        {
            get { return _initialTreatmentsArrowRotation; }
            set { _initialTreatmentsArrowRotation = value; onPropChange(nameof(InitialTreatmentsArrowRotation)); }
        }

        public GridLength InitialTreatmentsLVHeight
        {
            get { return _initialTreatmentsLVHeight; }
            set { _initialTreatmentsLVHeight = value; onPropChange(nameof(InitialTreatmentsLVHeight)); }
        }

        public string SelectedInitialTreatments
        {
            get { return _selectedInitialTreatments; }
            set { _selectedInitialTreatments = value; onPropChange(nameof(SelectedInitialTreatments)); }
        }

        public Color SelectedInitialTreatmentsTextColor
        {
            get { return _selectedInitialTreatmentsTextColor; }
            set { _selectedInitialTreatmentsTextColor = value; onPropChange(nameof(SelectedInitialTreatmentsTextColor)); }
        }

        public double SelectedInitialTreatmentsRowHeight
        {
            get { return _selectedInitialTreatmentsRowHeight; }
            set { _selectedInitialTreatmentsRowHeight = value; onPropChange(nameof(SelectedInitialTreatmentsRowHeight)); }
        }

        public bool SelectedInitialTreatmentsIsNotVisible
        {
            get { return _selectedInitialTreatmentsIsNotVisible; }
            set { _selectedInitialTreatmentsIsNotVisible = value; onPropChange(nameof(SelectedInitialTreatmentsIsNotVisible)); }
        }

        /// <summary>
        /// Wraps each InitialTreatment detail in cache order.
        /// </summary>
        private void GetInitialTreatments()
        {
            try
            {
                var temp = new List<InjuryRefDetailSelected>();
                foreach (var x in App.InjuryRefDetails.Where(x => x.InjuryRefHeader == InjuryRefHeader.InitialTreatment).ToList())
                {
                    temp.Add(new(x));
                }
                InitialTreatments = new ObservableCollection<InjuryRefDetailSelected>(temp);
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, $"{NewRelicConstant.NEW_INJURY_PAGEMODEL}{NewRelicConstant.DOT}{NewRelicConstant.GET_INITIAL_TREATMENTS}");
            }
        }

        public ObservableCollection<IDValuePairForCB> ReferredTo
        {
            get { return _referredTo; }
            set { _referredTo = value; onPropChange(nameof(ReferredTo)); }
        }

        public double ReferredToArrowRotation
        {
            get { return _referredToArrowRotation; }
            set { _referredToArrowRotation = value; onPropChange(nameof(ReferredToArrowRotation)); }
        }

        public GridLength ReferredToLVHeight
        {
            get { return _referredToLVHeight; }
            set { _referredToLVHeight = value; onPropChange(nameof(ReferredToLVHeight)); }
        }

        public string SelectedReferredTo
        {
            get { return _selectedReferredTo; }
            set { _selectedReferredTo = value; onPropChange(nameof(SelectedReferredTo)); }
        }

        public Color SelectedReferredToTextColor
        {
            get { return _selectedReferredToTextColor; }
            set { _selectedReferredToTextColor = value; onPropChange(nameof(SelectedReferredToTextColor)); }
        }

        public double SelectedReferredToRowHeight
        {
            get { return _selectedReferredToRowHeight; }
            set { _selectedReferredToRowHeight = value; onPropChange(nameof(SelectedReferredToRowHeight)); }
        }

        public bool SelectedReferredToIsNotVisible
        {
            get { return _selectedReferredToIsNotVisible; }
            set { _selectedReferredToIsNotVisible = value; onPropChange(nameof(SelectedReferredToIsNotVisible)); }
        }

        public ObservableCollection<IDValuePairForCB> ReferredLocation
        {
            get { return _referredLocation; }
            set { _referredLocation = value; onPropChange(nameof(ReferredLocation)); }
        }

        public double ReferredLocationArrowRotation
        {
            get { return _referredLocationArrowRotation; }
            set { _referredLocationArrowRotation = value; onPropChange(nameof(ReferredLocationArrowRotation)); }
        }

        public GridLength ReferredLocationLVHeight
        {
            get { return _referredLocationLVHeight; }
            set { _referredLocationLVHeight = value; onPropChange(nameof(ReferredLocationLVHeight)); }
        }

        public string SelectedReferredLocation
        {
            get { return _selectedReferredLocation; }
            set { _selectedReferredLocation = value; onPropChange(nameof(SelectedReferredLocation)); }
        }

        public Color SelectedReferredLocationTextColor
        {
            get { return _selectedReferredLocationTextColor; }
            set { _selectedReferredLocationTextColor = value; onPropChange(nameof(SelectedReferredLocationTextColor)); }
        }

        public double SelectedReferredLocationRowHeight
        {
            get { return _selectedReferredLocationRowHeight; }
            set { _selectedReferredLocationRowHeight = value; onPropChange(nameof(SelectedReferredLocationRowHeight)); }
        }

        public bool SelectedReferredLocationIsNotVisible
        {
            get { return _selectedReferredLocationIsNotVisible; }
            set { _selectedReferredLocationIsNotVisible = value; onPropChange(nameof(SelectedReferredLocationIsNotVisible)); }
        }

        /// <summary>
        /// Hides a base member with new; setting it also raises the change for its Yes/No text.
        /// </summary>
        public new bool RequireSurgery
        {
            get { return _requireSurgery; }
            set { _requireSurgery = value; onPropChange(nameof(RequireSurgery)); onPropChange(nameof(RequireSurgeryText)); }
        }

    public bool PlayerAbleToParticipate
    {
        get => _playerAbleToParticipate;
        set
        {
            _playerAbleToParticipate = value;
            onPropChange(nameof(PlayerAbleToParticipate));
            onPropChange(nameof(PlayerAbleToParticipateText));
        }
    }

    /// <summary>
    /// Yes/No texts for the two status switches; their setters raise these changes.
    /// </summary>
    public string RequireSurgeryText =>
        RequireSurgery ? AppResources.Yes : AppResources.No;

    public string PlayerAbleToParticipateText =>
        PlayerAbleToParticipate ? AppResources.Yes : AppResources.No;

    public DateTime EstimatedReturnToPlayDate
    {
        get => _estimatedReturnToPlayDate;
        set
        {
            _estimatedReturnToPlayDate = value;
            onPropChange(nameof(EstimatedReturnToPlayDate));
        }
    }

    #region Follow-up plan


    /// <summary>
    /// async void; ensures the cache, then takes the FollowUpPlan details in cache order.
    /// </summary>
    async void GetFollowUpPlans()
    {
        try
        {
            //Follow up plans
            await LoadInjuryRefList();
            var followUps = App.InjuryRefDetails.Where(x => x.InjuryRefHeader == InjuryRefHeader.FollowUpPlan);
            FollowUpPlans = new ObservableCollection<InjuryRefDetail>(followUps);
        }
        catch (Exception e)
        {
            App.GlobalLog(e, NewRelicConstant.NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_FOLLOW_UP_PLANS);
        }
    }

    /// <summary>
    /// The potential follow-up plans
    /// </summary>
    public ObservableCollection<InjuryRefDetail> FollowUpPlans
    {
        get => _followUpPlans;
        set
        {
            _followUpPlans = value;
            onPropChange(nameof(FollowUpPlans));
        }
    }

    /// <summary>
    /// Selected follow-up plan
    /// </summary>
    public InjuryRefDetail SelectedFollowUpPlan
    {
        get => _selectedFollowUpPlan;
        set
        {
            _selectedFollowUpPlan = value;
            onPropChange(nameof(SelectedFollowUpPlan));
        }
    }

    #endregion
    #region SpecialTest




    /// <summary>
    /// Special tests conducted
    /// </summary>
    public ObservableCollection<SpecialTest> SpecialTests
    {
        get => _specialTests;
        set
        {
            // A null assignment is ignored, so the list is never replaced with nothing; the row
            // height is recalculated at 61 per test.
            if (value is null)
                return;

            _specialTests           = value;
            onPropChange(nameof(SpecialTests));
            SpecialTestLVRowHeight = value.Count > 0 ? value.Count * 61 : 0;
        }
    }

    public GridLength SpecialTestLVRowHeight
    {
        get => _specialTestLVRowHeight;
        set
        {
            _specialTestLVRowHeight = value;
            onPropChange(nameof(SpecialTestLVRowHeight));
        }
    }

    /// <summary>
    /// Use to remove special test
    /// </summary>
    public Command DeleteSpTestCommand => _deleteSpTestCommand ??= new Command(async e =>
    {
        // Only a SpecialTest parameter is handled; after the user confirms, it is removed and the
        // list height shrinks by 61.
        if (e is SpecialTest test)
        {
            // Arguments are the message, the title and the confirm and cancel button texts.
            var confirm = await UserDialogs.Instance.ConfirmAsync(AppResources.PleaseConfirmYouWouldLikeToRemoveThisSpecialTest, AppResources.Confirm, AppResources.Confirm, AppResources.Cancel);
            if (confirm)
            {
                SpecialTests.Remove(e as SpecialTest);
                onPropChange(nameof(SpecialTests));
                SpecialTestLVRowHeight = SpecialTests.Count > 0 ? SpecialTests.Count * 61 : 0;
            }
        }
    });

    
    /// <summary>
    /// Opens the special-test page modally. Its callback adds the chosen test with its result text
    /// and grows the list height by 61 per test.
    /// </summary>
    public Command AddSpecialTestCommand => _addSpecialTestCommand ??= new Command(async () =>
    {
        try
        {
            AddSpecialTestPageModel page_model = new()
            {
                FollowUpAction = (selectedSpecialTest, testResult) =>
                {
                    // Only text, reference id and reference value are set; InjuryId and the header
                    // are filled in by SaveInjury when it converts the tests.
                    SpecialTests.Add(new SpecialTest
                    {
                        TextValue   = testResult,
                        InjuryRefDetailId = selectedSpecialTest.InjuryRefDetailId,
                        RefValue    = selectedSpecialTest.PrimaryValue,
                    });
                    onPropChange(nameof(SpecialTests));
                    SpecialTestLVRowHeight = SpecialTests.Count > 0 ? SpecialTests.Count * 61 : 0;
                }
            };

            AddSpecialTestPage page = new() { BindingContext = page_model };

            await Navigation.PushModalAsync(page);
        }
        catch (Exception e)
        {
            App.GlobalLog(e, NewRelicConstant.NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.ADD_SPECIAL_TEST_COMMAND);
        }
    });

    #endregion
    #region Note

    


    /// <summary>
    /// Note that will go to the MT, ATC, or team docs to keep a meidcal record
    /// </summary>
    public string MedicalNoteEntry
    {
        get => _medicalNoteEntry;
        set
        {
            _medicalNoteEntry = value;
            onPropChange(nameof(MedicalNoteEntry));
        }
    }

    /// <summary>
    /// Note that the provider will speak with the coach
    /// </summary>
    public string NoteToCochEntry
    {
        get => _noteToCochEntry;
        set
        {
            _noteToCochEntry = value;
            onPropChange(nameof(NoteToCochEntry));
        }
    }

    #endregion


    /// <summary>
    /// Wraps SaveInjury; the RelayCommand attribute on SaveInjury also generates a
    /// SaveInjuryCommand, so both commands run the same method.
    /// </summary>
    public Command SaveCommand => _saveCommand ??= new Command(async () =>
                                                      {
                                                          await SaveInjury();
                                                      });

    /// <summary>
    /// Returns the school's approved providers, never null: an empty list when offline, when the
    /// call returns null, or when it throws.
    /// </summary>
    async Task<List<ProviderApproved>> GetApprovedProvidersBySchoolId()
    {
        if (!await IsInternetAvailableAsync()) return new List<ProviderApproved>();

        List<ProviderApproved> approvedProviders;

        try
        {
            ShowLoading();

            var t = await ChatApiCallCoach.Get()
                                          .GetApprovedProvidersBySchoolId(_student.School_ID);

            HideLoading();

            approvedProviders = t != null
                                    ? JsonConvert.DeserializeObject<List<ProviderApproved>>(
                                        CommonHelper.ConvertToString(t))
                                    : new List<ProviderApproved>();
        }
        catch (Exception e)
        {
            approvedProviders = new List<ProviderApproved>();
            
            App.GlobalLog(e, NewRelicConstant.NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_APPROVED_PROVIDERS_BY_SCHOOL_ID);
        }
        
        return approvedProviders;
    }

    /// <summary>
    /// Attaches the saved injury to the most recent chat page on the stack, broadcasts that over
    /// SignalR, refreshes that chat page's student info, removes the pages between it and this
    /// page, and then pops back to it.
    /// </summary>
    async Task AttachInjuryToChatAndNavigateBackToChatScreen(Guid injuryId)
    {
        try
        {
            if (!await IsInternetAvailableAsync())
                return;

            ShowLoading();

            // Finds the last ChatPage by its type name; with none on the stack the variable is
            // null, the first use below throws, and the catch logs it.
            var lastChatPageVM = Navigation.NavigationStack.Where(x => CommonHelper.AreStringsEqual(x.GetType().Name, nameof(ChatPage)))
                                        .LastOrDefault()
                                        ?.BindingContext as ChatPageModel;
            
            // The chat id, injury id, user, athlete and consent are all sent as text.
            var jsonStringObj = await ChatApiCallCoach.Get()
                                                 .AttachInjuryToGeneralChat(
                                                     lastChatPageVM.ChatID,
                                                     CommonHelper.ConvertToString(injuryId),
                                                     CommonHelper.ConvertToString(App.CurrentUser.UserGuid),
                                                     CommonHelper.ConvertToString(_student.AthleteGuid),
                                                     CommonHelper.ConvertToString(HaveParentalConsent));
            AthleteAndInjuryMini info;
            
            // With a null response no broadcast is sent and an empty info object is used.
            if (jsonStringObj != null)
            {
                info = JsonConvert.DeserializeObject<AthleteAndInjuryMini>(
                    CommonHelper.ConvertToString(jsonStringObj));

                // ChatID is parsed with new Guid, so a value that is not a Guid throws here, after
                // the injury has already been attached on the server.
                // With no hub yet, nothing is broadcast.
                await (App.SignalR?.InvokeAsync(SignalRMessageHubEvent.BroadcastInjuryAttachedToChat,
                                               new BroadcastInjuryAttachedPayload
                                               {
                                                   ChatId            = new Guid(lastChatPageVM.ChatID),
                                                   InjuryId          = injuryId,
                                                   AthleteGuid       = _student.AthleteGuid,
                                                   DistrictGuid      = lastChatPageVM._districtIdOfChat,
                                                   HaveParentalConsent = HaveParentalConsent
                                               }) ?? Task.CompletedTask);
            }
            else
                info = new AthleteAndInjuryMini();

            // The chat page's student info and consent are overwritten, then its student bubble is
            // refreshed.
            lastChatPageVM.StudentInfo            = info;
            lastChatPageVM._haveParentalConsent    = HaveParentalConsent;
            lastChatPageVM.RefreshStudentBubleThing();

            //Pope all page in navigation
            var navigationList = Application.Current.MainPage.Navigation.NavigationStack;

            //Finde object
            List<int> typeList = new();
            // Collects the index of every ChatPage; the last one is the chat being returned to.
            for (var i = 0; i < navigationList.Count; i++)
            {
                if(CommonHelper.AreStringsEqual(navigationList[i].GetType().Name, nameof(ChatPage)))
                    typeList.Add(i);
            }

            // Removes every page after that chat page except the top one, which Pop removes
            // afterwards. For example, with Home, Chat, Profile and this page, index starts at 2,
            // only Profile is removed, and Pop leaves Chat on top.
            var index = typeList.Last() + 1;
            List<Page> _pages = new();
            while (index < navigationList.Count - 1)
            {
                _pages.Add(navigationList[index]);
                index++;
            }

            foreach (var modelObj in _pages)
            {
                Navigation.RemovePage(modelObj);
            }
            
            // The student-info area heights depend on whether the chat page shows student info.
            lastChatPageVM.StudentInfoStackHeight = lastChatPageVM.ShowStudentInfo ? 430 : 50;
            lastChatPageVM.StudentInfoFrameHeight = lastChatPageVM.ShowStudentInfo ? 420 : 40;
            lastChatPageVM.StudentInfoGridHeight  = 315;
            
            HideLoading();
            
            await Pop();
        }
        catch (Exception e)
        {
            HideLoading();
            App.GlobalLog(e, NewRelicConstant.NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.ATTACH_INJURY_TO_CHAT_AND_NAVIGATE_BACK_TO_CHAT_SCREEN);
        }
    }

    public bool AddTreatmentSelected
    {
        get => _addTreatmentSelected;
        set
        {
            _addTreatmentSelected = value;
            onPropChange(nameof(AddTreatmentSelected));

            // Every toggle, on or off, clears the current assessment.
            CurrentAssessment = string.Empty;
            if (ModalityLVHeight.Value > 0)
                ArrowClickedCmd?.Execute("2");

            if (TherapeuticExerciseLVHeight.Value > 0)
                ArrowClickedCmd?.Execute("3");

            // On shows the treatment block at Auto height; off hides it at 0.
            if (value)
            {
                IsOptionalTreatmentFieldsVisible = true;
                TreatmentSectionRowHeight = GridLength.Auto;
            }
            else
            {
                IsOptionalTreatmentFieldsVisible = false;
                TreatmentSectionRowHeight = 0;
            }

            // Tells the page to re-measure after the treatment block changes size.
            AddOrRemoveHeight?.Invoke();
        }
    }

    public GridLength TreatmentSectionRowHeight
    {
        get => _treatmentSectionRowHeight;
        set
        {
            _treatmentSectionRowHeight = value;
            onPropChange(nameof(TreatmentSectionRowHeight));
        }
    }

    /// <summary>
    /// Treatment latest clinical assessment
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

    /// <summary>
    /// Date for treatment session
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

    /// <summary>
    /// Time for therapy session
    /// </summary>
    public TimeSpan TreatmentTime
    {
        get => _treatmentTime;
        set
        {
            _treatmentTime = value;
            onPropChange(nameof(TreatmentTime));
        }
    }

        /// <summary>
        /// Posts a treatment for the saved injury and returns the server's copy. A null response
        /// returns the locally built treatment with id 0, and offline or on error a new empty one;
        /// SaveInjury treats an InjuryTreatmentId of 0 as failure.
        /// </summary>
        private async Task<InjuryTreatment> SaveTreatment(int NewInjuryID)
        {
            try
            {
                if (!await IsInternetAvailableAsync())
                {
                    return new InjuryTreatment();
                }

                InjuryTreatmentNote medicalNote = new InjuryTreatmentNote();
                InjuryTreatmentNote medicalNoteAthlete = new InjuryTreatmentNote();
                List<InjuryTreatmentNote> lstInjuryNote = new List<InjuryTreatmentNote>();

                // The treatment time is the picked date plus the picked time, stamped with the
                // device's current offset; for example day D and 09:30 become D 09:30 at the
                // present offset.
                InjuryTreatment treatment = new InjuryTreatment
                {
                    InjuryTreatmentId = 0,
                    InjuryTreatmentGuid = Guid.Empty,
                    TreatmentDate = new DateTimeOffset(TreatmentDate.Date + TreatmentTime, DateTimeOffset.Now.Offset),
                    CurrentAssessment = CurrentAssessment.ConvertToTrimString()
                };

                // Two notes are always sent: type 1 carries the trimmed medical note, type 2 an
                // empty text.
                medicalNote.InjuryTreatmentNoteId = 0;
                medicalNote.Note = MedicalNoteEntry.ConvertToTrimString();
                medicalNote.NoteType = 1;

                medicalNoteAthlete.InjuryTreatmentNoteId = 0;
                medicalNoteAthlete.Note = string.Empty;
                medicalNoteAthlete.NoteType = 2;

                lstInjuryNote.Add(medicalNote);
                lstInjuryNote.Add(medicalNoteAthlete);

                treatment.Notes = lstInjuryNote;

                List<InjuryTreatmentRefXref> LstRef = new List<InjuryTreatmentRefXref>();

                // Selected modalities, therapeutic exercises and anatomical sites all become
                // treatment references, each stamped with the current user.
                foreach (var modality in Modalities.Where(x => x.IsSelected))
                {
                    LstRef.Add(new InjuryTreatmentRefXref
                    {
                        InjuryTreatmentId = 0,
                        InjuryRefDetailId = modality.InjuryRefDetailId,
                        InjuryRefHeader = modality.InjuryRefHeader,
                        CreatedBy = App.CurrentUser.UserId
                    });
                }
                foreach (var exercise in TherapeuticExercises.Where(x => x.IsSelected))
                {
                    LstRef.Add(new InjuryTreatmentRefXref
                    {
                        InjuryTreatmentId = 0,
                        InjuryRefDetailId = exercise.InjuryRefDetailId,
                        InjuryRefHeader = exercise.InjuryRefHeader,
                        CreatedBy = App.CurrentUser.UserId
                    });
                }
                foreach (var site in AnatomicalSites.Where(x => x.IsSelected))
                {
                    LstRef.Add(new InjuryTreatmentRefXref
                    {
                        InjuryTreatmentId = 0,
                        InjuryRefDetailId = site.InjuryRefDetailId,
                        InjuryRefHeader = site.InjuryRefHeader,
                        CreatedBy = App.CurrentUser.UserId
                    });
                }

                treatment.TreatmentReferences = LstRef;
                treatment.ModifiedBy = App.CurrentUser.UserId;
                treatment.AthleteId = _student.ID;
                // SaveInjury has already rejected a null or placeholder sport before this runs.
                treatment.SportId = SelectedSport.ID;
                treatment.InjuryId = NewInjuryID;
                // A treatment never messages guardians, so every messaging field is off or empty.
                treatment.twoWayMessengerXref = new TwoWayMessengerXref
                {
                    NoteToGuardiansMessage = string.Empty,
                    EnableTwoWayCommunication = false,
                    IsMessageThreadClosed = false,
                    NoteToGuardians = false,
                    AttachTheInjuryPdfOverview = false
                };

                // The treatment is sent as JSON text and the response deserialized back into an
                // InjuryTreatment.
                string requestText = Newtonsoft.Json.JsonConvert.SerializeObject(treatment);
                dynamic result = await AthleteApiCallCoach.Get().SaveInjuryTreatment(requestText);
                if (result != null)
                {
                    treatment = Newtonsoft.Json.JsonConvert.DeserializeObject<InjuryTreatment>(RalriVio.Helpers.CommonHelper.ConvertToString(result));
                }

                return treatment;

            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, $"{NewRelicConstant.NEW_INJURY_PAGEMODEL}{NewRelicConstant.DOT}{NewRelicConstant.SAVE_TREATMENT}");
                return new InjuryTreatment();
            }
        }

    /// <summary>
    /// Posts the medical note as a MedicalInjury chat message in the injury's chat. Success means
    /// the saved message came back with a ChatMessageId other than Guid.Empty, compared as text;
    /// offline, a null response or an error gives false.
    /// </summary>
    public async Task<bool> SendMedicalNoteMessageAsync(Guid ChatID, Guid districtId)
    {
        try
        {
            if (await IsInternetAvailableAsync() == false)
            {
                return false;
            }

            ChatMessage CM = new ChatMessage()
            {
                ChatId = ChatID,
                CreatedByRecipientId = App.CurrentUser.UserGuid,
                MessageText = MedicalNoteEntry,
                MessageType = ChatMessageType.MedicalInjury,
                CreatedByRecipientType = App.CurrentAppMode == AppMode.Coach ? ChatRecipientType.Coach : ChatRecipientType.IndrAthlete,
            };
            // The request wraps the message with the district id in an anonymous object before
            // serializing.
            dynamic chatMessageRequest = new { ChatMessage = CM, DistrictId = districtId };
            dynamic Result = await ChatApiCallCoach.Get().ChangeChatMessage(JsonConvert.SerializeObject(chatMessageRequest));

            if (Result != null)
            {
                ChatMessage savedMessage = JsonConvert.DeserializeObject<ChatMessage>(CommonHelper.ConvertToString(Result));
                return !CommonHelper.AreStringsEqual(CommonHelper.ConvertToString(savedMessage.ChatMessageId), CommonHelper.ConvertToString(Guid.Empty));
            }

            return false;
        }
        catch (Exception exp)
        {
            App.GlobalLog(exp, NewRelicConstant.NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.SEND_MEDICAL_NOTE_MESSAGE_ASYNC);
            return false;
        }
    }

    /// <summary>
    /// Loads facility referral options for the district and, for an existing injury, marks its
    /// stored referrals and refreshes the summary. A stored id not in the list makes First throw,
    /// which is logged.
    /// </summary>
    private async Task GetReferredLocations()
    {
        try
        {
            if (await IsInternetAvailableAsync() == false)
            {
                return;
            }

            dynamic Returned = await AthleteApiCallCoach.Get().FacilityReferrals(CommonHelper.ConvertToString(App.DistrictGuid));
            if (Returned != null)
            {
                IEnumerable<IDValuePairForCB> referredLocations = JsonConvert.DeserializeObject<IEnumerable<IDValuePairForCB>>(CommonHelper.ConvertToString(Returned));
                ReferredLocation = new ObservableCollection<IDValuePairForCB>(referredLocations);

                // The null-conditional makes the comparison false when there is no existing
                // injury, since a null count is not greater than 0.
                if (_existingInjury?.FacilityReferrals.Count() > 0)
                {
                    foreach (var fr in _existingInjury.FacilityReferrals)
                    {
                        ReferredLocation.First(x => x.ID == fr.FacilityReferralId).IsSelected = true;
                    }
                    SelectedReferredLocation = buildSelectedCheckboxesFromSourceAsString(ReferredLocation);
                    SelectedReferredLocationTextColor = CommonHelper.AreStringsEqual(SelectedReferredLocation, Constants.CLICK_TO_SELECT) ? AppColors.DISABLE_GRAY_COLOR : AppColors.BLACK_COLOR;
                    SelectedReferredLocationRowHeight = 30.0;
                    SelectedReferredLocationIsNotVisible = false;
                }
            }
        }
        catch (Exception exp)
        {
            App.GlobalLog(exp, NewRelicConstant.NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_REFERRED_LOCATIONS);
        }
    }

        /// <summary>
        /// Same as GetReferredLocations but for physician referrals, matched by
        /// PhysicianReferralId.
        /// </summary>
        private async Task GetReferredTo()
        {
            try
            {
                if (await IsInternetAvailableAsync())
                {
                    var referredToObj = await AthleteApiCallCoach.Get().PhysicianReferrals(CommonHelper.ConvertToString(App.DistrictGuid));
                    if (referredToObj != null)
                    {
                        IEnumerable<IDValuePairForCB> ReferredTosList = JsonConvert.DeserializeObject<IEnumerable<IDValuePairForCB>>(CommonHelper.ConvertToString(referredToObj));
                        ReferredTo = new System.Collections.ObjectModel.ObservableCollection<IDValuePairForCB>(ReferredTosList);

                        //we are updating
                        if (_existingInjury?.PhysicianReferrals.Count() > 0)
                        {
                            // Marks each stored physician referral; an id missing from the fetched
                            // list throws and is logged.
                            foreach (var pr in _existingInjury.PhysicianReferrals)
                            {
                                ReferredTo.First(x => x.ID == pr.PhysicianReferralId).IsSelected = true;
                            }

                            SelectedReferredTo = buildSelectedCheckboxesFromSourceAsString(ReferredTo);
                            SelectedReferredToTextColor = CommonHelper.AreStringsEqual(SelectedReferredTo, Constants.CLICK_TO_SELECT) ? AppColors.DISABLE_GRAY_COLOR : AppColors.BLACK_COLOR;
                            SelectedReferredToRowHeight = 30d;
                            SelectedReferredToIsNotVisible = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_REFERRED_TO);
            }
        }

    /// <summary>
    /// Validates the form, builds and posts the injury, then optionally posts a medical note and a
    /// treatment, and finally navigates according to the flow. Offline it does nothing.
    /// </summary>
    [RelayCommand]
    async Task SaveInjury()
    {
        try
        {
            if (await IsInternetAvailableAsync())
            {
                // Missing field names accumulate with a trailing comma and space; for example, no
                // sport and no mechanism give "Sport, Injury Mechanism, " after the
                // required-fields text.
                var errMessage = string.Empty;
                // Each single-choice field fails on null or on its -1 placeholder.
                if (SelectedSport == null || SelectedSport.ID == -1) errMessage += "Sport, ";
                if (SelectedSurfaceType == null || SelectedSurfaceType.InjuryRefDetailId == -1) errMessage += "Type of Surface, ";
                if (SelectedInjuryNature == null || SelectedInjuryNature.InjuryRefDetailId == -1) errMessage += "Injury Nature, ";
                if (SelectedWhereInjuryOccurred == null || SelectedWhereInjuryOccurred.InjuryRefDetailId == -1) errMessage += "Where Injury Occured, ";
                if (string.IsNullOrEmpty(Mechanism)) errMessage += "Injury Mechanism, ";
                if (AnatomicalSites.Where(x => x.IsSelected).Count() == 0) errMessage += "Anatomical Site, ";
                if (InjuryTypes.Where(x => x.IsSelected).Count() == 0) errMessage += "Injury Type, ";
                // Trimming first means an assessment of only spaces counts as empty.
                CurrentAssessment = CommonHelper.ConvertToTrimString(CurrentAssessment);
                // The assessment is required only when a treatment is being added.
                if (AddTreatmentSelected && string.IsNullOrEmpty(CurrentAssessment)) errMessage += "Current Assessment, ";

                if (!string.IsNullOrEmpty(errMessage))
                {
                    SimpleAlert($"{AppResources.TheFollowingFieldsAreRequired}{errMessage}");
                }
                else
                {
                    // Concussion checks run only after the general checks pass, and use their own
                    // message.
                    if (IsConcussion)
                    {
                        errMessage = string.Empty;
                        if (ConcussionLocList.Where(x => x.IsSelected).Count() == 0) errMessage += $"{AppResources.ConcussionOccurredAt}, ";
                        // A Yes answer also needs an unconscious length; the later concussion code
                        // relies on these checks to find a selected item.
                        if (LossOfConsciousnessList.Where(x => x.IsSelected).Count() == 0)
                            errMessage += $"{AppResources.LossOfConsciousness}, ";
                        else if (CommonHelper.AreStringsEqual(LossOfConsciousnessList.Where(x => x.IsSelected).First().PrimaryValue, "Yes") && SelectedUnconsciousLength == null)
                            errMessage += $"{AppResources.IfYesHowLongWasAthleteUnconsciousFor}, ";
                        if (HeadContactItemList.Where(x => x.IsSelected).Count() == 0) errMessage += $"{AppResources.WhatMadeContactWithAthleteHeadOrNeck}, ";
                        if (string.IsNullOrEmpty(YearsPlayingSport)) errMessage += $"{AppResources.YearsPlayingSport}, ";
                        if (SelectedTeamLevel == null) errMessage += $"{AppResources.TeamLevel}, ";
                        if (string.IsNullOrEmpty(Height)) errMessage += $"{AppResources.Height}, ";
                        if (string.IsNullOrEmpty(Weight)) errMessage += $"{AppResources.Weight}, ";
                        if (string.IsNullOrEmpty(NumberOfConcussions)) errMessage += $"{AppResources.PreviousNumberOfConcussions}, ";
                        // A Yes for the previous concussion also needs both month and year.
                        if (MostRecentLossOfConsciousnessRadBtnList.Where(x => x.IsSelected).Count() == 0)
                            errMessage += $"{AppResources.LossOfConsciousnessInMostRecentPreviousConcussion}, ";
                        else if (CommonHelper.AreStringsEqual(MostRecentLossOfConsciousnessRadBtnList.Where(x => x.IsSelected).First().PrimaryValue, "Yes") && (SelectedMonthOfMostRecentConcussion == null || SelectedYearOfMostRecentConcussion == null))
                            errMessage += $"{AppResources.IfYesDateOfMostRecentPreviousConcussion}, ";

                        if (!string.IsNullOrEmpty(errMessage))
                        {
                            SimpleAlert($"{AppResources.TheFollowingFieldsAreRequiredToReportAConcussion}{errMessage}");
                            return;
                        }
                    }

                    // InjuryID 0 marks a new injury; mode is the current app mode as an integer.
                    var injInfo = new InjuryInfo
                    {
                        InjuryID = _existingInjury != null ? _existingInjury.InjuryID : 0,
                        AthleteID = _student.ID,
                        ModeType = CommonHelper.ConvertToInteger(App.CoachAppMode)
                    };

                    // Four cases for the injury moment. Date unknown but time known: today's date
                    // with the time. Date known but time unknown: the date at midnight. Both
                    // unknown: no offset at all. Both known: see below.
                    if (InjuryDateUnknown && !InjuryTimeUnknown)
                    {
                        injInfo.InjuryDateOffset = StaticHelpers.DateAndTimeCombine(DateTime.Now.Date, InjuryTime);
                        injInfo.InjuryDateUnknown = true;
                        injInfo.InjuryTimeUnknown = false;
                    }
                    else if (!InjuryDateUnknown && InjuryTimeUnknown)
                    {
                        injInfo.InjuryDateOffset = StaticHelpers.DateAndTimeCombine(InjuryDate, new TimeSpan());
                        injInfo.InjuryDateUnknown = false;
                        injInfo.InjuryTimeUnknown = true;
                    }
                    else if (InjuryDateUnknown && InjuryTimeUnknown)
                    {
                        injInfo.InjuryDateOffset = null;
                        injInfo.InjuryDateUnknown = true;
                        injInfo.InjuryTimeUnknown = true;
                    }
                    else
                    {
                        // Only an existing injury has stored offset text; when it contains this
                        // literal, the local date plus time converts implicitly to an offset,
                        // otherwise Constants.GetDateTimeWithCSTOffSet builds it.
                        if (InjuryDateInString.Contains("+05:00"))
                        {
                            DateTimeOffset dt1 = InjuryDate + InjuryTime;
                            injInfo.InjuryDateOffset = dt1;
                        }
                        else
                        {
                            injInfo.InjuryDateOffset = Constants.GetDateTimeWithCSTOffSet(InjuryDate, InjuryTime);
                        }

                        injInfo.InjuryDateUnknown = false;
                        injInfo.InjuryTimeUnknown = false;
                    }
                    // The single-choice ids were checked above, so none of these is null or -1.
                    injInfo.SportID = SelectedSport.ID;
                    injInfo.SurfaceTypeId = SelectedSurfaceType.InjuryRefDetailId;
                    injInfo.InjuryNatureId = SelectedInjuryNature.InjuryRefDetailId;
                    injInfo.InjuryOccurredId = SelectedWhereInjuryOccurred.InjuryRefDetailId;
                    injInfo.Mechanism = Mechanism;
                    injInfo.ModifiedBy = App.CurrentUser.UserId;
                    // A new injury starts as Open; an existing one keeps its status.
                    injInfo.Status = _existingInjury != null ? _existingInjury.Status : "Open";
                    var refs = new List<InjuryRefXref>();

                    // keyCount restarts for each group, so the first selected item of every group
                    // is marked as its primary record; with Knee and Ankle selected, Knee is
                    // primary.
                    var keyCount = 0;
                    keyCount = 0;
                    foreach (InjuryRefDetailSelected item in AnatomicalSites.Where(x => x.IsSelected))
                    {
                        refs.Add(new InjuryRefXref
                        {
                            InjuryId = 0,
                            InjuryRefDetailId = item.InjuryRefDetailId,
                            InjuryRefHeader = item.InjuryRefHeader,
                            PrimaryRecord = keyCount == 0,
                            CreatedBy = App.CurrentUser.UserId
                        });
                        keyCount++;
                    }

                    keyCount = 0;
                    foreach (InjuryRefDetailSelected item in InjuryTypes.Where(x => x.IsSelected))
                    {
                        refs.Add(new InjuryRefXref
                        {
                            InjuryId = 0,
                            InjuryRefDetailId = item.InjuryRefDetailId,
                            InjuryRefHeader = item.InjuryRefHeader,
                            PrimaryRecord = keyCount == 0,
                            CreatedBy = App.CurrentUser.UserId
                        });
                        keyCount++;
                    }

                    // The optional fields are sent only while that block is expanded; otherwise
                    // none of them is set on the injury.
                    if (OptionalInjuryFieldsSelected)
                    {
                        keyCount = 0;
                        foreach (InjuryRefDetailSelected item in BodySides.Where(x => x.IsSelected))
                        {
                            refs.Add(new InjuryRefXref
                            {
                                InjuryId = 0,
                                InjuryRefDetailId = item.InjuryRefDetailId,
                                InjuryRefHeader = item.InjuryRefHeader,
                                PrimaryRecord = keyCount == 0,
                                CreatedBy = App.CurrentUser.UserId
                            });
                            keyCount++;
                        }

                        keyCount = 0;
                        foreach (InjuryRefDetailSelected item in Observations.Where(x => x.IsSelected))
                        {
                            refs.Add(new InjuryRefXref
                            {
                                InjuryId = 0,
                                InjuryRefDetailId = item.InjuryRefDetailId,
                                InjuryRefHeader = item.InjuryRefHeader,
                                PrimaryRecord = keyCount == 0,
                                CreatedBy = App.CurrentUser.UserId
                            });
                            keyCount++;
                        }

                        keyCount = 0;
                        foreach (InjuryRefDetailSelected item in Palpations.Where(x => x.IsSelected))
                        {
                            refs.Add(new InjuryRefXref
                            {
                                InjuryId = 0,
                                InjuryRefDetailId = item.InjuryRefDetailId,
                                InjuryRefHeader = item.InjuryRefHeader,
                                PrimaryRecord = keyCount == 0,
                                CreatedBy = App.CurrentUser.UserId
                            });
                            keyCount++;
                        }

                        keyCount = 0;
                        foreach (InjuryRefDetailSelected item in InitialTreatments.Where(x => x.IsSelected))
                        {
                            refs.Add(new InjuryRefXref
                            {
                                InjuryId = 0,
                                InjuryRefDetailId = item.InjuryRefDetailId,
                                InjuryRefHeader = item.InjuryRefHeader,
                                PrimaryRecord = keyCount == 0,
                                CreatedBy = App.CurrentUser.UserId
                            });
                            keyCount++;
                        }

                        // Special tests are copied to InjuryRefXref through JSON, so matching
                        // property names carry over; the header is then forced to SpecialTests and
                        // the creator to the current user.
                        var _tmp_list = JsonConvert.DeserializeObject<List<InjuryRefXref>>(JsonConvert.SerializeObject(SpecialTests));
                        foreach (var item in _tmp_list)
                        {
                            item.InjuryId = 0;
                            item.CreatedBy = App.CurrentUser.UserId;
                            item.InjuryRefHeader = InjuryRefHeader.SpecialTests;
                        }
                        refs.AddRange(_tmp_list);

                        #region Physician Referrals

                        // Each selected physician referral is sent with InjuryId 0 and DoDelete
                        // false.
                        var obj_PhyRefList = new List<PhysicianReferral>();
                        foreach (IDValuePairForCB item in ReferredTo.Where(x => x.IsSelected))
                        {
                            obj_PhyRefList.Add(new PhysicianReferral()
                            {
                                PhysicianReferralId = item.ID,
                                InjuryId = 0,
                                CreatedBy = App.CurrentUser.UserId,
                                DoDelete = false
                            });
                        }
                        injInfo.PhysicianReferrals = obj_PhyRefList;
                        #endregion

                        #region Health Facility Referrals

                        // Each selected facility referral is sent with only its id and creator.
                        var obj_HealthFac = new List<FacilityReferral>();
                        foreach (IDValuePairForCB item in ReferredLocation.Where(x => x.IsSelected))
                        {
                            obj_HealthFac.Add(new FacilityReferral()
                            {
                                FacilityReferralId = item.ID,
                                CreatedBy = App.CurrentUser.UserId
                            });
                        }
                        injInfo.FacilityReferrals = obj_HealthFac;
                        #endregion
                        injInfo.RequiredSurgery = RequireSurgery;
                        injInfo.EligibleToParticipate = PlayerAbleToParticipate;
                        // An unknown return date is sent as null.
                        if (EstimatedReturnUnknown)
                            injInfo.EstimatedReturnDate = null;
                        else
                            injInfo.EstimatedReturnDate = EstimatedReturnToPlayDate;
                        // The plan's id and its display text are both sent.
                        if (SelectedFollowUpPlan != null)
                        {
                            injInfo.FollowUpPlanID = SelectedFollowUpPlan.InjuryRefDetailId;
                            injInfo.FollowUpPlan = SelectedFollowUpPlan.PrimaryValue;
                        }
                    }

                    injInfo.IsConcussion = IsConcussion;

                    // Concussion fields are filled only for a concussion; validation above
                    // guarantees a selected location, loss-of-consciousness answer and
                    // previous-concussion answer for the First calls.
                    if (IsConcussion)
                    {
                        injInfo.ATCEvaldate = FirstEvaluatedDateByAT;
                        if (FirstEvaluatedDateByPhysUnknown)
                            injInfo.PhysicianEvalDate = null;
                        else
                            injInfo.PhysicianEvalDate = FirstEvaluatedDateByPhys;
                        // Only one location is selected, because the radio tap clears the others.
                        injInfo.ConcussionLocation = ConcussionLocList.Where(x => x.IsSelected).First().InjuryRefDetailId;
                        var _lossOfCon = LossOfConsciousnessList.Where(x => x.IsSelected).First();
                        injInfo.LossOfConsciousness = _lossOfCon.InjuryRefDetailId;
                        if (CommonHelper.AreStringsEqual(_lossOfCon.PrimaryValue, "Yes"))
                            injInfo.UnconsciousLength = SelectedUnconsciousLength.InjuryRefDetailId;

                        keyCount = 0;
                        // Head contacts follow the same primary-record rule as the other
                        // multi-selects.
                        foreach (InjuryRefDetailSelected item in HeadContactItemList.Where(x => x.IsSelected))
                        {
                            refs.Add(new InjuryRefXref
                            {
                                InjuryId = 0,
                                InjuryRefDetailId = item.InjuryRefDetailId,
                                InjuryRefHeader = item.InjuryRefHeader,
                                PrimaryRecord = keyCount == 0,
                                CreatedBy = App.CurrentUser.UserId
                            });
                            keyCount++;
                        }
                        injInfo.WearingHelmet = Helmet;
                        injInfo.YearsPlayingSport = CommonHelper.ConvertToInteger(Math.Round(Convert.ToDouble(YearsPlayingSport)));
                        injInfo.TeamLevel = SelectedTeamLevel.InjuryRefDetailId;
                        injInfo.Height = CommonHelper.ConvertToInteger(Math.Round(Convert.ToDouble(Height)));
                        injInfo.Weight = CommonHelper.ConvertToInteger(Math.Round(Convert.ToDouble(Weight)));
                        injInfo.NumberOfConcussions = CommonHelper.ConvertToInteger(Math.Round(Convert.ToDouble(NumberOfConcussions)));
                        // For a Yes answer the month and year IDs, checked above, are sent.
                        var _mrctLOC = MostRecentLossOfConsciousnessRadBtnList.Where(x => x.IsSelected).First();
                        injInfo.LossOfConInLastConcussion = _mrctLOC.InjuryRefDetailId;

                        if (CommonHelper.AreStringsEqual(_mrctLOC.PrimaryValue, "Yes"))
                        {
                            injInfo.MostRecentConcussionMonth = SelectedMonthOfMostRecentConcussion.ID;
                            injInfo.MostRecentConcussionYear = SelectedYearOfMostRecentConcussion.ID;
                        }
                    }

                    // With notifying on, the note is sent; a closed thread forces two-way
                    // communication off.
                    if (NotifyToGuardian)
                    {
                        injInfo.twoWayMessengerXref = new TwoWayMessengerXref
                        {
                            NoteToGuardiansMessage = NoteToGuardianDesc,
                            EnableTwoWayCommunication = IsMessageThreadOrInjuryClosed ? false : EnableTwoWayCommunication,
                            IsMessageThreadClosed = IsMessageThreadOrInjuryClosed
                        };
                    }
                    else
                    {
                        // With notifying off, no note is sent and two-way is off, but the closed
                        // flag is still passed along.
                        injInfo.twoWayMessengerXref = new TwoWayMessengerXref
                        {
                            NoteToGuardiansMessage = "",
                            EnableTwoWayCommunication = false,
                            IsMessageThreadClosed = IsMessageThreadOrInjuryClosed
                        };
                    }

                    // The guardian note is required only when the thread is open, the guardian
                    // section is shown and notifying is on.
                    if (!IsMessageThreadOrInjuryClosed && ShowGuardianSection && NotifyToGuardian && string.IsNullOrEmpty(NoteToGuardianDesc))
                    {
                        await AlertAsync("Guardian note field is required.");
                        HideLoading();
                        return;
                    }

                    injInfo.InjuryReferences = refs;
                    injInfo.CreatedBy = App.CurrentUser.UserId;
                    // The coach note is trimmed, and a null or empty one is sent as an empty
                    // string.
                    injInfo.NoteToCoach = (string.IsNullOrEmpty(NoteToCochEntry)) ? string.Empty : CommonHelper.ConvertToTrimString(NoteToCochEntry);

                    ShowLoading();
                    var data = JsonConvert.SerializeObject(injInfo);
                    // The whole injury is sent as JSON text; the response, when present, is read
                    // as an InjuryInfoModel.
                    dynamic result = await AthleteApiCallCoach.Get().SaveInjuryInformation(data);
                    HideLoading();
                    if (result != null)
                    {
                        var obj = (JsonConvert.DeserializeObject<InjuryInfoModel>(CommonHelper.ConvertToString(result)));
                        // Recipients registered for the EVENT_ON_INJURY_UPDATE token are told an
                        // injury changed; this happens before the returned id is checked.
                        WeakReferenceMessenger.Default.Send<object, string>(this, "EVENT_ON_INJURY_UPDATE");
                        // A positive InjuryID means the save succeeded; anything else shows the
                        // save-error alert and stays on the page.
                        if (obj.InjuryID > 0)
                        {
                            #region Save Medical Note
                            // The medical note is trimmed and sent only when non-empty; a failure
                            // alerts but the save continues.
                            MedicalNoteEntry = CommonHelper.ConvertToTrimString(MedicalNoteEntry);
                            if (!string.IsNullOrEmpty(MedicalNoteEntry))
                            {
                                ShowLoading();
                                bool noteSaved = await SendMedicalNoteMessageAsync(obj.ChatId, obj.districtId);
                                HideLoading();
                                if (!noteSaved)
                                    SimpleAlert(AppResources.ErrorWhileSavingMedicalNote);
                            }
                            #endregion

                            #region Save Treatment
                            // A failed treatment alerts and returns before any navigation, leaving
                            // the already saved injury in place.
                            if (AddTreatmentSelected)
                            {
                                ShowLoading();
                                var treatment = await SaveTreatment(obj.InjuryID);
                                HideLoading();
                                if (treatment.InjuryTreatmentId == 0)
                                {
                                    SimpleAlert(AppResources.ErrorWhileAddingNewTreatment);
                                    return;
                                }
                            }
                            #endregion

                            // After a successful save, the flow decides where to go.
                            switch (_currentFlow)
                            {
                                // The chat flow attaches the injury by its Guid and returns to the
                                // chat.
                                case NewInjuryViewModelFlow.FromChatScreen:
                                    await AttachInjuryToChatAndNavigateBackToChatScreen(obj.InjuryGuid);
                                    break;
                                case NewInjuryViewModelFlow.FromNewMessage:
                                    // The new-message flow opens provider selection, passing the
                                    // athlete, flow, consent, approved providers and the saved
                                    // injury.
                                    var providers = await GetApprovedProvidersBySchoolId();
                                    await App.PushPage(App.ViewFactory.CreatePageWithGrid(AppMode.Coach,
                                                                    ".Coach.SelectProvidersPageModel",
                                                                    ".Coach.SelectProvidersPage",
                                                                    true,
                                                                    new object[] { _student, _currentFlow, HaveParentalConsent, providers, obj }));
                                    break;
                                case NewInjuryViewModelFlow.FromStudentProfile_New:
                                case NewInjuryViewModelFlow.FromStudentProfile_Existing:
                                    // The profile flows refresh the student overview's Health tab
                                    // injury list and, when the injury overview is showing, its
                                    // details, then pop this page.
                                    var newStuOverVw = Navigation.NavigationStack.Where(x => CommonHelper.AreStringsEqual(x.GetType().Name, "NewStudentOverviewPage")).FirstOrDefault();
                                    if (newStuOverVw != null)
                                    {
                                        var pgMdl = newStuOverVw.BindingContext as NewStudentOverviewPageModel;
                                        // The Health tab is looked up only when the overview has
                                        // views.
                                        if (pgMdl._viewList.Count > 0)
                                            (pgMdl._viewList.Where(x => CommonHelper.AreStringsEqual(x.Key, "Health")).FirstOrDefault().Value.BindingContext as StudentInjuriesTabPageModel).GetInjuriesTask();

                                        if (CommonHelper.AreStringsEqual(pgMdl.SelectedView.GetType().Name, "NewInjuryOverviewPage"))
                                            (pgMdl.SelectedView.BindingContext as NewInjuryOverviewPageModel).GetInjuryInfo();
                                    }
                                    await Pop();
                                    break;
                                default:
                                    break;
                            }
                        }
                        else
                            SimpleAlert(AppResources.ErrorWhileSavingInjury);
                    }
                }
            }
        }
        catch (Exception ex)
        {
            HideLoading();
            App.GlobalLog(ex, NewRelicConstant.NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.SAVE_INJURY);
        }
    }

    /// <summary>
    /// Parameterless delegate type used for the AddOrRemoveHeight event.
    /// </summary>
    public delegate void EventAction();
}
