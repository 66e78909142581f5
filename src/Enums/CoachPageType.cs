/*
 * Seventeen coach-side pages numbered 0 to 16 by position, so inserting a member shifts every
 * later value.
 */
namespace RalriVio.Enums
{
    public enum CoachPageType
    {
        Login,Entry,Home,
        HealthMsg,SportMsg,Schedule,
        Athlete,PublicTreatment,PerformanceTracker,
        About,ContactUs,
        HealthLogin,HealthForgotPassword,
        Inventory,Attendance,
        Setting,ComposeMessage
    }
}
