/*
 * Routes Android web-view navigation to the app's own screens instead of loading it in place.
 * MltWebViewClient lets the main view load only the student detail page and online forms, and
 * turns other links into WeakReferenceMessenger messages (DownloadFile, OpenInNewScreenMessage).
 * MyWebChromeClient gives script-opened windows a hidden WebView whose PopupRedirectClient sends
 * the same messages. It answers file inputs with the system chooser and keeps the callback in the
 * static message field.
 */
using Android.Webkit;
using CommunityToolkit.Mvvm.Messaging;
using RalriVio.Helpers;
using RalriVio.PageModels.Parent;
using Application = Microsoft.Maui.Controls.Application;
using ContentPage = Microsoft.Maui.Controls.ContentPage;
using Context = Android.Content.Context;
using Thread = System.Threading.Thread;

using Button = Android.Widget.Button;
using Intent = Android.Content.Intent;
using IValueCallback = Android.Webkit.IValueCallback;
using Microsoft.Maui.Controls.Platform;
using Microsoft.Maui.Controls;
using Bitmap = Android.Graphics.Bitmap;
using Message = Android.OS.Message;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Dispatching;

namespace RalriVio.Platforms.Android.Helpers;


public class MltWebViewClient : WebViewClient
{
    public override bool ShouldOverrideUrlLoading(global::Android.Webkit.WebView view, IWebResourceRequest request)
    {
        var url = request?.Url?.ToString();
        // Only the student detail page and online form URLs fall through to the default, where the
        // WebView loads them itself.
        if (!url.AreStringsEqual(StudentDetailPageModel.PageUrl) && !url.Contains("OnlineForm.aspx?FormID="))
        {
            if (url.IsDownloadableContent())
                WeakReferenceMessenger.Default.Send(new DownloadFile(url));
            else if (!url.Contains("Saved.aspx?FormID") && !url.Contains("mailto:"))
                WeakReferenceMessenger.Default.Send(new OpenInNewScreenMessage(url));
            else if (url.Contains("New/Saved.aspx?FormID"))
                return base.ShouldOverrideUrlLoading(view, request);
            // Returning true cancels the load here; a Saved.aspx?FormID URL not under New/, or a
            // mailto: link, arrives with no message sent, so nothing happens.
            return true;
        }
        return base.ShouldOverrideUrlLoading(view, request);
    }

    public override void OnPageStarted(global::Android.Webkit.WebView view, string url, Bitmap favicon)
    {
        base.OnPageStarted(view, url, favicon);
    }
}

public class MyWebChromeClient : WebChromeClient
{
    /// <summary>
    /// This is the request code for the chooser; the pick comes back through the current activity's
    /// result under this code, not through this class.
    /// </summary>
    public static int fileChooser = 1;
    /// <summary>
    /// Holds the latest file input's callback, kept static so it outlives OnShowFileChooser; each
    /// new request replaces it.
    /// </summary>
    public static IValueCallback message;

    public override bool OnCreateWindow(global::Android.Webkit.WebView view, bool isDialog, bool isUserGesture, Message resultMsg)
    {
        var transport = (global::Android.Webkit.WebView.WebViewTransport)resultMsg.Obj;

        var webView = new global::Android.Webkit.WebView(view.Context);
        webView.Settings.JavaScriptEnabled = true;
        webView.Settings.JavaScriptCanOpenWindowsAutomatically = true;
        webView.Settings.SetSupportMultipleWindows(false);
        webView.SetWebViewClient(new PopupRedirectClient(view));

        // The popup view goes into the engine's transport and SendToTarget hands it back; true
        // tells the engine a window was made.
        transport.WebView = webView;
        resultMsg.SendToTarget();

        return true;
    }

    public override bool OnShowFileChooser(global::Android.Webkit.WebView webView, IValueCallback filePathCallback, FileChooserParams fileChooserParams)
    {
        message = filePathCallback;
        // Picks any openable file of any type; the filters in fileChooserParams are not applied.
        var intent = new Intent(Intent.ActionGetContent);
        intent.AddCategory(Intent.CategoryOpenable);
        intent.SetType("*/*");
        Microsoft.Maui.ApplicationModel.Platform.CurrentActivity.StartActivityForResult(Intent.CreateChooser(intent, "File Chooser"), fileChooser);
        return true;
    }
    public class PopupRedirectClient : WebViewClient
    {

        private readonly global::Android.Webkit.WebView _mainWebView;

        public PopupRedirectClient(global::Android.Webkit.WebView mainWebView)
        {
            _mainWebView = mainWebView;
        }

        public override bool ShouldOverrideUrlLoading(global::Android.Webkit.WebView view, IWebResourceRequest request)
        {
            var url = request?.Url?.ToString();
            // Unlike MltWebViewClient, this has no Saved.aspx or mailto: exceptions, so every
            // other URL becomes a download or a new screen and the popup never shows it.
            if (!url.AreStringsEqual(StudentDetailPageModel.PageUrl) && !url.Contains("OnlineForm.aspx?FormID="))
            {
                if (url.IsDownloadableContent())
                    WeakReferenceMessenger.Default.Send(new DownloadFile(url));
                else
                    WeakReferenceMessenger.Default.Send(new OpenInNewScreenMessage(url));

                return true;
            }
            return base.ShouldOverrideUrlLoading(view, request);
        }

        public override void OnPageStarted(global::Android.Webkit.WebView view, string url, Bitmap favicon)
        {
            base.OnPageStarted(view, url, favicon);
        }
    }
}
