using Acr.UserDialogs;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Newtonsoft.Json;
using LorvaRel.Objects;
using LorvaRel.Objects.Enums;
using LorvaRel.Objects.SignalR;
using RalriVio.CoachApiCall;
using RalriVio.Enums;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using RalriVio.Models;
using RalriVio.Pages.Coach;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace RalriVio.PageModels.Coach
{
    public partial class NewInjuryOverviewPageModel : Shared.BasePageModel
    {
        /// <summary>
        /// Loads the file list for this injury and sizes the list view to fit it. If the call
        /// returns null, the current list, height and separator stay as they were.
        /// </summary>
        public async Task GetInjuryFileList()
        {
            try
            {
                var injuryFileListJsonObj = await AthleteApiCallCoach.Get().GetInjuryFileList(CommonHelper.ConvertToString(_injuryInfo.InjuryID), CommonHelper.ConvertToString(_injuryInfo.districtId));

                if (injuryFileListJsonObj != null)
                {
                    InjuryFileList = JsonConvert.DeserializeObject<ObservableCollection<InjuryFileMobile>>(CommonHelper.ConvertToString(injuryFileListJsonObj));
                    // Each row is taken as 51 units tall, plus 5 of padding, so 3 files give 3 *
                    // 51 + 5 = 158. An empty list gives 5.
                    FilesLVHeight = InjuryFileList.Count * 51 + 5;
                    FileBotSeparatorVisible = InjuryFileList.Count > 0;
                }
            }
            catch (Exception ex)
            {
                HideLoading();
                App.GlobalLog(ex, NewRelicConstant.NEW_INJURY_OVERVIEW_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_INJURY_FILE_LIST);
            }
        }
        public Command ViewFileCommand
        {
            get
            {
                // Built once and then reused, so every tap goes through the same command instance.
                return _viewFileCommand ?? (_viewFileCommand = new Command(async e =>
                {
                    try
                    {
                        var file = e as InjuryFileMobile;
                        // This is fire-and-forget, so the catch here never sees failures from the
                        // handler. The handler logs its own errors and hides the loading overlay
                        // itself.
                        _ = InjuryFileTapHandlerAsync(file);
                    }
                    catch (Exception ex)
                    {
                        App.GlobalLog(ex, NewRelicConstant.NEW_INJURY_OVERVIEW_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.VIEW_FILE_COMMAND);
                    }
                }));
            }
        }
        /// <summary>
        /// Downloads the tapped file into the local store path and then opens it. Only images and
        /// PDFs open everywhere, and .doc/.docx open only on iOS. Any other type shows an alert.
        /// </summary>
        private async Task InjuryFileTapHandlerAsync(InjuryFileMobile injuryFile)
        {
            try
            {
                ShowLoading();
                var fullPath = App.Utility.GetFilePathFromFolderPathAndFileName(_storePath, injuryFile.FileName);
                // This fetch uses _districtIdOfChat, while the list fetch uses
                // _injuryInfo.districtId.
                var filePath = await AthleteApiCallCoach.Get().GetInjuryFile(injuryFile.InjuryFileId, CommonHelper.ConvertToString(_districtIdOfChat), fullPath);
                if (filePath == true)
                {
                    // These are set before the type check. So the path is recorded, and
                    // temp-folder cleanup is held off, even for a file type that then gets the
                    // alert.
                    App.SelectedPDFURI = fullPath;
                    App.ReadyToCleanPdfTempFolder = false;

                    // The extension test is done on a lowercased copy, so ".PDF" and ".Jpg" match
                    // too.
                    var fileName = App.SelectedPDFURI.ToLower();
                    if (fileName.EndsWith(".jpg") || fileName.EndsWith(".jpeg") || fileName.EndsWith(".png"))
                    {
                        Constants.OpenFile(fullPath, injuryFile.FileName);
                    }
                    else if (fileName.EndsWith(".pdf") || (App.isIOS && (fileName.EndsWith(".doc") || fileName.EndsWith(".docx"))))
                    {
                        Constants.OpenFile(fullPath, injuryFile.FileName);
                    }
                    else
                    {
                        SimpleAlert(AppResources.OnlyImagesAndPdfCanBeViewed);
                    }
                }
                // Runs whether or not the download succeeded, so the overlay is always cleared on
                // the normal path.
                HideLoading();
            }
            catch (Exception ex)
            {
                HideLoading();
                App.GlobalLog(ex, NewRelicConstant.NEW_INJURY_OVERVIEW_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.INJURY_FILE_TAP_HANDLER_ASYNC);
            }
        }
        public bool InjuryLogsVisible
        {
            get
            {
                return _injuryLogsVisible;
            }
            set
            {
                _injuryLogsVisible = value;
                onPropChange("InjuryLogsVisible");
            }
        }
        public String InjuryLogsArrowImg
        {
            get
            {
                return _injuryLogsArrowImg;
            }
            set
            {
                _injuryLogsArrowImg = value;
                onPropChange("InjuryLogsArrowImg");
            }
        }
        public string ShowUploadText
        {
            get
            {
                return _showUploadText;
            }
            set
            {
                _showUploadText = value;
                onPropChange("ShowUploadText");
            }
        }
        public Command CloseInjuryCmd
        {
            get
            {
                // In Health mode this button opens the medical document upload page instead of
                // closing the case. Closing happens only in other modes, after the user confirms.
                return _closeInjuryCmd ?? (_closeInjuryCmd = new Command(async () =>
                {
                    try
                    {
                        if (App.CurrentAppMode == AppMode.Health)
                        {
                            Page uploadMedicalDocumentPage = App.ViewFactory.CreatePage(AppMode.Coach, ".Health.UploadMedicalDocumentPageModel.cs", ".Health.UploadMedicalDocumentPage", true);
                            await Push(uploadMedicalDocumentPage);
                        }
                        else
                        {
                            if (await UserDialogs.Instance.ConfirmAsync(AppResources.AreYouSureYouWantToCloseThisInjury, AppResources.Notice, AppResources.Yes, AppResources.Cancel))
                            {
                                var res = await AthleteApiCallCoach.Get().CloseInjury(_injuryInfo.InjuryID);
                                // Chats are closed and the UI is changed only if the server
                                // confirms the close. On false, nothing on screen changes.
                                if (res)
                                {
                                    // The stack is read once, before any awaits in the loop. The
                                    // page checks below use this snapshot.
                                    var navigationStack = Navigation.NavigationStack;
                                    foreach (var chat in FilteredItemsource)
                                    {
                                        // The status payload is a serialized (ChatId, false)
                                        // tuple, so each chat is marked closed one at a time, in
                                        // order.
                                        var tupleData = new Tuple<Guid, bool>(chat.ChatId, false);
                                        var uncheckState = JsonConvert.SerializeObject(tupleData);
                                        await ChatApiCallCoach.Get().ChangeChatStatus(uncheckState);
                                        // on Closing Injury Case let all athlete know their Chat is closed
                                        App.SignalR?.InvokeAsync(SignalRMessageHubEvent.UPDATE_CHAT_STATUS, new BroadCastChangeChatStatusPayload
                                        {
                                            ChatId = chat.ChatId,
                                            Status = false,
                                            DistrictGuid = chat.DistrictId
                                        });
                                        // Directly update if that page exist on stack 
                                        foreach (var item in navigationStack)
                                        {
                                            // Pages are matched by type name, and then by chat id
                                            // compared as a string. An open ChatPage for this chat
                                            // is switched to closed without a reload.
                                            if (CommonHelper.AreStringsEqual(item.GetType().Name, "ChatPage") && (item.BindingContext as ChatPageModel).ChatID == CommonHelper.ConvertToString(chat.ChatId))
                                            {
                                                (item.BindingContext as ChatPageModel).IsChatOpen = false;
                                            }
                                        }
                                    }

                                    // Directly Update Closed Injury UI
                                    UpdateClosedInjuryUI();

                                    // Directly reload Health Tab Data if StudentOverviewPage is there on Stack
                                    var studentOverviewPage = navigationStack.Where(x => CommonHelper.AreStringsEqual(x.GetType().Name, "NewStudentOverviewPage")).FirstOrDefault();
                                    if (studentOverviewPage != null)
                                    {
                                        NewStudentOverviewPageModel currentSOPage = studentOverviewPage.BindingContext as NewStudentOverviewPageModel;
                                        // The cached "Health" tab view is dropped and rebuilt with
                                        // a fresh page model. The rebuilt view is then selected,
                                        // so the tab shows the closed status. This only happens if
                                        // the overview has cached views.
                                        if (currentSOPage._viewList.Count > 0)
                                        {
                                            // Remove Cached Content
                                            var existingContentView = currentSOPage._viewList.Where(x => CommonHelper.AreStringsEqual(x.Key, "Health")).FirstOrDefault().Value;
                                            // This value is read but not used in the rebuild.
                                            var existingStudentInjuriesTabPageModel = (existingContentView.BindingContext as StudentInjuriesTabPageModel);
                                            // The old entry has to be removed before the Add
                                            // below. Adding a key that already exists would throw.
                                            currentSOPage._viewList.Remove("Health");
                                            // Add Updated Content View
                                            var injuryTabPageModel = new StudentInjuriesTabPageModel(currentSOPage.AthleteMiniCont, currentSOPage.TreatmentList, currentSOPage.DistrictIdOfChat);
                                            var healthTabContentView = new Pages.Coach.StudentInjuriesTabPage
                                            {
                                                BindingContext = injuryTabPageModel
                                            };
                                            currentSOPage._viewList.Add("Health", healthTabContentView);
                                            currentSOPage.SelectedView = currentSOPage._viewList["Health"];
                                        }
                                    }

                                    // Directly update Chat List if ChatHistoryPage is there on Stack
                                    var chatHistoryPage = navigationStack.Where(x => CommonHelper.AreStringsEqual(x.GetType().Name, "NewChatHistoryPage")).FirstOrDefault();
                                    if (chatHistoryPage != null)
                                    {
                                        NewChatHistoryPageModel currentCHPage = chatHistoryPage.BindingContext as NewChatHistoryPageModel;
                                        // Reloading the chat history is not awaited, so the close
                                        // flow finishes without waiting for the list to refresh.
                                        _ = currentCHPage.GetChatHistory();
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        App.GlobalLog(ex, NewRelicConstant.NEW_INJURY_OVERVIEW_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.CLOSE_INJURY_CMD);
                    }
                }));
            }
        }
        /// <summary>
        /// This is async void, so callers cannot await it. Exceptions are caught and logged here.
        /// When leaving, it makes sure the student overview is back on its Health tab.
        /// </summary>
        public async void BackCommand()
        {
            try
            {
                var studentOverviewPage = Navigation.NavigationStack.Where(x => CommonHelper.AreStringsEqual(x.GetType().Name, "NewStudentOverviewPage")).FirstOrDefault();
                if (studentOverviewPage != null)
                {
                    NewStudentOverviewPageModel currentSOPage = studentOverviewPage.BindingContext as NewStudentOverviewPageModel;
                    currentSOPage.ChangeTabAsync("Health");
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.NEW_INJURY_OVERVIEW_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.BACK_COMMAND);
            }
        }
        public void UpdateClosedInjuryUI()
        {
            // This sets both the stored injury status and the bound display text to the closed
            // label. It also hides the close button, so the case cannot be closed a second time
            // from this screen.
            _injuryInfo.Status = InjuryStatus = AppResources.ClosedCapitalLetters;
            InjuryStatusColor = AppColors.BLACK_COLOR;
            CloseBtnVisible = false;
        }
        public bool CloseBtnVisible
        {
            get
            {
                return _CloseBtnVisible;
            }
            set
            {
                _CloseBtnVisible = value;
                onPropChange("CloseBtnVisible");
            }
        }
    }
}
