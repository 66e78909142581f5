namespace LorvaRel.Objects.Enums
{
    /// <summary>
    /// The district mode item of the user detail answer. NA (0) leaves the decision to the
    /// district's ModeType.
    /// </summary>
    public enum DistrictModeType
    {
        NA = 0,
        Traditional = 1,
        Fine_Arts = 2,
        Hybrid = 3
    }
}
