/*
 * Drives the message detail page. The constructor copies fields from the given MessageDetail,
 * chooses between HTML and link-formatted body text, and sets which sections are visible. It also
 * starts the attachment download without waiting for it. GetAttachmentList fetches the attachment
 * list, builds a local path for each attachment from its MIME type inside a temporary folder,
 * downloads it there, and records the path on the item. OpenAttachments opens that local copy.
 * ReplyMessageCommand opens the reply popup bound to the same MessageDetail, so the reply's
 * subject comes from this message's title.
 */
using RalriVio.Helpers;
using RalriVio.Models;
using RalriVio.Pages.Shared;
using RalriVio.PageModels.Shared;
using System;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;
using Newtonsoft.Json;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Networking;
using RalriVio.Pages.Parent;
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.Input;

namespace RalriVio.PageModels.Parent
{
    public class MessageDetailPageModel : BasePageModel
    {
        /// <summary>
        /// The message shown on this page. ReplyMessageCommand hands this same instance to the
        /// reply popup.
        /// </summary>
        MessageDetail messageDetail = new MessageDetail();
        public bool _showReplayButton;
        /// <summary>
        /// Folder where downloaded attachments are saved. It is set in the constructor before the
        /// download starts.
        /// </summary>
        public string storePath;

        /// <summary>
        /// Fills every bound property from the given message. The reply button is shown only for
        /// inbox messages that allow two-way communication.
        /// </summary>
        public MessageDetailPageModel(MessageDetail s) : base(false)
        {
            IsNotRootPage = true;
            PageTitle = LanguageResource.AppResources.MessageDetail;
            messageDetail = s;

            FromDetailMessage = messageDetail.From;
            TitleDetailMessage = messageDetail.Title;

            // This must come before InitializeAsync, because GetAttachmentList builds each file
            // path from storePath.
            storePath = App.Utility.CreateTempFolder("AttachmentFiles");

            // InitializeAsync is async void. It runs until its first await and then returns, so
            // the constructor carries on while attachments load, and any exception inside it is
            // not seen here.
            InitializeAsync();

            // HTML bodies are bound as raw text. Any other body goes through Constants.FormatUrls
            // into a FormattedString for URLDetails, so only one of the two properties is set.
            if (Constants.IsHtml(messageDetail.Details))
            {
                HTMLDetails = messageDetail.Details;
            }
            else
            {
                URLDetails = Constants.FormatUrls(messageDetail.Details);
            }

            StudentID = messageDetail.StudentID;
            MessageType = messageDetail.MessageType;
            NotificationDescription = messageDetail.NotificationDescription;

            ShowStudent = !string.IsNullOrEmpty(StudentID);
            ShowMessageType = !string.IsNullOrEmpty(MessageType);
            ShowDescription = !string.IsNullOrEmpty(NotificationDescription);
            // First taken from EnableTwoWayCommunication. The branch below can still turn it off.
            ShowReplayButton = messageDetail.EnableTwoWayCommunication;

            // For inbox messages the counterpart shown is the sender, and HideChat is set. For
            // other messages it is the receiver.
            if (s.IsComingFromInbox)
            {
                ToHeading = LanguageResource.AppResources.SenderName;
                To = s.CreatedByUser;
                HideChat = true;
            }
            else
            {
                ToHeading = LanguageResource.AppResources.ReceiverName;
                To = s.receiverName;
                // Messages not opened from the inbox never offer a reply, whatever
                // EnableTwoWayCommunication says.
                ShowReplayButton = false;
            }
        }

        public async void InitializeAsync()
        {
            await init(messageDetail.NotifID, messageDetail.DistrictGuid);
        }

        /// <summary>
        /// Loads the attachments, then waits one more second before the task completes.
        /// </summary>
        public async Task init(int id, Guid districtID)
        {
            await GetAttachmentList(id, districtID);
           await Task.Delay(1000);
        }

        public bool HideChat
        {
            get => _hideChat;
            set
            {
                _hideChat = value;
                onPropChange("HideChat");
            }
        }

        public bool ShowReplayButton
        {
            get => _showReplayButton;
            set
            {
                _showReplayButton = value;
                onPropChange("ShowReplayButton");
            }
        }

        private string _fromDetailMessage;

        public string FromDetailMessage
        {
            get => _fromDetailMessage;
            set
            {
                _fromDetailMessage = value;
                onPropChange("FromDetailMessage");
            }
        }

        private string _titleDetailMessage;
        private FormattedString _uRLDetails;
        private string _hTMLDetails;
        private bool _hideChat;
        private string _studentID;
        private string _messageType;
        private string _notificationDescription;
        private bool _showStudent;
        private bool _showMessageType;
        private bool _showDescription;

        public string TitleDetailMessage
        {
            get => _titleDetailMessage;
            set
            {
                _titleDetailMessage = value;
                onPropChange("TitleDetailMessage");
            }
        }

        private string _bodyDetailMessage;

        public string BodyDetailMessage
        {
            get => _bodyDetailMessage;
            set
            {
                _bodyDetailMessage = value;
                onPropChange("BodyDetailMessage");
            }
        }

        public FormattedString URLDetails
        {
            get => _uRLDetails;
            set
            {
                _uRLDetails = value;
                onPropChange("URLDetails");
            }
        }
        public string HTMLDetails
        {
            get => _hTMLDetails;
            set
            {
                _hTMLDetails = value;
                onPropChange("HTMLDetails");
            }
        }
        public string StudentID
        {
            get => _studentID;
            set
            {
                _studentID = value;
                onPropChange("StudentID");
            }
        }

        public string MessageType
        {
            get => _messageType;
            set
            {
                _messageType = value;
                onPropChange("MessageType");
            }
        }

        public string NotificationDescription
        {
            get => _notificationDescription;
            set
            {
                _notificationDescription = value;
                onPropChange("NotificationDescription");
            }
        }

        public bool ShowStudent
        {
            get => _showStudent;
            set
            {
                _showStudent = value;
                onPropChange("ShowStudent");
            }
        }

        public bool ShowMessageType
        {
            get => _showMessageType;
            set
            {
                _showMessageType = value;
                onPropChange("ShowMessageType");
            }
        }

        public bool ShowDescription
        {
            get => _showDescription;
            set
            {
                _showDescription = value;
                onPropChange("ShowDescription");
            }
        }

        /// <summary>
        /// These plain properties raise no change notification. They are set only in the
        /// constructor, before the page reads them.
        /// </summary>
        public string To { get; set; }
        public string ToHeading { get; set; }

        private ObservableCollection<NotificationAttachmentMobile> _attachments;
        public ObservableCollection<NotificationAttachmentMobile> Attachments
        {
            get => _attachments;
            set
            {
                _attachments = value;
                onPropChange("Attachments");
            }
        }

        /// <summary>
        /// Loads the attachment list for a notification and downloads each file one after another.
        /// It sets FilePath on items whose download succeeds. If there is no connection, it returns
        /// without touching Attachments.
        /// </summary>
        public async Task GetAttachmentList(int NotificationID, Guid districtGuid)
        {
            try
            {
                bool isInternet = await IsInternetAvailableAsync();

                if (!isInternet)
                    return;

                ShowLoading();

                string response = await PublicApiCall.AccountApiCallPublic.Get().GetNotificationsAttachmentsByNotificationId(CommonHelper.ConvertToString(NotificationID));

                // A null response leaves Attachments as it was, which is null on first load.
                if (response != null)
                {
                    Attachments = JsonConvert.DeserializeObject<ObservableCollection<NotificationAttachmentMobile>>(response);

                    foreach (var notificationAttachmentMobile in Attachments)
                    {
                        string mimeType = notificationAttachmentMobile.MIMEType;
                        string FileLocalLocation = string.Empty;
                        string attachmentName = notificationAttachmentMobile.FileName;

                        // When the server gives no MIME type, RTF is inferred from ".rtf"
                        // appearing in the FileName or FileTitle. Other types stay empty and match
                        // no case below.
                        if (string.IsNullOrEmpty(mimeType))
                        {
                            if (attachmentName.Contains(".rtf") || notificationAttachmentMobile.FileTitle.Contains(".rtf"))
                                mimeType = "application/rtf";
                        }

                        // Local files are named by attachment id. Example: id 57 with "image/png"
                        // is saved as "57.png" in storePath.
                        string name = CommonHelper.ConvertToString(notificationAttachmentMobile.NotificationAttachmentId);
                        // A MIME type not listed here leaves FileLocalLocation empty. The download
                        // below is still called, but FilePath is not set.
                        switch (mimeType)
                        {
                            case "application/pdf":
                                {
                                    FileLocalLocation = App.Utility.GetFilePathFromFolderPathAndFileName(storePath, name + ".pdf");
                                    break;
                                }
                            case "image/jpeg":
                                {
                                    FileLocalLocation = App.Utility.GetFilePathFromFolderPathAndFileName(storePath, name + ".jpeg");
                                    break;
                                }
                            case "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet":
                                {
                                    FileLocalLocation = App.Utility.GetFilePathFromFolderPathAndFileName(storePath, name + ".xlsx");
                                    break;
                                }
                            case "application/vnd.openxmlformats-officedocument.wordprocessingml.document":
                                {
                                    FileLocalLocation = App.Utility.GetFilePathFromFolderPathAndFileName(storePath, name + ".docx");
                                    break;
                                }
                            case "application/msword":
                                {
                                    FileLocalLocation = App.Utility.GetFilePathFromFolderPathAndFileName(storePath, name + ".doc");
                                    break;
                                }
                            case "text/plain":
                                {
                                    FileLocalLocation = App.Utility.GetFilePathFromFolderPathAndFileName(storePath, name + ".txt");
                                    break;
                                }
                            case "image/gif":
                                {
                                    FileLocalLocation = App.Utility.GetFilePathFromFolderPathAndFileName(storePath, name + ".gif");
                                    break;
                                }

                            case "image/png":
                                {
                                    FileLocalLocation = App.Utility.GetFilePathFromFolderPathAndFileName(storePath, name + ".png");
                                    break;
                                }

                            case "application/zip":
                                {
                                    FileLocalLocation = App.Utility.GetFilePathFromFolderPathAndFileName(storePath, name + ".zip");
                                    break;
                                }
                            case "text/html":
                                {
                                    FileLocalLocation = App.Utility.GetFilePathFromFolderPathAndFileName(storePath, name + ".html");
                                    break;
                                }
                            case "application/vnd.ms-word.document.macroEnabled.12":
                                {
                                    FileLocalLocation = App.Utility.GetFilePathFromFolderPathAndFileName(storePath, name + ".docm");
                                    break;
                                }
                            case "application/vnd.ms-excel.sheet.macroEnabled.12":
                                {
                                    FileLocalLocation = App.Utility.GetFilePathFromFolderPathAndFileName(storePath, name + ".xlsm");
                                    break;
                                }
                            case "application/rtf":
                                {
                                    FileLocalLocation = App.Utility.GetFilePathFromFolderPathAndFileName(storePath, name + ".rtf");
                                    break;
                                }
                            case "application/vnd.ms-excel":
                                {
                                    FileLocalLocation = App.Utility.GetFilePathFromFolderPathAndFileName(storePath, name + ".xls");
                                    break;
                                }
                        }

                        // The indicator is shown again before each download in the loop.
                        ShowLoading();
                        // The server request uses the notification id and the server-side
                        // FileName. The local name uses the attachment id instead.
                        bool downloadResult = await
                            PublicApiCall.AccountApiCallPublic.Get().GetnotificationAttachment(CommonHelper.ConvertToString(notificationAttachmentMobile.NotificationID),
                            notificationAttachmentMobile.FileName, CommonHelper.ConvertToString(districtGuid), FileLocalLocation);

                        // FilePath is set only when the download reports success and a local path
                        // was mapped.
                        if (downloadResult && !string.IsNullOrEmpty(FileLocalLocation))
                        {
                            notificationAttachmentMobile.FilePath = FileLocalLocation;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // A failure stops the loop. Attachments already handled keep their FilePath, and
                // the rest keep whatever the list response gave them.
                HideLoading();
            }

            // Runs after both a normal finish and the catch, so the indicator is hidden on every
            // path.
            HideLoading();
        }

        private Command _openAttachments;
        public Command OpenAttachments
        {
            // The command parameter is cast to NotificationAttachmentMobile, and its FilePath, as
            // left by GetAttachmentList, is passed to Constants.OpenFile.
            get => _openAttachments ?? (_openAttachments = new Command<object>(async (e) =>
            {
                var att = e as NotificationAttachmentMobile;
                Constants.OpenFile(att.FilePath, att.FileName, false);
            }));
        }

        private Command _replyMessageCommand;
        public Command ReplyMessageCommand
        {
            // Checks the connection before opening the reply popup, so no popup appears while
            // offline.
            get => _replyMessageCommand ?? (_replyMessageCommand = new Command<object>(async (e) =>
            {
                bool isInternet = await IsInternetAvailableAsync();
                if (!isInternet)
                    return;

                InboxReplyPopupPage inboxReplyPopupPage = new RalriVio.Pages.Parent.InboxReplyPopupPage();
                // The popup model gets this page's messageDetail, so its Validate and SendMessage
                // use this message's Title, NotifID and DistrictGuid.
                inboxReplyPopupPage.BindingContext = new InboxReplyPopupPageModel
                {
                    SelectedMessage = messageDetail,
                };

                Microsoft.Maui.Controls.Application.Current.MainPage.ShowPopup(inboxReplyPopupPage);
            }));
        }


    }
}
