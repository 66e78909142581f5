/*
 * Holds one injury reference choice as plain settable properties: header, groups, primary and
 * secondary text, a typed text or integer value, an active flag, a sort order and an optional
 * parent choice. Nothing is computed or validated here.
 */
using Newtonsoft.Json;
using LorvaRel.Objects.Enums;
namespace RalriVio.Models
{
    /// <summary>
    /// Local reference-choice shape, separate from LorvaRel.Objects.InjuryRefDetail.
    /// InjuryRefDetailSelectedPro derives from this one, not from the LorvaRel type.
    /// </summary>
    public class InjuryRefDetail
    {
        public InjuryRefDetail()
        {            
        }

        
        public int InjuryRefDetailId {get;set;}
        public InjuryRefHeader InjuryRefHeader {get;set;}
        public int DistrictId {get;set;}
        public InjuryRefGroup HeaderGroup {get;set;}
        public string PrimaryValue {get;set;}
        public string SecondaryValue {get;set;}
        public InjuryRefGroup MovementGroup {get;set;}
        public InjuryRefGroup STGroup {get;set;}
        public string TextValue { get; set; }
        /// <summary>
        /// IntValue is nullable, so a choice with no integer stays null rather than zero.
        /// </summary>
        public int? IntValue { get; set; }
        public int DataType { get; set; }
        public bool Active {get;set;}
        public decimal SortOrder {get;set;}

        [JsonProperty("ParentInjuryRefDetailID")]
        public int? ParentInjuryRefDetailID { get; set; }

    }
}
