/*
 * Pairs a form's numeric ID with its name.
 */
namespace RalriVio.Models.APIModel
{
    public class GetAthletesFormsByCriteriaModel
    {
        public int ID { get; set; }
        public string FormName { get; set; }
    }
}
