namespace LorvaRel.Objects.PartnerAPI
{
    /// <summary>
    /// One recipient of a message: a user guid or an email address, as text.
    /// </summary>
    public class RecipientID
    {
        public string id { get; set; }
    }
}
