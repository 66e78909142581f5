namespace RalriVio.Models
{
    public class NotificationSmallMobile
    {
    }
}
