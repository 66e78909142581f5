/*
 * Models one message in a group thread as read from JSON. Details is split into display parts,
 * going to AfterURLDetails when Constants.IsHtml accepts it and otherwise through
 * Constants.FormatUrls into BeforeURLDetails. SenderType is normalized to lowercase names such as
 * school_head, and assigning AttachmentList sets AttachmentListHeight. None of these derived
 * values raise change notifications.
 */
using System;
using Microsoft.Maui.Controls;
using MvvmHelpers;
using Newtonsoft.Json;
using RalriVio.Helpers;

namespace RalriVio.Models.APIModel
{
    public class GroupMessageDetail : ObservableObject
    {
        public int id = 1;
        private string _details;
        private string _senderType;

        private ObservableRangeCollection<AttachmentList> _attachmentList;

        [JsonProperty("ID")]
        public int ID { get; set; }

        [JsonProperty("Title")]
        public string Title { get; set; }

        public FormattedString BeforeURLDetails { get; set; }
        public string URLDetails { get; set; }
        public string AfterURLDetails { get; set; }
        
        [JsonProperty("Details")]
        public string Details
        {
            get => _details;
            set
            {
                _details = value;
                // A null or empty value leaves both display parts as they were. Only one part is
                // set per assignment, so a later reassignment can leave the other part holding an
                // earlier value.
                if (!string.IsNullOrEmpty(_details))
                {
                    if (Constants.IsHtml(_details)){
                        AfterURLDetails =_details;
                    }
                    else
                    {
                        BeforeURLDetails = Constants.FormatUrls(_details);
                    }
                }
            }
        }

        [JsonProperty("DateCreated")]
        public string DateCreated { get; set; }

        [JsonProperty("Name")]
        public string Name { get; set; }

        [JsonProperty("SenderType")]
        public string SenderType
        {
            get => _senderType;
            set
            {
                // A value matching "SchoolHead" becomes "school_head". The final ToLower then
                // lowercases whatever remains, so "Parent" is stored as "parent" and null stays
                // null.
                if (!string.IsNullOrEmpty(value))
                {
                    if (CommonHelper.AreStringsEqual(value, "SchoolHead"))
                    {
                        value = "school_head";
                    }
                    else if (CommonHelper.AreStringsEqual(value, "Author"))
                    {
                        value = CommonHelper.ConvertStringToLower("Author");
                    }
                }
                _senderType = value?.ToLower();

                // id starts at 1 and changes only inside this branch, which requires it to differ
                // from 1. So the Author-to-school_head rewrite runs only after code outside this
                // class changes the public id field.
                if (id != 1 && CommonHelper.AreStringsEqual(_senderType,CommonHelper.ConvertStringToLower("Author")))
                {
                    id = id + 1;
                    _senderType = "school_head";
                }
            }
        }

        [JsonProperty("FileName")]
        public object FileName { get; set; }

        [JsonProperty("FileTitle")]
        public object FileTitle { get; set; }

        [JsonProperty("AttachmentList")]
        public ObservableRangeCollection<AttachmentList> AttachmentList
        {
            get => _attachmentList;
            set
            {
                _attachmentList = value;
                
                if (_attachmentList != null)
                {
                    // Allows 55 units per attachment, so 3 attachments give 165. A null list keeps
                    // the previous height, and adding items to the collection later does not
                    // recompute it, because only this setter does.
                    AttachmentListHeight = 55 * _attachmentList.Count;
                }
            }
        }

        [JsonProperty("IsCloseThreadEnabled")]
        public bool IsCloseThreadEnabled { get; set; }

        #region For Internal Use

        public double AttachmentListHeight { get; set; }
        #endregion
    }

    public class AttachmentList
    {
        [JsonProperty("NotificationAttachmentId")]
        public int NotificationAttachmentId { get; set; }

        [JsonProperty("NotificationID")]
        public int NotificationID { get; set; }

        [JsonProperty("FileTitle")]
        public string FileTitle { get; set; }

        [JsonProperty("FileName")]
        public string FileName { get; set; }

        [JsonProperty("MIMEType")]
        public string MIMEType { get; set; }

        [JsonProperty("CreatedDate")]
        public DateTime CreatedDate { get; set; }

        [JsonProperty("CreatedBy")]
        public int CreatedBy { get; set; }
    }
}
