namespace RalriVio.Effects
{
    /// <summary>
    /// Rounds the corners of the view it is set on: setting the attached CornerRadius to more
    /// than 0 adds the effect to the view, setting it back to 0 removes it. RoundCornersHandler
    /// (registered in MauiProgram) does the clipping on the device.
    /// </summary>
    public class RoundCornersEffect : RoutingEffect
    {
        public static readonly BindableProperty CornerRadiusProperty =
            BindableProperty.CreateAttached("CornerRadius", typeof(int), typeof(RoundCornersEffect), 0,
                propertyChanged: OnCornerRadiusChanged);

        public static int GetCornerRadius(BindableObject view)
        {
            return (int)view.GetValue(CornerRadiusProperty);
        }

        public static void SetCornerRadius(BindableObject view, int value)
        {
            view.SetValue(CornerRadiusProperty, value);
        }

        static void OnCornerRadiusChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is not Element element)
            {
                return;
            }
            int cornerRadius = (int)newValue;
            RoundCornersEffect effect = element.Effects.OfType<RoundCornersEffect>().FirstOrDefault();
            if (cornerRadius > 0 && effect == null)
            {
                element.Effects.Add(new RoundCornersEffect());
            }
            else if (cornerRadius <= 0 && effect != null)
            {
                element.Effects.Remove(effect);
            }
        }
    }
}
