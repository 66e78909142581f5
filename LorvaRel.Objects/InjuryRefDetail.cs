/*
 * Holds one entry of an injury reference list as plain settable properties, tagged with its list,
 * its district, three grouping values and a sort position; it has no behaviour.
 */
using LorvaRel.Objects.Enums;

namespace LorvaRel.Objects
{
    /// <summary>
    /// One choice of an injury reference list; InjuryRefHeader names the list.
    /// </summary>
    public class InjuryRefDetail
    {
        public int InjuryRefDetailId { get; set; }
        public InjuryRefHeader InjuryRefHeader { get; set; }
        public int DistrictId { get; set; }
        public InjuryRefGroup HeaderGroup { get; set; }
        public InjuryRefGroup MovementGroup { get; set; }
        public InjuryRefGroup STGroup { get; set; }
        public string PrimaryValue { get; set; }
        public string SecondaryValue { get; set; }
        public string TextValue { get; set; }
        /// <summary>
        /// Nullable, so an entry can carry no integer value at all, while DataType defaults to 0.
        /// </summary>
        public int? IntValue { get; set; }
        public int DataType { get; set; }
        public bool Active { get; set; }
        public decimal SortOrder { get; set; }
        /// <summary>
        /// Nullable: an entry with no parent leaves this null rather than 0.
        /// </summary>
        public int? ParentInjuryRefDetailID { get; set; }
    }
}
