/*
 * Describes one picked person, with a health-provider flag and an optional organisation;
 * Removeable starts true.
 */
namespace RalriVio.Models
{
    public class SelectedPerson
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public bool IsHealthProvider { get; set; }
        public Guid? OrgGuid { get; set; }

        public bool Removeable { get; set; } = true;
    }
}
