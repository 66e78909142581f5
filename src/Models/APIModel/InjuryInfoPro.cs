/*
 * Extends the LorvaRel InjuryInfo object with a public EMR field initialized to 2.
 */
namespace RalriVio.Models.APIModel
{
    public class InjuryInfoPro : LorvaRel.Objects.InjuryInfo
    {
        public int EMR = 2;
    }
}
