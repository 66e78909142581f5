/*
 * Turns a shared InjuryRefDetail into a selectable item for a radio-style list, and turns a
 * selected item back into an InjuryRefXref that links it to an injury. The copy constructor takes
 * the source's fields, and the view then toggles IsSelected. That setter also signals RadImage so
 * the checked or unchecked picture updates. ConvertToXref finally builds the record that ties the
 * choice to an injury and a user.
 */
using System;
using System.ComponentModel;

namespace RalriVio.Models
{
    /// <summary>
    /// Selectable wrapper over LorvaRel.Objects.InjuryRefDetail for radio-style choice lists.
    /// </summary>
    public class InjuryRefDetailSelected : LorvaRel.Objects.InjuryRefDetail,INotifyPropertyChanged
    {
        bool _isSelected;

        public event PropertyChangedEventHandler PropertyChanged;

        void onPropChange(string propName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
        }

        public InjuryRefDetailSelected()
        {
        }

        /// <summary>
        /// Copies the ID, header, primary and secondary values, the two groups, TextValue and
        /// IntValue; any other base members stay at their defaults, and a null detail throws
        /// NullReferenceException.
        /// </summary>
        public InjuryRefDetailSelected(LorvaRel.Objects.InjuryRefDetail detail)
        {
            InjuryRefDetailId = detail.InjuryRefDetailId;
            InjuryRefHeader = detail.InjuryRefHeader;
            PrimaryValue = detail.PrimaryValue;
            SecondaryValue = detail.SecondaryValue;
            MovementGroup = detail.MovementGroup;
            STGroup = detail.STGroup;
            TextValue = detail.TextValue;
            IntValue = detail.IntValue;
        }

        public bool IsSelected //Bound
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                onPropChange("IsSelected");
                onPropChange("RadImage");
            }
        }

        int _customTextValue;
        public int CustomTextValue //Bound
        {
            get { return _customTextValue; }
            set
            {
                _customTextValue = value;
                onPropChange("CustomTextValue");
                onPropChange("RadImage");
            }
        }

        public string RadImage
        {
            get
            {
                if (IsSelected)
                    return "radio_checked.png";
                return "radio_unchecked.png";
            }
        }
    }

    public static class IRDSExtension
    {
        //Object Converter methods
        public static LorvaRel.Objects.InjuryRefXref ConvertToXref(this InjuryRefDetailSelected detail, int injuryId, int userId)
        {
            // The xref carries the base TextValue and IntValue, not CustomTextValue, and stamps
            // CreatedBy with the given userId.
            return new LorvaRel.Objects.InjuryRefXref { InjuryId = injuryId, InjuryRefDetailId = detail.InjuryRefDetailId, InjuryRefHeader = detail.InjuryRefHeader, TextValue = detail.TextValue, IntValue = detail.IntValue, CreatedBy = userId };
        }
    }
}
