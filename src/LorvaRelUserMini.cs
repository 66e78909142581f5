using System;
using RalriVio.Enums;

namespace RalriVio
{
    /// <summary>
    /// The signed-in user (App.CurrentUser) as the app keeps it between calls: who it is, the
    /// token that the API calls carry, and what the user may do.
    /// </summary>
    public class LorvaRelUserMini
    {
        public int UserId { get; set; }
        public Guid UserGuid { get; set; }
        public string UserName { get; set; }
        /// <summary>
        /// Kept only while signing in and for a session restored from the stored password.
        /// </summary>
        public string Password { get; set; }
        public string FullName { get; set; }
        public LorvaRelUserType UserType { get; set; }
        /// <summary>
        /// The bearer token of the API site that the user signed in to.
        /// </summary>
        public string AccessToken { get; set; }
        /// <summary>
        /// The user's type id on the athletics side and on the fine arts side.
        /// </summary>
        public int UserTypeIdAthletics { get; set; }
        public int UserTypeIdFA { get; set; }
        public bool AllowHealthMessenger { get; set; }
        /// <summary>
        /// The health provider organization of a health user; Guid.Empty otherwise.
        /// </summary>
        public Guid ProviderOrgGuid { get; set; }
    }
}
