using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Newtonsoft.Json.Linq;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using RalriVio.CoachApiCall.CoachEndpoints;
using RalriVio.Enums;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using RalriVio.PublicApiCall;
using RalriVio.PublicApiCall.PublicEndpoint;

namespace RalriVio.PageModels.Shared
{
    /// <summary>
    /// The base of every page model. ViewFactory makes the model with the constructor arguments a
    /// page is opened with, sets HamBurgerIsVisible and HasBottomNavBar, binds it to the page and
    /// calls OnAppearing each time the page appears. It gives the models property change notice,
    /// navigation (Push, Pop), dialogs and the loading indicator, the connection check, the side
    /// menu state and the version popup that VersionCheck fills.
    /// </summary>
    public class BasePageModel : INotifyPropertyChanged
    {
        /// <summary>
        /// The latest app version the API reported; VersionCheck compares the running one to it.
        /// </summary>
        public static string AppVersionFromApi { get; set; }

        /// <summary>
        /// IsUseApiService (or includeApiBase): the model reads the user's messenger version from
        /// the API when it is made, if someone is signed in. showLoadingText: the loading
        /// indicator shows the "Loading" text.
        /// </summary>
        public BasePageModel(bool IsUseApiService = true, bool includeApiBase = false, bool showLoadingText = false)
        {
            this.showLoadingText = showLoadingText;
            if ((IsUseApiService || includeApiBase) && App.CurrentUser != null)
            {
                _ = GetMessengerVersion();
            }
            // The side menu's email follows an update of it (UpdateEmailPageModel sends the new one).
            CommunityToolkit.Mvvm.Messaging.WeakReferenceMessenger.Default.Register<BasePageModel, string, string>(this, Constants.EVENT_ON_UPDATE_EMAIL,
                (model, email) => model.OnPropertyChanged(nameof(CurrentUserName)));
        }

        private readonly bool showLoadingText;

        #region Property change notice

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public void onPropChange([CallerMemberName] string propertyName = null)
        {
            OnPropertyChanged(propertyName);
        }

        protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (Equals(field, value))
            {
                return false;
            }
            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        #endregion Property change notice

        #region Page state

        private bool hamBurgerIsVisible;
        /// <summary>
        /// Whether the page has the side menu (set by ViewFactory).
        /// </summary>
        public bool HamBurgerIsVisible
        {
            get => hamBurgerIsVisible;
            set => SetProperty(ref hamBurgerIsVisible, value);
        }

        private bool hasBottomNavBar;
        public bool HasBottomNavBar
        {
            get => hasBottomNavBar;
            set => SetProperty(ref hasBottomNavBar, value);
        }

        private bool isNotRootPage;
        /// <summary>
        /// Whether the navigation bar offers a way back (CustomNavBar).
        /// </summary>
        public bool IsNotRootPage
        {
            get => isNotRootPage;
            set => SetProperty(ref isNotRootPage, value);
        }

        private string pageTitle;
        /// <summary>
        /// The title the navigation bar shows when ShowTitle is set.
        /// </summary>
        public string PageTitle
        {
            get => pageTitle;
            set => SetProperty(ref pageTitle, value);
        }

        private bool showTitle;
        public bool ShowTitle
        {
            get => showTitle;
            set => SetProperty(ref showTitle, value);
        }

        private bool showLogo;
        /// <summary>
        /// Whether the navigation bar shows the app's logo (in place of the title).
        /// </summary>
        public bool ShowLogo
        {
            get => showLogo;
            set => SetProperty(ref showLogo, value);
        }

        private bool showActivity;
        /// <summary>
        /// Whether the page shows its own activity indicator while it loads.
        /// </summary>
        public bool ShowActivity
        {
            get => showActivity;
            set => SetProperty(ref showActivity, value);
        }

        private bool isHamburgerMenuVisible;
        public bool IsHamburgerMenuVisible
        {
            get => isHamburgerMenuVisible;
            set => SetProperty(ref isHamburgerMenuVisible, value);
        }

        /// <summary>
        /// Whether the side menu is slid in; AnimateMenuAction flips it.
        /// </summary>
        public bool IsNavDrawerVisible { get; set; }

        /// <summary>
        /// Slides the side menu in or out (set by ViewFactory on pages with a menu).
        /// </summary>
        public Action AnimateMenuAction { get; set; }

        private bool isBusy;
        public bool IsBusy
        {
            get => isBusy;
            set => SetProperty(ref isBusy, value);
        }

        public bool ShowNewUI => App.Settings.GetShowNewUI();

        private bool isAddVisible;
        /// <summary>
        /// Whether the page shows its ad banner (App.showAds).
        /// </summary>
        public bool IsAddVisible
        {
            get => isAddVisible;
            set => SetProperty(ref isAddVisible, value);
        }

        private bool isLanguageImageVisible;
        /// <summary>
        /// Whether the navigation bar shows the flag of the app's language (LanguageImageSource).
        /// </summary>
        public bool IsLanguageImageVisible
        {
            get => isLanguageImageVisible;
            set => SetProperty(ref isLanguageImageVisible, value);
        }

        private string languageImageSource;
        public string LanguageImageSource
        {
            get => languageImageSource;
            set => SetProperty(ref languageImageSource, value);
        }

        #endregion Page state

        #region Version popup

        private bool isVersionPopupVisible;
        public bool IsVersionPopupVisible
        {
            get => isVersionPopupVisible;
            set => SetProperty(ref isVersionPopupVisible, value);
        }

        private bool isVersionPopupCancelBtnVisible;
        public bool IsVersionPopupCancelBtnVisible
        {
            get => isVersionPopupCancelBtnVisible;
            set => SetProperty(ref isVersionPopupCancelBtnVisible, value);
        }

        private string pupopVersionTitleLatest;
        public string PupopVersionTitleLatest
        {
            get => pupopVersionTitleLatest;
            set => SetProperty(ref pupopVersionTitleLatest, value);
        }

        private string pupopVersionTitleCurrent;
        public string PupopVersionTitleCurrent
        {
            get => pupopVersionTitleCurrent;
            set => SetProperty(ref pupopVersionTitleCurrent, value);
        }

        private string pupopVersionMessage;
        public string PupopVersionMessage
        {
            get => pupopVersionMessage;
            set => SetProperty(ref pupopVersionMessage, value);
        }

        #endregion Version popup

        #region Side menu and bottom bar

        /// <summary>
        /// The side menu's footer: who is signed in, and the app's version.
        /// </summary>
        public string CurrentUserName => App.Settings.GetCurrentUserName();
        public string AppVersion => AppInfo.Current.VersionString;

        /// <summary>
        /// The bottom bar's icons; the page of each spot sets its own to the blue one.
        /// </summary>
        private string homeImg = Images.HOME_GRAY_ICON;
        public string HomeImg
        {
            get => homeImg;
            set => SetProperty(ref homeImg, value);
        }

        private string spot1Img = Images.VECTOR_ICON_GRAY;
        public string Spot1Img
        {
            get => spot1Img;
            set => SetProperty(ref spot1Img, value);
        }

        private string spot2Img = Images.CHAT_ICON_GRAY;
        public string Spot2Img
        {
            get => spot2Img;
            set => SetProperty(ref spot2Img, value);
        }

        private string spot3Img = Images.CALENDAR_ICON_GRAY;
        public string Spot3Img
        {
            get => spot3Img;
            set => SetProperty(ref spot3Img, value);
        }

        private string spot4Img = Images.MEDICAL_ICON_GRAY;
        public string Spot4Img
        {
            get => spot4Img;
            set => SetProperty(ref spot4Img, value);
        }

        /// <summary>
        /// Sports mode shows the public treatment and performance tracker options (ShowPT); fine
        /// arts mode shows attendance and inventory in their place (ShowPTFineArts).
        /// </summary>
        private bool showPT;
        public bool ShowPT
        {
            get => showPT;
            set => SetProperty(ref showPT, value);
        }

        /// <summary>
        /// Whether the coach app runs in fine arts mode.
        /// </summary>
        public bool IsFineArts => App.CoachAppMode == LorvaRel.Objects.Enums.ModeType.FineArts;

        private bool showPTFineArts;
        public bool ShowPTFineArts
        {
            get => showPTFineArts;
            set => SetProperty(ref showPTFineArts, value);
        }

        private Command menuButtonClicked;
        /// <summary>
        /// The top bar's menu button: slides the side menu in or out.
        /// </summary>
        public Command MenuButtonClicked => menuButtonClicked ??= new Command(() => AnimateMenuAction?.Invoke());

        private Command backButtonClicked;
        /// <summary>
        /// The top bar's back button.
        /// </summary>
        public Command BackButtonClicked => backButtonClicked ??= new Command(async () => await Pop());

        private Command menuOptionClicked;
        /// <summary>
        /// An option of the side menu or the bottom bar, by name (the CommandParameter): closes the
        /// menu if it is open and opens the option's page for the app's mode. "LogOut" signs out.
        /// </summary>
        public Command MenuOptionClicked => menuOptionClicked ??= new Command((option) => OnMenuOption(Convert.ToString(option)));

        private void OnMenuOption(string option)
        {
            try
            {
                if (IsNavDrawerVisible)
                {
                    AnimateMenuAction?.Invoke();
                }
                if (CommonHelper.AreStringsEqual(option, Constants.LOGOUT))
                {
                    LogOut();
                    return;
                }
                if (App.CurrentAppMode == AppMode.Parent)
                {
                    switch (option)
                    {
                        case "Alert":
                            App.SwitchParentMainPage(ParentPageType.Alerts);
                            break;
                        case "Message":
                            App.SwitchParentMainPage(ParentPageType.Messages);
                            break;
                        case "Setting":
                            App.SwitchParentMainPage(ParentPageType.Settings);
                            break;
                        case "Schedule":
                            App.SwitchParentMainPage(ParentPageType.Schedules);
                            break;
                        default:
                            if (Enum.TryParse(option, out ParentPageType parentPage))
                            {
                                App.SwitchParentMainPage(parentPage);
                            }
                            break;
                    }
                    return;
                }
                CoachPageType page;
                switch (option)
                {
                    case Constants.SETTINGS:
                        page = CoachPageType.Setting;
                        break;
                    case Constants.ATTENDANCE_TRACKER:
                        page = CoachPageType.Attendance;
                        break;
                    case "Treatments":
                        page = CoachPageType.PublicTreatment;
                        break;
                    default:
                        if (!Enum.TryParse(option, out page))
                        {
                            return;
                        }
                        break;
                }
                if (App.CurrentAppMode == AppMode.Health)
                {
                    App.SwitchHealthMainPage(page);
                }
                else if (page == CoachPageType.Home)
                {
                    App.SwitchCoachMainPage(page, new object[] { false });
                }
                else if (page == CoachPageType.HealthMsg && !App.CurrentUser.AllowHealthMessenger)
                {
                    AlertAsync(AppResources.YouDoNotHaveAccessToHealthMessenger);
                }
                else if (page == CoachPageType.PublicTreatment && Constants.CheckPublicTreatmentAccess(App.UserType))
                {
                    AlertAsync(AppResources.YouDoNotHaveAccessToThisFeature);
                }
                else
                {
                    App.SwitchCoachMainPage(page);
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.BASE_PAGE_MODEL + NewRelicConstant.DOT + nameof(MenuOptionClicked));
            }
        }

        /// <summary>
        /// Ends the session: the device token is removed on the server, the stored token and its
        /// time are cleared (the start then shows the entry page), the chat hub is left and the
        /// entry page (the health login in health mode) is shown.
        /// </summary>
        private async void LogOut()
        {
            // The device token is removed on the server first, while the session still signs the
            // request.
            if (App.CurrentAppMode == AppMode.Parent)
            {
                await App.ParentUpdateDeviceToken(true);
            }
            else
            {
                var deviceToken = App.Settings.GetDeviceToken(true);
                await App.UpdateToken(deviceToken, deviceToken, false, updatingToken: true);
            }
            App.Settings.SetAccessToken(string.Empty);
            App.Settings.SetLastAccessTokenTimestamp(new DateTime(1900, 1, 1));
            if (App.SignalR != null)
            {
                await App.SignalR.DisconnectFromMessageHub();
            }
            App.CurrentUser = null;
            if (App.CurrentAppMode == AppMode.Parent)
            {
                App.SwitchParentMainPage(ParentPageType.Entry);
            }
            else if (App.CurrentAppMode == AppMode.Health)
            {
                App.SwitchHealthMainPage(CoachPageType.HealthLogin);
            }
            else
            {
                App.SwitchCoachMainPage(CoachPageType.Entry);
            }
        }

        /// <summary>
        /// The side menu's options for the coach app's mode, read again after the mode changes.
        /// </summary>
        public void InitHamburgerMenu()
        {
            ShowPT = !IsFineArts;
            ShowPTFineArts = IsFineArts;
            OnPropertyChanged(nameof(IsFineArts));
        }

        /// <summary>
        /// The bottom bar's icons, shown again after the mode changes.
        /// </summary>
        public void UpdateImageIcons()
        {
            OnPropertyChanged(nameof(HomeImg));
            OnPropertyChanged(nameof(Spot1Img));
            OnPropertyChanged(nameof(Spot2Img));
            OnPropertyChanged(nameof(Spot3Img));
            OnPropertyChanged(nameof(Spot4Img));
        }

        private int newAlertCount;
        /// <summary>
        /// The unread count on the side menu; the badge shows while it is above zero.
        /// </summary>
        public int NewAlertCount
        {
            get => newAlertCount;
            set
            {
                SetProperty(ref newAlertCount, value);
                OnPropertyChanged(nameof(NewAlertCountVisible));
            }
        }

        public bool NewAlertCountVisible => NewAlertCount > 0;

        /// <summary>
        /// Reads the signed-in user's unread count from the server: a parent's from the parent
        /// API, anybody else's from the coach API.
        /// </summary>
        public async Task GetNotifCount()
        {
            try
            {
                object result = App.CurrentAppMode == AppMode.Parent
                    ? await AccountApiCallPublic.Get().GetNewNotificationsCountByUserGuid()
                    : await NotificationApiCallCoach.Get().GetNewNotificationsCountByUserGuid(string.Empty);
                NewAlertCount = CommonHelper.ConvertToInteger(CommonHelper.ConvertToString(result));
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, nameof(BasePageModel) + "." + nameof(GetNotifCount));
            }
        }

        /// <summary>
        /// Sets the status of the parent's notices on the server (1 read).
        /// </summary>
        public async Task UpdateMessageStatus(System.Collections.Generic.List<Models.UpdateStatusInfo> list)
        {
            await AccountApiCallPublic.Get().UpdateNotificationStatus(list);
        }

        /// <summary>
        /// Marks one notice of the parent's inbox (version one) read, and counts the unread again.
        /// </summary>
        public async Task UpdatePublicAccountMessengerVersionOneMessageRead(string notificationId)
        {
            await UpdateMessageStatus(new System.Collections.Generic.List<Models.UpdateStatusInfo>
            {
                new Models.UpdateStatusInfo { ParentID = App.CurrentUser.UserGuid, Status = 1, NotifID = CommonHelper.ConvertToInteger(notificationId) }
            });
            await GetNotifCount();
        }

        #endregion Side menu and bottom bar

        #region Appearing

        /// <summary>
        /// Called each time the page appears, with the values it was opened with.
        /// </summary>
        public virtual void OnAppearing(params object[] args)
        {
        }

        #endregion Appearing

        #region Navigation

        /// <summary>
        /// The navigation of the app's current main page.
        /// </summary>
        public INavigation Navigation => Application.Current.MainPage.Navigation;

        /// <summary>
        /// Opens the page of a page model (".Parent.X" or a full name) through ViewFactory, with
        /// args for the model's constructor and onAppearingArgs for OnAppearing. addToNavigation
        /// pushes it on the navigation stack; otherwise it becomes the main page. showBackButton
        /// gives it the top bar with the back button; isBusyIndicatorEnabled shows the loading
        /// indicator while it is made.
        /// </summary>
        public async Task Push(string pageModel, bool addToNavigation, object[] args = null, object[] onAppearingArgs = null, bool showBackButton = true, bool isBusyIndicatorEnabled = true)
        {
            try
            {
                if (isBusyIndicatorEnabled)
                {
                    ShowLoading();
                }
                var pageName = App.ViewFactory.GetPageByPageModel(pageModel);
                var page = App.ViewFactory.CreatePageWithGrid(App.CurrentAppMode, pageModel, pageName, showBackButton, args, onAppearingArgs);
                if (page == null)
                {
                    return;
                }
                await MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    if (addToNavigation)
                    {
                        await Navigation.PushAsync(page);
                    }
                    else
                    {
                        Application.Current.MainPage = new NavigationPage(page);
                    }
                });
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.BASE_PAGE_MODEL + NewRelicConstant.DOT + nameof(Push));
            }
            finally
            {
                if (isBusyIndicatorEnabled)
                {
                    HideLoading();
                }
            }
        }

        /// <summary>
        /// The same, with the names some callers use: animated pushes the page with the
        /// navigation animation.
        /// </summary>
        public async Task Push(string pageModel, bool animated, object[] arguments)
        {
            try
            {
                var page = App.ViewFactory.CreatePageWithGrid(App.CurrentAppMode, pageModel, App.ViewFactory.GetPageByPageModel(pageModel), true, arguments);
                if (page != null)
                {
                    await MainThread.InvokeOnMainThreadAsync(() => Navigation.PushAsync(page, animated));
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.BASE_PAGE_MODEL + NewRelicConstant.DOT + nameof(Push));
            }
        }

        /// <summary>
        /// Pushes a page that the caller made on the navigation stack.
        /// </summary>
        public async Task Push(Page page)
        {
            await MainThread.InvokeOnMainThreadAsync(() => Navigation.PushAsync(page));
        }

        /// <summary>
        /// Goes back one page.
        /// </summary>
        public async Task Pop()
        {
            if (Navigation.NavigationStack.Count > 1)
            {
                await MainThread.InvokeOnMainThreadAsync(() => Navigation.PopAsync());
            }
        }

        #endregion Navigation

        #region Dialogs and loading

        public void ShowLoading()
        {
            IsBusy = true;
            UserDialogs.Instance.ShowLoading(showLoadingText ? AppResources.Loading : null);
        }

        public void HideLoading()
        {
            IsBusy = false;
            UserDialogs.Instance.HideLoading();
        }

        public void Alert(string message)
        {
            UserDialogs.Instance.Alert(message);
        }

        /// <summary>
        /// Shows the message; awaiting it waits until the user has closed it.
        /// </summary>
        public Task SimpleAlert(string message)
        {
            return UserDialogs.Instance.AlertAsync(message);
        }

        /// <summary>
        /// Scrolls the page's first scroll view to the index-th view of its content (the nearest
        /// one when out of range), placed as Microsoft.Maui.Controls.ScrollToPosition numbers it
        /// in type (0 MakeVisible, 1 Start, 2 Center, 3 End). A page without one is left as is.
        /// </summary>
        public async void ScrollToPosition(Page page, int index, int type)
        {
            try
            {
                var scrollView = page is null ? null : Microsoft.Maui.VisualTreeElementExtensions.GetVisualTreeDescendants(page).OfType<ScrollView>().FirstOrDefault();
                if (scrollView?.Content is not Layout layout || layout.Children.Count == 0)
                {
                    return;
                }
                var target = layout.Children[Math.Clamp(index, 0, layout.Children.Count - 1)] as Element;
                await scrollView.ScrollToAsync(target, (Microsoft.Maui.Controls.ScrollToPosition)type, true);
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.BASE_PAGE_MODEL + NewRelicConstant.DOT + nameof(ScrollToPosition));
            }
        }

        public Task AlertAsync(string message)
        {
            return UserDialogs.Instance.AlertAsync(message);
        }

        public Task<bool> Confirm(string message, string title, string okText, string cancelText)
        {
            return UserDialogs.Instance.ConfirmAsync(message, title, okText, cancelText);
        }

        public void ShowToastMessage(string message)
        {
            UserDialogs.Instance.Toast(new ToastConfig(message));
        }

        #endregion Dialogs and loading

        #region Connection and version

        /// <summary>
        /// Loads the injury reference data into App.InjuryRefDetailsPro (pro) or
        /// App.InjuryRefDetails (basic), for the given district when one is named.
        /// </summary>
        public async Task CallProOrBasicInjuryRefDetails(bool isProVersion, Guid? districtId = null)
        {
            if (isProVersion)
            {
                await App.GetInjuryRefDetailsPro(districtId);
            }
            else
            {
                await App.GetInjuryRefDetails(districtId);
            }
        }

        /// <summary>
        /// True when the device has internet access; otherwise tells the user and gives false.
        /// </summary>
        public Task<bool> IsInternetAvailableAsync()
        {
            return ConnectivityHelper.IsInternetAvailableAsync();
        }

        /// <summary>
        /// Sets the status of the user's notices (1 read, 2 delete) on the server; true when the
        /// server answers "success".
        /// </summary>
        public async Task<bool> UpdateNonMessageStatusBase(int status, System.Collections.Generic.List<int> idList)
        {
            var response = await NotificationApiCallCoach.Get().UpdateNotificationStatus(status, idList);
            return response != null && CommonHelper.AreStringsEqual(CommonHelper.ConvertDynamicToString(response), "success");
        }

        /// <summary>
        /// Asks the API which messenger the signed-in user has and keeps the answer in the
        /// settings (ShowNewUI).
        /// </summary>
        public async Task GetMessengerVersion()
        {
            try
            {
                if (App.CurrentUser == null)
                {
                    return;
                }
                object version;
                if (App.CurrentAppMode == AppMode.Parent)
                {
                    version = await RestService.Get(MessengerEndpointPublic.MESSENGER_CHECK_MESSENGER_VERSION_BY_USER_GUID + PublicAttribute.QUESTION_MARK + PublicAttribute.USER_GUID + App.CurrentUser.UserGuid);
                }
                else
                {
                    version = await NotificationApiCallCoach.Get().CheckMessengerVersionByUserGUID(App.CurrentUser.UserGuid);
                }
                var value = CommonHelper.ConvertToString(version).Replace("\"", string.Empty);
                if (!string.IsNullOrEmpty(value))
                {
                    App.Settings.SetShowNewUI(CommonHelper.ConvertToInteger(value) == (int)MessengerVersionEnum.NewMessengerUI);
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.BASE_PAGE_MODEL + NewRelicConstant.DOT + NewRelicConstant.GET_MESSENGER_VERSION);
            }
        }

        /// <summary>
        /// Reads the latest published version of the app from the API (the store's version for
        /// this platform), keeps it in BasePageModel.AppVersionFromApi and returns it; a ForceUpgrade
        /// flag in the answer sets App.LorvaRelAppForceUpgrade. When the API gives no version the
        /// running version is returned, so no update notice is shown for it.
        /// </summary>
        public async Task<string> GetAppVersion(bool isParent = true)
        {
            string version = null;
            try
            {
                string result = await RestService.Get(Constants.getAPPVersionUrl());
                if (!String.IsNullOrWhiteSpace(result))
                {
                    JToken token = JToken.Parse(result);
                    if (token.Type == JTokenType.Object)
                    {
                        version = (string)(App.isIOS ? token["IOSVersion"] : token["AndroidVersion"]) ?? (string)token["Version"];
                        if (token["ForceUpgrade"] != null)
                            App.LorvaRelAppForceUpgrade = (bool)token["ForceUpgrade"];
                    }
                    else if (token.Type == JTokenType.String)
                    {
                        version = (string)token;
                    }
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, nameof(BasePageModel) + "." + nameof(GetAppVersion));
            }
            if (String.IsNullOrWhiteSpace(version))
                version = VersionTracking.CurrentVersion;
            AppVersionFromApi = version;
            return version;
        }

        #endregion Connection and version

        #region Files, permissions and rating

        private bool showAddFile;
        /// <summary>
        /// Whether the user may add (and delete) forms and files in the current mode; set by
        /// ShowAddFileOption.
        /// </summary>
        public bool ShowAddFile
        {
            get => showAddFile;
            set => SetProperty(ref showAddFile, value);
        }

        /// <summary>
        /// The user's forms rights as the API last reported them.
        /// </summary>
        public Models.AthleticAlternateFormPermission AthleticAlternateFormPermission { get; set; }

        /// <summary>
        /// Reads the user's forms rights from the API and sets ShowAddFile for the current mode.
        /// </summary>
        public async Task ShowAddFileOption()
        {
            try
            {
                AthleticAlternateFormPermission = await RalriVio.CoachApiCall.UserApiCallCoach.Get().GetUserAthleticFormsPermission();
                ShowAddFile = AthleticAlternateFormPermission != null
                    && (App.CoachAppMode == LorvaRel.Objects.Enums.ModeType.FineArts ? AthleticAlternateFormPermission.IsFineArtsFormsEnabled : AthleticAlternateFormPermission.IsAthleticsFormsEnabled);
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.BASE_PAGE_MODEL + NewRelicConstant.DOT + nameof(ShowAddFileOption));
            }
        }

        /// <summary>
        /// Asks for the camera and photo permissions; false (after telling the user) when one is
        /// refused. A platform without a permission model grants both.
        /// </summary>
        public async Task<bool> CheckCameraAndPhotoPermission()
        {
            try
            {
                if (await Permissions.RequestAsync<Permissions.Camera>() != PermissionStatus.Granted)
                {
                    SimpleAlert(AppResources.CameraPermissionIsRequiredForTakingPhoto);
                    return false;
                }
                if (await Permissions.RequestAsync<Permissions.Photos>() != PermissionStatus.Granted)
                {
                    SimpleAlert(AppResources.StoragePermissionIsRequiredForSelectingPhoto);
                    return false;
                }
                return true;
            }
            catch (Exception ex) when (ex is FeatureNotSupportedException || ex is NotImplementedException)
            {
                return true;
            }
        }

        /// <summary>
        /// Maps a choice of a file action sheet in the app's language back to the English label
        /// that the callers switch on; any other text comes back as it is.
        /// </summary>
        public string ChangeSelectionToEnglish(string selection)
        {
            if (selection == AppResources.TakePhoto) return "Take Photo";
            if (selection == AppResources.ChooseFromGallery) return "Choose from gallery";
            if (selection == AppResources.ChooseFromFiles) return "Choose from files";
            if (selection == AppResources.Cancel) return "Cancel";
            return selection;
        }

        /// <summary>
        /// Shows the rate-the-app popup once, when a successful action has first marked it due
        /// (AppPreferences.SetAppRatePopupShow); later successes don't bring it back.
        /// </summary>
        public void ShowRatePopup()
        {
            if (!Preferences.Default.Get("AppRatePopupShow", false) || Preferences.Default.Get("AppRatePopupShown", false))
            {
                return;
            }
            App.Settings.SetAppRatePopupShow(false);
            Preferences.Default.Set("AppRatePopupShown", true);
            _ = Mopups.Services.MopupService.Instance.PushAsync(new RalriVio.Pages.Shared.RateAppPopup { BindingContext = this });
        }

        public Command CancelRatePopupBtnClicked => new Command(async () => await Mopups.Services.MopupService.Instance.PopAsync());

        public Command SubmitReviewRatePopupBtnClicked => new Command(async () =>
        {
            await Mopups.Services.MopupService.Instance.PopAsync();
            await Launcher.OpenAsync(Constants.ANDROID_APP_PLAY_STORE_URL);
        });

        #endregion Files, permissions and rating
    }
}
