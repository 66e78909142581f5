namespace RalriVio.Controls
{
    /// <summary>
    /// The scroll view of the message detail pages; it adds no members to ScrollView.
    /// </summary>
    public class FixedScrollView : ScrollView
    {
    }
}
