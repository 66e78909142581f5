namespace LorvaRel.Objects.Enums
{
    /// <summary>
    /// The kind of recipient a note is for.
    /// </summary>
    public enum RecipientTypeEnum
    {
        Guardian
    }
}
