using System.ComponentModel;
using System.Globalization;

namespace RalriVio.Models
{
    /// <summary>
    /// One row of a guardian's inbox or sent list (built from a NotificationMini), and the message
    /// that the detail and reply pages open. Only IsNew, IndividualCheckBoxItem and BackGroundColor
    /// notify the view of changes.
    /// </summary>
    public class MessageDetail : INotifyPropertyChanged
    {
        private bool _isNew;

        private bool _individualCheckBoxItem;

        private Color _backGroundColor = Colors.White;

        public event PropertyChangedEventHandler PropertyChanged;

        public void onPropChange(string propName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }

        public int NotifID { get; set; }

        public string Title { get; set; }

        public string Details { get; set; }

        /// <summary>
        /// Details cut for the list row: over 120 characters on a tablet, or 50 on a phone, the
        /// start and "..." are shown.
        /// </summary>
        public string DisplayDetails
        {
            get
            {
                if (string.IsNullOrEmpty(Details))
                {
                    return string.Empty;
                }
                if (App.IsTablet)
                {
                    return Details.Length <= 120 ? Details : Details.Substring(0, 115) + "...";
                }
                else
                {
                    return Details.Length <= 50 ? Details : Details.Substring(0, 45) + "...";
                }
            }
        }

        /// <summary>
        /// The send date as the server writes it.
        /// </summary>
        public string Date { get; set; }

        /// <summary>
        /// The day part of Date, or Date itself when it is not a date.
        /// </summary>
        public string ShowDate
        {
            get
            {
                return DateTime.TryParse(Date, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date) ? date.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture) : Date;
            }
        }

        /// <summary>
        /// The time part of Date, or empty when Date is not a date.
        /// </summary>
        public string ShowTime
        {
            get
            {
                return DateTime.TryParse(Date, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date) ? date.ToString("h:mm tt", CultureInfo.InvariantCulture) : string.Empty;
            }
        }

        public string From { get; set; }

        public string To { get; set; }

        public string CreatedByUser { get; set; }

        public int AthleteMainItemID { get; set; }

        public Guid DistrictGuid { get; set; }

        public bool IsMessageThreadClosed { get; set; }

        public bool EnableTwoWayCommunication { get; set; }

        /// <summary>
        /// Whether the row offers Reply; whoever builds the row sets it.
        /// </summary>
        public bool ShowReplayButton { get; set; }

        public string receiverName { get; set; }

        public string receiverEmail { get; set; }

        /// <summary>
        /// True for a message of the inbox, false for one of the sent list.
        /// </summary>
        public bool IsComingFromInbox { get; set; }

        public bool IsCommunicationWayVisible { get; set; }

        /// <summary>
        /// The icon that tells a two-way message from a one-way one.
        /// </summary>
        public string CommunicationWay => EnableTwoWayCommunication ? "two_way_communication.png" : "one_way_communication.png";

        public string StudentID { get; set; }

        public string MessageType { get; set; }

        public string NotificationDescription { get; set; }

        public bool IsNew
        {
            get { return _isNew; }
            set
            {
                _isNew = value;
                onPropChange(nameof(IsNew));
            }
        }

        public bool IndividualCheckBoxItem
        {
            get { return _individualCheckBoxItem; }
            set
            {
                _individualCheckBoxItem = value;
                onPropChange(nameof(IndividualCheckBoxItem));
            }
        }

        public Color BackGroundColor
        {
            get { return _backGroundColor; }
            set
            {
                _backGroundColor = value;
                onPropChange(nameof(BackGroundColor));
            }
        }
    }
}
