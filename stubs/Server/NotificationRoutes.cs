// The backend stand-in: routes (filled below).
namespace Server
{
    public static class NotificationRoutes
    {
        public static void Map(RouteGroupBuilder g)
        {
        }
    }
}
