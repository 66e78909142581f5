/*
 * Android legacy date picker renderer that, on first attachment to a CustomDatePicker, clears the
 * native background and sets the text size from the element's string font size. It also applies
 * the element's border value as equal margins and padding on both the renderer and the native
 * control. When the element asks for the new style, the background becomes a layered drawable with
 * a 30-pixel down arrow found by resource name.
 */
using System;

using Android.Content;
using Android.Graphics;
using Android.Runtime;

using Microsoft.Maui.Controls.Compatibility.Platform.Android;

using AColor = Android.Graphics.Color;
using ADatePicker = Android.Widget.DatePicker;
using AView = Android.Views.View;
using Color = Microsoft.Maui.Graphics.Color;
using RalriVio.Controls;
using RalriVio.Helpers;
using Android.Content.Res;
using AndroidX.Core.Content;
using Microsoft.Maui.ApplicationModel;
using Android.Views;
using Android.Util;
using Android.Graphics.Drawables;
using Microsoft.Maui.Controls.Platform;

namespace RalriVio.Platforms.Android.CustomRenderers;

public class CustomDatePickerRenderer : DatePickerRenderer
{

    public CustomDatePickerRenderer(Context context) : base(context)
    {
    }

    protected override void OnElementChanged(ElementChangedEventArgs<Microsoft.Maui.Controls.DatePicker> e)
    {
        base.OnElementChanged(e);

        // There is nothing to style when the renderer is being detached.
        if (Element == null)
            return;

        // Setup runs only on first attachment; a swap to another element skips it.
        if (e.OldElement == null)
        {
            CustomDatePicker element = (CustomDatePicker)Element;
            Control.Background = null;
            // This parse sits outside the try, so a missing or non-numeric font size throws from
            // here rather than being ignored.
            Control.SetTextSize(ComplexUnitType.Sp, float.Parse(element.CustomFontSize));
            // Any exception in the border or style steps below is swallowed, leaving whatever was
            // already applied.
            try
            {
                if (!string.IsNullOrEmpty(element.CustomBorder))
                {
                    // Spaces are stripped first, so " 0 " counts as zero.
                    string BorderValue = element.CustomBorder.Replace(" ", string.Empty);
                    if (BorderValue == "0")
                    {
                        Control.Background = null;
                        // The same layout params object is given to both this renderer view and
                        // the native control.
                        var editTextParams = new ViewGroup.MarginLayoutParams(Control.LayoutParameters);
                        editTextParams.SetMargins(0, 0, 0, 0);
                        this.LayoutParameters = editTextParams;
                        Control.LayoutParameters = editTextParams;
                        Control.SetPadding(0, 0, 0, 0);
                        this.SetPadding(0, 0, 0, 0);
                    }
                    else
                    {
                        // Whatever integer ConvertToInteger returns is used as margin and padding
                        // on all four sides of both views.
                        int BorderIMargin = BorderValue.ConvertToInteger();


                        var editTextParams = new ViewGroup.MarginLayoutParams(Control.LayoutParameters);
                        editTextParams.SetMargins(BorderIMargin, BorderIMargin, BorderIMargin, BorderIMargin);
                        this.LayoutParameters = editTextParams;
                        Control.LayoutParameters = editTextParams;
                        Control.SetPadding(BorderIMargin, BorderIMargin, BorderIMargin, BorderIMargin);
                        this.SetPadding(BorderIMargin, BorderIMargin, BorderIMargin, BorderIMargin);
                    }
                }
                if (element.NewStyle)
                {
                    // Reached only if the border steps did not throw; replaces the null background
                    // with the arrow layers.
                    this.Control.Background = this.CreateCustomPickerStyle();
                }

            }
            catch (Exception)
            {
            }
        }
    }

    public LayerDrawable CreateCustomPickerStyle()
    {
        GradientDrawable shape = new GradientDrawable();
        shape.SetStroke(0, global::Android.Graphics.Color.White);

        LayerDrawable layer = new LayerDrawable(new global::Android.Graphics.Drawables.Drawable[]
        {
            shape, this.GetDrawable("arrow_down")
        });

        // No right inset is applied, so the 30 by 30 pixel arrow sits flush against the right
        // edge.
        layer.SetLayerInset(0, 0, 0, 0, 0);

        return layer;
    }


    private BitmapDrawable GetDrawable(string imagePath)
    {
        // Resolves the drawable id by name in this app's package. GetIdentifier returns 0 when no
        // such drawable exists, and the lookup below then fails.
        var image = this.Resources.GetIdentifier(imagePath, "drawable", Context.PackageName);
        var bitmap = ((BitmapDrawable)ContextCompat.GetDrawable(Context, image)).Bitmap;
        return new BitmapDrawable(this.Resources, Bitmap.CreateScaledBitmap(bitmap, 30, 30, true))
        {
            Gravity = GravityFlags.Right
        };
    }
}
