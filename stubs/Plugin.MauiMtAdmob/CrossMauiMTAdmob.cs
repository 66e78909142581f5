// Stand-in for Plugin.MauiMtAdmob (namespace Plugin.MauiMTAdmob, not served here): Google ads.
// No ad is loaded or shown; the settings are only kept.
namespace Plugin.MauiMTAdmob
{
    public static class CrossMauiMTAdmob
    {
        public static MauiMTAdmobSettings Current { get; } = new MauiMTAdmobSettings();
    }

    public class MauiMTAdmobSettings
    {
        /// <summary>Whether ads may be personalised for the user.</summary>
        public bool UserPersonalizedAds { get; set; }

        /// <summary>The ad unit id.</summary>
        public string AdsId { get; set; }

        /// <summary>Would show a full-screen ad; nothing is shown here.</summary>
        public void ShowInterstitial()
        {
        }
    }
}
