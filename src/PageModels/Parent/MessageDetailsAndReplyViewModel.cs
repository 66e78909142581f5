/*
 * Backs a message conversation screen where a parent reads a thread, replies with text and up to
 * three attachments, and opens received files or links. A polling loop calls GetMessagesDetail
 * every three seconds while the screen is showing. It replaces GroupMessagesList only when the
 * fetched list differs, and raises ScrollEvent so the view can move to the newest message. Sending
 * first posts the text to get a notification id, then uploads any attachments as multipart content
 * against that id, then refreshes the thread. StartApi, IsScreenShowing and _loopGeneration
 * together decide whether a polling loop keeps running.
 */
#nullable disable
using System.Net.Http.Headers;
using System.Windows.Input;
using CommunityToolkit.Maui.Core.Platform;
using Microsoft.Maui.Storage;
using MvvmHelpers;
using MvvmHelpers.Commands;
using Newtonsoft.Json;
using RalriVio.Helpers;
using RalriVio.Interfaces;
using RalriVio.LanguageResource;
using RalriVio.PageModels.Shared;
using FileLocationHelper = RalriVio.Helpers.FileHelper;
using Command = Microsoft.Maui.Controls.Command;
using RalriVio.Models;
using RalriVio.Models.APIModel;
using RalriVio.PublicApiCall;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;

namespace RalriVio.PageModels.Parent
{
public class MessageDetailsAndReplyViewModel: BasePageModel
    {
        /// <summary>
        /// Maximum reply length exposed to the view; the constructor sets it to 2000.
        /// </summary>
        private int _messageTextLength;
        public int MessageTextLength
        {
            get { return _messageTextLength; }
            set
            {
                _messageTextLength = value;
                this.onPropChange(nameof(_messageTextLength));
            }
        }
        /// <summary>
        /// Set true in the constructor; once it becomes false, the loop in ApiThreadLoop exits and
        /// GetMessagesDetail skips list updates.
        /// </summary>
        public bool IsScreenShowing = false;

        /// <summary>
        /// Cleared to stop polling; StartApiLoop sets it back to true before starting a new loop.
        /// </summary>
        public bool StartApi = true;
        /// <summary>
        /// Message count from the last applied refresh; -1 means nothing has been applied yet, so
        /// the first response of any size, even zero, passes the change check in GetMessagesDetail.
        /// </summary>
        public int PreviousCount = -1;
        #region Constructor
        public MessageDetailsAndReplyViewModel() : base(true)
        {
            IsScreenShowing = true;
            MessageTextLength = 2000;
            // The size limit and allowed extensions live in the shared FileHelper, so they are
            // fetched only while still zero or empty, and later screens reuse them.
            if (FileLocationHelper.MaximumFileSizeAllowed == 0)
            {
                SetFileSize();
            }
            if (string.IsNullOrEmpty(FileLocationHelper.AllowedFileExtensions))
            {
                FileLocationHelper.GetFileExtensions();
            }
        }

        /// <summary>
        /// Runs fire-and-forget from the constructor, so the constructor returns before the size
        /// limit has been loaded.
        /// </summary>
        private async void SetFileSize()
        {
            await FileLocationHelper.GetFileFileMethod();
        }
        #endregion

        #region Attachements
        /// <summary>
        /// Files picked for the next reply; AddOrIgnoreExitFile and ExecuteRemoveAttachmentCommand
        /// edit it, UploadAttachments reads it, and SendMessage clears it after a successful send.
        /// </summary>
        private ObservableRangeCollection<ChatAttachment> chatAttachments;
        public ObservableRangeCollection<ChatAttachment> Attachments
        {
            get { return chatAttachments ?? (chatAttachments = new ObservableRangeCollection<ChatAttachment>()); }
            set
            {
                chatAttachments = value;
                this.onPropChange(nameof(Attachments));
            }
        }

        #endregion

        #region Properties_Section

        /// <summary>
        /// The conversation being shown; its NotificationId, IsGroupMessage and SenderID form the
        /// details query, and IsAnnounced decides whether ApiThreadLoop polls.
        /// </summary>
        private UserMessage _selectedMessage;
        public UserMessage SelectedMessage
        {
            get
            {
                return _selectedMessage ?? (_selectedMessage = new UserMessage());
            }
            set
            {
                _selectedMessage = value;
                this.onPropChange(nameof(SelectedMessage));
            }
        }

        /// <summary>
        /// Replaced as a whole rather than edited in place when a refresh finds changes, so
        /// bindings see one property change per update.
        /// </summary>
        private ObservableRangeCollection<GroupMessageDetail> _groupMessagesList;
        public ObservableRangeCollection<GroupMessageDetail> GroupMessagesList
        {
            get { return _groupMessagesList ?? (_groupMessagesList = new ObservableRangeCollection<GroupMessageDetail>()); }
            set
            {
                _groupMessagesList = value;
                this.onPropChange(nameof(GroupMessagesList));
            }
        }

        private string _messageText;
        public string MessageText
        {
            get { return _messageText; }
            set
            {
                _messageText = value;
                this.onPropChange(nameof(MessageText));
            }
        }
        private CameraHelper _camera;
        private CameraHelper CamService
        {
            get
            {
                return _camera ?? (_camera = new CameraHelper());
            }
        }

        #endregion

        #region Delegate
        /// <summary>
        /// Raised after the list is refreshed or a reply is sent, so the view can scroll to the
        /// newest message.
        /// </summary>
        public delegate void ScrollToEventAction();
        public event ScrollToEventAction ScrollEvent;

        /// <summary>
        /// Raised after each attempt to add an attachment and after each removal, so the view can
        /// resize around the attachment area.
        /// </summary>
        public delegate void AddORRemoveHeightAction();
        public event AddORRemoveHeightAction AddOrRemoveHeight;
        #endregion

        #region Methods
        private ICommand _attachmentCommand;
        public ICommand AttachmentCommand
        {
            get { return _attachmentCommand ?? (_attachmentCommand = new AsyncCommand<object>(ExecuteAttachmentCommand)); }
        }
        /// <summary>
        /// When an Editor is passed as the parameter, it loses focus and the keyboard is hidden
        /// before the action sheet opens.
        /// </summary>
        private async Task ExecuteAttachmentCommand(object editor)
        {
            if (editor is Editor entry)
            {
                entry.Unfocus();
                await entry.HideKeyboardAsync();
            }
            // Three attachments is the cap; a fourth attempt shows a warning and stops before any
            // picker opens.
            if (Attachments.Count >= 3)
            {
                await Application.Current.MainPage.DisplayAlert(AppResources.Warning, AppResources.AlreadyAddedMaximumNumberOfFiles, AppResources.Ok);
                return;
            }
            string Result = await UserDialogs.Instance.ActionSheetAsync($"{AppResources.PleaseChooseAnOptionBelow}", $"{AppResources.Cancel}", null,
            null, AppResources.TakePhoto, AppResources.ChooseFromGallery, AppResources.ChooseFromFiles);

            //  Convert to English
            Result = ChangeSelectionToEnglish(Result);
            string fileName;
            // The cases match English labels because the localized choice is mapped back first;
            // anything unmatched, such as a dismissed sheet, returns.
            switch (Result)
            {
                case "Take Photo":
                    bool TakePictureResult = await CamService.TakePicture();
                    // Camera photos skip the size check that the gallery and file branches apply.
                    if (!TakePictureResult)
                        break;
                    fileName = Constants.GetFileName(App.SelectedFile.Path);
                    AddOrIgnoreExitFile(fileName, App.SelectedFile.Path);
                    break;
                case "Choose from gallery":
                    bool SelectPictureResult = await CamService.SelectPicture();
                    if (!SelectPictureResult)
                        break;
                    fileName = Path.GetFileName(App.SelectedFile.Path);
                    // VerifyFileSize returning true means the file is over the limit; the alert
                    // shows the limit in MB and the file is dropped.
                    if (FileLocationHelper.VerifyFileSize(App.SelectedFile.Path))
                    {
                        await Application.Current.MainPage.DisplayAlert(string.Empty, $"{AppResources.FileSizeIsGreaterThan}{FileLocationHelper.MaximumFileSizeAllowed}{AppResources.MB}", AppResources.Ok);
                        break;
                    }
                    AddOrIgnoreExitFile(fileName, App.SelectedFile.Path);
                    break;
                case "Choose from files":
                    bool result = await CamService.SelectFile();
                    if (!result)
                        break;
                    // Picked documents are checked for format before size; an unsupported
                    // extension ends the command at once.
                    if (!FileLocationHelper.IsFileFormatSupported(App.SelectedPickedFile.FileName))
                    {
                        await Application.Current.MainPage.DisplayAlert(AppResources.Warning, AppResources.TheSelectedFileFormatIsNotSupported, AppResources.Ok);
                        return;
                    }
                    if (FileLocationHelper.VerifyFileSize(App.SelectedPickedFile.FullPath))
                    {
                        await Application.Current.MainPage.DisplayAlert(string.Empty, $"{AppResources.FileSizeIsGreaterThan}{FileLocationHelper.MaximumFileSizeAllowed}{AppResources.MB}", AppResources.Ok);
                        break;
                    }
                    AddOrIgnoreExitFile(App.SelectedPickedFile.FileName, App.SelectedPickedFile.FullPath);
                    break;
                case "Cancel":
                    break;
                default:
                    return;
            }


        }
        /// <summary>
        /// Duplicates are found by file name only, so two different files with the same name cannot
        /// both be attached, while the same file under a new name can.
        /// </summary>
        private async void AddOrIgnoreExitFile(string fileName, string path)
        {
            var File = Attachments.Where(o => o.originalFileName == fileName).FirstOrDefault();
            if (File == null)
            {
                Attachments.Add(new ChatAttachment { originalFileName = fileName, Path = path });
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert(" ", AppResources.AlreadySelectedFile, AppResources.Ok);
            }
            // Raised whether or not the file was added.
            AddOrRemoveHeight();
        }

        private ICommand _removeAttachmentCommand;
        public ICommand RemoveAttachmentCommand
        {
            get { return _removeAttachmentCommand ?? (_removeAttachmentCommand = new AsyncCommand<ChatAttachment>(ExecuteRemoveAttachmentCommand)); }
        }
        /// <summary>
        /// Removal is by reference to the tapped item; an item not in the list leaves it unchanged.
        /// </summary>
        private async Task ExecuteRemoveAttachmentCommand(ChatAttachment attachment)
        {
            Attachments.Remove(attachment);
            AddOrRemoveHeight();
        }


        public ICommand SendMessageCommand
        {
            get { return new Command(SendMessage); }
        }
        private async void SendMessage(object obj)
        {
            try
            {
                // Without connectivity the send stops here, keeping the typed text and the
                // attachments.
                if (!await IsInternetAvailableAsync())
                    return;
                if (Attachments.Count > 0)
                {
                    StopApiThread();
                }
                // Text is required even when attachments are present.
                if (string.IsNullOrEmpty(MessageText))
                {
                    await Application.Current.MainPage.DisplayAlert(AppResources.Warning, AppResources.PleaseEnterATextEnterMessage, AppResources.Ok);
                    return;
                }
                ShowLoading();
                // The server returns the new message's notification id, which the attachment
                // upload must target.
                int NotificationId = await MessengerApiCallPublic.Get().SendMessage(SelectedMessage, MessageText, Attachments.Count);
                if (Attachments.Count > 0)
                {
                    var Result = await UploadAttachments(NotificationId, Attachments);
                    // On a failed upload the text and attachments stay in place so the user can
                    // retry, but polling is still restarted.
                    if (Result)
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

                    // Text-only replies refresh and clear the input without restarting the polling
                    // loop.
                    await GetMessagesDetail();

                    ScrollEvent();

                    MessageText = string.Empty;
                    Attachments.Clear();
                }
                HideLoading();
            }
            catch (Exception ex)
            {
                HideLoading();
                // An exception restarts polling so the thread keeps refreshing after a failed
                // send.
                StartApiLoop();
            }
        }

        //  Attachment
        public ICommand OpenAttachmentCommand
        {
            get { return new Command(OpenAttachment); }
        }
        /// <summary>
        /// Acts only on an AttachmentList parameter; any other object just shows and hides the
        /// loading indicator.
        /// </summary>
        private async void OpenAttachment(object obj)
        {
            try
            {
                if (!await IsInternetAvailableAsync())
                    return;
                ShowLoading();
                if (obj is AttachmentList Item)
                {
                    // The local path is built from the MIME type, file name, title and attachment
                    // id, and the download writes to it before the file is opened.
                    string FileLocalLocation = FileLocationHelper.GetFileLocation(Item.MIMEType, Item.FileName, Item.FileTitle, CommonHelper.ConvertToString(Item.NotificationAttachmentId));
                    if (await MessengerApiCallPublic.Get().GetAttachments(Item, FileLocalLocation))
                    {
                        // The file is opened only when the download reported success and a path
                        // was produced.
                        if (!string.IsNullOrEmpty(FileLocalLocation))
                            Constants.OpenFile(FileLocalLocation, Item.FileTitle, false);
                    }
                }
                HideLoading();
            }
            catch (Exception ex)
            {
                HideLoading();
            }
        }

        public ICommand OpenURLCommand
        {
            get { return new Command(OpenURL); }
        }
        /// <summary>
        /// Link handling is passed to Constants.OpenURlFromMessageScreen with the tapped object as
        /// given.
        /// </summary>
        private async void OpenURL(object obj)
        {
            Constants.OpenURlFromMessageScreen(obj);
        }

        /// <summary>
        /// Builds one multipart request with one part per file and posts it to the upload endpoint;
        /// true means the server accepted it.
        /// </summary>
        public async Task<bool> UploadAttachments(int NotificationId, ObservableCollection<ChatAttachment> files)
        {
            try
            {
                using (var client = new HttpClient())
                {
                    var Multi = new MultipartFormDataContent();

                    // Image compression
                    foreach (var file in files)
                    {
                        // Read the file as a byte array
                        var stream = File.ReadAllBytes(file.Path);
                        // Each file is read fully into memory before deciding which bytes to send.
                        byte[] finalStream = null;

                        // Check if the file is an image (JPG or PNG)
                        if (file.originalFileName.EndsWith("jpg", StringComparison.OrdinalIgnoreCase) ||
                            file.originalFileName.EndsWith("png", StringComparison.OrdinalIgnoreCase))
                        {
                            //compress image code/logic
                            var Imageservice = Resolver.Resolve<IImageCompressionService>();

                            // For names ending in jpg or png, in any case, the compressed bytes
                            // are sent when Constants.CompressImage returns some; a null result
                            // falls back to the original bytes.
                            if (stream != null)
                            {
                                byte[] compressionStream = Constants.CompressImage(file.Path);
                                finalStream = compressionStream ?? stream;
                            }
                            else
                            {
                                finalStream = stream;
                            }
                        }
                        else
                        {
                            finalStream = stream;
                        }

                        // Create a ByteArrayContent from the compressed or original image
                        var content = new ByteArrayContent(finalStream);
                        content.Headers.ContentType = MediaTypeHeaderValue.Parse("image/jpeg");
                        // Every part is marked as an attachment named FileSelected and carries its
                        // original file name, in quotes, as the FileName parameter.
                        content.Headers.ContentDisposition = ContentDispositionHeaderValue.Parse("attachment");
                        content.Headers.ContentDisposition.Parameters.Add(new
                            NameValueHeaderValue("FileName", "\"" + file.originalFileName + "\""));
                        content.Headers.ContentDisposition.Parameters.Add(new
                            NameValueHeaderValue("Name", "\"FileSelected\""));

                        // Add the content to the MultipartFormDataContent (Multi)
                        Multi.Add(content);
                    }


                    // The current user's access token is sent as a bearer header; the
                    // NotificationID and userId in the query tie the upload to the reply just
                    // created.
                    client.DefaultRequestHeaders.Add("Authorization", "bearer " + App.CurrentUser.AccessToken);
                    client.BaseAddress = new Uri(ServerSites.ParentApiSite);
                    Multi.Headers.Add("BasicAuth", "Basic <BASIC_AUTH_CREDENTIALS>");
                    string apiEndpoint = "messenger/UploadAttachment?NotificationID=" + NotificationId.ToString() + "&userId=" + App.CurrentUser.UserGuid.ToString();
                    var response = await client.PostAsync(apiEndpoint, Multi);
                    Multi.Dispose();
                    // A non-success status shows an upload error and returns false; an exception
                    // returns false without a message.
                    if (!response.IsSuccessStatusCode)
                    {
                        UserDialogs.Instance.Alert(AppResources.ErrorWhileUploadingFiles);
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

        //  API Thread code
        public Thread apiThread;
        /// <summary>
        /// Restarts polling; ApiThreadLoop increments the generation, so any loop already running
        /// exits at its next check.
        /// </summary>
        public void StartApiLoop()
        {
            StartApi = true;
            ApiThreadLoop();
        }

        CancellationToken cancellationToken;
        public CancellationTokenSource cancellationTokenSource;
        private int _loopGeneration;
        public async void ApiThreadLoop()
        {
            // For example, a loop started at generation 1 is waiting; StartApiLoop runs again and
            // makes it 2; when the first loop wakes, 1 differs from 2, so it returns and only the
            // new loop continues.
            int generation = ++_loopGeneration;
            try
            {
                // Announced messages are fetched once instead of polled.
                if (SelectedMessage.IsAnnounced)
                {
                    await GetMessagesDetail();
                }
                else
                {
                    while (IsScreenShowing)
                    {
                        if (!StartApi || generation != _loopGeneration)
                            return;
                        await GetMessagesDetail();
                        // Each round waits three seconds after the previous fetch finishes, so
                        // rounds are spaced by the delay plus the request time.
                        await Task.Delay(3000);
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }
        bool isThreadRunning = false;
        public void StopApiThread()
        {
            if (isThreadRunning)
            {
                isThreadRunning = false;
            }
        }

        public void RemovedThread()
        {
            apiThread = null;
        }
        //  API Call
        public async Task GetMessagesDetail()
        {
            // Builds the details query from the selected conversation and the current user,
            // fetches it with a cancellable request, and applies the result only when it changed.
            try
            {
                if (!await IsInternetAvailableAsync())
                    return;
                string url = PublicApiCall.PublicEndpoint.MessengerEndpointPublic.MESSENGER_MESSAGE_DETAILS + PublicAttribute.QUESTION_MARK + PublicAttribute.NOTIFICATION_ID +
                    SelectedMessage.NotificationId + PublicAttribute.AMPERSAND + PublicAttribute.USER_ID + App.CurrentUser.UserGuid + PublicAttribute.AMPERSAND +
                    PublicAttribute.IS_GROUP + SelectedMessage.IsGroupMessage + PublicAttribute.AMPERSAND + PublicAttribute.RECIPIENT_ID + SelectedMessage.SenderID;

                // Cancels the token of any earlier request still in flight, so only the newest
                // fetch holds a live token.
                if (cancellationTokenSource != null)
                {
                    cancellationTokenSource.Cancel();
                }
                
                    cancellationTokenSource = new CancellationTokenSource();
                    cancellationToken = cancellationTokenSource.Token;
                

                var messageDetailsObject = await RestService.GetCancellable(url, cancellationToken);


                if (messageDetailsObject != null)
                {
                    List<GroupMessageDetail> response = JsonConvert.DeserializeObject
                     <List<GroupMessageDetail>>
                     (CommonHelper
                     .ConvertToString(messageDetailsObject));
                    // Responses that arrive after the screen is hidden are dropped.
                    if (IsScreenShowing)
                    {
                        // CompareList, together with the count checked against PreviousCount,
                        // decides whether anything changed.
                        bool IsCountIsDifferent = CompareList(response, GroupMessagesList.ToList());
                        if ((PreviousCount != response.Count) || IsCountIsDifferent)
                        {
                            foreach (var item in response)
                            {
                                // SenderType is lowercased for every message that has one, before
                                // binding.
                                if (!string.IsNullOrWhiteSpace(item.SenderType))
                                {
                                    item.SenderType = CommonHelper.ConvertStringToLower(item.SenderType);
                                }
                            }
                            // The collection swap, scroll and loading hide run on the UI thread,
                            // while PreviousCount is recorded right after they are queued.
                            MainThread.InvokeOnMainThreadAsync(() =>
                            {
                                GroupMessagesList = new ObservableRangeCollection<GroupMessageDetail>(response);
                                
                                ScrollEvent();
                                HideLoading();
                            });
                            PreviousCount = response.Count;
                        }
                    }

                }
            }
            catch (Exception e)
            {
                HideLoading();
            }


        }

        /// <summary>
        /// Returns true, meaning different, when the lengths differ or when messages at the same
        /// index have different attachment counts. For example, two lists of 5 messages whose third
        /// items have 1 and 0 attachments give true. Text and ids are not compared, so same-sized
        /// lists with matching attachment counts count as equal.
        /// </summary>
        bool CompareList(List<GroupMessageDetail> response, List<GroupMessageDetail> groupMessageDetails)
        {
            if (response.Count == groupMessageDetails.Count)
            {
                for (var i = 0; i < response.Count; i++)
                {
                    if (response[i].AttachmentList.Count != groupMessageDetails[i].AttachmentList.Count)
                    {
                        return true;
                    }
                }
                return false;
            }
            return true;
        }

        #endregion
    }
}
