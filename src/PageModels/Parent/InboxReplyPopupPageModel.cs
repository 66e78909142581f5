/*
 * Backs the reply popup: it holds the message being answered, the reply text and at most one
 * attachment picked from the device. ChooseFile reads the picked file, tries to compress jpg and
 * png images, and checks the size against the FileSize limit. It then records the outcome in
 * FileIcon, FileName and AttachmentFile. SendMessage checks connectivity, runs Validate, posts the
 * reply as JSON and, if the server returns a numeric id, uploads AttachmentFile in a second
 * request tied to that id. SelectedMessage must be set before SendMessage runs, because Validate
 * takes the subject from its Title.
 */
using RalriVio.Helpers;
using RalriVio.Models;
using RalriVio.Pages.Shared;
using RalriVio.PageModels.Shared;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;
using Action = System.Action;
using CommunityToolkit.Maui.Views;
using RalriVio.Pages.Parent;
using Application = Microsoft.Maui.Controls.Application;

namespace RalriVio.PageModels.Parent
{
    public class InboxReplyPopupPageModel : BasePageModel
    {
      public InboxReplyPopupPage inboxReplyPopupPage;
        private MessageDetail selectedMessage;
        public MessageDetail SelectedMessage
        {
            // The getter never returns null: on first read it creates and keeps an empty
            // MessageDetail.
            get => selectedMessage ?? (selectedMessage = new MessageDetail());
            set
            {

                selectedMessage = value;
                onPropChange("SelectedMessage");
            }
        }
        private byte[] bytes;
        private string _message;
        public string Message
        {
            get => _message;
            set
            {
                _message = value;
                // The alert shows on every assignment once the text reaches 100 characters, so
                // typing past the limit shows it again each time. The value is stored in full and
                // is not trimmed.
                if (_message.Length >= 100)
                {
                    Application.Current.MainPage.DisplayAlert("", LanguageResource.AppResources.CharacterLimitMessageX, LanguageResource.AppResources.Ok);
                }
                onPropChange("Message");
            }
        }
        private string _subject;
        public string Subject
        {
            get => _subject;
            set
            {
                _subject = value;
                onPropChange("Subject");
            }
        }
        private string _fileIcon;
        public string FileIcon
        {
            get => _fileIcon;
            set
            {
                _fileIcon = value;
                onPropChange("FileIcon");
            }
        }
        private string _fileName;
        public string FileName
        {
            get => _fileName;
            set
            {
                _fileName = value;
                onPropChange("FileName");
            }
        }
        public byte[] AttachmentFile { get; set; }
        /// <summary>
        /// Size limit in megabytes. ChooseFile compares it against the byte count divided by 1024 ×
        /// 1024.
        /// </summary>
        public double FileSize = 10;



        public InboxReplyPopupPageModel() : base(true)
        {
        }

        private Command _chooseFileCommand;
        public Command ChooseFileCommand => _chooseFileCommand ??
                  new Command(() =>
                  {
                      ChooseFile();
                  });

        /// <summary>
        /// Picks one file and either accepts it into AttachmentFile or rejects it for size. Each
        /// run replaces the previous choice, so at most one attachment is held.
        /// </summary>
        private async void ChooseFile()
        {
            try
            {
                var filePath = await FilePicker.PickAsync();
                // A cancelled picker returns null, which leaves the current attachment state
                // unchanged.
                if (filePath == null) return;

                var sFileData = File.ReadAllBytes(filePath.FullPath);
                var sFileName = filePath.FileName;
                byte[] compressedImage = null;

                // The match is on the name's ending and ignores case, so "photo.JPG" matches.
                // "photo.jpeg" ends in "jpeg" and goes to the uncompressed branch.
                if (sFileName.EndsWith("jpg", StringComparison.OrdinalIgnoreCase) || sFileName.EndsWith("png", StringComparison.OrdinalIgnoreCase))
                {
                    if (sFileData != null)
                    {
                        // If compression returns null, the original bytes are used, so the size
                        // check always has data to measure.
                        compressedImage = Constants.CompressImage(filePath.FullPath);

                        if (compressedImage == null)
                            compressedImage = sFileData;
                    }

                    // Example: a 12,582,912-byte result gives 12,582,912 / 1,048,576 = 12.0 MB,
                    // which is over 10, so the file is rejected. A result of 5,242,880 bytes gives
                    // 5.0 MB and is accepted.
                    if (CommonHelper.ConvertToDouble(compressedImage.Length / (1024f * 1024f)) > FileSize)
                    {
                        // A rejected file still shows its name with the rejection icon. The empty
                        // array makes SendMessage skip the upload, because it requires a length
                        // above zero.
                        FileIcon = "X_Del.png";
                        FileName = sFileName;
                        AttachmentFile = new byte[0];

                        await Application.Current.MainPage.DisplayAlert("", $"{LanguageResource.AppResources.FileSizeIsGreaterThan}{FileSize}{LanguageResource.AppResources.MB}", LanguageResource.AppResources.Ok);
                        return;
                    }

                    FileIcon = "green_check.png";
                    FileName = sFileName;
                    AttachmentFile = compressedImage;
                }
                else
                {
                    // Files that are not jpg or png are measured and kept as read, with no
                    // compression.
                    if ((sFileData.Length / (1024f * 1024f)) > FileSize)
                    {
                        FileIcon = "X_Del.png";
                        FileName = sFileName;
                        AttachmentFile = new byte[0];

                        await Application.Current.MainPage.DisplayAlert("", $"{LanguageResource.AppResources.FileSizeIsGreaterThan}{FileSize}{LanguageResource.AppResources.MB}", LanguageResource.AppResources.Ok);
                        return;
                    }

                    FileIcon = "green_check.png";
                    FileName = sFileName;
                    AttachmentFile = sFileData;
                }
            }
            catch (Exception ex)
            {
                // Any failure while picking or reading is shown to the user and logged. The
                // attachment fields keep whatever they held before the failure.
                await Application.Current.MainPage.DisplayAlert("", ex.Message, LanguageResource.AppResources.Ok);
                App.GlobalLog(ex, NewRelicConstant.INBOX_REPLY_POPUP_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.CHOOSE_FILE_COMMAND);
            }
        }
        private Command _closePopupCommand;

        public Command ClosePopupCommand => _closePopupCommand ??
                  new Command(() =>
                  {
                      ClosePopup();
                  });

        private async void ClosePopup()
        {
        }


        /// <summary>
        /// Sends the reply in two steps: first the text, then the attachment if there is one. The
        /// loading indicator is shown only after validation passes. Without internet the method
        /// returns quietly.
        /// </summary>
        public async Task SendMessage()
        {
            try
            {
                bool isInternet = await IsInternetAvailableAsync();

                if (!isInternet)
                    return;

                // Validate runs first and overwrites Subject with the message's Title, so the
                // subject sent is always the original title.
                if (Validate() && SelectedMessage != null)
                {
                    ShowLoading();
                    // The district and parent ids are sent as strings, and the reply is tied to
                    // the original message through its NotifID.
                    string s = JsonConvert.SerializeObject(new SendReplyToCoach { body = Message, subject = Subject, DistrictGUID = CommonHelper.ConvertToString(SelectedMessage.DistrictGuid), NotificationId = SelectedMessage.NotifID, ParentId = CommonHelper.ConvertToString(App.CurrentUser.UserGuid) });
                    string s1 = await PublicApiCall.AccountApiCallPublic.Get().SendReplyToCoach(s);

                    // The server's answer counts as success only if it parses as an integer. That
                    // integer is the new reply's id and is used for the attachment upload.
                    if (int.TryParse(s1, out _))
                    {
                        int result = CommonHelper.ConvertToInteger(s1);
                        if (AttachmentFile != null && AttachmentFile.Length > 0)
                        {
                            // The attachment goes to a separate endpoint, keyed by the id just
                            // returned, with the same district.
                            string s2 = await RestService.PostAttachment($"Account/SendReplyToCoachAttachment?NotificationId={result}&DistrictGUID={SelectedMessage.DistrictGuid}", AttachmentFile, FileName);

                            // Success is recognised only by the text "Record Inserted" in the
                            // response. Any other response text is shown to the user as the error
                            // message.
                            if (CommonHelper.ConvertToString(s2).Contains("Record Inserted"))
                            {
                                HideLoading();
                                await Application.Current.MainPage.DisplayAlert(LanguageResource.AppResources.Success,LanguageResource.AppResources.ReplySentMessage, 
                                    CommonHelper.ConvertStringToUpper("ok"));
                            }
                            else
                            {
                                HideLoading();
                                await Application.Current.MainPage.DisplayAlert("Error", s2, CommonHelper.ConvertStringToUpper("ok"));
                            }
                        }
                        else
                        {  
                            HideLoading();
                            await Application.Current.MainPage.DisplayAlert(LanguageResource.AppResources.Success,LanguageResource.AppResources.ReplySentMessage,
                              CommonHelper.ConvertStringToUpper("ok"));
                        }
                    }
                    else
                    {
                        HideLoading();
                        await Application.Current.MainPage.DisplayAlert("", LanguageResource.AppResources.ErrorOccurredMessage,
                            LanguageResource.AppResources.Ok);
                    }

                    // Every branch above already hides the indicator, so this call is a final
                    // guard after the alerts close.
                    HideLoading();
                }
            }
            catch (Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert("Error", ex.Message, LanguageResource.AppResources.Ok);
                App.GlobalLog(ex, NewRelicConstant.INBOX_REPLY_POPUP_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.SEND_MESSAGE);
                HideLoading();
            }
        }

        /// <summary>
        /// Returns true only when both Message and Subject are non-empty. Alerts are queued on the
        /// main thread and are not awaited, so the method returns before they appear.
        /// </summary>
        private bool Validate()
        {
            try
            {
                bool isSuccess = false;
                bool isSubject = false;
                bool isMessage = false;

                // Subject is always reset from the selected message's title, so any value set on
                // Subject beforehand is lost.
                Subject = SelectedMessage.Title;

                // If both are empty, one combined alert is shown. Otherwise a separate alert is
                // shown for whichever one is missing.
                if (string.IsNullOrEmpty(Message)
                    && string.IsNullOrEmpty(Subject))
                {
                    isSuccess = false;
                    MainThread.InvokeOnMainThreadAsync(async () =>
                    {
                        AlertAsync(LanguageResource.AppResources.PleaseEnterSubjectAndMessage);
                    });
                }
                else
                {
                    isSuccess = true;

                    // Message validation
                    if (!string.IsNullOrEmpty(Message))
                    {
                        isMessage = true;
                    }
                    else
                    {
                        isMessage = false;
                        MainThread.InvokeOnMainThreadAsync(() =>
                        {
                            AlertAsync(LanguageResource.AppResources.PleaseEnterMessage);
                        });
                    }

                    // Subject validation
                    if (!string.IsNullOrEmpty(Subject))
                    {
                        isSubject = true;
                    }
                    else
                    {
                        isSubject = false;
                        MainThread.InvokeOnMainThreadAsync(() =>
                        {
                            AlertAsync(LanguageResource.AppResources.PleaseEnterSubject);
                        });


                    }
                }

                // Example: with a title but no message, isSuccess is true and isMessage is false,
                // so the result is false.
                return isMessage && isSuccess && isSubject;
            }
            catch (Exception e)
            {
                App.GlobalLog(e, NewRelicConstant.INBOX_REPLY_POPUP_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.VALIDATE);
            }
            return false;
        }
    }
}
