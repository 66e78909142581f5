using MvvmHelpers;
using Newtonsoft.Json;
using Plugin.Firebase.CloudMessaging;
using Plugin.Firebase.CloudMessaging.EventArgs;
using LorvaRel.Helpers;
using RalriVio.Enums;
using RalriVio.Helpers;
using RalriVio.Models;
using RalriVio.Models.APIModel;
using RalriVio.Pages;
using RalriVio.PageModels.Coach;
using RalriVio.PageModels.Parent;
using RalriVio.PageModels.Shared;
using RalriVio.PublicApiCall;
using Constants = RalriVio.Helpers.Constants;
using RalriVio.LanguageResource;
#if ANDROID
using Android.Gms.Extensions;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Crashes;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices;
#endif

namespace RalriVio;

public partial class App : Application
{
    protected override async void OnResume()
    {
        AppIsInForeGround = true;
        if (CurrentAppMode == AppMode.Parent)
        {
            if (Current.MainPage is NavigationPage)
            {
                if (((NavigationPage)Current.MainPage).Navigation.NavigationStack != null && ((NavigationPage)Current.MainPage).Navigation.NavigationStack.Any())
                {
                    object LastPageModel = ((NavigationPage)Current.MainPage).Navigation.NavigationStack.LastOrDefault().BindingContext;

                    if (LastPageModel != null)
                    {
                        //Message for New in app rate
                        (LastPageModel as BasePageModel).ShowRatePopup();
                    }
                    if (LastPageModel != null && LastPageModel is StudentDetailPageModel)
                    {
                        StudentDetailPageModel GasModel = LastPageModel as StudentDetailPageModel;
                        if (GasModel != null)
                        {
                            if (IsPowerByLogoClicked)
                                IsPowerByLogoClicked = false;
                            else
                                GasModel.GetStudentFormMini(false);
                        }
                    }
                    var fakeContentpage = ((NavigationPage)Current.MainPage).Navigation.NavigationStack.LastOrDefault();
                    RalriVio.Pages.Parent.HomePage fakeHomeContentpage;
                    if (fakeContentpage != null && fakeContentpage is RalriVio.Pages.Parent.HomePage)
                    {
                        var versionCheck = new VersionCheck();
                        fakeHomeContentpage = fakeContentpage as RalriVio.Pages.Parent.HomePage;
                        HomePageModel HPModel = fakeHomeContentpage.BindingContext as HomePageModel;
                        if (HPModel != null)
                        {
                            await HPModel.GetAppVersion(true);
                            var basePageModel = fakeHomeContentpage.BindingContext as BasePageModel;
                            if (basePageModel != null)
                            {
                                versionCheck.checkVersion(BasePageModel.AppVersionFromApi, basePageModel);
                            }
                        }
                    }
                }
            }
        }
        else
        {
            var fakeContentpage = Current.MainPage.Navigation.NavigationStack.LastOrDefault();
            RalriVio.Pages.Coach.MainPage fakeHomeContentpage;
            if (fakeContentpage != null && fakeContentpage is RalriVio.Pages.Coach.MainPage)
            {
                var versionCheck = new VersionCheck();
                fakeHomeContentpage = fakeContentpage as RalriVio.Pages.Coach.MainPage;
                MainPageModel HPModel = fakeHomeContentpage.BindingContext as MainPageModel;
                if (HPModel != null)
                {
                    await HPModel.GetAppVersion(false);
                    var basePageModel = fakeHomeContentpage.BindingContext as BasePageModel;
                    if (basePageModel != null)
                    {
                        versionCheck.checkVersion(BasePageModel.AppVersionFromApi, basePageModel);
                    }
                    else
                    {
                        return;
                    }
                }
            }
            if (CurrentAppMode == AppMode.Health)
            {
                if (DateTimeOffset.Now > TimeAppSlept.AddHours(1))
                {
                    CurrentUser = null;
                    SwitchHealthMainPage(CoachPageType.HealthLogin);
                }
                else
                {
                    SignalR?.ConnectToMessageHub();
                }
            }
            else if (CurrentAppMode == AppMode.Coach)
            {
                SignalR?.ConnectToMessageHub();
            }

            if (CurrentUser != null)
            {
                var mPage = Application.Current.MainPage;
                if (mPage != null)
                {
                    NavigationPage mainPage = mPage as NavigationPage;
                    if (mainPage != null && mainPage.Navigation.NavigationStack != null && mainPage.Navigation.NavigationStack.Any())
                    {
                        Page currentPageInNavMain = mainPage.Navigation.NavigationStack.LastOrDefault();
                        if (currentPageInNavMain != null)
                        {
                            Page currentPage = currentPageInNavMain;
                            if (currentPage.BindingContext != null)
                            {

                                BasePageModel BasePageModel = currentPage.BindingContext as BasePageModel;
                                if (BasePageModel != null)
                                {

                                    if (BasePageModel.HamBurgerIsVisible)
                                    {
                                        BasePageModel.GetNotifCount();
                                    }

                                    // Get Chat History only
                                    if (currentPage.GetType().Name == "NewChatHistoryPage")
                                    {
                                        NewChatHistoryPageModel ChatHistoryModel = currentPage.BindingContext as NewChatHistoryPageModel;
                                        ChatHistoryModel.GetChatHistory(ChatHistoryModel.IsCheckedOpen);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    public static async void ShowMessengerVersionOneGameAlertDetailScreenParent(string notificationId, string gameId, int historyId, string AlertTittle,int TypeId)
    {
        try
        {
            App.ShowLoading();
            var game = await EventApiCallPublic.Get().GetAlertGameDetailByID(CommonHelper.ConvertToString(gameId), historyId);
            App.HideLoading();
            if (game == null)
            {
                App.SimpleAlert(AppResources.ErrorWhileLoadingGameInfo);
                return;
            }

            if (game.ID == 0)
            {
                App.SimpleAlert(AppResources.TheScheduleHasBeenSetToPrivate);
                return;
            }

            bool isfinearts = AlertTittle.Contains("Event");
            BasePageModel newPageBase = GetBasePageModel();
           
            if (newPageBase != null)
                {
                    await newPageBase.UpdatePublicAccountMessengerVersionOneMessageRead(notificationId);
                    await newPageBase.Push(".Parent.AlertDetailPageModel", true, new object[] { game,TypeId, isfinearts, null, false, false }, null, !Settings.GetShowNewUI());
                }

     
        }
        catch (Exception ex)
        {
            App.HideLoading();
            GlobalLog(ex, "App.Xaml.cs.ShowMessengerVersionOneGameAlertDetailScreenParent");
        }
    }

    public static async void ShowMessengerVersionOnePracticeAlertDetailScreenParent(string gameId, int historyId, string notificationId)
    {
        try
        {
            var practice = await EventApiCallPublic.Get().GetAlertPracticeDetailByID(CommonHelper.ConvertToString(gameId), historyId);
            App.HideLoading();
            if (practice == null)
            {
                App.SimpleAlert(AppResources.ErrorWhileLoadingPracticeInfo);
                return;
            }

            BasePageModel newPageBase = GetBasePageModel();
            if (newPageBase != null)
            {
                await newPageBase.UpdatePublicAccountMessengerVersionOneMessageRead(notificationId);
                await newPageBase.Push(".Parent.AlertPracticeDetailPageModel", true, new object[] { practice, null, false }, null, true);
            }


           
        }
        catch (Exception ex)
        {
            GlobalLog(ex, "App.Xaml.cs.ShowMessengerVersionOnePracticeAlertDetailScreenParent");
        }
    }

    static BasePageModel GetBasePageModel()
    {
        var basePage = Application.Current.MainPage.Navigation.NavigationStack.LastOrDefault();
        if (basePage != null && basePage.Navigation != null)
          return  basePage.BindingContext as BasePageModel;

        return null;
    }

    public static async void ShowMessengerVersionTwoMessageDetailPageParent(UserMessage userMessage)
    {
        await PushPage(new RalriVio.Pages.Parent.MessageDetailsAndReplyPage { SelectedMessage = userMessage, IsSentClicked = false });
    }

    public static async void ShowAnnouncementInMessengerVersionOneParent(int notificationId, string title)
    {
        try
        {
            var userMessage = new UserMessage
            {
                NotificationId = notificationId,
                SenderID = Constants.StringGUID(),
                Subject = title,
                IsAnnounced = true,
                IsMessengerV2 = Settings.GetShowNewUI(),
                IsFromNotification = true
            };
            await PushPage(new RalriVio.Pages.Parent.MessageDetailsAndReplyPage { SelectedMessage = userMessage, IsSentClicked = false });
        }
        catch (Exception ex)
        {
            GlobalLog(ex, NewRelicConstant.App + NewRelicConstant.DOT + NewRelicConstant.SHOW_ANNOUNCEMENT_IN_MESSENGER_VERSION_ONE_PARENT);
        }
    }

    public static async void ShowMessengerVersionOneMessageDetailPageParent(int notificationId)
    {
        try
        {
            ShowLoading();
            var notifications = await AccountApiCallPublic.Get().GetNotificationsByParentID(true, 0, ScrollBarSize);
            var notification = notifications?.FirstOrDefault(n => n.ID == notificationId);
            if (notification == null)
            {
                HideLoading();
                return;
            }
            var detail = new MessageDetail
            {
                NotifID = notification.ID,
                Title = notification.Title,
                Details = notification.Details,
                Date = notification.DateCreated,
                IsNew = !notification.IsRead,
                From = notification.CreatedByUser,
                To = notification.ToAthlete,
                AthleteMainItemID = notification.AthleteMainItemID,
                DistrictGuid = notification.DistrictGuid,
                IsMessageThreadClosed = notification.IsMessageThreadClosed,
                EnableTwoWayCommunication = notification.EnableTwoWayCommunication,
                receiverName = notification.receiverName,
                receiverEmail = notification.receiverEmail,
                CreatedByUser = notification.CreatedByUser,
                ShowReplayButton = notification.EnableTwoWayCommunication,
                IsComingFromInbox = true,
                IsCommunicationWayVisible = CurrentUser.UserType == LorvaRelUserType.Parent,
                StudentID = notification.StudentID,
                MessageType = notification.MessageType,
                NotificationDescription = notification.NotificationDescription
            };
            
            BasePageModel newBase = GetBasePageModel();
            if (newBase == null)
            {
                HideLoading();
                return;
            }
            await newBase.UpdateMessageStatus(new List<UpdateStatusInfo>(1) { new UpdateStatusInfo
                    {
                        ParentID = CurrentUser.UserGuid, 
                        Status = 1, 
                        NotifID = detail.NotifID, 
                        MainItemID = detail.AthleteMainItemID, 
                        IsMessage = true
                    } });
            HideLoading();
            newBase.GetNotifCount();
            await newBase.Push(".Parent.MessageDetailPageModel", true, new object[] {detail}, null, true);
        }
        catch (Exception ex)
        {
            HideLoading();
            GlobalLog(ex, NewRelicConstant.App + NewRelicConstant.DOT + NewRelicConstant.SHOW_MESSENGER_VERSION_ONE_MESSAGE_DETAIL_PAGE_PARENT);
        }
    }

    public static async void ShowMessengerVersionOneGameAlertDetailScreenCoach(string recordId,string notificationId)
    {
        try
        {
            BasePageModel newBase = GetBasePageModel();
            if (newBase == null)
            {
                HideLoading();
                return;
            }
            await newBase.UpdateNonMessageStatusBase(1, new List<int>(1) { CommonHelper.ConvertToInteger(notificationId) });
            ShowLoading();
            await GetSingleGameMobileByGuid(CommonHelper.ConvertToString(recordId));
            HideLoading();
        }
        catch (Exception ex)
        {
            HideLoading();
            GlobalLog(ex, NewRelicConstant.App + NewRelicConstant.DOT + NewRelicConstant.SHOW_MESSENGER_VERSION_ONE_GAME_ALERT_DETAIL_SCREEN_COACH);
        }
    }

    public static async void ShowMessengerVersionTwoMessageDetailScreenForCoach(string notificationId,string title)
    {
        try
        {
            BasePageModel newBase = GetBasePageModel();
            if (newBase == null)
            {
                HideLoading();
                return;
            }
            await newBase.UpdateNonMessageStatusBase(1, new List<int>(1) { CommonHelper.ConvertToInteger(notificationId) });

            var userMessage = new RalriVio.Models.APIModel.UserMessage
            {
                NotificationId = CommonHelper.ConvertToInteger(CommonHelper.ConvertToString(notificationId)),
                SenderID = RalriVio.Helpers.Constants.StringGUID(),
                Subject = title,
                IsAnnounced = true,
                IsMessengerV2 = Settings.GetShowNewUI()
            };
            await PushPage(new RalriVio.Pages.Coach.MessageDetailsAndReplyPage { SelectedMessage=userMessage, IsSentClicked=false });
        }
        catch (Exception ex)
        {
            HideLoading();
            GlobalLog(ex, NewRelicConstant.App + NewRelicConstant.DOT + NewRelicConstant.SHOW_MESSENGER_VERSION_TWO_MESSAGE_DETAIL_SCREEN_FOR_COACH);
        }
    }

    #region "Messenger V2"
    public static async void ShowInjuryAndTreatmentInMessengerVersionTwoParent(int id)
    {
        try
        {
            ShowLoading();
            dynamic searchParameters = new {
                UserId = CurrentUser.UserGuid,
                Operations = 1,
                PageSize = ScrollBarSize,
                PageNumber = 0,
                MessageType,
                SearchString = string.Empty,
                FromDate = DateFormatString.GetDateInFormat(Constants.COMPANY_CREATION_DATE, CustomDateFormat.ISOFormat),
                ToDate = DateFormatString.GetTodayDateInFormat(CustomDateFormat.ISOFormat),
                StudentId = 0,
                IsArchived = false,
                IsFlagged = false,
                IsUnread = false
            };

            string resultSearch = JsonConvert.SerializeObject(searchParameters);
            var messageResponse = await MessengerApiCallPublic.Get().MessageLists(resultSearch);
            if (messageResponse != null)
            {
                var model = JsonConvert.DeserializeObject<MessagesModel>(CommonHelper.ConvertToString(messageResponse)) as MessagesModel;
                var userMessage = model.UserMessages.FirstOrDefault(o => o.NotificationId == id);
                if (userMessage != null)
                {
                    ShowMessengerVersionTwoMessageDetailPageParent(userMessage);
                }
                    
            }
            HideLoading();
        }
        catch (Exception ex)
        {
            HideLoading();
            GlobalLog(ex, NewRelicConstant.App + NewRelicConstant.DOT + NewRelicConstant.SHOW_INJURY_AND_TREATMENT_IN_MESSENGER_VERSION_TWO_PARENT);
        }
    }

    #endregion
}
