using System;
using System.ComponentModel;

namespace LorvaRel.Objects
{
    /// <summary>
    /// An approved provider as a row of the recipient list: the provider's values plus what the
    /// row template binds. The row shows initials, never an image, and is dimmed while disabled.
    /// </summary>
    public class ProviderApprovedCell : ProviderApproved, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public ProviderApprovedCell(ProviderApproved provider)
        {
            ProviderGuid = provider.ProviderGuid;
            ProviderName = provider.ProviderName;
            ProviderTypeName = provider.ProviderTypeName;
            District_ID = provider.District_ID;
            OrgGuid = provider.OrgGuid;
            OrgName = provider.OrgName;
            OrgSort = provider.OrgSort;
        }

        private bool _isEnabled = true;
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                if (_isEnabled == value)
                {
                    return;
                }
                _isEnabled = value;
                OnPropertyChanged(nameof(IsEnabled));
                OnPropertyChanged(nameof(ItemOpacity));
            }
        }

        public double ItemOpacity => IsEnabled ? 1.0 : 0.5;

        public string FullName => ProviderName;

        public string Title => ProviderTypeName;

        /// <summary>
        /// The upper-cased first letters of the first and the last word of the name, as the other
        /// recipient rows show them: "Ann Marie Lee" gives "AL", "Ann" gives "A".
        /// </summary>
        public string Initials
        {
            get
            {
                if (string.IsNullOrEmpty(ProviderName))
                {
                    return string.Empty;
                }
                string[] tokens = ProviderName.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (tokens.Length == 0)
                {
                    return string.Empty;
                }
                string initials = tokens[0].Substring(0, 1).ToUpper();
                if (tokens.Length > 1)
                {
                    initials += tokens[tokens.Length - 1].Substring(0, 1).ToUpper();
                }
                return initials;
            }
        }

        public bool ShowInitial => true;

        public bool ShowImage => false;

        public string FullProfileImageUrl => string.Empty;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
