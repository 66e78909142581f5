/*
 * Carries athlete search criteria as plain values with no checks. A field left unset keeps its
 * default: 0 for ints, Guid.Empty for Guids and null for text.
 */
namespace LorvaRel.Objects
{
    /// <summary>
    /// Criteria of an athlete search.
    /// </summary>
    public class AthleteSearchInfo
    {
        public Guid UserGuid { get; set; }
        public Guid DistrictId { get; set; }
        public string NameOrSID { get; set; }
        public int SchoolID { get; set; }
        public int TeamID { get; set; }
        public int SportID { get; set; }
        public int EnterYear { get; set; }
        public int ModeType { get; set; }
    }
}
