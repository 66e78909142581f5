namespace LorvaRel.Objects
{
    /// <summary>
    /// A form of an athlete as listed on the forms tab. The screen switches rows in and out of
    /// edit mode and changes their dates while they are shown, so the values it binds notify.
    /// </summary>
    public class AthleteFormXrefMobile : BindableBase
    {
        public int ID { get; set; }
        public int FAID { get; set; }
        public int SeasonId { get; set; }
        public int SchoolYear { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        /// <summary>Forms that affect eligibility.</summary>
        public bool Ineligible { get; set; }
        public bool HasDateStart { get; set; }
        public bool HasDateEnd { get; set; }
        public bool isShowPopup { get; set; }
        /// <summary>Image shown for the form's state.</summary>
        public string FormValueStringDisplay { get; set; }
        public string DatePickerBGCForFrom { get; set; }
        public string DatePickerBGCForTo { get; set; }

        private string _formName;
        public string FormName
        {
            get => _formName;
            set => SetProperty(ref _formName, value);
        }

        private bool _active;
        public bool Active
        {
            get => _active;
            set => SetProperty(ref _active, value);
        }

        private bool _isEditable;
        public bool IsEditable
        {
            get => _isEditable;
            set => SetProperty(ref _isEditable, value);
        }

        private bool _isCheckboxVisible;
        public bool IsCheckboxVisible
        {
            get => _isCheckboxVisible;
            set => SetProperty(ref _isCheckboxVisible, value);
        }

        private DateTime? _fromDateTimeForDatePicker;
        public DateTime? FromDateTimeForDatePicker
        {
            get => _fromDateTimeForDatePicker;
            set
            {
                if (SetProperty(ref _fromDateTimeForDatePicker, value))
                    OnPropertyChanged(nameof(IsVisibleDatePickerForFrom));
            }
        }

        private DateTime? _toDateTimeForDatePicker;
        public DateTime? ToDateTimeForDatePicker
        {
            get => _toDateTimeForDatePicker;
            set
            {
                if (SetProperty(ref _toDateTimeForDatePicker, value))
                    OnPropertyChanged(nameof(IsVisibleDatePickerForTo));
            }
        }

        /// <summary>
        /// The picker's date text shows only when a date is set.
        /// </summary>
        public bool IsVisibleDatePickerForFrom => FromDateTimeForDatePicker.HasValue;
        public bool IsVisibleDatePickerForTo => ToDateTimeForDatePicker.HasValue;
    }
}
