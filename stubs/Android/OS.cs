// Stand-in for Android.OS of Mono.Android: bundles of extras, the build version of the stand-in
// device and the storage names.
namespace Android.OS
{
    /// <summary>
    /// A key-value map handed between activities (intent extras, saved state).
    /// </summary>
    public class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        /// <summary>The value under key as a Java object, or null when absent.</summary>
        public Java.Lang.Object Get(string key)
        {
            return values.TryGetValue(key, out var value) ? Java.Lang.Object.FromValue(value) : null;
        }

        public void PutString(string key, string value) => values[key] = value;

        public void PutBoolean(string key, bool value) => values[key] = value;
    }

    public enum BuildVersionCodes
    {
        O = 26,
        Tiramisu = 33,
        VanillaIceCream = 35,
    }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>The stand-in device runs Android 15 (API 35).</summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.VanillaIceCream;
        }
    }

    /// <summary>
    /// android.os.Environment: storage state and the standard folder names.
    /// </summary>
    public static class Environment
    {
        const string MediaMounted = "mounted";

        public static string DirectoryDownloads => "Download";

        /// <summary>The stand-in's shared storage (a folder under the app's data) is always there.</summary>
        public static string ExternalStorageState => MediaMounted;
    }
}
