namespace LorvaRel.Objects.Enums
{
    /// <summary>
    /// Which API a request is meant for; its name is sent with every request in the ApiType
    /// header, so each member has its own value.
    /// </summary>
    public enum PartnerApiType
    {
        LorvaRelAPI,
        Website,
        Coach,
        PartnerA,
        R1
    }
}
