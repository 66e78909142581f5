namespace RalriVio.Effects
{
    /// <summary>
    /// Underlines the text of the Label it is added to (the tappable address links) once the
    /// effect is attached, and takes the underline away again when it is detached.
    /// </summary>
    public class UnderlineEffect : RoutingEffect
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            if (Element is Label label)
            {
                label.TextDecorations |= TextDecorations.Underline;
            }
        }

        protected override void OnDetached()
        {
            if (Element is Label label)
            {
                label.TextDecorations &= ~TextDecorations.Underline;
            }
            base.OnDetached();
        }
    }
}
