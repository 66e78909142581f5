/*
 * Four entry points to the new-injury view model, numbered 0 to 3.
 */
namespace RalriVio.Enums
{
    public enum NewInjuryViewModelFlow
    {
        FromChatScreen, FromNewMessage,
        FromStudentProfile_New,
        FromStudentProfile_Existing
    }
}
