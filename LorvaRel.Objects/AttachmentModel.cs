namespace LorvaRel.Objects
{
    /// <summary>
    /// A file attached to a message being composed.
    /// </summary>
    public class AttachmentModel
    {
        public string originalFileName { get; set; }
    }
}
