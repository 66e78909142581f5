namespace RalriVio.Enums
{
    /// <summary>
    /// Which programs a district runs, as the API's district mode type gives it
    /// (StudentApiCallPublic.GetDistrictModetype).
    /// </summary>
    public enum e_DisctrictModeType
    {
        AthleticsOnly = 1,
        FineArtsOnly = 2,
        Both = 3
    }
}
