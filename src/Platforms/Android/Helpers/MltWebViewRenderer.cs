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

public class MltWebViewRenderer : WebViewRenderer
{
    public MltWebViewRenderer(Context context) : base(context)
    {

    }

    protected override void OnElementChanged(ElementChangedEventArgs<Microsoft.Maui.Controls.WebView> e)
    {

        base.OnElementChanged(e);

        // Both clients are replaced on every element change, so any client set earlier on this
        // control is dropped here.
        Control.SetWebChromeClient(new MyWebChromeClient());
        Control.SetWebViewClient(new MltWebViewClient());
        // Multiple-window support is what makes the web view call OnCreateWindow for window.open
        // and target=_blank links; without it those load in place.
        Control.Settings.SetSupportMultipleWindows(true);
        Control.Settings.JavaScriptCanOpenWindowsAutomatically = true;
        Control.Settings.JavaScriptEnabled = true;
#if DEBUG
        global::Android.Webkit.WebView.SetWebContentsDebuggingEnabled(true);
#endif
    }
}
