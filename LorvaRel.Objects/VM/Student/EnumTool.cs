namespace LorvaRel.Objects.VM.Student
{
    /// <summary>
    /// Player tool for a student's other videos; sent on as its integer value.
    /// </summary>
    public enum EnumTool
    {
        OtherVideo1 = 1,
        OtherVideo2 = 2,
        OtherVideo3 = 3,
        OtherVideo4 = 4
    }
}
