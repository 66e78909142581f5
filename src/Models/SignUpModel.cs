namespace RalriVio.StudentPageModels
{
    /// <summary>
    /// What a new account is signed up with. The password reset keeps the e-mail in preferences
    /// under the name of Email.
    /// </summary>
    public class SignUpModel
    {
        public string Email { get; set; }
    }
}
