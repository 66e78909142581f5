namespace LorvaRel.Objects.Enums
{
    /// <summary>
    /// The category of a composed message, sent as its typeID.
    /// </summary>
    public enum MessageCategory
    {
        General,
        AthleticDepartment
    }
}
