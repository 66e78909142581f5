namespace LorvaRel.Objects.Enums
{
    /// <summary>
    /// Server environment the app talks to.
    /// </summary>
    public enum EnvironmentVariables
    {
        TestFlight = 1,
        Production = 2
    }
}
