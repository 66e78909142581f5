namespace LorvaRel.Objects.VM.Student
{
    /// <summary>
    /// Screen a navigation message asks to open.
    /// </summary>
    public enum RPage
    {
        PDFReader_Page,
        PDFDescription_Page,
        LorvaRel_Tools_YouTube,
        LorvaRel_Tools_Browser,
        Student_IssueTool_Page,
        Student_Tests_Page
    }
}
