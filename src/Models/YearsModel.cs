/*
 * Defines several shapes of school-year data. YearsModel nests current, future and default
 * entries, each with display text; the current entry's value is a nullable int, while the default
 * and future entries hold strings. GetYearsModel flattens the same three into nullable ints with
 * texts, and the remaining two classes each carry a single year.
 */
namespace RalriVio.Models
{
    public class YearsModel
    {
        public CurrentYear CurrentYear { get; set; }
        public FutureYear FutureYear { get; set; }
        public DefaultYear DefaultYear { get; set; }
    }
    public class GetYearsModel
    {
        public int? DefaultYear { get; set; }
        public string DefaultYearText { get; set; }
        public int? CurrentYear { get; set; }
        public string CurrentYearText { get; set; }
        public int? FutureYear { get; set; }
        public string FutureYearText { get; set; }
    }
    public class CurrentYear
    {
        public string textToShow { get; set; }
        public int? value { get; set; }
    }
    public class DefaultYear
    {
        public string textToShow { get; set; }
        public string value { get; set; }
    }
    public class FutureYear
    {
        public string textToShow { get; set; }
        public string value { get; set; }
    }
    public class GetDefaultYearModel
    {
        public int DefaultYear { get; set; }
    }

    public class SchoolYearGetModel
    {
        public int CurrentSchoolYear { get; set; }
        public string CurrentSchoolYearText { get; set; }
    }
}
