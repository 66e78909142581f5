/*
 * Gender codes as the one-letter strings M and F.
 */
namespace RalriVio.Helpers
{
    public static class GenderType
    {
        public const string MALE = "M";
        public const string FEMALE = "F";
    }
}
