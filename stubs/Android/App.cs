// Stand-in for Android.App of Mono.Android: the application and activity, the manifest attributes,
// and the notification channels. A started activity (an intent) is shown through the host's text
// front; one started for a result waits for the user's answer and hands it to OnActivityResult.
using Android.Content;
using Android.OS;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public Android.Content.PM.LaunchMode LaunchMode { get; set; }
        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
        public Android.Content.PM.ScreenOrientation ScreenOrientation { get; set; }
        public bool NoHistory { get; set; }
        public bool Exported { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly)]
    public sealed class ApplicationAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
            Actions = actions;
        }

        public string[] Actions { get; }
        public string[] Categories { get; set; }
        public string DataScheme { get; set; }
        public string DataHost { get; set; }
    }

    public enum Result
    {
        Canceled = 0,
        Ok = -1,
    }

    public class Application : ContextWrapper
    {
        public Application()
        {
            Context = this;
        }

        protected Application(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : this()
        {
        }

        /// <summary>The running application, set when it is created.</summary>
        public static Context Context { get; private set; }

        /// <summary>The app's assembly: that of the running application's class.</summary>
        internal static System.Reflection.Assembly AppAssembly =>
            Context?.GetType().Assembly ?? System.Reflection.Assembly.GetEntryAssembly();

        public virtual void OnCreate()
        {
        }
    }

    public class Activity : ContextWrapper
    {
        Android.Views.Window window;

        /// <summary>The intent that started the activity.</summary>
        public Intent Intent { get; set; }

        public Android.Views.Window Window => window ??= new Android.Views.Window();

        public Android.Content.PM.ScreenOrientation RequestedOrientation { get; set; } = Android.Content.PM.ScreenOrientation.Unspecified;

        /// <summary>The focused native view: none, the pages are not native views here.</summary>
        public Android.Views.View CurrentFocus => null;

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnNewIntent(Intent intent)
        {
        }

        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [Android.Runtime.GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
        }

        /// <summary>
        /// Shows the intent and waits for the user's answer: the path(s) of what was chosen,
        /// separated by '|', or nothing for a cancel. The answer comes back to OnActivityResult on
        /// the main thread, with one chosen file in Data and several in ClipData.
        /// </summary>
        public void StartActivityForResult(Intent intent, int requestCode)
        {
            StandIn.Front.Show(intent.ToShown(), waits: true).ContinueWith(t =>
            {
                var paths = (t.Result ?? string.Empty).Split('|', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
                Intent data = null;
                if (paths.Length > 0)
                {
                    var uris = paths.Select(p => Android.Net.Uri.FromFile(new Java.IO.File(p))).ToList();
                    data = new Intent { Data = uris[0] };
                    if (uris.Count > 1)
                    {
                        data.ClipData = new ClipData(uris);
                    }
                }
                Microsoft.Maui.ApplicationModel.MainThread.BeginInvokeOnMainThread(() =>
                    OnActivityResult(requestCode, data != null ? Result.Ok : Result.Canceled, data));
            }, TaskContinuationOptions.OnlyOnRanToCompletion);
        }

        /// <summary>Called by the stand-in of the permission dialog with the user's grants.</summary>
        internal void DeliverPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
            OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
    }

    public enum NotificationImportance
    {
        Default = 3,
    }

    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
            Name = name;
            Importance = importance;
        }

        internal string Id { get; }
        internal string Name { get; }
        internal NotificationImportance Importance { get; }
        public string Description { get; set; }
    }

    /// <summary>The app's notification channels; creating one with an existing id replaces it.</summary>
    public class NotificationManager : Java.Lang.Object
    {
        internal static NotificationManager Instance { get; } = new NotificationManager();

        readonly Dictionary<string, NotificationChannel> channels = new Dictionary<string, NotificationChannel>();

        public void CreateNotificationChannel(NotificationChannel channel)
        {
            lock (channels)
            {
                channels[channel.Id] = channel;
            }
        }
    }
}
