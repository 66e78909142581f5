/*
 * Pairs a Guid with a text value. DistrictGuidValuePair adds an Even flag that picks the row
 * background, so rows can alternate colors.
 */
using RalriVio.Helpers;

namespace RalriVio.Models
{
    public class GuidValuePair
    {
        public Guid ID { get; set; }
        public string Value { get; set; }
    }

    public class DistrictGuidValuePair: GuidValuePair
    {
        public bool Even { get; set; } = false;
        public Color BGColor
        {
            get
            {
                // Even rows use PICKER_ENABLE_COLOR and odd rows use the grey odd-row color.
                if (Even)
                    return AppColors.PICKER_ENABLE_COLOR;

                else return
                        AppColors.LIST_BG_ODD_ROW_GREY_COLOR;
            }
        }
    }
}
