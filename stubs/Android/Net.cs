// Stand-in for Android.Net.Uri of Mono.Android. A URI that stands for a file on this machine
// (file://, a FileProvider or MediaStore item) keeps that file's path for the content resolver.
namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string text;

        internal Uri(string text, string filePath = null)
        {
            this.text = text;
            FilePath = filePath;
        }

        /// <summary>The file on this machine that the URI stands for, or null.</summary>
        internal string FilePath { get; }

        public string Path => System.Uri.TryCreate(text, UriKind.Absolute, out var u) ? System.Uri.UnescapeDataString(u.AbsolutePath) : null;

        public static Uri Parse(string uriString)
        {
            string file = null;
            if (uriString != null && uriString.StartsWith("file://", StringComparison.OrdinalIgnoreCase) && System.Uri.TryCreate(uriString, UriKind.Absolute, out var u))
            {
                file = u.LocalPath;
            }
            return new Uri(uriString, file);
        }

        public static Uri FromFile(Java.IO.File file)
        {
            return new Uri(new System.Uri(file.AbsolutePath).AbsoluteUri, file.AbsolutePath);
        }

        /// <summary>A content URI under authority for a file on this machine.</summary>
        internal static Uri ForContent(string authority, string tail, string filePath)
        {
            return new Uri($"content://{authority}/{tail.TrimStart('/')}", filePath);
        }

        public override bool Equals(object obj) => obj is Uri other && other.text == text;

        public override int GetHashCode() => text.GetHashCode();

        public override string ToString() => text;
    }
}
