namespace LorvaRel.Objects
{
    /// <summary>
    /// Asks the coach server for a chat token on behalf of a health user.
    /// </summary>
    public class RemoteLogin
    {
        public Guid UserID { get; set; }
    }
}
