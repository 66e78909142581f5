/*
 * Adapts a UserFullNameSearchResult for a search result cell. It adds initials derived from
 * FullName, a title taken from UserType, and fixed flags that show initials instead of an image
 * and keep the cell enabled. onPropChange raises PropertyChanged for a given name, but no member
 * of this class calls it.
 */
using System.ComponentModel;
using RalriVio.Helpers;
using LorvaRel.Objects;

namespace RalriVio.Models
{
    #region Common Model

    public class UserFullNameSearchResultCell : UserFullNameSearchResult, INotifyPropertyChanged
    {
        #region Events

        public event PropertyChangedEventHandler PropertyChanged;

        public void onPropChange(string s)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(s));
        }
        #endregion

        #region Properties
        public string Initials
        {
            get
            {
                if (string.IsNullOrEmpty(FullName))
                {
                    return string.Empty;
                }
                // RemoveEmptyEntries drops the gaps between repeated spaces, so "Ann  Lee" splits
                // into two parts rather than three.
                return Constants.InitialCapital(FullName.Split(new string[] { " " },System.StringSplitOptions.RemoveEmptyEntries));
            }
        }

        public string Title => UserType;

        public bool IsEnabled => true;
        public bool IsDisabled => false;
        
        public bool ShowInitial => true;
        public bool ShowImage => false;
        public string ProfileImageUrl => "";
        #endregion
    }
    #endregion
}
