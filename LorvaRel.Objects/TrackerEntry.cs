namespace LorvaRel.Objects
{
    /// <summary>
    /// One recorded value of a tracked item, with its date as text.
    /// </summary>
    public class TrackerEntry
    {
        public string Date { get; set; }
        public string Value { get; set; }
    }
}
