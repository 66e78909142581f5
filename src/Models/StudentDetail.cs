/*
 * Adds nothing to the student summary and reuses the StudentMini fields unchanged.
 */
namespace RalriVio.Models
{
    public class StudentDetail : StudentMini
    {
    }
}
