/*
 * Collects small enums and constants for coach pages; the interface holds only schedule action
 * strings.
 */
namespace RalriVio.PageModels.Coach;

public enum Injury
{
    AddInjury,
    ExistingInjury
}

public static class InjuryTpye
{
    /// <summary>
    /// Casting gives the constant ints 0 and 1, which can be used as case labels.
    /// </summary>
    public const int AddInjury = (int)Injury.AddInjury;
    public const int ExistingInjury = (int)Injury.ExistingInjury;
}

public enum ListView
{
    AnatomicalSite,
    InjuryType
}

public enum ResultType
{
    All = 0,
    Parent = 1,
    Student = 2,
    Staff = 3,
    Roster = 4
}

public interface ScheduleType
{
    public const string UndoPostpone = "Undo Postpone";
    public const string Cancel = "Cancel";
    public const string Delete = "Delete";
    public const string Reschedule = "Reschedule";
    public const string Postpone = "Postpone";
    public const string EditGame = "Edit Game";
    /// <summary>
    /// These lowercase forms are separate strings, and the default == comparison is case-sensitive.
    /// </summary>
    public const string PostponedLowerCase = "postponed";
    public const string RescheduledLowerCase = "rescheduled";
    public const string CanceledLowerCase = "canceled";
    public const string EditEvent = "Edit Event";
}
