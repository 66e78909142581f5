/*
 * Links an injury to one chosen reference entry by id, with its list, an optional text or integer
 * value, and its creator.
 */
using LorvaRel.Objects.Enums;

namespace LorvaRel.Objects
{
    /// <summary>
    /// A reference choice saved on an injury.
    /// </summary>
    public class InjuryRefXref
    {
        public int InjuryId { get; set; }
        public int InjuryRefDetailId { get; set; }
        public InjuryRefHeader InjuryRefHeader { get; set; }
        public string TextValue { get; set; }
        public int? IntValue { get; set; }
        public string RefValue { get; set; }
        public bool PrimaryRecord { get; set; }
        public int CreatedBy { get; set; }
    }
}
