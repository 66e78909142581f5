using System.Collections.ObjectModel;
using System.Linq.Expressions;
using FFImageLoading.Maui;
using Microsoft.AspNetCore.SignalR.Client;
using Newtonsoft.Json;
using LorvaRel.Objects;
using LorvaRel.Objects.Enums;
using RalriVio.CoachApiCall;
using RalriVio.Enums;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using RalriVio.Models;
using RalriVio.PageModels.Shared;
using RalriVio.Pages.Emr.Treatment;
using RalriVio.Pages.Shared;
using static RalriVio.Helpers.Constants;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using CommunityToolkit.Mvvm.Messaging;
using RalriVio.PageModels.Coach;
using RalriVio.PageModels.Emr.Injury;
using RalriVio.PageModels.Emr.Treatment;
using RalriVio.Pages.Coach;
using RalriVio.Pages.Emr.Injury;
using System;
using Acr.UserDialogs;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using LorvaRel.Objects.SignalR;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.ApplicationModel;
using RalriVio.CoachApiCall.CoachEndpoints;
using static Microsoft.Maui.ApplicationModel.Permissions;
using Microsoft.Maui.Controls.Shapes;
using System.Threading.Channels;
using Microsoft.Extensions.Primitives;
using RalriVio.Controls;
using CommonHelper = RalriVio.Helpers.CommonHelper;
namespace RalriVio.PageModels.Emr.Injury
{
    public partial class EMRNewInjuryOverviewPageModel : BasePageModel
    {
        /// <summary>
        /// Files attached to this injury. GetInjuryFileList replaces the whole collection with the
        /// server list, and FilesLVHeight is derived from its count at that moment.
        /// </summary>
        private ObservableCollection<InjuryFileMobile> _injuryFileList = new();

        /// <summary>
        /// District used when downloading injury files and when posting medical notes as chat
        /// messages. It is Guid.Empty when the constructor gets no district, and the constructor
        /// passes this value to GetInjuryInfo.
        /// </summary>
        private Guid _districtIdOfChat = default;

        /// <summary>
        /// True only when the app runs in Coach mode; the value is set once in the constructor and
        /// not updated afterwards.
        /// </summary>
        public bool IsSportApp { get; set; }

        private string _injurySite;

        /// <summary>
        /// Filled from the injury's ChiefComplaint in the constructor; it is not refreshed when
        /// GetInjuryInfo loads the server copy.
        /// </summary>
        public string InjurySite
        {
            get { return _injurySite; }
            set { _injurySite = value; OnPropertyChanged(); }
        }

        private string _injuryStatus;

        public string InjuryStatus
        {
            get { return _injuryStatus; }
            set { _injuryStatus = value; OnPropertyChanged(); }
        }

        private Color _injuryStatusColor;

        public Color InjuryStatusColor
        {
            get { return _injuryStatusColor; }
            set { _injuryStatusColor = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Starts as the injury passed to the constructor and is swapped for the server copy in
        /// GetInjuryInfo. The loaders and commands read the injury ID, district, chat ID and
        /// references from whichever object is current here.
        /// </summary>
        InjuryInfo _injuryInfo;
        List<InjuryTreatmentModel> _treatments;

        /// <summary>
        /// The setter also announces TreatmentsHistoryHeight, so anything bound to the section
        /// height re-reads it whenever a new treatment list is assigned.
        /// </summary>
        public List<InjuryTreatmentModel> Treatments
        {
            get { return _treatments; }
            set
            {
                _treatments = value;
                OnPropertyChanged();
                onPropChange("TreatmentsHistoryHeight");
            }
        }

        string _modifyImage;

        public string ModifyImage
        {
            get { return _modifyImage; }
            set { _modifyImage = value; OnPropertyChanged(); }
        }

        string _injuryID;

        public string InjuryID
        {
            get { return _injuryID; }
            set { _injuryID = value; OnPropertyChanged(); }
        }

        Command _backCmd;

        /// <summary>
        /// Pops from the navigation of the application's main page rather than from this page
        /// model's own Navigation property.
        /// </summary>
        public Command BackCmd => _backCmd ??= new Command(async () =>
        {
            await Application.Current.MainPage.Navigation.PopAsync();
        });

        string _concussion;

        /// <summary>
        /// Holds "Yes" or "No"; it is set in the constructor from the passed injury and again from
        /// the server copy in GetInjuryInfo.
        /// </summary>
        public string Concussion
        {
            get { return _concussion; }
            set { _concussion = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// The arrow rotations take only the values 0 and 90; each section toggle flips between
        /// them, and 90 marks an open section, as the constructor sets for injury details.
        /// </summary>
        private double _injuryDetailsArrowRotation;
        public double InjuryDetailsArrowRotation
        {
            get => _injuryDetailsArrowRotation;
            set { _injuryDetailsArrowRotation = value; OnPropertyChanged(); }
        }

        private double _treatmentDetailsArrowRotation;
        public double TreatmentDetailsArrowRotation
        {
            get => _treatmentDetailsArrowRotation;
            set { _treatmentDetailsArrowRotation = value; OnPropertyChanged(); }
        }

        private double _notesArrowRotation;
        public double NotesArrowRotation
        {
            get => _notesArrowRotation;
            set { _notesArrowRotation = value; OnPropertyChanged(); }
        }

        private double _filesArrowRotation;
        public double FilesArrowRotation
        {
            get => _filesArrowRotation;
            set { _filesArrowRotation = value; OnPropertyChanged(); }
        }

        private double _logsArrowRotation;
        public double LogsArrowRotation
        {
            get => _logsArrowRotation;
            set { _logsArrowRotation = value; OnPropertyChanged(); }
        }

        private double _messagesArrowRotation;
        public double MessagesArrowRotation
        {
            get => _messagesArrowRotation;
            set { _messagesArrowRotation = value; OnPropertyChanged(); }
        }

        private bool _coachNoteVisible;
        public bool CoachNoteVisible
        {
            get => _coachNoteVisible;
            set { _coachNoteVisible = value; OnPropertyChanged(); }
        }

        private bool _addNotesVisible;
        public bool AddNotesVisible
        {
            get => _addNotesVisible;
            set { _addNotesVisible = value; OnPropertyChanged(); }
        }

        private Command _sectionShowHideCommand;
        /// <summary>
        /// The command parameter is the section title, compared exactly and case-sensitively, so
        /// "Message" has to arrive in that form while the other titles are upper case. An unknown
        /// title matches no case and changes nothing. Each branch flips the section's visibility
        /// and its arrow.
        /// </summary>
        public Command SectionShowHideCommand => _sectionShowHideCommand ??= new((s) =>
        {
            switch (s)
            {
                case "INJURY DETAILS":
                    ShowInjuryDetails = !ShowInjuryDetails;
                    InjuryDetailsArrowRotation = InjuryDetailsArrowRotation == 0 ? 90 : 0;
                    // Collapsing sets the height to 0. Expanding restores Injuryheigt, the value
                    // GetInjuryInfo computes, so an expand before that load finishes still gives
                    // 0.
                    if (ShowInjuryDetails == false)
                        InjuryDetailsHeight = 0;
                    else
                        InjuryDetailsHeight = Injuryheigt;
                    break;
                case "TREATMENT DETAILS":
                    TreatmentDetailsArrowRotation = TreatmentDetailsArrowRotation == 0 ? 90 : 0;

                    ShowTreatmentDetails = !ShowTreatmentDetails;
                    // A collapsed treatment history keeps a height of 45 rather than 0, while an
                    // expanded one uses TreatmentCellHeight from GetAllTreatments.
                    // ShowTreatmentDetails starts false, so the first tap expands the section.
                    if (ShowTreatmentDetails == false)
                        TreatmentsHistoryHeight = 45;
                    else
                        TreatmentsHistoryHeight = TreatmentCellHeight;
                    break;
                case "NOTES":
                    InjuryNotesVisible = !InjuryNotesVisible;
                    // Guardian notes are shown only while the notes section is open and
                    // GetGuardianDetails has found at least one notification.
                    ShowGuardianNotes = HasGuardianMessages && InjuryNotesVisible;
                    // In Coach mode the coach notes and the add-notes control toggle together with
                    // the section. In any other mode coach notes stay hidden and add-notes is set
                    // visible, even on the tap that closes the section.
                    if (App.CurrentAppMode == AppMode.Coach)
                    {
                        CoachNoteVisible = !CoachNoteVisible;
                        AddNotesVisible = !AddNotesVisible;

                    }
                    else
                    {
                        CoachNoteVisible = false;
                        AddNotesVisible = true;
                    }
                    MedNote medNote = new()
                    {
                        MedicalNoteLabel = "Modify"
                    };
                    NotesArrowRotation = NotesArrowRotation == 0 ? 90 : 0;
                    break;
                case "FILES":
                    InjuryFilesVisible = !InjuryFilesVisible;
                    FilesArrowRotation = FilesArrowRotation == 0 ? 90 : 0;
                    break;
                case "LOGS":
                    InjuryLogsVisible = !InjuryLogsVisible;
                    LogsArrowRotation = LogsArrowRotation == 0 ? 90 : 0;
                    break;
                case "Message":
                    InjuryMessagesVisible = !InjuryMessagesVisible;
                    MessagesArrowRotation = MessagesArrowRotation == 0 ? 90 : 0;
                    break;
            }
        });

        private NoteToGuardianDetailsModel _noteToGuardianDetailsModel;
        public NoteToGuardianDetailsModel NoteToGuardianDetailsModel
        {
            // The getter creates an empty model on first read, so bindings never receive null
            // before GetGuardianDetails has returned.
            get => _noteToGuardianDetailsModel ??= new NoteToGuardianDetailsModel();
            set { _noteToGuardianDetailsModel = value; OnPropertyChanged(); }
        }

        private bool _hasGuardianMessages;
        public bool HasGuardianMessages
        {
            get => _hasGuardianMessages;
            set { _hasGuardianMessages = value; OnPropertyChanged(); }
        }

        private bool _showGuardianNotes;
        public bool ShowGuardianNotes
        {
            get => _showGuardianNotes;
            set { _showGuardianNotes = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Loads guardian-recipient notifications for the current district and user; every call in
        /// this file passes the injury ID as pageId. A null result leaves
        /// NoteToGuardianDetailsModel untouched. HasGuardianMessages is only ever set to true here
        /// and never cleared, so an empty reply keeps an earlier true. Failures hide the loading
        /// indicator and are logged.
        /// </summary>
        public async Task GetGuardianDetails(int pageId)
        {
            try
            {
                var message = string.Empty;
                var res = await AthleteApiCallCoach.Get().GetNoteToGuardianDetailsPro(App.DistrictID, App.CurrentUser.UserId, (int)RecipientTypeEnum.Guardian, pageId);
                if (res != null)
                {
                    NoteToGuardianDetailsModel = res;
                    if (NoteToGuardianDetailsModel.PushNotificationInfos != null && NoteToGuardianDetailsModel.PushNotificationInfos.Any())
                    {
                        HasGuardianMessages = true;
                    }

                }
            }
            catch (Exception e)
            {
                HideLoading();
                App.GlobalLog(e, NewRelicConstant.EMR_NEW_INJURY_OVERVIEW_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_GUARDIAN_DETAILS);
            }

        }

        private bool _showInjuryDetials;

        public bool ShowInjuryDetails
        {
            get => _showInjuryDetials;
            set { _showInjuryDetials = value; OnPropertyChanged(); }
        }

        private double _injuryDetailsHeight;
        public double InjuryDetailsHeight
        {
            get => _injuryDetailsHeight;
            set { _injuryDetailsHeight = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Full computed height of the details section. InjuryDetailsHeight is the height currently
        /// applied, which is either this value or 0 when the section is collapsed.
        /// </summary>
        private double _injuryheigt;
        public double Injuryheigt
        {
            get => _injuryheigt;
            set { _injuryheigt = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Set together with CanEditTreatment from a single permission check in the constructor.
        /// </summary>
        bool _canEditInjuries;
        public bool CanEditInjuries
        {
            get => _canEditInjuries;
            set { _canEditInjuries = value; OnPropertyChanged(); }
        }

        InjuryInfo _injuryHistorySelectedItem;

        public InjuryInfo InjuryHistorySelectedItem
        {
            get { return _injuryHistorySelectedItem; }
            set { _injuryHistorySelectedItem = value; OnPropertyChanged(); }
        }

        private Command _modifyCommand;
        public Command ModifyCommand => _modifyCommand ??= new(async (e) =>
        {
            await ModifyInjury(e);
        });

        /// <summary>
        /// Only users allowed by CanEditInjuries reach the editor; everyone else gets an alert. Any
        /// exception along the way is logged and the user stays on this page.
        /// </summary>
        private async Task ModifyInjury(object e)
        {
            try
            {
                if (CanEditInjuries)
                {
                    // GetInjuryInfoDetails falls back to _injuryInfo itself if the call fails. The
                    // fetched copy's ModeType is replaced with the current record's value before
                    // it is published to App.SelectedInjuryInfo.
                    var injury = await GetInjuryInfoDetails(_injuryInfo);
                    injury.ModeType = _injuryInfo.ModeType;
                    InjuryHistorySelectedItem = null;
                    App.SelectedInjuryInfo = injury;
                    App.ReadyToCleanPdfTempFolder = false;
                    // The editor is built through the view factory with the selected athlete, the
                    // existing-injury flow and the fetched injury. Its ScrollTo callback is
                    // pointed at ScrollToPosition with that same page.
                    var page = App.ViewFactory.CreatePageWithGrid(AppMode.Coach, ".Emr.Injury.EMRNewInjuryPageModel", ".Emr.Injury.EMRNewInjuryPage", true, [App.SelectedAthlete, NewInjuryViewModelFlow.FromStudentProfile_Existing, injury]);
                    (page.BindingContext as EMRNewInjuryPageModel).ScrollTo = (index, type) => {
                        ScrollToPosition(page, index, type);
                    };
                    // Reference data is loaded before the push only when it is null or empty.
                    if (App.InjuryRefDetailsPro == null || App.InjuryRefDetailsPro?.Count == 0)
                        await App.GetInjuryRefDetailsPro();
                    // A one-shot handler for the "EVENT_ON_INJURY_UPDATE" token is registered
                    // before the page is pushed. When a message arrives on that token, guardian
                    // details reload and the handler unregisters itself, so later sends no longer
                    // reach this page model.
                    WeakReferenceMessenger.Default.Register<object, string>(this, "EVENT_ON_INJURY_UPDATE",
                        async (r, obj) => {
                            await GetGuardianDetails(_injuryInfo.InjuryID);
                            WeakReferenceMessenger.Default.Unregister<object, string>(this, "EVENT_ON_INJURY_UPDATE");
                        });
                    await App.PushPage(page);
                }
                else
                {
                    SimpleAlert(AppResources.YouDontHaveAccessToEditInjuries);
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.EMR_NEW_INJURY_OVERVIEW_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.MODIFY_INJURY);
            }
        }

        string _anatomicalSites;
        string _anatomicalSubSites;
        bool _showAnatomicalSites;
        bool _showAnatomicalSubSites;
        string _bodySites;
        bool _showBodySites;
        string _injuryTypes;
        bool _showInjuryTypes;
        string _obseration;
        bool _showObseration;
        string _palpations;
        bool _showPalpations;

        /// <summary>
        /// Returns the server's copy of the injury, or the passed injury unchanged when the
        /// response is null or the call throws. The request takes the injury ID from the argument
        /// but the district from _injuryInfo. After the call it also sets DataService.ApiType to
        /// PartnerA.
        /// </summary>
        private async Task<InjuryInfo> GetInjuryInfoDetails(InjuryInfo injury)
        {
            var res = injury;
            try
            {
                var response = (await AthleteApiCallCoach.Get().GetInjuryInformationWithDistrict(CommonHelper.ConvertToString(injury.InjuryID), CommonHelper.ConvertToString(_injuryInfo.districtId)));
                ShowLoading();
                DataService.ApiType = PartnerApiType.PartnerA;
                HideLoading();
                if (response != null)
                    res = JsonConvert.DeserializeObject<InjuryInfo>(CommonHelper.ConvertToString(response));
            }
            catch (Exception e)
            {
                HideLoading();
                App.GlobalLog(e, NewRelicConstant.EMR_NEW_INJURY_OVERVIEW_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_INJURY_INFO_DETAILS);
            }

            return res;
        }

        public string InjuryDate { get; set; }
        public string InjuryTime { get; set; }

        int _treatmentCount;
        bool _showTreatmentDetials;

        Command _addTreatmentCommand;

        double _treatmentsHistoryHeight;
        double _treatmentCellHeight;
        bool _canEditTreatment;

        Command _editTreatmentCommand;

        public Action<object> OnTreatmetnEdit;

        #region INJURY_NOTES_AND_LOGS
        bool _injuryNotesVisible;
        string _injuryNotesArrowImg;
        Command _addInjuryNotesCommand;

        ObservableCollection<MedNote> _medicalNotesItemSource;

        string _medicalNotesSaveEditImg;
        bool _isMedicalNotesReadOnly;

        Command _editMedicalNotesCommand;

        double _medicalNoteLVHeight;
        double _coachNoteLVHeight;

        ObservableCollection<CoachNote> _coachNotesItemSource;

        Command _editCoachNotesCommand;
        #endregion

        #region INJURY_MESSAGES
        bool _injuryMessagesVisible;
        string _injuryMessagesArrowImg;
        ObservableCollection<ChatHistoryCell> _FilteredItemsource;

        ChatHistoryCell _selectedChat;

        Command _tapCommand;
        #endregion

        #region INJURY_FILES
        bool _injuryFilesVisible;
        bool _fileBotSeparatorVisible;
        bool _showAddFileButton;
        /// <summary>
        /// Temp folder created in the constructor under "InjuryFiles". Downloaded files are written
        /// here under their own file names before they are opened.
        /// </summary>
        private string _storePath = string.Empty;

        /// <summary>
        /// Created lazily through CamService. The same instance is used for the capture or pick and
        /// is then handed to the upload page.
        /// </summary>
        private CameraHelper _camera;

        Command _addInjuryFileCommand;

        double _filesLVHeight;

        Command _viewFileCommand;
        #endregion

        bool _injuryLogsVisible;
        string _injuryLogsArrowImg;

        string _showUploadText;

        Command _closeInjuryCmd;

        private bool _CloseBtnVisible = true;

        /// <summary>
        /// The injury's Status is read with ToLower, so it must not be null. The treatments
        /// argument is the list shown until GetAllTreatments replaces it. The optional districtId
        /// is kept for file and chat calls.
        /// </summary>
        public EMRNewInjuryOverviewPageModel(InjuryInfo injuryInfo, List<InjuryTreatmentModel> treatments, Guid? districtId = null) : base(true)
        {
            // Starting status color. It is kept for open injuries without an estimated return date
            // and for any status that is neither treated as RTP nor as closed.
            InjuryStatusColor = Color.FromArgb("#FFBB0000");

            this.IsSportApp = App.CurrentAppMode == AppMode.Coach;
            _districtIdOfChat = districtId ?? default;
            _injuryInfo = injuryInfo;
            _treatments = treatments;
            // App.SelectedInjuryInfo points at this injury from the start and is reassigned later
            // when GetInjuryInfo or ModifyInjury load a newer copy.
            App.SelectedInjuryInfo = _injuryInfo;

            InjurySite = _injuryInfo.ChiefComplaint;
            Concussion = _injuryInfo.IsConcussion ? "Yes" : "No";
            ModifyImage = App.CoachAppMode == ModeType.Base ? "ro_icon_modify.png" : "ro_injuryoverview_icon_modify_red.png";

            // Status matching is by case-insensitive substring. An open status combined with an
            // EstimatedReturnDate is relabeled "RTP Complete" with its own color; every other
            // status is shown as received. For example, "Open" with a return date becomes "RTP
            // Complete", while "OPEN" without one stays "OPEN".
            if (_injuryInfo.Status.ToLower().Contains("open"))
            {
                if (!_injuryInfo.EstimatedReturnDate.HasValue)
                {
                    InjuryStatus = _injuryInfo.Status;
                }
                else
                {
                    InjuryStatus = "RTP Complete";
                    InjuryStatusColor = Color.FromArgb("#fffca103");
                }
            }
            else
            {
                InjuryStatus = _injuryInfo.Status;
            }

            // Any label containing "close", such as "closed" or "Closed", is normalized to
            // "Closed" in black and the close button is hidden. "RTP Complete" does not match, so
            // that state keeps the button. UpdateClosedInjuryUI applies the same closed state
            // after a close.
            if (InjuryStatus.ToLower().Contains("close"))
            {
                InjuryStatus = "Closed";
                InjuryStatusColor = AppColors.BLACK_COLOR;
                CloseBtnVisible = false;
            }
            else
            {
                CloseBtnVisible = true;
            }

            // In Coach mode the action reads as closing the injury; in other modes it reads as
            // upload, which matches the Health-mode branch of CloseInjuryCmd that opens the upload
            // page.
            ShowUploadText = App.CurrentAppMode == AppMode.Coach ? AppResources.CloseInjury : AppResources.UploadCapitalLetters;

            // Both labels use the injury offset converted to local time. A missing offset falls
            // back to the default DateTimeOffset instead of throwing.
            InjuryDate = _injuryInfo.InjuryDateOffset.GetValueOrDefault().LocalDateTime.Date.ToShortDateString();
            InjuryTime = _injuryInfo.InjuryDateOffset.GetValueOrDefault().LocalDateTime.ToShortTimeString();

            // One permission check feeds both flags, so injury editing and treatment editing are
            // always granted or denied together.
            CanEditInjuries = CanEditTreatment = Constants.CheckIfUserCanEdit(App.UserType, (int)PageType.Injury_PageType);
            ShowInjuryDetails = false;

            InjuryNotesVisible = false;
            CoachNoteVisible = false;
            AddNotesVisible = false;
            InjuryFilesVisible = false;
            InjuryLogsVisible = false;

            // The add-file button is shown only when the injury and today fall in the same season
            // year, where months 1 to 4 count toward the previous year. For example, an injury in
            // month 3 of year Y counts as Y-1. Today in month 6 of Y counts as Y, so the button is
            // hidden, while today in month 4 of Y counts as Y-1 and shows it.
            int currentInjuryMonth = _injuryInfo.InjuryDateOffset.GetValueOrDefault().Month;
            int currentInjuryYear = currentInjuryMonth < 5 ? _injuryInfo.InjuryDateOffset.GetValueOrDefault().Year - 1 : _injuryInfo.InjuryDateOffset.GetValueOrDefault().Year;
            int currentDateMonth = DateTime.Now.Month;

            int currentDateYear = currentDateMonth >= 5 ? DateTime.Now.Year : DateTime.Now.Year - 1;
            ShowAddFileButton = currentInjuryYear == currentDateYear;

            // Injury details start expanded with the arrow at 90. InjuryDetailsHeight stays 0
            // until GetInjuryInfo counts the visible rows.
            ShowInjuryDetails = true;
            InjuryDetailsArrowRotation = 90;

            _storePath = App.Utility.CreateTempFolder("InjuryFiles");
            // This call and GetGuardianDetails below are started without awaiting. The constructor
            // therefore returns before they finish, their results arrive through change
            // notifications, and their exceptions are logged inside each method.
            GetInjuryInfo(_districtIdOfChat);

            // Shown as "/ " followed by the ID; for example, ID 42 becomes "/ 42".
            InjuryID = $"/ {CommonHelper.ConvertToString(_injuryInfo.InjuryID)}";

            GetGuardianDetails(_injuryInfo.InjuryID);
        }
        public async Task GetInjuryInfo(Guid? districtId = null)
        {
            // The loaders below run in sequence because the label builders read both
            // App.InjuryRefDetailsPro and the refreshed _injuryInfo.InjuryReferences, and the
            // height at the end depends on the labels they produce. A null response skips
            // everything after the fetch and leaves earlier values in place. An exception stops
            // the chain where it occurs and is logged.
            try
            {
                ShowLoading();
                int RowHeight = 70, ExtraHeight = 120;
                // The shared reference table is fetched only when it holds no entries, and it is
                // fetched before any label builder reads it.
                if (App.InjuryRefDetailsPro.Count() == 0)
                {
                    await App.GetInjuryRefDetailsPro(districtId);
                }

                // A null district is sent as Guid.Empty in text form.
                var response = await AthleteApiCallCoach.Get().GetInjuryInformationWithInjuryIdOrDistrictId(CommonHelper.ConvertToString(_injuryInfo.InjuryID), CommonHelper.ConvertToString(districtId ?? Guid.Empty));

                if (response != null)
                {
                    var InjuryResponse = JsonConvert.DeserializeObject<InjuryInfo>(CommonHelper.ConvertToString(response));
                    // The server copy replaces _injuryInfo, but ModeType is carried over from the
                    // previous object.
                    InjuryResponse.ModeType = _injuryInfo.ModeType;
                    _injuryInfo = InjuryResponse;

                    App.SelectedInjuryInfo = _injuryInfo;
                    Concussion = App.SelectedInjuryInfo.IsConcussion == true ? "Yes" : "No";
                    await GetInjuryFileList();
                    GetBodySites();
                    GetAnatomicalSites();
                    GetInjuryTypes();
                    GetObseration();
                    GetPalpations();
                    await GetMedicalNotes();

                    // Coach notes are fetched only in Coach mode; in other modes
                    // CoachNotesItemSource is never assigned here.
                    if (App.CurrentAppMode == AppMode.Coach)
                    {
                        await GetCoachNotes();
                    }

                    // Only open chats are requested. These are the chats CloseInjuryCmd later
                    // walks through and closes.
                    await GetChatHistory(true);
                    // When no athlete is selected, one is looked up from the injury. ModifyInjury
                    // passes App.SelectedAthlete on to the editor.
                    if (App.SelectedAthlete == null)
                    {
                        await SearchAthleteTask();
                    }

                    await GetAllTreatments();

                    // Each non-empty summary line adds a row of 70 on top of a fixed 120. For
                    // example, with body sites, anatomical sites and injury types filled the
                    // height is 3 * 70 + 120 = 330; with none of them filled it is 120.
                    var totalRows = 0.0;
                    ShowBodySites = !string.IsNullOrEmpty(BodySites);
                    if (ShowBodySites)
                    {
                        totalRows++;
                    }

                    ShowAnatomicalSites = !string.IsNullOrEmpty(AnatomicalSites);
                    if (ShowAnatomicalSites)
                    {
                        totalRows++;
                    }

                    ShowAnatomicalSubSites = !string.IsNullOrEmpty(AnatomicalSubSites);
                    if (ShowAnatomicalSubSites)
                    {
                        totalRows++;
                    }

                    ShowInjuryTypes = !string.IsNullOrEmpty(InjuryTypes);
                    if (ShowInjuryTypes)
                    {
                        totalRows++;
                    }

                    ShowObseration = !string.IsNullOrEmpty(Obseration);
                    if (ShowObseration)
                    {
                        totalRows++;
                    }

                    ShowPalpations = !string.IsNullOrEmpty(Palpations);
                    if (ShowPalpations)
                    {
                        totalRows++;
                    }

                    Injuryheigt = (totalRows * RowHeight) + ExtraHeight;
                    InjuryDetailsHeight = Injuryheigt;

                    // These two calls run only after a non-null response, once every section above
                    // has been loaded.
                    ShowRatePopup();
                    ShowAddFileOption();
                }
                HideLoading();
            }
            catch (Exception e)
            {
                HideLoading();
                App.GlobalLog(e, NewRelicConstant.EMR_NEW_INJURY_OVERVIEW_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_INJURY_INFO);
            }
        }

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

        public string AnatomicalSubSites
        {
            get
            {
                return _anatomicalSubSites;
            }
            set
            {
                _anatomicalSubSites = value;
                onPropChange(nameof(AnatomicalSubSites));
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


        public bool ShowAnatomicalSubSites
        {
            get
            {
                return _showAnatomicalSubSites;
            }
            set
            {
                _showAnatomicalSubSites = value;
                onPropChange(nameof(ShowAnatomicalSubSites));
            }
        }

        /// <summary>
        /// Site labels come from the reference table: entries under the site header whose IDs
        /// appear among the injury's references are joined with ", " in table order. Sub-sites are
        /// taken directly from the RefValue text of the injury's references instead. Each string is
        /// empty when the injury has no reference under that header, which hides its row in
        /// GetInjuryInfo.
        /// </summary>
        private void GetAnatomicalSites()
        {
            var t1RefDetail = App.InjuryRefDetailsPro
          .Where(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.SiteOfInjuryPro))
          .Select(o => new InjuryRefDetailSelectedPro(o))
          .ToList();

            if (_injuryInfo.InjuryReferences.Any(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.SiteOfInjuryPro)))
            {
                var anaSites = _injuryInfo.InjuryReferences
                    .Where(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.SiteOfInjuryPro))
                    .ToList();
                // The output follows table order, not reference order. If the injury references
                // IDs 7 and 3 and the table lists 3 before 7, the text is the label for 3, then
                // the label for 7. A referenced ID that is missing from the table is dropped.
                var match = t1RefDetail.Where(t => anaSites.Any(x => x.InjuryRefDetailId == t.InjuryRefDetailId)).Select(t => t.PrimaryValue).ToList();

                AnatomicalSites = match.Count > 0 ? string.Join(", ", match) : string.Empty;
            }
            else
            {
                AnatomicalSites = string.Empty;
            }

            if (_injuryInfo.InjuryReferences.Any(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.SubSiteOfInjuryPro)))
            {
                var anaSubSites = _injuryInfo.InjuryReferences
                    .Where(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.SubSiteOfInjuryPro))
                    .ToList();
                AnatomicalSubSites = string.Join(", ", anaSubSites.Select(x => x.RefValue));
            }
            else
            {
                AnatomicalSubSites = string.Empty;
            }
        }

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
        /// Walks the body-side table entries in order and appends the label of each entry the
        /// injury references.
        /// </summary>
        private void GetBodySites()
        {
            List<InjuryRefDetailSelectedPro> bodySides = new List<InjuryRefDetailSelectedPro>();
            foreach (var ite in App.InjuryRefDetailsPro.Where(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.BodySidePro)))
            {
                bodySides.Add(new InjuryRefDetailSelectedPro(ite));
            }
            var bodyText = string.Empty;
            var countInj = _injuryInfo.InjuryReferences.Count(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.BodySidePro));
            // When the injury has no body-side reference, BodySites is not assigned at all and
            // keeps whatever value it held before.
            if (countInj > 0)
            {
                var injur = _injuryInfo.InjuryReferences.Where(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.BodySidePro)).ToList();
                foreach (var sub in bodySides)
                {
                    if (injur.FirstOrDefault(x => x.InjuryRefDetailId == sub.InjuryRefDetailId) is not null)
                        bodyText = bodyText + sub.PrimaryValue + ", ";
                }
                // Removes the trailing ", " added after the last label. For example, "Left, "
                // (length 6) becomes Substring(0, 4), which is "Left". With no label found in the
                // table, the text stays empty.
                bodyText = bodyText.Length > 0 ? bodyText.Substring(0, bodyText.Length - 2) : bodyText;
                BodySites = bodyText;
            }
        }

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
        /// The referenced IDs go into a set, so repeated references count once and each table entry
        /// is checked with a single lookup. Labels follow table order and are joined with ", ".
        /// </summary>
        private void GetInjuryTypes()
        {
            var t4RefDetail = App.InjuryRefDetailsPro
            .Where(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.InjuryTypePro))
            .Select(o => new InjuryRefDetailSelectedPro(o))
            .ToList();

            if (_injuryInfo.InjuryReferences.Any(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.InjuryTypePro)))
            {
                var injuryTypeIds = _injuryInfo.InjuryReferences
                    .Where(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.InjuryTypePro))
                    .Select(x => x.InjuryRefDetailId)
                    .ToHashSet();

                var match = t4RefDetail.Where(t => injuryTypeIds.Contains(t.InjuryRefDetailId)).Select(t => t.PrimaryValue).ToList();
                InjuryTypes = string.Join(", ", match);
            }
            else
            {
                InjuryTypes = string.Empty;
            }
        }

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

        /// <summary>
        /// Same matching as GetInjuryTypes under the observations header; the text is empty when
        /// the injury has no observation reference.
        /// </summary>
        private void GetObseration()
        {
            var t5RefDetail = App.InjuryRefDetailsPro
            .Where(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.ObservationsPro))
            .Select(o => new InjuryRefDetailSelectedPro(o)).ToList();

            if (_injuryInfo.InjuryReferences.Any(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.ObservationsPro)))
            {
                var observationRefIds = _injuryInfo.InjuryReferences
                    .Where(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.ObservationsPro))
                    .Select(x => x.InjuryRefDetailId)
                    .ToHashSet();

                var match = t5RefDetail.Where(t => observationRefIds.Contains(t.InjuryRefDetailId)).Select(t => t.PrimaryValue).ToList();
                Obseration = string.Join(", ", match);
            }
            else
            {
                Obseration = string.Empty;
            }
        }

        public string Palpations
        {
            get
            {
                return _palpations;
            }
            set
            {
                _palpations = value;
                onPropChange(nameof(Palpations));
            }
        }

        public bool ShowPalpations
        {
            get
            {
                return _showPalpations;
            }
            set
            {
                _showPalpations = value;
                onPropChange(nameof(ShowPalpations));
            }
        }

        /// <summary>
        /// The emptiness test here is on the set of palpation reference IDs. The result is also
        /// empty when such IDs exist but none of them appear in the table, because the join then
        /// has nothing to combine.
        /// </summary>
        private void GetPalpations()
        {
            var palpationList = App.InjuryRefDetailsPro.Where(x => x.InjuryRefHeader.ConvertToInteger() == InjuryRefHeaderPro.PalpationsPro.ConvertEnumToInt()).Select(o => new InjuryRefDetailSelectedPro(o)).ToList();
            var palpationRefIds = _injuryInfo.InjuryReferences.Where(x => x.InjuryRefHeader.ConvertToInteger() == InjuryRefHeaderPro.PalpationsPro.ConvertEnumToInt()).Select(x => x.InjuryRefDetailId).ToHashSet();
            if (palpationRefIds.Count > 0)
            {
                var injuryRefDetails = palpationList.Where(t => palpationRefIds.Contains(t.InjuryRefDetailId)).Select(t => t.PrimaryValue).ToList();
                Palpations = string.Join(", ", injuryRefDetails);
            }
            else
            {
                Palpations = string.Empty;
            }
        }

        /// <summary>
        /// Searches athletes by the injury's first name, school and district for the current
        /// calendar year, copies each result into an AthleteMobile, and selects the one whose ID
        /// equals the injury's AthleteID. FormsIneligible is stored as the negation of
        /// IsFormsEligible. When no result matches, First throws, the exception is logged and
        /// App.SelectedAthlete stays unchanged.
        /// </summary>
        async Task SearchAthleteTask()
        {
            try
            {
                AthleteSearchInfo appSearch = new AthleteSearchInfo();
                appSearch.NameOrSID = _injuryInfo.FirstName;
                appSearch.SchoolID = _injuryInfo.SchoolID;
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
                    App.SelectedAthlete = objstd.First(x => x.ID == _injuryInfo.AthleteID);
                }
            }
            catch (Exception ex)
            {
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
            // Opens the add-treatment page for this injury. The global treatment ID is reset to 0
            // and a new CrossCom channel replaces any earlier one in App.CrossCom. Its callback
            // reloads treatments, without awaiting, when the first message is a MessageModel with
            // BoolVal true.
            get => _addTreatmentCommand ?? (_addTreatmentCommand = new Command(obj =>
            {
                try
                {
                    App.SelectedInjuryTreatmentId = 0;
                    App.CrossCom = new CrossComChannel(nameof(EMRAddTreatmentPageModel), "TreatmentAddEdit", (messages) =>
                    {
                        var response = messages[0] as MessageModel;
                        if (response.BoolVal)
                        {
                            GetAllTreatments();
                        }
                    });
                    bool isForAddNew = false;
                    // The hand-off list is [false, a summary of this injury with ID, chief
                    // complaint and sport, 0]. It is stored in App.PkgDelivery before the page
                    // model is created.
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
            // Fetches every treatment record for this injury ID, keeps those whose InjuryId
            // matches, and sets per-row visibility flags. The history section is sized only when
            // the student overview is on the stack and currently shows this overview. A null
            // response skips all of that, but ShowRatePopup still runs.
            try
            {
                var resultTask = await AthleteApiCallCoach.Get().GetInjuryFileListByAthleteID(_injuryInfo.InjuryID.ConvertToString());
                if (resultTask != null)
                {
                    List<InjuryTreatmentModel> allTreatments = JsonConvert.DeserializeObject<List<InjuryTreatmentModel>>(CommonHelper.ConvertToString(resultTask));
                    foreach (var item in allTreatments)
                    {
                        // The flag is true for every user type except athletic director (16),
                        // administrator (17), athletic trainer (20) and assistant athletic trainer.
                        item.CoachNotesOnly = (App.UserType != 16 && App.UserType != 17 && App.UserType != 20 && App.UserType != (int)VisitorType.AssistantAthleticTrainer);
                    }
                    List<InjuryTreatmentModel> lstUserTreatments = new List<InjuryTreatmentModel>();
                    foreach (var item in allTreatments.Where(x => x.InjuryId == _injuryInfo.InjuryID))
                    {
                        lstUserTreatments.Add(item);
                    }
                    Treatments = lstUserTreatments;

                    // A row hides body side and anatomical sites when those are empty, and hides
                    // modality and therapeutic exercise when the value matches "N/A" through
                    // AreStringsEqual.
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

                        item.ShowTreatmentBodySide = !string.IsNullOrEmpty(item.BodySide);
                        item.ShowTreatmentTherapueticExercise = !item.TherapeuticExercise.AreStringsEqual("N/A");
                        item.ShowTreatmentModality = !item.Modality.AreStringsEqual("N/A");
                        item.ShowTreatmentAnatomicalSites = !string.IsNullOrEmpty(item.SiteOfInjury);
                    }

                    // Heights are set only when a NewStudentOverviewPage is on the stack and its
                    // SelectedView's type name equals Constants.EMRNewInjuryOverviewPage.
                    // Otherwise TreatmentsHistoryHeight and TreatmentCellHeight keep their
                    // previous values.
                    var nsp = Navigation.NavigationStack.Where(x => x.GetType().Name.AreStringsEqual(nameof(NewStudentOverviewPage))).FirstOrDefault();
                    if (nsp != null)
                    {
                        var ctx = (nsp.BindingContext as NewStudentOverviewPageModel).SelectedView;
                        if (ctx.GetType().Name.AreStringsEqual(Constants.EMRNewInjuryOverviewPage))
                        {
                            // The section starts at 45. With no treatments the cell height is 45.
                            // Otherwise each treatment adds 150 plus 80 per visible row to a
                            // running total, and both heights end at that total; for example, one
                            // treatment with two visible rows (310) followed by one with none
                            // (150) gives 460.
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
                                    historyCellHeight += (rowCount * 80) + 150;
                                    TreatmentCellHeight += historyCellHeight;
                                    TreatmentsHistoryHeight = TreatmentCellHeight;
                                }
                            }
                        }
                    }
                }
                ShowRatePopup();
            }
            catch (Exception ex)
            {
                HideLoading();
                App.GlobalLog(ex, $"{NewRelicConstant.EMR_NEW_INJURY_OVERVIEW_PAGEMODEL}{NewRelicConstant.DOT}{NewRelicConstant.GET_ALL_TREATMENTS}");
            }
        }

        /// <summary>
        /// Shares its initial value with CanEditInjuries. EditTreatmentTapHandler checks it on
        /// every tap.
        /// </summary>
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

        /// <summary>
        /// The parameter is the treatment ID, converted to int and stored in
        /// App.SelectedInjuryTreatmentId before the lookup. The hand-off list carries whether the
        /// matching treatment has InjuryId 0, plus that InjuryId. An ID that is not in Treatments
        /// leaves treatment null, and the resulting exception is logged. Users without
        /// CanEditTreatment only get an alert.
        /// </summary>
        async void EditTreatmentTapHandler(object e)
        {
            try
            {
                if (CanEditTreatment)
                {
                    App.SelectedInjuryTreatmentId = e.ConvertToInteger();
                    // Same reload channel as AddTreatmentCommand: a MessageModel with BoolVal true
                    // triggers GetAllTreatments without awaiting it.
                    App.CrossCom = new CrossComChannel(nameof(EMRAddTreatmentPageModel), "TreatmentAddEdit", (messages) =>
                    {
                        var response = messages[0] as MessageModel;
                        if (response.BoolVal)
                        {
                            GetAllTreatments();
                        }
                    });
                    var treatment = Treatments.FirstOrDefault(t => t.InjuryTreatmentId == App.SelectedInjuryTreatmentId);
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
            // Opens the note editor popup modally with no note passed in, for a new entry.
            get => _addInjuryNotesCommand ?? (_addInjuryNotesCommand = new Command(async (e) =>
            {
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

        public Command EditMedicalNotesCommand => _editMedicalNotesCommand ?? (_editMedicalNotesCommand = new Command((e) => { EditMedicalNotesTapHandler(e); }));

        /// <summary>
        /// Only the note's creator, compared by user GUID, can open the editor; others get an
        /// alert. A parameter that is not a MedNote becomes null, and the resulting exception is
        /// logged.
        /// </summary>
        private async Task EditMedicalNotesTapHandler(object e)
        {
            try
            {
                var note = e as MedNote;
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

        /// <summary>
        /// The setter adds 15 of padding to whatever it receives, so assigning 200 stores 215.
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
    /// district, and its Messages are serialized and read back as MedNote objects, so fields carry
    /// over by JSON property name. The activity flag is cleared on both success and failure.
    /// </summary>
    public async Task GetMedicalNotes()
    {
        ShowActivity = true;
        try
        {
            var apiResult = await ChatApiCallCoach.Get().GetChat(CommonHelper.ConvertToString(_injuryInfo.ChatId), CommonHelper.ConvertToString(_injuryInfo.districtId));
            Chat returnResult = JsonConvert.DeserializeObject<Chat>(CommonHelper.ConvertToString(apiResult));
            MedicalNotesItemSource = new ObservableCollection<MedNote>();
            MedicalNotesItemSource = JsonConvert.DeserializeObject<ObservableCollection<MedNote>>(JsonConvert.SerializeObject(returnResult.Messages));
            RecalculateMedNoteLVHeight();
            ShowActivity = false;
        }
        catch (Exception e)
        {
            ShowActivity = false;
            HideLoading();
            App.GlobalLog(e, NewRelicConstant.EMR_NEW_INJURY_OVERVIEW_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_MEDICAL_NOTES);
        }
    }

    /// <summary>
    /// Posted to the main thread and not awaited, so the new height can land after the caller has
    /// returned. Each note's RowHeight is 30 per started 40-character line, or 0 with no text. The
    /// list height adds each item's FullRowHeight plus 10, and the setter then adds 15.
    /// </summary>
    public void RecalculateMedNoteLVHeight()
    {
        MainThread.InvokeOnMainThreadAsync(() =>
        {
            double availableHeightUsage = 0;

            foreach (var item in MedicalNotesItemSource)
            {
                double CustomCalculatedHeight = 0;
                if (!string.IsNullOrEmpty(item.MessageText))
                {
                    // Example: a 95-character note gives 95 / 40 = 2.375, which rounds up to 3
                    // lines, so its RowHeight is 90.
                    int characterLimitPerLine = 40;
                    CustomCalculatedHeight = CommonHelper.ConvertToInteger(Math.Ceiling(item.MessageText.Length * 1.0 / characterLimitPerLine)) * 30;
                }
                item.RowHeight = CustomCalculatedHeight;

                availableHeightUsage += item.FullRowHeight + 10;
            }

            MedicalNoteLVHeight = availableHeightUsage;

            onPropChange(nameof(MedicalNotesItemSource));
            return;
        });
    }

    /// <summary>
    /// Sends the note alone in a messages array together with the district, after tying it to this
    /// injury's chat. A reply equal to "Error" or any exception yields false; every other reply
    /// counts as success.
    /// </summary>
    public async Task<bool> SaveNewMedicalNotes(MedNote e)
    {
        try
        {
            // The note belongs to this injury's chat, which a new note does not name yet.
            e.ChatId = _injuryInfo.ChatId;
            var messages = new ObservableCollection<MedNote>();
            messages.Add(e);
            var request = new { messages = messages, districtId = Convert.ToString(_injuryInfo.districtId) };
            var data = JsonConvert.SerializeObject(request);
            var apiResult = await ChatApiCallCoach.Get().UpdateMedicalNotes(data);

            if (CommonHelper.AreStringsEqual(CommonHelper.ConvertDynamicToString(apiResult), "Error"))
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        catch (Exception ex)
        {
            App.GlobalLog(ex, NewRelicConstant.EMR_NEW_INJURY_OVERVIEW_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.SAVE_NEW_MEDICAL_NOTES);
            return false;
        }
    }

    /// <summary>
    /// Like MedicalNoteLVHeight, the setter adds 15 to the assigned value.
    /// </summary>
    public double CoachNoteLVHeight
    {
        get { return _coachNoteLVHeight; }
        set
        {
            _coachNoteLVHeight = value + 15;
            onPropChange(nameof(CoachNoteLVHeight));
        }
    }

    /// <summary>
    /// Coach notes use the same sizing as medical notes, measuring CoachNote_2Way: 30 per started
    /// 40-character line, plus FullRowHeight and 10 per item.
    /// </summary>
    public void RecalculateCoachNoteLVHeight()
    {
        MainThread.InvokeOnMainThreadAsync(() =>
        {
            double availableHeightUsage = 0;

            foreach (var item in CoachNotesItemSource)
            {
                double CustomCalculatedHeight = 0;
                if (!string.IsNullOrEmpty(item.CoachNote_2Way))
                {
                    int characterLimitPerLine = 40;
                    CustomCalculatedHeight = CommonHelper.ConvertToInteger(Math.Ceiling(item.CoachNote_2Way.Length * 1.0 / characterLimitPerLine)) * 30;
                }
                item.RowHeight = CustomCalculatedHeight;

                availableHeightUsage += item.FullRowHeight + 10;
            }

            CoachNoteLVHeight = availableHeightUsage;

            onPropChange(nameof(CoachNotesItemSource));

            return;
        });
    }


    public ObservableCollection<Models.CoachNote> CoachNotesItemSource
    {
        get { return _coachNotesItemSource; }
        set
        {
            _coachNotesItemSource = value;
            onPropChange(nameof(CoachNotesItemSource));
            onPropChange(nameof(CoachNoteLVHeight));
        }
    }

    /// <summary>
    /// Builds the full list first and assigns it in one step, so bindings see a single change.
    /// Heights are recalculated after either branch, but not when the call throws.
    /// </summary>
    public async Task GetCoachNotes()
    {
        try
        {
            var temp = new ObservableCollection<Models.CoachNote>();
            var apiResult = await AthleteApiCallCoach.Get().GetInjuryNotes(CommonHelper.ConvertToString(_injuryInfo.InjuryID), CommonHelper.ConvertToString(_injuryInfo.districtId));
            if (apiResult != null)
            {
                foreach (var item in JsonConvert.DeserializeObject<List<Models.CoachNote>>(CommonHelper.ConvertToString(apiResult)))
                {
                    temp.Add(item);
                }
                CoachNotesItemSource = temp;
            }
            else
            {
                CoachNotesItemSource = new ObservableCollection<Models.CoachNote>(); //to show no data label
            }
            RecalculateCoachNoteLVHeight();
        }
        catch
        (Exception e)
        {
            HideLoading();
            App.GlobalLog(e, NewRelicConstant.EMR_NEW_INJURY_OVERVIEW_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_COACH_NOTES);

        }
    }

    public Command EditCoachNotesCommand => _editCoachNotesCommand ?? (_editCoachNotesCommand = new Command(EditCoacheNotesTapHandler));


    /// <summary>
    /// Editing is allowed for the note's author, matched by user ID, or when either the user's
    /// athletics type ID or FA type ID appears in the listed IDs. Everyone else gets an alert.
    /// </summary>
    private async void EditCoacheNotesTapHandler(object e)
    {
        try
        {
            var coachNote = e as Models.CoachNote;
            int[] userTypeAuthority = { 20, 14587, 16, 8469, 14674, 14212, 14213 };
            if (coachNote.UserId == App.CurrentUser.UserId || userTypeAuthority.Contains(App.CurrentUser.UserTypeIdAthletics) || userTypeAuthority.Contains(App.CurrentUser.UserTypeIdFA))
            {
                var editCoachNotePageModel = new EditNotePopupPageModel(coachNote);
                var editCoachNotesPopup = new EditNotePopup() { BindingContext = editCoachNotePageModel, };
                await Navigation.PushModalAsync(editCoachNotesPopup);

            }
            else
            {
                SimpleAlert(AppResources.OnlyTheCreatorOfThisNoteCanModify);
            }
        }
        catch (Exception ex)
        {
            App.GlobalLog(ex, NewRelicConstant.EMR_NEW_INJURY_OVERVIEW_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.EDIT_COACH_NOTES_TAP_HANDLER);
        }
    }

    /// <summary>
    /// Stamps the note with the current local time, the current user and this injury before
    /// sending, so the passed object is changed even when the save fails. A reply equal to "Error"
    /// or any exception gives false.
    /// </summary>
    public async Task<bool> SaveCoachesNotes(Models.CoachNote e)
    {
        bool returnBool;
        var note = e;
        try
        {
            var notes = new ObservableCollection<InjuryNote>();
            note.NoteDate = DateTime.Now;
            note.UserId = App.CurrentUser.UserId;
            note.InjuryId = _injuryInfo.InjuryID;
            notes.Add(note);
            var request = new { notes = notes, districtId = CommonHelper.ConvertToString(_injuryInfo.districtId) };
            var data = JsonConvert.SerializeObject(request);

            var apiResult = await AthleteApiCallCoach.Get().UpdateInjuryNotes(data);
            if (CommonHelper.AreStringsEqual(CommonHelper.ConvertDynamicToString(apiResult), "Error"))
            {
                returnBool = false;
            }
            else
            {
                returnBool = true;
            }
            return returnBool;
        }
        catch (Exception ex)
        {
            App.GlobalLog(ex, NewRelicConstant.EMR_NEW_INJURY_OVERVIEW_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.SAVE_COACH_NOTES); return false;
        }
    }


    public bool InjuryMessagesVisible
    {
        get { return _injuryMessagesVisible; }
        set
        {
            _injuryMessagesVisible = value;
            onPropChange(nameof(InjuryMessagesVisible));
        }
    }

    /// <summary>
    /// Has no change notification. FilteredItemsource, which does notify, is the list the page
    /// binds and the one CloseInjuryCmd walks through.
    /// </summary>
    public ObservableCollection<ChatHistoryCell> ChatHistoryItemsource { get; set; }


    public ObservableCollection<ChatHistoryCell> FilteredItemsource
    {
        get { return _FilteredItemsource; }
        set
        {
            _FilteredItemsource = value;
            onPropChange(nameof(FilteredItemsource));
        }
    }

    public ChatHistoryCell SelectedChat
    {
        get { return _selectedChat; }
        set
        {
            _selectedChat = value;
            onPropChange(nameof(SelectedChat));
        }
    }

        /// <summary>
        /// Downloads the file into _storePath under its own name using _districtIdOfChat, and opens
        /// it only when the call reports true. The path is lowercased before the extension checks,
        /// so "Scan.PDF" matches. The loading indicator is hidden on every path.
        /// </summary>
        private async Task InjuryFileTapHandlerAsync(InjuryFileMobile injuryFile)
        {
            try
            {
                ShowLoading();
                var fullPath = App.Utility.GetFilePathFromFolderPathAndFileName(_storePath, injuryFile.FileName);
                var res = await AthleteApiCallCoach.Get().GetInjuryFile(injuryFile.InjuryFileId, CommonHelper.ConvertToString(_districtIdOfChat), fullPath);
                if (CommonHelper.ConvertToBool(res))
                {
                    App.SelectedPDFURI = fullPath;
                    App.ReadyToCleanPdfTempFolder = false;
                    var lower = App.SelectedPDFURI.ToLower();
                    if (lower.EndsWith(".jpg") || lower.EndsWith(".jpeg") || lower.EndsWith(".png"))
                    {
                        Constants.OpenFile(fullPath, injuryFile.FileName, false);
                    }
                    else if (lower.EndsWith(".pdf") || (App.isIOS && (lower.EndsWith(".doc") || lower.EndsWith(".docx"))))
                    {
                        // PDFs open on every platform, while .doc and .docx open only on iOS; any
                        // other type, such as a .docx on Android, gets an alert instead.
                        Constants.OpenFile(fullPath, injuryFile.FileName, false);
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
                App.GlobalLog(ex, NewRelicConstant.EMR_NEW_INJURY_OVERVIEW_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.INJURY_FILE_TAP_HANDLER_ASYNC);
            }
        }


        public bool InjuryLogsVisible { get { return _injuryLogsVisible; } set { _injuryLogsVisible = value; onPropChange(nameof(InjuryLogsVisible)); } }

        public string InjuryLogsArrowImg { get { return _injuryLogsArrowImg; } set { _injuryLogsArrowImg = value; onPropChange(nameof(InjuryLogsArrowImg)); } }

        public string ShowUploadText { get { return _showUploadText; } set { _showUploadText = value; onPropChange(nameof(ShowUploadText)); } }

        /// <summary>
        /// Starts true and is hidden by the constructor or UpdateClosedInjuryUI once the status
        /// reads as closed.
        /// </summary>
        public bool CloseBtnVisible
        {
            get => _CloseBtnVisible;
            set
            {
                _CloseBtnVisible = value;
                onPropChange(nameof(CloseBtnVisible));
            }
        }

        public Command CloseInjuryCmd
        {
            get
            {
                return _closeInjuryCmd ?? (_closeInjuryCmd = new Command(async () =>
                {
                    try
                    {
                        // In Health mode this opens the medical document upload page instead of
                        // closing anything. In other modes the user must confirm, and only a true
                        // reply from the close call leads to the chat and UI updates below.
                        if (App.CurrentAppMode == AppMode.Health)
                        {
                            Page pg = (RalriVio.App.ViewFactory.CreatePage(AppMode.Coach, ".Health.UploadMedicalDocumentPageModel", ".Health.UploadMedicalDocumentPage"));
                            await Push(pg);
                        }
                        else
                        {
                            var result = await UserDialogs.Instance.ConfirmAsync(AppResources.AreYouSureYouWantToCloseThisInjury, AppResources.Notice, AppResources.Yes, AppResources.Cancel);
                            if (result)
                            {
                                var injuryRes = await AthleteApiCallCoach.Get().CloseInjury(_injuryInfo.InjuryID);
                                if (CommonHelper.ConvertToBool(injuryRes))
                                {
                                    var pl = this.Navigation.NavigationStack;
                                    // Every chat in FilteredItemsource is set to closed on the
                                    // server, and the change is broadcast over SignalR without
                                    // awaiting it. Any ChatPage already on the stack for that chat
                                    // is marked closed.
                                    foreach (var chat in FilteredItemsource)
                                    {
                                        var data = JsonConvert.SerializeObject(new { ChatId = chat.ChatId, Status = false });
                                        var result1 = await ChatApiCallCoach.Get().ChangeChatStatus(data);
                                        App.SignalR?.InvokeAsync(SignalRMessageHubEvent.BroadCastChangeChatStatus, new BroadCastChangeChatStatusPayload()
                                        {
                                            ChatId = chat.ChatId,
                                            Status = false,
                                            DistrictGuid = chat.DistrictId
                                        });
                                        if (pl.Any())
                                        {
                                            foreach (Page page in pl)
                                            {
                                                if (CommonHelper.AreStringsEqual(page.GetType().Name, nameof(ChatPage)))
                                                {
                                                    var vm = (page.BindingContext as ChatPageModel);
                                                    if (vm.ChatID == CommonHelper.ConvertToString(chat.ChatId))
                                                    {
                                                        vm.IsChatOpen = false;
                                                    }
                                                }
                                            }
                                        }

                                    }
                                    // The local status changes only after every chat has been
                                    // processed, so an exception inside the loop leaves the old
                                    // status on screen.
                                    UpdateClosedInjuryUI();
                                    // If the student overview is on the stack and has at least one
                                    // tab view, its "Health" entry is replaced by a new
                                    // StudentInjuriesTabPage built from that overview's athlete,
                                    // treatment list and district, and the new page is then
                                    // selected.
                                    var prevPage = pl.Where(x => CommonHelper.AreStringsEqual(x.GetType().Name, nameof(NewStudentOverviewPage))).FirstOrDefault();
                                    if (prevPage is not null)
                                    {
                                        var bctx = (prevPage.BindingContext as NewStudentOverviewPageModel);
                                        if (bctx._viewList.Count > 0)
                                        {
                                            var view = bctx._viewList.Where(x => CommonHelper.AreStringsEqual(x.Key, "Health")).FirstOrDefault().Value.BindingContext;
                                            bctx._viewList.Remove("Health");
                                            var pagemodel = new StudentInjuriesTabPageModel(bctx.AthleteMiniCont, bctx.TreatmentList, bctx.DistrictIdOfChat);
                                            var newpage = new StudentInjuriesTabPage
                                            {
                                                BindingContext = pagemodel
                                            };
                                            bctx._viewList.Add("Health", newpage);
                                            bctx.SelectedView = bctx._viewList["Health"];
                                        }

                                    }
                                    // An open chat history page is reloaded using its own open or
                                    // closed filter, with an empty string as the second argument.
                                    var prevPageOfChatHistory = pl.Where(x => CommonHelper.AreStringsEqual(x.GetType().Name, nameof(NewChatHistoryPage))).FirstOrDefault();
                                    if (prevPageOfChatHistory is not null)
                                    {
                                        var ppBctx = (prevPageOfChatHistory.BindingContext as NewChatHistoryPageModel);
                                        ppBctx.GetChatHistory(ppBctx.IsCheckedOpen, "");
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        App.GlobalLog(ex, NewRelicConstant.EMR_NEW_INJURY_OVERVIEW_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.CLOSE_INJURY_CMD);
                    }

                }));
            }
        }

        /// <summary>
        /// Switches the student overview, when it is on the navigation stack, to its "Health" tab;
        /// without that page it does nothing.
        /// </summary>
        private async void BackCommandHandler()
        {
            try
            {
                var prevPage = Navigation.NavigationStack.Where(x => CommonHelper.AreStringsEqual(x.GetType().Name, nameof(NewStudentOverviewPage))).FirstOrDefault();
                if (prevPage is not null)
                    await (prevPage.BindingContext as NewStudentOverviewPageModel).ChangeTabAsync("Health");
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.EMR_NEW_INJURY_OVERVIEW_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.BACK_COMMAND);
            }
        }

        /// <summary>
        /// Writes "Closed" to both the model's Status and the label, so later reads of
        /// _injuryInfo.Status agree with the screen.
        /// </summary>
        public void UpdateClosedInjuryUI()
        {
            _injuryInfo.Status = InjuryStatus = "Closed";
            InjuryStatusColor = AppColors.BLACK_COLOR;
            CloseBtnVisible = false;
        }

        /// <summary>
        /// Saves a medical note as a message in the injury's chat. The creator is the current user,
        /// recorded as Coach in Coach mode and as Player in every other mode.
        /// </summary>
        async Task<bool> SaveChatMessageAndNotifyToRecipient(RalriVio.Models.MedNote chatMessage)
        {
            try
            {
                LorvaRel.Objects.ChatMessage chatMsg = new LorvaRel.Objects.ChatMessage
                {
                    ChatId = _injuryInfo.ChatId,
                    CreatedByRecipientId = App.CurrentUser.UserGuid,
                    MessageText = chatMessage.MessageText,
                    ChatMessageId = chatMessage.ChatMessageId,
                    MessageType = ChatMessageType.MedNote,
                    CreatedByRecipientType = App.CurrentAppMode != AppMode.Coach
                                            ? ChatRecipientType.Player : ChatRecipientType.Coach,
                };

                dynamic payload = new { ChatMessageObj = chatMsg, DistrictId = CommonHelper.ConvertToString(_districtIdOfChat), IsChatMessageFromMedNote = true };

                bool isNewMessage = true;
                string endPoint = ChatEndPointCoach.CHAT_CREATE_CHAT_MESSAGE;
                // An empty ChatMessageId selects the create endpoint; any other ID selects the
                // update endpoint and marks the message as not new.
                if (chatMsg.ChatMessageId != Guid.Empty)
                {
                    endPoint = ChatEndPointCoach.CHAT_UPDATE_CHAT_MESSAGE;
                    isNewMessage = false;
                }

                var result = await (ChatApiCallCoach.Get().CreateAndUpdateChatMessage(endPoint, JsonConvert.SerializeObject(payload)));

                // For a create, success means the server returned a message with a non-empty ID,
                // and each payload it returned is broadcast over SignalR without waiting. For an
                // update, success means the reply text is "true" in any letter case. A null reply
                // or an exception gives false.
                if (result != null)
                {
                    if (isNewMessage)
                    {
                        LorvaRel.Objects.ChatMessage convertedChatMessageObject = JsonConvert.DeserializeObject<LorvaRel.Objects.ChatMessage>(CommonHelper.ConvertToString(result));
                        bool isSaved = !CommonHelper.AreStringsEqual(CommonHelper.ConvertToString(convertedChatMessageObject.ChatMessageId),
                                                                CommonHelper.ConvertToString(Guid.Empty));
                        if (convertedChatMessageObject.Payloads?.Count > 0)
                        {
                            foreach (BroadcastNewMessagePayload payloadItem in convertedChatMessageObject.Payloads)
                                _ = App.SignalR?.InvokeAsync(SignalRMessageHubEvent.BroadcastMessage, payloadItem);
                        }

                        return isSaved;
                    }
                    else
                    {
                        return CommonHelper.ConvertToString(result).ToLower() == "true";
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex,NewRelicConstant.EMR_NEW_INJURY_OVERVIEW_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.SAVE_NEW_MEDICAL_NOTES);
                return false;
            }
        }

    /// <summary>
    /// Loads chats linked to this injury for the current user, filtered by the IsOpen flag, and
    /// prepares the display text for each row. A null response leaves both chat lists unchanged.
    /// </summary>
    public async Task GetChatHistory(bool IsOpen)
    {
        try
        {
            dynamic obj = await ChatApiCallCoach.Get().GetChatList_With_District_Id(2, CommonHelper.ConvertToString(_injuryInfo.InjuryGuid), CommonHelper.ConvertToString(App.CurrentUser.UserGuid), IsOpen, CommonHelper.ConvertToString(_injuryInfo.districtId));
            if (obj != null)
            {
                ObservableCollection<ChatHistoryCell> listChatHistoryCell = JsonConvert.DeserializeObject<ObservableCollection<ChatHistoryCell>>(CommonHelper.ConvertToString(obj));

                foreach (ChatHistoryCell item in listChatHistoryCell)
                {
                    // The unread marker is shown only when the last message has not been read.
                    string UnreadIcon = item.IsLastMessageRead ? string.Empty : "UnreadCircle.png";
                    item.UnreadIcon = UnreadIcon;

                    string display = string.Empty;
                    foreach (ChatRecipient rip in item.Recipients)
                    {
                        display += rip.RecipientName + ", ";
                    }
                    // Recipient names are joined with ", ". Text longer than 35 characters is cut
                    // to its first 33 characters plus "...", and shorter text loses the trailing
                    // ", ". For example, "Ann, Bob, " (10 characters) becomes "Ann, Bob", and no
                    // recipients gives an empty string.
                    string displayMessageRecipients = display.Length > 35 ? display.Substring(0, 33) + "..." : (display.Length >= 2 ? display.Substring(0, display.Length - 2) : display);
                    item.DisplayMessageRecipients = displayMessageRecipients;

                    // Chats labeled "No Injury Attached" show only the linked name; all others
                    // show "name: info".
                    if (CommonHelper.AreStringsEqual(item.LinkInfo, "No Injury Attached"))
                    {
                        item.DisplayMessageHeader = item.LinkFullName;
                    }
                    else
                    {
                        item.DisplayMessageHeader = item.LinkFullName + ": " + item.LinkInfo;
                    }

                }

                // Both properties reference the same collection, so the filtered view starts out
                // as the full list.
                this.ChatHistoryItemsource = listChatHistoryCell;

                FilteredItemsource = this.ChatHistoryItemsource;
            }

        }
        catch (Exception ex)
        {
            HideLoading();
            App.GlobalLog(ex, $"{NewRelicConstant.EMR_NEW_INJURY_OVERVIEW_PAGEMODEL}{NewRelicConstant.DOT}{NewRelicConstant.GET_CHAT_HISTORY}");
        }

    }

    public Command TapCommand
    {
        get
        {
            return _tapCommand ?? (_tapCommand = new Command(async e =>
            {
                SelectedChat = null;
                ChatHistoryCell model = e as ChatHistoryCell;
                // Team-linked chats pass null as the link ID; every other link type passes its
                // LinkId as text.
                ChatPageModel pm = new ChatPageModel(model.AthleteGUID, model.DistrictId, model.LinkType == ChatLinkType.Team ? null : CommonHelper.ConvertToString(model.LinkId), model.HaveParentalConsent, model.HealthActionTaken, CommonHelper.ConvertToString(model.ChatId), false);
                ChatPage page = new ChatPage() { BindingContext = pm };
                // OnAppearing is forwarded on every Appearing event. ScrollToLast asks the
                // CustomListView named ChatLV to scroll to the given row.
                page.Appearing += (sender, ev) => { pm.OnAppearing(); };
                pm.ScrollToLast = new Action<int>((lastRowIndex) =>
                {
                    (page.FindByName("ChatLV") as CustomListView).NativeScrollToLast?.Invoke(lastRowIndex);
                });

                                        
                ChatPageModel bc = page.BindingContext as ChatPageModel;
                // bc is the same object as pm. Its history is loaded before the push, so the page
                // opens with messages already present.
                await bc.GetChatHistory();
                bc.ScrollToLast = new Action<int>((lastRowIndex) =>
                {
                    (page.FindByName("ChatLV") as CustomListView).NativeScrollToLast?.Invoke(lastRowIndex);
                });
                
                await Navigation.PushAsync(page);
            }));
        }
    }

    public bool InjuryFilesVisible
    {
        get { return _injuryFilesVisible; }
        set { this._injuryFilesVisible = value; onPropChange("InjuryFilesVisible"); }
    }

    public bool FileBotSeparatorVisible
    {
        get { return _fileBotSeparatorVisible; }
        set { this._fileBotSeparatorVisible = value; onPropChange("FileBotSeparatorVisible"); }
    }

    public bool ShowAddFileButton
    {
        get { return _showAddFileButton; }
        set { this._showAddFileButton = value; onPropChange("ShowAddFileButton"); }
    }

    private CameraHelper CamService
    {
        get { return _camera ?? (_camera = new CameraHelper()); }
    }

    public Command AddInjuryFileCommand
    {
        get
        {
            // Stops at once when CheckCameraAndPhotoPermission returns false. The switch compares
            // English labels, so the picked text goes through ChangeSelectionToEnglish first;
            // Cancel or any text that matches no case does nothing. A successful capture or pick
            // pushes the upload page with the same CamService instance, this injury's ID and its
            // MainItemId.
            return _addInjuryFileCommand ?? (_addInjuryFileCommand = new Command(async () =>
            {
                try
                {
                    if (!await CheckCameraAndPhotoPermission())
                        return;

                    string[] arr = new string[] { AppResources.TakePhoto, AppResources.ChooseFromGallery };
                    string action = await UserDialogs.Instance.ActionSheetAsync(AppResources.PleaseChooseAnOptionBelow, AppResources.Cancel, null, null, arr);
                    action = ChangeSelectionToEnglish(action);

                    switch (action)
                    {
                        case "Take Photo":
                            {
                               
                                // iOS captures through TakePictureiOSAsync; every other platform
                                // uses TakePicture.
                                if (App.isIOS)
                                {
                                    if (await CamService.TakePictureiOSAsync())
                                    {
                                        var pm = new NewInjuryFileUploadPageModel(CamService, _injuryInfo.InjuryID, _injuryInfo.MainItemId);
                                        var page = new NewInjuryFileUploadPage() { BindingContext = pm };
                                        await Push(page);
                                    }
                                }
                                else
                                {
                                    if (await CamService.TakePicture())
                                    {
                                        var pm = new NewInjuryFileUploadPageModel(CamService, _injuryInfo.InjuryID, _injuryInfo.MainItemId);
                                        var page = new NewInjuryFileUploadPage() { BindingContext = pm };
                                        await Push(page);
                                    }
                                }
                                break;
                            }
                        case "Choose from gallery":
                            {
                                if (await CamService.SelectPicture())
                                {
                                    var pm = new NewInjuryFileUploadPageModel(CamService, _injuryInfo.InjuryID, _injuryInfo.MainItemId);
                                    var page = new NewInjuryFileUploadPage() { BindingContext = pm };
                                    await Push(page);
                                }
                                break;
                            }
                    }
                }
                catch (Exception ex)
                {
                    App.GlobalLog(ex, $"{NewRelicConstant.EMR_NEW_INJURY_OVERVIEW_PAGEMODEL}{NewRelicConstant.DOT}{NewRelicConstant.ADD_INJURY_FILE_COMMAND}");
                }
            }));
        }
    }

    #region Permission Check




    /// <summary>
    /// Checks camera, then storage read, then storage write, requesting each one that is not
    /// granted. A denial shows an alert and stops the chain, so the later checks run only after the
    /// earlier ones succeed.
    /// </summary>
    private async Task PermissionCheck()
    {
        var cameraStatus = await Microsoft.Maui.ApplicationModel.Permissions.CheckStatusAsync<Microsoft.Maui.ApplicationModel.Permissions.Camera>();
        if (cameraStatus != PermissionStatus.Granted)
        {
            var status = await Microsoft.Maui.ApplicationModel.Permissions.RequestAsync<Microsoft.Maui.ApplicationModel.Permissions.Camera>();
            if (status != PermissionStatus.Granted)
            {
                //Camera permission is required for taking photo
                SimpleAlert(AppResources.CameraPermissionIsRequiredForTakingPhoto);
                return;
            }
        }

        await storagePermissionCheck();
    }

    /// <summary>
    /// Second step of the chain. On success it continues to storageWritePermissionCheck.
    /// </summary>
    private async Task storagePermissionCheck()
    {
        var storageStatus = await Microsoft.Maui.ApplicationModel.Permissions.CheckStatusAsync<Microsoft.Maui.ApplicationModel.Permissions.StorageRead>();
        if (storageStatus != PermissionStatus.Granted)
        {
            var status = await Microsoft.Maui.ApplicationModel.Permissions.RequestAsync<Microsoft.Maui.ApplicationModel.Permissions.StorageRead>();
            if (status != PermissionStatus.Granted)
            {
                //Storage permission is required for selecting photo
                SimpleAlert(AppResources.StoragePermissionIsRequiredForSelectingPhoto);
                return;
            }
        }

        await storageWritePermissionCheck();
    }

    /// <summary>
    /// Last step of the chain; a denial only shows the alert.
    /// </summary>
    private async Task storageWritePermissionCheck()
    {
        var storageStatus = await Microsoft.Maui.ApplicationModel.Permissions.CheckStatusAsync<Microsoft.Maui.ApplicationModel.Permissions.StorageWrite>();
        if (storageStatus != PermissionStatus.Granted)
        {
            var status = await Microsoft.Maui.ApplicationModel.Permissions.RequestAsync<Microsoft.Maui.ApplicationModel.Permissions.StorageWrite>();
            if (status != PermissionStatus.Granted)
            {
                //Storage permission is required for selecting photo
                SimpleAlert(AppResources.StoragePermissionIsRequiredForSelectingPhoto);
                return;
            }
        }
    }

    #endregion

    public ObservableCollection<InjuryFileMobile> InjuryFileList
    {
        get
        {
            return _injuryFileList;
        }
        set
        {
            _injuryFileList = value; onPropChange("InjuryFileList");
        }
    }

    public double FilesLVHeight
    {
        get { return _filesLVHeight; }
        set { _filesLVHeight = value; onPropChange("FilesLVHeight"); }
    }

    /// <summary>
    /// Each file row is 51 high, plus 5 overall, so three files give 158 and none give 5. The
    /// separator shows only when at least one file exists. A null response leaves the previous list
    /// and height.
    /// </summary>
    public async Task GetInjuryFileList()
    {
        try
        {
            dynamic obj = await RalriVio.CoachApiCall.AthleteApiCallCoach.Get().GetInjuryFileList(CommonHelper.ConvertToString(_injuryInfo.InjuryID), CommonHelper.ConvertToString(_injuryInfo.districtId));
            if (obj != null)
            {
                InjuryFileList = JsonConvert.DeserializeObject<ObservableCollection<InjuryFileMobile>>(CommonHelper.ConvertToString(obj));
                FilesLVHeight = (InjuryFileList.Count * 51) + 5;
                FileBotSeparatorVisible = InjuryFileList.Count > 0 ? true : false;
            }

        }
        catch (Exception ex)
        {
            HideLoading();
            App.GlobalLog(ex, $"{NewRelicConstant.EMR_NEW_INJURY_OVERVIEW_PAGEMODEL}{NewRelicConstant.DOT}{NewRelicConstant.GET_INJURY_FILE_LIST}");
        }

    }

    public Command ViewFileCommand
    {
        get
        {
            // The tapped item is cast to InjuryFileMobile, and the download runs without being
            // awaited; its errors are logged inside InjuryFileTapHandlerAsync.
            return _viewFileCommand ?? (_viewFileCommand = new Command(async e =>
            {
                InjuryFileMobile injuryFileM = e as InjuryFileMobile;
                InjuryFileTapHandlerAsync(injuryFileM);
            }));
        }
    }
    }
}
