// Stand-in for CommunityToolkit.Maui's IconTintColorBehavior (CommunityToolkit.Maui.Behaviors):
// tints an image's icon. Tinting is looks only, so it just holds the colour; like the toolkit's
// behaviors it takes the binding context of the view it is attached to.
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace CommunityToolkit.Maui.Behaviors
{
    public class IconTintColorBehavior : Behavior<View>
    {
        public static readonly BindableProperty TintColorProperty =
            BindableProperty.Create(nameof(TintColor), typeof(Color), typeof(IconTintColorBehavior), null);

        public Color TintColor
        {
            get => (Color)GetValue(TintColorProperty);
            set => SetValue(TintColorProperty, value);
        }

        protected override void OnAttachedTo(View bindable)
        {
            base.OnAttachedTo(bindable);
            SetBinding(BindingContextProperty, new Binding(nameof(BindingContext), source: bindable));
        }

        protected override void OnDetachingFrom(View bindable)
        {
            RemoveBinding(BindingContextProperty);
            base.OnDetachingFrom(bindable);
        }
    }
}
