/*
 * Extends AthleteSearchInfo with a single IsFlagged boolean.
 */
using LorvaRel.Objects;

namespace RalriVio.Models
{
    public class AthleteSearchInfoMobile : AthleteSearchInfo
    {
        public bool IsFlagged { get; set; }
    }
}
