namespace LorvaRel.Objects.VM.Student
{
    /// <summary>
    /// Screen a navigation message comes from.
    /// </summary>
    public enum EnumNav
    {
        Student_List = 1
    }
}
