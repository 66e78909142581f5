namespace LorvaRel.Objects.Enums
{
    /// <summary>
    /// What a chat is linked to. The screens spell athlete and injury two ways; those share a value.
    /// </summary>
    public enum ChatLinkType
    {
        NULL = 0,
        ATHLETE = 1,
        INJURY = 2,
        Athlete = ATHLETE,
        Injury = INJURY,
        Program = 3,
        Team = 4
    }
}
