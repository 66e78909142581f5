namespace LorvaRel.Objects
{
    /// <summary>
    /// One specialty in a provider's list of secondary specialties.
    /// </summary>
    public class ProviderSpecialty
    {
        public int SpecialtyId { get; set; }
        public string SpecialtyName { get; set; }
    }
}
