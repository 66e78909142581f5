/*
 * Holds a message record's fields and derives display values from them: flags that show optional
 * fields only when they are non-empty, and Details, which goes either to a link-formatted string
 * or to raw HTML depending on Constants.IsHtml. OpenAttachments opens a tapped attachment file
 * through Constants.OpenFile.
 */
using RalriVio.Helpers;
using System.Collections.ObjectModel;

namespace RalriVio.Models
{
    public partial class Message
    {
        private Command _openAttachments;

        public Guid RecordID { get; set; }
        public int TypeID { get; set; }
        public string? Title { get; set; }
        public string? Details { get; set; }
        public string? CreatedByUser { get; set; }
        public string? CreatedByEmail { get; set; }
        public string? StudentID { get; set; }
        public string? MessageType { get; set; }
        public string? NotificationDescription { get; set; }


        public bool ShowStudent => !string.IsNullOrEmpty(StudentID);
        public bool ShowMessageType => !string.IsNullOrEmpty(MessageType);
        public bool ShowNotificationDescription => !string.IsNullOrEmpty(NotificationDescription);

        public FormattedString URLDetails
        {
            get
            {
                // Non-HTML details are link-formatted here, while HTML details yield an empty
                // result so that only HTMLDetails carries them.
                if (!Constants.IsHtml(Details))
                {
                    return Constants.FormatUrls(Details);
                }

                return string.Empty;
            }
        }

        public string HTMLDetails
        {
            get
            {
                if (!Constants.IsHtml(Details))
                {
                    return string.Empty;
                }

                return Details;
            }
        }
        /// <summary>
        /// True only when Details is non-empty HTML.
        /// </summary>
        public bool IsHTMLDetails => !string.IsNullOrEmpty(HTMLDetails);

        public ObservableCollection<NotificationAttachmentMobile> Attachments { get; set; }
        /// <summary>
        /// The command is created on first read and reused after that; its parameter is cast to
        /// NotificationAttachmentMobile to get the file path and name.
        /// </summary>
        public Command OpenAttachments => _openAttachments ?? (_openAttachments = new Command(async e =>
        {
            var item = e as NotificationAttachmentMobile;
            Constants.OpenFile(item.FilePath, item.FileName, false);
        }));
    }
}
