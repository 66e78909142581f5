namespace LorvaRel.Objects
{
    /// <summary>
    /// A file attached to an injury.
    /// </summary>
    public class InjuryFile
    {
        public int InjuryFileId { get; set; }
        public string FileName { get; set; }
        public string FilePath { get; set; }
    }
}
