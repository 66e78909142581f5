namespace LorvaRel.Objects
{
    /// <summary>
    /// A user as a message recipient or a coached athlete. The files read the name under two
    /// spellings (FirstName/LastName and Firstname/Lastname), so both are kept.
    /// </summary>
    public class User
    {
        public int Id { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Firstname { get; set; }
        public string Lastname { get; set; }
    }
}
