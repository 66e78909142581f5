/*
 * Search result categories; All is 0, the default, followed by four specific kinds.
 */
namespace RalriVio.Enums
{
    public enum ResultType
    {
        All,Parent,Student,Staff,Roster
    }
}
