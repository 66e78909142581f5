/*
 * Checkbox shapes; Square is 0, so it is the default value.
 */
namespace RalriVio.Enums
{
    public enum CheckBoxType
    {
        Square,
        Circle
    }
}
