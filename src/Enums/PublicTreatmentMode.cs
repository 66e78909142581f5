/*
 * Two identification modes: SID, or name with date of birth.
 */
namespace RalriVio.Enums
{
    public enum PublicTreatmentMode
    {
        SID,
        NameAndDoB
    }
}
