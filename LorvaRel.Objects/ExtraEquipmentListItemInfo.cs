namespace LorvaRel.Objects
{
    /// <summary>
    /// An extra equipment item, sent with the schools, sports and positions it applies to.
    /// </summary>
    public class ExtraEquipmentListItemInfo
    {
    }
}
