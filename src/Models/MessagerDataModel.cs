using System.ComponentModel;

namespace RalriVio.Models
{
    /// <summary>
    /// One row of the parent messenger's list as its page handles it: the message's id, and the
    /// read, checked and edit state that the row's swipes and selection change.
    /// </summary>
    public class MessagerDataModel : INotifyPropertyChanged
    {
        private bool _hasSelected;
        private bool _isMessageRead;
        private bool _isEdit;
        private bool _isChecked;

        public event PropertyChangedEventHandler PropertyChanged;

        public void onPropChange(string propName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propName));
        }

        public int MessageId { get; set; }

        public bool HasSelected
        {
            get { return _hasSelected; }
            set
            {
                _hasSelected = value;
                onPropChange(nameof(HasSelected));
            }
        }

        public bool IsMessageRead
        {
            get { return _isMessageRead; }
            set
            {
                _isMessageRead = value;
                onPropChange(nameof(IsMessageRead));
            }
        }

        public bool IsEdit
        {
            get { return _isEdit; }
            set
            {
                _isEdit = value;
                onPropChange(nameof(IsEdit));
            }
        }

        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                _isChecked = value;
                onPropChange(nameof(IsChecked));
            }
        }
    }
}
