/*
 * Adds a free-text WarningNotes property to the Athlete type from LorvaRel.Objects.
 */
using LorvaRel.Objects;

namespace RalriVio.Models
{
    public class AthleteMobileModel : Athlete
    {
        public string WarningNotes { get; set; }
    }
}
