/*
 * Extends StudentMini into one bindable row of an attendance list. PersentSelected,
 * UnexcusedSelected and ExcusedSelected act as a radio group: setting any one of them to true
 * clears the other two through their setters, and each setter announces all three. IsEnable,
 * CheckboxColor and Image also raise PropertyChanged, while the name, grade and status fields are
 * plain auto-properties that do not.
 */
using LorvaRel.Objects;
using System.ComponentModel;
using RalriVio.Helpers;

namespace RalriVio.Models
{
    public class StudentAttendanceInfo : StudentMini, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private void onPropChange(string propName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propName));
        }

        public int StudentLinkId { get; set; }
        public string StudentFirstName { get; set; }
        public string StudentMiddleName { get; set; }
        public string StudentLastName { get; set; }
        /// <summary>
        /// Last, first and middle name, as the attendance list shows them.
        /// </summary>
        public string FullName { get; set; }
        public string Grade { get; set; }
        /// <summary>
        /// "F", "M" or another code; see DisplayGender.
        /// </summary>
        public string Gender { get; set; }
        /// <summary>
        /// "P" (present), "U" (unexcused), "E" (excused), or empty when not yet taken for the date.
        /// </summary>
        public string AttendanceStatusForDate { get; set; }
        /// <summary>
        /// How the guardians were told of the attendance: "mobile", "email", "computer",
        /// "no_notification", or empty.
        /// </summary>
        public string AttendanceNotificationStatus { get; set; }

        private bool _isEnable;
        private Microsoft.Maui.Graphics.Color _checkbocColor;

        public bool IsEnable
        {
            get => _isEnable;
            set
            {
                _isEnable = value;
                onPropChange("IsEnable");
            }
        }

        public Microsoft.Maui.Graphics.Color CheckboxColor
        {
            get => _checkbocColor;
            set
            {
                _checkbocColor = value;
                onPropChange("CheckboxColor");
            }
        }

        /// <summary>
        /// Any value other than "F" or "M" after CommonHelper.ConvertToTrimString, including an
        /// unknown code, yields "Non-Binary".
        /// </summary>
        public string DisplayGender
        { 
            get
            {
                if (CommonHelper.ConvertToTrimString(Gender) == "F")
                    return "Female";
                else if (CommonHelper.ConvertToTrimString(Gender) == "M")
                    return "Male";
                else 
                    return "Non-Binary";
            }
        }

        /// <summary>
        /// Grade is not checked for emptiness: "11" yields "11th", and a null or empty Grade yields
        /// just "th".
        /// </summary>
        public string DisplayGrade { get => Grade + "th"; }

        private string _image;
        public string Image
        {
            get => _image;
            set
            {
                _image = value;
                onPropChange("Image");
            }
        }

        private bool _persentSelected;
        /// <summary>
        /// Setting true writes the field first and then sets the other two to false; their setters
        /// clear nothing further, because only a true value clears, so the calls stop after one
        /// level.
        /// </summary>
        public bool PersentSelected
        {
            get => _persentSelected;
            set
            {
                _persentSelected = value;
                if (_persentSelected)
                {
                    ExcusedSelected = false;
                    UnexcusedSelected = false;
                }
                // All three names are raised because the assignments above may have changed the
                // other flags; a false value clears nothing, so all three flags can end up false.
                onPropChange("UnexcusedSelected");
                onPropChange("ExcusedSelected");
                onPropChange("PersentSelected");
            }
        }

        private bool _unexcusedSelected;
        /// <summary>
        /// Follows the same rule as PersentSelected: setting true clears the present and excused
        /// flags.
        /// </summary>
        public bool UnexcusedSelected
        {
            get => _unexcusedSelected;
            set
            {
                _unexcusedSelected = value;
                if (_unexcusedSelected)
                {
                    PersentSelected = false;
                    ExcusedSelected = false;
                }
                onPropChange("PersentSelected");
                onPropChange("ExcusedSelected");
                onPropChange("UnexcusedSelected");
            }
        }

        private bool _excusedSelected;
      
        /// <summary>
        /// Follows the same rule: setting true clears the other two, and each nested setter raises
        /// its own three notices, so one change can notify the same name more than once.
        /// </summary>
        public bool ExcusedSelected
        {
            get => _excusedSelected;
            set
            {
                _excusedSelected = value;                
                if (_excusedSelected)
                {
                    PersentSelected = false;
                    UnexcusedSelected = false;
                }
                onPropChange("PersentSelected");
                onPropChange("UnexcusedSelected");
                onPropChange("ExcusedSelected");
            }
        }
    }
}
