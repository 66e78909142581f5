/*
 * Student is 0 and School is 2; no member has the value 1.
 */
namespace RalriVio.Enums
{
    public enum SearchType
    {
        Student=0,
        School=2
    }
}
