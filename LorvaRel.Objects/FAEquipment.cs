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
        /// <summary>How many pieces of this equipment there are.</summary>
        public int Quantity { get; set; }
        /// <summary>The count that the equipment list shows after "Available".</summary>
        public int CountOfChecked { get; set; }
    }
}
