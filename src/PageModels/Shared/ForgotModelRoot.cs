namespace RalriVio.PageModels.Shared
{
    /// <summary>
    /// The answer of the password reset calls (send the code, check it and set the new password):
    /// ResponseCode 200 on success, with a message to show the user either way.
    /// </summary>
    public class ForgotModelRoot
    {
        public int ResponseCode { get; set; }
        public string ResponseMessage { get; set; }
    }
}
