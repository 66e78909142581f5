namespace LorvaRel.Objects
{
    /// <summary>
    /// A role whose value the injury overview hands to the edit check as the page it edits, so
    /// A_DistrictUser has the value of the injury page.
    /// </summary>
    public enum UserRoles
    {
        A_DistrictUser = 1
    }
}
