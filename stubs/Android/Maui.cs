// Stand-in for MAUI's Android-only hooks (in Microsoft.Maui's Android build): MauiApplication,
// MauiAppCompatActivity, the Android lifecycle events (AddAndroid, OnCreate,
// OnApplicationCreate), Platform.CurrentActivity and the web-authenticator callback activity.
// The handlers are stored with MAUI's own ILifecycleBuilder.AddEvent and run through its
// ILifecycleEventService, as on the device.
using Android.App;
using Android.OS;
using Microsoft.Maui.Hosting;
using Microsoft.Maui.LifecycleEvents;

namespace Microsoft.Maui
{
    /// <summary>
    /// The Android application of a MAUI app. OnCreate builds the MauiApp (CreateMauiApp), keeps its
    /// services and the app's IApplication, then runs the OnApplicationCreate handlers.
    /// </summary>
    public abstract class MauiApplication : Android.App.Application, IPlatformApplication
    {
        protected MauiApplication(IntPtr handle, Android.Runtime.JniHandleOwnership ownership) : base(handle, ownership)
        {
            Current = this;
            IPlatformApplication.Current = this;
        }

        public static MauiApplication Current { get; private set; }

        public IServiceProvider Services { get; protected set; }

        public IApplication Application { get; protected set; }

        protected abstract MauiApp CreateMauiApp();

        public override void OnCreate()
        {
            var mauiApp = CreateMauiApp();
            Services = mauiApp.Services;
            Current = this;
            IPlatformApplication.Current = this;
            base.OnCreate();
            Application = Services.GetRequiredService<IApplication>();
            Services.GetService<ILifecycleEventService>()?.InvokeEvents<AndroidLifecycle.OnApplicationCreate>(nameof(AndroidLifecycle.OnApplicationCreate), del => del(this));
        }
    }

    /// <summary>
    /// The activity of a MAUI app. OnCreate makes it the current activity and runs the OnCreate
    /// lifecycle handlers. The host calls PerformCreate and PerformNewIntent where Android would
    /// call OnCreate and OnNewIntent.
    /// </summary>
    public class MauiAppCompatActivity : AndroidX.AppCompat.App.AppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            Microsoft.Maui.ApplicationModel.AndroidPlatform.Current = this;
            base.OnCreate(savedInstanceState);
            IPlatformApplication.Current?.Services?.GetService<ILifecycleEventService>()?.InvokeEvents<AndroidLifecycle.OnCreate>(nameof(AndroidLifecycle.OnCreate), del => del(this, savedInstanceState));
        }

        /// <summary>Creates the activity as Android does: calls OnCreate.</summary>
        public void PerformCreate(Bundle savedInstanceState)
        {
            OnCreate(savedInstanceState);
        }

        /// <summary>Hands a new intent to the running activity as Android does: calls OnNewIntent.</summary>
        public void PerformNewIntent(Android.Content.Intent intent)
        {
            OnNewIntent(intent);
        }
    }
}

namespace Microsoft.Maui.LifecycleEvents
{
    public static class AndroidLifecycle
    {
        public delegate void OnApplicationCreate(Android.App.Application application);

        public delegate void OnCreate(Activity activity, Bundle savedInstanceState);
    }

    public interface IAndroidLifecycleBuilder : ILifecycleBuilder
    {
    }

    public static class AndroidLifecycleExtensions
    {
        /// <summary>Registers Android lifecycle handlers through configureDelegate.</summary>
        public static ILifecycleBuilder AddAndroid(this ILifecycleBuilder builder, Action<IAndroidLifecycleBuilder> configureDelegate)
        {
            configureDelegate?.Invoke(new AndroidLifecycleBuilder(builder));
            return builder;
        }

        public static IAndroidLifecycleBuilder OnCreate(this IAndroidLifecycleBuilder lifecycle, AndroidLifecycle.OnCreate del)
        {
            lifecycle.AddEvent(nameof(AndroidLifecycle.OnCreate), del);
            return lifecycle;
        }

        public static IAndroidLifecycleBuilder OnApplicationCreate(this IAndroidLifecycleBuilder lifecycle, AndroidLifecycle.OnApplicationCreate del)
        {
            lifecycle.AddEvent(nameof(AndroidLifecycle.OnApplicationCreate), del);
            return lifecycle;
        }

        sealed class AndroidLifecycleBuilder : IAndroidLifecycleBuilder
        {
            readonly ILifecycleBuilder builder;

            public AndroidLifecycleBuilder(ILifecycleBuilder builder)
            {
                this.builder = builder;
            }

            public void AddEvent<TDelegate>(string eventName, TDelegate action) where TDelegate : Delegate =>
                builder.AddEvent(eventName, action);
        }
    }
}

namespace Microsoft.Maui.ApplicationModel
{
    /// <summary>MAUI's Android members of Platform, added to Essentials' Platform class.</summary>
    public static class AndroidPlatform
    {
        /// <summary>The activity created last (set by MauiAppCompatActivity.OnCreate).</summary>
        internal static Activity Current { get; set; }

        extension(Platform)
        {
            public static Activity CurrentActivity => AndroidPlatform.Current;

            /// <summary>
            /// Completes MAUI permission requests waiting on the activity; none waits here, as the
            /// host's permissions answer at once.
            /// </summary>
            public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
            {
            }
        }
    }
}

namespace Microsoft.Maui.Platform
{
    /// <summary>MAUI's keyboard helpers on a context; there is no soft keyboard here.</summary>
    public static class ContextExtensions
    {
        public static void ShowKeyboard(this Android.Content.Context self, Android.Views.View view)
        {
        }

        public static void HideKeyboard(this Android.Content.Context self, Android.Views.View view)
        {
        }
    }
}

namespace Microsoft.Maui.Authentication
{
    /// <summary>The activity that a browser sign-in returns to (the app subclasses it; nothing starts it here).</summary>
    public abstract class WebAuthenticatorCallbackActivity : Activity
    {
    }
}
