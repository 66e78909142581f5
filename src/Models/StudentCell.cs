/*
 * Presents a student summary as a list cell, deriving what the cell shows from the base flags: an
 * eligibility icon, label and colour, visibility of the forms and injury reasons, and a mode label
 * and font colour. The derived properties raise no change events themselves, so onPropChange is
 * public for callers to raise them.
 */
using RalriVio.Helpers;
using System.ComponentModel;

namespace RalriVio.Models
{
    public class StudentCell : StudentMini, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public void onPropChange(string propName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propName));
        }

        public string EligibleImageSrc => Eligible ? "green_check.png" : "x_check.png";
        public string EligibleText => Eligible ? LanguageResource.AppResources.Eligible : LanguageResource.AppResources.Ineligible;
        public Color EligibleTxtColor => Eligible ? AppColors.ELIGIBLE_GREEN_COLOR : AppColors.NOT_ELIGIBLE_RED_COLOR;
        public bool InEligibleDueToFormsVisible => !IsFormsEligible;
        public bool InEligibleDueToInjuryVisible => IsInjuredUnableToParticipate;
        public bool ShowIneligibleStack => !Eligible;
        /// <summary>
        /// Only the athletics and fine arts modes get a label; any other value yields an empty
        /// string.
        /// </summary>
        public string DisplayDistrictModeType => DistrictModeType switch
        {
            (int)Enums.DistrictModeType.Athletics => LanguageResource.AppResources.DashAthletics,
            (int)Enums.DistrictModeType.FineArts => LanguageResource.AppResources.DashFineArts,
            _ => string.Empty,
        };
        /// <summary>
        /// Athletics draws in blue; every other mode, unknown values included, draws in red.
        /// </summary>
        public Color FontColor => DistrictModeType switch
        {
            (int)Enums.DistrictModeType.Athletics => Colors.Blue,
            _ => Colors.Red,
        };
    }
}
