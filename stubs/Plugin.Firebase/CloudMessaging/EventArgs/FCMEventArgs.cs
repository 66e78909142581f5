// Stand-in for the event arguments of Plugin.Firebase.CloudMessaging
// (Plugin.Firebase.CloudMessaging.EventArgs): a new device token, a notification received and a
// notification tapped.
namespace Plugin.Firebase.CloudMessaging.EventArgs
{
    public class FCMTokenChangedEventArgs : System.EventArgs
    {
        public FCMTokenChangedEventArgs(string token)
        {
            Token = token;
        }

        public string Token { get; }
    }

    public class FCMNotificationReceivedEventArgs : System.EventArgs
    {
        public FCMNotificationReceivedEventArgs(FCMNotification notification)
        {
            Notification = notification;
        }

        public FCMNotification Notification { get; }
    }

    public class FCMNotificationTappedEventArgs : System.EventArgs
    {
        public FCMNotificationTappedEventArgs(FCMNotification notification)
        {
            Notification = notification;
        }

        public FCMNotification Notification { get; }
    }
}
