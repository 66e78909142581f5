using System.Windows.Input;

namespace RalriVio.Controls
{
    /// <summary>
    /// A DatePicker whose picked date can be bound to a page-model command, with the look the
    /// pages set on it.
    /// </summary>
    public class CustomDatePicker : DatePicker
    {
        /// <summary>
        /// Runs when the user picks a date, with the DateChangedEventArgs as its parameter.
        /// </summary>
        public static readonly BindableProperty DateSelectedCommandProperty =
            BindableProperty.Create(nameof(DateSelectedCommand), typeof(ICommand), typeof(CustomDatePicker), null);

        /// <summary>
        /// Border width as text: "0" draws no border and no padding (Android renderer).
        /// </summary>
        public static readonly BindableProperty CustomBorderProperty =
            BindableProperty.Create(nameof(CustomBorder), typeof(string), typeof(CustomDatePicker), null);

        /// <summary>
        /// Font size as text ("12"); a value that parses as a number becomes the picker's FontSize.
        /// </summary>
        public static readonly BindableProperty CustomFontSizeProperty =
            BindableProperty.Create(nameof(CustomFontSize), typeof(string), typeof(CustomDatePicker), null,
                propertyChanged: OnCustomFontSizeChanged);

        /// <summary>
        /// Draws the picker with the arrow background (Android renderer).
        /// </summary>
        public static readonly BindableProperty NewStyleProperty =
            BindableProperty.Create(nameof(NewStyle), typeof(bool), typeof(CustomDatePicker), false);

        public CustomDatePicker()
        {
            DateSelected += OnDateSelectedRunCommand;
        }

        public ICommand DateSelectedCommand
        {
            get => (ICommand)GetValue(DateSelectedCommandProperty);
            set => SetValue(DateSelectedCommandProperty, value);
        }

        public string CustomBorder
        {
            get => (string)GetValue(CustomBorderProperty);
            set => SetValue(CustomBorderProperty, value);
        }

        public string CustomFontSize
        {
            get => (string)GetValue(CustomFontSizeProperty);
            set => SetValue(CustomFontSizeProperty, value);
        }

        public bool NewStyle
        {
            get => (bool)GetValue(NewStyleProperty);
            set => SetValue(NewStyleProperty, value);
        }

        void OnDateSelectedRunCommand(object sender, DateChangedEventArgs e)
        {
            ControlCommands.Run(DateSelectedCommand, e);
        }

        static void OnCustomFontSizeChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (FontSizeText.TryParse(newValue as string, out double size))
            {
                ((CustomDatePicker)bindable).FontSize = size;
            }
        }
    }
}
