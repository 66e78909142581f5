/*
 * Holds compile-time string constants the app reads for its server base addresses, SignalR
 * endpoint, authorization tokens and keys, per-platform Google sign-in client settings, ad unit
 * identifiers and log service identifiers. Because every member is const, C# copies each value
 * into the code that uses it when that code is compiled, so a change here reaches another assembly
 * only after that assembly is rebuilt.
 */
namespace RalriVio
{
    public static class ConfigValues
    {
        public const string BasicToken = "YOUR_BASIC_TOKEN";
        public const string SignalRBasicToken = "YOUR_SIGNALR_BASIC_TOKEN";

        public const string ChildrensAPI = "https://health-uat.clinicpartner.example/api/v1/";
        public const string ParentBasicToken = "YOUR_PARENT_BASIC_TOKEN";
        public const string FaceBookAppID = "YOUR_FACEBOOK_APP_ID";

        public const string AppName = "LorvaRel";


        /// <summary>
        /// Android and iOS each have their own redirect URL and client ID, kept as separate values,
        /// one pair per platform.
        /// </summary>
        public const string AndoirdGoogleRedirectUrl = "YOUR_ANDROID_GOOGLE_REDIRECT_URL";
        public const string AndroidGoogleID = "YOUR_ANDROID_GOOGLE_CLIENT_ID";

        public const string iOSGoogleRedirectUrl = "YOUR_IOS_GOOGLE_REDIRECT_URL";
        public const string iOSGoogleID = "YOUR_IOS_GOOGLE_CLIENT_ID";

        public const string ChildrensKey = "YOUR_CHILDRENS_KEY";
        public const string GeocodingAPIKey = "YOUR_GEOCODING_API_KEY";

        /// <summary>
        /// A bare host name with no scheme, unlike the full URLs below, each of which ends with a
        /// slash.
        /// </summary>
        public const string AndroidDataHost = "www.teamportal.example";
        public const string GoogleAuthUri = "https://accounts.google.com/o/oauth2/auth";
        public const string GoogleTokenUri = "https://oauth2.googleapis.com/token";
        public const string CoachApiSite = "https://api.teamportal.example/mobileapiv41/";
        public const string Domain = "https://app.teamportal.example/";
        public const string SignalRServerUrl = "https://api.teamportal.example/MobileAPICore/";
        public const string ParentApiSite = "https://api.teamportal.example/lorvarelapiv31/";
        public const string RegisterRedirectingBaseURL = "https://testdistrict.teamportal.example/";

        public const string iOSAdMobAdUnitId = "YOUR_IOS_ADMOB_AD_UNIT_ID"; // Ad Mob
        public const string AndroidAdMobAdUnitId = "YOUR_ANDROID_ADMOB_AD_UNIT_ID"; // Ad Mob

        public const string AppCenterLogIdiOS = "YOUR_APPCENTER_IOS_ID";
        public const string AppCenterLogIdAndroid = "YOUR_APPCENTER_ANDROID_ID";
    }
}
