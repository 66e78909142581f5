/*
 * Plain record that pairs an integer ID with a home preference text.
 */
namespace RalriVio.Models
{
    public class HomePreferences
    {
        public int ID { get; set; }
        public string HomePreference { get; set; }
    }
}
