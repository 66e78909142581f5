namespace RalriVio.Enums
{
    /// <summary>
    /// Whether a student belongs to athletics or fine arts (StudentMini.DistrictModeType); the
    /// numbers are those of the district's mode type (LorvaRel.Objects.Enums.DistrictModeType:
    /// Traditional 1, Fine_Arts 2), which the server sends.
    /// </summary>
    public enum DistrictModeType
    {
        Athletics = 1,
        FineArts = 2
    }
}
