/*
 * Holds one file attached to an athlete, plus two flags that control whether delete and view
 * actions are visible. ShowDeleteButton is set from outside and notifies only when its value
 * actually changes, while ShowViewButton is computed from the confidentiality inputs.
 */
using System;
using System.ComponentModel;
using CommunityToolkit.Mvvm.ComponentModel;

namespace RalriVio.Models.APIModel
{
    public class GetAthleteFileModel : ObservableObject, INotifyPropertyChanged
    {
        private bool _showDeleteButton;
        private bool _showViewButton = true;

        public int ID { get; set; }
        public int AthleteID { get; set; }
        public string LabelName { get; set; }
        public string FileName { get; set; }
        public string RealName { get; set; }
        public string ContentType { get; set; }
        public bool IsConfidential { get; set; }
        public DateTime CreatedDate { get; set; }
        public bool IsAllowViewConfidentialForms { get; set; }

        public bool ShowDeleteButton
        {
            get => _showDeleteButton;
            set
            {
                if (_showDeleteButton != value)
                {
                    _showDeleteButton = value;
                    OnPropertyChanged(nameof(ShowDeleteButton));
                }
            }
        }
        public bool ShowViewButton
        {
            get
            {
                // True when the file is not confidential or confidential viewing is allowed. For
                // example, a confidential file without that permission gives false. No
                // notification is raised when either input changes.
                return !IsConfidential || IsAllowViewConfidentialForms;
            }           
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
