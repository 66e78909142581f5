using System.Globalization;

namespace RalriVio.Converters
{
    /// <summary>
    /// Turns a colour (a Color, or text such as "#45C05F") into an image of a filled circle in
    /// that colour, for status dots; no colour gives no image.
    /// </summary>
    public class ColorToImageConverter : IValueConverter
    {
        const string FilledCircle = "\u25CF";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Color color = value as Color;
            if (color == null && value is string text)
            {
                Color.TryParse(text, out color);
            }
            if (color == null)
            {
                return null;
            }
            return new FontImageSource
            {
                Glyph = FilledCircle,
                Color = color
            };
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
