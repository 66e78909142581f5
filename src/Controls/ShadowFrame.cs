namespace RalriVio.Controls
{
    /// <summary>
    /// The card frame of the parent pages; it adds no members to Frame.
    /// </summary>
    public class ShadowFrame : Frame
    {
    }
}
