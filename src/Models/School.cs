/*
 * Holds school and district details for list display, building a title and a one-line address from
 * the raw fields and a row colour from Even; a second model carries one entry of the search result
 * list, tagged with its search type.
 */
using RalriVio.Helpers;

namespace RalriVio.Models
{
    public class SchoolMini
    {
        public string SchoolName { get; set; }
        public string DistrictName { get; set; }
        public Guid SchoolGuid { get; set; }
        public Guid DistrictGuid { get; set; }

        public int SchoolID_Int { get; set; }

        public bool IsDefaultDateFormat { get; set; }
        public string Address { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }

        public string DisplayTitle => SchoolName + " - " + DistrictName;
        public string DisplayFullAddress => Address + ", " + City + " " + State + ", " + Zip;
        public bool Even { get; set; }
        /// <summary>
        /// Even rows use the picker-enabled colour and odd rows the grey list colour, so callers
        /// set Even per row to stripe the list.
        /// </summary>
        public Color BGColor => (Even) ? AppColors.PICKER_ENABLE_COLOR : AppColors.LIST_BG_ODD_ROW_GREY_COLOR;
    }
}

// This is a class used to populate the search
namespace RalriVio.Models
{
    public class SchoolStudentSearchResultList
    {
        public int ID { get; set; }
        public Enums.SearchType SearchType { get; set; }
        public string SID { get; set; }
        public string FullNameSID { get; set; }
    }
}
