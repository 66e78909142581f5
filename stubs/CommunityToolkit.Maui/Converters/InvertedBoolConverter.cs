// Stand-in for CommunityToolkit.Maui's InvertedBoolConverter (CommunityToolkit.Maui.Converters):
// turns true into false and false into true, both ways.
using System.Globalization;
using Microsoft.Maui.Controls;

namespace CommunityToolkit.Maui.Converters
{
    public class InvertedBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Invert(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Invert(value);
        }

        static object Invert(object value)
        {
            if (value is bool b)
            {
                return !b;
            }
            throw new ArgumentException($"{nameof(InvertedBoolConverter)} takes a bool, not {value?.GetType().Name ?? "null"}", nameof(value));
        }
    }
}
