namespace RalriVio.Models
{
    /// <summary>
    /// A game of the coach's schedule as the app shows it. A GameAttachmentId that is null or 0
    /// means the game has no attachment.
    /// </summary>
    public class ScheduleMobile
    {
        public int? GameAttachmentId { get; set; }
    }
}
