/*
 * Transfers a user's identity: string ID, full name, email and user name.
 */
namespace RalriVio.Models
{
    public class UserDTO
    {
        public string Id { get; set; }
        public string FullName { get; set; }
        public string Email { get; set; }
        public string UserName { get; set; }
    }
}
