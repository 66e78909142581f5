/*
 * Two identically shaped models, each pairing an integer ID with a type string.
 */
namespace RalriVio.Models
{
    public class SentMessageModel
    {
        public int ID { get; set; }
        public string Type { get; set; }
    }
    public class SentMessageFilterModel
    {
        public int ID { get; set; }
        public string Type { get; set; }
    }
}
