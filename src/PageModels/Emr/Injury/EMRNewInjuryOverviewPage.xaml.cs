using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Newtonsoft.Json;
using LorvaRel.Objects;
using LorvaRel.Objects.Enums;
using RalriVio.Controls;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using RalriVio.Models;
using RalriVio.PageModels.Coach;
using RalriVio.PageModels.Shared;
using RalriVio.Pages.Coach;
using CommonHelper = RalriVio.Helpers.CommonHelper;


namespace RalriVio.PageModels.Emr.Injury;


public partial class EMRNewInjuryOverviewPageModel : BasePageModel
{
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
                    string UnreadIcon = item.IsLastMessageRead ? string.Empty : "UnreadCircle.png";
                    item.UnreadIcon = UnreadIcon;

                    string display = string.Empty;
                    foreach (ChatRecipient rip in item.Recipients)
                    {
                        display += rip.RecipientName + ", ";
                    }
                    // Each name is followed by ", ", so the join is trimmed by 2 characters. Past
                    // 35 characters it is cut to 33 plus "..." instead. Example: "Ann Lee, Bob
                    // Roe, " (18 chars) shows as "Ann Lee, Bob Roe". With no recipients, display
                    // stays empty and is kept as is.
                    string displayMessageRecipients = display.Length > 35 ? display.Substring(0, 33) + "..." : (display.Length >= 2 ? display.Substring(0, display.Length - 2) : display);
                    item.DisplayMessageRecipients = displayMessageRecipients;

                    // Threads whose link info is exactly "No Injury Attached" show only the linked
                    // name, so that placeholder text never appears as a suffix in the header.
                    if (CommonHelper.AreStringsEqual(item.LinkInfo, "No Injury Attached"))
                    {
                        item.DisplayMessageHeader = item.LinkFullName;
                    }
                    else
                    {
                        item.DisplayMessageHeader = item.LinkFullName + ": " + item.LinkInfo;
                    }

                }

                this.ChatHistoryItemsource = listChatHistoryCell;

                // The filtered view starts as the very same collection instance as the full
                // history.
                FilteredItemsource = this.ChatHistoryItemsource;
            }

        }
        catch (Exception ex)
        {
            // Errors are logged and swallowed, so the loading indicator is hidden here, and the
            // previous chat list stays bound.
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
                // Clearing the selection lets the same thread be tapped again and raise the
                // command a second time.
                SelectedChat = null;
                ChatHistoryCell model = e as ChatHistoryCell;
                // Team-linked threads pass a null link id, so the chat opens without an injury
                // link. Other link types pass the link id as a string.
                ChatPageModel pm = new ChatPageModel(model.AthleteGUID, model.DistrictId, model.LinkType == ChatLinkType.Team ? null : CommonHelper.ConvertToString(model.LinkId), model.HaveParentalConsent, model.HealthActionTaken, CommonHelper.ConvertToString(model.ChatId), false);
                ChatPage page = new ChatPage() { BindingContext = pm };
                // The page model's OnAppearing runs every time the chat page appears, including
                // when returning to it from deeper pages.
                page.Appearing += (sender, ev) => { pm.OnAppearing(); };
                pm.ScrollToLast = new Action<int>((lastRowIndex) =>
                {
                    (page.FindByName("ChatLV") as CustomListView).NativeScrollToLast?.Invoke(lastRowIndex);
                });

                                        
                // The history is loaded before the page is pushed, so the conversation already has
                // its messages when it first appears.
                ChatPageModel bc = page.BindingContext as ChatPageModel;
                await bc.GetChatHistory();
                // ScrollToLast is assigned again on the same model instance as bc, because bc is
                // the binding context set from pm.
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
        // Created lazily on first use and then reused for every later capture or pick.
        get { return _camera ?? (_camera = new CameraHelper()); }
    }

    public Command AddInjuryFileCommand
    {
        get
        {
            return _addInjuryFileCommand ?? (_addInjuryFileCommand = new Command(async () =>
            {
                try
                {
                    // Nothing is shown unless the camera and photo permission check passes, for
                    // both the camera and the gallery option.
                    if (!await CheckCameraAndPhotoPermission())
                        return;

                    string[] arr = new string[] { AppResources.TakePhoto, AppResources.ChooseFromGallery };
                    string action = await UserDialogs.Instance.ActionSheetAsync(AppResources.PleaseChooseAnOptionBelow, AppResources.Cancel, null, null, arr);
                    // The sheet shows localized labels. The result is mapped back to English so
                    // the switch below can compare against fixed English strings. Cancel or any
                    // unmatched value falls through the switch and does nothing.
                    action = ChangeSelectionToEnglish(action);

                    switch (action)
                    {
                        case "Take Photo":
                            {
                               
                                // iOS uses its own capture call. Either path opens the upload page
                                // only when a picture was actually obtained.
                                if (App.isIOS)
                                {
                                    if (await CamService.TakePictureiOSAsync())
                                    {
                                        // The same CameraHelper instance is handed to the upload
                                        // page, which is presumably how the captured image reaches
                                        // it.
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
                    // The exception is logged and then rethrown, so it also propagates out of the
                    // command.
                    throw;
                }
            }));
        }
    }


    #region Permission Check


    /// <summary>
    /// The checks run in a fixed chain: camera, then storage read, then storage write. A denial
    /// shows an alert and stops the chain, so later permissions are not requested.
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

    public async Task GetInjuryFileList()
    {
        try
        {
            dynamic obj = await RalriVio.CoachApiCall.AthleteApiCallCoach.Get().GetInjuryFileList(CommonHelper.ConvertToString(_injuryInfo.InjuryID), CommonHelper.ConvertToString(_injuryInfo.districtId));
            if (obj != null)
            {
                // The list is replaced wholesale from the server response. When the response is
                // null, the previous list and height are left unchanged.
                InjuryFileList = JsonConvert.DeserializeObject<ObservableCollection<InjuryFileMobile>>(CommonHelper.ConvertToString(obj));
                // Each file row is allotted 51 units of height plus 5 of padding. Example: 3 files
                // give 3*51+5 = 158. An empty list gives 5.
                FilesLVHeight = (InjuryFileList.Count * 51) + 5;
                // The bottom separator is shown only when at least one file exists.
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
            return _viewFileCommand ?? (_viewFileCommand = new Command(async e =>
            {
                InjuryFileMobile injuryFileM = e as InjuryFileMobile;
                // Called without await, so the command returns right away and exceptions from the
                // handler are not observed here.
                InjuryFileTapHandlerAsync(injuryFileM);
            }));
        }
    }
}
