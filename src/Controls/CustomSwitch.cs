namespace RalriVio.Controls
{
    /// <summary>
    /// A Switch with the colour style flag that the settings page sets.
    /// </summary>
    public class CustomSwitch : Switch
    {
        /// <summary>
        /// Draws the switch in the app's own on/off colours.
        /// </summary>
        public static readonly BindableProperty ColorPropertyChangeStyleProperty =
            BindableProperty.Create(nameof(ColorPropertyChangeStyle), typeof(bool), typeof(CustomSwitch), false);

        public bool ColorPropertyChangeStyle
        {
            get => (bool)GetValue(ColorPropertyChangeStyleProperty);
            set => SetValue(ColorPropertyChangeStyleProperty, value);
        }
    }
}
