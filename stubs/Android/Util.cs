// Stand-in for Android.Util of Mono.Android: the log (written to standard error, as logcat lines)
// and the units of sizes.
namespace Android.Util
{
    public enum ComplexUnitType
    {
        Dip = 1,
    }

    public static class Log
    {
        /// <summary>Writes an info line "I/tag: msg" and returns the count of characters written.</summary>
        public static int Info(string tag, string msg)
        {
            var line = $"I/{tag}: {msg}";
            Console.Error.WriteLine(line);
            return line.Length;
        }
    }

    /// <summary>The event-log tag names (no member is used by the app; EMRNewInjuryPageModel.2 imports it).</summary>
    public class EventLogTags : Java.Lang.Object
    {
    }
}

namespace Android.Accounts
{
    /// <summary>A user account (no member is used by the app; EMRNewInjuryPageModel.2 imports it).</summary>
    public class Account : Java.Lang.Object
    {
    }
}

namespace Android
{
    /// <summary>android.Manifest: the permission names.</summary>
    public static class Manifest
    {
        public static class Permission
        {
            public const string PostNotifications = "android.permission.POST_NOTIFICATIONS";
        }
    }

    /// <summary>android.R: the system's resource ids.</summary>
    public static class Resource
    {
        public static class Id
        {
            public const int Message = 0x0102000b;
        }
    }
}

namespace _Microsoft.Android.Resource.Designer
{
    /// <summary>The base of the app's generated Resource class (the app's resources are not used here).</summary>
    public class ResourceConstant
    {
    }
}
