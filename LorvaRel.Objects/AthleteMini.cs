namespace LorvaRel.Objects
{
    /// <summary>
    /// Short athlete record used to open a student's tabs.
    /// </summary>
    public class AthleteMini
    {
        public int ID { get; set; }
        public int MainItem_ID { get; set; }
        public Guid Guid { get; set; }
        public string SID { get; set; }
        public string Name { get; set; }
        public DateTime DoB { get; set; }
        public int SchoolId { get; set; }
        public int EnterYear { get; set; }

        /// <summary>
        /// Birth date as short date text.
        /// </summary>
        public string DoBToString
        {
            get { return DoB.ToShortDateString(); }
        }
    }
}
