/*
 * Holds one district-scoped injury reference entry that links to an InjuryRefHeaderPro and to
 * InjuryRefGroup classifications. It carries its value as text or as a nullable integer alongside
 * an integer DataType, and is ordered by a decimal SortOrder.
 */
using RalriVio.Enums;
using LorvaRel.Objects.Enums;

namespace RalriVio.Models.APIModel
{
    public class InjuryRefDetailPro
    {
        public int InjuryRefDetailId { get; set; }
        public InjuryRefHeaderPro InjuryRefHeader { get; set; }
        public int DistrictId { get; set; }
        public InjuryRefGroup HeaderGroup { get; set; }
        public string PrimaryValue { get; set; }
        public string SecondaryValue { get; set; }
        public InjuryRefGroup MovementGroup { get; set; }
        public InjuryRefGroup STGroup { get; set; }
        public string TextValue { get; set; }
        public int? IntValue { get; set; }
        public int DataType { get; set; }
        public bool Active { get; set; }
        public decimal SortOrder { get; set; }
    }
}
