namespace LorvaRel.Objects.Enums
{
    /// <summary>
    /// Group that an injury reference detail belongs to (header, movement, special test).
    /// </summary>
    public enum InjuryRefGroup
    {
    }
}
