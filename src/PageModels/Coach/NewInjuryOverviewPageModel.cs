using Newtonsoft.Json;
using RalriVio.CoachApiCall;
using RalriVio.Enums;
using RalriVio.Helpers;
using RalriVio.Models;
using RalriVio.Pages.Shared;
using PdfSharpCore.Drawing;
using PdfSharpCore.Pdf;
using LorvaRel.Objects;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using MvvmHelpers;
using RalriVio.PageModels.Shared;
using RalriVio.Pages.Emr.Injury;
using RalriVio.PageModels.Emr.Injury;

namespace RalriVio.PageModels.Coach;

public partial class NewInjuryOverviewPageModel : BasePageModel
{
    int SetArrowNormal = 0;
    /// <summary>
    /// Arrow values are rotations, with ArrowDown = 90 for an open section and SetArrowNormal = 0
    /// for a closed one.
    /// </summary>
    int ArrowDown = 90, ExtraHeight = 10, SingleCellHeight = 45, SingleIteration = 1, InjurySingleRowHeight = 60, AdjustInjuryRowRowHeight = 120, TreatmentSingleRowHeight = 80, TreatmentAdjustRowRowHeight = 150,
            TrimEndLength = 2, NoteSingleRowHeight = 30, AdjustCoachNoteHeight = 15, TruncateThreshold = 35, MaxDisplayLength = 33, EllipsisLength = 3;

    int RemoveHeight = 0, TempRemoveHeight = 0, StartIndex = 0;
    Guid _districtIdOfChat;

    string ChatLV = "ChatLV";
    string _injurySite, _injuryStatus;
    Color _injuryStatusColor;
    InjuryInfo _injuryInfo;
    List<InjuryTreatmentModel> _treatments;
    string _modifyImage, _injuryID;
    Command _backCmd;
    public bool IsSportApp { get; set; }

    string _concussion;

    public NewInjuryOverviewPageModel(InjuryInfo injuryInfo, List<InjuryTreatmentModel> treatments, Guid? districtId = null) : base(includeApiBase: true)
    {
        // This is the default color. The RTP and closed branches below may overwrite it, so it
        // must stay first.
        InjuryStatusColor = Color.FromArgb(AppColors.INJURY_STATUS);

        IsSportApp = App.CurrentAppMode == Enums.AppMode.Coach;
        _districtIdOfChat = districtId ?? Guid.Empty;

        _injuryInfo = injuryInfo;
        _treatments = treatments;
        // The overview's injury becomes the global selection. Opening an editor replaces it with
        // the freshly fetched copy.
        App.SelectedInjuryInfo = _injuryInfo;
        InjurySite = _injuryInfo.ChiefComplaint;
        Concussion = _injuryInfo.IsConcussion ? "Yes" : "No";
        ModifyImage = App.CoachAppMode == LorvaRel.Objects.Enums.ModeType.Coach ? "ro_icon_modify.png" : "ro_injuryoverview_icon_modify_red.png";

        // Any status containing "open" (case-insensitive) that already has an estimated return
        // date shows as "RTP Complete" in its own color. Without a return date, the raw status
        // text is kept.
        if (_injuryInfo.Status.ConvertStringToLower().Contains("Open".ConvertStringToLower()))
        {
            if (!_injuryInfo.EstimatedReturnDate.HasValue)
            {
                InjuryStatus = _injuryInfo.Status;
            }
            else
            {
                InjuryStatus = "RTP Complete";
                InjuryStatusColor = Color.FromArgb(AppColors.RTP_COMPLETE);
            }
        }
        else
        {
            InjuryStatus = _injuryInfo.Status;
        }

        // This runs after the open/RTP mapping, so it sees the resolved text. "RTP Complete" has
        // no "close" in it and keeps its color and the close button. Any status containing "close"
        // is shown as the localized closed label in black, and the close button is hidden.
        if (InjuryStatus.ConvertStringToLower().Contains("Close".ConvertStringToLower()))
        {
            InjuryStatus = RalriVio.LanguageResource.AppResources.ClosedCapitalLetters;
            InjuryStatusColor = RalriVio.Helpers.AppColors.BLACK_COLOR;
            CloseBtnVisible = false;
        }
        else
            CloseBtnVisible = true;

        // The athlete app labels this button as closing the injury, and every other mode labels it
        // as upload.
        ShowUploadText = (int)App.CurrentAppMode == (int) AppMode.Athlete ? RalriVio.LanguageResource.AppResources.CloseInjury : RalriVio.LanguageResource.AppResources.UploadCapitalLetters;
        InjuryDate = _injuryInfo.InjuryDateOffset.GetValueOrDefault().LocalDateTime.Date.ToShortDateString();
        InjuryTime = _injuryInfo.InjuryDateOffset.GetValueOrDefault().LocalDateTime.ToShortTimeString();

        // Injury and treatment edit rights come from the same check, so they are always equal
        // after construction.
        CanEditInjuries = CanEditTreatment = Constants.CheckIfUserCanEdit(App.UserType, (int)UserRoles.A_DistrictUser);
        ShowInjuryDetails = false;
        InjuryNotesVisible = false;
        CoachNoteVisible = false;
        AddNotesVisible = false;
        InjuryFilesVisible = false;
        InjuryLogsVisible = false;


        // The school-year check uses the offset's own month and year, while the date shown above
        // uses LocalDateTime. A missing date falls back to default(DateTimeOffset) in both places.
        int injuryStartDate = SchoolYear.GetInjuryStartYear(_injuryInfo.InjuryDateOffset.GetValueOrDefault().Month, _injuryInfo.InjuryDateOffset.GetValueOrDefault().Year);
        int currentStartDate = SchoolYear.GetInjuryStartYear(System.DateTime.Now.Month, System.DateTime.Now.Year);

        // Files can be added only when the injury belongs to the same school year as today.
        ShowAddFileButton = injuryStartDate == currentStartDate;

        // This overrides the false set above, so injury details open expanded with the arrow at
        // ArrowDown. The first toggle therefore collapses them.
        ShowInjuryDetails = true;
        InjuryDetailsArrowRotation = ArrowDown;
        _storePath = App.Utility.CreateTempFolder("InjuryFiles");

        GetInjuryInfo(_districtIdOfChat);
        // The display ID carries a "/ " prefix, so bindings show it after other text.
        InjuryID = "/ " + _injuryInfo.InjuryID.ConvertToString();

        // A constructor cannot await, so this call runs without waiting. Its own try/catch logs
        // failures, and the guardian flags update whenever the response arrives.
        GetGuardianDetails(_injuryInfo.InjuryID);
        ShowAddFileOption();
    }

    public string InjurySite { get => _injurySite; set { _injurySite = value; onPropChange(); } }

    public string InjuryStatus { get => _injuryStatus; set { _injuryStatus = value; onPropChange(); } }

    public Color InjuryStatusColor { get => _injuryStatusColor; set { _injuryStatusColor = value; onPropChange(); } }

    /// <summary>
    /// Setting Treatments also raises TreatmentsHistoryHeight, so any height bound to the list
    /// refreshes with it.
    /// </summary>
    public List<InjuryTreatmentModel> Treatments
    {
        get => _treatments;
        set
        {
            _treatments = value;
            onPropChange();
            onPropChange("TreatmentsHistoryHeight");
        }
    }

    public string ModifyImage { get => _modifyImage; set { _modifyImage = value; onPropChange(); } }
    public string InjuryID { get => _injuryID; set { _injuryID = value; onPropChange(); } }
    public Command BackCmd => _backCmd ??= new Command(async () => await App.PopPage());

    public string Concussion { get => _concussion; set { _concussion = value; onPropChange(); } }

    private double _injuryDetailsArrowRotation = 0;
    public double InjuryDetailsArrowRotation { get => _injuryDetailsArrowRotation; set { _injuryDetailsArrowRotation = value; onPropChange(); } }

    private double _treatmentDetailsArrowRotation = 0;
    public double TreatmentDetailsArrowRotation { get => _treatmentDetailsArrowRotation; set { _treatmentDetailsArrowRotation = value; onPropChange(); } }

    private double _notesArrowRotation = 0;
    public double NotesArrowRotation { get => _notesArrowRotation; set { _notesArrowRotation = value; onPropChange(); } }

    private double _filesArrowRotation = 0;
    public double FilesArrowRotation { get => _filesArrowRotation; set { _filesArrowRotation = value; onPropChange(); } }

    private double _logsArrowRotation = 0;
    public double LogsArrowRotation { get => _logsArrowRotation; set { _logsArrowRotation = value; onPropChange(); } }

    private double _messagesArrowRotation = 0;
    public double MessagesArrowRotation { get => _messagesArrowRotation; set { _messagesArrowRotation = value; onPropChange(); } }

    private bool _coachNoteVisible = false;
    public bool CoachNoteVisible { get => _coachNoteVisible; set { _coachNoteVisible = value; onPropChange(); } }

    private bool _addNotesVisible = false;
    public bool AddNotesVisible { get => _addNotesVisible; set { _addNotesVisible = value; onPropChange(); } }

    Command _sectionShowHideCommand;
    /// <summary>
    /// The parameter must match one of these keys exactly, including the mixed-case "Message". Any
    /// other value changes nothing.
    /// </summary>
    public Command SectionShowHideCommand => _sectionShowHideCommand ??= new Command(s =>
    {
        try
        {
            switch (s as string)
            {
                case "INJURY DETAILS":
                    ShowInjuryDetails = !ShowInjuryDetails;
                    // Each arrow flips between SetArrowNormal (0) and ArrowDown (90). The rotation
                    // always moves in step with its section's visibility flag.
                    InjuryDetailsArrowRotation = InjuryDetailsArrowRotation == SetArrowNormal ? ArrowDown : SetArrowNormal;
                    // Collapsed injury details take RemoveHeight (0). Expanded ones use
                    // Injuryheigt, which must already hold the measured height.
                    InjuryDetailsHeight = ShowInjuryDetails == false ? RemoveHeight : Injuryheigt;
                    break;
                case "TREATMENT DETAILS":
                    TreatmentDetailsArrowRotation = TreatmentDetailsArrowRotation == SetArrowNormal ? ArrowDown : SetArrowNormal;
                    ShowTreatmentDetails = !ShowTreatmentDetails;
                    // Collapsed treatments keep SingleCellHeight (45) rather than 0, so one row
                    // stays visible.
                    TreatmentsHistoryHeight = ShowTreatmentDetails == false ? SingleCellHeight : TreatmentCellHeight;
                    break;
                case "NOTES":
                    InjuryNotesVisible = !InjuryNotesVisible;
                    // Guardian notes follow the notes section only when messages exist. Otherwise
                    // they stay hidden even when the section is open.
                    ShowGuardianNotes = HasGuardianMessages ? InjuryNotesVisible : false;
                    // In athlete mode the coach note and add-notes rows toggle with the section.
                    // Both start false, so they stay in step with it. Other modes always hide the
                    // coach note and always show add-notes.
                    if (App.CurrentAppMode == AppMode.Athlete)
                    {
                        CoachNoteVisible = !CoachNoteVisible;
                        AddNotesVisible = !AddNotesVisible;
                    }
                    else
                    {
                        CoachNoteVisible = false;
                        AddNotesVisible = true;
                    }
                    var obj = new MedNote();
                    obj.MedicalNoteLabel = "Modify";
                    NotesArrowRotation = NotesArrowRotation == SetArrowNormal ? ArrowDown : SetArrowNormal;
                    break;
                case "FILES":
                    InjuryFilesVisible = !InjuryFilesVisible;
                    FilesArrowRotation = FilesArrowRotation == SetArrowNormal ? ArrowDown : SetArrowNormal;
                    break;
                case "LOGS":
                    InjuryLogsVisible = !InjuryLogsVisible;
                    LogsArrowRotation = LogsArrowRotation == SetArrowNormal ? ArrowDown : SetArrowNormal;
                    break;
                case "Message":
                    InjuryMessagesVisible = !InjuryMessagesVisible;
                    MessagesArrowRotation = MessagesArrowRotation == SetArrowNormal ? ArrowDown : SetArrowNormal;
                    break;
            }
        }
        catch (Exception ex)
        {
            App.GlobalLog(ex, Helpers.NewRelicConstant.NEW_INJURY_OVERVIEW_PAGEMODEL + Helpers.NewRelicConstant.DOT + Helpers.NewRelicConstant.SECTION_SHOW_HIDE_COMMAND);
        }
    });

    private NoteToGuardianDetailsModel _noteToGuardianDetailsModel;
    public NoteToGuardianDetailsModel NoteToGuardianDetailsModel
    {
        // This is created on first read, so bindings never receive null before the guardian
        // details load.
        get => _noteToGuardianDetailsModel ?? (_noteToGuardianDetailsModel = new NoteToGuardianDetailsModel());
        set
        {
            _noteToGuardianDetailsModel = value;
            onPropChange();
        }
    }

    private bool _hasGuardianMessages;
    public bool HasGuardianMessages
    {
        get => _hasGuardianMessages;
        set
        {
            _hasGuardianMessages = value;
            onPropChange();
        }
    }

    private bool _showGuardianNotes;
    public bool ShowGuardianNotes
    {
        get => _showGuardianNotes;
        set
        {
            _showGuardianNotes = value;
            onPropChange();
        }
    }

    public async Task GetGuardianDetails(int pageId)
    {
        try
        {
            dynamic jsonResponse = await AthleteApiCallCoach.Get().GetNoteToGuardianDetails(App.DistrictID, App.CurrentUser.UserId, 1, pageId);

            if (jsonResponse != null)
            {
                // The dynamic response is converted to the property type at run time. A response
                // that cannot convert throws and is logged below.
                NoteToGuardianDetailsModel = jsonResponse;

                // HasGuardianMessages is only ever set to true here. A null or empty list leaves
                // the previous value in place.
                if (NoteToGuardianDetailsModel.PushNotificationInfos is not null && NoteToGuardianDetailsModel.PushNotificationInfos.Any())
                {
                    HasGuardianMessages = true;
                }
            }
        }
        catch (Exception ex)
        {
            // The loading indicator is hidden on failure so the page is not left blocked.
            HideLoading();
            App.GlobalLog(ex, Helpers.NewRelicConstant.NEW_INJURY_OVERVIEW_PAGEMODEL + Helpers.NewRelicConstant.DOT + Helpers.NewRelicConstant.GET_GUARDIAN_DETAILS);
        }
    }

    private bool _showInjuryDetials = false;
    public bool ShowInjuryDetails { get => _showInjuryDetials; set { _showInjuryDetials = value; onPropChange(); } }

    private double _injuryDetailsHeight = 0;
    public double InjuryDetailsHeight { get => _injuryDetailsHeight; set { _injuryDetailsHeight = value; onPropChange(); } }

    private double _injuryheigt = 0;
    public double Injuryheigt { get => _injuryheigt; set { _injuryheigt = value; onPropChange(); } }

    private bool _canEditInjuries;
    public bool CanEditInjuries { get => _canEditInjuries; set { _canEditInjuries = value; onPropChange(); } }

    private InjuryInfo _injuryHistorySelectedItem;
    public InjuryInfo InjuryHistorySelectedItem { get => _injuryHistorySelectedItem; set { _injuryHistorySelectedItem = value; onPropChange(); } }

    Command _modifyCommand;
    /// <summary>
    /// The pro setting decides which editor opens. The returned task is not awaited, so each Modify
    /// method catches and logs its own failures.
    /// </summary>
    public Command ModifyCommand => _modifyCommand ??= new Command(e =>
    {
        if (App.Settings.GetProVersion())
        {
            ModifyInjuryPro(e);
        }
        else
        {
            ModifyInjury(e);
        }
    });

    private async Task ModifyInjury(object e)
    {
        try
        {
            // Edit rights are checked here as well. Without them, the user gets an alert instead
            // of the editor.
            if (CanEditInjuries)
            {
                // The editor gets a freshly fetched copy, but ModeType is carried over from the
                // copy this page was built with.
                var injuryInfo = await GetInjuryInfoDetails(_injuryInfo);
                injuryInfo.ModeType = _injuryInfo.ModeType;

                InjuryHistorySelectedItem = null;
                App.SelectedInjuryInfo = injuryInfo;

                App.ReadyToCleanPdfTempFolder = false;

                // The factory must bind a NewInjuryPageModel. With any other binding context, the
                // ScrollTo assignment below dereferences null and the catch logs it.
                var page = App.ViewFactory.CreatePageWithGrid(
                    appMode: AppMode.Coach,
                    pageModelName: ".Coach.NewInjuryPageModel",
                    pageName: ".Coach.NewInjuryPage",
                    param: new object[] {
                            App.SelectedAthlete,
                            NewInjuryViewModelFlow.FromStudentProfile_Existing,
                            injuryInfo
                    },
                    navBar: "RalriVio.Pages.Shared.CustomNavBarWithStudentInfo",
                    hasNavBar: false,
                    hasBottomBar: false
                );

                (page.BindingContext as NewInjuryPageModel).ScrollTo = (index, type) =>
                {
                    ScrollToPosition(page, index, type);
                };

                // Injury reference data is loaded only when it is null or empty, and always before
                // the editor is pushed.
                if (App.InjuryRefDetails == null || App.InjuryRefDetails?.Count() == 0)
                    await App.GetInjuryRefDetails();

                // This handler runs once. On the first injury-update event it reloads guardian
                // details and then unsubscribes. It is registered before the push, so an event
                // raised by the editor is not missed.
                MessagingCenter.Instance.Subscribe<object>(this, "EVENT_ON_INJURY_UPDATE", async (obj) =>
                {
                    await GetGuardianDetails(_injuryInfo.InjuryID);
                    MessagingCenter.Instance.Unsubscribe<object>(this, "EVENT_ON_INJURY_UPDATE");
                });
                await App.PushPage(page);
            }
            else
            {
                SimpleAlert(RalriVio.LanguageResource.AppResources.YouDontHaveAccessToEditInjuries);
            }
        }
        catch (Exception ex)
        {
            App.GlobalLog(ex, NewRelicConstant.NEW_INJURY_OVERVIEW_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.MODIFY_INJURY);
        }
    }

    private async Task ModifyInjuryPro(object e)
    {
        try
        {
            if (CanEditInjuries)
            {
                var injuryInfo = await GetInjuryInfoDetails(_injuryInfo);
                injuryInfo.ModeType = _injuryInfo.ModeType;

                InjuryHistorySelectedItem = null;
                App.SelectedInjuryInfo = injuryInfo;

                App.ReadyToCleanPdfTempFolder = false;

                // The factory must bind an EMRNewInjuryPageModel, or the ScrollTo assignment below
                // throws and is logged.
                var page = App.ViewFactory.CreatePageWithGrid(
                    appMode: AppMode.Coach,
                    pageModelName: ".Emr.Injury.EMRNewInjuryPageModel",
                    pageName: ".Emr.Injury.EMRNewInjuryPage",
                    param: new object[] {
                            App.SelectedAthlete,
                            NewInjuryViewModelFlow.FromStudentProfile_Existing,
                            injuryInfo
                    },
                    navBar: "RalriVio.Pages.Shared.CustomNavBarWithStudentInfo",
                    hasNavBar: false,
                    hasBottomBar: false
                );

                (page.BindingContext as EMRNewInjuryPageModel).ScrollTo = (index, type) =>
                {
                    ScrollToPosition(page, index, type);
                };

                // Pro reference data is checked separately from the standard set, and is fetched
                // only when it is null or empty.
                if (App.InjuryRefDetailsPro == null || App.InjuryRefDetailsPro?.Count == 0)
                    await App.GetInjuryRefDetailsPro();

                MessagingCenter.Instance.Subscribe<object>(this, "EVENT_ON_INJURY_UPDATE", async (obj) =>
                {
                    await GetGuardianDetails(_injuryInfo.InjuryID);
                    MessagingCenter.Instance.Unsubscribe<object>(this, "EVENT_ON_INJURY_UPDATE");
                });
                await App.PushPage(page);
            }
            else
            {
                SimpleAlert(RalriVio.LanguageResource.AppResources.YouDontHaveAccessToEditInjuries);
            }
        }
        catch (Exception ex)
        {
            App.GlobalLog(ex, NewRelicConstant.NEW_INJURY_OVERVIEW_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.MODIFY_INJURY_PRO);
        }
    }

    private string _anatomicalSites;
    private bool _showAnatomicalSites = false;

    private string _bodySites;
    private bool _showBodySites = false;

    private string _injuryTypes;
    private bool _showInjuryTypes = false;

    private string _obseration;
    private bool _showObseration = false;

    private string _palpations;
    private bool _showPalpations = false;

    int _treatmentCount = 0;
    bool _showTreatmentDetials = false;

    Command _addTreatmentCommand;

    private double _treatmentsHistoryHeight = 0;

    private double _treatmentCellHeight = 0;

    private bool _canEditTreatment;

    Command _editTreatmentCommand;

    public Action<object> OnTreatmetnEdit;

    private bool _injuryNotesVisible;
    private string _injuryNotesArrowImg;
    Command _addInjuryNotesCommand;

    private ObservableCollection<MedNote> _medicalNotesItemSource;

    private string _medicalNotesSaveEditImg;
    private bool _isMedicalNotesReadOnly;
    private Command _editMedicalNotesCommand;
    private double _medicalNoteLVHeight;
    private double _coachNoteLVHeight;

    private ObservableCollection<CoachNote> _coachNotesItemSource;

    Command _editCoachNotesCommand;

    private bool _injuryMessagesVisible;
    private string _injuryMessagesArrowImg;

    private ObservableCollection<ChatHistoryCell> _FilteredItemsource;
    private ChatHistoryCell _selectedChat;

    private Command _tapCommand;

    private bool _injuryFilesVisible;
    private bool _showAddFileButton;

    ObservableCollection<InjuryFileMobile> _injuryFileList = new ObservableCollection<InjuryFileMobile>();
    CameraHelper _camera;

    string _storePath = string.Empty;
    private bool _fileBotSeparatorVisible;

    private Command _addInjuryFileCommand;

    private double _filesLVHeight;
    Command _viewFileCommand;

    private bool _injuryLogsVisible;
    private string _injuryLogsArrowImg;

    string _showUploadText;

    bool _CloseBtnVisible = true;

    Command _closeInjuryCmd;
}
