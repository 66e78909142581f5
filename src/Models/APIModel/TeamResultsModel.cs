/*
 * Wraps an array of TeamModel results with a total count that is carried as a string.
 */
using System.Runtime.Serialization;

namespace RalriVio.Models.APIModel
{
    [DataContract(Name = "TeamResults")]
    public class TeamResultsModel
    {
        [DataMember(Name = "Results")]
        public TeamModel[]? Results { get; set; }

        [DataMember(Name = "Total")]
        public string? Total { get; set; }
    }
}
