using System.Globalization;

namespace RalriVio.Converters
{
    /// <summary>
    /// Shows "N/A" for a missing value (null, empty or only spaces) and the value's text
    /// otherwise.
    /// </summary>
    public class NullToNATextConverter : IValueConverter
    {
        public const string NotAvailableText = "N/A";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string text = value?.ToString();
            return string.IsNullOrWhiteSpace(text) ? NotAvailableText : text;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string text = value as string;
            return text == NotAvailableText ? null : text;
        }
    }
}
