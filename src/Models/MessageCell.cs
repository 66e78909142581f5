/*
 * Adapts a chat message for a two-sided chat list: IsLeft picks the colours, the timestamp is
 * shown relative to today, and the row heights are estimated from the text length and the Files
 * count.
 */
using LorvaRel.Objects;
using RalriVio.Helpers;
using System.ComponentModel;

namespace RalriVio.Models;

public class MessageCell : ChatMessage, INotifyPropertyChanged
{
    public event PropertyChangedEventHandler PropertyChanged;

    private void onPropChange(string propName)
    {
        if (PropertyChanged != null)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(propName));
        }
    }

    public bool IsLeft { get; set; }
    public string MessageLocalTimestamp
    {
        get
        {
            var today = DateTime.Parse(CommonHelper.ConvertToString(CreatedDate.LocalDateTime));
            var ToDay = today.ToShortDateString();
            var ToShortTime = today.ToShortTimeString();
            // Messages from the current local date show as Today plus the short time; older ones
            // show month/day/two-digit year with a 12-hour clock, and the escaped slash keeps a
            // literal slash.
            return ToDay == DateTime.Now.ToShortDateString()
                    ? "Today " + ToShortTime
                    : CreatedDate.LocalDateTime.ToString("MM\\/dd\\/yy h:mm tt");
        }
    }

    public Color BGColor
    {
        get
        {
            return !IsLeft ? AppColors.RIGHT_MESSAGE_COLOR : AppColors.LEFT_MESSAGE_COLOR;
        }
    }

    public Color TextColor
    {
        get
        {
            return !IsLeft ? AppColors.PICKER_ENABLE_COLOR : AppColors.LEFT_MESSAGE_TEXT_COLOR;
        }
    }

    bool _hasAttachment;
    public bool HasAttachment
    {
        get
        {
            return (Files.Count > 0)
               ? true
               : false;

        }
    }

    public double HealthAttachmentLVHeight
    {
        get
        {
            // Each file adds 100 units, so three files give 300.
            return 100 * Files.Count();
        }
    }

    public double CellHeight
    { 
        get
        {
            // Counts one 15-unit line per 30 characters, rounded up, then adds the attachment
            // height and 40; 65 characters with no files give 3 lines, so 45 + 0 + 40 = 85.
            return ((string.IsNullOrEmpty(MessageText) ? 0 : Math.Ceiling((double)MessageText.Length / 30)) * 15) + HealthAttachmentLVHeight + 40;
        }
    }
}
