/*
 * Holds the routes under "School/" for looking up schools by account or name.
 */
namespace RalriVio.PublicApiCall.PublicEndpoint
{
    public class SchoolEndpointPublic
    {
        public static string SCHOOL_GET_SCHOOLS_BY_ACCOUNT_ID = "School/GetSchoolsByAccountID";
        public static string SCHOOL_GET_SCHOOLS_BY_NAME = "School/GetSchoolsByName";
    }
}
