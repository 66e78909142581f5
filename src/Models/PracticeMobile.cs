namespace RalriVio.Models
{
    public class PracticeMobile
    {
    }
}
