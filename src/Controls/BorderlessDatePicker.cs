namespace RalriVio.Controls
{
    /// <summary>
    /// A DatePicker drawn without its border or underline; it adds no members.
    /// </summary>
    public class BorderlessDatePicker : DatePicker
    {
    }
}
