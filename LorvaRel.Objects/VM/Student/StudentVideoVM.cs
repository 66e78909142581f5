namespace LorvaRel.Objects.VM.Student
{
    /// <summary>
    /// A video of a student. UploadedS3FileID is empty (or the empty GUID) when the video is not
    /// in cloud storage; StudentVideoFileLocation is the link of an outside video.
    /// </summary>
    public class StudentVideoVM
    {
        public string StudentName { get; set; }
        public int StudentID { get; set; }
        public string StudentVideoGUID { get; set; }
        public string UploadedS3FileID { get; set; }
        public string StudentVideoFileLocation { get; set; }
    }
}
