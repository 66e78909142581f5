using System.Globalization;

namespace RalriVio.Controls
{
    /// <summary>
    /// Reads the font sizes that the pages give the controls as text ("12", "15.5").
    /// </summary>
    internal static class FontSizeText
    {
        public static bool TryParse(string text, out double size)
        {
            size = 0;
            if (string.IsNullOrWhiteSpace(text))
            {
                return false;
            }
            return double.TryParse(text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out size) && size > 0;
        }
    }
}
