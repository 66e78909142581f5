/*
 * Holds one alert for a list row, with change notification for the two flags the view toggles:
 * whether the alert is new and whether its checkbox is ticked. Setting IsNew or
 * IndividualCheckBoxItem stores the value and then raises PropertyChanged with that property's
 * name; the other properties are plain values.
 */
using System.ComponentModel;

namespace RalriVio.Models
{
    public class AlertDetail : INotifyPropertyChanged
    {
        private bool _isNew;

        private bool _individualCheckBoxItem;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged only when a handler is attached; with no subscribers the call
        /// does nothing.
        /// </summary>
        public void onPropChange(string propName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }
        public int TypeID { get; set; }

        public string Details { get; set; }
        /// <summary>
        /// Allows up to 120 characters of Details on tablets and 50 on phones. Longer text is cut
        /// to its first 115 or 45 characters plus "...". For example, a 60-character text on a
        /// phone becomes 45 characters and "...", 48 in all. Details must not be null.
        /// </summary>
        public string DisplayDetails
        {

            get
            {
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
        public string Title { get; set; }

        public string Date { get; set; }

        public string From { get; set; }

        public int NotifID { get; set; }

        public int? historyID { get; set; }

        public Guid GameId { get; set; }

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
    }
}
