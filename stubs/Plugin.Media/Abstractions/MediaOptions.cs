// Stand-in for Plugin.Media.Abstractions' options of taking and picking a photo. The file is the
// one the user names, so the size and quality are only kept.
namespace Plugin.Media.Abstractions
{
    public enum PhotoSize
    {
        Full
    }

    public class PickMediaOptions
    {
        public PhotoSize PhotoSize { get; set; }

        /// <summary>JPEG quality, 0 to 100.</summary>
        public int CompressionQuality { get; set; } = 100;
    }

    public class StoreCameraMediaOptions
    {
        /// <summary>The folder and file name the camera stores the photo under.</summary>
        public string Directory { get; set; }

        public string Name { get; set; }

        public PhotoSize PhotoSize { get; set; }

        /// <summary>JPEG quality, 0 to 100.</summary>
        public int CompressionQuality { get; set; } = 100;

        public bool SaveMetaData { get; set; }

        public bool SaveToAlbum { get; set; }
    }
}
