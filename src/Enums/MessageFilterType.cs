/*
 * Filters a list to messages or announcements; Message is 0.
 */
namespace RalriVio.Enums
{
    public enum MessageFilterType
    {
        Message,Announcements
    }
}
