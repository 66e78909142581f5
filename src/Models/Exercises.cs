/*
 * Two plain records: a type-of-exercises label, and an extra field with an integer ID, a name and
 * a value.
 */
namespace RalriVio.Models
{
    public class Exercises
    {
        public string TypeOfExercises{get;set;}
    }

    public class ExtraField
    {
        public int FieldID { get; set; }
        public string FieldName { get; set; }
        public string FieldValue { get; set; }
    }
}
