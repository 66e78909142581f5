namespace LorvaRel.Objects.VM.Student
{
    /// <summary>
    /// Navigation message: the screen it comes from, the screen to open and what that screen is
    /// to show.
    /// </summary>
    public class _Key
    {
        public _Key(EnumNav from, RPage page, Query_PDF query)
        {
            From = from;
            Page = page;
            Query = query;
        }

        public EnumNav From { get; }
        public RPage Page { get; }
        public Query_PDF Query { get; }
    }
}
