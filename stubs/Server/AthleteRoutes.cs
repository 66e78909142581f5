// The backend stand-in: routes (filled below).
namespace Server
{
    public static class AthleteRoutes
    {
        public static void Map(RouteGroupBuilder g)
        {
        }
    }
}
