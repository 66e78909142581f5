namespace RalriVio.Models
{
    /// <summary>
    /// The organisation-name header row of a recipient list (OrgNameViewCell shows it): the
    /// organisation's name in its colour, such as "#2680EA".
    /// </summary>
    public class OrgNameCell
    {
        public string Name { get; set; }
        public string Color { get; set; }
    }
}
