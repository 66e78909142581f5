namespace RalriVio.Controls
{
    /// <summary>
    /// The app's check box: Checked and CheckBoxIsEnabled are the state the pages bind, and
    /// CheckBoxColor is its colour as text ("#45C05F"). They are kept in step with the MAUI check
    /// box that it is, so it works wherever MAUI's does (on Android CustomCheckboxRenderer draws it).
    /// </summary>
    public class CheckBox : Microsoft.Maui.Controls.CheckBox
    {
        /// <summary>
        /// Whether the box is ticked; a tick by the user is written back to the binding.
        /// </summary>
        public static readonly BindableProperty CheckedProperty =
            BindableProperty.Create(nameof(Checked), typeof(bool), typeof(CheckBox), false, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((CheckBox)b).IsChecked = (bool)n);

        public static readonly BindableProperty CheckBoxIsEnabledProperty =
            BindableProperty.Create(nameof(CheckBoxIsEnabled), typeof(bool), typeof(CheckBox), true,
                propertyChanged: (b, o, n) => ((CheckBox)b).IsEnabled = (bool)n);

        /// <summary>
        /// A colour that Color.TryParse reads ("#db172a") becomes the box's Color.
        /// </summary>
        public static readonly BindableProperty CheckBoxColorProperty =
            BindableProperty.Create(nameof(CheckBoxColor), typeof(string), typeof(CheckBox), null,
                propertyChanged: OnCheckBoxColorChanged);

        public CheckBox()
        {
            CheckedChanged += (s, e) => Checked = e.Value;
        }

        public bool Checked
        {
            get => (bool)GetValue(CheckedProperty);
            set => SetValue(CheckedProperty, value);
        }

        public bool CheckBoxIsEnabled
        {
            get => (bool)GetValue(CheckBoxIsEnabledProperty);
            set => SetValue(CheckBoxIsEnabledProperty, value);
        }

        public string CheckBoxColor
        {
            get => (string)GetValue(CheckBoxColorProperty);
            set => SetValue(CheckBoxColorProperty, value);
        }

        static void OnCheckBoxColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue is string text && Microsoft.Maui.Graphics.Color.TryParse(text, out Microsoft.Maui.Graphics.Color color))
            {
                ((CheckBox)bindable).Color = color;
            }
        }
    }
}
