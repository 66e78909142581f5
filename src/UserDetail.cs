/*
 * Ten integer constants numbered 0 through 9 without gaps or repeats, reachable as UserDetail.Name
 * because interfaces can hold const members.
 */
namespace RalriVio
{
    public interface UserDetail
    {
        const int DistrictGuid = 0;
        const int DefaultDateFormatFlag = 1;
        const int AthleticDirectorID = 2;
        const int UserType = 3;
        const int DistrictID = 4;
        const int SchoolsAndSports = 5;
        const int HealthPartner = 6;

        const int CoachAppDistrictMode = 7;
        const int UserModeType = 8;
        const int Ath_Active = 9;
    }
}
