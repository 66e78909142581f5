/*
 * Decodes image bytes to a bitmap and re-encodes them as JPEG at the given quality, which
 * Bitmap.Compress takes as 0 to 100. Pixel dimensions stay the same; only the JPEG quality
 * changes.
 */
using Android.Graphics;
using RalriVio.Interfaces;

namespace  RalriVio.Platforms.Android.Services
{
    public class  ImageCompression:IImageCompressionService
    {
        public byte[] CompressImage(byte[] ImageData, int CompressionPercentage)
        {
            return GetResizedImage(ImageData, CompressionPercentage);
        }

        byte[] GetResizedImage(byte[] imageData, int compressionPercentage)
        {

            var originalImage = BitmapFactory.DecodeByteArray(imageData, 0, imageData.Length);

            using var ms = new MemoryStream();
            originalImage.Compress(Bitmap.CompressFormat.Jpeg, compressionPercentage, ms);
            var compresedImage = ms.ToArray();
            return compresedImage;
        }
    }
}
