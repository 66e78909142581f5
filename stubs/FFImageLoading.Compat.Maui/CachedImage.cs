// Stand-in for FFImageLoading's CachedImage (namespace FFImageLoading.Maui, assembly
// FFImageLoading.Compat.Maui, package not served here): an image with caching and downsampling.
// Here it shows its source like an Image; the downsampling width is only kept.
using Microsoft.Maui.Controls;

namespace FFImageLoading.Maui
{
    public class CachedImage : Image
    {
        public static readonly BindableProperty DownsampleWidthProperty =
            BindableProperty.Create(nameof(DownsampleWidth), typeof(double), typeof(CachedImage), 0d);

        /// <summary>The width the image would be decoded to; 0 keeps its own size.</summary>
        public double DownsampleWidth
        {
            get => (double)GetValue(DownsampleWidthProperty);
            set => SetValue(DownsampleWidthProperty, value);
        }
    }
}
