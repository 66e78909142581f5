namespace RalriVio.Enums
{
    /// <summary>
    /// Whether a student belongs to athletics or fine arts (StudentMini.DistrictModeType); the
    /// numbers are those of the coach app modes.
    /// </summary>
    public enum DistrictModeType
    {
        Athletics = 0,
        FineArts = 1
    }
}
