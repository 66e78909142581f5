namespace LorvaRel.Objects
{
    /// <summary>
    /// The district's health partner, read from a district setting.
    /// </summary>
    public class DistrictHealthPartner
    {
    }
}
