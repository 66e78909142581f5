namespace RalriVio.Controls
{
    /// <summary>
    /// One option of a radio button list: its id, its text and whether it is the chosen one.
    /// </summary>
    public class RadioModel
    {
        public int Id { get; set; }

        public string Title { get; set; }

        public bool IsChecked { get; set; }
    }
}
