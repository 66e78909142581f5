/*
 * Holds an ID and a text value with an Active flag that notifies any bound view each time it is
 * set.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace RalriVio.PageModels.Coach
{
    public class SchoolList : ObservableObject
    {
        private bool _active;
        public int ID { get; set; }
        public string Value { get; set; }
        public bool Active
        {
            get => _active;
            set
            {
                // Raises the change notification on every set, even when the new value equals the
                // old one.
                _active = value;
                OnPropertyChanged(nameof(Active));
            }
        }

    }
}
