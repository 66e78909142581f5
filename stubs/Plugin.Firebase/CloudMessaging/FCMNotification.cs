// Stand-in for Plugin.Firebase.CloudMessaging's FCMNotification: a push notification, with the
// data that it carries.
namespace Plugin.Firebase.CloudMessaging
{
    public class FCMNotification
    {
        public FCMNotification(IDictionary<string, string> data)
        {
            Data = data ?? new Dictionary<string, string>();
        }

        public IDictionary<string, string> Data { get; }
    }
}
