/*
 * Gives the AppResources key names as constants, so XAML can pass them to TranslateExtension
 * through x:Static.
 */
namespace RalriVio.LanguageResource
{
    /// <summary>
    /// Keys of AppResources for XAML that hands them to TranslateExtension through x:Static.
    /// </summary>
    public static class LocaleResource
    {
        /// <summary>
        /// nameof makes each value its own constant's name, so AddAttachments is "AddAttachments";
        /// renaming a constant changes the key looked up, and it then has to match an AppResources
        /// entry.
        /// </summary>
        public const string AddAttachments = nameof(AddAttachments);
        public const string CompaseMessage = nameof(CompaseMessage);
        public const string Edit = nameof(Edit);
        public const string EnterSubject = nameof(EnterSubject);
        public const string Message = nameof(Message);
        public const string Recipients = nameof(Recipients);
        public const string SaveDraft = nameof(SaveDraft);
        public const string Send = nameof(Send);
        public const string SportAndStudentSelectedMessage = nameof(SportAndStudentSelectedMessage);
        public const string StartMessaging = nameof(StartMessaging);
        public const string Subject = nameof(Subject);
    }
}
