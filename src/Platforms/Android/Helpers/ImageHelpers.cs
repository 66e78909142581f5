namespace RalriVio.Platforms.Android.Helpers;

using System.IO;

using global::Android.Graphics;
using global::Android.Media;

using Java.Lang;

public static class ImageHelpers
{
    /// <summary>
    /// Scales by scaleFactor, rotates upright from EXIF, and returns JPEG bytes at quality (default
    /// 90). Mirrored EXIF orientations are treated as unrotated.
    /// </summary>
    public static byte[] RotateImage(string path, float scaleFactor, int quality = 90)
    {
        byte[] imageBytes;
        var originalImage = BitmapFactory.DecodeFile(path);
        
        int rotation = GetRotation(path);
        
        // Calculate the desired width and height based on the scale factor
        float width = originalImage.Width * scaleFactor;
        float height = originalImage.Height * scaleFactor;
        
        
        // First, create a scaled version of the original bitmap
        Bitmap scaledBitmap = Bitmap.CreateScaledBitmap(originalImage, (int)width, (int)height, true);

        Bitmap rotatedImage = scaledBitmap;

        // With no rotation the scaled bitmap is itself the result, so it is recycled only in the
        // rotated branch.
        if (rotation != 0)
        {
            Matrix matrix = new Matrix();
            // Rotating after scaling keeps the matrix work on the smaller bitmap; 90 or 270
            // degrees swaps width and height.
            matrix.PostRotate(rotation);
            
            // Create a rotated bitmap from the scaled bitmap
            rotatedImage = Bitmap.CreateBitmap(scaledBitmap, 0, 0, scaledBitmap.Width, scaledBitmap.Height, matrix, true);

            scaledBitmap.Recycle();
            scaledBitmap.Dispose();
        }

        using (MemoryStream ms = new MemoryStream())
        {
            // Compress the rotated image and obtain the resulting bytes
            rotatedImage.Compress(Bitmap.CompressFormat.Jpeg, quality, ms);
            imageBytes = ms.ToArray();
        }

        // Dispose of the original and rotated bitmaps
        originalImage?.Dispose();
        rotatedImage?.Dispose();

        GC.Collect();

        return imageBytes;
    }

    /// <summary>
    /// Maps EXIF orientation to clockwise degrees. A missing tag counts as Normal and gives 0.
    /// </summary>
    private static int GetRotation(string filePath)
    {
        using (var exif = new ExifInterface(filePath))
        {
            var orientation = (Orientation)exif.GetAttributeInt(ExifInterface.TagOrientation, (int)Orientation.Normal);

            switch (orientation)
            {
                case Orientation.Rotate90:
                    return 90;
                case Orientation.Rotate180:
                    return 180;
                case Orientation.Rotate270:
                    return 270;
                default:
                    return 0;
            }
        }
    }
}
