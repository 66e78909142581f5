/*
 * Extends the shared InjuryInfo with view state for a bound screen: change notifications for the
 * image part and the edit flag, an arrow image that turns red whenever the app runs in any coach
 * mode, and a chief-complaint summary built from the injury's references. The summary sorts
 * references into groups by header, picks one combination of groups by a fixed priority, and joins
 * their values. Only ImagePart and IsAllowedToEdit raise PropertyChanged; the computed properties
 * are simply read again when a binding asks for them.
 */
using System.Collections.Generic;
using System.ComponentModel;
using LorvaRel.Objects.Enums;
using RalriVio.Enums;
using RalriVio.Helpers;
namespace RalriVio.Models
{
    public class InjuryInfoMobile : LorvaRel.Objects.InjuryInfo, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for the given name; with no subscribers nothing happens. It is
        /// public, so other code can signal a change for any property by name.
        /// </summary>
        public void onPropChange(string propName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
        }

        public string CircleArrowImage
        {
            get
            {
                if (App.CoachAppMode != LorvaRel.Objects.Enums.ModeType.None)
                {
                    return "RO_Treatment_CircleArrow_red.png";
                }
                else
                {
                    return "RO_Treatment_CircleArrow.png";
                }
            }
        }


        string _imagePart;
        public string ImagePart
        {
            get
            {
                return _imagePart;
            }
            set
            {
                _imagePart = value;
                onPropChange("ImagePart");

            }
        }

        bool _isAllowedToEdit;

        public bool IsAllowedToEdit //Bound
        {
            get { return _isAllowedToEdit; }
            set
            {
                _isAllowedToEdit = value;
                onPropChange(nameof(IsAllowedToEdit));
            }
        }

        public override string ChiefComplaint
        {
            get
            {
                if (InjuryReferences.Count == 0)
                {
                    return string.Empty;
                }

                // Create lists to store selected values for each type
                var chiefComplaintProValues = new List<string>();
                var chiefComplaintValues = new List<string>();
                var siteOfInjuryValues = new List<string>();
                var bodySideValues = new List<string>();
                // The Pro site and body-side headers belong to a separate enum, so each reference
                // header is matched against them by integer value rather than by enum equality.
                var siteOfInjuryProValue = CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.SiteOfInjuryPro);
                var bodySideProValue = CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.BodySidePro);

                // Iterate over the references to categorize them
                foreach (var reference in InjuryReferences)
                {
                    if (reference.InjuryRefHeader == InjuryRefHeader.ChiefComplaintPro)
                    {
                        chiefComplaintProValues.Add(reference.RefValue);
                    }
                    else if (reference.InjuryRefHeader == InjuryRefHeader.ChiefComplaint)
                    {
                        chiefComplaintValues.Add(reference.RefValue);
                    }
                    else if (CommonHelper.ConvertToInteger(reference.InjuryRefHeader) == siteOfInjuryProValue)
                    {
                        siteOfInjuryValues.Add(reference.RefValue);
                    }
                    else if (CommonHelper.ConvertToInteger(reference.InjuryRefHeader) == bodySideProValue)
                    {
                        bodySideValues.Add(reference.RefValue);
                    }
                }

                // Values are separated by a bare comma with no space, and the last value is also
                // followed by a comma.
                var resultBuilder = new System.Text.StringBuilder();

                // Priority is Pro and plain chief complaints together, then site and body side
                // together, then the Pro chief complaint alone, then the site alone. A plain chief
                // complaint alone or a body side alone adds nothing and leaves the builder empty.
                // Example: Pro value Knee and plain value Pain give Knee,Pain, before trimming.
                if (chiefComplaintProValues.Count > 0 && chiefComplaintValues.Count > 0)
                {
                    chiefComplaintProValues.ForEach(value => resultBuilder.Append(value).Append(","));
                    chiefComplaintValues.ForEach(value => resultBuilder.Append(value).Append(","));
                }
                else if (siteOfInjuryValues.Count > 0 && bodySideValues.Count > 0)
                {
                    siteOfInjuryValues.ForEach(value => resultBuilder.Append(value).Append(","));
                    bodySideValues.ForEach(value => resultBuilder.Append(value).Append(","));
                }
                else if (chiefComplaintProValues.Count > 0)
                {
                    chiefComplaintProValues.ForEach(value => resultBuilder.Append(value).Append(","));
                }
                else if (siteOfInjuryValues.Count > 0)
                {
                    siteOfInjuryValues.ForEach(value => resultBuilder.Append(value).Append(","));
                }

                // Remove comma and space from end and return the final string
                return CommonHelper.RemoveCommaAndSpaceFromEnd(resultBuilder);
            }
        }
    }
}
