// The backend stand-in: routes (filled below).
namespace Server
{
    public static class MessengerRoutes
    {
        public static void Map(RouteGroupBuilder g)
        {
        }
    }
}
