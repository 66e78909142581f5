using System;

namespace LorvaRel.Objects
{
    /// <summary>
    /// A health provider approved for a school, with the organisation the provider belongs to.
    /// </summary>
    public class ProviderApproved
    {
        public Guid ProviderGuid { get; set; }
        public string ProviderName { get; set; }
        public string ProviderTypeName { get; set; }
        public int District_ID { get; set; }
        public Guid OrgGuid { get; set; }
        public string OrgName { get; set; }
        public int OrgSort { get; set; }
    }
}
