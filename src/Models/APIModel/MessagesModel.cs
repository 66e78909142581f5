/*
 * Describes the message inbox payload: a total count plus a list of user messages. Each
 * UserMessage derives from the MvvmHelpers ObservableObject, and the properties a view toggles in
 * place, such as the read, starred, archived, edit, selection and visibility states, raise
 * PropertyChanged from their setters so bound controls refresh. The remaining properties are plain
 * auto-properties that send no change notice, so a view will not see later changes to them.
 */
using Newtonsoft.Json;
using RalriVio.Enums;
using System.ComponentModel.DataAnnotations.Schema;
using MvvmHelpers;

namespace RalriVio.Models.APIModel
{
    public class MessagesModel
    {
        /// <summary>
        /// Nothing here ties TotalMessage to the number of entries in UserMessages; each keeps the
        /// value it was given.
        /// </summary>
        [JsonProperty("TotalMessage")]
        public int TotalMessage { get; set; }

        [JsonProperty("UserMessages")]
        public List<UserMessage> UserMessages { get; set; }
    }
    public class UserMessage : ObservableObject
    {
        [JsonProperty("NotificationId")]
        public int NotificationId { get; set; }

        [JsonProperty("messsageTypeID")]
        public int MesssageTypeID { get; set; }

        [JsonProperty("historyId")]
        public int? historyId { get; set; }

        [JsonProperty("Subject")]
        public string Subject { get; set; }

        [JsonProperty("Details")]
        public string Details { get; set; }

        [JsonProperty("IsGroupMessage")]
        public bool IsGroupMessage { get; set; }

        /// <summary>
        /// SentDate stays a string and is not parsed into a date here.
        /// </summary>
        [JsonProperty("SentDate")]
        public string SentDate { get; set; }

        [JsonProperty("SenderName")]
        public string SenderName { get; set; }

        [JsonProperty("senderID")]
        public string SenderID { get; set; }

        private bool _isMessageRead;
        [JsonProperty("IsMessageRead")]
        public bool IsMessageRead
        {
            get
            {
                return _isMessageRead;
            }
            set
            {
                _isMessageRead = !value;

                OnPropertyChanged("IsMessageRead");
            }
        }

        [JsonProperty("IsAttachmentAvailable")]
        public bool IsAttachmentAvailable { get; set; }


        [JsonProperty("isTwoWayCommunicationEnabled")]
        public bool IsTwoWayCommunicationEnabled { get; set; }

        [JsonProperty("isShowDetailUI")]
        public bool ShowDetailUI { get; set; }

        [JsonProperty("isPracticeSchedule")]
        public bool IsPracticeSchedule { get; set; }

        [JsonProperty("IsGameSchedule")]
        public bool IsGameSchedule { get; set; }

        [JsonProperty("PracticeEventGUID")]
        public Guid PracticeEventGUID { get; set; }

        [JsonProperty("GameGUID")]
        public Guid GameGUID { get; set; }

        /// <summary>
        /// Properties without a JsonProperty attribute, from here on, are still serialized under
        /// their C# names.
        /// </summary>
        public bool IsFromNotification { get; set; }

        private bool _isStarred;
        [JsonProperty("IsStarred")]
        public bool IsStarred
        {
            get
            {
                return _isStarred;
            }
            set
            {
                _isStarred = value;
                // Change notices pass the property name as a string literal, so renaming a
                // property means updating its string too, or bindings stop refreshing.
                OnPropertyChanged("IsStarred");
            }
        }

        [JsonProperty("IsClosed")]
        public bool IsClosed { get; set; }

        private bool _isArchived;
        [JsonProperty("IsArchived")]
        public bool IsArchived
        {
            get
            {
                return _isArchived;
            }
            set
            {
                _isArchived = value;
                OnPropertyChanged("IsArchived");
            }
        }

        public Guid RecordGuid { get; set; }

        public bool IsTwoWay { get; set; }

        public bool IsAnnounced { get; set; }

        public bool IsCloseThreadEnabled { get; set; }

        /// <summary>
        /// Edit and selection state lives only on the client side but still raises change notices
        /// so item templates can react to it.
        /// </summary>
        private bool _isEdit;
        public bool IsEdit
        {
            get
            {
                return _isEdit;
            }
            set
            {
                _isEdit = value;
                OnPropertyChanged("IsEdit");
            }
        }

        private bool _hasSelected;
        public bool HasSelected
        {
            get
            {
                return _hasSelected;
            }
            set
            {
                _hasSelected = value;
                OnPropertyChanged("HasSelected");
            }
        }
        /// <summary>
        /// A public field initialised to true; being a field, it raises no change notice when
        /// assigned.
        /// </summary>
        public bool IsMessengerV2 = true;
        public MessageType MessageType { get; set; }
        /// <summary>
        /// Both visibility flags start true, so controls bound to them show until a caller sets
        /// them false.
        /// </summary>
        private bool _isArchivedVisible = true;
        public bool IsArchivedVisible
        {
            get
            {
                return _isArchivedVisible;
            }
            set
            {
                _isArchivedVisible = value;
                OnPropertyChanged("IsArchivedVisible");
            }
        }
        private bool _isReadVisible = true;
        public bool IsReadVisible
        {
            get
            {
                return _isReadVisible;
            }
            set
            {
                _isReadVisible = value;
                OnPropertyChanged("IsReadVisible");
            }
        }
    }
}
