/*
 * Extends AthleteEligibility, hiding its OnlineFormYear with an int and adding a text form.
 */
using LorvaRel.Objects;

namespace RalriVio.Models
{
    public class AthleteEligibilityModel : AthleteEligibility       
    {       
        public new int OnlineFormYear { get; set; }
        public string OnlineFormYearText { get; set; }
    }
}
