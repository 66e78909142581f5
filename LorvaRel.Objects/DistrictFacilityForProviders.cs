namespace LorvaRel.Objects
{
    /// <summary>
    /// A facility of health providers and the districts it serves.
    /// </summary>
    public class DistrictFacilityForProviders
    {
        public string FacilityName { get; set; }
        public List<int> District_IDs { get; set; } = new List<int>();
    }
}
