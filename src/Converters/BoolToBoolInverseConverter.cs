using System.Globalization;

namespace RalriVio.Converters
{
    /// <summary>
    /// Turns true into false and false into true, both ways; a value that is not a bool gives
    /// false.
    /// </summary>
    public class BoolToBoolInverseConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool b ? !b : false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool b ? !b : false;
        }
    }
}
