/*
 * Plain attachment record holding its GUID, original file name, MIME type and path.
 */
namespace RalriVio.Models
{
    public class ChatAttachment
    {
        public Guid uuid { get; set; }
        public string originalFileName { get; set; }
        public string mimeType { get; set; }
        public string Path { get; set; }
    }
}
