namespace LorvaRel.Objects
{
    /// <summary>
    /// A file sent in a chat message.
    /// </summary>
    public class ChatFile
    {
        public Guid FileId { get; set; }
        public string FilePath { get; set; }
        public string ThumbnailFilePath { get; set; }
        public string MimeType { get; set; }
    }
}
