/*
 * Holds the routes under "Student/" that StudentApiCallPublic combines with query fragments. Two
 * fields hold the same route text, and each is used by a different caller with its own set of
 * parameters.
 */
namespace RalriVio.PublicApiCall.PublicEndpoint
{
    public class StudentEndpointPublic
    {
        /// <summary>
        /// StudentApiCallPublic.GetStudentFormLink requests this route and not
        /// STUDENT_GET_STUDENT_FORM_LINK.
        /// </summary>
        public static string STUDENT_GET_STUDENT_FORM_LINK_GET_DISTRICT_INFO_REAL_TIME = "Student/GetStudentFormLinkGetDistrictInfo_RealTime";
        public static string STUDENT_GET_HEALTHCARE_PARTNER_LOGO_DETAILS = "Student/GetHealthcarePartnerLogoDetails";
        public static string STUDENT_GET_STUDENT_FORM_LINK = "Student/GetStudentFormLink";
        public static string STUDENT_GET_WEBVIEW_ACCESS = "Student/GetWebViewAccess";
        public static string STUDENT_GET_STUDENT_ELIGIBILITY = "Student/GetStudentEligibility";
        public static string STUDENT_GET_DISTRICT_MODE_TYPE = "Student/GetDistrictModetype";
        public static string STUDENT_GET_STUDENT_FORMS_BY_ID = "Student/GetStudentFormsByID";
        public static string STUDENT_REMOVE_STUDENT = "Student/RemoveStudent";
        /// <summary>
        /// The route text is the same as STUDENT_GET_STUDENT_FORM_LINK.
        /// StudentApiCallPublic.StudentGetFormLinkWithParentId uses this field and adds parent and
        /// origin parameters.
        /// </summary>
        public static string STUDENT_GET_STUDENT_FORM_LINK_WITH_PARENTID = "Student/GetStudentFormLink";
        public static string STUDENT_GET_DISTRICT_HEALTH_TRACKING = "Student/GetDisttrciHealthTracking";
        public static string STUDENT_GET_STUDENT_MINI_BY_PARENT_ID = "Student/GetStudentMiniByParentID";
        public static string STUDENT_GET_SCHOOL_SPORTS = "Student/GetSchoolSports";
        public static string STUDENT_SAVE_GENERAL_ACTIVITIES = "Student/SaveGeneralActivities";
        public static string STUDENT_GET_STUDENT_DISTRICT_GUID_BY_ID = "Student/GetStudentDistrictGuidByID";
        public static string STUDENT_GET_STUDENT_STATE_FORMS = "Student/GetStudentStateForms";
    }
}
