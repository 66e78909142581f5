namespace RalriVio.Controls
{
    /// <summary>
    /// A Label shown as a link: its text is underlined. The page handles the tap (an address
    /// opens in the map app).
    /// </summary>
    public class HyperLinkLabel : Label
    {
        public HyperLinkLabel()
        {
            TextDecorations = TextDecorations.Underline;
        }
    }
}
