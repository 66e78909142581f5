/*
 * Connects incoming chat events to the chat page on screen, builds the parent-mode page registry
 * and root pages, and handles one-time login, app sleep and push device token upkeep. Each chat
 * callback first asks CurrentChatPageMatchesChatID whether the top page of the navigation stack is
 * a ChatPage whose coach ChatPageModel holds the same chat ID. Only then does it move to the main
 * thread and change that page model. Parent navigation goes through SwitchParentMainPage, which
 * mostly replaces Application.Current.MainPage with a page built by ViewFactory from the model and
 * page names registered in RegisterParentPages. After a successful one-time login the steps run in
 * this order: load extra fields, which may set the user type; set Parent mode; open the Home page;
 * subscribe to push; update the device token. The methods share static App state (CurrentUser,
 * CurrentAppMode, AppIsInForeGround) and values kept in Settings.
 */
using Acr.UserDialogs;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Core.Platform;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Crashes;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Media;


using Newtonsoft.Json;
using LorvaRel.Helpers;
using LorvaRel.Objects;
using RalriVio.CoachApiCall;
using RalriVio.Enums;
using RalriVio.Helpers;
using RalriVio.Models;
using RalriVio.PageModels.Parent;
using RalriVio.PageModels.Shared;
using RalriVio.Pages.Parent;
using RalriVio.Pages.Shared;
using RalriVio.PublicApiCall;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using System.Timers;

namespace RalriVio
{
    public partial class App : Microsoft.Maui.Controls.Application
    {
        /// <summary>
        /// Fetches the chat named by the shared ChatID for the current athlete's district, passing
        /// the district ID as a string. When a result comes back, it converts that result to a
        /// string and parses it into a Chat object. Any exception is logged under the open-chat key
        /// and swallowed, so callers never see a failure.
        /// </summary>
        public static async Task OpenChatPage()
        {
            try
            {
                var chat = await ChatApiCallCoach.Get().GetChat(ChatID, CommonHelper.ConvertToString(CurrentAthleteDistrictId));

                if (chat != null)
                {
                    LorvaRel.Objects.Chat chatDetail = JsonConvert.DeserializeObject<LorvaRel.Objects.Chat>(CommonHelper.ConvertToString(chat));
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.App + NewRelicConstant.DOT + NewRelicConstant.OPEN_CHAT_PAGE);
            }
        }

        /// <summary>
        /// Reports whether the top page of the main navigation stack is a chat page. The test
        /// compares only the runtime type's short name with "ChatPage", so the namespace plays no
        /// part. An empty stack, or any exception such as a missing MainPage, gives false.
        /// </summary>
        public static bool CurrentPageIsChatPage()
        {
            try
            {
                // The null and Any checks run first because LastOrDefault on an empty stack
                // returns null, and the GetType call below would then throw.
                if (Application.Current.MainPage.Navigation.NavigationStack != null &&
                   Application.Current.MainPage.Navigation.NavigationStack.Any())
                {
                    var currentPage = Application.Current.MainPage.Navigation.NavigationStack.LastOrDefault();

                    // Now you can check the type of the current page
                    if (CommonHelper.AreStringsEqual(currentPage.GetType().Name, "ChatPage"))
                    {
                        return true;
                    }
                }

                return false;
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.App + NewRelicConstant.DOT + NewRelicConstant.CURRENT_PAGE_IS_CHAT_PAGE);

                return false;
            }
        }

        /// <summary>
        /// A stricter form of CurrentPageIsChatPage. The top page must be named ChatPage, and its
        /// BindingContext must be a coach ChatPageModel whose ChatID string equals incomingChatID.
        /// Callers pass Guid chat IDs already converted with CommonHelper.ConvertToString, so both
        /// sides are compared in the same string form. Exceptions are logged and give false.
        /// </summary>
        public static bool CurrentChatPageMatchesChatID(string incomingChatID)
        {
            try
            {
                var currentPage = Application.Current.MainPage.Navigation.NavigationStack.LastOrDefault();

                // Now you can check the type of the current page
                if (currentPage != null && CommonHelper.AreStringsEqual(currentPage.GetType().Name, "ChatPage") && CommonHelper.AreStringsEqual((currentPage.BindingContext as PageModels.Coach.ChatPageModel)?.ChatID, incomingChatID))
                {
                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.App + NewRelicConstant.DOT + NewRelicConstant.CURRENT_CHAT_PAGE_MATCHES_CHAT_ID);
                return false;
            }
        }

        public static async Task RefreshChatPage()
        {
        }

        /// <summary>
        /// Shows a pushed chat message right away when its chat is open on screen. Messages for any
        /// other chat, or arriving while no chat page is on top, cause no change here.
        /// </summary>
        public static async Task NewMessageCallback(ChatMessage chatMessage)
        {
            var text = chatMessage.MessageText;
            var chatMessageId = chatMessage.ChatMessageId;
            var name = chatMessage.MessageCreatedByName;
            var recipientId = chatMessage.CreatedByRecipientId;
            var chatId = chatMessage.ChatId;
            var createdDate = chatMessage.CreatedDate;
            // A message without a DistrictGuid yields Guid.Empty rather than null.
            var eventID = chatMessage.DistrictGuid ?? Guid.Empty;

            // A message of the chat that is open on screen is added to it at once.
            if (CurrentChatPageMatchesChatID(CommonHelper.ConvertToString(chatId)))
            {
                // Copies the ChatMessage into a MessageCell by serializing it to JSON and reading
                // it back. Properties whose JSON names match carry over, and those MessageCell
                // lacks are dropped.
                var messageCell = JsonConvert.DeserializeObject<MessageCell>(JsonConvert.SerializeObject(chatMessage));
                // The page model is changed on the main thread, because its state is bound to the
                // visible page.
                await MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    // The top page is read again inside the dispatch, because the stack can change
                    // between the match check and the moment this runs. If the top page's model is
                    // no longer a ChatPageModel, the message is skipped.
                    if (Application.Current.MainPage.Navigation.NavigationStack.LastOrDefault()?.BindingContext is PageModels.Coach.ChatPageModel chatPageModel)
                    {
                        await chatPageModel.AppendRemoteMessage(messageCell);
                    }
                });
            }
        }
        /// <summary>
        /// Updates IsChatOpen on the open page model when a chat's status changes. status true
        /// marks the chat open and false marks it closed. Chats not on screen are ignored.
        /// </summary>
        public static async Task ChangeChatStatusCallback(Guid chatId, bool status)
        {
            // The open chat page of this chat follows the new status (closed or open again).
            if (CurrentChatPageMatchesChatID(CommonHelper.ConvertToString(chatId)))
            {
                await MainThread.InvokeOnMainThreadAsync(() =>
                {
                    // The stack is read again on the main thread, as in NewMessageCallback, so the
                    // change lands only on a chat page model that is still on top.
                    if (Application.Current.MainPage.Navigation.NavigationStack.LastOrDefault()?.BindingContext is PageModels.Coach.ChatPageModel chatPageModel)
                    {
                        chatPageModel.IsChatOpen = status;
                    }
                });
            }
        }

        /// <summary>
        /// Reacts to an injury being attached to a chat that is on screen. It stores the consent
        /// flag, loads the athlete's data for the injury, then refreshes the student bubble in the
        /// header.
        /// </summary>
        public static async Task InjuryAttachedCallback(Guid chatId, Guid injuryId, Guid athleteGuid, bool haveParentalConsent)
        {
            // The open chat's header shows the athlete and the attached injury.
            if (CurrentChatPageMatchesChatID(CommonHelper.ConvertToString(chatId)))
            {
                await MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    if (Application.Current.MainPage.Navigation.NavigationStack.LastOrDefault()?.BindingContext is PageModels.Coach.ChatPageModel chatPageModel)
                    {
                        // The consent flag is set before GetStudentData and
                        // RefreshStudentBubleThing run, so anything they read from it already sees
                        // the new value.
                        chatPageModel._haveParentalConsent = haveParentalConsent;
                        await chatPageModel.GetStudentData(athleteGuid, CommonHelper.ConvertToString(injuryId));
                        chatPageModel.RefreshStudentBubleThing();
                    }
                });
            }
        }

        /// <summary>
        /// Registers each parent page model name with its page name, both given relative to the
        /// app's namespace with a leading dot. SwitchParentMainPage later turns a model name back
        /// into its page name through ViewFactory.GetPageByPageModel.
        /// </summary>
        private void RegisterParentPages()
        {
            ViewFactory.RegisterParentPages(".Parent.HomePageModel", ".Parent.HomePage");
            ViewFactory.RegisterParentPages(".Parent.MessagePageModel", ".Parent.MessagePage");
            ViewFactory.RegisterParentPages(".Parent.SentMessagesPageModel", ".Parent.SentMessagesPage");
            ViewFactory.RegisterParentPages(".Parent.AlertPageModel", ".Parent.AlertPage");
            ViewFactory.RegisterParentPages(".Parent.SchedulePageModel", ".Parent.SchedulePage");
            ViewFactory.RegisterParentPages(".Parent.SettingPageModel", ".Parent.SettingPage");
            ViewFactory.RegisterParentPages(".Parent.SignUpPageModel", ".Parent.SignUpPage");
            ViewFactory.RegisterParentPages(".Parent.StudentDetailPageModel", ".Parent.StudentDetailPage");
            ViewFactory.RegisterParentPages(".Parent.GameDetailPageModel", ".Parent.GameDetailPage");
            ViewFactory.RegisterParentPages(".Parent.AlertDetailPageModel", ".Parent.AlertDetailPage");
            ViewFactory.RegisterParentPages(".Parent.TeamSchedulePageModel", ".Parent.TeamSchedulePage");
            ViewFactory.RegisterParentPages(".Parent.PracticeGameDetailPageModel", ".Parent.PracticeGameDetailPage");
            ViewFactory.RegisterParentPages(".Parent.Schedule_TeamSearchPageModel", ".Parent.Schedule_TeamSearchPage");
            ViewFactory.RegisterParentPages(".Parent.Schedule_SchoolSearchPageModel", ".Parent.Schedule_SchoolSearchPage");
            ViewFactory.RegisterParentPages(".Parent.AddStudent_SelectStateDistrictPageModel", ".Parent.AddStudent_SelectStateDistrictPage");
            ViewFactory.RegisterParentPages(".Parent.AddStudent_ClaimPageModel", ".Parent.AddStudent_ClaimPage");
            ViewFactory.RegisterParentPages(".Parent.MessageDetailPageModel", ".Parent.MessageDetailPage");
            ViewFactory.RegisterParentPages(".Parent.SettingNotificationDetailPageModel", ".Parent.SettingNotificationDetailPage");
            ViewFactory.RegisterParentPages(".Parent.SyncCalendarInstructionPageModel", ".Parent.SyncCalendarInstructionPage");
            ViewFactory.RegisterParentPages(".Parent.OneTimeLoginPageModel", ".Parent.OneTimeLoginPage");
            ViewFactory.RegisterParentPages(".Parent.AlertPracticeDetailPageModel", ".Parent.AlertPracticeDetailPage");
            ViewFactory.RegisterParentPages(".Parent.Schedule_DistrictSearchPageModel", ".Parent.Schedule_DistrictSearchPage");
            ViewFactory.RegisterParentPages(".Parent.Schedule_SportSearchPageModel", ".Parent.Schedule_SportSearchPage");
            ViewFactory.RegisterParentPages(".Parent.Schedule_LevelSearchPageModel", ".Parent.Schedule_LevelSearchPage");
            ViewFactory.RegisterParentPages(".Parent.NewGameDetailPageModel", ".Parent.NewGameDetailPage");
            ViewFactory.RegisterParentPages(".Parent.SportActivitiesPageModel", ".Parent.SportActivitiesPage");
        }

        /// <summary>
        /// Reads the user's extra fields from the public account API and may change the stored user
        /// type. Failures are logged and the current user type is kept.
        /// </summary>
        public static async Task GetUserExtraFields() {
            try
            {
                // The loading indicator covers only the network call. It is hidden straight after
                // the call and again in the catch, so it does not stay up whether the request
                // returns or throws.
                ShowLoading();
                
                var resultExtraFields = await AccountApiCallPublic.Get().GetUserExtraFields(CommonHelper.ConvertToString(CurrentUser.UserGuid));
                
                HideLoading();
                
                if (!string.IsNullOrEmpty(resultExtraFields))
                {
                    var responseData = JsonConvert.DeserializeObject<List<ExtraField>>(resultExtraFields);
                    
                    // Only a reply with exactly one field is used. Zero fields or two or more
                    // fields leave the user type unchanged. For example,
                    // [{"FieldName":"AccountType","FieldValue":"2"}] sets CurrentUser.UserType to
                    // (LorvaRelUserType)2 and saves it in Settings.
                    if (responseData.Count == 1)
                    {
                        string fieldName = responseData[0].FieldName;
                        string fieldValue = responseData[0].FieldValue;
                        if (CommonHelper.AreStringsEqual(fieldName, "AccountType"))
                        {
                            // Only these three values are cast to LorvaRelUserType. Any other
                            // value keeps the previous user type in memory and in Settings.
                            if (CommonHelper.AreStringsEqual(fieldValue, "1")
                                || CommonHelper.AreStringsEqual(fieldValue, "2")
                                || CommonHelper.AreStringsEqual(fieldValue, "3"))
                            {
                                // The value is converted from FieldValue, which the check above
                                // has limited to "1", "2" or "3".
                                CurrentUser.UserType = (LorvaRelUserType)CommonHelper.ConvertToInteger(responseData[0].FieldValue);
                                Settings.SetCurrentUserType(CurrentUser.UserType);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HideLoading();
                App.GlobalLog(ex, NewRelicConstant.App + NewRelicConstant.DOT + NewRelicConstant.GET_USER_EXTRA_FIELDS);
            }
        }

        /// <summary>
        /// Signs in with a one-time token and email through RestService. On success it sets the app
        /// up as a parent session on the main thread. Any other reply or an exception shows the
        /// generic try-again alert.
        /// </summary>
        public static async Task ContinueWithOneTimeLogin(string token, string email)
        {
            try
            {
                ShowLoading();

                var loggedIn = await RestService.OneTimeLogin(token, email);

                HideLoading();

                // Only a reply equal to "success" counts as signed in.
                if (CommonHelper.AreStringsEqual(loggedIn, "success"))
                {                   
                    // GetUserExtraFields is awaited first, so the user type is settled before the
                    // mode is set, the Home page is built and push is set up.
                    MainThread.InvokeOnMainThreadAsync(async () => {
                        // Getting user extra fields
                        await GetUserExtraFields();

                        // Setting AppMode to Parent
                        Settings.SetAppMode(AppMode.Parent);
                        // Both Settings and the static CurrentAppMode are updated, so the mode
                        // survives a restart and also holds for the running session.
                        CurrentAppMode = AppMode.Parent;

                        // Opening home page
                        App.SwitchParentMainPage(RalriVio.Enums.ParentPageType.Home);

                        // Calling ParentInitPushNotif to subscribe to notifications
                        App.ParentInitPushNotif();
                    });
                }
                else
                {
                    await UserDialogs.Instance.AlertAsync(RalriVio.LanguageResource.AppResources.ErrorPleaseTryAgain);
                }
            }
            catch (Exception ex)
            {
                // The exception may be thrown before HideLoading runs above, so the indicator is
                // hidden again here.
                HideLoading();
                App.GlobalLog(ex, NewRelicConstant.App + NewRelicConstant.DOT + NewRelicConstant.CONTINUE_WITH_ONE_TIME_LOGIN);
                await UserDialogs.Instance.AlertAsync(RalriVio.LanguageResource.AppResources.ErrorPleaseTryAgain);
            }
        }

        /// <summary>
        /// Switches the parent UI to the screen named by pageType. ConstructorObjects and
        /// OnAppearingObjects are handed to ViewFactory for the new page model. When a page is
        /// already on the stack and its BasePageModel reports no internet, nothing changes.
        /// Otherwise the status bar is recolored and the switch goes ahead. With no page on the
        /// stack, as at first launch, both the check and the status bar step are skipped.
        /// </summary>
        public static async void SwitchParentMainPage(ParentPageType pageType, object[] ConstructorObjects = null, object[] OnAppearingObjects = null)
        {
            if (Application.Current.MainPage != null && Application.Current.MainPage.Navigation.NavigationStack != null && Application.Current.MainPage.Navigation.NavigationStack.Any())
            {
                var currentPage = Application.Current.MainPage.Navigation.NavigationStack.LastOrDefault();
                if (currentPage == null)
                {
                    return;
                }

                // A top page whose BindingContext is not a BasePageModel gives null here, which
                // skips the internet check and goes straight to styling.
                var currentModel = currentPage.BindingContext as BasePageModel;

                if (currentModel != null && !await currentModel.IsInternetAvailableAsync())
                {
                    return;
                }
                else
                {
                    CommunityToolkit.Maui.Core.Platform.StatusBar.SetColor(Color.FromArgb(RalriVio.Helpers.AppColors.APP_STATUS_BAR_COLOR));
                    CommunityToolkit.Maui.Core.Platform.StatusBar.SetStyle(StatusBarStyle.LightContent);
                }
            }

            // Most cases replace MainPage with a new root, so the back stack of the previous root
            // is discarded. A pageType matched by no case leaves MainPage as it is.
            switch (pageType)
            {
                case RalriVio.Enums.ParentPageType.Entry:
                    var entryPageModel = new EntryPageModel();
                    Page entryPage = new EntryPage
                    {
                        BindingContext = entryPageModel
                    };
                    // The entry page is built directly with its own model and wrapped in a
                    // NavigationPage, without ViewFactory.
                    Application.Current.MainPage = new NavigationPage(entryPage);
                    break;

                case RalriVio.Enums.ParentPageType.Home:
                    // The Home root is built and set inside a main-thread dispatch, unlike the
                    // other cases, which set MainPage on the calling thread.
                    MainThread.InvokeOnMainThreadAsync(async () => {
                        NavigationPage navPage = new NavigationPage(ViewFactory.CreatePageWithGrid(AppMode.Parent, ".Parent.HomePageModel", ViewFactory.GetPageByPageModel(".Parent.HomePageModel"), true, ConstructorObjects, OnAppearingObjects, null, true));

                        Application.Current.MainPage = navPage;});
                     
                    break;

                case RalriVio.Enums.ParentPageType.Messages:
                    // A Settings flag chooses the new messenger page. That page gets no
                    // constructor or appearing objects, while the older message page gets both.
                    if (Settings.GetShowNewUI())
                    {
                        NavigationPage navPage = new NavigationPage(ViewFactory.CreatePageWithGrid(AppMode.Parent, ".Parent.NewMessagerPageModel", ".Parent.NewMessengerPage", true, null, null, null, true));
                        Application.Current.MainPage = navPage;
                    }
                    else
                    {
                        NavigationPage navPage = new NavigationPage(ViewFactory.CreatePageWithGrid(AppMode.Parent, ".Parent.MessagePageModel", ViewFactory.GetPageByPageModel(".Parent.MessagePageModel"), true, ConstructorObjects, OnAppearingObjects, null, true));
                        Application.Current.MainPage = navPage;
                    }
                    break;
                case RalriVio.Enums.ParentPageType.SentMessages:

                    // Sent messages, alerts, schedules and settings all follow the same pattern.
                    // Each looks up its registered page and builds it with
                    // ViewFactory.CreatePageWithGrid. The result is set as the root inside a
                    // NavigationPage.
                    NavigationPage navPageSentMsgs = new NavigationPage(ViewFactory.CreatePageWithGrid(AppMode.Parent, ".Parent.SentMessagesPageModel", ViewFactory.GetPageByPageModel(".Parent.SentMessagesPageModel"), true, ConstructorObjects, OnAppearingObjects, null, true));
                    Application.Current.MainPage = navPageSentMsgs;

                    break;

                case RalriVio.Enums.ParentPageType.Alerts:
                    NavigationPage navPage3 = new NavigationPage(ViewFactory.CreatePageWithGrid(AppMode.Parent, ".Parent.AlertPageModel", ViewFactory.GetPageByPageModel(".Parent.AlertPageModel"), true, ConstructorObjects, OnAppearingObjects, null, true));
                    Application.Current.MainPage = navPage3;
                    break;

                case RalriVio.Enums.ParentPageType.Schedules:
                    NavigationPage navPage4 = new NavigationPage(ViewFactory.CreatePageWithGrid(AppMode.Parent, ".Parent.SchedulePageModel", ViewFactory.GetPageByPageModel(".Parent.SchedulePageModel"), true, ConstructorObjects, OnAppearingObjects, null, true));
                    Application.Current.MainPage = navPage4;
                    break;

                case RalriVio.Enums.ParentPageType.Settings:
                    NavigationPage navPage5 = new NavigationPage(ViewFactory.CreatePageWithGrid(AppMode.Parent, ".Parent.SettingPageModel", ViewFactory.GetPageByPageModel(".Parent.SettingPageModel"), true, ConstructorObjects, OnAppearingObjects, null, true));                                        
                    Application.Current.MainPage = navPage5;
                    break;

                case RalriVio.Enums.ParentPageType.AddStudent:
                    // Add Student is pushed onto the current page's navigation rather than
                    // replacing the root. When the top page already is
                    // AddStudent_SelectStateDistrictPage, nothing is pushed, so a repeated request
                    // does not stack a second copy.
                    var page = Application.Current.MainPage.Navigation.NavigationStack.LastOrDefault();
                    if (page == null || page.Navigation == null)
                    {
                        break;
                    }
                    else if (!CommonHelper.AreStringsEqual(page.GetType().Name, "AddStudent_SelectStateDistrictPage"))//This is to cover the case that user is still on add student and did not finished yet.
                    {
                        var model = page.BindingContext as BasePageModel;
                        model.Push(".Parent.AddStudent_SelectStateDistrictPageModel", true, null, null, true, true);
                        // The hamburger flag is flipped, true becoming false and anything else
                        // becoming true, and then the menu animation runs if one is set.
                        if (model.IsHamburgerMenuVisible == true)
                        {
                            model.IsHamburgerMenuVisible = false;
                        }
                        else
                        {
                            model.IsHamburgerMenuVisible = true;
                        }
                        model.AnimateMenuAction?.Invoke();
                    }

                    break;

                case RalriVio.Enums.ParentPageType.About:
                    // About and Contact Us hand a link to the system through Launcher and leave
                    // MainPage unchanged.
                    Launcher.OpenAsync(new Uri("https://www.sportsportal.example"));
                    break;

                case RalriVio.Enums.ParentPageType.ContactUs:
                    Launcher.OpenAsync(new Uri("mailto:support@sportsportal.example"));
                    break;
                case RalriVio.Enums.ParentPageType.SignUp:
                    // Sign-up, the password pages, the social sign-in pages and one-time login are
                    // built with ViewFactory.CreatePage and set directly as MainPage, without a
                    // NavigationPage wrapper.
                    var signUpPage = ViewFactory.CreatePage(AppMode.Parent, ".Parent.SignUpPageModel", ViewFactory.GetPageByPageModel(".Parent.SignUpPageModel"), false, ConstructorObjects, OnAppearingObjects);
                    Application.Current.MainPage = signUpPage;
                    break;
                case RalriVio.Enums.ParentPageType.ForgotPassword:
                    var forgotPasswordPage = ViewFactory.CreatePage(AppMode.Parent, ".Shared.ForgotPasswordPageModel", ".Shared.ForgotPasswordPage", false, ConstructorObjects, OnAppearingObjects);
                    Application.Current.MainPage = forgotPasswordPage;
                    break;
                case RalriVio.Enums.ParentPageType.ResetPassword:
                    var resetPasswordPage = ViewFactory.CreatePage(AppMode.Parent, ".Shared.ResetPasswordMessageSentModel", ViewFactory.GetPageByPageModel(".Shared.ResetPasswordMessageSentModel"), false, ConstructorObjects, OnAppearingObjects);
                    Application.Current.MainPage = resetPasswordPage;
                    break;
                case RalriVio.Enums.ParentPageType.FacebookAuth:
                    var fbAuthPage = ViewFactory.CreatePage(AppMode.Parent, ".Parent.FacebookAuthenticationPageModel", ViewFactory.GetPageByPageModel(".Parent.FacebookAuthenticationPageModel"), false, ConstructorObjects, OnAppearingObjects);
                    Application.Current.MainPage = fbAuthPage;
                    break;
                    case RalriVio.Enums.ParentPageType.GoogleAuth:
                    var googleAuthPage = ViewFactory.CreatePage(AppMode.Parent, ".Parent.GoogleAuthPageModel", ViewFactory.GetPageByPageModel(".Parent.GoogleAuthPageModel"), false, ConstructorObjects, OnAppearingObjects);
                    Application.Current.MainPage = googleAuthPage;
                    break;
                case RalriVio.Enums.ParentPageType.OneTimeLogin:
                    var oneTimeLoginPage = ViewFactory.CreatePage(AppMode.Parent, ".Parent.OneTimeLoginPageModel", ViewFactory.GetPageByPageModel(".Parent.OneTimeLoginPageModel"), false, ConstructorObjects, OnAppearingObjects);
                    Application.Current.MainPage = oneTimeLoginPage;
                    break;

            }

        }

        protected override void OnStart()
        {
            // The static foreground flag is set here and cleared in OnSleep, so other code can
            // tell whether the app is in front.
            AppIsInForeGround = true;
        }

        //This method is trigger either when app goes to the background or when device is locked
        protected override void OnSleep()
        {
            AppIsInForeGround = false;

            //IF NOT PARENT CLOSE SIGNALR
            if (CurrentAppMode != AppMode.Parent)
            {
                App.SignalR?.DisconnectFromMessageHub();

                // Only Health mode records when the app went to sleep. Coach mode disconnects from
                // the message hub without recording a time.
                if (CurrentAppMode == AppMode.Health)
                {
                    TimeAppSlept = DateTimeOffset.Now;
                }
            }
        }

        /// <summary>
        /// Sets up push notifications for any mode other than Coach, which returns at once. On iOS
        /// it runs the InitPushNotif delegate when one has been assigned. It then sends the device
        /// token update on every platform.
        /// </summary>
        public static async Task ParentInitPushNotif()
        {
            if (App.CurrentAppMode == AppMode.Coach)
            {
                return;
            }

            if (App.isIOS)
            {
                //Let user subscribe to Push notification
                if (App.InitPushNotif != null)
                {
                    App.InitPushNotif();
                }
            }

            //Update Parent Device token in DB
            //It's redundent as we are also calling Post SignIn api after signing in which also updates Parent Device token in DB
            //But need to call this as well after rebooting to Update the Device token
            ParentUpdateDeviceToken();
        }

        /// <summary>
        /// Sends the stored device tokens to the server for CurrentUser. It sends nothing when
        /// there is no user, in Coach mode, or when both stored tokens are empty. Exceptions are
        /// logged and not rethrown.
        /// </summary>
        public static async Task ParentUpdateDeviceToken(bool isDelete = false)
        {
            try
            {
                if (CurrentUser == null)
                {
                    return;
                }

                if (CurrentAppMode == AppMode.Coach)
                {
                    return;
                }

                // GetDeviceToken() gives the token the existing comment calls old, and
                // GetDeviceToken(true) gives the one sent as NewToken.
                string deviceToken = Settings.GetDeviceToken(); //Get old token
                string updatedToken = Settings.GetDeviceToken(true);

                //Don't call the API if both are empty. If we don't do this null check, we'll have the possibility of deleting other notification entries which have device token as null.
                if (string.IsNullOrEmpty(deviceToken) && string.IsNullOrEmpty(updatedToken))
                {
                    return;
                }

                if(isDelete)
                {
                    // With isDelete, OldToken takes the updated token's value, so both fields
                    // carry the same token. For example, with stored tokens "A" and "B", a normal
                    // update sends Old "A" and New "B", while a delete sends Old "B" and New "B"
                    // with IsDelete true.
                    deviceToken = updatedToken;
                }

                var data = new UpdateDeviceTokenInfo()
                {
                    ParentID = CurrentUser.UserGuid,
                    IsIOS = App.isIOS,
                    IsTablet = App.IsTablet,
                    NewToken = updatedToken,
                    OldToken = deviceToken,
                    IsDelete = isDelete
                };
                string data_str = JsonConvert.SerializeObject(data);

                //Update in DB
                var deviceTokenUpdateResult = await AccountApiCallPublic.Get().UpdateDeviceNotificationToken(data_str);
                // Quotes are stripped first so that a JSON string reply of "error" also matches.
                // On a match the full payload is reported through Crashes.TrackError. Any other
                // reply is treated as success.
                if (CommonHelper.AreStringsEqual(CommonHelper.ConvertToStringAndRemoveQuotes(deviceTokenUpdateResult), "error"))
                {
                    Crashes.TrackError(new Exception("Error while updating user device token. Data: " + data_str));
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.App + NewRelicConstant.DOT + NewRelicConstant.PARENT_UPDATE_DEVICE_TOKEN);
            }
        }
    }
}
