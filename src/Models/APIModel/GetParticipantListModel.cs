/*
 * Maps one participant row from JSON using the same property names as ComposeMessageUserModel.
 * Here NotificationStatus and Type are plain properties, so assigning them derives no icons,
 * display name or result type. IsDeleteVisible is the only property that raises a change
 * notification, so changes made to any other value after a view binds to the row are not pushed to
 * that view.
 */
using System;
using CommunityToolkit.Mvvm.ComponentModel;
using Newtonsoft.Json;

namespace RalriVio.Models.APIModel
{
    public class GetParticipantListModel : ObservableObject
    {
        private bool _isDeleteVisible;

        [JsonProperty("ID")]
        public string ID { get; set; }
        [JsonProperty("Email")]
        public string Email { get; set; }
        [JsonProperty("Name")]
        public string Name { get; set; }
        [JsonProperty("AppInstalled")]
        public bool AppInstalled { get; set; }
        [JsonProperty("Type")]
        public string Type { get; set; }
        [JsonProperty("SportNames")]
        public string SportNames { get; set; }
        [JsonProperty("SchoolNames")]
        public string SchoolNames { get; set; }
        [JsonProperty("Grade")]
        public string Grade { get; set; }
        [JsonProperty("Gender")]
        public string Gender { get; set; }
        [JsonProperty("RowStyle")]
        public string RowStyle { get; set; }
        [JsonProperty("ParentAppInstalled")]
        public bool ParentAppInstalled { get; set; }
        [JsonProperty("ParentName")]
        public string ParentName { get; set; }
        [JsonProperty("Guardian_1_Email")]
        public string Guardian_1_Email { get; set; }
        [JsonProperty("Guardian_2_Email")]
        public string Guardian_2_Email { get; set; }
        [JsonProperty("MainItem_ID")]
        public int MainItem_ID { get; set; }
        [JsonProperty("ParentId")]
        public string ParentId { get; set; }
        [JsonProperty("Assignment")]
        public string Assignment { get; set; }
        [JsonProperty("NotificationStatus")]
        public string NotificationStatus { get; set; }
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
                // Raises PropertyChanged through ObservableObject on every assignment, even when
                // the value is unchanged.
                _isDeleteVisible = value;
                OnPropertyChanged(nameof(IsDeleteVisible));
            }
        }
    }
}
