namespace RalriVio.Enums
{
    /// <summary>
    /// Where a student's form belongs (StudentFormMiniCell.FormLocation): 1 holds the district's
    /// paper and online forms, Health the daily health forms.
    /// </summary>
    public enum eFormLocation
    {
        Forms = 1,
        Health = 2
    }
}
