/*
 * Coach is 0, Parent 1, Student 2, Fan 3 and HealthProvider 4.
 */
namespace RalriVio.Enums
{
    public enum LorvaRelUserType
    {
        Coach,
        HealthProvider = 4,Parent = 1, Student,Fan
    }
}
