/*
 * Pairs an integer ID with the string VT, both serialized under their C# names.
 */
using Newtonsoft.Json;
namespace RalriVio.Models.APIModel
{
    public class PositionModel
    {
        public int ID { get; set; }

        public string VT { get; set; }
    }
}
