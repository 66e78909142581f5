/*
 * Shared date and time format strings for .NET formatting and parsing calls.
 */
namespace RalriVio.Helpers
{
    public static class CustomDateFormat
    {
        public const string hh_mm_tt = "hh:mm tt";
        public const string YYYY_MM_DD_hh_mm_tt = "yyyy-MM-dd'T'HH:mm:ss";
        public static string ISOFormat = "yyyy-MM-dd";
    }
}
