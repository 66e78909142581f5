// Stand-in for Plugin.Media.Abstractions' MediaFile: a photo or video file, with its path, the
// name it had and a way to read it. Disposing it leaves the file where it is.
namespace Plugin.Media.Abstractions
{
    public class MediaFile : IDisposable
    {
        readonly Func<Stream> streamGetter;

        public MediaFile(string path, Func<Stream> streamGetter, Func<Stream> streamGetterForExternalStorage, string albumPath, string originalFilename)
        {
            Path = path;
            this.streamGetter = streamGetter;
            OriginalFilename = originalFilename;
        }

        public string Path { get; }

        public string OriginalFilename { get; }

        /// <summary>Opens the file for reading; null when the file was made without a reader.</summary>
        public Stream GetStream()
        {
            return streamGetter?.Invoke();
        }

        public void Dispose()
        {
        }
    }
}
