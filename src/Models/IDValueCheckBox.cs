/*
 * Adds a selection flag to IDValuePair that drives a checked or unchecked image, raising
 * PropertyChanged for both whenever it changes.
 */
using LorvaRel.Objects;
using System.ComponentModel;

namespace RalriVio.Models
{
    public class IDValueCheckBox : IDValuePair, INotifyPropertyChanged
    {
        private bool _IsSelected;
        private void onPropChange(string propName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
        }

        public bool IsSelected
        {
            get { return _IsSelected; }
            set 
            { 
                _IsSelected = value;
                onPropChange("IsSelected");
                // IMG is computed from IsSelected, so it is announced here to make bound images
                // refresh.
                onPropChange("IMG");
            }
        }

        public string IMG
        {
            get
            {
                if (IsSelected == false)
                    return "message_unchecked.png";
                else
                    return "message_checked.png";
            }
        }

        public IDValueCheckBox() : base()
        {
            // Starts unselected, so IMG starts as the unchecked image.
            IsSelected = false;
        }

        public event PropertyChangedEventHandler? PropertyChanged;
    }
}
