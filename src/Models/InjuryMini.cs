/*
 * Minimal injury entry holding an ID, a display value and a sport ID.
 */
namespace RalriVio.Models
{
    public class InjuryMini
    {
        public int ID {get;set;}
        public string Value {get;set; }
        public int SportID {get;set;}
    }
}
