namespace LorvaRel.Objects
{
    /// <summary>
    /// A regular (non-injury) note file of an athlete. The server gives the file's names and
    /// whether it is confidential; the app fills in the row colour, whether it may be opened and
    /// where its download is kept.
    /// </summary>
    public class RegularNoteMobile
    {
        public string FileName { get; set; }
        public string RealName { get; set; }
        public string DisplayFileName { get; set; }
        public bool Confidential { get; set; }
        public string BackgroundColor { get; set; }
        public bool ShowButton { get; set; }
        public bool Downloaded { get; set; }
        public string FileLocalLocation { get; set; }
        public string RemoteURL { get; set; }
    }
}
