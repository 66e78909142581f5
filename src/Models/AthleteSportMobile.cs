/*
 * Adds display values to AthleteSport for binding, all derived from the nullable Eligible flag.
 * True, false and null each map to their own background color, text, image file name and text
 * color. The getters compute their values on each read. Nothing in this class raises
 * PropertyChanged except onPropChange, which must be given a derived property's name for a bound
 * view to be told of that property's change.
 */
using LorvaRel.Objects;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using System.ComponentModel;

namespace RalriVio.Models
{
    public class AthleteSportMobile : AthleteSport, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// Public, so code outside the class can raise notices for the getters below.
        /// </summary>
        public void onPropChange(string propName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propName));
        }

        /// <summary>
        /// When Eligible is null, the picker-enabled color is used instead of green or red.
        /// </summary>
        public Microsoft.Maui.Graphics.Color BGColor
        {
            get
            {
                if(Eligible.HasValue)
                {
                    if (Eligible.GetValueOrDefault())
                        return AppColors.ELIGIBLE_GREEN_COLOR;
                    else
                        return AppColors.NOT_ELIGIBLE_RED_COLOR;
                }

                return AppColors.PICKER_ENABLE_COLOR;
            }
        }

        /// <summary>
        /// Returns the same values as EligibleText: the localized eligible or not-eligible text, or
        /// empty when Eligible is null.
        /// </summary>
        public string EligiblityString
        {
            get
            {
                if(Eligible.HasValue)
                {
                    if (Eligible.GetValueOrDefault())
                        return AppResources.Eligible;
                    else
                        return AppResources.NotEligible;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Null gives an empty string rather than a file name.
        /// </summary>
        public string EligibleImageSrc
        {
            get
            {
                if(Eligible.HasValue)
                {
                    if (Eligible.GetValueOrDefault())
                        return "green_check.png";
                    else
                        return "x_check.png";
                }

                return string.Empty;
            }
        }

        public string EligibleText
        {
            get
            {
                if (Eligible.HasValue)
                {
                    if (Eligible.GetValueOrDefault())
                        return AppResources.Eligible;
                    else
                        return AppResources.NotEligible;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Null gives Transparent, whereas BGColor falls back to the picker-enabled color.
        /// </summary>
        public Microsoft.Maui.Graphics.Color EligibleTxtColor
        {
            get
            {
                if (Eligible.HasValue)
                {
                    if (Eligible.GetValueOrDefault())
                        return AppColors.ELIGIBLE_GREEN_COLOR;
                    else
                        return AppColors.NOT_ELIGIBLE_RED_COLOR;
                }

                return Microsoft.Maui.Graphics.Colors.Transparent;
            }
        }

        public string OnlineFormYearText { get; set; }
    }
}
