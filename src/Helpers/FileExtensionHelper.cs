/*
 * Decides whether a URL points to downloadable content by taking the text after its last dot,
 * lowercasing it and checking it against a fixed list of extensions.
 */
namespace RalriVio.Helpers
{
    public static class FileExtensionHelper
    {
        private static readonly string[] AllowedExtensions =
        {
            "pdf", "doc", "docx", "docm", "xls", "xlsx", "xlsm", "ppt",
            "pptx", "zip", "rar", "7z", "mp3", "mp4", "avi", "mov", "jpg",
            "jpeg", "png", "gif", "txt", "rtf", "html"
        };

        private static string GetExtension(string url)
        {
            if (string.IsNullOrEmpty(url))
                return string.Empty;

            // The last dot anywhere in the string is used, so "site.com/page" yields "com/page",
            // which is not in the list; a trailing dot yields empty.
            var lastDot = url.LastIndexOf('.');
            if (lastDot == -1 || lastDot == url.Length - 1)
                return string.Empty;

            return url.Substring(lastDot + 1).ToLowerInvariant();
        }

        public static bool IsDownloadableContent(this string url)
        {
            if (string.IsNullOrEmpty(url))
                return false;

            var extension = GetExtension(url);
            if (string.IsNullOrEmpty(extension))
                return false;

            return AllowedExtensions.Any(ext => CommonHelper.AreStringsEqual(ext, extension));
        }
    }
}
