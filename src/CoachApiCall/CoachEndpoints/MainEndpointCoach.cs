/*
 * Holds the two 'Main/' request paths, one for the current school year by mode type and one for
 * district seasons.
 */
namespace RalriVio.CoachApiCall.CoachEndpoints
{
    public class MainEndPointCoach
    {
        public static string MAIN_GET_CURRENT_SCHOOL_YEAR_BY_MODE_TYPE = "Main/GetCurrentSchoolYearByModeType";
        public static string MAIN_GET_DISTRICT_SEASONS = "Main/GetDistrictSeasons";

    }
}
