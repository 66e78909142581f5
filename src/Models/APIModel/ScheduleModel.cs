namespace RalriVio.Models.APIModel
{
    public class ScheduleModel
    {
    }
}
