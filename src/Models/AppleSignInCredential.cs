/*
 * Holds an Apple sign-in result: email, first and last name, and an id.
 */
namespace RalriVio.Models
{
    public class AppleSignInCredential
    {
        public string Email { get; set; }
        public string First { get; set; }
        public string Last { get; set; }
        public string Id { get; set; }
    }
}
