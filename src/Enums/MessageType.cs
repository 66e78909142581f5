/*
 * Seven message kinds; All is 0, then direct, group, announcements, injury, treatment and
 * schedule.
 */
namespace RalriVio.Enums
{
    public enum MessageType
    {
       All,Direct,Group,AllAnnouncements,Injury,Treatment,Schedule
    }
}
