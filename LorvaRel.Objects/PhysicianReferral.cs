namespace LorvaRel.Objects
{
    /// <summary>
    /// A physician an injury is referred to, saved with the injury; DoDelete asks the server to
    /// remove the referral.
    /// </summary>
    public class PhysicianReferral
    {
        public int PhysicianReferralId { get; set; }
        public int InjuryId { get; set; }
        public int CreatedBy { get; set; }
        public bool DoDelete { get; set; }
    }
}
