/*
 * Represents one recipient row in a message-compose list. JsonProperty attributes map the incoming
 * JSON fields, and ObservableObject change notifications keep bound views in step. Several setters
 * derive other properties, so the order of assignment matters: NotificationStatus picks the two
 * status icons, Type picks ResultType and copies Name or ParentName into ShowName, and IsChecked
 * picks a checkbox image based on IsCheckBoxEnabled at that moment. The icon getters also depend
 * on composeId, and Clone returns a shallow copy of the whole row.
 */
using System;
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Maui.Graphics;
using Newtonsoft.Json;
using RalriVio.Enums;
using RalriVio.Helpers;

namespace RalriVio.Models.APIModel
{
    public class ComposeMessageUserModel : ObservableObject, IListCloneable<ComposeMessageUserModel>
    {
        private string _notificationStatus;
        private string _type;
        /// <summary>
        /// Starts true, so the first time IsChecked is set to false a new row shows the blue
        /// unchecked image rather than the gray one.
        /// </summary>
        private bool _isCheckBoxEnabled = true;
        private bool _isChecked;
        private bool _isCheckedParent;
        private bool _isCheckedStudent;
        private bool _isCheckedStaff;
        private string _showName;
        private string _checkboxImage;
        private string _showNameOnParticipanteList;
        private Color _rowBackGroundColor = Colors.White;
        private string _messageStatusImage;
        private string _secondMessageStatusImage;
        private bool _isDeleteVisible;

        /// <summary>
        /// Not mapped from JSON. The value -1 makes both status image getters return an empty
        /// string; any other value, including the default 0, exposes the stored image names.
        /// </summary>
        public Int32 composeId { get; set; }
        [JsonProperty("ID")]
        public string? ID { get; set; }
        [JsonProperty("Email")]
        public string? Email { get; set; }
        [JsonProperty("Name")]
        public string? Name { get; set; }
        [JsonProperty("AppInstalled")]
        public bool AppInstalled { get; set; }
        [JsonProperty("SportNames")]
        public string? SportNames { get; set; }
        [JsonProperty("SchoolNames")]
        public string? SchoolNames { get; set; }
        [JsonProperty("Grade")]
        public string? Grade { get; set; }
        [JsonProperty("Gender")]
        public string? Gender { get; set; }
        [JsonProperty("RowStyle")]
        public string? RowStyle { get; set; }
        [JsonProperty("ParentAppInstalled")]
        public bool ParentAppInstalled { get; set; }
        [JsonProperty("ParentName")]
        public string? ParentName { get; set; }
        [JsonProperty("Guardian_1_Email")]
        public string? Guardian_1_Email { get; set; }
        [JsonProperty("Guardian_2_Email")]
        public string? Guardian_2_Email { get; set; }
        [JsonProperty("MainItem_ID")]
        public int MainItem_ID { get; set; }
        [JsonProperty("ParentId")]
        public string? ParentId { get; set; }
        [JsonProperty("Assignment")]
        public string? Assignment { get; set; }
        [JsonProperty("NotificationStatus")]
        public string NotificationStatus
        {
            get => _notificationStatus;
            set
            {
                _notificationStatus = value;
                // The status is lowercased before matching, so "Email" and "EMAIL" both give
                // message_icon.png with no second icon, and only "no_notification" also sets the
                // second icon. A null or unrecognized status matches no case and leaves the
                // previous icon names in place, but the change notification is still raised.
                switch (_notificationStatus?.ToLower())
                {
                    case "mobile":
                        MessageStatusImage = "phone_icon.png";
                        SecondMessageStatusImage = string.Empty;
                        break;
                    case "email":
                        MessageStatusImage = "message_icon.png";
                        SecondMessageStatusImage = string.Empty;
                        break;
                    case "no_notification":
                        MessageStatusImage = "no_notification_icon.png";
                        SecondMessageStatusImage = "no_notification_icon.png";
                        break;
                    case "computer":
                        MessageStatusImage = "desktop_icon.png";
                        SecondMessageStatusImage = string.Empty;
                        break;
                }
                OnPropertyChanged(nameof(NotificationStatus));
            }
        }

        [JsonProperty("Type")]
        public string Type
        {
            get => _type;
            set
            {
                _type = value;
                // ShowName is copied from Name or ParentName as they stand when Type is assigned.
                // If Type is assigned before them, ShowName keeps the earlier, possibly null,
                // value and is not refreshed when they are set later. Any other Type leaves
                // ResultType and ShowName unchanged, and Type itself raises no notification.
                if (CommonHelper.AreStringsEqual(_type, "Employee"))
                {
                    ResultType = ResultType.Staff;
                    ShowName = Name;
                }
                if (CommonHelper.AreStringsEqual(_type, "Roster"))
                {
                    ResultType = ResultType.Roster;
                    ShowName = ParentName;
                }
            }
        }

        public bool IsCheckBoxEnabled
        {
            get => _isCheckBoxEnabled;
            set
            {
                _isCheckBoxEnabled = value;
                OnPropertyChanged(nameof(IsCheckBoxEnabled));
            }
        }

        public bool IsChecked
        {
            get => _isChecked;
            set
            {
                _isChecked = value;

                // When checked, the row always shows the blue checked image, whatever
                // IsCheckBoxEnabled is. When unchecked, it shows blue_unchecked if enabled and
                // checkbox_gray if disabled. IsCheckBoxEnabled is read only here, so after
                // changing it, reassign IsChecked to refresh the image. Until IsChecked is first
                // set, CheckboxImage stays null.
                if (_isChecked)
                {
                    CheckboxImage = "blue_checked.png";
                }
                else
                {
                    if (IsCheckBoxEnabled)
                    {
                        CheckboxImage = "blue_unchecked.png";
                    }
                    else
                    {
                        CheckboxImage = "checkbox_gray.png";
                    }

                }
                OnPropertyChanged(nameof(IsChecked));
            }
        }

        public bool IsCheckedParent
        {
            get => _isCheckedParent;
            set
            {
                _isCheckedParent = value;
                OnPropertyChanged(nameof(IsCheckedParent));
            }
        }
        public bool IsCheckedStudent
        {
            get => _isCheckedStudent;
            set
            {
                _isCheckedStudent = value;
                OnPropertyChanged(nameof(IsCheckedStudent));
            }
        }
        public bool IsCheckedStaff
        {
            get => _isCheckedStaff;
            set
            {
                _isCheckedStaff = value;
                OnPropertyChanged(nameof(IsCheckedStaff));
            }
        }

        public string ShowName
        {
            get => _showName;
            set
            {
                _showName = value;
                OnPropertyChanged(nameof(ShowName));
            }
        }

        public string CheckboxImage
        {
            get => _checkboxImage;
            set
            {
                _checkboxImage = value;
                OnPropertyChanged(nameof(CheckboxImage));
            }
        }

        public string ShowNameOnParticipanteList
        {
            get => _showNameOnParticipanteList;
            set
            {
                _showNameOnParticipanteList = value;
                OnPropertyChanged(nameof(ShowNameOnParticipanteList));
            }
        }

        public Color RowBackGroundColor
        {
            get => _rowBackGroundColor;
            set
            {
                _rowBackGroundColor = value;
                OnPropertyChanged(nameof(RowBackGroundColor));
            }
        }
        public string MessageStatusImage
        {
            get
            {
                // When composeId is -1 this returns an empty string while the stored name is kept,
                // so changing composeId to any other value shows the name again;
                // SecondMessageStatusImage follows the same rule. composeId raises no
                // notification, so a bound view only sees the switch when it next reads these
                // properties.
                if (composeId != -1)
                {
                    return _messageStatusImage;
                }
                return string.Empty;
            }
            set
            {
                _messageStatusImage = value;
                OnPropertyChanged(nameof(MessageStatusImage));
            }
        }
        public string SecondMessageStatusImage
        {
            get
            {
                if (composeId != -1)
                {
                    return _secondMessageStatusImage;
                }
                return string.Empty;
            }
            set
            {
                _secondMessageStatusImage = value;
                OnPropertyChanged(nameof(SecondMessageStatusImage));
            }
        }

        /// <summary>
        /// Set only by the Type setter, for "Employee" and "Roster"; TabbedType is not derived
        /// anywhere in this class.
        /// </summary>
        public ResultType ResultType { get; set; }
        public ResultType TabbedType { get; set; }
        public bool IsSendToStudent { get; set; }
        public bool isSendToParent { get; set; }

        #region For Roster User
        [JsonProperty("RecipientType")]
        public string RecipientType { get; set; }

        [JsonProperty("IsSelected")]
        public bool IsSelected { get; set; }

        [JsonProperty("IsParentSelected")]
        public bool IsParentSelected { get; set; }
        public bool IsDeleteVisible
        {
            get => _isDeleteVisible;
            set 
            {
                _isDeleteVisible = value;
                OnPropertyChanged(nameof(IsDeleteVisible));
            }
        }

        #endregion
        /// <summary>
        /// MemberwiseClone copies every instance field, base-class fields included, so the copy
        /// shares reference values with the original. No setters run, so no icons, images or names
        /// are recomputed during cloning.
        /// </summary>
        public ComposeMessageUserModel Clone()
        {
            return (ComposeMessageUserModel)MemberwiseClone();
        }
    }
}
