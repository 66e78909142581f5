// Stand-in for the Google Play services bindings (Xamarin.GooglePlayServices.*) that MainActivity
// and App use: the ads SDK start and the Google sign-in account type. There are no ads or Google
// accounts here.
namespace Android.Gms.Ads
{
    public static class MobileAds
    {
        /// <summary>Starts the ads SDK; here there is nothing to start.</summary>
        public static void Initialize(Android.Content.Context context)
        {
        }
    }
}

namespace Android.Gms.Auth.Api.SignIn
{
    /// <summary>A signed-in Google account (nobody signs in here).</summary>
    public class GoogleSignInAccount : Java.Lang.Object
    {
    }
}

namespace Android.Gms.Extensions
{
    /// <summary>Extensions over Play services tasks (no member is used by the app; App.6 imports the namespace).</summary>
    public static class TasksExtensions
    {
    }
}
