namespace LorvaRel.Objects.Enums
{
    /// <summary>
    /// A user type, compared with the signed-in user's type id.
    /// </summary>
    public enum VisitorType
    {
        AssistantAthleticTrainer
    }
}
