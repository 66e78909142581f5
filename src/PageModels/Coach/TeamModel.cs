/*
 * Plain data holder that pairs a team's numeric ID with its name.
 */
namespace RalriVio.PageModels.Coach
{
    public class TeamModel
    {
        public int ID { get; set; }
        public string TeamName { get; set; }
    }
}
