/*
 * Android entry point for the app, with the activity that hosts the MAUI UI and receives push
 * notifications. On creation, OnCreate sets a runtime GC property, asks for notification
 * permission on Android 13+, creates the notification channel and starts dialogs, ads and Firebase
 * messaging. It also stores a version label on App and hands the launch intent to
 * HandleNotificationIntent. Because the activity is single-top, later notification intents arrive
 * through OnNewIntent and follow the same path. MainApplication builds the MAUI app through
 * MauiProgram, and WebAuthenticationCallbackActivity receives browser redirects that finish web
 * authentication.
 */
using Acr.UserDialogs;
using Android.App;
using Android.Content;
using Android.Gms.Ads;
using Android.Gms.Auth.Api.SignIn;
using Android.OS;
using Android.Runtime;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using static Android.Graphics.ImageDecoder;
using System;
using Android.Content.PM;
using Android.Views;
using AndroidX.Lifecycle;
using Java.Lang;
using Microsoft.Maui.ApplicationModel;
using Plugin.Firebase.CloudMessaging;
using Plugin.Firebase.CloudMessaging.EventArgs;
using RalriVio.Helpers;
using System.Linq;
namespace RalriVio
{
    /// <summary>
    /// SingleTop makes a relaunch while this activity is on top call OnNewIntent instead of
    /// creating a second instance. Screen size and orientation changes are handled in place, so
    /// they do not recreate the activity or rerun OnCreate.
    /// </summary>
    [Activity(Theme = "@style/Maui.SplashTheme", MainLauncher = true, LaunchMode = LaunchMode.SingleTop, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation, ScreenOrientation = ScreenOrientation.Portrait)]
    public class MainActivity : MauiAppCompatActivity
    {
        const string SPACE_STRING = " ";
        const string Version = "Version";
        /// <summary>
        /// Set to the current instance in OnCreate, so it stays null until the first OnCreate
        /// reaches that line and is replaced by any later instance.
        /// </summary>
        public static Activity activity;
      
        /// <summary>
        /// Tags the notification permission request; the answer comes back through
        /// OnRequestPermissionsResult.
        /// </summary>
        const int RequestCode = 1001;
        const string key = "mono.gc.params";
        const string value = "bridge-implementation=new,nursery-size=32m,soft-heap-limit=256m";

        const string CHANNEL_ID = "default_channel_id"; // Unique ID
        const string CHANNEL_NAME = "Default Channel";  // Display Name
        const string CHANNEL_DESCRIPTION = "General notifications"; // Description

        public static event EventHandler<(bool, GoogleSignInAccount)> ResultGoogleAuth;

        protected override void OnCreate(Bundle savedInstanceState)
        {

            try
            {
                // Set before base.OnCreate so the property is already in place when the rest of
                // start-up runs.
                JavaSystem.SetProperty(key, value);
                base.OnCreate(savedInstanceState);

                // Check if running on Android 13 (API 33) or higher
                if (Build.VERSION.SdkInt >= BuildVersionCodes.Tiramisu)
                {
                    // Check if permission is already granted
                    if (ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.PostNotifications)
                        != Permission.Granted)
                    {
                        // Request permission for Android 13
                        ActivityCompat.RequestPermissions(this, new string[] { Android.Manifest.Permission.PostNotifications }, RequestCode);
                    }

                }
                // Creating a channel whose id already exists does not add a duplicate, so running
                // this on every OnCreate is harmless.
                CreateNotificationChannel();
                UserDialogs.Init(this);
                activity = this;
                MobileAds.Initialize(this);

                CrossFirebaseCloudMessaging.Current.OnTokenRefreshAsync();
                CrossFirebaseCloudMessaging.Current.TokenChanged += Current_TokenChanged;
                CrossFirebaseCloudMessaging.Current.NotificationReceived += Current_NotificationReceived;
                CrossFirebaseCloudMessaging.Current.NotificationTapped += Current_NotificationTapped;
                // Builds the label from the package's VersionName; for example, a VersionName of
                // 2.3.1 gives "Version 2.3.1".
                App.AppVersion = $@"{Version}{SPACE_STRING}{this.ApplicationContext.PackageManager.GetPackageInfo(this.ApplicationContext.PackageName, 0).VersionName}";

                // AdjustPan makes the soft keyboard pan the window instead of resizing the layout.
                Window.SetSoftInputMode(SoftInput.AdjustPan);
                // savedInstanceState is non-null only when the activity is recreated, so the
                // launch intent is processed once and not again after recreation.
                if (savedInstanceState == null)
                {
                    HandleNotificationIntent(Intent);
                }
            }
            catch (System.Exception ex)
            {
                // Any step that throws is logged here, and the steps after it in the try block are
                // skipped.
                App.GlobalLog(ex, $"{Helpers.NewRelicConstant.MAIN_ACTIVITY}{Helpers.NewRelicConstant.ON_CREATE}");
            }

            // Attached outside the try block, so the handler is registered even when the set-up
            // above fails.
            AppDomain.CurrentDomain.UnhandledException += (sender, e) =>
            {
                App.GlobalLog(e.ExceptionObject as System.Exception, NewRelicConstant.MAIN_ACTIVITY + NewRelicConstant.ON_UNHANDLED_EXCEPTION);
            };
        }
        void CreateNotificationChannel()
        {
            // Notification channels exist only from Android 8.0 (API 26) onward.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                var channel = new NotificationChannel(
                    CHANNEL_ID,
                    CHANNEL_NAME,
                    NotificationImportance.Default
                )
                {
                    Description = CHANNEL_DESCRIPTION
                };

                var notificationManager = (NotificationManager)GetSystemService(Android.Content.Context.NotificationService);
                notificationManager.CreateNotificationChannel(channel);
            }
        }

        /// <summary>
        /// Returns at once when there is no intent or it has no extras. Otherwise it first awaits a
        /// messenger version refresh on the top page's model, then passes the intent to the parent
        /// or coach handler. Because the method is async void, callers continue after the first
        /// await, and exceptions are caught and written to the console here.
        /// </summary>
        async void HandleNotificationIntent(Android.Content.Intent intent)
        {
            try
            {

                if (intent == null)
                {
                    return;
                }

                if (intent.Extras == null)
                {
                    return;
                }
                if ((intent?.Extras != null))
                {
                    // The last entry of the navigation stack is the page currently on top.
                    var lastPage = Microsoft.Maui.Controls.Application.Current.MainPage.Navigation.NavigationStack.LastOrDefault();
                    if (lastPage != null)
                    {

                        if (lastPage.BindingContext is RalriVio.PageModels.Shared.BasePageModel basePage)
                        {
                            await basePage.GetMessengerVersion();
                        }
                    }

                    if (App.CurrentAppMode == Enums.AppMode.Parent)
                    {
                        Helpers.HandlePushNotification.Get().HandleParentNotificationAndroid(intent);
                    }
                    else
                    {
                        Helpers.HandlePushNotification.Get().HandleCoachNotificationAndroid(intent);

                    }
                }
            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine(ex);
            }
        }
        /// <summary>
        /// Activity.Intent still holds the original launch intent, so the new intent is passed
        /// directly to the handler.
        /// </summary>
        protected override void OnNewIntent(Android.Content.Intent intent)
        {
            base.OnNewIntent(intent);
            HandleNotificationIntent(intent);
        }

        private async void Current_NotificationTapped(object sender, FCMNotificationTappedEventArgs p)
        {

        }

        private void Current_NotificationReceived(object sender, FCMNotificationReceivedEventArgs e)
        {

        }

        /// <summary>
        /// A non-empty token in parent mode goes to App.OnFireBaseParentTokenRefresh. In every
        /// other mode the token is stored in settings and, if a user is signed in, sent through
        /// App.UpdateToken with the previous token.
        /// </summary>
        private void Current_TokenChanged(object sender, FCMTokenChangedEventArgs p)
        {
            try
            {
                if (p != null)
                {
                    if (!string.IsNullOrEmpty(p.Token))
                    {
                        if (App.CurrentAppMode == Enums.AppMode.Parent)
                        {
                            App.OnFireBaseParentTokenRefresh(p);
                            return;
                        }
                        // Read before the two writes below change the stored token values, so
                        // oldToken still holds the previous value.
                        var oldToken = App.Settings.GetDeviceToken(true);
                        var newToken = p.Token;
                        App.Settings.SetDeviceToken(oldToken, false);
                        App.Settings.SetDeviceToken(newToken);
                        if (App.CurrentUser != null)
                        {
                            // Only a signed-in user has a token to update through App.UpdateToken;
                            // otherwise the new token is only kept in settings.
                            App.UpdateToken(newToken, oldToken);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                App.GlobalLog(ex, "MainActivity.Current_TokenChanged");
            }
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // Acts only when this result answers the web view's file chooser and a callback is
            // still waiting for it.
            if (requestCode == RalriVio.Platforms.Android.Helpers.MyWebChromeClient.fileChooser && RalriVio.Platforms.Android.Helpers.MyWebChromeClient.message != null)
            {
                Android.Net.Uri[] communicatorResult = Android.Webkit.WebChromeClient.FileChooserParams.ParseResult((int)resultCode, data);
                RalriVio.Platforms.Android.Helpers.MyWebChromeClient.message.OnReceiveValue(communicatorResult);
                // Cleared so the callback receives exactly one result and the next chooser starts
                // with a fresh one.
                RalriVio.Platforms.Android.Helpers.MyWebChromeClient.message = null;
            }
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            // Lets MAUI finish its own pending permission requests before the base activity
            // processes the result.
            Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
    }

    /// <summary>
    /// Android application class; CreateMauiApp supplies the configured MAUI app when the process
    /// starts.
    /// </summary>
    [Application]
    public class MainApplication : MauiApplication
    {
        public MainApplication(global::System.IntPtr handle, JniHandleOwnership ownership)
            : base(handle, ownership)
        {

        }
        protected override MauiApp CreateMauiApp() => MauiProgram.CreateMauiApp();
    }

    /// <summary>
    /// NoHistory keeps this activity off the back stack. The intent filters accept browsable VIEW
    /// links for the two schemes, and the base class passes each link to the web authenticator.
    /// </summary>
    [Activity(NoHistory = true, LaunchMode = LaunchMode.SingleTop, Exported = true)]
    [IntentFilter(new[] { Android.Content.Intent.ActionView },
        Categories = new[] { Android.Content.Intent.CategoryDefault, Android.Content.Intent.CategoryBrowsable },
        DataScheme = "fb000000000000000",
        DataHost = "authorize")]
    [IntentFilter(new[] { Android.Content.Intent.ActionView },
        Categories = new[] { Android.Content.Intent.CategoryDefault, Android.Content.Intent.CategoryBrowsable },
        DataScheme = "com.lorvarel.r1")]
    public class WebAuthenticationCallbackActivity : Microsoft.Maui.Authentication.WebAuthenticatorCallbackActivity
    {

    }

    /// <summary>
    /// Empty subclass that exposes the generated resource constants under this namespace.
    /// </summary>
    public class Resource : _Microsoft.Android.Resource.Designer.ResourceConstant
    {

    }

}
