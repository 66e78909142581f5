namespace LorvaRel.Objects
{
    /// <summary>
    /// An attachment of a composed message.
    /// </summary>
    public class MessageAttachment
    {
    }
}
