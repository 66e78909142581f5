/*
 * View model for a coach's message-thread screen: it loads the messages of SelectedMessage, stages
 * up to three attachments, sends a reply, and toggles the thread's star and lock states. Messages
 * are refreshed by ApiThreadLoop, which calls GetMessagesDetail every three seconds while
 * IsScreenShowing and StartApi are true and the message is not announced. GetMessagesDetail
 * cancels any earlier request by replacing cancellationTokenSource, and it replaces
 * GroupMessagesList only when the message count or the per-message attachment counts change.
 * SendMessage posts the reply text first, then uploads the staged files under the notification id
 * that call returns, pausing polling through StartApi and resuming it with StartApiLoop. The view
 * is told to scroll or resize through the ScrollEvent and AddOrRemoveHeight events.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using RalriVio.PageModels.Shared;
using RalriVio.Interfaces;
using RalriVio.Models;
using RalriVio.Models.APIModel;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using MvvmHelpers;
using MvvmHelpers.Commands;
using Newtonsoft.Json;
using LorvaRel.Objects;
using RalriVio.Helpers;
using FileHelper = RalriVio.Helpers.FileHelper;
using Command = Microsoft.Maui.Controls.Command;
using System.Net.Http;
using RalriVio.CoachApiCall.CoachEndpoints;

namespace RalriVio.PageModels.Coach
{
    public class MessageDetailsAndReplyViewModel : BasePageModel
    {
        //Declaration

        public delegate void ScrollToEventAction();

        public delegate void AddORRemoveHeightAction();

        IUtility Utility = Resolver.Resolve<IUtility>();
        IOpenFileByName OpenFile = Resolver.Resolve<IOpenFileByName>();
        /// <summary>
        /// Local star state, flipped only after a non-null result from UpdateMessageThread with
        /// mode 0; it is not read back from the server here.
        /// </summary>
        public bool IsStarred = false;
        /// <summary>
        /// Local lock state, flipped only after a non-null result from UpdateMessageThread with
        /// mode 1; while true, the reply controls are hidden.
        /// </summary>
        public bool IsClosed = false;
        /// <summary>
        /// Gate for the polling loop. SendMessage clears it before a reply with attachments, and
        /// StartApiLoop sets it again.
        /// </summary>
        public bool StartApi = true;
        /// <summary>
        /// Starts at -1, which no list count can equal, so the first successful response always
        /// replaces GroupMessagesList, even an empty one.
        /// </summary>
        public int PreviousCount = -1;
        readonly AthleteMini _athleteMini;
        UserMessage _selectedMessage;
        /// <summary>
        /// The polling loop runs only while this is true, and GetMessagesDetail discards responses
        /// that arrive after it turns false.
        /// </summary>
        public bool IsScreenShowing = false;
        string _messageText;
        int _messageTextLength;
        string _starImage;
        string _starText;
        string _lockText;
        string _lockImage;
        bool _isSendMessageControlVisible;
        bool _isNotReplyLabelVisible;
        bool isThreadRunning = false;
        
        public Thread apiThread;

        /// <summary>
        /// Token of the current cancellationTokenSource, passed to MessageDetails. Each
        /// GetMessagesDetail call replaces the source, so an earlier request is cancelled.
        /// </summary>
        CancellationToken cancellationToken;
        public CancellationTokenSource cancellationTokenSource;
        /// <summary>
        /// Copied from the first message of each newly applied list; it keeps its last value when
        /// the list is empty.
        /// </summary>
        public bool IsCloseThreadEnabled = false;

        //Properties
        /// <summary>
        /// Notification Data
        /// </summary>
        public UserMessage SelectedMessage
        {
            // Lazily creates an empty UserMessage, so NotificationId, IsAnnounced and the other
            // members can be read before a message is assigned.
            get { return _selectedMessage ?? (_selectedMessage = new UserMessage()); }
            set
            {
                _selectedMessage = value;
                onPropChange("SelectedMessage");
            }
        }

        /// <summary>
        /// MessageText
        /// </summary>
        public string MessageText
        {
            get
            {
                return _messageText;
            }
            set
            {
                _messageText = value;
                onPropChange("MessageText");
            }
        }

        /// <summary>
        /// MessageTextLength
        /// </summary>
        public int MessageTextLength
        {
            get
            {
                return _messageTextLength;
            }
            set
            {
                _messageTextLength = value;
                onPropChange("_messageTextLength");
            }
        }

        public string StarImage
        {
            get
            {
                return _starImage;
            }
            set
            {
                _starImage = value;
                onPropChange("StarImage");
            }
        }
        public string StarText
        {
            get
            {
                return _starText;
            }
            set
            {
                _starText = value;
                onPropChange("StarText");
            }
        }

        public string LockText
        {
            get
            {
                return _lockText;
            }
            set
            {
                _lockText = value;
                onPropChange("LockText");
            }
        }
        public string LockImage
        {
            get
            {
                return _lockImage;
            }
            set
            {
                _lockImage = value;
                onPropChange("LockImage");
            }
        }
        public bool IsSendMessageControlVisible
        {
            get
            {
                return _isSendMessageControlVisible;
            }
            set
            {
                _isSendMessageControlVisible = value;
                onPropChange("IsSendMessageControlVisible");
            }
        }
        public bool IsNotReplyLabelVisible
        {
            get
            {
                return _isNotReplyLabelVisible;
            }

            set
            {
                _isNotReplyLabelVisible = value;
                onPropChange("IsNotReplyLabelVisible");
            }
        }

        CameraHelper _camera;

        CameraHelper CamService => _camera ?? (_camera = new CameraHelper());

        public MessageDetailsAndReplyViewModel() : base(true)
        {
            CamService.MediaLabel = string.Empty;
            MessageTextLength = 2000;
            // The size limit and allowed extensions are static values on FileHelper, loaded only
            // while still at their defaults, so later instances reuse them.
            if (Helpers.FileHelper.MaximumFileSizeAllowed == 0d)
                SetFileSize();
            if (string.IsNullOrEmpty(Helpers.FileHelper.AllowedFileExtensions))
                Helpers.FileHelper.GetFileExtensions();
            // Gives the first GetMessagesDetail call an existing source to cancel before it
            // creates its own.
            cancellationTokenSource = new CancellationTokenSource();
        }

        /// <summary>
        /// Fire-and-forget: the constructor does not wait for the size limit to load, so a file
        /// picked very early may be checked before the limit is set.
        /// </summary>
        private async void SetFileSize()
        {
            await Helpers.FileHelper.GetFileFileMethod();
        }

        ObservableRangeCollection<ChatAttachment> chatAttachments;

        /// <summary>
        /// Files staged for the next reply. ExecuteAttachmentCommand caps them at three,
        /// AddOrIgnoreExitFile rejects duplicate names, and they are cleared after a successful
        /// send.
        /// </summary>
        public ObservableRangeCollection<ChatAttachment> Attachments
        {
            get
            {
                return chatAttachments ?? (chatAttachments = new ObservableRangeCollection<ChatAttachment>());
            }
            set
            {
                chatAttachments = value;
                onPropChange("Attachments");
            }
        }


        ObservableRangeCollection<GroupMessageDetail> _groupMessagesList;
        /// <summary>
        /// GetMessagesDetail assigns a whole new collection rather than editing this one, so the
        /// setter raises the change notification for the view.
        /// </summary>
        public ObservableRangeCollection<GroupMessageDetail> GroupMessagesList
        {
            get
            {
                return _groupMessagesList ?? (_groupMessagesList = new ObservableRangeCollection<GroupMessageDetail>());
            }
            set
            {
                _groupMessagesList = value;
                onPropChange("GroupMessagesList");
            }
        }

        public event ScrollToEventAction ScrollEvent;

        public event AddORRemoveHeightAction AddOrRemoveHeight;

        /// <summary>
        /// Lets the user add one file per call by camera, gallery or file picker. The chosen file
        /// is read from App.SelectedFile or App.SelectedPickedFile once the camera helper returns
        /// true.
        /// </summary>
        public async Task ExecuteAttachmentCommand()
        {
            // With three files already staged, no picker opens. With two staged, one more can
            // still be added.
            if (Attachments.Count >= 3)
            {
                await Application.Current.MainPage.DisplayAlert(LanguageResource.AppResources.Warning,
                    LanguageResource.AppResources.AlreadyAddedMaximumNumberOfFiles, LanguageResource.AppResources.Ok);
            }
            else
            {
                string action = await UserDialogs.Instance.ActionSheetAsync(
                    LanguageResource.AppResources.PleaseChooseAnOptionBelow,
                    LanguageResource.AppResources.Cancel, null, null,
                    LanguageResource.AppResources.TakePhoto,
                    LanguageResource.AppResources.ChooseFromGallery,
                    LanguageResource.AppResources.ChooseFromFiles);

                // Maps the localized choice back to the English labels used by the cases below.
                // Cancel, or any unmatched value, falls through with nothing done.
                action = ChangeSelectionToEnglish(action);

                switch (action)
                {

                    case "Take Photo":


                        // Camera photos skip the size and format checks used by the other two
                        // choices, and their name comes from Constants.GetFileName.
                        if (await CamService.TakePicture())
                        {


                            var fileName = Constants.GetFileName(App.SelectedFile.Path);
                            AddOrIgnoreExitFile(fileName, App.SelectedFile.Path);
                        }

                        break;
                    case "Choose from gallery":
                        if (await CamService.SelectPicture())
                        {
                            var fileName = Path.GetFileName(App.SelectedFile.Path);


                            // A true result means the file exceeds MaximumFileSizeAllowed, which
                            // the alert shows in MB; the file is then not staged.
                            if (FileHelper.VerifyFileSize(
                                    App.SelectedFile.Path))
                            {
                                await Application.Current.MainPage.DisplayAlert(string.Empty,
                                    $"{LanguageResource.AppResources.FileSizeIsGreaterThan}{Helpers.FileHelper.MaximumFileSizeAllowed}{LanguageResource.AppResources.MB}",
                                    LanguageResource.AppResources.Ok);
                            }
                            else
                            {
                                AddOrIgnoreExitFile(fileName, App.SelectedFile.Path);
                            }
                        }

                        break;
                    case "Choose from files":
                        if (await CamService.SelectFile())
                        {

                            // Only picked files get a format check, made on the picked file's
                            // name. Gallery images are checked for size only.
                            if (FileHelper.IsFileFormatSupported(App
                                    .SelectedPickedFile
                                    .FileName))
                            {
                                if (FileHelper.VerifyFileSize(App.SelectedPickedFile.FullPath))
                                    await Application.Current.MainPage.DisplayAlert("",
                                        $"{LanguageResource.AppResources.FileSizeIsGreaterThan}{Helpers.FileHelper.MaximumFileSizeAllowed}{LanguageResource.AppResources.MB}",
                                        LanguageResource.AppResources.Ok);
                                else
                                    AddOrIgnoreExitFile(App.SelectedPickedFile.FileName,
                                        App.SelectedPickedFile.FullPath);
                            }
                            else
                            {
                                await Application.Current.MainPage.DisplayAlert(
                                    LanguageResource.AppResources.Warning, LanguageResource.AppResources.TheSelectedFileFormatIsNotSupported,
                                    LanguageResource.AppResources.Ok);
                            }


                        }

                        break;
                }
            }
        }

        ICommand _starredCommand;

        /// <summary>
        /// Created once and cached, unlike the open, URL and send commands below, which build a new
        /// Command on every read.
        /// </summary>
        public ICommand StarredCommand =>
            _starredCommand ?? (_starredCommand = new Command(ExecuteStarredCommand));

        //Method to be called when star is clicked
        async void ExecuteStarredCommand()
        {
            try
            {
                if (!await IsInternetAvailableAsync())
                    return;

                ShowLoading();
                // Mode 0 is the star toggle. A null result leaves IsStarred and the labels
                // unchanged, and loading is hidden on every path, exceptions included.
                var result = await NotificationApiCallCoach.Get().UpdateMessageThread(SelectedMessage, 0);
                if (result != null)
                {
                    IsStarred = !IsStarred;
                    if (IsStarred)
                    {
                        StarText = LanguageResource.AppResources.Unstar;
                        StarImage = AppColors.STAR_IMAGE_YELLOW;
                    }
                    else
                    {
                        StarText = LanguageResource.AppResources.Star;
                        StarImage = AppColors.STAR_IMAGE_GRAY;
                    }
                }

                HideLoading();
            }
            catch (Exception ex)
            {
                HideLoading();
            }
        }

        ICommand _closeCommand;

        public ICommand CloseCommand => _closeCommand ?? (_closeCommand = new Command(ExecuteCloseCommand));

        //Method to be called for lock/Unlock functionality

        public async void ExecuteCloseCommand()
        {
            try
            {
                if (!await IsInternetAvailableAsync())
                    return;

                ShowLoading();
               
                // Mode 1 is the lock toggle. When closed, the reply box is hidden and the
                // cannot-reply label shown; reopening reverses both.
                var result = await NotificationApiCallCoach.Get().UpdateMessageThread(SelectedMessage, 1);
                if (result != null)
                {
                    IsClosed = !IsClosed;
                    if (IsClosed)
                    {
                        LockText = LanguageResource.AppResources.UnLock;
                        LockImage = "unlock_gray.png";
                        IsSendMessageControlVisible = false;
                        IsNotReplyLabelVisible = true;
                    }
                    else
                    {
                        LockText = LanguageResource.AppResources.Lock;
                        LockImage = "lock.png";
                        IsSendMessageControlVisible = true;
                        IsNotReplyLabelVisible = false;
                    }

                }

                HideLoading();
            }
            catch (Exception ex)
            {
                HideLoading();
            }
        }

        //Method to add or ignore selected file 

        async void AddOrIgnoreExitFile(string fileName, string path)
        {
            // Duplicates are matched by originalFileName only, so two different paths that both
            // end in "IMG_1.jpg" count as the same file and the second is refused.
            if (Attachments.Where(o => o.originalFileName == fileName).FirstOrDefault() == null)
                Attachments.Add(new ChatAttachment { originalFileName = fileName, Path = path });
            else
                await Application.Current.MainPage.DisplayAlert(" ", LanguageResource.AppResources.AlreadySelectedFile,
                    LanguageResource.AppResources.Ok);

            // Raised even when the file was refused, so the view recomputes its height either way.
            AddOrRemoveHeight();
        }


        ICommand _removeAttachmentCommand;
        public ICommand RemoveAttachmentCommand =>
            _removeAttachmentCommand ?? (_removeAttachmentCommand = new AsyncCommand<ChatAttachment>(
                ExecuteRemoveAttachmentCommand));

        //Method to remove attachment from the list to upload
        private async Task ExecuteRemoveAttachmentCommand(ChatAttachment attachment)
        {
            // Removing an item not in the list leaves the list unchanged, but the height event
            // still fires.
            Attachments.Remove(attachment);
            AddOrRemoveHeight();
        }

        public ICommand OpenAttachmentCommand => new Command(OpenAttachment);

        async void OpenAttachment(object obj)
        {

            try
            {

                if (!await IsInternetAvailableAsync())
                    return;
                ShowLoading();
                // Only AttachmentList arguments are handled; any other argument just shows and
                // then hides the loading indicator.
                if (obj is AttachmentList Item)
                {
                    // The local path is built from the MIME type, file name, title and attachment
                    // id. The download writes to that path, and the file opens only when the
                    // download returns true and the path is not empty.
                    var FileLocalLocation = FileHelper.GetFileLocation(Item.MIMEType, Item.FileName, Item.FileTitle,
                        CommonHelper.ConvertToString(Item.NotificationAttachmentId));
                    if (await NotificationApiCallCoach.Get().GetAttachments(CommonHelper
                        .ConvertToString(Item.NotificationID), Item.FileName, FileLocalLocation) &&
                        !string.IsNullOrEmpty(FileLocalLocation))
                    {
                        Constants.OpenFile(FileLocalLocation, Item.FileTitle);
                    }
                }

                HideLoading();
            }
            catch (Exception ex)
            {
                HideLoading();
            }
        }

        public ICommand OpenURLCommand => new Command(OpenURL);
        async void OpenURL(object obj)
        {
            // Passes the tapped object straight to the shared link opener; nothing here is
            // awaited.
            Constants.OpenURlFromMessageScreen(obj);
        }

        public ICommand SendMessageCommand => new Command(SendMessage);


        //Method to send message
        async void SendMessage(object obj)
        {
            try
            {
                if (!await IsInternetAvailableAsync())
                    return;



                // Polling stops before a reply that carries attachments, so a refresh cannot show
                // the new message before its files are uploaded. It starts again only after the
                // upload path, a failed reply or the catch below.
                if (Attachments.Count > 0 && !string.IsNullOrEmpty(MessageText))
                {
                    StartApi = false;
                }

                // The pause above needs text, so an empty message returns here with polling
                // untouched, even when files are staged.
                if (string.IsNullOrEmpty(MessageText))
                {
                    await Application.Current.MainPage.DisplayAlert(LanguageResource.AppResources.Warning,
                        LanguageResource.AppResources.PleaseEnterATextEnterMessage, LanguageResource.AppResources.Ok);
                    return;
                }
                else
                {

                    ShowLoading();

                    // Returns the id of the created reply, or null on failure. The attachment
                    // count is sent along with the text.
                    var notificationID = await NotificationApiCallCoach.Get().MessageReply(SelectedMessage, MessageText, Attachments.Count);

                    if (notificationID!=null)
                    {
                        if (Attachments.Count > 0)
                        {
                            // On upload failure, the text and files stay staged so the user can
                            // send again. Polling resumes whether or not the upload succeeded.
                            if (await UploadAttachments(notificationID.Value, Attachments))
                            {
                                await GetMessagesDetail();
                                ScrollEvent();
                                MessageText = string.Empty;
                                Attachments.Clear();
                            }
                            StartApiLoop();
                        }
                        else
                        {
                            // This path never paused polling, so no restart is needed.
                            await GetMessagesDetail();
                            ScrollEvent();
                            MessageText = string.Empty;
                            Attachments.Clear();
                        }
                    }
                    else if (Attachments.Count > 0)
                    {
                        // The reply failed after polling was paused for attachments, so it is
                        // resumed here.
                        StartApiLoop();
                    }

                    HideLoading();
                }

            }
            catch (Exception ex)
            {
                HideLoading();
                // Restarts polling even when it was never paused. The new loop generation makes
                // any older loop stop at its next check.
                StartApiLoop();
            }
        }

        /// <summary>
        /// Sets the gate and starts a fresh loop. Because ApiThreadLoop bumps _loopGeneration, only
        /// the newest loop keeps polling; an older one exits after its current pass.
        /// </summary>
        public void StartApiLoop()
        {
            StartApi = true;
            ApiThreadLoop();
        }

        //Method to upload selected attachment
        /// <summary>
        /// Upload Attachement
        /// </summary>
        /// <param name="NotificationId"></param>
        /// <param name="files"></param>
        /// <returns></returns>
        public async Task<bool> UploadAttachments(int NotificationId, ObservableCollection<ChatAttachment> files)
        {
            try
            {
                // A new HttpClient is made per upload, with the bearer token from App.CurrentUser
                // and the base address from ServerSites.CoachApiSite.
                using (var client = new HttpClient())
                {
                    MultipartFormDataContent multi = new MultipartFormDataContent();

                    foreach (var item in files)
                    {
                        // Reads each file fully into memory before building its part.
                        byte[] fileBytes = File.ReadAllBytes(item.Path);

                        byte[] bFile = null;
                        // Names ending in jpg or png, in any case, are recompressed through
                        // Constants.CompressImage, falling back to the original bytes on null. For
                        // example, "photo.PNG" matches but "photo.jpeg" does not.
                        if (item.originalFileName.EndsWith("jpg", StringComparison.OrdinalIgnoreCase) ||
                            item.originalFileName.EndsWith("png", StringComparison.OrdinalIgnoreCase))
                        {
                            if (fileBytes != null)
                            {
                                bFile = Constants.CompressImage(item.Path);

                                if (bFile == null)
                                    bFile = fileBytes;
                            }
                            else
                            {
                                bFile = fileBytes;
                            }
                        }
                        else
                        {
                            bFile = fileBytes;
                        }

                        var fileContent = new ByteArrayContent(bFile);
                        fileContent.Headers.ContentType = MediaTypeHeaderValue.Parse("image/jpeg");
                        fileContent.Headers.ContentDisposition =
                            ContentDispositionHeaderValue.Parse("attachment");
                        // Every part carries the same Name value, "FileSelected", and differs only
                        // by its quoted FileName parameter.
                        fileContent.Headers.ContentDisposition.Parameters.Add(new NameValueHeaderValue("FileName", "\"" + item.originalFileName + "\""));
                        fileContent.Headers.ContentDisposition.Parameters.Add(new NameValueHeaderValue("Name", "\"FileSelected\""));
                        multi.Add(fileContent);
                    }

                    client.DefaultRequestHeaders.Add("Authorization", "bearer " + App.CurrentUser.AccessToken);
                    client.BaseAddress = new Uri(ServerSites.CoachApiSite);
                    // For example, notification 57 and user 12 give
                    // "Notification/UploadAttachment/57/12", relative to the coach API base
                    // address.
                    var url = "Notification/UploadAttachment/" + NotificationId + "/" +
                              CommonHelper.ConvertToString(App.CurrentUser.UserId);
                    var response = await client.PostAsync(url, multi);
                    multi.Dispose();
                    // A non-success status shows an alert and returns false. Exceptions return
                    // false without any alert.
                    if (!response.IsSuccessStatusCode)
                    {
                        UserDialogs.Instance.Alert(LanguageResource.AppResources.ErrorWhileUploadingFiles);
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                return false;
            }

            return true;
        }

        //Method to run Api GetMessgae method
        private int _loopGeneration;
        /// <summary>
        /// Polls until the screen closes, StartApi is cleared or a newer loop starts. Exceptions
        /// end the loop silently.
        /// </summary>
        public async void ApiThreadLoop()
        {
            // Each call takes a new generation number. A loop keeps running only while its number
            // is still the latest.
            int generation = ++_loopGeneration;
            try
            {
                // Announced messages are fetched once and never polled.
                if (!SelectedMessage.IsAnnounced)
                {
                    while (IsScreenShowing)
                    {
                        // Clearing StartApi ends this loop at its next check. A new loop starts
                        // only through StartApiLoop, and it ends an older loop at that check.
                        if (StartApi && generation == _loopGeneration)
                        {
                            await GetMessagesDetail();
                            // Waits 3000 ms after each fetch finishes, so the real interval is
                            // three seconds plus the request time.
                            await Task.Delay(3000);
                        }
                        else
                        {
                            return;
                        }

                    }
                }
                else
                {
                    await GetMessagesDetail();
                }

            }
            catch (Exception ex)
            {
            }
        }

        //Method to Call Api Get Message Method

        public async Task GetMessagesDetail()
        {
            try
            {
                if (!await IsInternetAvailableAsync())
                    return;

                // Cancels any in-flight request, whether from an older loop or from SendMessage,
                // before starting a new one. The cancelled call's exception is caught in its own
                // invocation.
                if (cancellationTokenSource != null)
                    cancellationTokenSource.Cancel();

                cancellationTokenSource = new CancellationTokenSource();
                cancellationToken = cancellationTokenSource.Token;

                var response =
                    await NotificationApiCallCoach.Get().MessageDetails(
                        SelectedMessage.NotificationId,
                        App.CurrentUser.UserGuid, SelectedMessage.IsGroupMessage, SelectedMessage.SenderID,
                        cancellationToken);


                // A null response leaves the current list and PreviousCount as they are.
                if (response != null)
                {
                    if (IsScreenShowing)
                    {
                        List<GroupMessageDetail> list = JsonConvert.DeserializeObject<List<GroupMessageDetail>>(
                            CommonHelper.ConvertToString(response));
                        // Only counts are compared. For example, two lists of four messages with
                        // the same attachment counts leave the current list in place.
                        var Result = CompareList(list, GroupMessagesList.ToList());
                        if ((PreviousCount != list.Count) || Result)
                        {
                            GroupMessagesList = new ObservableRangeCollection<GroupMessageDetail>(list);
                            if (GroupMessagesList.Count > 0)
                                IsCloseThreadEnabled = GroupMessagesList[0].IsCloseThreadEnabled;
                            // Scroll and hide run on the main thread. The call is not awaited, so
                            // PreviousCount is updated without waiting for them.
                            MainThread.InvokeOnMainThreadAsync(() =>
                            {
                                ScrollEvent();
                                HideLoading();
                            });
                            PreviousCount = list.Count;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HideLoading();
            }

            // Runs on every path, including an early no-change return from the comparison, so
            // loading is always hidden after a fetch.
            HideLoading();
        }

        /// <summary>
        /// Returns true when the lists differ in length or when any pair at the same index has
        /// different attachment counts. For example, attachment counts [2,0] and [2,1] give true at
        /// index 1.
        /// </summary>
        private bool CompareList(List<GroupMessageDetail> response, List<GroupMessageDetail> groupMessageDetails)
        {
            var Result = false;
            if (response.Count == groupMessageDetails.Count)
            {
                for (int i = 0; i < response.Count; i++)
                {
                    if (response[i].AttachmentList.Count != groupMessageDetails[i].AttachmentList.Count)
                    {
                        Result = true;
                        break;
                    }
                }

                return Result;
            }

            return true;
        }

    }
}
