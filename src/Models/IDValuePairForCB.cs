/*
 * Adds a selection flag and an integer custom value to IDValuePair, each raising PropertyChanged
 * when set so bound checkboxes and inputs refresh.
 */
using LorvaRel.Objects;
using System.ComponentModel;

namespace RalriVio.Models
{
    public class IDValuePairForCB : IDValuePair, INotifyPropertyChanged
    {
        private bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                onPropChange("IsSelected"); 
            }
        }

        private int _customTextValue;
        public int CustomTextValue
        {
            get { return _customTextValue; }
            set
            {
                _customTextValue = value;
                onPropChange("CustomTextValue");
                onPropChange("RadImage");
            }
        }

        public event PropertyChangedEventHandler? PropertyChanged;
        private void onPropChange(string propName)
        {
            // The null-conditional invoke does nothing when no handler is attached.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propName));
        }
    }
}
