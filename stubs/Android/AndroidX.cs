// Stand-in for the AndroidX bindings (Xamarin.AndroidX.*): the app-compat activity, permission
// checks (the stand-in device grants the app's permissions) and the file provider.
using Android.App;
using Android.Content;

namespace AndroidX.Lifecycle
{
    /// <summary>Has a lifecycle (no member is used by the app; MainActivity imports the namespace).</summary>
    public interface ILifecycleOwner
    {
    }
}

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : Activity, AndroidX.Lifecycle.ILifecycleOwner
    {
    }
}

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        /// <summary>Granted: the stand-in device has granted the app its manifest permissions.</summary>
        public static Android.Content.PM.Permission CheckSelfPermission(Context context, string permission)
        {
            return Android.Content.PM.Permission.Granted;
        }
    }

    public static class FileProvider
    {
        /// <summary>A content URI under authority for the file, standing for that file.</summary>
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file)
        {
            return Android.Net.Uri.ForContent(authority, "files" + file.AbsolutePath, file.AbsolutePath);
        }
    }
}

namespace AndroidX.Core.App
{
    public static class ActivityCompat
    {
        /// <summary>
        /// The stand-in device grants what the app asks for: the activity gets every permission
        /// granted in OnRequestPermissionsResult, on the main thread.
        /// </summary>
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            var grants = permissions.Select(_ => Android.Content.PM.Permission.Granted).ToArray();
            Microsoft.Maui.ApplicationModel.MainThread.BeginInvokeOnMainThread(() => activity.DeliverPermissionsResult(requestCode, permissions, grants));
        }
    }
}
