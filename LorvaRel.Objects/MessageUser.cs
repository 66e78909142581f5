using System;

namespace LorvaRel.Objects
{
    /// <summary>
    /// A user found for a composed message; each one is sent the message by guid and by email.
    /// </summary>
    public class MessageUser
    {
        public Guid UserGuid { get; set; }
        public string DisplayFullName { get; set; }
        public string Email { get; set; }
    }
}
