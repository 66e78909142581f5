// Stand-in for Plugin.Media (Xam.Plugin.Media, not served here): the camera and the photo library.
// There is neither here: taking or picking a photo or a video asks the user, through the host's
// text front (StandIn.Front, kind "prompt"), for the path of a file on this machine, and hands that
// file back. An empty answer, a cancel or a path with no file is "nothing taken" (null).
using Plugin.Media.Abstractions;
using StandIn;

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static MediaImplementation Current { get; } = new MediaImplementation();
    }

    public class MediaImplementation
    {
        /// <summary>Every kind of media can be named by the user, so all are available.</summary>
        public bool IsCameraAvailable => true;
        public bool IsTakePhotoSupported => true;
        public bool IsPickPhotoSupported => true;
        public bool IsPickVideoSupported => true;

        public Task<bool> Initialize()
        {
            return Task.FromResult(true);
        }

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            return AskForFile("Take photo", "Path of the photo taken");
        }

        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null)
        {
            return AskForFile("Pick photo", "Path of the photo to pick");
        }

        public Task<MediaFile> PickVideoAsync()
        {
            return AskForFile("Pick video", "Path of the video to pick");
        }

        static async Task<MediaFile> AskForFile(string title, string message)
        {
            string answer = await Front.Show(new Shown { Kind = "prompt", Title = title, Message = message });
            string path = answer?.Trim().Trim('"');
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            path = Path.GetFullPath(path);
            if (!File.Exists(path))
            {
                Console.Error.WriteLine($"[Plugin.Media] no file at {path}: nothing taken");
                return null;
            }
            return new MediaFile(path, () => File.OpenRead(path), () => File.OpenRead(path), path, Path.GetFileName(path));
        }
    }
}
