/*
 * Eight mailbox views: inbox, announcements, sent, starred, closed and archived lists.
 */
namespace RalriVio.Enums
{
    public enum MessageEnum
    {
        Message,
        Announcements,
        Sent,
        StarredMessages,
        StarredAnnouncements,
        Closed,
        ArchiveMessages,
        ArchiveAnnouncements
    }
}
