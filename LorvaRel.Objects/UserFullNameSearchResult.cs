using System;

namespace LorvaRel.Objects
{
    /// <summary>
    /// A staff member found by a search on the name.
    /// </summary>
    public class UserFullNameSearchResult
    {
        public Guid UserId { get; set; }
        public string FullName { get; set; }
        public string UserType { get; set; }
    }
}
