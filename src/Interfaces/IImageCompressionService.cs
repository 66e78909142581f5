/*
 * Turns image bytes into a compressed byte array at a given percentage.
 */
namespace RalriVio.Interfaces
{
    public interface IImageCompressionService
    {
        byte[] CompressImage(byte[] ImageData, int CompressionPercentage);
    }
}
