namespace RalriVio.Controls
{
    /// <summary>
    /// The picker of the bold picker style (InterBoldPickerStyle); it adds no members to Picker.
    /// </summary>
    public class CustomPicker : Picker
    {
    }
}
