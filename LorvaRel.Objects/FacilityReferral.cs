namespace LorvaRel.Objects
{
    /// <summary>
    /// A health facility an injury was referred to.
    /// </summary>
    public class FacilityReferral
    {
        public int FacilityReferralId { get; set; }
        public int CreatedBy { get; set; }
    }
}
