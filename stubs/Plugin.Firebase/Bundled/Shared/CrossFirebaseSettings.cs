// Stand-in for Plugin.Firebase.Bundled.Shared's CrossFirebaseSettings: which Firebase parts the
// app turns on (MauiProgram turns on Auth and CloudMessaging). The stand-ins need no start, so
// nothing reads them.
namespace Plugin.Firebase.Bundled.Shared
{
    public class CrossFirebaseSettings
    {
        public CrossFirebaseSettings(
            bool isAnalyticsEnabled,
            bool isAuthEnabled,
            bool isCloudMessagingEnabled,
            bool isDynamicLinksEnabled,
            bool isFirestoreEnabled,
            bool isFunctionsEnabled,
            bool isRemoteConfigEnabled,
            bool isStorageEnabled,
            bool isCrashlyticsEnabled,
            string googleRequestIdToken)
        {
        }
    }
}
