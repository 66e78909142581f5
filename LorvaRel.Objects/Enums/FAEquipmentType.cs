namespace LorvaRel.Objects.Enums
{
    /// <summary>
    /// Kind of equipment inventory; sent to the server as its integer value.
    /// </summary>
    public enum FAEquipmentType
    {
        Helmet = 1,
        StrappedEquipment = 2,
        SoftGoods = 3,
        Instruments = 4,
        Misc = 5,
        Uniforms = 6
    }
}
