/*
 * Collects account data such as user name, names, email, password and its confirmation, district
 * and redirect URL, with no serialization attributes; DoEmailConfirmation starts false unless set.
 */
namespace RalriVio.Models.APIModel
{
    public class UserModel
    {
        public string? UserName { get; set; }
        public string? Email { get; set; }
        public string? Password { get; set; }
        public string? FirstName { get; set; }
        public string? LastName { get; set; }
        public string? ConfirmPassword { get; set; }
        public string? DistrictGUID { get; set; }
        public bool DoEmailConfirmation { get; set; } = false;
        public string? RedirectUrl { get; set; }
        private int accountType = 1;
        public int AccountType { get; set; }
    }
}
