namespace LorvaRel.Objects
{
    /// <summary>
    /// A kind of equipment in the inventory.
    /// </summary>
    public class FAEquipment
    {
        public int ID { get; set; }
        public string EquipName { get; set; }
        public string SchoolName { get; set; }
        public string ProgramName { get; set; }
    }
}
