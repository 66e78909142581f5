/*
 * Holds one checkable entry with visibility, checked state, an integer ID and a name, and raises
 * PropertyChanged after each property set so bound views refresh. The parameterless constructor
 * builds a hidden, unchecked placeholder, while the IDValuePair constructor builds a visible,
 * unchecked entry from that pair's ID and Value.
 */
using System.ComponentModel;

namespace RalriVio.Models
{
    public class CBItem : INotifyPropertyChanged
    {
        private bool _ShowItem;
        public bool ShowItem
        {
            get { return _ShowItem; }
            set{ _ShowItem = value; onPropChange("ShowItem"); }
        }

        private bool _ItemChecked;
        public bool ItemChecked
        {
            get { return _ItemChecked; }
            set 
            { 
                _ItemChecked = value;
                onPropChange("ItemChecked");
            }
        }

        private int _ItemID;
        public int ItemID
        {
            get { return _ItemID; }
            set 
            { 
                _ItemID = value;
                onPropChange("ItemID");
            }
        }
        private string _ItemName;
        public string ItemName
        {
            get { return _ItemName; }
            set
            {
                _ItemName = value;
                onPropChange("ItemName");
            }
        }

        public event PropertyChangedEventHandler? PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged with the given name only when a handler is attached; each setter
        /// calls it after storing the value, so handlers read the new value.
        /// </summary>
        private void onPropChange(string propName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
        }

        public CBItem()
        {
            ShowItem = false;
            // ID -1 marks an entry that was not taken from any IDValuePair.
            ItemID = -1;
            ItemChecked = false;
            ItemName = string.Empty;
        }

        public CBItem(LorvaRel.Objects.IDValuePair i)
        {
            ShowItem = true;
            ItemChecked = false;
            ItemID = i.ID;
            ItemName = i.Value;
        }
    }
}
