/*
 * Paints a two-colour linear gradient behind a stack layout. All three bindable properties share
 * one change handler, which rebuilds the whole brush from the current values, so colours and
 * orientation can be set in any order.
 */
namespace RalriVio.Controls
{
    /// <summary>
    /// A StackLayout whose background runs from StartColor to EndColor, top to bottom (Vertical)
    /// or left to right (Horizontal). Until both colours are set it keeps its own background.
    /// </summary>
    public class GradientStackLayout : StackLayout
    {
        /// <summary>
        /// Picks only the brush's end point; the start is always the top-left corner (0,0).
        /// </summary>
        public enum GradientOrientation
        {
            Vertical,
            Horizontal
        }

        public static readonly BindableProperty StartColorProperty =
            BindableProperty.Create(nameof(StartColor), typeof(Color), typeof(GradientStackLayout), null,
                propertyChanged: OnGradientChanged);

        public static readonly BindableProperty EndColorProperty =
            BindableProperty.Create(nameof(EndColor), typeof(Color), typeof(GradientStackLayout), null,
                propertyChanged: OnGradientChanged);

        public static readonly BindableProperty GradientColorOrientationProperty =
            BindableProperty.Create(nameof(GradientColorOrientation), typeof(GradientOrientation), typeof(GradientStackLayout), GradientOrientation.Vertical,
                propertyChanged: OnGradientChanged);

        public Color StartColor
        {
            get => (Color)GetValue(StartColorProperty);
            set => SetValue(StartColorProperty, value);
        }

        public Color EndColor
        {
            get => (Color)GetValue(EndColorProperty);
            set => SetValue(EndColorProperty, value);
        }

        public GradientOrientation GradientColorOrientation
        {
            get => (GradientOrientation)GetValue(GradientColorOrientationProperty);
            set => SetValue(GradientColorOrientationProperty, value);
        }

        static void OnGradientChanged(BindableObject bindable, object oldValue, object newValue)
        {
            GradientStackLayout layout = (GradientStackLayout)bindable;
            // Setting a colour back to null returns here and leaves the last gradient in place.
            if (layout.StartColor == null || layout.EndColor == null)
            {
                return;
            }
            // Points are relative to the layout's bounds: (0,1) is the bottom-left corner, so
            // Vertical runs top to bottom, and (1,0) is the top-right corner for Horizontal.
            Point endPoint = layout.GradientColorOrientation == GradientOrientation.Horizontal ? new Point(1, 0) : new Point(0, 1);
            // A new brush is made on each change; offsets 0 and 1 put StartColor at the start
            // point and EndColor at the end point, blending evenly between them.
            layout.Background = new LinearGradientBrush(
                new GradientStopCollection
                {
                    new GradientStop(layout.StartColor, 0f),
                    new GradientStop(layout.EndColor, 1f)
                },
                new Point(0, 0),
                endPoint);
        }
    }
}
