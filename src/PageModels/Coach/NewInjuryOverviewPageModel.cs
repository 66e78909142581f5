/*
 * Backs a screen that shows one injury: its status, detail sections built from reference lists,
 * treatments, medical and coach notes, chat threads and attached files, with commands to edit,
 * add, view and close. The constructor works out the status label and colour, then starts
 * GetInjuryInfo and GetGuardianDetails without awaiting them. GetInjuryInfo swaps _injuryInfo for
 * the server copy, then loads files, sections, notes, chats, the athlete when none is selected,
 * and treatments, in that order. Section heights are computed from row counts and the fixed sizes
 * in the int fields. Shared App state (SelectedInjuryInfo, SelectedAthlete, CrossCom, PkgDelivery)
 * carries data to pushed pages and results back.
 */
using Newtonsoft.Json;
using RalriVio.CoachApiCall;
using RalriVio.Enums;
using CommunityToolkit.Mvvm.Messaging;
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
using NewRelic.MAUI.Plugin;
using LorvaRel.Objects.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Command = Microsoft.Maui.Controls.Command;
using Microsoft.Maui.Controls;
using Acr.UserDialogs;
using RalriVio.LanguageResource;
using RalriVio.Pages.Coach;
using System.Text.Json;
using System.Linq.Expressions;
using SkiaSharp;
using Plugin.Media.Abstractions;
using RalriVio.Pages;
using System.IO;
using Microsoft.Maui.Graphics;
using FFImageLoading.Maui;
using Microsoft.Maui.ApplicationModel;
using RestSharp;
using RalriVio.Controls;
using Microsoft.Maui.Storage;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui;
using Microsoft.Maui.Devices;
using LorvaRel.Objects.SignalR;
using RalriVio.CoachApiCall.CoachEndpoints;

namespace RalriVio.PageModels.Coach;

public partial class NewInjuryOverviewPageModel : BasePageModel
{
    /// <summary>
    /// Arrow rotations flip between this value and ArrowDown (90) by testing equality with it, so 0
    /// becomes 90 and any other rotation becomes 0 on the next tap.
    /// </summary>
    int SetArrowNormal = 0;
    /// <summary>
    /// Fixed layout sizes and trim lengths used by the height formulas and text shortening below.
    /// An injury-details section with N visible rows is N * InjurySingleRowHeight +
    /// AdjustInjuryRowRowHeight high. A joined name list loses its last TrimEndLength characters,
    /// the trailing ", ".
    /// </summary>
    int ArrowDown = 90, ExtraHeight = 10, SingleCellHeight = 45, SingleIteration = 1, InjurySingleRowHeight = 60, AdjustInjuryRowRowHeight = 120, TreatmentSingleRowHeight = 80, TreatmentAdjustRowRowHeight = 150,
            TrimEndLength = 2, NoteSingleRowHeight = 30, AdjustCoachNoteHeight = 15, TruncateThreshold = 35, MaxDisplayLength = 33, EllipsisLength = 3;

    /// <summary>
    /// Zero seeds. RemoveHeight is the collapsed height and the start of each running total,
    /// TempRemoveHeight starts the injury-details row count, and StartIndex is the Substring start
    /// used when trimming joined text.
    /// </summary>
    int RemoveHeight = 0, TempRemoveHeight = 0, StartIndex = 0;
    /// <summary>
    /// District given to the constructor, or Guid.Empty when none was passed. It scopes the
    /// reference and injury lookups in GetInjuryInfo, file downloads and medical-note saves, while
    /// the other API calls use _injuryInfo.districtId.
    /// </summary>
    Guid _districtIdOfChat;

    /// <summary>
    /// Element name looked up with FindByName on a pushed ChatPage to reach its list view when
    /// scrolling to the last message.
    /// </summary>
    string ChatLV = "ChatLV";
    string _injurySite, _injuryStatus;
    Color _injuryStatusColor;
    InjuryInfo _injuryInfo;
    List<InjuryTreatmentModel> _treatments;
    string _modifyImage, _injuryID;
    Command _backCmd;
    /// <summary>
    /// True only when App.CurrentAppMode is Coach; set once in the constructor.
    /// </summary>
    public bool IsSportApp { get; set; }

    string _concussion;

    /// <summary>
    /// The passed treatments are kept until GetAllTreatments replaces them. The optional districtId
    /// is remembered in _districtIdOfChat.
    /// </summary>
    public NewInjuryOverviewPageModel(InjuryInfo injuryInfo, List<InjuryTreatmentModel> treatments, Guid? districtId = null) : base(includeApiBase: true)
    {
        InjuryStatusColor = Color.FromArgb(AppColors.INJURY_STATUS);

        IsSportApp = App.CurrentAppMode == Enums.AppMode.Coach;
        _districtIdOfChat = districtId ?? Guid.Empty;

        _injuryInfo = injuryInfo;
        _treatments = treatments;
        // Published at once so anything reading App.SelectedInjuryInfo sees this injury before
        // GetInjuryInfo replaces it with the server copy.
        App.SelectedInjuryInfo = _injuryInfo;
        InjurySite = _injuryInfo.ChiefComplaint;
        Concussion = _injuryInfo.IsConcussion ? "Yes" : "No";
        // The icon depends on App.CoachAppMode, a different setting from App.CurrentAppMode, which
        // drives most other mode checks in this class.
        ModifyImage = App.CoachAppMode == LorvaRel.Objects.Enums.ModeType.Coach ? "ro_icon_modify.png" : "ro_injuryoverview_icon_modify_red.png";

        // Both sides go through ConvertStringToLower before Contains, so "Open", "OPEN" or
        // "Reopened" all match. An open injury with an estimated return date is shown as "RTP
        // Complete" in its own colour. Any other status text is shown as received.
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

        // This test runs on the label chosen above. Any status containing "close" in any case,
        // such as "Closed", becomes the localized closed label in black, and the close button is
        // hidden. UpdateClosedInjuryUI makes the same three changes after an injury is closed
        // here.
        if (InjuryStatus.ConvertStringToLower().Contains("Close".ConvertStringToLower()))
        {
            InjuryStatus = RalriVio.LanguageResource.AppResources.ClosedCapitalLetters;
            InjuryStatusColor = RalriVio.Helpers.AppColors.BLACK_COLOR;
            CloseBtnVisible = false;
        }
        else
            CloseBtnVisible = true;

        // Parent mode labels the action button with the close-injury text and every other mode
        // with the upload text. CloseInjuryCmd decides separately what a tap does.
        ShowUploadText = (int)App.CurrentAppMode == (int) AppMode.Parent ? RalriVio.LanguageResource.AppResources.CloseInjury : RalriVio.LanguageResource.AppResources.UploadCapitalLetters;
        // A missing InjuryDateOffset falls back to the default DateTimeOffset, which is then
        // converted to local time for both the date and the time strings. Both are set once and
        // raise no change notification.
        InjuryDate = _injuryInfo.InjuryDateOffset.GetValueOrDefault().LocalDateTime.Date.ToShortDateString();
        InjuryTime = _injuryInfo.InjuryDateOffset.GetValueOrDefault().LocalDateTime.ToShortTimeString();

        // One role check sets both edit flags, so injuries and treatments are editable together or
        // not at all. ModifyInjury, ModifyInjuryPro and EditTreatmentTapHandler read them.
        CanEditInjuries = CanEditTreatment = Constants.CheckIfUserCanEdit(App.UserType, (int)UserRoles.A_DistrictUser);
        // Every section starts collapsed except injury details, which is opened a few lines below
        // with its arrow already at ArrowDown, so its first tap collapses it.
        ShowInjuryDetails = false;
        InjuryNotesVisible = false;
        CoachNoteVisible = false;
        AddNotesVisible = false;
        InjuryFilesVisible = false;
        InjuryLogsVisible = false;


        // The add-file button shows only when the injury date and today give the same value from
        // SchoolYear.GetInjuryStartYear for their month and year.
        int injuryStartDate = SchoolYear.GetInjuryStartYear(_injuryInfo.InjuryDateOffset.GetValueOrDefault().Month, _injuryInfo.InjuryDateOffset.GetValueOrDefault().Year);
        int currentStartDate = SchoolYear.GetInjuryStartYear(System.DateTime.Now.Month, System.DateTime.Now.Year);

        ShowAddFileButton = injuryStartDate == currentStartDate;

        ShowInjuryDetails = true;
        InjuryDetailsArrowRotation = ArrowDown;
        // Temporary folder into which InjuryFileTapHandlerAsync downloads files before opening
        // them.
        _storePath = App.Utility.CreateTempFolder("InjuryFiles");

        // Neither GetInjuryInfo nor GetGuardianDetails is awaited. The constructor returns at
        // once, bound properties fill in as each call completes, and failures are only logged
        // inside them. InjuryID below is formatted from the injury passed in, not from the
        // reloaded copy.
        GetInjuryInfo(_districtIdOfChat);
        InjuryID = "/ " + _injuryInfo.InjuryID.ConvertToString();

        GetGuardianDetails(_injuryInfo.InjuryID);
        ShowAddFileOption();
    }

    public string InjurySite { get => _injurySite; set { _injurySite = value; OnPropertyChanged(); } }

    public string InjuryStatus { get => _injuryStatus; set { _injuryStatus = value; OnPropertyChanged(); } }

    public Color InjuryStatusColor { get => _injuryStatusColor; set { _injuryStatusColor = value; OnPropertyChanged(); } }

    /// <summary>
    /// Setting the list also raises a change for TreatmentsHistoryHeight, so bindings re-read it.
    /// The height itself is only recomputed inside GetAllTreatments.
    /// </summary>
    public List<InjuryTreatmentModel> Treatments
    {
        get => _treatments;
        set
        {
            _treatments = value;
            OnPropertyChanged();
            onPropChange("TreatmentsHistoryHeight");
        }
    }

    public string ModifyImage { get => _modifyImage; set { _modifyImage = value; OnPropertyChanged(); } }
    public string InjuryID { get => _injuryID; set { _injuryID = value; OnPropertyChanged(); } }
    /// <summary>
    /// Created on first use and reused; it pops the current page through App.PopPage.
    /// </summary>
    public Command BackCmd => _backCmd ??= new Command(async () => await App.PopPage());

    public string Concussion { get => _concussion; set { _concussion = value; OnPropertyChanged(); } }

    /// <summary>
    /// Each section arrow holds either 0 or ArrowDown. SectionShowHideCommand flips it together
    /// with the matching visibility flag.
    /// </summary>
    private double _injuryDetailsArrowRotation = 0;
    public double InjuryDetailsArrowRotation { get => _injuryDetailsArrowRotation; set { _injuryDetailsArrowRotation = value; OnPropertyChanged(); } }

    private double _treatmentDetailsArrowRotation = 0;
    public double TreatmentDetailsArrowRotation { get => _treatmentDetailsArrowRotation; set { _treatmentDetailsArrowRotation = value; OnPropertyChanged(); } }

    private double _notesArrowRotation = 0;
    public double NotesArrowRotation { get => _notesArrowRotation; set { _notesArrowRotation = value; OnPropertyChanged(); } }

    private double _filesArrowRotation = 0;
    public double FilesArrowRotation { get => _filesArrowRotation; set { _filesArrowRotation = value; OnPropertyChanged(); } }

    private double _logsArrowRotation = 0;
    public double LogsArrowRotation { get => _logsArrowRotation; set { _logsArrowRotation = value; OnPropertyChanged(); } }

    private double _messagesArrowRotation = 0;
    public double MessagesArrowRotation { get => _messagesArrowRotation; set { _messagesArrowRotation = value; OnPropertyChanged(); } }

    /// <summary>
    /// Only the NOTES toggle in Parent mode switches this on; other modes keep it false.
    /// </summary>
    private bool _coachNoteVisible = false;
    public bool CoachNoteVisible { get => _coachNoteVisible; set { _coachNoteVisible = value; OnPropertyChanged(); } }

    private bool _addNotesVisible = false;
    public bool AddNotesVisible { get => _addNotesVisible; set { _addNotesVisible = value; OnPropertyChanged(); } }

    Command _sectionShowHideCommand;
    /// <summary>
    /// The parameter is a section title string, and a title not listed matches no case and changes
    /// nothing. Each case flips a visibility flag and the matching arrow. Visibility and arrow stay
    /// paired only if they start in step, as the constructor arranges for injury details.
    /// </summary>
    public Command SectionShowHideCommand => _sectionShowHideCommand ??= new Command(s =>
    {
        try
        {
            switch (s as string)
            {
                case "INJURY DETAILS":
                    ShowInjuryDetails = !ShowInjuryDetails;
                    InjuryDetailsArrowRotation = InjuryDetailsArrowRotation == SetArrowNormal ? ArrowDown : SetArrowNormal;
                    // Collapsing sets the height to 0. Expanding restores Injuryheigt, the value
                    // GetInjuryInfo computed, which is still 0 if that load has not finished.
                    InjuryDetailsHeight = ShowInjuryDetails == false ? RemoveHeight : Injuryheigt;
                    break;
                case "TREATMENT DETAILS":
                    TreatmentDetailsArrowRotation = TreatmentDetailsArrowRotation == SetArrowNormal ? ArrowDown : SetArrowNormal;
                    ShowTreatmentDetails = !ShowTreatmentDetails;
                    // Collapsed treatments keep one header cell (SingleCellHeight, 45). Expanded
                    // treatments use TreatmentCellHeight as last computed by GetAllTreatments.
                    TreatmentsHistoryHeight = ShowTreatmentDetails == false ? SingleCellHeight : TreatmentCellHeight;
                    break;
                case "NOTES":
                    InjuryNotesVisible = !InjuryNotesVisible;
                    // Guardian notes open and close with the notes section only when
                    // GetGuardianDetails found notifications; otherwise they stay hidden.
                    ShowGuardianNotes = HasGuardianMessages ? InjuryNotesVisible : false;
                    // Parent mode flips the coach-note and add-note panels on each tap. Other
                    // modes always hide coach notes and show the add-note control, so a second tap
                    // does not hide it again.
                    if (App.CurrentAppMode == AppMode.Parent)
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
            // Errors are logged under a class-and-member key, and the toggle may stop part way
            // with no alert shown.
            App.GlobalLog(ex, Helpers.NewRelicConstant.NEW_INJURY_OVERVIEW_PAGEMODEL + Helpers.NewRelicConstant.DOT + Helpers.NewRelicConstant.SECTION_SHOW_HIDE_COMMAND);
        }
    });

    private NoteToGuardianDetailsModel _noteToGuardianDetailsModel;
    public NoteToGuardianDetailsModel NoteToGuardianDetailsModel
    {
        // The getter never hands bindings a null: it creates an empty model on first read if none
        // was assigned.
        get => _noteToGuardianDetailsModel ?? (_noteToGuardianDetailsModel = new NoteToGuardianDetailsModel());
        set
        {
            _noteToGuardianDetailsModel = value;
            OnPropertyChanged();
        }
    }

    private bool _hasGuardianMessages;
    public bool HasGuardianMessages
    {
        get => _hasGuardianMessages;
        set
        {
            _hasGuardianMessages = value;
            OnPropertyChanged();
        }
    }

    private bool _showGuardianNotes;
    public bool ShowGuardianNotes
    {
        get => _showGuardianNotes;
        set
        {
            _showGuardianNotes = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Called from the constructor with the injury ID and again after an edited injury is saved.
    /// The dynamic response is assigned straight to the typed property, so the conversion happens
    /// at runtime and a mismatch throws into the catch. HasGuardianMessages is only ever set to
    /// true here, so once notifications are seen it stays true for the life of this model.
    /// </summary>
    public async Task GetGuardianDetails(int pageId)
    {
        try
        {
            dynamic jsonResponse = await AthleteApiCallCoach.Get().GetNoteToGuardianDetails(App.DistrictID, App.CurrentUser.UserId, 1, pageId);

            if (jsonResponse != null)
            {
                NoteToGuardianDetailsModel = jsonResponse;

                if (NoteToGuardianDetailsModel.PushNotificationInfos is not null && NoteToGuardianDetailsModel.PushNotificationInfos.Any())
                {
                    HasGuardianMessages = true;
                }
            }
        }
        catch (Exception ex)
        {
            HideLoading();
            App.GlobalLog(ex, Helpers.NewRelicConstant.NEW_INJURY_OVERVIEW_PAGEMODEL + Helpers.NewRelicConstant.DOT + Helpers.NewRelicConstant.GET_GUARDIAN_DETAILS);
        }
    }

    private bool _showInjuryDetials = false;
    public bool ShowInjuryDetails { get => _showInjuryDetials; set { _showInjuryDetials = value; OnPropertyChanged(); } }

    private double _injuryDetailsHeight = 0;
    public double InjuryDetailsHeight { get => _injuryDetailsHeight; set { _injuryDetailsHeight = value; OnPropertyChanged(); } }

    private double _injuryheigt = 0;
    /// <summary>
    /// Full expanded height of the injury-details section, set in GetInjuryInfo.
    /// InjuryDetailsHeight switches between this value and 0.
    /// </summary>
    public double Injuryheigt { get => _injuryheigt; set { _injuryheigt = value; OnPropertyChanged(); } }

    private bool _canEditInjuries;
    public bool CanEditInjuries { get => _canEditInjuries; set { _canEditInjuries = value; OnPropertyChanged(); } }

    private InjuryInfo _injuryHistorySelectedItem;
    /// <summary>
    /// Cleared before the editor opens, so a list bound to it shows no selection when the user
    /// comes back.
    /// </summary>
    public InjuryInfo InjuryHistorySelectedItem { get => _injuryHistorySelectedItem; set { _injuryHistorySelectedItem = value; OnPropertyChanged(); } }

    Command _modifyCommand;
    /// <summary>
    /// Pro builds go to the EMR injury editor and others to the standard one. The returned task is
    /// not awaited, so errors surface only through the logging inside each method.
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

    /// <summary>
    /// Fetches a fresh copy before editing so the editor starts from server data, and falls back to
    /// the cached injury if that fetch fails. ModeType is copied over because the fetched object
    /// replaces the cached one wholesale.
    /// </summary>
    private async Task ModifyInjury(object e)
    {
        try
        {
            if (CanEditInjuries)
            {
                var injuryInfo = await GetInjuryInfoDetails(_injuryInfo);
                injuryInfo.ModeType = _injuryInfo.ModeType;

                InjuryHistorySelectedItem = null;
                App.SelectedInjuryInfo = injuryInfo;

                // Cleared before pushing the editor, as InjuryFileTapHandlerAsync also does before
                // opening a file.
                App.ReadyToCleanPdfTempFolder = false;

                // Page and model are resolved by name string through the view factory, with the
                // selected athlete, the existing-injury flow and the fetched injury as constructor
                // arguments. A renamed type is therefore not caught until runtime.
                var page = App.ViewFactory.CreatePageWithGrid(
                    appMode: AppMode.Coach,
                    Model: ".Coach.NewInjuryPageModel",
                    Page: ".Coach.NewInjuryPage",
                    ConstructorObjects: new object[] {
                            App.SelectedAthlete,
                            NewInjuryViewModelFlow.FromStudentProfile_Existing,
                            injuryInfo
                    },
                    customNavBar: "RalriVio.Pages.Shared.CustomNavBarWithStudentInfo",
                    hasNavBar: false,
                    hasBottomNavBar: false
                );

                (page.BindingContext as NewInjuryPageModel).ScrollTo = (index, type) =>
                {
                    // The editor model calls back with an index and a type, and ScrollToPosition
                    // scrolls the created page. The cast above assumes the factory bound a
                    // NewInjuryPageModel.
                    ScrollToPosition(page, index, type);
                };

                // Reference details are loaded once if they are null or empty, so the editor has
                // its pick lists before it appears.
                if (App.InjuryRefDetails == null || App.InjuryRefDetails?.Count() == 0)
                    await App.GetInjuryRefDetails();

                // One-shot handler. When an injury update is sent under this token, guardian notes
                // reload and the handler removes itself, so later updates are ignored until the
                // editor is opened again.
                WeakReferenceMessenger.Default.Register<object, string>(this, "EVENT_ON_INJURY_UPDATE", async (r, obj) =>
                {
                    await GetGuardianDetails(_injuryInfo.InjuryID);
                    WeakReferenceMessenger.Default.Unregister<object, string>(this, "EVENT_ON_INJURY_UPDATE");
                });
                await App.PushPage(page);
            }
            else
            {
                // Without edit rights only an alert appears; nothing is fetched and no page is
                // pushed.
                SimpleAlert(RalriVio.LanguageResource.AppResources.YouDontHaveAccessToEditInjuries);
            }
        }
        catch (Exception ex)
        {
            App.GlobalLog(ex, NewRelicConstant.NEW_INJURY_OVERVIEW_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.MODIFY_INJURY);
        }
    }

    /// <summary>
    /// Same steps as ModifyInjury, but with the EMR editor and the pro reference list. Keep the two
    /// methods in step when changing either one.
    /// </summary>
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

                var page = App.ViewFactory.CreatePageWithGrid(
                    appMode: AppMode.Coach,
                    Model: ".Emr.Injury.EMRNewInjuryPageModel",
                    Page: ".Emr.Injury.EMRNewInjuryPage",
                    ConstructorObjects: new object[] {
                            App.SelectedAthlete,
                            NewInjuryViewModelFlow.FromStudentProfile_Existing,
                            injuryInfo
                    },
                    customNavBar: "RalriVio.Pages.Shared.CustomNavBarWithStudentInfo",
                    hasNavBar: false,
                    hasBottomNavBar: false
                );

                (page.BindingContext as EMRNewInjuryPageModel).ScrollTo = (index, type) =>
                {
                    ScrollToPosition(page, index, type);
                };

                // The pro list is loaded only when it is null or has no items, mirroring the
                // standard list check in ModifyInjury.
                if (App.InjuryRefDetailsPro == null || App.InjuryRefDetailsPro?.Count == 0)
                    await App.GetInjuryRefDetailsPro();

                WeakReferenceMessenger.Default.Register<object, string>(this, "EVENT_ON_INJURY_UPDATE", async (r, obj) =>
                {
                    await GetGuardianDetails(_injuryInfo.InjuryID);
                    WeakReferenceMessenger.Default.Unregister<object, string>(this, "EVENT_ON_INJURY_UPDATE");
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

    /// <summary>
    /// Starts as an empty collection so bindings never see null before GetInjuryFileList runs; a
    /// null response there leaves it as it was.
    /// </summary>
    ObservableCollection<InjuryFileMobile> _injuryFileList = new ObservableCollection<InjuryFileMobile>();
    /// <summary>
    /// Created on first use through CamService and shared by every upload page this screen opens.
    /// </summary>
    CameraHelper _camera;

    string _storePath = string.Empty;
    private bool _fileBotSeparatorVisible;

    private Command _addInjuryFileCommand;

    private double _filesLVHeight;
    Command _viewFileCommand;

    private bool _injuryLogsVisible;
    private string _injuryLogsArrowImg;

    string _showUploadText;

    /// <summary>
    /// Starts visible; the constructor and UpdateClosedInjuryUI hide it for closed injuries.
    /// </summary>
    bool _CloseBtnVisible = true;

    Command _closeInjuryCmd;

        /// <summary>
        /// Always returns an object: the passed injury comes back unchanged when the request throws
        /// or returns null. The lookup uses the passed injury's ID but this model's
        /// _injuryInfo.districtId.
        /// </summary>
        private async Task<InjuryInfo> GetInjuryInfoDetails(InjuryInfo injury)
        {
            #region ForEdit
            var res = injury;
            try
            {
                ShowLoading();
                var response1 = await AthleteApiCallCoach.Get().GetInjuryInformationWithDistrict(CommonHelper.ConvertToString(injury.InjuryID), CommonHelper.ConvertToString(_injuryInfo.districtId));
                HideLoading();
                if (response1 != null)
                {
                    res = JsonConvert.DeserializeObject<InjuryInfo>(CommonHelper.ConvertToString(response1));
                }
            }
            catch (Exception ex) { HideLoading(); App.GlobalLog(ex, NewRelicConstant.NEW_INJURY_OVERVIEW_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_INJURY_INFO_DETAILS); }

            return res;
            #endregion
        }

        /// <summary>
        /// Plain auto-properties with no change notification, set once in the constructor before
        /// the view binds.
        /// </summary>
        public string InjuryDate { get; set; }

        public string InjuryTime { get; set; }

        /// <summary>
        /// Main load path, started by the constructor. Reference details are fetched first when the
        /// cached list is empty, because the section formatters below read App.InjuryRefDetails.
        /// The server copy then replaces _injuryInfo, keeping the caller's ModeType, and is
        /// published before the dependent loads run, since each of them reads _injuryInfo.
        /// </summary>
        public async Task GetInjuryInfo(Guid? districtId = null)
        {
            try
            {
                ShowLoading();
                bool isGetPro = App.Settings.GetProVersion();
                #region Get Injury ref details
                if (isGetPro)
                {
                    if (!App.InjuryRefDetailsPro.Any())
                        await App.GetInjuryRefDetailsPro(districtId);
                }
                else
                {
                    if (!App.InjuryRefDetails.Any())
                        await App.GetInjuryRefDetails(districtId);
                }
                #endregion
                var response = await AthleteApiCallCoach.Get().GetInjuryInformationWithInjuryIdOrDistrictId(CommonHelper.ConvertToString(_injuryInfo.InjuryID), CommonHelper.ConvertToString(districtId ?? new Guid()));
                if (response != null)
                {
                    InjuryInfo responseInjuryInfo = JsonConvert.DeserializeObject<InjuryInfo>(CommonHelper.ConvertToString(response));
                    responseInjuryInfo.ModeType = _injuryInfo.ModeType;
                    _injuryInfo = responseInjuryInfo;
                    App.SelectedInjuryInfo = _injuryInfo;
                    Concussion = App.SelectedInjuryInfo.IsConcussion ? "Yes" : "No";
                    // The loads run one after another in this order. Coach notes load only in
                    // Coach mode and the athlete search runs only when no athlete is selected.
                    // Treatments come last, so their heights use the final list.
                    await GetInjuryFileList();
                    GetBodySites();
                    GetAnatomicalSites();
                    GetInjuryTypes();
                    GetObseration();
                    GetPalpations();
                    await GetMedicalNotes();
                    if (App.CurrentAppMode == AppMode.Coach)
                        await GetCoachNotes();
                    // true is passed through as the IsOpen argument of the chat-list request.
                    await GetChatHistory(true);
                    if (App.SelectedAthlete == null)
                        await SearchAthleteTask();
                    await GetAllTreatments();
                    // Counts how many of the five detail sections have text; each non-empty one is
                    // shown and adds one row.
                    double tabHeight = TempRemoveHeight;
                    #region BodySites
                    if (string.IsNullOrEmpty(BodySites))
                    {
                        ShowBodySites = false;
                    }
                    else
                    {
                        ShowBodySites = true;
                        tabHeight = tabHeight + SingleIteration;
                    }
                    #endregion
                    #region AnatomicalSites
                    if (string.IsNullOrEmpty(AnatomicalSites))
                    {
                        ShowAnatomicalSites = false;
                    }
                    else
                    {
                        ShowAnatomicalSites = true;
                        tabHeight = tabHeight + SingleIteration;
                    }
                    #endregion
                    #region InjuryTypes
                    if (string.IsNullOrEmpty(InjuryTypes))
                    {
                        ShowInjuryTypes = false;
                    }
                    else
                    {
                        ShowInjuryTypes = true;
                        tabHeight = tabHeight + SingleIteration;
                    }
                    #endregion
                    #region Observation
                    if (string.IsNullOrEmpty(Obseration))
                    {
                        ShowObseration = false;
                    }
                    else
                    {
                        ShowObseration = true;
                        tabHeight = tabHeight + SingleIteration;
                    }
                    #endregion
                    #region Palpation
                    if (string.IsNullOrEmpty(Palpations))
                    {
                        ShowPalpations = false;
                    }
                    else
                    {
                        ShowPalpations = true;
                        tabHeight = tabHeight + SingleIteration;
                    }
                    #endregion

                    // Example: with body sites and injury types filled and the other three empty,
                    // the height is 2 * 60 + 120 = 240. If the injury request returns null or
                    // throws, both heights keep their previous values.
                    Injuryheigt = tabHeight * InjurySingleRowHeight + AdjustInjuryRowRowHeight;
                    InjuryDetailsHeight = Injuryheigt;
                }
                // HideLoading runs only after the whole chain. The nested loads may also hide the
                // loader earlier when one of them fails.
                HideLoading();
            }
            catch (Exception ex) { App.GlobalLog(ex, NewRelicConstant.NEW_INJURY_OVERVIEW_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_INJURY_INFO); HideLoading(); }
        }

        #region AnatomicalSites


        public string AnatomicalSites
        {
            get
            {
                return _anatomicalSites;
            }
            set
            {
                _anatomicalSites = value;
                onPropChange(nameof(AnatomicalSites));
            }
        }

        public bool ShowAnatomicalSites
        {
            get
            {
                return _showAnatomicalSites;
            }
            set
            {
                _showAnatomicalSites = value;
                onPropChange(nameof(ShowAnatomicalSites));
            }
        }

        /// <summary>
        /// Joins the names of the anatomical-site references attached to the injury. The order
        /// follows App.InjuryRefDetails, not the injury's own list, and each reference entry is
        /// tested once, so an ID repeated on the injury still appears once. Example: a reference
        /// list of Knee, Ankle, Hip with an injury holding Hip and Knee gives "Knee, Hip, ",
        /// trimmed to "Knee, Hip".
        /// </summary>
        private void GetAnatomicalSites()
        {
            try
            {
                // Each matching reference entry is wrapped in InjuryRefDetailSelected; only its
                // InjuryRefDetailId and PrimaryValue are read below.
                var anatomicalSites = new List<InjuryRefDetailSelected>();
                foreach (var item in App.InjuryRefDetails.Where(x => x.InjuryRefHeader == InjuryRefHeader.AnatomicalSite))
                {
                    anatomicalSites.Add(new InjuryRefDetailSelected(item));
                }
                string sites = String.Empty;
                // When the injury has no anatomical-site references, AnatomicalSites is cleared.
                if (_injuryInfo.InjuryReferences.Count(x => x.InjuryRefHeader == InjuryRefHeader.AnatomicalSite) > 0)
                {
                    var selectedAnatomicalSites = _injuryInfo.InjuryReferences.Where(x => x.InjuryRefHeader == InjuryRefHeader.AnatomicalSite).ToList();
                    foreach (var item in anatomicalSites)
                    {
                        var selected = selectedAnatomicalSites.FirstOrDefault(x => x.InjuryRefDetailId == item.InjuryRefDetailId);
                        if (selected != null)
                        {
                            sites = sites + item.PrimaryValue + ", ";
                        }
                    }
                    // Drops the final ", ", whose length is TrimEndLength (2), from the joined
                    // names.
                    sites = sites.Substring(StartIndex, sites.Length - TrimEndLength);
                    AnatomicalSites = sites;
                }
                else
                {
                    AnatomicalSites = string.Empty;
                }
            }
            catch (Exception ex) { App.GlobalLog(ex, NewRelicConstant.NEW_INJURY_OVERVIEW_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_ANATOMICAL_SITES); }
        }

        #endregion
        #region BodySites

        public string BodySites
        {
            get
            {
                return _bodySites;
            }
            set
            {
                _bodySites = value;
                onPropChange(nameof(BodySites));
            }
        }

        public bool ShowBodySites
        {
            get
            {
                return _showBodySites;
            }
            set
            {
                _showBodySites = value;
                onPropChange(nameof(ShowBodySites));
            }
        }

        /// <summary>
        /// Same rules as GetAnatomicalSites for body-site references: reference-list order,
        /// cleared when none are selected, failures only logged.
        /// </summary>
        private void GetBodySites()
        {
            try
            {
                var bodySites = new List<InjuryRefDetailSelected>();
                foreach (var item in App.InjuryRefDetails.Where(x => x.InjuryRefHeader == InjuryRefHeader.BodySite))
                {
                    bodySites.Add(new InjuryRefDetailSelected(item));
                }
                string sites = String.Empty;
                if (_injuryInfo.InjuryReferences.Count(x => x.InjuryRefHeader == InjuryRefHeader.BodySite) > 0)
                {
                    var selectedAnatomicalSites = _injuryInfo.InjuryReferences.Where(x => x.InjuryRefHeader == InjuryRefHeader.BodySite).ToList();
                    foreach (var item in bodySites)
                    {
                        var selected = selectedAnatomicalSites.FirstOrDefault(x => x.InjuryRefDetailId == item.InjuryRefDetailId);
                        if (selected != null)
                        {
                            sites = sites + item.PrimaryValue + ", ";
                        }
                    }
                    sites = sites.Substring(StartIndex, sites.Length - TrimEndLength);
                    BodySites = sites;
                }
                else
                {
                    BodySites = string.Empty;
                }
            }
            catch (Exception ex) { App.GlobalLog(ex, NewRelicConstant.NEW_INJURY_OVERVIEW_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_BODY_SITES); }
        }

        #endregion
        #region InjuryTypes

        public string InjuryTypes
        {
            get
            {
                return _injuryTypes;
            }
            set
            {
                _injuryTypes = value;
                onPropChange(nameof(InjuryTypes));
            }
        }

        public bool ShowInjuryTypes
        {
            get
            {
                return _showInjuryTypes;
            }
            set
            {
                _showInjuryTypes = value;
                onPropChange(nameof(ShowInjuryTypes));
            }
        }

        /// <summary>
        /// Same join as the site formatters, for InjuryType references: reference-list order,
        /// comma-separated, trailing separator removed, and an empty string when the injury has
        /// none.
        /// </summary>
        private void GetInjuryTypes()
        {
            try
            {
                var injuryTypes = new List<InjuryRefDetailSelected>();
                foreach (var item in App.InjuryRefDetails.Where(x => x.InjuryRefHeader == InjuryRefHeader.InjuryType))
                {
                    injuryTypes.Add(new InjuryRefDetailSelected(item));
                }
                string types = String.Empty;
                if (_injuryInfo.InjuryReferences.Count(x => x.InjuryRefHeader == InjuryRefHeader.InjuryType) > 0)
                {
                    var selectedInjuryTypes = _injuryInfo.InjuryReferences.Where(x => x.InjuryRefHeader == InjuryRefHeader.InjuryType).ToList();
                    foreach (var item in injuryTypes)
                    {
                        var selected = selectedInjuryTypes.FirstOrDefault(x => x.InjuryRefDetailId == item.InjuryRefDetailId);
                        if (selected != null)
                        {
                            types = types + item.PrimaryValue + ", ";
                        }
                    }
                    types = types.Substring(StartIndex, types.Length - TrimEndLength);
                    InjuryTypes = types;
                }
                else
                {
                    InjuryTypes = string.Empty;
                }
            }
            catch (Exception ex) { App.GlobalLog(ex, NewRelicConstant.NEW_INJURY_OVERVIEW_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_INJURY_TYPES); }
        }

        #endregion
        #region Observation

        public string Obseration
        {
            get
            {
                return _obseration;
            }
            set
            {
                _obseration = value;
                onPropChange(nameof(Obseration));
            }
        }

        public bool ShowObseration
        {
            get
            {
                return _showObseration;
            }
            set
            {
                _showObseration = value;
                onPropChange(nameof(ShowObseration));
            }
        }

        #endregion

        /// <summary>
        /// Formats CC_Observation references with the same join and trim as the site formatters.
        /// Any exception is logged and Obseration keeps its previous value.
        /// </summary>
        private void GetObseration()
        {
            try
            {
                var AllInjuryRefDetailList = new List<InjuryRefDetailSelected>();
                foreach (var item in App.InjuryRefDetails.Where(x => x.InjuryRefHeader == LorvaRel.Objects.Enums.InjuryRefHeader.CC_Observation))
                    AllInjuryRefDetailList.Add(new InjuryRefDetailSelected(item));
                var _ccobsStr = string.Empty;
                // With no CC_Observation reference on the injury, Obseration is cleared.
                if (_injuryInfo.InjuryReferences.Count(x => x.InjuryRefHeader == LorvaRel.Objects.Enums.InjuryRefHeader.CC_Observation) > 0)
                {
                    var injuryRfMapRef = _injuryInfo.InjuryReferences.Where(x => x.InjuryRefHeader == LorvaRel.Objects.Enums.InjuryRefHeader.CC_Observation).ToList();
                    foreach (var item in AllInjuryRefDetailList)
                    {
                        if (injuryRfMapRef.FirstOrDefault(x => x.InjuryRefDetailId == item.InjuryRefDetailId) != null)
                            _ccobsStr += item.PrimaryValue + ", ";
                    }
                    _ccobsStr = _ccobsStr.Substring(StartIndex, _ccobsStr.Length - TrimEndLength);
                    Obseration = _ccobsStr;
                }
                else
                {
                    Obseration = string.Empty;
                }
            }
            catch (Exception ex)
            {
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
        /// order, and Palpations is cleared when the injury has no such reference.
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
                    _palsStr = _palsStr.Substring(StartIndex, _palsStr.Length - TrimEndLength);
                    Palpations = _palsStr;
                }
                else
                {
                    Palpations = string.Empty;
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.NEW_INJURY_OVERVIEW_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_PALPATIONS);
            }
        }

        /// <summary>
        /// Fills App.SelectedAthlete when the screen opened without one. It searches by the
        /// injury's first name, school, district, the current calendar year and the coach mode,
        /// maps the results to AthleteMobile, and picks the one whose ID equals the injury's
        /// AthleteID.
        /// </summary>
        private async Task SearchAthleteTask()
        {
            try
            {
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
                        // FormsIneligible is set to the inverse of IsFormsEligible; every other
                        // field is copied across unchanged.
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
                    // First throws when no returned athlete has a matching ID. The catch then
                    // hides the loader and logs, and App.SelectedAthlete stays as it was.
                    App.SelectedAthlete = athleteMobiles.First(x => x.ID == _injuryInfo.AthleteID);
                }
            }
            catch (Exception ex)
            {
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
        /// Opens the add-treatment screen for a new treatment. Data moves through shared App state:
        /// SelectedInjuryTreatmentId 0 marks that no existing treatment is chosen, PkgDelivery
        /// carries the inputs, and CrossCom carries the result back.
        /// </summary>
        public Command AddTreatmentCommand
            => _addTreatmentCommand ??= new Command(e =>
            {
                try
                {
                    App.SelectedInjuryTreatmentId = 0;
                    // When the add screen reports BoolVal true on the TreatmentAddEdit channel,
                    // treatments reload. The reload is not awaited inside the callback.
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

                    var isHideRehabilitationPlan = false;
                    //passing the package info (Injury Info) to add treatment screen
                    var pkgObjects = new List<object>
                    {
                        isHideRehabilitationPlan
                    };
                    // The package holds, in order, the hide-rehabilitation flag, this InjuryMini
                    // and 0. EditTreatmentTapHandler builds the same three-item shape, so keep the
                    // two in step.
                    var injuryInfoMini = new InjuryMini
                    {
                        ID = _injuryInfo.InjuryID,
                        Value = _injuryInfo.ChiefComplaint,
                        SportID = _injuryInfo.SportID,
                    };
                    pkgObjects.Add(injuryInfoMini);
                    pkgObjects.Add(0);
                    App.PkgDelivery = new PackageDelivery(
                             typeof(NewInjuryOverviewPageModel).Name,
                          typeof(AddTreatmentPageModel).Name,
                          pkgObjects);

                    // Pro builds open the EMR treatment page and others the coach page. Both
                    // models get the same hide flag and read the same package, and Push is not
                    // awaited.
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
        /// Reloads treatments from the server and keeps only those whose InjuryId equals this
        /// injury. It then sets per-row visibility flags and, when the injury view is on screen,
        /// recomputes list heights. ShowRatePopup runs after any load that does not throw,
        /// including one that returned null.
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
                        // CoachNotesOnly is false for the listed user types and for the assistant
                        // athletic trainer, and true for every other user.
                        treatment.CoachNotesOnly = (App.UserType != 16 && App.UserType != 17 && App.UserType != 20 && App.UserType != (int)VisitorType.AssistantAthleticTrainer);
                    }

                    var treatmentList = new List<InjuryTreatmentModel>();
                    foreach (var item in allTreatments.Where(x => x.InjuryId == _injuryInfo.InjuryID))
                    {
                        treatmentList.Add(item);
                    }
                    // The flags below are written onto the same objects that are already bound
                    // through Treatments.
                    Treatments = treatmentList;
                    foreach (var treatment in Treatments)
                    {
                        // A row shows when body side or site of injury has text, and when modality
                        // or therapeutic exercise differs from "N/A" according to AreStringsEqual.
                        // The single-line assignments after these blocks set the same four flags
                        // by the same rules.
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

                        treatment.ShowTreatmentBodySide = !string.IsNullOrEmpty(treatment.BodySide);
                        treatment.ShowTreatmentTherapueticExercise = !treatment.TherapeuticExercise.AreStringsEqual("N/A");
                        treatment.ShowTreatmentModality = !treatment.Modality.AreStringsEqual("N/A");
                        treatment.ShowTreatmentAnatomicalSites = !string.IsNullOrEmpty(treatment.SiteOfInjury);
                    }
                    // Heights are recomputed only when a NewStudentOverviewPage on the stack has a
                    // NewInjuryOverviewPage as its selected view, matched by type name. Otherwise
                    // the previous heights remain.
                    var currentPage = Navigation.NavigationStack.Where(x => x.GetType().Name.AreStringsEqual("NewStudentOverviewPage")).FirstOrDefault();
                    if (currentPage != null && ((currentPage.BindingContext as NewStudentOverviewPageModel).SelectedView).GetType().Name.AreStringsEqual("NewInjuryOverviewPage")) //should run this condition only if curretn view is Injury view
                    {
                        // The collapsed height is reset to one cell first; with no treatments the
                        // expanded height is a single cell too.
                        TreatmentsHistoryHeight = SingleCellHeight;
                        double defaultHeight = RemoveHeight;
                        if (!Treatments.Any())
                        {
                            TreatmentCellHeight = SingleCellHeight;
                        }
                        else
                        {
                            // Each treatment adds visibleRows * 80 + 150 to the running total,
                            // which ends up in both TreatmentCellHeight and
                            // TreatmentsHistoryHeight. Example: treatments with 2 and 4 visible
                            // rows give 310 + 470 = 780. TreatmentsHistoryHeight thus takes the
                            // expanded value whatever ShowTreatmentDetails says.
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
                                defaultHeight = defaultHeight + (totalRowCount * TreatmentSingleRowHeight) + TreatmentAdjustRowRowHeight;
                                TreatmentCellHeight = TreatmentCellHeight + defaultHeight;
                                TreatmentsHistoryHeight = TreatmentCellHeight;
                            }
                        }
                    }
                }
                ShowRatePopup();
            }
            catch (Exception ex)
            {
                HideLoading();
                App.GlobalLog(ex, NewRelicConstant.NEW_INJURY_OVERVIEW_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_ALL_TREATMENTS);
            }
        }

        public bool CanEditTreatment
        {
            get => _canEditTreatment;
            set
            {
                _canEditTreatment = value;
                onPropChange(nameof(CanEditTreatment));
            }
        }

        public Command EditTreatmentCommand => _editTreatmentCommand ?? (_editTreatmentCommand = new Command(
            (e) =>
            {
                EditTreatmentTapHandler(e);
            }));

        /// <summary>
        /// The command parameter is the treatment ID, stored in App.SelectedInjuryTreatmentId for
        /// the edit screen. editMode is true when the selected treatment's InjuryId is 0. An ID not
        /// present in Treatments gives a null treatment, which throws and is logged. This path
        /// always opens the non-EMR AddTreatmentPage, in pro builds as well.
        /// </summary>
        async void EditTreatmentTapHandler(object e)
        {
            try
            {
                if (CanEditTreatment)
                {
                    App.SelectedInjuryTreatmentId = CommonHelper.ConvertToInteger(e);
                    // The literal model names give the same strings as typeof(...).Name in
                    // AddTreatmentCommand, so both paths use the same channel.
                    App.CrossCom = new CrossComChannel("AddTreatmentPageModel", "TreatmentAddEdit", args =>
                    {
                        if ((args[0] as MessageModel).BoolVal) { GetAllTreatments(); }
                    });
                    var selectedTreatment = Treatments.FirstOrDefault(t => t.InjuryTreatmentId == App.SelectedInjuryTreatmentId);
                    var editMode = selectedTreatment.InjuryId == 0;
                    var injuryParams = new List<object>() { editMode };
                    var injury = new InjuryMini() { ID = _injuryInfo.InjuryID, Value = _injuryInfo.ChiefComplaint, SportID = _injuryInfo.SportID };
                    injuryParams.Add(injury);
                    injuryParams.Add(selectedTreatment.InjuryId);
                    App.PkgDelivery = new PackageDelivery("NewInjuryOverviewPageModel", "AddTreatmentPageModel", injuryParams);
                    var model = new AddTreatmentPageModel(false);
                    var page = new AddTreatmentPage() { BindingContext = model };
                    await Push(page);
                }
                else
                {
                    SimpleAlert(AppResources.YouDontHaveAccessToEditTreatment);
                }


            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.NEW_INJURY_OVERVIEW_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.EDIT_TREATMENT_TAP_HANDLER);
            }
        }

        #region InjuryNote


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

        /// <summary>
        /// Opens the note popup modally with no note passed in, while the edit handlers pass the
        /// tapped note.
        /// </summary>
        public Command AddInjuryNotesCommand => _addInjuryNotesCommand ?? (_addInjuryNotesCommand = new Command(
            async (e) =>
            {
                var model = new EditNotePopupPageModel(null);
                var page = new EditNotePopup() { BindingContext = model };
                await Navigation.PushModalAsync(page);
            }));

        #endregion
        #region Medical notes


        /// <summary>
        /// Raising MedicalNoteLVHeight here lets bound lists re-read the height before
        /// RecalculateMedNoteLVHeight posts a new one.
        /// </summary>
        public ObservableCollection<MedNote> MedicalNotesItemSource
        {
            get => _medicalNotesItemSource;
            set
            {
                _medicalNotesItemSource = value;
                onPropChange(nameof(MedicalNotesItemSource));
                onPropChange(nameof(MedicalNoteLVHeight));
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
            get => _isMedicalNotesReadOnly;
            set
            {
                _isMedicalNotesReadOnly = value;
                onPropChange(nameof(IsMedicalNotesReadOnly));
            }
        }

        public Command EditMedicalNotesCommand => _editMedicalNotesCommand ?? (_editMedicalNotesCommand = new Command(
            (e) =>
            {
                EditMedicalNotesTapHandler(e);
            }));

        /// <summary>
        /// Only the note's creator, matched by UserGuid, may edit it; anyone else gets an alert.
        /// The parameter is cast with as, so a non-MedNote argument fails on the comparison. This
        /// method has no try block and the command does not await it.
        /// </summary>
        async Task EditMedicalNotesTapHandler(object e)
        {
            var cl = e as MedNote;
            if (cl.CreatedByRecipientId != App.CurrentUser.UserGuid)
            {
                SimpleAlert(AppResources.OnlyTheCreatorOfThisNoteCanModify);
            }
            else
            {
                var model = new EditNotePopupPageModel(cl);
                var page = new EditNotePopup() { BindingContext = model };
                await Navigation.PushModalAsync(page);
            }
        }

        /// <summary>
        /// The setter stores value + 15, so the height read back is always 15 more than the value
        /// assigned; setting 300 reads back as 315.
        /// </summary>
        public double MedicalNoteLVHeight
        {
            get => _medicalNoteLVHeight;
            set
            {
                _medicalNoteLVHeight = value + 15;
                onPropChange(nameof(MedicalNoteLVHeight));
            }
        }

        /// <summary>
        /// Medical notes are the messages of the injury's chat. The chat is fetched by ChatId and
        /// district, and its Messages are turned into MedNote by a JSON round trip, so only fields
        /// with matching JSON names carry over. A null chat throws into the catch, which also
        /// clears ShowActivity.
        /// </summary>
        public async Task GetMedicalNotes()
        {           
            ShowActivity = true;
            try
            {
                var medRes = await ChatApiCallCoach.Get().GetChat(CommonHelper.ConvertToString(_injuryInfo.ChatId), CommonHelper.ConvertToString(_injuryInfo.districtId));
                var chat = JsonConvert.DeserializeObject<Chat>(CommonHelper.ConvertToString(medRes));
                MedicalNotesItemSource = JsonConvert.DeserializeObject<ObservableCollection<MedNote>>(JsonConvert.SerializeObject(chat.Messages));
                RecalculateMedNoteLVHeight();
                ShowActivity = false;
            }
            catch (Exception ex)
            {
                ShowActivity = false;
                HideLoading();
                App.GlobalLog(ex, NewRelicConstant.NEW_INJURY_OVERVIEW_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_MEDICAL_NOTES);
            }
        }

        /// <summary>
        /// Estimates each note at 40 characters per line, NoteSingleRowHeight (30) per line, and
        /// stores that on the item as RowHeight. It then sums FullRowHeight plus ExtraHeight (10)
        /// for every note. Example: an 85-character note needs ceil(85 / 40) = 3 lines, so
        /// RowHeight is 90. The work is posted to the main thread, so the height updates after this
        /// method returns.
        /// </summary>
        public void RecalculateMedNoteLVHeight()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                double total = RemoveHeight;
                foreach (var item in MedicalNotesItemSource)
                {
                    double rowHeight = RemoveHeight;

                    if (!string.IsNullOrEmpty(item.MessageText))
                    {
                        var text = item.MessageText;
                        int characterInOneRow = 40;
                        var row = (int)Math.Ceiling((text.Length * 1.0) / characterInOneRow);
                        rowHeight = row * NoteSingleRowHeight;
                    }
                    item.RowHeight = rowHeight;
                    total = total + item.FullRowHeight + ExtraHeight;
                }
                MedicalNoteLVHeight = total;
                onPropChange(nameof(MedicalNotesItemSource));
            });
        }

        #endregion

        /// <summary>
        /// Like MedicalNoteLVHeight, the setter adds AdjustCoachNoteHeight (15) to whatever is
        /// assigned.
        /// </summary>
        public double CoachNoteLVHeight
        {
            get => _coachNoteLVHeight;
            set
            {
                _coachNoteLVHeight = value + AdjustCoachNoteHeight;
                onPropChange(nameof(CoachNoteLVHeight));
            }
        }

        /// <summary>
        /// Same estimate as RecalculateMedNoteLVHeight, applied to CoachNote_2Way text. The try
        /// only covers posting the work; an exception inside the posted action is not caught here.
        /// </summary>
        public void RecalculateCoachNoteLVHeight()
        {
            try
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    double total = RemoveHeight;
                    foreach (var item in CoachNotesItemSource)
                    {
                        double rowHeight = RemoveHeight;

                        if (!string.IsNullOrEmpty(item.CoachNote_2Way))
                        {
                            var text = item.CoachNote_2Way;
                            int characterInOneRow = 40;
                            var row = (int)Math.Ceiling((text.Length * 1.0) / characterInOneRow);
                            rowHeight = row * NoteSingleRowHeight;
                        }
                        item.RowHeight = rowHeight;
                        total = total + item.FullRowHeight + ExtraHeight;
                    }
                    CoachNoteLVHeight = total;
                    onPropChange(nameof(CoachNotesItemSource));
                });
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.NEW_INJURY_OVERVIEW_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.RECALCULATE_COACH_NOTE_LV_HEIGHT);
            }
        }

        public ObservableCollection<CoachNote> CoachNotesItemSource
        {
            get => _coachNotesItemSource;
            set
            {
                _coachNotesItemSource = value;
                onPropChange(nameof(CoachNotesItemSource));
                onPropChange(nameof(CoachNoteLVHeight));
            }
        }

        /// <summary>
        /// A null response sets an empty collection, and heights are recalculated either way.
        /// GetInjuryInfo calls this only in Coach mode.
        /// </summary>
        public async Task GetCoachNotes()
        {
            try
            {
                var temp = new ObservableCollection<CoachNote>();
                var response = await AthleteApiCallCoach.Get().GetInjuryNotes(CommonHelper.ConvertToString(_injuryInfo.InjuryID), CommonHelper.ConvertToString(_injuryInfo.districtId));
                if (response != null)
                {
                    foreach (CoachNote coachNote in JsonConvert.DeserializeObject<List<CoachNote>>(CommonHelper.ConvertToString(response)))
                    {
                        temp.Add(coachNote);
                    }
                    CoachNotesItemSource = temp;
                }
                else
                {
                    CoachNotesItemSource = new ObservableCollection<CoachNote>();
                }
                RecalculateCoachNoteLVHeight();
            }
            catch (Exception ex)
            {
                HideLoading();
                App.GlobalLog(ex, NewRelicConstant.NEW_INJURY_OVERVIEW_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_COACH_NOTES);
            }
        }

        public Command EditCoachNotesCommand => _editCoachNotesCommand ?? (_editCoachNotesCommand = new Command(
            (e) =>
            {
                EditCoacheNotesTapHandler(e);
            }));

        /// <summary>
        /// Editing is allowed to the note's author (same UserId) or to users whose athletics or FA
        /// user type is in the fixed list. Everyone else gets the creator-only alert.
        /// </summary>
        async void EditCoacheNotesTapHandler(object e)
        {
            try
            {
                var cl = e as CoachNote;
                var accessibleUserTypes = new int[] { 20, 14587, 16, 8469, 14674, 14212, 14213 };
                if (cl.UserId == App.CurrentUser.UserId || accessibleUserTypes.Contains(App.CurrentUser.UserTypeIdAthletics) || accessibleUserTypes.Contains(App.CurrentUser.UserTypeIdFA))
                {
                    var model = new EditNotePopupPageModel(cl);
                    var page = new EditNotePopup() { BindingContext = model };
                    await Navigation.PushModalAsync(page);
                }
                else
                {
                    SimpleAlert(AppResources.OnlyTheCreatorOfThisNoteCanModify);
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.NEW_INJURY_OVERVIEW_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.EDIT_COACH_NOTES_TAP_HANDLER);
            }

        }

    #region Public Method
    #region SaveCoachesNotes

    /// <summary>
    /// Stamps the passed note with the current time, user and injury, which changes the caller's
    /// object. It sends the note as a one-item InjuryNotesRequest list together with the district.
    /// Returns false when the response reads "Error" or the call throws, and true otherwise.
    /// </summary>
    public async Task<bool> SaveCoachesNotes(CoachNote e)
    {
        try
        {
            // The request list is typed as InjuryNote; a CoachNote can be added because it is an
            // InjuryNote.
            ObservableCollection<InjuryNote> list = new ObservableCollection<InjuryNote>();
            var note = e;
            note.NoteDate = DateTime.Now;
            note.UserId = App.CurrentUser.UserId;
            note.InjuryId = _injuryInfo.InjuryID;
            list.Add(note);
            var obj = new
            {
                InjuryNotesRequest = list,
                districtId = CommonHelper.ConvertToString(_injuryInfo.districtId),
            };
            string json = JsonConvert.SerializeObject(obj);
            var response = await CoachApiCall.AthleteApiCallCoach.Get().UpdateInjuryNotes(json);
            if (CommonHelper.AreStringsEqual(CommonHelper.ConvertDynamicToString(response), "Error"))
                return false;
            else
                return true;
        }
        catch (Exception ex)
        {
            App.GlobalLog(ex, NewRelicConstant.NEW_INJURY_OVERVIEW_PAGEMODEL + NewRelicConstant.DOT+ NewRelicConstant.SAVE_COACH_NOTES);
            return false;
        }
    }

    #endregion
    #endregion
    #region Getter Setter

    /// <summary>
    /// Flipped by the "Message" case of SectionShowHideCommand together with MessagesArrowRotation.
    /// </summary>
    public bool InjuryMessagesVisible
    {
        get => _injuryMessagesVisible;
        set
        {
            _injuryMessagesVisible = value;
            onPropChange(nameof(InjuryMessagesVisible));
        }
    }

    /// <summary>
    /// Raises no change notification. FilteredItemsource is the bound property and refers to this
    /// same collection after a load.
    /// </summary>
    public ObservableCollection<ChatHistoryCell> ChatHistoryItemsource { get; set; }

    public ObservableCollection<ChatHistoryCell> FilteredItemsource
    {
        get => _FilteredItemsource;
        set
        {
            _FilteredItemsource = value;
            onPropChange(nameof(FilteredItemsource));
        }
    }

    public ChatHistoryCell SelectedChat
    {
        get => _selectedChat;
        set
        {
            _selectedChat = value;
            onPropChange(nameof(SelectedChat));
        }
    }

    #endregion
    #region Private Method
    #region Get Chat History




    /// <summary>
    /// Loads chats linked to this injury's InjuryGuid for the current user, passing IsOpen through
    /// to the request. It prepares the display fields: an unread marker when the last message is
    /// unread, a recipients line, and a header of LinkFullName plus LinkInfo unless LinkInfo is "No
    /// Injury Attached". A null response leaves both collections unchanged.
    /// </summary>
    public async Task GetChatHistory(bool IsOpen)
    {
        try
        {
            var items1 = await CoachApiCall.ChatApiCallCoach.Get().GetChatList_With_District_Id(2,
                CommonHelper.ConvertToString((_injuryInfo.InjuryGuid)), CommonHelper.ConvertToString(App.CurrentUser.UserGuid), IsOpen, CommonHelper.ConvertToString(_injuryInfo.districtId));
            if (items1 != null)
            {
                ObservableCollection<ChatHistoryCell> items = JsonConvert.DeserializeObject<ObservableCollection<ChatHistoryCell>>(CommonHelper.ConvertToString(items1));
                foreach (var item in items)
                {
                    var img = item.IsLastMessageRead ? string.Empty : "UnreadCircle.png";
                    item.UnreadIcon = img;
                    string str = string.Empty;
                    foreach (var item1 in item.Recipients)
                    {
                        str = str + item1.RecipientName + ", ";
                    }
                    // Drops the trailing ", "; an empty Recipients list leaves str empty, as it is.
                    str = str.Length <= TruncateThreshold ? (str.Length >= TrimEndLength ? str.Substring(StartIndex, str.Length - TrimEndLength) : str) : str.Substring(StartIndex, MaxDisplayLength) + "...";
                    // Example: recipients Ann and Bob build "Ann, Bob, " (10 characters) and show
                    // as "Ann, Bob". A 40-character list is over the threshold of 35, so it shows
                    // its first 33 characters plus "...".
                    item.DisplayMessageRecipients = str;
                    if (CommonHelper.AreStringsEqual(item.LinkInfo, "No Injury Attached"))
                        item.DisplayMessageHeader = item.LinkFullName;
                    else
                        item.DisplayMessageHeader = item.LinkFullName + ": " + item.LinkInfo;
                }
                // FilteredItemsource refers to this same collection, so CloseInjuryCmd walks
                // exactly the chats loaded here.
                ChatHistoryItemsource = items;
                FilteredItemsource = ChatHistoryItemsource;
            }



        }
        catch (Exception ex)
        {
            HideLoading();
            App.GlobalLog(ex, NewRelicConstant.NEW_INJURY_OVERVIEW_PAGEMODEL + NewRelicConstant.DOT+ NewRelicConstant.GET_CHAT_HISTORY);

        }
    }

    #endregion
    #endregion
    #region Commands

    /// <summary>
    /// Opens the tapped chat; LinkId is passed only when the chat is linked to something other than
    /// an athlete. History is loaded before the page is pushed, so it opens populated. ScrollToLast
    /// finds the list view by the ChatLV name and scrolls it to the given row.
    /// </summary>
    public Command TapCommand => _tapCommand ??
        (_tapCommand = new Command(async (e) =>
        {
            try
            {
                SelectedChat = null;
                ChatHistoryCell chatCell = e as ChatHistoryCell;
                var cpage = new ChatPageModel(chatCell.AthleteGUID, chatCell.DistrictId,
                    chatCell.LinkType == ChatLinkType.Athlete ? null : CommonHelper.ConvertToString(chatCell.LinkId),
                    chatCell.HaveParentalConsent, chatCell.HealthActionTaken, CommonHelper.ConvertToString(chatCell.ChatId));
                var cp = new ChatPage { BindingContext = cpage };
                // The model's OnAppearing runs each time the page appears.
                cp.Appearing += (sender, ev) => cpage.OnAppearing();
                cpage.ScrollToLast = (int lastRowIndex) =>
                {
                    (cp.FindByName(ChatLV) as CustomListView).NativeScrollToLast?.Invoke(lastRowIndex);
                };
                // bc is the same ChatPageModel as cpage, reached through the page's
                // BindingContext.
                var bc = cp.BindingContext as ChatPageModel;
                await bc.GetChatHistory();
                bc.ScrollToLast = (int lastRowIndex) =>
                {
                    (cp.FindByName(ChatLV) as CustomListView).NativeScrollToLast?.Invoke(lastRowIndex);
                };
                await Navigation.PushAsync(cp);
            }
            catch (Exception ex)
            {
                
                App.GlobalLog(ex,NewRelicConstant.NEW_INJURY_OVERVIEW_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.TAP_COMMAND);

            }
        }));


    /// <summary>
    /// Flipped by the "FILES" case of SectionShowHideCommand; it only hides or shows the list and
    /// leaves FilesLVHeight alone.
    /// </summary>
    public bool InjuryFilesVisible
    {
        get => _injuryFilesVisible;
        set
        {
            _injuryFilesVisible = value;
            onPropChange(nameof(InjuryFilesVisible));
        }
    }

    public bool FileBotSeparatorVisible
    {
        get => _fileBotSeparatorVisible;
        set
        {
            _fileBotSeparatorVisible = value;
            onPropChange(nameof(FileBotSeparatorVisible));
        }
    }

    public bool ShowAddFileButton
    {
        get => _showAddFileButton;
        set
        {
            _showAddFileButton = value;
            onPropChange(nameof(ShowAddFileButton));
        }
    }

    CameraHelper CamService { get { return _camera ?? (_camera = new CameraHelper()); } }

    #region Add File Command


    /// <summary>
    /// Stops without a message if CheckCameraAndPhotoPermission returns false. The action sheet
    /// shows localized choices, and ChangeSelectionToEnglish maps the pick back so the English case
    /// labels match. Cancel matches no case. Each successful capture or pick opens the upload page
    /// for this injury with upload-right-away set.
    /// </summary>
    public Command AddInjuryFileCommand => _addInjuryFileCommand ??
        (_addInjuryFileCommand = new Command(async () =>
        {
            try
            {
                if (!await CheckCameraAndPhotoPermission())
                    return;
                var action = await UserDialogs.Instance.ActionSheetAsync
                    (AppResources.PleaseChooseAnOptionBelow, AppResources.Cancel, null, null,
                    new string[] { AppResources.TakePhoto, AppResources.ChooseFromGallery });
                action = ChangeSelectionToEnglish(action);
                switch (action)
                {
                    case "Take Photo":
                        // iOS captures through its own method; both platforms then open the same
                        // upload page.
                        if (App.isIOS)
                        {
                            if (await CamService.TakePictureiOSAsync())
                            {
                                var vmManage = new NewInjuryFileUploadPageModel(CamService, _injuryInfo.InjuryID, _injuryInfo.MainItemId, _uploadRightAway: true);
                                var pageManage = new NewInjuryFileUploadPage { BindingContext = vmManage };
                                await Push(pageManage);
                            }
                        }
                        else
                        {
                            if (await CamService.TakePicture())
                            {
                                var vmManage = new NewInjuryFileUploadPageModel(CamService, _injuryInfo.InjuryID, _injuryInfo.MainItemId, _uploadRightAway: true);
                                var pageManage = new NewInjuryFileUploadPage { BindingContext = vmManage };
                                await Push(pageManage);
                            }
                        }

                        break;
                    case "Choose from gallery":
                        if (await CamService.SelectPicture())
                        {
                            var vmManage = new NewInjuryFileUploadPageModel(CamService, _injuryInfo.InjuryID, _injuryInfo.MainItemId, _uploadRightAway: true);
                            var pageManage = new NewInjuryFileUploadPage { BindingContext = vmManage };
                            await Push(pageManage);
                        }
                        break;
                }


            }
            catch (Exception ex)
            {
                
                App.GlobalLog(ex,NewRelicConstant.NEW_INJURY_OVERVIEW_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.ADD_INJURY_FILE_COMMAND);


            }
        }));

    /// <summary>
    /// Asks for camera, then storage read, then storage write, each only when not already granted.
    /// A refusal shows an alert and ends the chain, so later permissions are not asked for.
    /// </summary>
    private async Task PermissionCheck()
    {
        if (await Permissions.CheckStatusAsync<Permissions.Camera>() != PermissionStatus.Granted)
        {
            if (await Permissions.RequestAsync<Permissions.Camera>() != PermissionStatus.Granted)
            {
                SimpleAlert(AppResources.CameraPermissionIsRequiredForTakingPhoto);
                return;
            }
        }
        await storagePermissionCheck();
    }

    private async Task storagePermissionCheck()
    {
        if (await Permissions.CheckStatusAsync<Permissions.StorageRead>() != PermissionStatus.Granted)
        {
            if (await Permissions.RequestAsync<Permissions.StorageRead>() != PermissionStatus.Granted)
            {
                SimpleAlert(AppResources.StoragePermissionIsRequiredForSelectingPhoto);
                return;
            }
        }
        await storageWritePermissionCheck();
    }

    private async Task storageWritePermissionCheck()
    {
        if (await Permissions.CheckStatusAsync<Permissions.StorageWrite>() != PermissionStatus.Granted)
        {
            if (await Permissions.RequestAsync<Permissions.StorageWrite>() != PermissionStatus.Granted)
            {
                SimpleAlert(AppResources.StoragePermissionIsRequiredForSelectingPhoto);
                return;
            }
        }
    }

    #endregion
    #endregion
    #region Injury Files



    public ObservableCollection<InjuryFileMobile> InjuryFileList
    {
        get => _injuryFileList;
        set
        {
            _injuryFileList = value;
            onPropChange(nameof(InjuryFileList));
        }
    }

    public double FilesLVHeight
    {
        get => _filesLVHeight;
        set
        {
            _filesLVHeight = value;
            onPropChange(nameof(FilesLVHeight));
        }
    }

    #endregion

        /// <summary>
        /// Each file row takes 51 plus 5 overall; three files give 3 * 51 + 5 = 158. The separator
        /// under the list shows only when there is at least one file.
        /// </summary>
        public async Task GetInjuryFileList()
        {
            try
            {
                var injuryFileListJsonObj = await AthleteApiCallCoach.Get().GetInjuryFileList(CommonHelper.ConvertToString(_injuryInfo.InjuryID), CommonHelper.ConvertToString(_injuryInfo.districtId));

                if (injuryFileListJsonObj != null)
                {
                    InjuryFileList = JsonConvert.DeserializeObject<ObservableCollection<InjuryFileMobile>>(CommonHelper.ConvertToString(injuryFileListJsonObj));
                    FilesLVHeight = InjuryFileList.Count * 51 + 5;
                    FileBotSeparatorVisible = InjuryFileList.Count > 0;
                }
            }
            catch (Exception ex)
            {
                HideLoading();
                App.GlobalLog(ex, NewRelicConstant.NEW_INJURY_OVERVIEW_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_INJURY_FILE_LIST);
            }
        }

        /// <summary>
        /// The handler task is discarded, so this catch only sees a failure before the call starts.
        /// Download and open errors are logged inside InjuryFileTapHandlerAsync.
        /// </summary>
        public Command ViewFileCommand
        {
            get
            {
                return _viewFileCommand ?? (_viewFileCommand = new Command(async e =>
                {
                    try
                    {
                        var file = e as InjuryFileMobile;
                        _ = InjuryFileTapHandlerAsync(file);
                    }
                    catch (Exception ex)
                    {
                        App.GlobalLog(ex, NewRelicConstant.NEW_INJURY_OVERVIEW_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.VIEW_FILE_COMMAND);
                    }
                }));
            }
        }

        /// <summary>
        /// Downloads the file into the temp folder under its own name, then opens it when the API
        /// result converts to true. Images (.jpg, .jpeg, .png) and .pdf open on every platform,
        /// while .doc and .docx open only on iOS; any other type gets an alert. The extension test
        /// runs on the lower-cased path, so .PDF counts as .pdf. The district sent is
        /// _districtIdOfChat, not the injury's own district.
        /// </summary>
        private async Task InjuryFileTapHandlerAsync(InjuryFileMobile injuryFile)
        {
            try
            {
                ShowLoading();
                var fullPath = App.Utility.GetFilePathFromFolderPathAndFileName(_storePath, injuryFile.FileName);
                var filePath = await AthleteApiCallCoach.Get().GetInjuryFile(injuryFile.InjuryFileId, CommonHelper.ConvertToString(_districtIdOfChat), fullPath);
                if (CommonHelper.ConvertToBool(filePath))
                {
                    App.SelectedPDFURI = fullPath;
                    // The path is kept in App.SelectedPDFURI, and the clean flag is cleared as
                    // ModifyInjury does before leaving.
                    App.ReadyToCleanPdfTempFolder = false;

                    var fileName = App.SelectedPDFURI.ToLower();
                    if (fileName.EndsWith(".jpg") || fileName.EndsWith(".jpeg") || fileName.EndsWith(".png"))
                    {
                        Constants.OpenFile(fullPath, injuryFile.FileName);
                    }
                    else if (fileName.EndsWith(".pdf") || (App.isIOS && (fileName.EndsWith(".doc") || fileName.EndsWith(".docx"))))
                    {
                        Constants.OpenFile(fullPath, injuryFile.FileName);
                    }
                    else
                    {
                        SimpleAlert(AppResources.OnlyImagesAndPdfCanBeViewed);
                    }
                }
                HideLoading();
            }
            catch (Exception ex)
            {
                HideLoading();
                App.GlobalLog(ex, NewRelicConstant.NEW_INJURY_OVERVIEW_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.INJURY_FILE_TAP_HANDLER_ASYNC);
            }
        }

        public bool InjuryLogsVisible
        {
            get
            {
                return _injuryLogsVisible;
            }
            set
            {
                _injuryLogsVisible = value;
                onPropChange("InjuryLogsVisible");
            }
        }

        public String InjuryLogsArrowImg
        {
            get
            {
                return _injuryLogsArrowImg;
            }
            set
            {
                _injuryLogsArrowImg = value;
                onPropChange("InjuryLogsArrowImg");
            }
        }

        public string ShowUploadText
        {
            get
            {
                return _showUploadText;
            }
            set
            {
                _showUploadText = value;
                onPropChange("ShowUploadText");
            }
        }

        /// <summary>
        /// In Health mode the button opens the upload-medical-document page and closes nothing.
        /// Elsewhere, after confirmation and a true result from CloseInjury, each loaded chat is
        /// marked closed on the server, announced over SignalR, and flagged closed on any matching
        /// ChatPage already on the stack. The header then switches to closed and the other pages on
        /// the stack are refreshed.
        /// </summary>
        public Command CloseInjuryCmd
        {
            get
            {
                return _closeInjuryCmd ?? (_closeInjuryCmd = new Command(async () =>
                {
                    try
                    {
                        if (App.CurrentAppMode == AppMode.Health)
                        {
                            Page uploadMedicalDocumentPage = App.ViewFactory.CreatePage(AppMode.Coach, ".Health.UploadMedicalDocumentPageModel", ".Health.UploadMedicalDocumentPage", true);
                            await Push(uploadMedicalDocumentPage);
                        }
                        else
                        {
                            if (await UserDialogs.Instance.ConfirmAsync(AppResources.AreYouSureYouWantToCloseThisInjury, AppResources.Notice, AppResources.Yes, AppResources.Cancel))
                            {
                                var res = await AthleteApiCallCoach.Get().CloseInjury(_injuryInfo.InjuryID);
                                if (CommonHelper.ConvertToBool(res))
                                {
                                    var navigationStack = Navigation.NavigationStack;
                                    foreach (var chat in FilteredItemsource)
                                    {
                                        // ChangeChatStatus receives a Tuple serialized by
                                        // Newtonsoft, an object whose Item1 is the chat ID and
                                        // whose Item2 is false.
                                        var tupleData = new Tuple<Guid, bool>(chat.ChatId, false);
                                        var uncheckState = JsonConvert.SerializeObject(tupleData);
                                        // Status calls are awaited one chat at a time. The SignalR
                                        // broadcast after each one is not awaited, so its failures
                                        // are not seen here.
                                        await ChatApiCallCoach.Get().ChangeChatStatus(uncheckState);
                                        // on Closing Injury Case let all athlete know their Chat is closed
                                        App.SignalR?.InvokeAsync(SignalRMessageHubEvent.UPDATE_CHAT_STATUS, new BroadCastChangeChatStatusPayload
                                        {
                                            ChatId = chat.ChatId,
                                            Status = false,
                                            DistrictGuid = chat.DistrictId
                                        });
                                        // Directly update if that page exist on stack 
                                        foreach (var item in navigationStack)
                                        {
                                            // Open chat pages are matched by type name and ChatID
                                            // string and set closed directly, so they need no
                                            // reload.
                                            if (CommonHelper.AreStringsEqual(item.GetType().Name, "ChatPage") && (item.BindingContext as ChatPageModel).ChatID == CommonHelper.ConvertToString(chat.ChatId))
                                            {
                                                (item.BindingContext as ChatPageModel).IsChatOpen = false;
                                            }
                                        }
                                    }

                                    // Directly Update Closed Injury UI
                                    UpdateClosedInjuryUI();

                                    // Directly reload Health Tab Data if StudentOverviewPage is there on Stack
                                    var studentOverviewPage = navigationStack.Where(x => CommonHelper.AreStringsEqual(x.GetType().Name, "NewStudentOverviewPage")).FirstOrDefault();
                                    // The cached Health tab view is replaced by a fresh
                                    // StudentInjuriesTabPage, built from the overview model's
                                    // athlete, treatments and district, and selected, so the
                                    // closed status shows on return. This happens only when the
                                    // overview has cached views.
                                    if (studentOverviewPage != null)
                                    {
                                        NewStudentOverviewPageModel currentSOPage = studentOverviewPage.BindingContext as NewStudentOverviewPageModel;
                                        if (currentSOPage._viewList.Count > 0)
                                        {
                                            // Remove Cached Content
                                            var existingContentView = currentSOPage._viewList.Where(x => CommonHelper.AreStringsEqual(x.Key, "Health")).FirstOrDefault().Value;
                                            var existingStudentInjuriesTabPageModel = (existingContentView.BindingContext as StudentInjuriesTabPageModel);
                                            currentSOPage._viewList.Remove("Health");
                                            // Add Updated Content View
                                            var injuryTabPageModel = new StudentInjuriesTabPageModel(currentSOPage.AthleteMiniCont, currentSOPage.TreatmentList, currentSOPage.DistrictIdOfChat);
                                            var healthTabContentView = new Pages.Coach.StudentInjuriesTabPage
                                            {
                                                BindingContext = injuryTabPageModel
                                            };
                                            currentSOPage._viewList.Add("Health", healthTabContentView);
                                            currentSOPage.SelectedView = currentSOPage._viewList["Health"];
                                        }
                                    }

                                    // Directly update Chat List if ChatHistoryPage is there on Stack
                                    var chatHistoryPage = navigationStack.Where(x => CommonHelper.AreStringsEqual(x.GetType().Name, "NewChatHistoryPage")).FirstOrDefault();
                                    // A chat history page on the stack reloads with its current
                                    // open filter; the reload is not awaited.
                                    if (chatHistoryPage != null)
                                    {
                                        NewChatHistoryPageModel currentCHPage = chatHistoryPage.BindingContext as NewChatHistoryPageModel;
                                        _ = currentCHPage.GetChatHistory(currentCHPage.IsCheckedOpen, "");
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        App.GlobalLog(ex, NewRelicConstant.NEW_INJURY_OVERVIEW_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.CLOSE_INJURY_CMD);
                    }
                }));
            }
        }

        /// <summary>
        /// Switches an overview page on the stack to its Health tab without popping this page.
        /// Being async void, callers cannot await it, and errors are only logged.
        /// </summary>
        public async void BackCommand()
        {
            try
            {
                var studentOverviewPage = Navigation.NavigationStack.Where(x => CommonHelper.AreStringsEqual(x.GetType().Name, "NewStudentOverviewPage")).FirstOrDefault();
                if (studentOverviewPage != null)
                {
                    NewStudentOverviewPageModel currentSOPage = studentOverviewPage.BindingContext as NewStudentOverviewPageModel;
                    currentSOPage.ChangeTabAsync("Health");
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.NEW_INJURY_OVERVIEW_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.BACK_COMMAND);
            }
        }

        /// <summary>
        /// Writes the closed label into both the cached injury and the header, matching the
        /// constructor's closed branch, so later reads of _injuryInfo.Status also see it closed.
        /// </summary>
        public void UpdateClosedInjuryUI()
        {
            _injuryInfo.Status = InjuryStatus = AppResources.ClosedCapitalLetters;
            InjuryStatusColor = AppColors.BLACK_COLOR;
            CloseBtnVisible = false;
        }

        public bool CloseBtnVisible
        {
            get
            {
                return _CloseBtnVisible;
            }
            set
            {
                _CloseBtnVisible = value;
                onPropChange("CloseBtnVisible");
            }
        }

    /// <summary>
    /// Saves a medical note as a message in the injury's chat. A ChatMessageId of Guid.Empty means
    /// a new note and uses the create endpoint; any other ID updates that message. The sender type
    /// is TrainingGroup in Coach mode and Athlete otherwise, and the district sent is
    /// _districtIdOfChat.
    /// </summary>
    public async Task<bool> SaveNewMedicalNotes(MedNote injuryNotes)
    {
        try
        {
            bool status;
            ChatMessage modelToSend = new ChatMessage()
            {
                ChatId = _injuryInfo.ChatId,
                CreatedByRecipientId = App.CurrentUser.UserGuid,
                MessageText = injuryNotes.MessageText,
                ChatMessageId = injuryNotes.ChatMessageId,
                MessageType = LorvaRel.Objects.Enums.ChatMessageType.MEDICALNOTES,
                CreatedByRecipientType = App.CurrentAppMode == AppMode.Coach ? LorvaRel.Objects.Enums.ChatRecipientType.TrainingGroup : LorvaRel.Objects.Enums.ChatRecipientType.Athlete
            };

            dynamic requestData = new
            {
                chatMessage = modelToSend,
                districtId = CommonHelper.ConvertToString(_districtIdOfChat),
                isMedicalNote = true
            };

            bool isInsert = true;
            string endPointUrl = ChatEndPointCoach.CHAT_CREATE_CHAT_MESSAGE;
            if (modelToSend.ChatMessageId != Guid.Empty)
            {
                endPointUrl = ChatEndPointCoach.CHAT_UPDATE_CHAT_MESSAGE;
                isInsert = false;
            }

            dynamic result = await ChatApiCallCoach.Get().CreateAndUpdateChatMessage(endPointUrl, JsonConvert.SerializeObject(requestData));
            if (result != null)
            {
                // A create counts as saved when the returned message has a non-empty ID, and its
                // payloads are then broadcast over SignalR without awaiting. An update counts as
                // saved only when the response, lower-cased and trimmed, equals "true".
                if (isInsert)
                {
                    ChatMessage chatMessages = JsonConvert.DeserializeObject<ChatMessage>(CommonHelper.ConvertToString(result));
                    status = !CommonHelper.AreStringsEqual(CommonHelper.ConvertToString(chatMessages.ChatMessageId), CommonHelper.ConvertToString(Guid.Empty));

                    if (chatMessages.Payloads?.Count > 0)
                    {
                        foreach (BroadcastNewMessagePayload payload in chatMessages.Payloads)
                        {
                            App.SignalR?.InvokeAsync(SignalRMessageHubEvent.BroadcastNewMessage, payload);
                        }
                    }
                }
                else
                {
                    status = CommonHelper.AreStringsEqual(CommonHelper.ConvertToLowerTrimString(result), "true");
                }
            }
            else
            {
                status = false;
            }

            return status;
        }
        catch (Exception ex)
        {
            App.GlobalLog(ex, NewRelicConstant.NEW_INJURY_OVERVIEW_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.SAVE_NEW_MEDICAL_NOTES);
            return false;
        }
    }
}
