/*
 * Opens a file given its folder path, its name and a needFileName flag.
 */
namespace RalriVio.Interfaces
{
    public interface IOpenFileByName
    {
        void Open(string filePath, string fileName,bool needFileName);
    }
}
