/*
 * Pairs a file name and path with a MAUI FileResult.
 */
namespace RalriVio.Models
{
    public class Attachments
    {
        public string FileName { get; set; }
        public Microsoft.Maui.Storage.FileResult FileInfo { get; set; }
        public string Path { get; set; }
    }
}
