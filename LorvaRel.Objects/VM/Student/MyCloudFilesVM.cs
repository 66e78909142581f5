namespace LorvaRel.Objects.VM.Student
{
    /// <summary>
    /// A file of a student kept in cloud storage.
    /// </summary>
    public class MyCloudFilesVM
    {
        public string Student_Name { get; set; }
        public int StudentID { get; set; }
        public string FileGUID { get; set; }
    }
}
