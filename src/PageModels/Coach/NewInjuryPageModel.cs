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

namespace RalriVio.PageModels.Coach;

public partial class NewInjuryPageModel : BasePageModel
{
    public string PageSubTitle { get; set; }
    /// <summary>
    /// Declared with new, so it hides the base ShowHeader; code that holds this object as
    /// BasePageModel reads the base member, not this one.
    /// </summary>
    public new bool ShowHeader { get; set; }

    private bool _estimatedReturnUnknown;
    private NewInjuryViewModelFlow _currentFlow;
    private AthleteMobile _student;
    public string StudentName { get; set; }
    public string SID { get; set; }
    public string DOB { get; set; }
    private GridLength _haveParentalConsentRowHeight;
    private bool _haveParentalConsent;
    private bool _isConcussionVisible;
    private bool _isOptionalInjuryFieldsVisible;
    private bool _isOptionalTreatmentFieldsVisible;
    private string _sportActivityText;
    private Thickness _sportActivityStarMargin;
    private string _sportActivityPickerText;
    // Message
    private bool _isMessageThreadOrInjuryClosed;
    private bool _hasGuardianMessages;
    private bool _isMessageThreadClosed;
    private bool _showThreadClosed;
    private bool _showTwoWay;
    private bool _enableGuardian;
    private string _noteToGuardianDesc;
    bool _isPdfAttached;
    private bool _enableTwoWayCommunication;
    private InjuryInfo _existingInjury;

    /// <summary>
    /// Shared height of 30 used for the parental-consent row and as the starting height of every
    /// selection-summary row.
    /// </summary>
    private const int RowHeight = 30;

    private const int AthleticsLeftThickness = 37;
    private const int LeftThickness = 74;

    private bool IsApiLoading = false;


    /// <summary>
    /// existingInjury null means a new injury; otherwise the form is filled from it. flow sets the
    /// titles and decides whether the header and parental-consent row are shown. A null student
    /// throws immediately, because its name, ids and School_ID are read below.
    /// </summary>
    public NewInjuryPageModel(AthleteMobile student, NewInjuryViewModelFlow flow, InjuryInfo existingInjury = null) : base(false)
    {
        if (student is null)
        {
            throw new Exception("Student must be provided in the constructor");
        }

        // Starts as "unknown". EstimatedReturnToPlayDate is still set to now further down, so the
        // date picker has a default if the box is unchecked.
        EstimatedReturnUnknown = true;

        _currentFlow = flow;
        // The header is shown only in the FromNewMessage flow.
        ShowHeader = _currentFlow == NewInjuryViewModelFlow.FromNewMessage;
        IsNotRootPage = true;
        ShowLogo = false;
        ShowTitle = true;
        PageTitle = AppResources.NewMessage;
        _student = student;
        StudentName = student.Name;
        SID = student.SID;
        DOB = student.DoBToString;

        // Label, picker placeholder and star margin switch together on the app mode: Athletics
        // uses a left margin of 37, any other mode uses 74.
        SportActivityText = App.CoachAppMode == ModeType.Athletics ? AppResources.Sport : AppResources.Activity;
        SportActivityPickerText = App.CoachAppMode == ModeType.Athletics ? Constants.SELECT_SPORT : Constants.SELECT_ACTIVITY;
        SportActivityStarMargin = App.CoachAppMode == ModeType.Athletics ? new Thickness(AthleticsLeftThickness, 0, 0, 0) : new Thickness(LeftThickness, 0, 0, 0);

        _existingInjury = existingInjury;

        // The parental-consent row gets RowHeight (30) only in the two message flows; in the
        // student-profile flows it is collapsed to 0.
        HaveParentalConsentRowHeight = flow == NewInjuryViewModelFlow.FromChatScreen || flow == NewInjuryViewModelFlow.FromNewMessage ? RowHeight : 0;
        HaveParentalConsent = false;

        var athleteGuardianId = App.CurrentUser.UserGuid;
        var districtId = App.DistrictID;

        // With no default case, a flow value not listed here leaves PageSubTitle null. The profile
        // flows also replace the NewMessage title set above.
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
        InjuryTime = DateTime.Now.TimeOfDay;
        InjuryDateUnknown = false;
        InjuryTimeUnknown = false;
        Mechanism = string.Empty;

        // Treatment
        AddTreatmentSelected = false;
        CurrentAssessment = string.Empty;
        TreatmentDate = DateTime.Now;
        TreatmentTime = DateTime.Now.TimeOfDay;
        MedicalNoteEntry = string.Empty;

        // Every expandable list starts closed, with the arrow unrotated and the list height 0.
        AnatomicalSitesArrowRotation = 0;
        AnatomicalSiteLVHeight = 0;

        InjuryTypeArrowRotation = 0;
        InjuryTypeLVHeight = 0;

        ModalityArrowRotation = 0;
        ModalityLVHeight = 0;

        TherapeuticExerciseArrowRotation = 0;
        TherapeuticExerciseLVHeight = 0;

        _pageId = -1;
        // The Task from InitGetMethods is not awaited here, so the constructor carries on before
        // it finishes; later steps must not depend on its results being in place yet.
        InitGetMethods();

        // Fire-and-forget, so guardian details may arrive after the page is shown, and an
        // exception in this task is never observed by the constructor.
        _ = GetGuardianDetails();
        getSportsOfSelectedSchool(_student.School_ID);

        // Concussion
        IsConcussion = false;
        FirstEvaluatedDateByAT = DateTime.Now;
        FirstEvaluatedDateByPhysUnknown = false;
        FirstEvaluatedDateByPhys = DateTime.Now;

        // The follow-up rows for loss of consciousness and most recent concussion start collapsed
        // at 0 height.
        YesForLossOfConsciousnessRowHeight = 0;

        Helmet = false;

        Height = Weight = NumberOfConcussions = YearsPlayingSport = string.Empty;

        YesForMostRecentConcussionRowHeight = 0;

        // IDs 1–12 line up with DateTime.Month, so a stored month number selects its entry
        // directly.
        MonthList = new ObservableCollection<IDValuePair>()
        {
            new IDValuePair()
            {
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

        YearList = new ObservableCollection<IDValuePair>();

        // Inclusive of the current year, with ID and Value both holding the year (ID 2000, Value
        // "2000"). The list grows by one entry each new year.
        for (int i = 2000; i <= DateTime.Now.Year; i++)
        {
            YearList.Add(new IDValuePair()
            {
                ID = i,
                Value = CommonHelper.ConvertToString(i)
            });
        }

        GetHeadContactItem();
        
        GetUnconsciousLength();
        GetTeamLevel();

        GetConcussionLocList();
        GetLossOfConsciousnessList();
        GetMostRecentLossOfConsciousnessRadBtnList();

        // Optional Injury Information
        OptionalInjuryFieldsSelected = false;

        // Player Status
        RequireSurgery = false;
        // The player defaults to able to participate, and surgery defaults to not required.
        PlayerAbleToParticipate = true;
        EstimatedReturnToPlayDate = DateTime.Now;

        // Initial Treatment

        GetBodySides();

        GetObservations();
        GetPalpations();
        GetInitialTreatments();

        // Referrals
        GetReferredTo();
        GetReferredLocations();

        // Follow Up
        GetFollowUpPlans();

        GetTeamLevel();

        GetHeadContactItem();

        // Special Tests
        SpecialTests = new ObservableCollection<SpecialTest>();

        // This runs only after every reference list above has been built, so the existing injury's
        // values are applied to populated lists, and they overwrite the new-injury defaults set
        // earlier in this constructor.
        if (_existingInjury != null)
        {
            FillOutExistingInjuryInfo();
        }

        // Note to Guardian
        NotifyToGuardian = false;
        EnableGuardian = true;

        // Text Message
        IsYesChecked = false;
        IsNoChecked = true;
    }

    /// <summary>
    /// Loads the district's injury reference data into App.InjuryRefDetails, which is app-wide and
    /// not per page. It then rebuilds this page's values and lists from it.
    /// </summary>
    private async Task GetInjuryRefDetails()
    {
        try
        {
            // Returns before ShowLoading, so no spinner is left up when offline; the finally block
            // still resets IsApiLoading.
            if (!await IsInternetAvailableAsync()) return;
            ShowLoading();
            IsApiLoading = true;
            var result = await AthleteApiCallCoach.Get().GetInjuryRefDetails(CommonHelper.ConvertToString(App.DistrictID));
            if (result != null)
            {
                App.InjuryRefDetails
                    = JsonConvert.DeserializeObject<IEnumerable<InjuryRefDetail>>(CommonHelper.ConvertToString(result));

                // Values and lists are rebuilt only when the response has at least one item, so an
                // empty or null result leaves the current lists unchanged.
                if (App.InjuryRefDetails is not null && App.InjuryRefDetails.Count() > 0)
                {
                    // InitValue runs before InitGetMethods, and both are awaited, so the lists are
                    // rebuilt only after InitValue has finished.
                    await InitValue();
                    await InitGetMethods();
                }
            }
        }
        catch (Exception ex)
        {
            // On failure the error is logged twice, once with the page and method context and once
            // plainly, and the call returns normally to the caller.
            HideLoading();
            App.GlobalLog(ex, NewRelicConstant.NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_INJURY_REF_DETAILS);
            App.GlobalLog(ex);
        }
        finally
        {
            // Cleared on every exit path, including the offline early return and any exception.
            IsApiLoading = false;
        }

        // Reached only when the try block did not return early, so the offline path skips this
        // call.
        HideLoading();
    }

    public bool EstimatedReturnUnknown
    {
        get => _estimatedReturnUnknown;
        // Raises a change notification on every set, even when the value is unchanged; the other
        // wrapper properties below do the same.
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

    private string InjuryDateInString = string.Empty;
    private bool _injuryDateUnknown;
    private DateTime _injuryDate;
    private bool _injuryTimeUnknown;
    private TimeSpan _injuryTime;
    private bool _isConcussion;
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
    private double _headContactsArrowRotation;
    private double _headContactLVHeight;
    private bool _selectedHeadContactsIsNotVisible;
    /// <summary>
    /// Every multi-select summary starts as the CLICK_TO_SELECT placeholder in the disabled grey
    /// colour, with a row height of RowHeight. The colour and text fields of each group are kept as
    /// a pair.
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
    /// The optional injury fields start collapsed, matching OptionalInjuryFieldsSelected = false in
    /// the constructor.
    /// </summary>
    private GridLength _additionalInjuryFieldsRowHeight = 0;
    private bool _optionalInjuryFieldsSelected;

    // Initial Treatment Section
    private ObservableCollection<InjuryRefDetailSelected> _bodysides;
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

    private double _noteToGuardianArrowRotation;
    private double _guardianInnerNoteArrowRotation;

    // Note to guardian section
    private bool _showNoteToGuardians;
    private bool _showGuardianNote;
    private bool _notifyToGuardian;
    private bool _showInnerNote;
    private bool _showGuardianSection;
    
    private bool _isYesChecked;
    private bool _isNoChecked;

    private bool _isOneWayMessagesChecked;
    private bool _isTwoWayMessagesChecked;

    private NoteToGuardianDetailsModel _noteToGuardianDetailsModel;

    private string _atheleteStatusImage;

    private Command<string> _notifyToGuardianCommand;
    private Command<ToggledEventArgs> _showHideInnerNoteMsgCommand;
    private Command<ToggledEventArgs> _pdfAttachedCommand;
    private Command<string> _hasTwoCommunicationCommand;
    private Command<TextChangedEventArgs> _guardianTextChangedCommand;
    private Command<ToggledEventArgs> _threadCloseCheckedChangeCommand;
    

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

    private bool _requireSurgery;
    private bool _playerAbleToParticipate;
    private DateTime _estimatedReturnToPlayDate;

    private ObservableCollection<InjuryRefDetail> _followUpPlans;
    private InjuryRefDetail _selectedFollowUpPlan;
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
    /// Declared with new, so it hides the base event of the same name; handlers attached through a
    /// BasePageModel reference go to the base event instead.
    /// </summary>
    public new event EventAction AddOrRemoveHeight;

    public Action<int, int> ScrollTo;

    /// <summary>
    /// The treatment section starts collapsed, matching AddTreatmentSelected = false in the
    /// constructor.
    /// </summary>
    private GridLength _treatmentSectionRowHeight = 0;
}
