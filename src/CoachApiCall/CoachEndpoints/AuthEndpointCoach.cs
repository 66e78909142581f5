/*
 * Holds the 'Auth/' request paths for sign-in, password reset and login messages. Both validate
 * paths end in a slash, so any text appended to them forms its own segment.
 */
namespace RalriVio.CoachApiCall.CoachEndpoints
{
    public class AuthEndPointCoach
    {
        public static string AUTH_VALIDATE_USER = "Auth/ValidateUser/";
        public static string AUTH_RESET_PASSWORD_CODE = "Auth/ResetPasswordCode";
        public static string AUTH_GET_SCHOOL_LOGIN_GLOBAL_MESSAGE = "Auth/GetSchoolLoginGlobalMessage";
        public static string AUTH_CHECK_TOKEN_AND_UPDATE_PASSWORD = "Auth/CheckTokenAndUpdatePassword";
        public static string AUTH_HEALTH_VALIDATE_USER = "Auth/HealthValidateUser/";
    }
}
