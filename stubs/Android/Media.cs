// Stand-in for Android.Media of Mono.Android: the EXIF orientation of an image file (read with
// SkiaSharp) and video thumbnails.
using SkiaSharp;

namespace Android.Media
{
    public enum Orientation
    {
        Normal = 1,
        Rotate180 = 3,
        Rotate90 = 6,
        Rotate270 = 8,
    }

    public class ExifInterface : Java.Lang.Object
    {
        public const string TagOrientation = "Orientation";

        readonly string path;

        public ExifInterface(string filename)
        {
            path = filename ?? throw new ArgumentNullException(nameof(filename));
        }

        /// <summary>The tag's value, or defaultValue when the file has no such tag.</summary>
        public int GetAttributeInt(string tag, int defaultValue)
        {
            if (tag != TagOrientation || !File.Exists(path))
            {
                return defaultValue;
            }
            using var codec = SKCodec.Create(path);
            // Skia reads the EXIF orientation; its values are the EXIF ones (1 = TopLeft = normal).
            return codec == null ? defaultValue : (int)codec.EncodedOrigin;
        }
    }

    public static class ThumbnailUtils
    {
        /// <summary>
        /// A frame of the video; null when the video can't be decoded, which is always here, as
        /// there is no video decoder on this machine.
        /// </summary>
        public static Android.Graphics.Bitmap CreateVideoThumbnail(string filePath, Android.Provider.ThumbnailKind kind)
        {
            return null;
        }
    }
}
