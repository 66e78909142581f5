/*
 * Pairs a displayed year label with its numeric value and a selection flag.
 */
namespace RalriVio.Models.APIModel
{
    public class GetYearModel
    {
        public string Key { get; set; }
        public int Value { get; set; }
        public bool IsSelected { get; set; }
    }
}
