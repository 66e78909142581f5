namespace LorvaRel.Objects.Enums
{
    /// <summary>
    /// When attendance is taken relative to the event; the server sends it as an integer.
    /// </summary>
    public enum AttendanceType
    {
        Pre = 1,
        Regular = 2,
        Post = 3
    }
}
