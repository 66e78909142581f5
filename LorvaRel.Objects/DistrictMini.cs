namespace LorvaRel.Objects
{
    /// <summary>
    /// Short record of a district.
    /// </summary>
    public class DistrictMini
    {
    }
}
