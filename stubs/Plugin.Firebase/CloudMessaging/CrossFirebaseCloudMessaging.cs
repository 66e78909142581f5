// Stand-in for Plugin.Firebase.CloudMessaging (not served here): push notifications.
//
// - The device token is one per install: a GUID made on first use and kept in the file
//   fcm_token.txt under Microsoft.Maui.Storage.FileSystem.AppDataDirectory.
//   OnTokenRefreshAsync raises TokenChanged with it (on the main thread, after the work it is
//   doing now, so handlers subscribed right after the call get it, as with the platform's
//   callback).
// - The host raises a push notification that the user tapped with
//   CrossFirebaseCloudMessaging.Current.RaiseNotificationTapped(data), data being the
//   notification's data as key/value pairs (the host's `notify <json>` command): it raises
//   NotificationTapped with an FCMNotification carrying that data. RaiseNotificationReceived(data)
//   does the same for one that arrives while the app is open (NotificationReceived).
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Storage;
using Plugin.Firebase.CloudMessaging.EventArgs;

namespace Plugin.Firebase.CloudMessaging
{
    public static class CrossFirebaseCloudMessaging
    {
        public static FirebaseCloudMessaging Current { get; } = new FirebaseCloudMessaging();
    }

    public class FirebaseCloudMessaging
    {
        const string TokenFileName = "fcm_token.txt";
        static readonly object tokenLock = new object();

        public event EventHandler<FCMTokenChangedEventArgs> TokenChanged;
        public event EventHandler<FCMNotificationReceivedEventArgs> NotificationReceived;
        public event EventHandler<FCMNotificationTappedEventArgs> NotificationTapped;

        /// <summary>Asks for the device token again; TokenChanged brings it.</summary>
        public Task OnTokenRefreshAsync()
        {
            string token = GetOrCreateToken();
            Later(() => TokenChanged?.Invoke(this, new FCMTokenChangedEventArgs(token)));
            return Task.CompletedTask;
        }

        /// <summary>
        /// For the host: a notification with this data arrived and the user tapped it.
        /// </summary>
        public void RaiseNotificationTapped(IDictionary<string, string> data)
        {
            var notification = new FCMNotification(data);
            NotificationTapped?.Invoke(this, new FCMNotificationTappedEventArgs(notification));
        }

        /// <summary>
        /// For the host: a notification with this data arrived while the app is open.
        /// </summary>
        public void RaiseNotificationReceived(IDictionary<string, string> data)
        {
            var notification = new FCMNotification(data);
            NotificationReceived?.Invoke(this, new FCMNotificationReceivedEventArgs(notification));
        }

        static string GetOrCreateToken()
        {
            string path = Path.Combine(FileSystem.AppDataDirectory, TokenFileName);
            lock (tokenLock)
            {
                if (File.Exists(path))
                {
                    string kept = File.ReadAllText(path).Trim();
                    if (kept.Length > 0)
                    {
                        return kept;
                    }
                }
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                string token = Guid.NewGuid().ToString("N");
                File.WriteAllText(path, token);
                return token;
            }
        }

        /// <summary>
        /// Runs the action on the main thread after the work it is doing now (the caller
        /// subscribes right after asking), as the platform's callback comes; asked from another
        /// thread, since on the main thread itself MainThread would run it at once.
        /// </summary>
        static void Later(Action action)
        {
            Task.Run(() =>
            {
                try
                {
                    MainThread.BeginInvokeOnMainThread(action);
                }
                catch (NotImplementedException)
                {
                    // No main thread set up (no host): run it here.
                    action();
                }
            });
        }
    }
}
