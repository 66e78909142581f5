namespace RalriVio.Controls
{
    /// <summary>
    /// The app's picker. ItemsSource, SelectedItem and ItemDisplayBinding are Picker's own bindable
    /// properties; this class adds the look the pages set on it.
    /// </summary>
    public class BindablePicker : Picker
    {
        /// <summary>
        /// Font size as text ("15"); a value that parses as a number becomes the picker's FontSize.
        /// </summary>
        public static readonly BindableProperty CustomFontSizeProperty =
            BindableProperty.Create(nameof(CustomFontSize), typeof(string), typeof(BindablePicker), null,
                propertyChanged: OnCustomFontSizeChanged);

        /// <summary>
        /// Draws the picker with the arrow background (Android renderer).
        /// </summary>
        public static readonly BindableProperty NewStyleProperty =
            BindableProperty.Create(nameof(NewStyle), typeof(bool), typeof(BindablePicker), false);

        /// <summary>
        /// Shows the picker text in white instead of black (Android mapper in MauiProgram).
        /// </summary>
        /// <summary>
        /// The colour of the title while nothing is picked.
        /// </summary>
        public static readonly BindableProperty PlaceholderColorProperty =
            BindableProperty.Create(nameof(PlaceholderColor), typeof(Color), typeof(BindablePicker), null);

        public Color PlaceholderColor
        {
            get => (Color)GetValue(PlaceholderColorProperty);
            set => SetValue(PlaceholderColorProperty, value);
        }

        public static readonly BindableProperty UseWhiteTextColorProperty =
            BindableProperty.Create(nameof(UseWhiteTextColor), typeof(bool), typeof(BindablePicker), false);

        /// <summary>
        /// Shortens a long selected text: longer than TruncateWordsGreaterThan characters, it shows
        /// the first TruncateSubStringLenght characters and " ..." (Android renderer).
        /// </summary>
        public static readonly BindableProperty TruncateProperty =
            BindableProperty.Create(nameof(Truncate), typeof(bool), typeof(BindablePicker), false);

        public static readonly BindableProperty TruncateWordsGreaterThanProperty =
            BindableProperty.Create(nameof(TruncateWordsGreaterThan), typeof(int), typeof(BindablePicker), 0);

        public static readonly BindableProperty TruncateSubStringLenghtProperty =
            BindableProperty.Create(nameof(TruncateSubStringLenght), typeof(int), typeof(BindablePicker), 0);

        /// <summary>
        /// Redraws the arrow background whenever the text changes (Android renderer).
        /// </summary>
        public static readonly BindableProperty ShowImageProperty =
            BindableProperty.Create(nameof(ShowImage), typeof(bool), typeof(BindablePicker), false);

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

        public bool UseWhiteTextColor
        {
            get => (bool)GetValue(UseWhiteTextColorProperty);
            set => SetValue(UseWhiteTextColorProperty, value);
        }

        public bool Truncate
        {
            get => (bool)GetValue(TruncateProperty);
            set => SetValue(TruncateProperty, value);
        }

        public int TruncateWordsGreaterThan
        {
            get => (int)GetValue(TruncateWordsGreaterThanProperty);
            set => SetValue(TruncateWordsGreaterThanProperty, value);
        }

        public int TruncateSubStringLenght
        {
            get => (int)GetValue(TruncateSubStringLenghtProperty);
            set => SetValue(TruncateSubStringLenghtProperty, value);
        }

        public bool ShowImage
        {
            get => (bool)GetValue(ShowImageProperty);
            set => SetValue(ShowImageProperty, value);
        }

        static void OnCustomFontSizeChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (FontSizeText.TryParse(newValue as string, out double size))
            {
                ((BindablePicker)bindable).FontSize = size;
            }
        }
    }
}
