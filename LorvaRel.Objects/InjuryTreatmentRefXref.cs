using LorvaRel.Objects.Enums;

namespace LorvaRel.Objects
{
    /// <summary>
    /// A reference choice saved on a treatment (modality, exercise ...).
    /// </summary>
    public class InjuryTreatmentRefXref
    {
        public int InjuryTreatmentId { get; set; }
        public int InjuryRefDetailId { get; set; }
        public InjuryRefHeader InjuryRefHeader { get; set; }
        public string RefValue { get; set; }
        public int CreatedBy { get; set; }
    }
}
