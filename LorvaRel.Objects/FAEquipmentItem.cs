/*
 * Plain record of one equipment piece: its make, model, size and serial values, its checkout and
 * loan flags, and a student name. It has no logic.
 */
namespace LorvaRel.Objects
{
    /// <summary>
    /// One piece of equipment. IsChecked means it is checked out.
    /// </summary>
    public class FAEquipmentItem
    {
        public int ID { get; set; }
        public string ItemNumber { get; set; }
        public string Make { get; set; }
        public string Model { get; set; }
        public string Vendor { get; set; }
        public string SizeName { get; set; }
        public string Serial { get; set; }
        public string SerialNumber { get; set; }
        public string ImageName { get; set; }
        /// <summary>
        /// The class does not derive AvailableForCheckout or LoanedStatus from IsChecked, so each
        /// flag is set on its own.
        /// </summary>
        public bool IsChecked { get; set; }
        public bool AvailableForCheckout { get; set; }
        public bool LoanedStatus { get; set; }
        public string SchoolStudentName { get; set; }
    }
}
