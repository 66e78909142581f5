namespace LorvaRel.Objects.VM.Student
{
    /// <summary>
    /// What the opened screen is to show: a student's file by its GUID, or a video link with the
    /// player tool (an EnumTool value) that plays it. Options carries the screen's modes, such as
    /// "Students", "CloudStudents" or "Edit".
    /// </summary>
    public class Query_PDF
    {
        public string StudentName { get; set; }
        public int StudentID { get; set; }
        public string PDFFilesGUID { get; set; }
        public string[] Options { get; set; }
        public int LorvaRel_Tools_Player { get; set; }
        public string YouTubeURL { get; set; }
    }
}
