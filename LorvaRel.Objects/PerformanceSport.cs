namespace LorvaRel.Objects
{
    /// <summary>
    /// A sport whose performance is tracked for an athlete; the app only passes the list on.
    /// </summary>
    public class PerformanceSport
    {
    }
}
