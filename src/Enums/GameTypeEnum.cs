/*
 * Game location with explicit values 31 and 32; no member has the value 0.
 */
namespace RalriVio.Enums
{
    public enum GameTypeEnum
    {
        H=31,
        A=32,
    }
}
