/*
 * Holds the state of one message row. Only IsEdit and HasSelected raise change notifications, so a
 * bound view updates when edit mode or selection changes.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace RalriVio.PageModels.Coach
{
    public class MessageModel1 : ObservableObject
    {
        private bool _isEdit;
        private bool _hasSelected;

        /// <summary>
        /// These three flags notify nothing, so a view only sees the values they hold when it
        /// binds.
        /// </summary>
        public bool IsTwoWay { get; set; }
        public bool HasAttachment { get; set; }
        public bool IsAnnounced { get; set; }

        public bool IsEdit
        {
            get => _isEdit;
            set { _isEdit = value; OnPropertyChanged(nameof(IsEdit)); }
        }

        public bool HasSelected
        {
            get => _hasSelected;
            set { _hasSelected = value; OnPropertyChanged(nameof(HasSelected)); }
        }
    }
}
