// Stands in for Android starting the app's process and its launcher activity: the application
// object (RalriVio.MainApplication, whose OnCreate builds MauiProgram.CreateMauiApp()), then
// RalriVio.MainActivity created as the device creates it. Built only when the app and the Android
// stand-in are in the build (see Host.csproj); it registers itself as HostFront.Launch.
using System.Runtime.CompilerServices;
using Android.Runtime;
using Microsoft.Maui;
using Plugin.Firebase.CloudMessaging;

namespace StandIn.Host
{
    static class AppStart
    {
        [ModuleInitializer]
        internal static void Register() => HostFront.Launch = Launch;

        static Launched Launch()
        {
            var application = new RalriVio.MainApplication(IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
            application.OnCreate();
            var activity = new RalriVio.MainActivity();
            activity.PerformCreate(null);
            return new Launched
            {
                Application = MauiApplication.Current.Application,
                Services = MauiApplication.Current.Services,
                Notify = data =>
                {
                    // A tapped notification reaches the running activity (SingleTop) as a new
                    // intent whose extras are the notification's data; the messaging plugin
                    // raises its NotificationTapped with the same data.
                    var intent = new Android.Content.Intent();
                    foreach (var pair in data)
                    {
                        intent.PutExtra(pair.Key, pair.Value);
                    }
                    activity.PerformNewIntent(intent);
                    CrossFirebaseCloudMessaging.Current.RaiseNotificationTapped(data);
                },
            };
        }
    }
}
