// Stand-in for Android.Webkit of Mono.Android: the native web view and its clients that the app's
// web-view helpers (MyWebChromeClient, MltWebViewClient, PopupRedirectClient) derive from, and the
// parts MainActivity uses to answer a web view's file chooser. The native view is not drawn here.
namespace Android.Webkit
{
    public interface IValueCallback
    {
        void OnReceiveValue(Java.Lang.Object value);
    }

    public interface IWebResourceRequest
    {
        Android.Net.Uri Url { get; }
    }

    public class WebSettings : Java.Lang.Object
    {
        bool supportMultipleWindows;

        public bool JavaScriptEnabled { get; set; }

        public bool JavaScriptCanOpenWindowsAutomatically { get; set; }

        public void SetSupportMultipleWindows(bool support) => supportMultipleWindows = support;
    }

    public class WebView : Android.Views.View
    {
        WebViewClient client;

        public WebView(Android.Content.Context context)
        {
            Context = context;
        }

        public Android.Content.Context Context { get; }

        public WebSettings Settings { get; } = new WebSettings();

        public void SetWebViewClient(WebViewClient client) => this.client = client;

        /// <summary>The object a new window's view is handed back in (see WebChromeClient.OnCreateWindow).</summary>
        public class WebViewTransport : Java.Lang.Object
        {
            public WebView WebView { get; set; }
        }
    }

    public class WebViewClient : Java.Lang.Object
    {
        /// <summary>False: the web view loads the URL itself.</summary>
        public virtual bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request)
        {
            return false;
        }

        public virtual void OnPageStarted(WebView view, string url, Android.Graphics.Bitmap favicon)
        {
        }
    }

    public class WebChromeClient : Java.Lang.Object
    {
        /// <summary>False: no new window is made.</summary>
        public virtual bool OnCreateWindow(WebView view, bool isDialog, bool isUserGesture, Android.OS.Message resultMsg)
        {
            return false;
        }

        /// <summary>False: the web view shows no file chooser.</summary>
        public virtual bool OnShowFileChooser(WebView webView, IValueCallback filePathCallback, FileChooserParams fileChooserParams)
        {
            return false;
        }

        public abstract class FileChooserParams : Java.Lang.Object
        {
            /// <summary>The chosen file's URI from an Ok result with data, else null.</summary>
            public static Android.Net.Uri[] ParseResult(int resultCode, Android.Content.Intent data)
            {
                if (resultCode != (int)Android.App.Result.Ok || data?.Data == null)
                {
                    return null;
                }
                return new[] { data.Data };
            }
        }
    }
}

namespace Android.OS
{
    /// <summary>A message to a handler: Obj is its payload; SendToTarget delivers it.</summary>
    public class Message : Java.Lang.Object
    {
        public Java.Lang.Object Obj { get; set; }

        /// <summary>Delivers the message to its target; the stand-in's messages have none to wait for.</summary>
        public void SendToTarget()
        {
        }
    }
}
