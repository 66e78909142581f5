namespace RalriVio.Models
{
    public class ScheduleMobileApi
    {
    }
}
