using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using RalriVio.CoachApiCall;
using RalriVio.Helpers;
using RalriVio.Models;
using RalriVio.Pages.Coach;
using LorvaRel.Objects;
using Acr.UserDialogs;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Newtonsoft.Json;
using RalriVio.LanguageResource;
using RalriVio.PageModels.Coach;
using LorvaRel.Objects.Enums;
using LorvaRel.Objects.SignalR;
using RalriVio.Enums;
using RalriVio.PageModels.Shared;

namespace RalriVio.PageModels.Emr.Injury
{
    /// <summary>
    /// Screen model for one athlete injury: opens attached files and, outside Health mode, closes
    /// the injury together with its chats.
    /// </summary>
    public class EMRNewInjuryOverviewPageModel : BasePageModel
    {
        Guid _districtIdOfChat;
        InjuryInfo _injuryInfo;
        bool _injuryLogsVisible;
        string _injuryLogsArrowImg;
        string _showUploadText;
        public string InjuryStatus { get; set; }
        public Color InjuryStatusColor { get; set; }
        public string InjuryID { get; set; }
        public ObservableCollection<ChatHistoryCell> FilteredItemsource { get; set; }
        Command _closeInjuryCmd;
        string _storePath;
        bool _CloseBtnVisible;

        private async Task InjuryFileTapHandlerAsync(InjuryFileMobile injuryFile)
        {
            try
            {
                ShowLoading();
                // The file is downloaded into _storePath under its own name, and the viewer opens
                // that local path.
                var fullPath = App.Utility.GetFilePathFromFolderPathAndFileName(_storePath, injuryFile.FileName);
                var res = await AthleteApiCallCoach.Get().GetInjuryFile(injuryFile.InjuryFileId, CommonHelper.ConvertToString(_districtIdOfChat), fullPath);
                if (res == true)
                {
                    App.SelectedPDFURI = fullPath;
                    // Keeps the temp folder from being cleared while the downloaded file is open.
                    App.ReadyToCleanPdfTempFolder = false;
                    // The extension is checked without regard to case, so ".PDF" and ".Jpg" also
                    // open.
                    var lower = App.SelectedPDFURI.ToLower();
                    if (lower.EndsWith(".jpg") || lower.EndsWith(".jpeg") || lower.EndsWith(".png"))
                    {
                        Constants.OpenFile(fullPath, injuryFile.FileName, false);
                    }
                    else if (lower.EndsWith(".pdf") || (App.isIOS && (lower.EndsWith(".doc") || lower.EndsWith(".docx"))))
                    {
                        Constants.OpenFile(fullPath, injuryFile.FileName, false);
                    }
                    else
                    {
                        SimpleAlert(AppResources.OnlyImagesAndPdfCanBeViewed);
                    }
                }
                // The loader is hidden on both paths, including when the download returns false
                // and no message is shown.
                HideLoading();
            }
            catch (Exception ex)
            {
                HideLoading();
                App.GlobalLog(ex, NewRelicConstant.EMR_NEW_INJURY_OVERVIEW_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.INJURY_FILE_TAP_HANDLER_ASYNC);
            }
        }


        public bool InjuryLogsVisible { get { return _injuryLogsVisible; } set { _injuryLogsVisible = value; onPropChange(nameof(InjuryLogsVisible)); } }
        public string InjuryLogsArrowImg { get { return _injuryLogsArrowImg; } set { _injuryLogsArrowImg = value; onPropChange(nameof(InjuryLogsArrowImg)); } }
        public string ShowUploadText { get { return _showUploadText; } set { _showUploadText = value; onPropChange(nameof(ShowUploadText)); } }

        public bool CloseBtnVisible
        {
            get => _CloseBtnVisible;
            set
            {
                _CloseBtnVisible = value;
                onPropChange(nameof(CloseBtnVisible));
            }
        }
        public Command CloseInjuryCmd
        {
            get
            {
                return _closeInjuryCmd ?? (_closeInjuryCmd = new Command(async () =>
                {
                    try
                    {
                        // In Health mode the same button opens the medical document upload page
                        // instead of closing the injury.
                        if (App.CurrentAppMode == AppMode.Health)
                        {
                            Page pg = (RalriVio.App.ViewFactory.CreatePage(AppMode.Coach, ".Health.UploadMedicalDocumentPageModel.cs", ".Health.UploadMedicalDocumentPage"));
                            await Push(pg);
                        }
                        else
                        {
                            var result = await UserDialogs.Instance.ConfirmAsync(AppResources.AreYouSureYouWantToCloseThisInjury, AppResources.Notice, AppResources.Yes, AppResources.Cancel);
                            if (result)
                            {
                                // The chats are only closed after the server confirms the injury
                                // is closed; on failure nothing on screen changes.
                                var injuryRes = await AthleteApiCallCoach.Get().CloseInjury(_injuryInfo.InjuryID);
                                if (injuryRes)
                                {
                                    // The navigation stack is read once and reused below to reach
                                    // the chat, student overview and chat history pages beneath
                                    // this one.
                                    var pl = this.Navigation.NavigationStack;
                                    foreach (var chat in FilteredItemsource)
                                    {
                                        var data = JsonConvert.SerializeObject(new { ChatId = chat.ChatId, Status = false });
                                        var result1 = await ChatApiCallCoach.Get().ChangeChatStatus(data);
                                        // Not awaited, so the broadcast runs without holding up
                                        // the loop; with no SignalR connection it is skipped and
                                        // other users are not told.
                                        App.SignalR?.InvokeAsync(SignalRMessageHubEvent.BroadCastChangeChatStatus, new BroadCastChangeChatStatusPayload()
                                        {
                                            ChatId = chat.ChatId,
                                            Status = false,
                                            DistrictGuid = chat.DistrictId
                                        });
                                        // Any open ChatPage for this chat is marked closed here,
                                        // because this user will not receive the live broadcast
                                        // sent above.
                                        if (pl.Any())
                                        {
                                            foreach (Page page in pl)
                                            {
                                                if (CommonHelper.AreStringsEqual(page.GetType().Name, nameof(ChatPage)))
                                                {
                                                    // A ChatPage is matched by type name, so a
                                                    // BindingContext of another type would be null and
                                                    // throw; the catch below would then log it.
                                                    var vm = (page.BindingContext as ChatPageModel);
                                                    // ChatID is held as a string, so the Guid is
                                                    // converted before comparing.
                                                    if (vm.ChatID == CommonHelper.ConvertToString(chat.ChatId))
                                                    {
                                                        vm.IsChatOpen = false;
                                                    }
                                                }
                                            }
                                        }

                                    }
                                    UpdateClosedInjuryUI();
                                    var prevPage = pl.Where(x => CommonHelper.AreStringsEqual(x.GetType().Name, nameof(NewStudentOverviewPage))).FirstOrDefault();
                                    if (prevPage is not null)
                                    {
                                        var bctx = (prevPage.BindingContext as NewStudentOverviewPageModel);
                                        // An empty view list means no tab has been built yet, so
                                        // there is nothing to replace.
                                        if (bctx._viewList.Count > 0)
                                        {
                                            // The Health tab is rebuilt rather than refreshed: the
                                            // old view is removed and a new tab page model is made
                                            // from the overview's athlete, treatment and district
                                            // data, so it loads the closed status.
                                            var view = bctx._viewList.Where(x => CommonHelper.AreStringsEqual(x.Key, "Health")).FirstOrDefault().Value.BindingContext;
                                            bctx._viewList.Remove("Health");
                                            var pagemodel = new StudentInjuriesTabPageModel(bctx.AthleteMiniCont, bctx.TreatmentList, bctx.DistrictIdOfChat);
                                            var newpage = new StudentInjuriesTabPage
                                            {
                                                BindingContext = pagemodel
                                            };
                                            bctx._viewList.Add("Health", newpage);
                                            // Selecting the new view shows it at once; otherwise
                                            // the overview would keep showing the removed
                                            // instance.
                                            bctx.SelectedView = bctx._viewList["Health"];
                                        }

                                    }
                                    var prevPageOfChatHistory = pl.Where(x => CommonHelper.AreStringsEqual(x.GetType().Name, nameof(NewChatHistoryPage))).FirstOrDefault();
                                    if (prevPageOfChatHistory is not null)
                                    {
                                        var ppBctx = (prevPageOfChatHistory.BindingContext as NewChatHistoryPageModel);
                                        // Reloads the chat history so the chats closed above show
                                        // their new status.
                                        ppBctx.GetChatHistory();
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        App.GlobalLog(ex, NewRelicConstant.EMR_NEW_INJURY_OVERVIEW_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.CLOSE_INJURY_CMD);
                    }

                }));
            }
        }

        /// <summary>
        /// Going back switches the student overview to its Health tab so the user returns where the
        /// injury was picked.
        /// </summary>
        private async void BackCommandHandler()
        {
            try
            {
                var prevPage = Navigation.NavigationStack.Where(x => CommonHelper.AreStringsEqual(x.GetType().Name, nameof(NewStudentOverviewPage))).FirstOrDefault();
                if (prevPage is not null)
                    await (prevPage.BindingContext as NewStudentOverviewPageModel).ChangeTabAsync("Health");
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.EMR_NEW_INJURY_OVERVIEW_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.BACK_COMMAND);
            }
        }

        public void UpdateClosedInjuryUI()
        {
            // Writes "Closed" to both the bound property and the injury object so later reads of
            // _injuryInfo agree with the label.
            _injuryInfo.Status = InjuryStatus = "Closed";
            InjuryStatusColor = AppColors.BLACK_COLOR;
            CloseBtnVisible = false;
        }
    }

}
