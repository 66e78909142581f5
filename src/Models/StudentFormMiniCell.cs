using System;
using System.ComponentModel;

namespace RalriVio.Models
{
    /// <summary>
    /// One form of a student as the student detail page lists it: paper and online forms
    /// (FormLocation 1, split by IsOnlineForm) and health forms (eFormLocation.Health).
    /// </summary>
    public class StudentFormMiniCell : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public void onPropChange(string propName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propName));
        }

        public Guid? ID { get; set; }
        public int AthFormID { get; set; }
        public string FormName { get; set; }
        public string FormStatus { get; set; }
        public string FormStatusDisplay { get; set; }
        public bool IsOnlineForm { get; set; }
        /// <summary>
        /// The address an online form opens at.
        /// </summary>
        public string UrlPrefix { get; set; }
        public int? FormLocation { get; set; }
        public Guid DistrictGuid { get; set; }
        /// <summary>
        /// The last time the form was submitted online; a health form counts as done for the day
        /// when it falls on today.
        /// </summary>
        public DateTime? LastOnlineFormDateCreated { get; set; }

        string _healthFormStatus;
        public string HealthFormStatus { get { return _healthFormStatus; } set { _healthFormStatus = value; onPropChange(nameof(HealthFormStatus)); } }
    }
}
