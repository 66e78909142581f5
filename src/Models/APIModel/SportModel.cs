/*
 * Holds a sport's data; several members are typed object, so the type of their values is not fixed
 * here.
 */
namespace RalriVio.Models.APIModel
{
    public class SportModel
    {
        public int ID { get; set; }
        public string? SportName { get; set; }
        public object? Gender { get; set; }
        public object? SportAbrv { get; set; }
        public bool Active { get; set; }
        public object? SortOrder { get; set; }
        public object? NCSA_ID { get; set; }
    }
}
