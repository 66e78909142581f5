namespace LorvaRel.Objects
{
    /// <summary>
    /// A note written on an injury by a user.
    /// </summary>
    public class InjuryNote
    {
        public int InjuryId { get; set; }
        public int UserId { get; set; }
        public string Note { get; set; }
        public DateTime NoteDate { get; set; }
    }
}
