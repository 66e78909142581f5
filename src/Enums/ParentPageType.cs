/*
 * Seventeen parent-side pages, sign-in and account pages included, numbered 0 to 16 by position.
 */
namespace RalriVio.Enums
{
    public enum ParentPageType
    {
        Entry,
        Home,
        Messages,SentMessages,Alerts,
        Schedules,Settings,
        AddStudent,
        About, ContactUs,Test,
        SignUp, ForgotPassword,FacebookAuth,GoogleAuth,OneTimeLogin,ResetPassword
    }
}
