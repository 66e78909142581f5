/*
 * Selectable radio-list item that mirrors InjuryRefDetailSelected: a copy constructor, an
 * IsSelected flag whose setter also signals RadImage, and a bound integer entry. Unlike that
 * class, it also copies the parent choice ID.
 */
using System.ComponentModel;
using Newtonsoft.Json;


namespace RalriVio.Models
{
    public class InjuryRefDetailSelectedPro : InjuryRefDetail, INotifyPropertyChanged
    {
        bool _isSelected;

        public event PropertyChangedEventHandler PropertyChanged;

        void onPropChange(string propName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
        }

        public InjuryRefDetailSelectedPro()
        {
        }

        /// <summary>
        /// A null detail throws NullReferenceException; fields not listed here, such as DistrictId,
        /// HeaderGroup, Active and SortOrder, keep their defaults.
        /// </summary>
        public InjuryRefDetailSelectedPro(InjuryRefDetail detail)
        {
            InjuryRefDetailId = detail.InjuryRefDetailId;
            InjuryRefHeader = detail.InjuryRefHeader;
            PrimaryValue = detail.PrimaryValue;
            SecondaryValue = detail.SecondaryValue;
            MovementGroup = detail.MovementGroup;
            STGroup = detail.STGroup;
            TextValue = detail.TextValue;
            IntValue = detail.IntValue;
            ParentInjuryRefDetailID = detail.ParentInjuryRefDetailID;
        }

        public bool IsSelected //Bound
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                onPropChange("IsSelected");
                onPropChange("RadImage");
            }
        }

        int _customTextValue;

        /// <summary>
        /// Newtonsoft reads and writes this property under the JSON key IntValue, the same key the
        /// inherited IntValue would use by default.
        /// </summary>
        [JsonProperty("IntValue")]
        public int CustomTextValue //Bound
        {
            get { return _customTextValue; }
            set
            {
                _customTextValue = value;
                onPropChange("CustomTextValue");
                onPropChange("RadImage");
            }
        }

        public string RadImage
        {
            get
            {
                if (IsSelected)
                    return "radio_checked.png";
                return "radio_unchecked.png";
            }
        }
    }
}
