// Stand-in for Android.Graphics of Mono.Android: bitmaps decoded, scaled, rotated and compressed
// with SkiaSharp, as the device's BitmapFactory and Bitmap do.
using SkiaSharp;

namespace Android.Graphics
{
    public struct Color
    {
        public Color(int r, int g, int b) : this(r, g, b, 255)
        {
        }

        public Color(int r, int g, int b, int a)
        {
            R = (byte)r;
            G = (byte)g;
            B = (byte)b;
            A = (byte)a;
        }

        public byte R { get; }
        public byte G { get; }
        public byte B { get; }
        public byte A { get; }
    }

    public static class PorterDuff
    {
        public sealed class Mode : Java.Lang.Object
        {
            Mode()
            {
            }

            public static Mode SrcIn { get; } = new Mode();
        }
    }

    /// <summary>The image decoder of API 28 (no member is used by the app; MainActivity and MauiProgram import it).</summary>
    public sealed class ImageDecoder : Java.Lang.Object
    {
        ImageDecoder()
        {
        }
    }

    public class Matrix : Java.Lang.Object
    {
        internal SKMatrix Native { get; private set; } = SKMatrix.Identity;

        /// <summary>Rotates by degrees (clockwise) about the origin after the current transform.</summary>
        public bool PostRotate(float degrees)
        {
            Native = Native.PostConcat(SKMatrix.CreateRotationDegrees(degrees));
            return true;
        }
    }

    public class Bitmap : Java.Lang.Object
    {
        internal Bitmap(SKBitmap bitmap)
        {
            Native = bitmap;
        }

        internal SKBitmap Native { get; private set; }

        public int Width => Native.Width;

        public int Height => Native.Height;

        public sealed class CompressFormat : Java.Lang.Object
        {
            CompressFormat(SKEncodedImageFormat format)
            {
                Format = format;
            }

            internal SKEncodedImageFormat Format { get; }

            public static CompressFormat Jpeg { get; } = new CompressFormat(SKEncodedImageFormat.Jpeg);
        }

        /// <summary>Encodes the bitmap in format at quality (0-100) into stream.</summary>
        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            using var image = SKImage.FromBitmap(Native);
            using var data = image.Encode(format.Format, Math.Clamp(quality, 0, 100));
            if (data == null)
            {
                return false;
            }
            data.SaveTo(stream);
            return true;
        }

        /// <summary>A copy scaled to width x height; filter smooths it.</summary>
        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter)
        {
            if (dstWidth == src.Width && dstHeight == src.Height)
            {
                return src;
            }
            var info = new SKImageInfo(dstWidth, dstHeight, src.Native.ColorType, src.Native.AlphaType);
            return new Bitmap(src.Native.Resize(info, Sampling(filter)));
        }

        /// <summary>
        /// The part (x, y, width, height) of source transformed by m; the result is as large as the
        /// transformed part's bounds.
        /// </summary>
        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter)
        {
            var matrix = m?.Native ?? SKMatrix.Identity;
            var bounds = matrix.MapRect(new SKRect(0, 0, width, height));
            var result = new SKBitmap(new SKImageInfo((int)Math.Round(bounds.Width), (int)Math.Round(bounds.Height), source.Native.ColorType, source.Native.AlphaType));
            using (var canvas = new SKCanvas(result))
            using (var image = SKImage.FromBitmap(source.Native))
            {
                canvas.Clear(SKColors.Transparent);
                canvas.Translate(-bounds.Left, -bounds.Top);
                canvas.Concat(in matrix);
                canvas.DrawImage(image, new SKRect(x, y, x + width, y + height), new SKRect(0, 0, width, height), Sampling(filter));
            }
            return new Bitmap(result);
        }

        static SKSamplingOptions Sampling(bool filter) =>
            filter ? new SKSamplingOptions(SKFilterMode.Linear, SKMipmapMode.None) : new SKSamplingOptions(SKFilterMode.Nearest, SKMipmapMode.None);

        /// <summary>Frees the pixels now; the bitmap can't be used afterwards.</summary>
        public void Recycle()
        {
            Native?.Dispose();
        }

        protected override void Dispose(bool disposing)
        {
            Recycle();
            base.Dispose(disposing);
        }
    }

    public static class BitmapFactory
    {
        public class Options : Java.Lang.Object
        {
            /// <summary>Only reads the size into OutWidth and OutHeight; the decode returns null.</summary>
            public bool InJustDecodeBounds { get; set; }

            /// <summary>Decodes at 1/InSampleSize of each side (rounded down to a power of two).</summary>
            public int InSampleSize { get; set; }

            public int OutWidth { get; set; }

            public int OutHeight { get; set; }
        }

        public static Bitmap DecodeByteArray(byte[] data, int offset, int length)
        {
            return DecodeByteArray(data, offset, length, null);
        }

        /// <summary>Null when the bytes are not an image, or when only the bounds were asked for.</summary>
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length, Options opts)
        {
            using var stream = new MemoryStream(data, offset, length, false);
            return Decode(stream, opts);
        }

        public static Bitmap DecodeFile(string pathName)
        {
            if (!File.Exists(pathName))
            {
                return null;
            }
            using var stream = File.OpenRead(pathName);
            return Decode(stream, null);
        }

        static Bitmap Decode(Stream stream, Options opts)
        {
            using var codec = SKCodec.Create(stream);
            if (codec == null)
            {
                if (opts != null)
                {
                    opts.OutWidth = -1;
                    opts.OutHeight = -1;
                }
                return null;
            }
            int width = codec.Info.Width;
            int height = codec.Info.Height;
            if (opts != null)
            {
                opts.OutWidth = width;
                opts.OutHeight = height;
                if (opts.InJustDecodeBounds)
                {
                    return null;
                }
            }
            var bitmap = SKBitmap.Decode(codec);
            if (bitmap == null)
            {
                return null;
            }
            int sample = 1;
            while (opts != null && sample * 2 <= opts.InSampleSize)
            {
                sample *= 2;
            }
            if (sample > 1)
            {
                var info = new SKImageInfo(Math.Max(1, width / sample), Math.Max(1, height / sample), bitmap.ColorType, bitmap.AlphaType);
                var scaled = bitmap.Resize(info, new SKSamplingOptions(SKFilterMode.Linear, SKMipmapMode.None));
                bitmap.Dispose();
                bitmap = scaled;
                opts.OutWidth = bitmap.Width;
                opts.OutHeight = bitmap.Height;
            }
            return new Bitmap(bitmap);
        }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        public void SetColorFilter(Android.Graphics.Color color, Android.Graphics.PorterDuff.Mode mode)
        {
        }
    }
}
