/*
 * Read-state filter; All is 0, the default, covering both read and unread.
 */
namespace RalriVio.Enums
{
    public enum MessageStatus
    {
        All,Read,Unread
    }
}
