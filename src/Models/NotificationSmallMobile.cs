using System.ComponentModel;
using RalriVio.Helpers;
using RalriVio.LanguageResource;

namespace RalriVio.Models
{
    /// <summary>
    /// One message or notice of the coach's inbox or sent list, as the server lists it, with the
    /// selection and read state that the list pages change.
    /// </summary>
    public class NotificationSmallMobile : INotifyPropertyChanged
    {
        private bool _isSelected;
        private bool _isRead;
        private bool _isNew;

        public event PropertyChangedEventHandler PropertyChanged;

        public ulong NotificationID { get; set; }
        public Guid RecordID { get; set; }
        public int TypeID { get; set; }
        public string Type { get; set; }
        public string Title { get; set; }
        public string Details { get; set; }
        public DateTime DateCreated { get; set; }
        public string CreatedByUser { get; set; }
        public string CreatedByEmail { get; set; }
        public Guid DistrictGuid { get; set; }
        public bool EnableTwoWayCommunication { get; set; }
        public bool IsMessageThreadClosed { get; set; }
        public string StudentID { get; set; }
        public string MessageType { get; set; }
        public string NotificationDescription { get; set; }

        public bool IsSelected
        {
            get => _isSelected;
            set { _isSelected = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsSelected))); }
        }

        public bool IsRead
        {
            get => _isRead;
            set { _isRead = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsRead))); PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ReadStatus))); }
        }

        public bool IsNew
        {
            get => _isNew;
            set { _isNew = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsNew))); PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Tag))); }
        }

        /// <summary>
        /// What the alerts and inbox rows show: the date, a New tag until the item is opened or
        /// marked read, its read state, and the name of its type.
        /// </summary>
        public DateTime CreatedOn => DateCreated;
        public string Tag => IsNew ? AppResources.New : string.Empty;
        public string ReadStatus => IsRead ? AppResources.Read : AppResources.Unread;
        public string NonMsgTypeName => Type;

        public string DisplayTitle => Title;

        public bool ShowStudent => !string.IsNullOrEmpty(StudentID);
        public bool ShowMessageType => !string.IsNullOrEmpty(MessageType);
        public bool ShowNotificationDescription => !string.IsNullOrEmpty(NotificationDescription);

        /// <summary>
        /// Details feeds exactly one of URLDetails and HTMLDetails, as in Message.
        /// </summary>
        public FormattedString URLDetails => !Constants.IsHtml(Details) ? Constants.FormatUrls(Details) : string.Empty;
        public string HTMLDetails => Constants.IsHtml(Details) ? Details : string.Empty;
        public bool IsHTMLDetails => !string.IsNullOrEmpty(HTMLDetails);
    }
}
