/*
 * Binding converter that shortens text to a maximum length given as the converter parameter,
 * ending cut text with three dots.
 */
using System;
using System.Globalization;

namespace RalriVio.Helpers
{
    public class MaxLengthStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is null || parameter is null)
            {
                return "";
            }

            var text = value.ConvertToString();
            _ = int.TryParse(parameter.ConvertToString(), out int maxLength);
            // A parameter that does not parse as an int leaves maxLength at 0, so the result is
            // empty.
            if (maxLength == 0)
            {
                return "";
            }

            if (text.Length <= maxLength)
            {
                return text;
            }
            else
            {
                // The dots count toward the limit: with maxLength 10, a 15-character text keeps 7
                // characters plus "...".
                return text[..(maxLength - 3)] + "...";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
