/*
 * Plain data holder that pairs a level's numeric ID with its name.
 */
namespace RalriVio.PageModels.Coach
{
    public class LevelModel
    {
        public int ID { get; set; }
        public string Name { get; set; }
    }
}
