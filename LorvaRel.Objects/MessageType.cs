namespace LorvaRel.Objects
{
    /// <summary>
    /// Who a newly composed message goes to: the administrators, or regular recipients.
    /// </summary>
    public enum MessageType
    {
        ADMIN,
        REGULAR
    }
}
