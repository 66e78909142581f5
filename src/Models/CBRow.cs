/*
 * Groups up to five CBItem slots into one row and raises PropertyChanged when a slot is replaced.
 * A change inside a CBItem is reported by that item itself, not by the row, so views must bind to
 * the item's own properties.
 */
using System.ComponentModel;

namespace RalriVio.Models
{
    public class CBRow: INotifyPropertyChanged
    {

        private CBItem _Item1;
        public CBItem Item1
        {
            get { return _Item1; }
            set
            {
                _Item1 = value;
                onPropChange("Item1");
            }
        }

        private CBItem _Item2;
        public CBItem Item2
        {
            get { return _Item2; }
            set
            {
                _Item2 = value;
                onPropChange("Item2");
            }
        }

        private CBItem _Item3;
        public CBItem Item3
        {
            get { return _Item3; }
            set
            {
                _Item3 = value;
                onPropChange("Item3");
            }
        }

        private CBItem _Item4;
        public CBItem Item4
        {
            get { return _Item4; }
            set
            {
                _Item4 = value;
                onPropChange("Item4");
            }
        }

        private CBItem _Item5;
        public CBItem Item5
        {
            get { return _Item5; }
            set
            {
                _Item5 = value;
                onPropChange("Item5");
            }
        }

        public event PropertyChangedEventHandler? PropertyChanged;
        /// <summary>
        /// Every slot setter calls this after storing the new item; it does nothing when no handler
        /// is attached.
        /// </summary>
        private void onPropChange(string propName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
        }

        /// <summary>
        /// All five slots stay null until they are assigned.
        /// </summary>
        public CBRow() { }
    }
}
