// Stand-in for Android.Provider of Mono.Android: the MediaStore collection URIs and column names,
// documents-provider ids, and thumbnail kinds.
namespace Android.Provider
{
    public static class MediaStore
    {
        public interface IMediaColumns
        {
            public const string Data = "_data";
            public const string DisplayName = "_display_name";
            public const string MimeType = "mime_type";
            public const string RelativePath = "relative_path";
        }

        public static class Images
        {
            public static class Media
            {
                public static Android.Net.Uri InternalContentUri { get; } = Android.Net.Uri.Parse("content://media/internal/images/media");
                public static Android.Net.Uri ExternalContentUri { get; } = Android.Net.Uri.Parse("content://media/external/images/media");
            }
        }

        public static class Video
        {
            public static class Media
            {
                public static Android.Net.Uri InternalContentUri { get; } = Android.Net.Uri.Parse("content://media/internal/video/media");
                public static Android.Net.Uri ExternalContentUri { get; } = Android.Net.Uri.Parse("content://media/external/video/media");
            }
        }

        public static class Downloads
        {
            public static Android.Net.Uri ExternalContentUri { get; } = Android.Net.Uri.Parse("content://media/external/downloads");
        }
    }

    public static class DocumentsContract
    {
        /// <summary>
        /// The document id ("image:42") of a documents-provider URI (".../document/image:42");
        /// throws for any other URI, as Android does.
        /// </summary>
        public static string GetDocumentId(Android.Net.Uri documentUri)
        {
            var segments = documentUri?.Path?.Trim('/').Split('/') ?? Array.Empty<string>();
            // Here "document" may be any segment; Android takes the id only after a leading
            // "document" segment or "tree/<id>/document".
            int at = Array.IndexOf(segments, "document");
            if (at < 0 || at + 1 >= segments.Length)
            {
                throw new ArgumentException("Invalid URI: " + documentUri);
            }
            return segments[at + 1];
        }
    }

    public enum ThumbnailKind
    {
        MiniKind = 1,
    }
}
