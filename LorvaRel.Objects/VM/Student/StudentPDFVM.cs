namespace LorvaRel.Objects.VM.Student
{
    /// <summary>
    /// A PDF of a student; IsPDFStudent marks one that opens straight in the reader.
    /// </summary>
    public class StudentPDFVM
    {
        public bool IsPDFStudent { get; set; }
        public string StudentName { get; set; }
        public int StudentID { get; set; }
        public string PDFFilesGUID { get; set; }
    }
}
