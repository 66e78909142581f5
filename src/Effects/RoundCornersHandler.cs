using System.ComponentModel;
using Microsoft.Maui.Controls.Platform;

namespace RalriVio.Effects
{
    /// <summary>
    /// The platform side of RoundCornersEffect: on Android it clips the native view to a rounded
    /// rectangle of the element's CornerRadius (in device-independent units) and follows changes
    /// of it. Elsewhere there is no native view to clip.
    /// </summary>
    public class RoundCornersHandler : PlatformEffect
    {
        protected override void OnAttached()
        {
#if ANDROID
            ApplyCornerRadius();
#endif
        }

        protected override void OnDetached()
        {
#if ANDROID
            Android.Views.View view = Control ?? Container;
            if (view != null)
            {
                view.OutlineProvider = Android.Views.ViewOutlineProvider.Background;
                view.ClipToOutline = false;
            }
#endif
        }

        protected override void OnElementPropertyChanged(PropertyChangedEventArgs args)
        {
            base.OnElementPropertyChanged(args);
#if ANDROID
            if (args.PropertyName == RoundCornersEffect.CornerRadiusProperty.PropertyName)
            {
                ApplyCornerRadius();
            }
#endif
        }

#if ANDROID
        void ApplyCornerRadius()
        {
            Android.Views.View view = Control ?? Container;
            if (view == null || Element == null)
            {
                return;
            }
            float density = view.Context.Resources.DisplayMetrics.Density;
            float radius = RoundCornersEffect.GetCornerRadius(Element) * density;
            view.OutlineProvider = new RoundedOutlineProvider(radius);
            view.ClipToOutline = true;
        }

        class RoundedOutlineProvider : Android.Views.ViewOutlineProvider
        {
            readonly float radius;

            public RoundedOutlineProvider(float radius)
            {
                this.radius = radius;
            }

            public override void GetOutline(Android.Views.View view, Android.Graphics.Outline outline)
            {
                outline.SetRoundRect(0, 0, view.Width, view.Height, radius);
            }
        }
#endif
    }
}
