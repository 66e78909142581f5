namespace LorvaRel.Objects
{
    /// <summary>
    /// Kind of account a user signs in with.
    /// </summary>
    public enum AccountType
    {
        COACH = 1
    }
}
