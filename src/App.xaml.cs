using System;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using Acr.UserDialogs;
using RalriVio.Enums;
using RalriVio.Models;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Storage;
using Microsoft.Maui.Platform;
using System.Collections.Generic;
using RalriVio.Helpers;
using LorvaRel.Helpers;
using System.Threading;
using System.Globalization;
using System.Linq;
using RalriVio.LanguageResource;
using System.Collections.ObjectModel;
using LorvaRel.Objects;
using Microsoft.Maui.Handlers;
using Plugin.MauiMTAdmob;
using RalriVio.Controls;

namespace RalriVio
{
	public partial class App : Application
	{
        public static bool isPageAppeared = false;       
        public static LorvaRelUserMini CurrentUser = null;
        public static AthleteMobile SelectedAthlete = null;
        public static MessageInformation MessageInformation = null;
        public static ScheduleMobile SelectedSchedule = null;
        public static InjuryInfo SelectedInjuryInfo = null;
        public static ScheduleSearchInfo SchedulePreSelectedValues = null;
        public static int AthleticDirectorID = 0;
        public static bool DefaultDateFormatFlag = true;
        public static int UserType = 0;
        public static string DistrictGuid = null;
        public static int DistrictID = 0;
        public static Dictionary<int, List<int>> SchoolsAndSports = null;
        public static string SelectedPDFURI = null;
        public static string Android_iCalURL = null;
        public static int Inbox_SelectedPage = 0;
        public static DistrictHealthPartner HealthPartner = null;
        public static MediaSelected MediaSelectedType = MediaSelected.None;
        public static List<string> TempPhotoFiles = new List<string>();
        public static Plugin.Media.Abstractions.MediaFile SelectedFile = null;
        public static FileResult SelectedPickedFile = null;
        public static string SelectedPickedFileLocation = null;
        public static ObservableCollection<MediaFile> Media;
        public static bool ReadyToCleanPdfTempFolder = true;
        public static string PDFTempFolderName = null;
        public static Interfaces.IUtility Utility = null;
        public static PublicTreatmentMode SelectedPublicTreatmentMode = PublicTreatmentMode.SID;
        public static bool EditMode_Schedule = false;
        public static Guid CurrentAthleteDistrictId = Guid.Empty;
        public static string ChatID = null;
        public static bool ViewGameDetailNoMenu = false;
        public static Interfaces.IOpenFileByName OpenFile = null;
        public static string LastKnownSelectedPageType = null;
        /// <summary>
        /// Parameterless, void-returning callback type for starting push notification setup; any method
        /// assigned to it must take no arguments and return nothing.
        /// </summary>
        public delegate void InitPushNotifDelegate();
        public static InitPushNotifDelegate InitPushNotif = null;
        public static AppMode CurrentAppMode = AppMode.Coach;
        public static bool isIOS = false;
        public static bool IsTablet = false;
        public static bool IsSimulator = false;
        public static string AppVersion = null;
        public static bool IsIphoneXOrAbove = false;
        public static DateTimeOffset TimeAppSlept;
        public static bool AppIsInForeGround = false;
        public static int SelectedInjuryTreatmentId { get; set; } = 0;
        public static LorvaRel.Objects.Enums.ModeType CoachAppDistrictMode { get; set; } = LorvaRel.Objects.Enums.ModeType.Standard;
        public static LorvaRel.Objects.Enums.ModeType CoachAppMode { get; set; } = LorvaRel.Objects.Enums.ModeType.Standard;
        public static string SelectedYear = null;
        public static bool ShowFineArtsSwitch { get; set; } = false;
        public static CrossComChannel CrossCom = null;

        public static PackageDelivery PkgDelivery = null;

        public static ViewFactory ViewFactory = null;

        public static SignalRHelper SignalR = null;

        public static AppPreferences Settings = null;

        public static AttendanceTrackerEligibility Attendance { get; set; } = null;

        public static bool showAds = false;

        public static bool LorvaRelAppForceUpgrade = false;

        public static int EnterYear = 0;

        public static ObservableCollection<StudentCell> ClaimedStudents = null;

        public static string AdUnitId = null;

        public static bool IsSportAndStudentSelected = false;

        public static bool ShowParentAndStudentTab = false;

        public static bool ShowStudentTab = false;

        public static bool ShowParentTab = false;

        public static bool ShowStaffTab = false;

        public static bool IsGroupLeave = false;

        public static bool IsPowerByLogoClicked = false;

        private const int ScrollBarSize = 50;

        private const int RedColorInRGB = 171;

        private const int GreenColorInRGB = 5;

        private const int BlueColorInRGB = 53;

        private const int AllMessages = 0;

        private const int AllMessageStatus = 0;

        private const int MessageType = 0;

        /// <summary>
        /// Runs after the constructor. If the startup navigation left no main page (for example a
        /// valid saved session whose mode is neither Coach nor Health), this falls back to the
        /// coach home and registers push tokens.
        /// </summary>
        protected override Microsoft.Maui.Controls.Window CreateWindow(IActivationState activationState)
        {
            if (MainPage == null)
            {
                SwitchCoachMainPage(CoachPageType.Home, new object[] { true });

                UpdateDeviceAndVoIPToken();
            }

            return base.CreateWindow(activationState);
        }

        public App ()
        {
            // Set before any page is built, so code reading it during InitializeComponent already
            // sees true.
            isPageAppeared = true;
            InitializeComponent();

            // Enabled before Start so crashes during the rest of startup are reported too.
            NewRelic.MAUI.Plugin.CrossNewRelic.Current.HandleUncaughtException(true);

            if (Microsoft.Maui.Devices.DeviceInfo.Current.Platform == Microsoft.Maui.Devices.DevicePlatform.Android)
            {
                NewRelic.MAUI.Plugin.CrossNewRelic.Current.Start("ANDROID_NEW_RELIC_APP_TOKEN");
            }
            else if (Microsoft.Maui.Devices.DeviceInfo.Current.Platform == Microsoft.Maui.Devices.DevicePlatform.iOS)
            {
                NewRelic.MAUI.Plugin.CrossNewRelic.Current.Start("IOS_NEW_RELIC_APP_TOKEN");
            }


            // Ads are configured and an interstitial is requested on every launch, before any page
            // or sign-in state exists.
            CrossMauiMTAdmob.Current.UserPersonalizedAds = true;

            CrossMauiMTAdmob.Current.AdsId = "YOUR_AD_MANAGER_AD_UNIT_ID";

            CrossMauiMTAdmob.Current.UserPersonalizedAds = true;

            CrossMauiMTAdmob.Current.ShowInterstitial();

            string v_isFirstLaunchEver = VersionTracking.Default.IsFirstLaunchEver.ConvertToString();
            string v_isFirstLaunchForCurrentVersion = VersionTracking.Default.IsFirstLaunchForCurrentVersion.ConvertToString();
            string v_isFirstLaunchForCurrentBuild = VersionTracking.Default.IsFirstLaunchForCurrentBuild.ConvertToString();
            string v_currentVersion = VersionTracking.Default.CurrentVersion.ConvertToString();
            string v_currentBuildNumber = VersionTracking.Default.CurrentBuild.ConvertToString();
            string v_firstInstalledVersion = VersionTracking.Default.FirstInstalledVersion.ConvertToString();
            string v_firstInstalledBuildNumber = VersionTracking.Default.FirstInstalledBuild.ConvertToString();
            string v_versionHistory = string.Join(',', VersionTracking.Default.VersionHistory);
            string v_buildHistory = string.Join(',', VersionTracking.Default.BuildHistory);
            string v_previousVersion = VersionTracking.Default.PreviousVersion.ConvertToString();
            string v_previousBuildNumber = VersionTracking.Default.PreviousBuild.ConvertToString();

            // Resource label followed by the raw version string, for example "Version " + "2.4.1".
            AppVersion = LanguageResource.AppResources.Version + VersionTracking.Default.CurrentVersion.ConvertToString();

#if ANDROID
            // Android-only view properties. AppendToMapping applies to every CollectionView in the
            // app, not only ones with this key.
            Microsoft.Maui.Controls.Handlers.Items.CollectionViewHandler.Mapper.AppendToMapping("CollectionView", (handler, view) =>
            {
                handler.PlatformView.VerticalScrollBarEnabled = true;
                handler.PlatformView.ScrollBarStyle = Android.Views.ScrollbarStyles.OutsideInset;
                handler.PlatformView.VerticalScrollbarThumbDrawable = AndroidX.AppCompat.Content.Res.AppCompatResources.GetDrawable(Platform.AppContext, RalriVio.Resource.Drawable.customscrollbar);
                handler.PlatformView.ScrollbarFadingEnabled = true;
                // Raw pixels, not device-independent units, so the bar looks thinner on dense
                // screens.
                handler.PlatformView.ScrollBarSize = ScrollBarSize; // Size in pixels
            });

            // Applies to every Entry, but only CustomEntry instances are changed. The underline
            // tint is set to the control's own background color so it blends in.
            Microsoft.Maui.Handlers.EntryHandler.Mapper.AppendToMapping("CustomEntry", (handler, view) =>
            {
                if (view is CustomEntry customEntry)
                {
                    var originalBackgroundColor = customEntry.BackgroundColor;
                    handler.PlatformView.BackgroundTintList = Android.Content.Res.ColorStateList.ValueOf(originalBackgroundColor.ToPlatform());
                }
            });

            // Transparent tint hides the Android underline on every Editor, DatePicker and
            // TimePicker.
            Microsoft.Maui.Handlers.EditorHandler.Mapper.AppendToMapping("CustomEditor", (handler, view) =>
            {
                handler.PlatformView.BackgroundTintList = Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.Transparent);
            });

            Microsoft.Maui.Handlers.DatePickerHandler.Mapper.AppendToMapping("CustomDatePicker", (handler, view) =>
            {
                handler.PlatformView.BackgroundTintList = Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.Transparent);
            });

            Microsoft.Maui.Handlers.TimePickerHandler.Mapper.AppendToMapping("CustomTimePicker", (handler, view) =>
            {
                handler.PlatformView.BackgroundTintList = Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.Transparent);
            });
#endif

            Microsoft.Maui.Handlers.RadioButtonHandler.Mapper.AppendToMapping("RadioButton", (handler, view) =>
            {
            });

#if ANDROID
            Microsoft.Maui.Handlers.SwitchHandler.Mapper.AppendToMapping("Switch", (handler, view) =>
            {
                // Android uses the first state set that matches. The empty set matches anything,
                // so it must stay after the checked set or every switch would show the unchecked
                // color.
                handler.PlatformView.TrackTintList = new Android.Content.Res.ColorStateList(new[]
                {
                    new[] { Android.Resource.Attribute.StateChecked }, // ON state
                    new int[0]  // OFF state
                }, new[]
                {
                    (int)Android.Graphics.Color.ParseColor("#FFFFFFFF"), // ON color
                    (int)Android.Graphics.Color.ParseColor("#FFBBBBBB")  // OFF color
                });
            });

            Microsoft.Maui.Handlers.PickerHandler.Mapper.AppendToMapping("CustomPicker", (handler, view) =>
            {
                handler.PlatformView.SetBackgroundColor(Android.Graphics.Color.Transparent);
                handler.PlatformView.SetTextColor(Android.Graphics.Color.Black);
            });
#endif

            // Must exist before SetAppLanguage and CheckAccessTokenAndNavigate, which both read or
            // write through it.
            Settings = new AppPreferences();

            SetAppLanguage();

            ViewFactory = new ViewFactory();

            if ((string)Microsoft.Maui.Controls.Device.RuntimePlatform == "iOS")
            {
                isIOS = true;
            }
            else
            {
                isIOS = false;
            }
           
            EditMode_Schedule = false;
            AthleticDirectorID = 0;
            UserType = 0;

            DefaultDateFormatFlag = true;

            Inbox_SelectedPage = 0;

            TempPhotoFiles = new List<string>();

            SchoolsAndSports = new Dictionary<int, List<int>>();

            SelectedPublicTreatmentMode = PublicTreatmentMode.SID;

            // Resolved before IsIphoneXOrAbove is called on it below.
            Utility = Resolver.Resolve<Interfaces.IUtility>();
            
            OpenFile = Resolver.Resolve<Interfaces.IOpenFileByName>();

            IsIphoneXOrAbove = Utility.IsIphoneXOrAbove();
            IsSimulator = Microsoft.Maui.Devices.DeviceInfo.Current.DeviceType == Microsoft.Maui.Devices.DeviceType.Virtual;

            SelectedPDFURI = string.Empty;
            PDFTempFolderName = string.Empty;
            ReadyToCleanPdfTempFolder = true;

            // Pick events can arrive off the UI thread. The add is marshalled because Media may be
            // bound to a view. Media must be assigned before the first pick, since it starts
            // unset.
            Utility.OnMediaPicked += (s, a) =>
            {
                Microsoft.Maui.ApplicationModel.MainThread.InvokeOnMainThreadAsync(() =>
                {
                    Media.Add(a);
                });
            };

            IsTablet = (Microsoft.Maui.Devices.DeviceInfo.Current.Idiom.ConvertToString().AreStringsEqual("tablet"));

            RegisterParentPages();

            // The mode must be loaded first because CheckAccessTokenAndNavigate branches on it.
            // The task is not awaited, since a constructor cannot await.
            CurrentAppMode = Settings.GetAppMode();
            CheckAccessTokenAndNavigate();
        }

        private void SetAppLanguage()
        {
            string localeString = CultureInfo.CurrentCulture.Name;

            string culture = string.Empty;

            // Substring match, so any culture name containing "es" (such as "es-MX") maps to
            // es-ES. Everything else falls back to en-US.
            if (localeString.Contains("es"))
            {
                culture = "es-ES";
            }
            else
            {
                culture = "en-US";
            }

            // Only the current thread's culture is changed. The chosen culture is also persisted
            // in Settings.
            Thread.CurrentThread.CurrentCulture = new CultureInfo(culture);
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(culture);

            Settings.SetAppLocale(culture);
        }

        protected override void OnAppLinkRequestReceived(Uri uri)
        {
            base.OnAppLinkRequestReceived(uri);
        }

        public static async Task CheckAccessTokenAndNavigate()
        {
            // Parent sessions last up to 180 days. Coach and health sessions last 30 days.
            if (CurrentAppMode == AppMode.Parent)
            {
                // Check if has AccessToken and last timestamp

                if (Settings.GetLastAccessTokenTimestamp().Year == 1900)
                {
                    // LOGIN
                    SwitchParentMainPage(ParentPageType.Entry);
                }
                else
                {
                    TimeSpan t1 = DateTime.Now - Settings.GetLastAccessTokenTimestamp();

                    if (t1.TotalDays > 180)
                    {
                        // LOGIN
                        SwitchParentMainPage(ParentPageType.Entry);
                    }
                    else
                    {
                        // A parent session is rebuilt without password or UserId, the same fields
                        // as PopulateCurrentUser.
                        CurrentUser = new LorvaRelUserMini
                        {
                            AccessToken = Settings.GetAccessToken(),
                            UserGuid = Settings.GetCurrentUserGuid().ConvertToGuid(),
                            UserName = Settings.GetCurrentUserName(),
                            UserType = Settings.GetCurrentUserType(),
                            UserTypeIdFA = Settings.GetUserTypeIdFA(),
                            UserTypeIdAthletics = Settings.GetUserTypeIdAthletics()
                        };

                        SwitchParentMainPage(ParentPageType.Home);
                      
                    
                        ParentInitPushNotif();
                    }
                }

            }
            else
            {
                var lastAccessTokenTimestamp = Settings.GetLastAccessTokenTimestamp();

                var token = Settings.GetAccessToken();

                var username = Settings.GetCurrentUserName();
               
                var password = Settings.GetCurrentPassword();

                var userGuid = Settings.GetCurrentUserGuid();

                var userid = Settings.GetCurrentUserId();

                // A timestamp saved 29 days ago restores the session; one saved 31 days ago goes
                // to login. All four stored values must also be present.
                TimeSpan t1 = DateTime.Now - lastAccessTokenTimestamp;

                if (t1.TotalDays < 30 && !string.IsNullOrEmpty(username) && !string.IsNullOrEmpty(userGuid) && userid > 0 && !string.IsNullOrEmpty(token))
                {
                    CurrentUser = new LorvaRelUserMini
                    {
                        UserName = username,
                        Password = password,
                        AccessToken = token,
                        UserGuid = userGuid.ConvertToGuid(),
                        UserId = userid.ConvertToInteger(),
                        UserTypeIdAthletics = Settings.GetUserTypeIdAthletics(),
                        UserTypeIdFA = Settings.GetUserTypeIdFA()
                    };

                    var deviceToken = Settings.GetDeviceToken(false);

                    var voipToken = Settings.GetDeviceToken(true);

                    // With a valid session but a mode other than Coach or Health, no page is
                    // chosen here.
                    if (CurrentAppMode == AppMode.Coach)
                    {

                        // Read before the home page is built, presumably so the page sees the
                        // stored mode.
                        CoachAppMode = Settings.GetCoachAppMode();

                        CurrentUser.AllowHealthMessenger = Settings.GetAllowHealthMessenger();

                        SwitchCoachMainPage(CoachPageType.Home, new object[] { true });

                        UpdateDeviceAndVoIPToken();
                    }
                    else if (CurrentAppMode == AppMode.Health)
                    {

                        var currentOrgGuid = Settings.GetCurrentProviderOrgGuid();

                        // With no saved organisation, Guid.Empty is used instead of converting an
                        // empty string.
                        CurrentUser.ProviderOrgGuid = string.IsNullOrEmpty(currentOrgGuid) ? Guid.Empty : currentOrgGuid.ConvertToGuid();

                        // The existing hub helper is reused across calls, but a connect is issued
                        // every time.
                        if (SignalR == null)
                        {
                            SignalR = new SignalRHelper();
                        }

                        // reconnect
                        SignalR.ConnectToMessageHub();

                        SwitchHealthMainPage(CoachPageType.HealthMsg);

                        if (isIOS)
                        {
                            // Should only register for iOS devices, Android wont need VoIPToken
                            var oldApnsToken = Settings.GetVoIPToken(false);

                            // The stored VoIP token with flag true is the current one and flag
                            // false the previous one. The call pattern matches
                            // UpdateDeviceAndVoIPToken.
                            UpdateToken(Settings.GetVoIPToken(true), oldApnsToken, true);

                            InitPushNotif?.Invoke();
                        }

                        // voipToken holds GetDeviceToken(true) and deviceToken
                        // GetDeviceToken(false), so this passes new and old in the same order as
                        // UpdateDeviceAndVoIPToken.
                        UpdateToken(voipToken, deviceToken, false);
                    }

                }
                else
                {
                    // Every non-coach mode, including an unset mode, goes to the health login.
                    if (CurrentAppMode == AppMode.Coach)
                    {
                        SwitchCoachMainPage(CoachPageType.Entry);
                    }
                    else
                    {
                        SwitchHealthMainPage(CoachPageType.Entry);
                    }
                    // LOGIN
                }
            }
        }

        /// <summary>
        /// Builds the user from stored values only. Password and UserId are not included.
        /// </summary>
        public static LorvaRelUserMini PopulateCurrentUser()
        {
           return new LorvaRelUserMini
            {
                AccessToken = Settings.GetAccessToken(),
                UserGuid = Settings.GetCurrentUserGuid().ConvertToGuid(),
                UserName = Settings.GetCurrentUserName(),
                UserType = Settings.GetCurrentUserType(),
                UserTypeIdFA = Settings.GetUserTypeIdFA(),
                UserTypeIdAthletics = Settings.GetUserTypeIdAthletics()
            };
        }
        /// <summary>
        /// The three resource keys must exist as Styles; a missing one gives null here and fails on
        /// Setters. Setters are appended, so each call adds another set.
        /// </summary>
        private void AdjustStyles()
        {
			var masterWrapper = Microsoft.Maui.Controls.Application.Current.Resources[ "MasterWrapper"] as Microsoft.Maui.Controls.Style;
            var bodyWrapper = Microsoft.Maui.Controls.Application.Current.Resources[ "BodyWrapper"] as Microsoft.Maui.Controls.Style;
            var gridMenuStyle = Microsoft.Maui.Controls.Application.Current.Resources["GridMenuStyle"] as Microsoft.Maui.Controls.Style;

            // Android keeps zero margins. iOS reserves 20/30 on older phones and 40/50 on iPhone X
            // and later.
            var topMargin = 0;
            var bottomMargin = 0;

            if (isIOS)
            {
                if (IsIphoneXOrAbove)
                {
                    topMargin = 40;
                    bottomMargin = 50;
                }
                else
                {
                    topMargin = 20;
                    bottomMargin = 30;
                }
            }

            masterWrapper.Setters.Add(new Microsoft.Maui.Controls.Setter
            {
                Property = Microsoft.Maui.Controls.View.MarginProperty,
                Value = new Microsoft.Maui.Thickness(0, topMargin, 0, 0)
            });

            bodyWrapper.Setters.Add(new Microsoft.Maui.Controls.Setter
            {
                Property = Microsoft.Maui.Controls.Compatibility.RelativeLayout.YConstraintProperty,
                Value = Microsoft.Maui.Controls.Compatibility.Constraint.RelativeToParent((parent) =>
                {
                    // Fixed offset of 50 regardless of parent size.
                    return 50;
                })
            });

            gridMenuStyle.Setters.Add(new Microsoft.Maui.Controls.Setter
            {
                Property = Microsoft.Maui.Controls.View.MarginProperty,
                Value = new Microsoft.Maui.Thickness(0, bottomMargin, 0, isIOS ? IsIphoneXOrAbove ? 30 : 00 : 00)
            });
        }

        private static string SafeConvert(object value)
        {
            // Gives "Unknown" when the conversion yields null, so every attribute key gets a
            // value.
            return value.ConvertToString() ?? "Unknown";
        }

        public static void GlobalLog(Exception ex, string className = "")
        {
            // Read outside the try, so a failure reading the setting reaches the caller. Failures
            // while recording are swallowed.
            bool status = Settings.GetNewRelicStatus();

            try
            {

                if (status)
                {
                    // Null-conditional user fields let this log before anyone has signed in.
                    NewRelic.MAUI.Plugin.CrossNewRelic.Current.RecordException(ex, new Dictionary<string, dynamic>
                    {
                        { "UserName", SafeConvert(CurrentUser?.UserName) },
                        { "UserType", SafeConvert(CurrentUser?.UserType) },
                        { "AppMode", SafeConvert(CurrentAppMode) },
                        { "CoachAppMode", SafeConvert(CoachAppMode) },
                        { "CoachAppDistrictMode", SafeConvert(CoachAppDistrictMode) },
                        { "IsIOS", SafeConvert(isIOS) },
                        { "ClassName", SafeConvert(className) },
                        { "UserGUID", SafeConvert(CurrentUser?.UserGuid) },
                        { "UserId", SafeConvert(CurrentUser?.UserId) },
                        { "Exception", SafeConvert(ex) }
                    });
                }
            }
            catch (Exception)
            {
            }
        }

        public static async Task SimpleAlert(string s)
        {
            // Not awaited, so this returns once the alert is shown, not when it is dismissed.
            UserDialogs.Instance.AlertAsync(s);
        }

		public static void ShowLoading()
		{
			UserDialogs.Instance.ShowLoading();
		}

		public static void HideLoading()
		{
			UserDialogs.Instance.HideLoading();
		}

		public static async Task PushPage(Microsoft.Maui.Controls.Page p)
        {
            // Not awaited. Navigation may still be in progress when this returns.
            Microsoft.Maui.Controls.Application.Current.MainPage.Navigation.PushAsync(p);
        }

        public static async Task PopPage()
        {
            await Microsoft.Maui.Controls.Application.Current.MainPage.Navigation.PopAsync();
        }

        public static async Task UpdateDeviceAndVoIPToken()
        {
            // Parent mode registers through ParentInitPushNotif instead.
            if (CurrentAppMode == AppMode.Parent)
            {
                return;
            }

            // The VoIP token is handled and InitPushNotif is invoked only on iOS. The device token
            // below is updated on every platform.
            if (isIOS)
            {
                // Should only register for iOS devices, Android wont need VoIPToken
                var oldApnsToken = Settings.GetVoIPToken(false);

                UpdateToken(Settings.GetVoIPToken(true), oldApnsToken, true);

                InitPushNotif?.Invoke();
            }

            var oldPnsToken = Settings.GetDeviceToken(false);
            
            UpdateToken(Settings.GetDeviceToken(true), oldPnsToken, false);
        }
    }
}
