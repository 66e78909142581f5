using System.ComponentModel;

namespace LorvaRel.Objects.Enums
{
    /// <summary>
    /// The action taken on a health chat. Members with a description are the ones a user can
    /// pick; the description is the text shown in the list and matched back to the member.
    /// </summary>
    public enum HealthAction
    {
        NULL = 0,
        [Description("Parent contacted student to be seen")]
        ADULT_CONTACT_STUDENT_TO_BE_SEEN = 1,
        [Description("Parent contacted student to not be seen")]
        ADULT_CONTACT_STUDENT_TO_NOT_BE_SEEN = 2,
        [Description("No parent contacted student to not be seen")]
        NO_ADULT_CONTACT_STUDENT_TO_NOT_BE_SEEN = 3,
        [Description("Custom action")]
        CUSTOM_ACTION = 4,
        Add = 5
    }
}
