// Stand-in for CommunityToolkit.Maui's ByteArrayToImageSourceConverter
// (CommunityToolkit.Maui.Converters): image bytes become an ImageSource that reads them, and a
// stream image source becomes its bytes again. Null stays null.
using System.Globalization;
using Microsoft.Maui.Controls;

namespace CommunityToolkit.Maui.Converters
{
    public class ByteArrayToImageSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }
            if (value is byte[] bytes)
            {
                return ImageSource.FromStream(() => new MemoryStream(bytes));
            }
            throw new ArgumentException($"{nameof(ByteArrayToImageSourceConverter)} takes a byte[], not {value.GetType().Name}", nameof(value));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }
            if (value is StreamImageSource source && source.Stream != null)
            {
                using var stream = source.Stream(CancellationToken.None).GetAwaiter().GetResult();
                using var copy = new MemoryStream();
                stream.CopyTo(copy);
                return copy.ToArray();
            }
            throw new ArgumentException($"{nameof(ByteArrayToImageSourceConverter)} converts back only a stream image source, not {value.GetType().Name}", nameof(value));
        }
    }
}
