/*
 * Adds a selection flag to DistrictMini that raises PropertyChanged when set, so a bound district
 * list can show which district is selected.
 */
using System.ComponentModel;

namespace RalriVio.Models
{
    public class DistrictMiniMobile: LorvaRel.Objects.DistrictMini, INotifyPropertyChanged
    {
        private bool _isSelected;
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }

            set
            {
                _isSelected = value;
                onPropChange("IsSelected");
            }
        }
        public event PropertyChangedEventHandler? PropertyChanged;

        private void onPropChange(string propName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propName));
        }
    }
}
