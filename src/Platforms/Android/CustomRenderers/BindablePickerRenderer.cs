/*
 * Android picker handler that restyles the native picker when it connects: no focus, no
 * suggestions, black 12sp text and a layered background with a down arrow on the right.
 * SetVirtualView records the cross-platform view, and the text-changed handler reads it to shorten
 * long text and rebuild the arrow background. That handler casts the view to BindablePicker, so
 * this handler only works with that control.
 */
using Microsoft.Maui.ApplicationModel;
using RalriVio.Controls;
using RalriVio.Helpers;
using System;
using System.Threading.Tasks;
using Color = Android.Graphics.Color;
using Activity = Android.App.Activity;
using GradientDrawable = Android.Graphics.Drawables.GradientDrawable;
using Drawable = Android.Graphics.Drawables.Drawable;
using LayerDrawable = Android.Graphics.Drawables.LayerDrawable;
using Microsoft.Maui.Platform;
using Microsoft.Maui.Handlers;
using Android.Content.Res;
using AndroidX.Core.Content;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Content;
using Android.Views;
using Android.Util;
using Android.Text;

namespace RalriVio.Platforms.Android.CustomRenderers;

public class BindablePickerRenderer : PickerHandler
{
    /// <summary>
    /// Right inset in pixels for the arrow layer. controlIndex is that layer's position in the
    /// LayerDrawable: index 1, after the shape at index 0.
    /// </summary>
    private int rightMargin = 10;
    private int controlIndex = 1;
    /// <summary>
    /// The arrow bitmap is scaled to 15 by 15 pixels.
    /// </summary>
    private int imageWidth = 15;
    private int imageHeight = 15;

    private IView CurrentView;
    private Microsoft.Maui.Platform.MauiPicker previouseController;

    protected override void ConnectHandler(Microsoft.Maui.Platform.MauiPicker platformView)
    {
        base.ConnectHandler(platformView);

        platformView.Focusable = false;
        platformView.SetBackgroundResource(Resource.Drawable.rounded_corner);

        platformView.InputType = InputTypes.TextFlagNoSuggestions;

        platformView.BackgroundTintList = ColorStateList.ValueOf(Color.Transparent);
        platformView.SetPadding(0, 0, 0, 0);

        platformView.SetTextColor(Color.Black);
        platformView.EmojiCompatEnabled = false;
		platformView.SetTextSize(ComplexUnitType.Sp, 12);

        platformView.TextChanged += PlatformView_TextChanged;


        // Replaces the rounded_corner background set above with the shape-and-arrow layers, so the
        // arrow style is what shows.
        platformView.Background = CreateCustomPickerStyle();
    }

    private void PlatformView_TextChanged(object sender, global::Android.Text.TextChangedEventArgs e)
    {
        if (CurrentView != null)
        {
            BindablePicker mauiEntry = (BindablePicker)CurrentView;
            var SetTruncatedText = mauiEntry.Truncate;
            var control = (Microsoft.Maui.Platform.MauiPicker)sender;
            if (SetTruncatedText == true)
            {
                // For example, with a threshold of 20 and a substring length of 10, a 25-character
                // text becomes its first 10 characters plus " ...", which is 14 characters long.
                string text = control.Text.Length > mauiEntry.TruncateWordsGreaterThan ? control.Text.Substring(0, mauiEntry.TruncateSubStringLenght) + " ..." : control.Text;

                // Writes only when shortening happened. Setting Text raises TextChanged again, and
                // the shortened text then passes through unchanged if it is no longer than the
                // threshold.
                if (text != control.Text)
                {
                    control.Text = text;
                    // After Constants.PICKER_DELAY seconds, writes the same shortened text again
                    // on the main thread, replacing whatever text the control holds by then.
                    MainThread.BeginInvokeOnMainThread(async () =>
                    {
                        await Task.Delay(TimeSpan.FromSeconds(Constants.PICKER_DELAY));
                        control.Text = text;
                    });
                }
            }
            if (mauiEntry.ShowImage)
            {
                // Rebuilds the arrow background on every text change while ShowImage is set.
                control.Background = CreateCustomPickerStyle();
            }
        }
    }

    public override void SetVirtualView(Microsoft.Maui.IView view)
    {
        // Kept for the TextChanged handler, which does nothing while this is null.
        this.CurrentView = (IView)view;
        base.SetVirtualView(view);
    }

    public LayerDrawable CreateCustomPickerStyle()
    {
        GradientDrawable shape = new GradientDrawable();
        shape.SetStroke(0, global::Android.Graphics.Color.White);

        LayerDrawable layer = new LayerDrawable(new Drawable[]
        {
            shape, this.GetDrawable("arrow_down.png")
        });

        // Layer 0, the shape, fills the whole bounds. Only the arrow layer at controlIndex is
        // pulled in from the right by rightMargin pixels.
        layer.SetLayerInset(0, 0, 0, 0, 0);

        layer.SetLayerInsetRight(controlIndex, rightMargin);

        return layer;
    }


    private BitmapDrawable GetDrawable(string imagePath)
    {
        var image = Resource.Drawable.arrow_down;
        var bitmap = ((BitmapDrawable)ContextCompat.GetDrawable(Context, image)).Bitmap;
        // Right gravity keeps the scaled bitmap at its own size against the right edge instead of
        // stretching it across the picker.
        return new BitmapDrawable(Microsoft.Maui.ApplicationModel.Platform.CurrentActivity.Resources, Bitmap.CreateScaledBitmap(bitmap, imageWidth, imageHeight, true))
        {
            Gravity = GravityFlags.Right

        };
    }
}
