namespace RalriVio.Controls
{
    /// <summary>
    /// The pages' scroll view; it adds no members to ScrollView.
    /// </summary>
    public class CustomScrollView : ScrollView
    {
    }
}
