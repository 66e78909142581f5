/*
 * Android Entry renderer from the compatibility layer that adds only a context constructor, so
 * entries using it look and behave as the base renderer draws them.
 */
using Android.Content;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;

using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls.Compatibility.Platform.Android;
using Microsoft.Maui.Controls.Platform;

using Application = Microsoft.Maui.Controls.Application;

namespace RalriVio.Platforms.Android.CustomRenderers;

public class CustomEntryRenderer : EntryRenderer
{
    public CustomEntryRenderer(Context context) : base(context)
    {
    }
}
