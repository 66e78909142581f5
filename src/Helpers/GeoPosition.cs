/*
 * Holds a coordinate pair, both parts kept as unparsed strings.
 */
namespace RalriVio.Helpers
{
    public class GeoPosition
    {
        public string Longtitude { get; set; }
        public string Latitude { get; set; }
    }
}
