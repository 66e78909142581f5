/*
 * Extends ChatAttachment with the display state of one attachment in a chat message: which side
 * the message sits on, whether the file was downloaded, whether its placeholder shows, and its
 * file URI. The download, placeholder and URI setters raise PropertyChanged so bound views
 * refresh; IsLeft and BGColor raise nothing.
 */
using System.ComponentModel;

namespace RalriVio.Models
{
    public class ChatAttachmentCell:ChatAttachment, INotifyPropertyChanged
    {
        private bool _healthAttachmentDownloaded;
        /// <summary>
        /// The placeholder starts visible until it is set otherwise.
        /// </summary>
        private bool _healthAttachmentPlaceHolderVisible = true;
        private string _fileURI;
        public bool IsLeft { get; set; }
        /// <summary>
        /// A right-side message (IsLeft false) takes the right message color and a left-side one
        /// the left color, the same choice ChatMessageCell.BGColor makes. IsLeft raises no change
        /// event, so set it before binding.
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
        public event PropertyChangedEventHandler? PropertyChanged;
        public void onPropChange(string propName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
        }

        public bool HealthAttachmentDownloaded
        {
            get
            {
                return _healthAttachmentDownloaded;
            }

            set
            {
                _healthAttachmentDownloaded = value;
                onPropChange("HealthAttachmentDownloaded");
            }
        }

        public bool HealthAttachmentPlaceHolderVisible
        {
            get
            {
                return _healthAttachmentPlaceHolderVisible;
            }
            set
            {
                _healthAttachmentPlaceHolderVisible = value;
                onPropChange("HealthAttachmentPlaceHolderVisible");
            }
        }
        
        public string FileURI
        {
            get
            {
                return _fileURI;
            }

            set
            {
                _fileURI = value;
                onPropChange("FileURI");
            }
        }

        private Command? _downloadHealthFileCmd;
        /// <summary>
        /// The command is created on the first read and cached in the field, so every later read
        /// returns the same Command instance.
        /// </summary>
        public Command DownloadHealthFileCmd
        {
            get
            {
                if (_downloadHealthFileCmd == null)
                    return _downloadHealthFileCmd = new Command(async () => 
                    {
                        var fileDownloaded = this.HealthAttachmentDownloaded;
                    });
                return _downloadHealthFileCmd;
            }
        }
    }
}
