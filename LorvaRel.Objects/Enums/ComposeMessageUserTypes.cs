namespace LorvaRel.Objects.Enums
{
    /// <summary>
    /// Groups of users a new message can be addressed to.
    /// </summary>
    public enum ComposeMessageUserTypes
    {
        StaffUserType = 1,
        ParentAndStudentUserType = 2
    }
}
