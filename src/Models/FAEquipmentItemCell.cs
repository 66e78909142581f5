/*
 * FAEquipmentItemCell extends FAEquipmentItem with five display lines, chosen by equipment type in
 * Init, and an image path that loads lazily. Init must run after FAEquipmentType and the base
 * fields are set, because it copies texts derived from them into Line1 to Line5 and then announces
 * all five. ImagePath returns a placeholder until a background download succeeds. The download
 * then sets ImagePath, and its change event makes bound views read the getter again and receive
 * the downloaded file.
 */
using System.ComponentModel;

namespace RalriVio.Models
{
    public class FAEquipmentItemCell : LorvaRel.Objects.FAEquipmentItem, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler? PropertyChanged;
        public void onPropChange(string propName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
        }

        #region Properties
        public LorvaRel.Objects.Enums.FAEquipmentType FAEquipmentType { get; set; }

        public string SerialDisplay
        {
            get
            {
                // Uses Serial when it is not null and SerialNumber otherwise; an empty Serial is
                // still used.
                return "Serial # " + (this.Serial is null ? this.SerialNumber : this.Serial);
            }
        }
        public string AvailableStatus
        {
            get
            {
                // An item not available for checkout gives "NOT AVAILABLE". An available, checked
                // item with a student name gives that name. Every other case gives "AVAILABLE".
                if (this.AvailableForCheckout)
                {
                    if (this.IsChecked)
                        if (string.IsNullOrEmpty(SchoolStudentName))
                            return "AVAILABLE";
                        else return SchoolStudentName;
                    else return "AVAILABLE";
                }
                else
                {
                    return "NOT AVAILABLE";
                }
            }
        }

        public string CheckInOutStatus
        {
            get
            {
                if (this.IsChecked)
                    return "Check In";
                else return "Check Out";
            }
        }

        private bool imageDownloaded = false;
        private string _imagePath;
        private string defaultImage = "equipment_placeholder.png";
        public string ImagePath
        {
            get
            {
                // Without an ImageName there is nothing to download, so the placeholder is
                // returned.
                if (String.IsNullOrEmpty(this.ImageName))
                {
                    return defaultImage;
                }
                if (imageDownloaded) return _imagePath;
                // The download starts without being awaited, so the getter returns the placeholder
                // at once and the result arrives later through the setter.
                downloadImage();
                return defaultImage;
            }
            set
            {
                _imagePath = value;
                onPropChange("ImagePath");
            }
        }

        private async Task downloadImage()
        {
            string tempFolderPath = App.Utility.CreateTempFolder("TempFiles");
            // The file name is ImageName plus ".png", appended to the temp folder path.
            var fullPath = tempFolderPath + this.ImageName + ".png";
            var result = await CoachApiCall.UserApiCallCoach.Get().GetFAEquipmentImage(this.FAEquipmentType, this.ImageName, fullPath);
            if (result)
            {
                // imageDownloaded is set before ImagePath so that the getter, read again after the
                // change event, returns the stored path. A failed download leaves the placeholder
                // showing.
                imageDownloaded = true;
                ImagePath = fullPath;
            }
        }
        public void Init()
        {
            // Equipment types not listed here leave Line1 to Line4 as they were.
            switch (FAEquipmentType)
            {
                case LorvaRel.Objects.Enums.FAEquipmentType.Helmet:
                case LorvaRel.Objects.Enums.FAEquipmentType.StrappedEquipment:
                case LorvaRel.Objects.Enums.FAEquipmentType.Instruments:
                case LorvaRel.Objects.Enums.FAEquipmentType.Misc:
                    // Helmets and strapped equipment, instruments and miscellaneous items show
                    // serial, make, model and status.
                    this.Line1 = this.SerialDisplay;
                    this.Line2 = this.Make;
                    this.Line3 = this.Model;
                    this.Line4 = this.AvailableStatus;
                    break;
                case LorvaRel.Objects.Enums.FAEquipmentType.SoftGoods:
                case LorvaRel.Objects.Enums.FAEquipmentType.Uniforms:
                    // Soft goods and uniforms show size, item number, vendor and status.
                    this.Line1 = "Size: " + this.SizeName;
                    this.Line2 = "Item #" + this.ItemNumber;
                    this.Line3 = "Vendor: " + this.Vendor;
                    this.Line4 = this.AvailableStatus;
                    break;
            }

            // Line5 is set for every type: the check-in or check-out action when the item is
            // available, and a fixed notice otherwise.
            if (this.AvailableForCheckout)
                this.Line5 = this.CheckInOutStatus;
            else this.Line5 = "NOT AVAILABLE FOR CHECKOUT";

            // Line1 to Line5 are auto-properties that raise nothing themselves, so Init announces
            // them here once all five are set.
            onPropChange("Line1");
            onPropChange("Line2");
            onPropChange("Line3");
            onPropChange("Line4");
            onPropChange("Line5");
        }
        #endregion Properties

        #region Used Properites
        public string Line1 { get; set; }
        public string Line2 { get; set; }
        public string Line3 { get; set; }
        public string Line4 { get; set; }
        public string Line5 { get; set; }
        #endregion Used Properties

    }
}
