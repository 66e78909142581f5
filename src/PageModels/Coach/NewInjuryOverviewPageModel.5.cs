using System;
using System.Threading.Tasks;
using Acr.UserDialogs;
using System.Linq.Expressions;
using LorvaRel.Objects;
using Microsoft.Maui.Controls;
using LorvaRel.Objects.Enums;
using SkiaSharp;
using Plugin.Media.Abstractions;
using RalriVio.Pages;
using RalriVio.Pages.Coach;
using System.Collections.ObjectModel;
using PdfSharpCore.Pdf;
using PdfSharpCore.Drawing;
using System.IO;
using Microsoft.Maui.Graphics;
using FFImageLoading.Maui;
using Microsoft.Maui.ApplicationModel;
using RestSharp;
using RalriVio.PageModels.Shared;
using RalriVio.Helpers;
using RalriVio.Models;
using RalriVio.Controls;
using RalriVio.LanguageResource;
using Microsoft.Maui.Storage;
using Newtonsoft.Json;

namespace RalriVio.PageModels.Coach;

public partial class NewInjuryOverviewPageModel : BasePageModel
{
    #region Public Method

    #region SaveCoachesNotes
    /// <summary>
    /// Sends a single note wrapped in a list, since the request body expects a collection. Returns
    /// false when the API answers "Error" or when any exception is thrown, so callers only need the
    /// bool.
    /// </summary>
    public async Task<bool> SaveCoachesNotes(CoachNote e)
    {
        try
        {
            ObservableCollection<InjuryNote> list = new ObservableCollection<InjuryNote>();
            var note = e;
            // The date, user and injury are filled in here, overwriting any values on the note
            // passed in.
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
    public bool InjuryMessagesVisible
    {
        get => _injuryMessagesVisible;
        set
        {
            _injuryMessagesVisible = value;
            onPropChange(nameof(InjuryMessagesVisible));
        }
    }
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
    /// Loads the threads for this injury and prepares their display text. The first argument 2 is
    /// passed to the API as it stands. When the response is null, the lists are left as they were.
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
                    // Threads whose last message is unread get a marker image; read ones get an
                    // empty string, which shows no image.
                    var img = item.IsLastMessageRead ? string.Empty : "UnreadCircle.png";
                    item.UnreadIcon = img;
                    string str = string.Empty;
                    foreach (var item1 in item.Recipients)
                    {
                        str = str + item1.RecipientName + ", ";
                    }
                    // The trailing ", " is two characters but str.Length - 3 drops three, so the
                    // last recipient name also loses its final letter; an empty Recipients list
                    // leaves str empty and Substring then throws, which the catch logs.
                    str = str.Length <= TruncateThreshold ? str.Substring(StartIndex, str.Length - 3) : str.Substring(StartIndex, MaxDisplayLength) + "...";
                    item.DisplayMessageRecipients = str;
                    // The server sends "No Injury Attached" as the link text for threads with no
                    // injury, so only the name is shown; otherwise the header reads as "Name:
                    // info".
                    if (CommonHelper.AreStringsEqual(item.LinkInfo, "No Injury Attached"))
                        item.DisplayMessageHeader = item.LinkFullName;
                    else
                        item.DisplayMessageHeader = item.LinkFullName + ": " + item.LinkInfo;
                }
                ChatHistoryItemsource = items;
                // Both properties point to one collection, so filtering that replaces
                // FilteredItemsource does not lose the full list.
                FilteredItemsource = ChatHistoryItemsource;
            }



        }
        catch (Exception ex)
        {
            // Hides any loading indicator still shown, so a failed load does not leave the page
            // blocked.
            HideLoading();
            App.GlobalLog(ex, NewRelicConstant.NEW_INJURY_OVERVIEW_PAGEMODEL + NewRelicConstant.DOT+ NewRelicConstant.GET_CHAT_HISTORY);

        }
    }
    #endregion
    #endregion
    #region Commands  

    public Command TapCommand => _tapCommand ??
        (_tapCommand = new Command(async (e) =>
        {
            try
            {
                // Clearing the selection lets the same thread be tapped again after returning from
                // the chat page.
                SelectedChat = null;
                ChatHistoryCell chatCell = e as ChatHistoryCell;
                // Athlete-linked threads pass a null link id, so the chat page treats them as the
                // athlete thread rather than an injury link.
                var cpage = new ChatPageModel(chatCell.AthleteGUID, chatCell.DistrictId,
                    chatCell.LinkType == ChatLinkType.Athlete ? null : CommonHelper.ConvertToString(chatCell.LinkId),
                    chatCell.HaveParentalConsent, chatCell.HealthActionTaken, CommonHelper.ConvertToString(chatCell.ChatId));
                var cp = new ChatPage { BindingContext = cpage };
                cp.Appearing += (sender, ev) => cpage.OnAppearing();
                // This callback is set before GetChatHistory so scrolling requested during that
                // load can reach the list; it is assigned again afterwards on the same object, so
                // both assignments point to the same list.
                cpage.ScrollToLast = (int lastRowIndex) =>
                {
                    (cp.FindByName(ChatLV) as CustomListView).NativeScrollToLast?.Invoke(lastRowIndex);
                };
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
    /// <summary>
    /// Created lazily and then reused, so the picture taken or chosen stays available to the upload
    /// page.
    /// </summary>
    CameraHelper CamService { get { return _camera ?? (_camera = new CameraHelper()); } }

    #region Add File Command

    public Command AddInjuryFileCommand => _addInjuryFileCommand ??
        (_addInjuryFileCommand = new Command(async () =>
        {
            try
            {
                // Returns early unless permissions are granted, so the camera and gallery are
                // never opened without them.
                if (!await CheckCameraAndPhotoPermission())
                    return;
                var action = await UserDialogs.Instance.ActionSheetAsync
                    (AppResources.PleaseChooseAnOptionBelow, AppResources.Cancel, null, null,
                    new string[] { AppResources.TakePhoto, AppResources.ChooseFromGallery });
                // The action sheet shows localized labels; mapping them back to English keeps the
                // case labels below matching in every language. A cancelled sheet matches no case
                // and does nothing.
                action = ChangeSelectionToEnglish(action);
                switch (action)
                {
                    case "Take Photo":
                        // iOS uses its own capture call; both paths hand the same CameraHelper to
                        // the upload page so it can read the captured image.
                        if (App.isIOS)
                        {
                            if (await CamService.TakePictureiOSAsync())
                            {
                                var vmManage = new NewInjuryFileUploadPageModel(CamService, _injuryInfo.InjuryID, _injuryInfo.MainItemId, isUploadFile: true);
                                var pageManage = new NewInjuryFileUploadPage { BindingContext = vmManage };
                                await Push(pageManage);
                            }
                        }
                        else
                        {
                            if (await CamService.TakePicture())
                            {
                                var vmManage = new NewInjuryFileUploadPageModel(CamService, _injuryInfo.InjuryID, _injuryInfo.MainItemId, isUploadFile: true);
                                var pageManage = new NewInjuryFileUploadPage { BindingContext = vmManage };
                                await Push(pageManage);
                            }
                        }

                        break;
                    case "Choose from gallery":
                        if (await CamService.SelectPicture())
                        {
                            var vmManage = new NewInjuryFileUploadPageModel(CamService, _injuryInfo.InjuryID, _injuryInfo.MainItemId, isUploadFile: true);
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
    /// Asks in order for camera, then read storage, then write storage. A refusal shows an alert
    /// and stops the chain, so later permissions are not requested.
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

}
