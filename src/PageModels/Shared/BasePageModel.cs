using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Acr.UserDialogs;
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
        }

        private readonly bool showLoadingText;

        #region Property change notice

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public void onPropChange(string propertyName)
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

        #region Appearing

        /// <summary>
        /// Called each time the page appears, with the values it was opened with.
        /// </summary>
        public virtual void OnAppearing(object[] args)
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

        public void SimpleAlert(string message)
        {
            UserDialogs.Instance.Alert(message);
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
        /// True when the device has internet access; otherwise tells the user and gives false.
        /// </summary>
        public Task<bool> IsInternetAvailableAsync()
        {
            return ConnectivityHelper.IsInternetAvailableAsync();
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

        #endregion Connection and version
    }
}
