/*
 * Fetches a notification's attachments from the coach API and downloads each one into a temporary
 * "AttachmentFiles" folder, naming the local file from the attachment id plus an extension chosen
 * by MIME type. OpenMessage uses that list for the message in PendingMessage, then pushes the
 * message page on the main thread. The injury reference loaders fill the shared
 * InjuryRefDetailsPro and InjuryRefDetails properties for a district. Most methods catch their own
 * exceptions and log them through GlobalLog under a key built from NewRelicConstant.App, DOT and a
 * per-method constant.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Maui.Core;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls.Shapes;
using NewRelic.MAUI.Plugin;
using Newtonsoft.Json;
using LorvaRel.Objects;
using RalriVio.CoachApiCall;
using RalriVio.CoachApiCall.CoachEndpoints;
using RalriVio.Helpers;
using RalriVio.Interfaces;
using RalriVio.Models;
using Microsoft.Maui.Controls.PlatformConfiguration;
using System.Threading.Tasks;
using Microsoft.Maui.Controls.Compatibility;

namespace RalriVio;

public partial class App : Application
{
    /// <summary>
    /// Returns the deserialized attachment list. FilePath is set only on items whose MIME type maps
    /// to an extension and whose download reports success. A null API response yields the empty
    /// collection created first. Any exception yields a new empty collection, including a "null"
    /// JSON body, which leaves resultList null and makes the loop throw. The loading indicator
    /// shown here is hidden on both the normal and the exception path.
    /// </summary>
    public static async Task<ObservableCollection<NotificationAttachmentMobile>> GetAttachmentList(int NotificationID, Guid districtGuid)
    {
        var resultList = new ObservableCollection<NotificationAttachmentMobile>();

        try
        {
            string storePath = Utility.CreateTempFolder("AttachmentFiles");
            ShowLoading();

            var response = await NotificationApiCallCoach.Get().GetNotificationAttachmentList(CommonHelper.ConvertToString(NotificationID));
            if (response != null)
            {
                resultList = JsonConvert.DeserializeObject<ObservableCollection<NotificationAttachmentMobile>>(CommonHelper.ConvertToString(response));

                foreach (var item in resultList)
                {
                    var contentType = item.MIMEType;
                    string FileLocalLocation = string.Empty;
                    string attachmentFileName = item.FileName;

                    // Only RTF is inferred when the MIME type is missing. For example, FileName
                    // "plan.rtf" with an empty MIMEType becomes "application/rtf". FileTitle is
                    // checked only when FileName lacks ".rtf".
                    if (string.IsNullOrEmpty(contentType))
                    {
                        if (attachmentFileName.Contains(".rtf") || item.FileTitle.Contains(".rtf"))
                        {
                            contentType = "application/rtf";
                        }
                    }

                    // The local name is always the attachment id plus an extension, never the
                    // server file name. For example, id 42 with "image/png" gives storePath
                    // combined with "42.png". A type not listed leaves FileLocalLocation empty.
                    switch (contentType)
                    {
                        case "application/pdf":
                            FileLocalLocation = Utility.GetFilePathFromFolderPathAndFileName(storePath, CommonHelper.ConvertToString(item.NotificationAttachmentId) + ".pdf");
                            break;
                        // "image/jpeg" and "image/jpg" keep their own extensions, so the same id
                        // can map to either "42.jpeg" or "42.jpg".
                        case "image/jpeg":
                            FileLocalLocation = Utility.GetFilePathFromFolderPathAndFileName(storePath, CommonHelper.ConvertToString(item.NotificationAttachmentId) + ".jpeg");
                            break;
                        case "image/jpg":
                            FileLocalLocation = Utility.GetFilePathFromFolderPathAndFileName(storePath, CommonHelper.ConvertToString(item.NotificationAttachmentId) + ".jpg");
                            break;
                        case "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet":
                            FileLocalLocation = Utility.GetFilePathFromFolderPathAndFileName(storePath, CommonHelper.ConvertToString(item.NotificationAttachmentId) + ".xlsx");
                            break;
                        case "application/vnd.openxmlformats-officedocument.wordprocessingml.document":
                            FileLocalLocation = Utility.GetFilePathFromFolderPathAndFileName(storePath, CommonHelper.ConvertToString(item.NotificationAttachmentId) + ".docx");
                            break;
                        case "application/msword":
                            FileLocalLocation = Utility.GetFilePathFromFolderPathAndFileName(storePath, CommonHelper.ConvertToString(item.NotificationAttachmentId) + ".doc");
                            break;
                        case "text/plain":
                            FileLocalLocation = Utility.GetFilePathFromFolderPathAndFileName(storePath, CommonHelper.ConvertToString(item.NotificationAttachmentId) + ".txt");
                            break;
                        case "image/gif":
                            FileLocalLocation = Utility.GetFilePathFromFolderPathAndFileName(storePath, CommonHelper.ConvertToString(item.NotificationAttachmentId) + ".gif");
                            break;
                        case "image/png":
                            FileLocalLocation = Utility.GetFilePathFromFolderPathAndFileName(storePath, CommonHelper.ConvertToString(item.NotificationAttachmentId) + ".png");
                            break;
                        case "application/zip":
                            FileLocalLocation = Utility.GetFilePathFromFolderPathAndFileName(storePath, CommonHelper.ConvertToString(item.NotificationAttachmentId) + ".zip");
                            break;
                        case "text/html":
                            FileLocalLocation = Utility.GetFilePathFromFolderPathAndFileName(storePath, CommonHelper.ConvertToString(item.NotificationAttachmentId) + ".html");
                            break;
                        case "application/vnd.ms-word.document.macroEnabled.12":
                            FileLocalLocation = Utility.GetFilePathFromFolderPathAndFileName(storePath, CommonHelper.ConvertToString(item.NotificationAttachmentId) + ".docm");
                            break;
                        case "application/vnd.ms-excel.sheet.macroEnabled.12":
                            FileLocalLocation = Utility.GetFilePathFromFolderPathAndFileName(storePath, CommonHelper.ConvertToString(item.NotificationAttachmentId) + ".xlsm");
                            break;
                        case "application/rtf":
                            FileLocalLocation = Utility.GetFilePathFromFolderPathAndFileName(storePath, CommonHelper.ConvertToString(item.NotificationAttachmentId) + ".rtf");
                            break;
                        case "application/vnd.ms-excel":
                            FileLocalLocation = Utility.GetFilePathFromFolderPathAndFileName(storePath, CommonHelper.ConvertToString(item.NotificationAttachmentId) + ".xls");
                            break;
                    }

                    // The download is keyed by the item's own NotificationID and server FileName,
                    // and writes to FileLocalLocation. It runs even when FileLocalLocation is
                    // empty.
                    var resultDownload = await NotificationApiCallCoach.Get().GetAttachments(CommonHelper.ConvertToString(item.NotificationID), item.FileName, FileLocalLocation);
                    if (resultDownload)
                    {
                        // This guard keeps FilePath unset for unmapped types even if the download
                        // call reports success.
                        if (!string.IsNullOrEmpty(FileLocalLocation))
                        {
                            item.FilePath = FileLocalLocation;
                        }
                    }
                }
            }
         
        }
        catch (Exception ex)
        {
            // HideLoading is called here because the return below skips the HideLoading after the
            // try block.
            HideLoading();
             GlobalLog(ex, NewRelicConstant.App + NewRelicConstant.DOT + NewRelicConstant.GET_ATTACHMENT_LIST);
            return new ObservableCollection<NotificationAttachmentMobile>();
        }
        HideLoading();
        return resultList;
    }
    /// <summary>
    /// Expects PendingMessage to be set before it is called, and returns without doing anything
    /// when it is null. Attachments are fetched and assigned before navigation starts, so the
    /// downloads finish before the page is pushed. Exceptions are logged, not rethrown.
    /// </summary>
    public static async Task OpenMessage(int NotificationID, Guid districtGuid)
    {
        try
        {
            if (PendingMessage == null)
            {
                return;
            }

            var message = PendingMessage;
            var attachments = await GetAttachmentList(NotificationID, districtGuid);
            message.Attachments = attachments;
            // Pushing a page touches the UI, and after the await above this code may be running
            // off the main thread, so navigation is marshalled to it.
            MainThread.InvokeOnMainThreadAsync(async () =>
            {
                await Current.MainPage.Navigation.PushAsync(new Pages.Coach.MessagePage());
            });
        }
        catch (Exception ex)
        {
            GlobalLog(ex, NewRelicConstant.App + NewRelicConstant.DOT + NewRelicConstant.OPEN_MESSAGE);
        }
    }

    public static async Task LaunchVideoCall(string roomID, int totalCount, string agoraJoinToken, string districtIdOfChat)
    {

        MainThread.InvokeOnMainThreadAsync(async () =>
        {
        });
    }

    public static async Task SendVideoCallVoIPForEndingCall(string myVoIPToken, string CallUUID, string districtIdOfChat)
    {
    }

    /// <summary>
    /// Unlike the other methods here, this one has no try/catch, so exceptions from the API call
    /// reach the caller.
    /// </summary>
    public static async Task UpdateVideoCallEndTime(Guid chatId, string districtIdOfChat)
    {
        await NotificationApiCallCoach.Get().UpdateVideoCallEndTime(chatId, districtIdOfChat);
    }


    /// <summary>
    /// A null districtId is sent as the string form of Guid.Empty. InjuryRefDetailsPro is replaced
    /// only when the API returns a non-null result. On a null result or an exception, the previous
    /// value stays.
    /// </summary>
    public static async Task GetInjuryRefDetailsPro(Guid? districtId = null)
    {
        try
        {
            string districtIdAsString = districtId != null ? CommonHelper.ConvertToString((Guid)districtId) : CommonHelper.ConvertToString(Guid.Empty);

            var result = await AthleteApiCallCoach.Get().GetInjuryRefDetailsPro(districtIdAsString);
            if (result != null)
            {
                // With these settings, null and default values in the JSON are assigned to the
                // model's properties instead of being skipped.
                var serializerSettings = new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Include,
                    DefaultValueHandling = DefaultValueHandling.Include
                };

                InjuryRefDetailsPro = (List<RalriVio.Models.InjuryRefDetail>)(JsonConvert.DeserializeObject<List<RalriVio.Models.InjuryRefDetail>>(CommonHelper.ConvertToString(result), serializerSettings));
            }       
        }
        catch (Exception ex)
        {
            GlobalLog(ex, NewRelicConstant.App + NewRelicConstant.DOT + NewRelicConstant.GET_INJURY_REF_DETAILS_PRO);
        }
    }


    /// <summary>
    /// Follows the same steps as GetInjuryRefDetailsPro, including the Guid.Empty fallback and
    /// keeping the previous value on failure. It deserializes into the LorvaRel.Objects model with
    /// default serializer settings and stores the result in InjuryRefDetails.
    /// </summary>
    public static async Task GetInjuryRefDetails(Guid? districtId = null)
    {
        try
        {
            string districtIdAsString = districtId != null ? CommonHelper.ConvertToString((Guid)districtId) : CommonHelper.ConvertToString(Guid.Empty);

            var result = await AthleteApiCallCoach.Get().GetInjuryRefDetails(districtIdAsString);
            if (result != null)
            {
                InjuryRefDetails = (IEnumerable<LorvaRel.Objects.InjuryRefDetail>)(JsonConvert.DeserializeObject<IEnumerable<LorvaRel.Objects.InjuryRefDetail>>(CommonHelper.ConvertToString(result)));
            }
        }
        catch (Exception ex)
        {
            GlobalLog(ex, NewRelicConstant.App + NewRelicConstant.DOT + NewRelicConstant.GET_INJURY_REF_DETAILS);
        }
    }
}
