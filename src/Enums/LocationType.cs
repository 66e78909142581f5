/*
 * Home and away codes as the one-letter strings H and A.
 */
namespace RalriVio.Enums
{
    public static class LocationType
    {
        public const string HOME = "H";
        public const string AWAY = "A";
    }
}
