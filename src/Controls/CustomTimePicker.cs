namespace RalriVio.Controls
{
    /// <summary>
    /// A TimePicker that the Android handler (CustomTimePickerHandler) shows as 12-hour English
    /// text; it adds no members.
    /// </summary>
    public class CustomTimePicker : TimePicker
    {
    }
}
