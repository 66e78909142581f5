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
namespace RalriVio.PageModels.Emr.Injury
{
    public partial class EMRNewInjuryOverviewPageModel : BasePageModel
    {
        private ObservableCollection<InjuryFileMobile> _injuryFileList = new();

        private Guid _districtIdOfChat = default;

        public bool IsSportApp { get; set; }

        private string _injurySite;

        public string InjurySite
        {
            get { return _injurySite; }
            set { _injurySite = value; onPropChange(); }
        }

        private string _injuryStatus;

        public string InjuryStatus
        {
            get { return _injuryStatus; }
            set { _injuryStatus = value; onPropChange(); }
        }

        private Color _injuryStatusColor;

        public Color InjuryStatusColor
        {
            get { return _injuryStatusColor; }
            set { _injuryStatusColor = value; onPropChange(); }
        }

        InjuryInfo _injuryInfo;
        List<InjuryTreatmentModel> _treatments;

        /// <summary>
        /// List&lt;T&gt; raises no change events, so the list must be replaced rather than changed
        /// in place for the UI to update. The setter also re-announces TreatmentsHistoryHeight.
        /// </summary>
        public List<InjuryTreatmentModel> Treatments
        {
            get { return _treatments; }
            set
            {
                _treatments = value;
                onPropChange();
                onPropChange("TreatmentsHistoryHeight");
            }
        }

        string _modifyImage;

        public string ModifyImage
        {
            get { return _modifyImage; }
            set { _modifyImage = value; onPropChange(); }
        }

        string _injuryID;

        public string InjuryID
        {
            get { return _injuryID; }
            set { _injuryID = value; onPropChange(); }
        }

        Command _backCmd;

        public Command BackCmd => _backCmd ??= new Command(async () =>
        {
            await Application.Current.MainPage.Navigation.PopAsync();
        });

        string _concussion;

        public string Concussion
        {
            get { return _concussion; }
            set { _concussion = value; onPropChange(); }
        }

        private double _injuryDetailsArrowRotation;
        public double InjuryDetailsArrowRotation
        {
            get => _injuryDetailsArrowRotation;
            set { _injuryDetailsArrowRotation = value; onPropChange(); }
        }

        private double _treatmentDetailsArrowRotation;
        public double TreatmentDetailsArrowRotation
        {
            get => _treatmentDetailsArrowRotation;
            set { _treatmentDetailsArrowRotation = value; onPropChange(); }
        }

        private double _notesArrowRotation;
        public double NotesArrowRotation
        {
            get => _notesArrowRotation;
            set { _notesArrowRotation = value; onPropChange(); }
        }

        private double _filesArrowRotation;
        public double FilesArrowRotation
        {
            get => _filesArrowRotation;
            set { _filesArrowRotation = value; onPropChange(); }
        }

        private double _logsArrowRotation;
        public double LogsArrowRotation
        {
            get => _logsArrowRotation;
            set { _logsArrowRotation = value; onPropChange(); }
        }

        private double _messagesArrowRotation;
        public double MessagesArrowRotation
        {
            get => _messagesArrowRotation;
            set { _messagesArrowRotation = value; onPropChange(); }
        }

        private bool _coachNoteVisible;
        public bool CoachNoteVisible
        {
            get => _coachNoteVisible;
            set { _coachNoteVisible = value; onPropChange(); }
        }

        private bool _addNotesVisible;
        public bool AddNotesVisible
        {
            get => _addNotesVisible;
            set { _addNotesVisible = value; onPropChange(); }
        }

        private Command _sectionShowHideCommand;
        /// <summary>
        /// The parameter must match one of these keys exactly, including the mixed-case "Message".
        /// An unmatched key does nothing. Each arrow flips between 0 and 90 on its own, so it stays
        /// in step with its section only if both start in step.
        /// </summary>
        public Command SectionShowHideCommand => _sectionShowHideCommand ??= new((s) =>
        {
            switch (s)
            {
                case "INJURY DETAILS":
                    ShowInjuryDetails = !ShowInjuryDetails;
                    InjuryDetailsArrowRotation = InjuryDetailsArrowRotation == 0 ? 90 : 0;
                    if (ShowInjuryDetails == false)
                        InjuryDetailsHeight = 0;
                    else
                        InjuryDetailsHeight = Injuryheigt;
                    break;
                case "TREATMENT DETAILS":
                    TreatmentDetailsArrowRotation = TreatmentDetailsArrowRotation == 0 ? 90 : 0;

                    ShowTreatmentDetails = !ShowTreatmentDetails;
                    if (ShowTreatmentDetails == false)
                        TreatmentsHistoryHeight = 45;
                    else
                        TreatmentsHistoryHeight = TreatmentCellHeight;
                    break;
                case "NOTES":
                    InjuryNotesVisible = !InjuryNotesVisible;
                    // ShowGuardianNotes is recomputed only here, when the notes section is
                    // toggled.
                    ShowGuardianNotes = HasGuardianMessages && InjuryNotesVisible;
                    // In coach mode both note panels toggle. In other modes coach notes stay
                    // hidden and the add-notes panel is always shown.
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
            // The getter creates an empty model on first read so bindings never see null. That
            // creation raises no change notification.
            get => _noteToGuardianDetailsModel ??= new NoteToGuardianDetailsModel();
            set { _noteToGuardianDetailsModel = value; onPropChange(); }
        }

        private bool _hasGuardianMessages;
        public bool HasGuardianMessages
        {
            get => _hasGuardianMessages;
            set { _hasGuardianMessages = value; onPropChange(); }
        }

        private bool _showGuardianNotes;
        public bool ShowGuardianNotes
        {
            get => _showGuardianNotes;
            set { _showGuardianNotes = value; onPropChange(); }
        }

        /// <summary>
        /// HasGuardianMessages is only ever set to true here, never back to false. A null result
        /// leaves the previous model in place.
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
            set { _showInjuryDetials = value; onPropChange(); }
        }

        private double _injuryDetailsHeight;
        public double InjuryDetailsHeight
        {
            get => _injuryDetailsHeight;
            set { _injuryDetailsHeight = value; onPropChange(); }
        }

        private double _injuryheigt;
        public double Injuryheigt
        {
            get => _injuryheigt;
            set { _injuryheigt = value; onPropChange(); }
        }

        bool _canEditInjuries;
        public bool CanEditInjuries
        {
            get => _canEditInjuries;
            set { _canEditInjuries = value; onPropChange(); }
        }

        InjuryInfo _injuryHistorySelectedItem;

        public InjuryInfo InjuryHistorySelectedItem
        {
            get { return _injuryHistorySelectedItem; }
            set { _injuryHistorySelectedItem = value; onPropChange(); }
        }

        private Command _modifyCommand;
        public Command ModifyCommand => _modifyCommand ??= new(async (e) =>
        {
            await ModifyInjury(e);
        });

        private async Task ModifyInjury(object e)
        {
            try
            {
                if (CanEditInjuries)
                {
                    // Fetches a fresh copy of the injury but keeps the ModeType of the injury
                    // shown on this page.
                    var injury = await GetInjuryInfoDetails(_injuryInfo);
                    injury.ModeType = _injuryInfo.ModeType;
                    InjuryHistorySelectedItem = null;
                    App.SelectedInjuryInfo = injury;
                    App.ReadyToCleanPdfTempFolder = false;
                    // The edit page is always created in coach mode, whatever the current app mode
                    // is.
                    var page = App.ViewFactory.CreatePageWithGrid(AppMode.Coach, ".Emr.Injury.EMRNewInjuryPageModel", ".Emr.Injury.EMRNewInjuryPage", true, [App.SelectedAthlete, NewInjuryViewModelFlow.FromStudentProfile_Existing, injury]);
                    (page.BindingContext as EMRNewInjuryPageModel).ScrollTo = (index, type) => {
                        ScrollToPosition(page, index, type);
                    };
                    // Reference data must be loaded before the edit page is pushed.
                    if (App.InjuryRefDetailsPro == null || App.InjuryRefDetailsPro?.Count == 0)
                        await App.GetInjuryRefDetailsPro();
                    // This subscribes before pushing so an update raised by the edit page
                    // refreshes the guardian notes. The handler unsubscribes itself, so each
                    // subscription refreshes once.
                    MessagingCenter.Instance.Subscribe<object>(this, "EVENT_ON_INJURY_UPDATE",
                        async (obj) => {
                            await GetGuardianDetails(_injuryInfo.InjuryID);
                            MessagingCenter.Instance.Unsubscribe<object>(this, "EVENT_ON_INJURY_UPDATE");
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
        /// Returns the passed injury unchanged when the response is null or the call throws. The
        /// lookup uses the passed injury's ID but the district of the injury shown on this page.
        /// </summary>
        private async Task<InjuryInfo> GetInjuryInfoDetails(InjuryInfo injury)
        {
            var res = injury;
            try
            {
                var response = (await AthleteApiCallCoach.Get().GetInjuryInformationWithDistrict(CommonHelper.ConvertToString(injury.InjuryID), CommonHelper.ConvertToString(_injuryInfo.districtId)));
                ShowLoading();
                // This is set after the call returns, so it affects only later DataService calls.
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
        private string _storePath = string.Empty;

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
        /// districtId defaults to Guid.Empty when null. injuryInfo must be non-null, since its
        /// members are read straight away.
        /// </summary>
        public EMRNewInjuryOverviewPageModel(InjuryInfo injuryInfo, List<InjuryTreatmentModel> treatments, Guid? districtId = null) : base(true)
        {
            InjuryStatusColor = Color.FromArgb("#FFBB0000");

            this.IsSportApp = App.CurrentAppMode == AppMode.Coach;
            _districtIdOfChat = districtId ?? default;
            _injuryInfo = injuryInfo;
            _treatments = treatments;
            App.SelectedInjuryInfo = _injuryInfo;

            InjurySite = _injuryInfo.ChiefComplaint;
            Concussion = _injuryInfo.IsConcussion ? "Yes" : "No";
            ModifyImage = App.CoachAppMode == ModeType.Base ? "ro_icon_modify.png" : "ro_injuryoverview_icon_modify_red.png";

            // Status must be non-null here, because ToLower on null throws. An open injury that
            // already has an estimated return date is shown as "RTP Complete" in orange rather
            // than as its raw status.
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

            // This tests the derived InjuryStatus, not the raw one, so "RTP Complete" keeps the
            // close button. Any status containing "close" is normalised to "Closed", shown in
            // black, and hides the close button.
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

            ShowUploadText = App.CurrentAppMode == AppMode.Coach ? AppResources.CloseInjury : AppResources.UploadCapitalLetters;

            // A missing injury date is shown as the default DateTimeOffset converted to local
            // time.
            InjuryDate = _injuryInfo.InjuryDateOffset.GetValueOrDefault().LocalDateTime.Date.ToShortDateString();
            InjuryTime = _injuryInfo.InjuryDateOffset.GetValueOrDefault().LocalDateTime.ToShortTimeString();

            // One permission check controls editing of both injuries and treatments.
            CanEditInjuries = CanEditTreatment = Constants.CheckIfUserCanEdit(App.UserType, (int)UserFeautres.editinjuries);
            // This is reset to false and then set back to true further down, so the injury details
            // section always starts expanded with its arrow at 90.
            ShowInjuryDetails = false;

            InjuryNotesVisible = false;
            CoachNoteVisible = false;
            AddNotesVisible = false;
            InjuryFilesVisible = false;
            InjuryLogsVisible = false;

            // Years here run from May to April. Months 1 to 4 count toward the previous year. For
            // example, an injury in April 2024 falls in year 2023 while June 2024 falls in 2024,
            // so the add-file button is hidden. A missing date becomes year 1, month 1, so it maps
            // to year 0 and never matches.
            int currentInjuryMonth = _injuryInfo.InjuryDateOffset.GetValueOrDefault().Month;
            int currentInjuryYear = currentInjuryMonth < 5 ? _injuryInfo.InjuryDateOffset.GetValueOrDefault().Year - 1 : _injuryInfo.InjuryDateOffset.GetValueOrDefault().Year;
            int currentDateMonth = DateTime.Now.Month;

            int currentDateYear = currentDateMonth >= 5 ? DateTime.Now.Year : DateTime.Now.Year - 1;
            ShowAddFileButton = currentInjuryYear == currentDateYear;

            ShowInjuryDetails = true;
            InjuryDetailsArrowRotation = 90;

            _storePath = App.Utility.CreateTempFolder("InjuryFiles");
            GetInjuryInfo(_districtIdOfChat);

            // The ID is shown with a "/ " prefix.
            InjuryID = $"/ {CommonHelper.ConvertToString(_injuryInfo.InjuryID)}";

            // The constructor cannot await, so this runs in the background and finishes after
            // construction. Its exceptions are caught inside GetGuardianDetails.
            GetGuardianDetails(_injuryInfo.InjuryID);
        }
    }
}
