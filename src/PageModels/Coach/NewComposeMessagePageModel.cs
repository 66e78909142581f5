/*
 * Backs a coach screen for composing a message to recipients chosen on an earlier screen. The
 * constructor stores the recipient list and search filters, and InitializeData builds the
 * comma-joined recipient label. The subject and message text commands enable the send button only
 * when both fields are filled. The attachment command adds up to three photos or files to
 * Attachments, and tapping an attachment removes it. NextCommand posts a ComposeMessageModel whose
 * recipients come from CreateRecepientList. When the call returns a notification id, it uploads
 * the attachments under that id and then pushes the success page.
 */
using System.Collections.ObjectModel;
using System.Net.Http.Headers;
using System.Windows.Input;
using Acr.UserDialogs;
using MvvmHelpers;
using Newtonsoft.Json;
using RalriVio.CoachApiCall.CoachEndpoints;
using RalriVio.Enums;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using RalriVio.Models;
using RalriVio.Models.APIModel;
using RalriVio.PageModels.Shared;

namespace RalriVio.PageModels.Coach
{
    public class NewComposeMessagePageModel : BasePageModel
    {
        #region Member Variables

        /// <summary>
        /// Created empty in the constructor and exposed through MediaFileModels; nothing in this
        /// class adds to it.
        /// </summary>
        private ObservableCollection<MediaFileModel> _mediaFileModels;
        /// <summary>
        /// Copied from App.IsSportAndStudentSelected once, at construction, so later changes to
        /// that app-wide flag are not reflected here.
        /// </summary>
        private bool _isVisibleSportAndStudentSelected;
        /// <summary>
        /// Toggled by OnItemClicked around each removal, and left true afterwards.
        /// </summary>
        private bool _IsMediaListVisible = false;
        /// <summary>
        /// Gates the send in ExecuteNextCommand; the two text-change commands keep it in step with
        /// ButtonBackgroundColor.
        /// </summary>
        private bool _isButtonEnabled = false;
        /// <summary>
        /// True unless the recipient list has exactly one entry; a list of zero or two or more
        /// shows the edit option.
        /// </summary>
        private bool _isEidtOpttionVisible = false;
        /// <summary>
        /// These four values are only written into the selected-filters JSON in ExecuteNextCommand;
        /// none of them affects the recipients.
        /// </summary>
        private string selectedYear = string.Empty;
        private string eligibility = string.Empty;
        private string positionID = string.Empty;
        private string selectedTab = string.Empty;

        private string _subjectText;
        private string _messageText;
        private Color _buttonBackgroundColor;
        private string _totalCount;
        private string _selectedListText;
        private CameraHelper _camera;
        /// <summary>
        /// Backing list for Attachments, created lazily by its getter, so reads of Attachments
        /// never see null.
        /// </summary>
        private ObservableRangeCollection<ChatAttachment> chatAttachments;
        /// <summary>
        /// Holds a copy made by InitializeData. CreateRecepientList reads it to build recipients,
        /// and ExecuteEditCommand passes it to the participant page.
        /// </summary>
        public List<ComposeMessageUserModel> SearchResultList = new List<ComposeMessageUserModel>();

        /// <summary>
        /// The send button shows one of these two colors, matching the IsButtonEnabled state.
        /// </summary>
        private Color DisableButtonColor = AppColors.DISABLE_GRAY_COLOR;
        private Color EnableButtonColor = AppColors.SAVE_BUTTON_GREEN_COLOR;

        /// <summary>
        /// Sent twice: inside the selected-filters JSON and as schoolId on the message model.
        /// </summary>
        private string SchoolIDs;
        /// <summary>
        /// A null SportID or TeamID is sent as null in the filters JSON, but ExecuteNextCommand
        /// overwrites it with 0 before building the message model.
        /// </summary>
        private int? SportID;
        private int? TeamID;
        private int? LevelID;
        /// <summary>
        /// Passed through unchanged as the message model's sendType.
        /// </summary>
        private int SenderTypeID;

        private Command _messageTextChangeCommand;
        private Command _subjectTextChanegCommand;
        private Command _NextCommand;
        private Command _EditCommand;
        private Command _pickFileCommand;

        #endregion Member Variables

        #region constructor

        /// <summary>
        /// Every argument is optional, so the page can open with no recipients; in that case
        /// SearchResultList stays the empty list created by its initializer.
        /// </summary>
        public NewComposeMessagePageModel(List<ComposeMessageUserModel> searcResultModel = null, string schoolID = null, int? sportID = null, int? teamID = null, int? levelID = null, int senderTypeID = 0, string selectedYear = "", string eligibility = "", string positionID = "", string selectedTab = "") : base(true)
        {
            IsNotRootPage = true;
            ShowLogo = true;
            ShowTitle = false;
            MediaFileModels = new ObservableCollection<MediaFileModel>();
            MediaList = new List<MediaFileModel>();
            IsButtonEnabled = false;
            ButtonBackgroundColor = DisableButtonColor;
            // Tapped attachment items are routed to OnItemClicked, which removes them from
            // Attachments.
            ItemClickedCommand = new Command<object>(OnItemClicked);
            // Clears the shared camera helper's label before any new pick on this page.
            CamService.MediaLabel = string.Empty;
            InitializeData(searcResultModel);

            // The null checks leave the nullable fields at null when no value is given, which
            // matches assigning them directly.
            if (schoolID != null)
            {
                SchoolIDs = schoolID;
            }
            if (sportID != null)
            {
                SportID = sportID;
            }
            if (teamID != null)
            {
                TeamID = teamID;
            }
            if (levelID != null)
            {
                LevelID = levelID;
            }
            SenderTypeID = senderTypeID;

            this.selectedYear = selectedYear;
            this.eligibility = eligibility;
            this.positionID = positionID;
            this.selectedTab = selectedTab;

            // The file-size limit and the allowed extensions are fetched only when FileHelper does
            // not already hold them. SetFileSize is async void, so the constructor returns before
            // the limit arrives, and the limit may still read 0 right after construction.
            if (FileHelper.MaximumFileSizeAllowed == 0)
            {
                SetFileSize();
            }

            if (string.IsNullOrEmpty(FileHelper.AllowedFileExtensions))
            {
                FileHelper.GetFileExtensions();
            }

            IsVisibleSportAndStudentSelected = App.IsSportAndStudentSelected;
        }


        /// <summary>
        /// Fire-and-forget wrapper, so the constructor can start the size-limit fetch without
        /// awaiting it.
        /// </summary>
        private async void SetFileSize()
        {
            await FileHelper.GetFileFileMethod();
        }

        /// <summary>
        /// A null list leaves the label, count, edit flag and SearchResultList untouched. Otherwise
        /// the names are joined with bare commas, and the list is copied so later changes to the
        /// caller's list do not change the recipients.
        /// </summary>
        public void InitializeData(List<ComposeMessageUserModel> searcResultModel)
        {
            if (searcResultModel != null)
            {
                SelectedListText = string.Empty;
                // For example, names Ann and Bo give TotalCount "(2)" and SelectedListText
                // "Ann,Bo".
                TotalCount = $"({searcResultModel.Count})";
                IsEidtOpttionVisible = searcResultModel.Count != 1 ? true : false;

                foreach (var composeMessageUser in searcResultModel)
                {
                    // Only the entry found at the last index is appended without a trailing comma.
                    if (searcResultModel.IndexOf(composeMessageUser) == searcResultModel.Count - 1)
                    {
                        SelectedListText += composeMessageUser.ShowName;
                    }
                    else
                    {
                        SelectedListText += composeMessageUser.ShowName + ",";
                    }
                }

                SearchResultList = new List<ComposeMessageUserModel>(searcResultModel);
            }
        }

        #endregion constructor

        #region Public Properties

        #endregion Public Properties

        #region Command


        /// <summary>
        /// Built once on first access and cached in the backing field. It runs the same check as
        /// SubjectTextChanegCommand, so editing either field re-evaluates both.
        /// </summary>
        public Command MessageTextChangeCommand
        {
            get
            {
                return _messageTextChangeCommand ?? (_messageTextChangeCommand = new Command(async () =>
                {
                    // Both texts must be non-empty; a null or empty subject or message disables
                    // the button and greys it out.
                    if (!string.IsNullOrEmpty(MessageText) && !string.IsNullOrEmpty(SubjectText))
                    {
                        ButtonBackgroundColor = EnableButtonColor;
                        IsButtonEnabled = true;
                    }
                    else
                    {
                        ButtonBackgroundColor = DisableButtonColor;
                        IsButtonEnabled = false;
                    }
                }));
            }
        }

        /// <summary>
        /// Identical to MessageTextChangeCommand, so that a change to the subject alone can also
        /// enable or disable sending.
        /// </summary>
        public Command SubjectTextChanegCommand
        {
            get
            {
                return _subjectTextChanegCommand ?? (_subjectTextChanegCommand = new Command(async () =>
                {
                    if (!string.IsNullOrEmpty(MessageText) && !string.IsNullOrEmpty(SubjectText))
                    {
                        ButtonBackgroundColor = EnableButtonColor;
                        IsButtonEnabled = true;
                    }
                    else
                    {
                        ButtonBackgroundColor = DisableButtonColor;
                        IsButtonEnabled = false;
                    }
                }));
            }
        }

        #region Commands Implementation

        /// <summary>
        /// Maps each selected search result to zero, one or more Recipient entries. For example,
        /// one staff member plus one roster parent with a valid ParentId and one guardian email
        /// gives 2 + 2 = 4 recipients. Items that are neither staff nor roster, and roster items on
        /// any tab other than Parent or Student, add nothing.
        /// </summary>
        List<Recipient> CreateRecepientList()
        {
            List<Recipient> recepientList = new List<Recipient>();

            foreach (var searchResultItem in this.SearchResultList)
            {
                // This test runs first, so a roster item whose TabbedType is 0 is also treated as
                // staff.
                if (searchResultItem.ResultType == Enums.ResultType.Staff || searchResultItem.TabbedType == Enums.ResultType.Staff || searchResultItem.TabbedType == 0)
                {
                    // Each staff member produces two userType 1 entries, one keyed by ID and one
                    // by email; the email entry is added first.
                    Recipient userIdRecipe = new Recipient()
                    {
                        ID = CommonHelper.ConvertToString(searchResultItem.ID),
                        athleteMainItemId = "0",
                        studentId = string.Empty,
                        userType = 1,
                        recordID = string.Empty,
                        isSendToStudent = false,
                        isSendToParent = false
                    };
                    Recipient EmailIdRecipe = new Recipient()
                    {
                        ID = CommonHelper.ConvertToString(searchResultItem.Email),
                        athleteMainItemId = "0",
                        studentId = string.Empty,
                        userType = 1,
                        recordID = string.Empty,
                        isSendToStudent = false,
                        isSendToParent = false
                    };

                    recepientList.Add(EmailIdRecipe);
                    recepientList.Add(userIdRecipe);
                }
                else if (searchResultItem.ResultType == Enums.ResultType.Roster)
                {
                    // Parent-tab roster items can add up to three userType 2 entries: the parent
                    // account and the two guardian emails, each tied to the student through
                    // studentId and athleteMainItemId.
                    if (searchResultItem.TabbedType == Enums.ResultType.Parent)
                    {
                        Guid parientID;
                        // The parent account is added only when ParentId parses as a GUID and is
                        // not all zeros.
                        if (Guid.TryParse(searchResultItem.ParentId, out parientID) == true)
                        {
                            if (new Guid(searchResultItem.ParentId) != Guid.Empty)
                            {
                                Recipient parientIdRecipe = new Recipient()
                                {
                                    ID = CommonHelper.ConvertToString(searchResultItem.ParentId),
                                    athleteMainItemId = CommonHelper.ConvertToString(searchResultItem.MainItem_ID),
                                    studentId = searchResultItem.ID,
                                    userType = 2,
                                    recordID = string.Empty,
                                    isSendToStudent = false,
                                    isSendToParent = true
                                };

                                recepientList.Add(parientIdRecipe);
                            }

                        }

                        // Each guardian email is added independently of the parent account, so a
                        // parent with no valid ParentId can still be reached by email.
                        if (string.IsNullOrEmpty(searchResultItem.Guardian_1_Email) == false)
                        {
                            Recipient guardian1EmailRecipe = new Recipient()
                            {
                                ID = searchResultItem.Guardian_1_Email,
                                athleteMainItemId = CommonHelper.ConvertToString(searchResultItem.MainItem_ID),
                                studentId = searchResultItem.ID,
                                userType = 2,
                                recordID = string.Empty,
                                isSendToStudent = false,
                                isSendToParent = true
                            };

                            recepientList.Add(guardian1EmailRecipe);
                        }

                        if (string.IsNullOrEmpty(searchResultItem.Guardian_2_Email) == false)
                        {
                            Recipient guardian2EmailRecipe = new Recipient()
                            {
                                ID = searchResultItem.Guardian_2_Email,
                                athleteMainItemId = CommonHelper.ConvertToString(searchResultItem.MainItem_ID),
                                studentId = searchResultItem.ID,
                                userType = 2,
                                recordID = string.Empty,
                                isSendToStudent = false,
                                isSendToParent = true
                            };

                            recepientList.Add(guardian2EmailRecipe);
                        }
                    }
                    else if (searchResultItem.TabbedType == Enums.ResultType.Student)
                    {
                        // A student-tab item becomes one userType 2 entry keyed by the student's
                        // email, with both send flags false.
                        Recipient studentEmailRecipe = new Recipient()
                        {
                            ID = searchResultItem.Email,
                            athleteMainItemId = CommonHelper.ConvertToString(searchResultItem.MainItem_ID),
                            studentId = searchResultItem.ID,
                            userType = 2,
                            recordID = string.Empty,
                            isSendToStudent = false,
                            isSendToParent = false
                        };

                        recepientList.Add(studentEmailRecipe);
                    }
                }
            }

            return recepientList;
        }

        public Command NextCommand
        {
            get
            {
                // The returned task is discarded; ExecuteNextCommand catches its own exceptions.
                return _NextCommand ?? (_NextCommand = new Command(() => ExecuteNextCommand()));
            }
        }

        async Task ExecuteNextCommand()
        {
            // The connectivity check runs before the loading indicator appears, so an offline tap
            // shows no spinner.
            if (!await IsInternetAvailableAsync())
                return;

            try
            {
                ShowLoading();
                // If the text commands have not enabled sending, the spinner is shown and then
                // hidden and nothing is sent.
                if (IsButtonEnabled == true)
                {
                    // Anonymous object serialized as the selectedFilters string. Its property
                    // names, including the lower-case ones and the implicit selectedTab, become
                    // the JSON keys.
                    var filters = new
                    {
                        SchoolId = this.SchoolIDs,
                        SportId = this.SportID,
                        LevelId = this.LevelID,
                        teamId = CommonHelper.ConvertToString(this.TeamID),
                        selectedYear = this.selectedYear,
                        eligibility = this.eligibility,
                        districtId = App.DistrictID,
                        userId = CommonHelper.ConvertToString(App.CurrentUser.UserId),
                        appModeType = CommonHelper.ConvertToString(App.CoachAppMode),
                        positionId = positionID,
                        selectedTab
                    };
                    string selectedFIltersJson = JsonConvert.SerializeObject(filters);

                    // Defaulting happens after the filters are serialized, so the filters keep
                    // null while the message model carries "0" and 0. The fields stay 0 for any
                    // later send from this page.
                    if (this.SportID == null)
                    {
                        this.SportID = 0;
                    }
                    if (this.TeamID == null)
                    {
                        this.TeamID = 0;
                    }

                    // Built from the current subject, body and recipients. attachmentCounts is
                    // read before the upload so it matches the files that follow.
                    var sendMessageModel = new ComposeMessageModel()
                    {
                        title = this.SubjectText,
                        details = this.MessageText,
                        sportId = this.SportID == null ? string.Empty : CommonHelper.ConvertToString(this.SportID),
                        schoolId = this.SchoolIDs,
                        teamId = this.TeamID == null ? 0 : (int)this.TeamID,
                        userGUID = CommonHelper.ConvertToString(App.CurrentUser.UserGuid),
                        districtGuid = App.DistrictGuid,
                        attachmentCounts = this.Attachments.Count,
                        sendType = this.SenderTypeID,
                        userinfo = App.CurrentUser.UserName,
                        selectedFilters = selectedFIltersJson,
                        recipients = CreateRecepientList()
                    };

                    string jsonString = JsonConvert.SerializeObject(sendMessageModel);


                    // A null result skips both the upload and the navigation, so the user stays on
                    // this page.
                    var notificationResult = await NotificationApiCallCoach.Get().ComposeMessage(jsonString);
                    if (notificationResult != null)
                    {
                        // The response is converted to a string and parsed as the integer
                        // notification id that the attachment upload is keyed on.
                        int notificationId = JsonConvert.DeserializeObject<int>(CommonHelper.ConvertToString(notificationResult));

                        if (this.Attachments.Count > 0)
                        {
                            // The upload is awaited before navigation, but its bool result is not
                            // checked, so the success page is pushed even after an upload alert.
                            await UploadAttachments(notificationId, this.Attachments);
                        }

                        Page page = App.ViewFactory.CreatePageWithGrid(AppMode.Coach, ".Coach.SentMessageSuccessfullyPageModel", ".Coach.SentMessageSuccessfullyPage", true);

                        await Push(page);
                    }
                }
            }
            catch (Exception exception)
            {
                // After an exception the loading indicator is hidden here and again by the line
                // after the try block.
                this.HideLoading();
                App.GlobalLog(exception, "NewComposeMessagePageModel.ExecuteNextCommand");
            }
            HideLoading();
        }

        /// <summary>
        /// Sends every file as one multipart POST to
        /// Notification/UploadAttachment/{notificationId}/{userId}, resolved against
        /// Constants.BaseApiUrl. For example, notification 42 and user 7 post to
        /// "Notification/UploadAttachment/42/7". Returns false after an alert on a non-success
        /// status. Also returns false after an alert when anything throws, including a file whose
        /// path can no longer be read.
        /// </summary>
        public async Task<bool> UploadAttachments(int NotificationId, ObservableCollection<ChatAttachment> files)
        {
            try
            {
                // All files go into one request, so a read failure on any file aborts the whole
                // upload before anything is sent.
                using (var client = new HttpClient())
                {
                    var multi = new MultipartFormDataContent();
                    foreach (var file in files)
                    {
                        byte[] uploadBytes = File.ReadAllBytes(file.Path);
                        byte[] dataToSend = null;
                        // The image test matches by name suffix and ignores case. Such files are
                        // compressed from their path, and the raw bytes are kept whenever
                        // compression returns null.
                        if (file.originalFileName.EndsWith("jpg", StringComparison.OrdinalIgnoreCase) || file.originalFileName.EndsWith("png", StringComparison.OrdinalIgnoreCase))
                        {
                            if (uploadBytes != null)
                            {
                                dataToSend = Constants.CompressImage(file.Path);
                            }
                            if (dataToSend == null)
                            {
                                dataToSend = uploadBytes;
                            }
                        }
                        else
                        {
                            dataToSend = uploadBytes;
                        }
                        ByteArrayContent fileContent = new ByteArrayContent(dataToSend);
                        // Every part carries image/jpeg as its content type and the form field
                        // name FileSelected, and the original file name is sent in quotes.
                        fileContent.Headers.ContentType = MediaTypeHeaderValue.Parse("image/jpeg");
                        fileContent.Headers.ContentDisposition = ContentDispositionHeaderValue.Parse("attachment");
                        fileContent.Headers.ContentDisposition.Parameters.Add(new NameValueHeaderValue("FileName", "\"" + file.originalFileName + "\""));
                        fileContent.Headers.ContentDisposition.Parameters.Add(new NameValueHeaderValue("Name", "\"FileSelected\""));


                        multi.Add(fileContent);
                    }
                    // The current user's access token is sent as a bearer Authorization header on
                    // this client only.
                    var _token = App.CurrentUser.AccessToken;
                    client.DefaultRequestHeaders.Add("Authorization", "bearer " + _token);
                    // The relative URL built below is resolved against this base address.
                    client.BaseAddress = new Uri(Constants.BaseApiUrl);

                    string UploadAttachmentUrl = "Notification/UploadAttachment/" + NotificationId.ToString() + "/" + CommonHelper.ConvertToString(App.CurrentUser.UserId);

                    var result = await client.PostAsync(UploadAttachmentUrl, multi);
                    // Disposing the multipart content also disposes every file part added to it.
                    multi.Dispose();

                    // Any non-success status shows the upload error alert and returns false; the
                    // response body is not read.
                    if (!result.IsSuccessStatusCode)
                    {
                        UserDialogs.Instance.Alert(AppResources.ErrorWhileUploadingFiles);
                        return false;
                    }
                }
            }
            catch (Exception exception)
            {
                // The log label names CameraService rather than this class.
                App.GlobalLog(exception, "CameraService.UploadAttachments");
                UserDialogs.Instance.Alert(AppResources.ErrorWhileUploadingFiles);
                return false;
            }
            return true;
        }

        public Command EditCommand
        {
            get
            {
                // Same discard-the-task pattern as NextCommand; exceptions are handled inside.
                return _EditCommand ?? (_EditCommand = new Command(() => ExecuteEditCommand()));
            }
        }

        private async Task ExecuteEditCommand()
        {
            try
            {
                if (!await IsInternetAvailableAsync())
                {
                    return;
                }
                // Passes the same SearchResultList instance to the participant page, so edits made
                // there can act on this list directly.
                Page page = App.ViewFactory.CreatePageWithGrid(AppMode.Coach, ".Coach.ParticipantPageModel", ".Coach.ParticipantPage", true, new object[] { SearchResultList });
                await Push(page);
            }
            catch (Exception exception)
            {
                App.GlobalLog(exception, "NewComposeMessagePageModel.ExecuteEditCommand");
            }
        }

        public Command PickFileCommand
        {
            get
            {
                // Wraps the picker flow; the task is discarded and its exceptions are swallowed
                // inside.
                return _pickFileCommand ?? (_pickFileCommand = new Command(() => ExecuteAttachmentCommand()));
            }
        }

        private async Task ExecuteAttachmentCommand()
        {
            try
            {
                // At most three attachments; the fourth attempt shows a warning and opens no
                // picker.
                if (Attachments != null && Attachments.Count >= 3)
                {
                    await Application.Current.MainPage.DisplayAlert(AppResources.Warning, AppResources.AlreadyAddedMaximumNumberOfFiles, AppResources.Ok);
                    return;
                }

                // The localized choice is turned back into the English labels that the switch
                // matches. A cancel, or any text that maps to none of the three cases, falls
                // through with no action.
                string str = await UserDialogs.Instance.ActionSheetAsync(AppResources.PleaseChooseAnOptionBelow, AppResources.Cancel, null, null, AppResources.TakePhoto, AppResources.ChooseFromGallery, AppResources.ChooseFromFiles);
                str = ChangeSelectionToEnglish(str);
                string fileName;
                switch (str)
                {
                    case "Take Photo":
                        // Camera shots skip both the format check and the size check that the
                        // other two sources apply.
                        if (await CamService.TakePicture())
                        {
                            fileName = Constants.GetFileName(App.SelectedFile.Path);
                            AddOrIgnoreExitFile(fileName, App.SelectedFile.Path);
                        }
                        break;
                    case "Choose from gallery":
                        // Gallery picks are checked for size only. VerifyFileSize returning true
                        // means the file is too large, and the alert quotes the limit in MB.
                        if (await CamService.SelectPicture())
                        {
                            string imageName = System.IO.Path.GetFileName(App.SelectedFile.Path);

                            if (FileHelper.VerifyFileSize(App.SelectedFile.Path))
                            {
                                await Application.Current.MainPage.DisplayAlert("", $"File size is greater than {FileHelper.MaximumFileSizeAllowed}MB", "OK");
                                return;
                            }

                            AddOrIgnoreExitFile(imageName, App.SelectedFile.Path);
                        }
                        break;
                    case "Choose from files":
                        // Picked files must pass the format check first and then the size check; a
                        // file that fails either is not added.
                        if (await CamService.SelectFile())
                        {
                            if (FileHelper.IsFileFormatSupported(App.SelectedPickedFile.FileName))
                            {
                                if (FileHelper.VerifyFileSize(App.SelectedPickedFile.FullPath))
                                {
                                    await Application.Current.MainPage.DisplayAlert("", $"File size is greater than {FileHelper.MaximumFileSizeAllowed}MB", "OK");
                                    return;
                                }

                                AddOrIgnoreExitFile(App.SelectedPickedFile.FileName, App.SelectedPickedFile.FullPath);
                            }
                            else
                            {
                                await Application.Current.MainPage.DisplayAlert(AppResources.Warning, AppResources.TheSelectedFileFormatIsNotSupported, AppResources.Ok);
                            }
                        }
                        break;
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Adds the file unless an attachment with exactly the same name, compared
        /// case-sensitively, is already present. Two different files that share a name therefore
        /// cannot both be attached.
        /// </summary>
        private async void AddOrIgnoreExitFile(string fileName, string path)
        {
            try
            {
                //Checkf of attachment lists is empty
                if (Attachments != null && Attachments.Count == 0)
                {
                    Attachments.Add(new ChatAttachment { originalFileName = fileName, Path = path });
                }
                else
                {
                    // Duplicates are detected by file name only, not by path or content.
                    if (Attachments.Where(o => o.originalFileName == fileName).FirstOrDefault() == null)
                    {
                        Attachments.Add(new ChatAttachment { originalFileName = fileName, Path = path });
                    }
                    else
                    {
                        // The duplicate is reported with an alert and the list is left unchanged.
                        await Application.Current.MainPage.DisplayAlert(" ", AppResources.AlreadySelectedFile, AppResources.Ok);
                    }
                }
            }
            catch (Exception)
            {

            }

        }

        #endregion Commands Implementation

        #endregion Command

        #region Override Methods

        #endregion Override Methods

        #region Private Methods

        private ICommand _itemClickedCommand;

        public ICommand ItemClickedCommand
        {
            get { return _itemClickedCommand; }
            set { _itemClickedCommand = value; }
        }

        /// <summary>
        /// Removes the tapped attachment when the argument is a ChatAttachment and ignores anything
        /// else. In both cases the media list ends up visible, even if it was hidden before.
        /// </summary>
        private void OnItemClicked(object obj)
        {
            // The flag goes false then true, so bound views receive two change notifications
            // around the removal.
            IsMediaListVisible = false;
            ChatAttachment mdl = obj as ChatAttachment;
            if (mdl != null)
            {
                Attachments.Remove(mdl);
            }
            IsMediaListVisible = true;
        }

        #endregion Private Methods

        #region Public Properties

        /// <summary>
        /// Like the other properties below, the setter raises a change notification on every
        /// assignment, even when the value is unchanged.
        /// </summary>
        public ObservableCollection<MediaFileModel> MediaFileModels
        {
            get { return _mediaFileModels; }
            set
            {
                _mediaFileModels = value;
                onPropChange(nameof(MediaFileModels));
            }
        }

        public bool IsVisibleSportAndStudentSelected
        {
            get { return _isVisibleSportAndStudentSelected; }
            set
            {
                _isVisibleSportAndStudentSelected = value;
                onPropChange(nameof(IsVisibleSportAndStudentSelected));
            }
        }

        public bool IsMediaListVisible
        {
            get { return _IsMediaListVisible; }
            set
            {
                _IsMediaListVisible = value;
                onPropChange(nameof(IsMediaListVisible));
            }
        }

        public bool IsButtonEnabled
        {
            get { return _isButtonEnabled; }
            set
            {
                _isButtonEnabled = value;
                onPropChange(nameof(IsButtonEnabled));
            }
        }

        public bool IsEidtOpttionVisible
        {
            get { return _isEidtOpttionVisible; }
            set
            {
                _isEidtOpttionVisible = value;
                onPropChange(nameof(IsEidtOpttionVisible));
            }
        }

        public string SubjectText
        {
            get { return _subjectText; }
            set
            {
                _subjectText = value;
                onPropChange(nameof(SubjectText));
            }
        }

        public string MessageText
        {
            get { return _messageText; }
            set
            {
                _messageText = value;
                onPropChange(nameof(MessageText));
            }
        }

        public Color ButtonBackgroundColor
        {
            get { return _buttonBackgroundColor; }
            set
            {
                _buttonBackgroundColor = value;
                onPropChange(nameof(ButtonBackgroundColor));
            }
        }

        public string TotalCount
        {
            get { return _totalCount; }
            set
            {
                _totalCount = value;
                onPropChange(nameof(TotalCount));
            }
        }

        public string SelectedListText
        {
            get { return _selectedListText; }
            set
            {
                _selectedListText = value;
                onPropChange(nameof(SelectedListText));
            }
        }

        public List<MediaFileModel> MediaList { get; set; }

        /// <summary>
        /// Created on first use, so the constructor's label reset is the first thing to create the
        /// camera helper.
        /// </summary>
        private CameraHelper CamService => _camera ?? (_camera = new CameraHelper());

        /// <summary>
        /// The getter creates the list without raising a notification. Only the setter replaces the
        /// list and notifies, so views bound to the old instance must pick up the new one through
        /// that notification.
        /// </summary>
        public ObservableRangeCollection<ChatAttachment> Attachments
        {
            get { return chatAttachments ?? (chatAttachments = new ObservableRangeCollection<ChatAttachment>()); }
            set
            {
                chatAttachments = value;
                onPropChange(nameof(Attachments));
            }
        }

        #endregion Public Methods
    }
}
