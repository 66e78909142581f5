/*
 * Holds one chat message for display: its text, sender, time, side and colors, attached files and
 * health attachments, and a set of injury fields that each default to an empty string. Cells are
 * ordered by CreatedDate through CompareTo and count as equal by ChatMessageId alone, so sorting
 * and duplicate checks depend on those two values. The ShowTime setter rewrites timestamps from
 * today into a "Today" form. Only the attachment and enabled-state properties raise
 * PropertyChanged; the rest must be set before a view binds to them.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace RalriVio.Models
{
    public class ChatMessageCell : IComparable<ChatMessageCell>, IEquatable<ChatMessageCell>, INotifyPropertyChanged
    {
        /// <summary>
        /// Both lists start empty so that FileListHeight and the attachment bindings work before
        /// any file is added.
        /// </summary>
        public ChatMessageCell()
        {
            Files = new List<LorvaRel.Objects.InjuryFile>();
            HealthAttachments = new ObservableCollection<ChatAttachmentCell>();
        }
        public string InjuryUuid { get; set; } = String.Empty;
        public string DistrictUuid { get; set; } = String.Empty;


        public string Injury_StudentName { get; set; } = String.Empty;
        public string Injury_StudentID { get; set; } = String.Empty;
        public string Injury_StudentDoBToString { get; set; } = String.Empty;
        public string Injury_StudentAnaSiteShort { get; set; } = String.Empty;
        public string Injury_StudentBodySide { get; set; } = String.Empty;
        public string Injury_StudentInjuryType { get; set; } = String.Empty;
        public string Injury_StudentObservations { get; set; } = String.Empty;
        public string Injury_StudentPalpations { get; set; } = String.Empty;
        public string Injury_StudentGuardian_1_Name { get; set; } = String.Empty;
        public string Injury_StudentGuardian_1_Phone { get; set; } = String.Empty;

        public string Text { get; set; }
        public string TimeStamp { get; set; }
        public bool IsLeft { get; set; }
        private string _showTime;
        /// <summary>
        /// Holds the display time of the message, already formatted by the setter.
        /// </summary>
        public string ShowTime
        {
            get
            {
                return _showTime;
            }
            set
            {
                // Non-empty values are parsed, and DateTime.Parse throws FormatException on text
                // it cannot read. Empty values are stored unchanged.
                if (!RalriVio.Helpers.CommonHelper.AreStringsEqual(value, string.Empty))
                {
                    DateTime dt = DateTime.Parse(value);
                    string datePortion = dt.ToShortDateString();
                    string timePortion = dt.ToShortTimeString();
                    // Compares short date strings in the current culture. A value that parses to
                    // today at 14:05 is stored as "Today " plus the short time, for example "Today
                    // 2:05 PM" in a 12-hour culture, while a value from any other day keeps its
                    // original text.
                    if (datePortion == DateTime.Now.ToShortDateString())
                    {
                        _showTime = ("Today " + timePortion);
                        return;
                    }
                }
                _showTime = value;
            }
        }
        public string Initial { get; set; }
        public Guid UserGuid { get; set; }
        public string UserName { get; set; }

        private bool _showInitial = true;
        public bool ShowInitial
        {
            get
            {
                return _showInitial;
            }
            set
            {
                _showInitial = value;
            }
        }
        public bool ShowName { get; set; }

        /// <summary>
        /// A right-side message (IsLeft false) takes the right message color and a left-side one
        /// the left color.
        /// </summary>
        public Color BGColor
        {
            get
            {
                if (this.IsLeft == false)
                    return RalriVio.Helpers.AppColors.RIGHT_MESSAGE_COLOR;
                else return RalriVio.Helpers.AppColors.LEFT_MESSAGE_COLOR;
            }
        }

        /// <summary>
        /// Right-side text uses PICKER_ENABLE_COLOR and left-side text uses
        /// LEFT_MESSAGE_TEXT_COLOR.
        /// </summary>
        public Color TextColor
        {
            get
            {
                if (this.IsLeft == false)
                    return RalriVio.Helpers.AppColors.PICKER_ENABLE_COLOR;
                else return RalriVio.Helpers.AppColors.LEFT_MESSAGE_TEXT_COLOR;
            }
        }

        public Guid ChatMessageId { get; set; }
        public DateTimeOffset CreatedDate { get; set; }
        public List<LorvaRel.Objects.InjuryFile> Files { get; set; }
        /// <summary>
        /// Gives 25 units per file, so three files give 75. Files must not be null when this is
        /// read.
        /// </summary>
        public int FileListHeight
        {
            get
            {
                return Files.Count() * 25;
            }
        }


        public int CompareTo(ChatMessageCell? other)
        {
            // Equal instants return 0; otherwise the earlier CreatedDate sorts first.
            // DateTimeOffset compares UTC instants, so the same moment written with different
            // offsets counts as equal.
            if (CreatedDate == other.CreatedDate)
                return 0;
            return CreatedDate.CompareTo(other.CreatedDate);
        }

        public bool Equals(ChatMessageCell? other)
        {
            // Only ChatMessageId is compared and text, time and sender are ignored, so a refreshed
            // copy of a message equals the old one.
            if (this.ChatMessageId.Equals(other.ChatMessageId))
                return true;
            return false;
        }

        public event PropertyChangedEventHandler? PropertyChanged;
        private void onPropChange(string propName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
        }

        private bool _hasAttachment = false;
        public bool HasAttachment
        {
            get
            {
                return _hasAttachment;
            }

            set
            {
                _hasAttachment = value;
                onPropChange("HasAttachment");
            }
        }

        private double _healthAttachmentLVHeight = 0;
        public double HealthAttachmentLVHeight
        {
            get
            {
                return _healthAttachmentLVHeight;
            }

            set
            {
                _healthAttachmentLVHeight = value;
                onPropChange("HealthAttachmentLVHeight");
            }
        }

        private ObservableCollection<ChatAttachmentCell> _healthAttachments;
        /// <summary>
        /// Replacing the whole collection raises HealthAttachments; items added to it are reported
        /// by the ObservableCollection itself.
        /// </summary>
        public ObservableCollection<ChatAttachmentCell> HealthAttachments
        {
            get
            {
                return _healthAttachments;
            }

            set
            {
                _healthAttachments = value;
                onPropChange("HealthAttachments");
            }
        }



        public double RemoteNameHeight { get; set; }
        public bool ShowRemoteName { get; set; }


        private bool _enableCell;
        public bool EnableCell
        {
            get
            {
                return _enableCell;
            }

            set
            {
                _enableCell = value;
                onPropChange("EnableCell");
            }
        }

        
        public bool IsInjuryMessage { get; set; }
    }
}
