/*
 * ChatUser extends ChatRecipient with selection and checkbox-enabled state for a recipient picker.
 * It derives initials from RecipientName and dims itself when its checkbox is disabled.
 * ChatUserSearchResult is a plain search hit whose Type decides whether the view shows initials or
 * a picture.
 */
using System.ComponentModel;

namespace RalriVio.Models
{
    public class ChatUser: LorvaRel.Objects.ChatRecipient, INotifyPropertyChanged
    {
        public Guid ID { get; set; }
        public string Name { get; set; }
        public ChatUserType Type { get; set; }
        public string fullName { get; set; }
        public string Initials
        {
            get
            {
                // A null or empty RecipientName (the name every chat user comes with) gives empty initials.
                if (string.IsNullOrEmpty(this.RecipientName)) return string.Empty;
                // Splits on single spaces and drops empty pieces, so "A  B" with two spaces still
                // gives two sections. Constants.InitialCapital turns those sections into the
                // initials.
                var nameSections = this.RecipientName.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                return RalriVio.Helpers.Constants.InitialCapital(nameSections);
            }
        }

        public string Title { get; set; } = string.Empty;

        private bool _isSelected;
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }

            set
            {
                _isSelected = value; onPropChange("IsSelected");
            }
        }

        private bool _isCbEnabled = true;
        public bool IsCbEnabled
        {
            get
            {
                return _isCbEnabled;
            }

            set
            {
                _isCbEnabled = value;
                // Opacity is raised as well, because it is computed from IsCbEnabled and has no
                // setter of its own to announce the change.
                onPropChange("IsCbEnabled");
                onPropChange("Opacity");
            }
        }

        public double Opacity
        {
            get
            {
                // A disabled checkbox shows at half opacity and an enabled one at full opacity.
                if (!this.IsCbEnabled)
                    return 0.5;
                return 1;
            }
        }

        public event PropertyChangedEventHandler? PropertyChanged;
        public void onPropChange(string propName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
        }
    }

    public class ChatUserSearchResult
    {
        public string FullName { get; set; }
        public string Title { get; set; }
        public Guid UUID { get; set; }
        public string ProfileImageUrl { get; set; }
        public string Initials
        {
            get
            {
                // Splits the name the same way as ChatUser.Initials, but takes it from FullName.
                if (string.IsNullOrEmpty(this.FullName)) return string.Empty;
                var nameSections = this.FullName.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                return RalriVio.Helpers.Constants.InitialCapital(nameSections);
            }
        }
        public ChatUserType Type { get; set; }

        /// <summary>
        /// Initials show for LorvaRelUser and a picture shows for HealthProvider; any other Type
        /// shows neither.
        /// </summary>
        public bool ShowInitial => Type == ChatUserType.LorvaRelUser;

        public bool ShowPic => Type == ChatUserType.HealthProvider;
    }
}
