using CommunityToolkit.Mvvm.ComponentModel;

namespace RalriVio.Models
{
    /// <summary>
    /// One person of a conversation offered for a video call (SelectUsersForVideoCallPage): the
    /// row shows the initials, the name and the user type, with a checkbox bound to IsSelected,
    /// IsCbEnabled and Opacity.
    /// </summary>
    public class GroupConversation : ObservableObject
    {
        public Guid UserGuid { get; set; }
        public string RecipientName { get; set; }
        public string UserType { get; set; }

        public string Initials
        {
            get
            {
                if (string.IsNullOrWhiteSpace(RecipientName))
                {
                    return string.Empty;
                }
                var parts = RecipientName.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                return string.Concat(parts.Take(2).Select(p => char.ToUpper(p[0])));
            }
        }

        private bool isSelected;
        public bool IsSelected
        {
            get => isSelected;
            set
            {
                SetProperty(ref isSelected, value);
            }
        }

        private bool isCbEnabled = true;
        public bool IsCbEnabled
        {
            get => isCbEnabled;
            set
            {
                SetProperty(ref isCbEnabled, value);
                OnPropertyChanged(nameof(Opacity));
            }
        }

        /// <summary>
        /// A row whose checkbox can't be changed is shown at half opacity.
        /// </summary>
        public double Opacity => IsCbEnabled ? 1 : 0.5;
    }
}
