namespace LorvaRel.Objects.Enums
{
    /// <summary>
    /// The health record pages whose editing is limited to some user types.
    /// </summary>
    public enum PageType
    {
        Injury_PageType = 1,
        Treatment_PageType = 2,
        Note_PageType = 3,
        IMPACT_PageType = 4
    }
}
