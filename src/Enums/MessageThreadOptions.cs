/*
 * The three actions on a thread: star, close and archive.
 */
namespace RalriVio.Enums
{
    public enum MessageThreadOptions
    {
        Star,
        Close,
        Archive
    }
}
