/*
 * Wraps a ChatMessage for display as an editable medical note. It adds bound state for read-only
 * mode, label, icon, border and row height, plus computed text for the creation time and whether
 * the user may modify the note. Both bound text properties read and write the same MessageText.
 */
using LorvaRel.Objects;
using LorvaRel.Objects.Enums;
using System;
using System.ComponentModel;
namespace RalriVio.Models
{
    public class MedNote : ChatMessage, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        void onPropChange(string propName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
        }

        /// <summary>
        /// Converts CreatedDate to the system zone with id US/Central and formats it as
        /// month/day/year, then hour:minute with AM or PM. The escaped slashes stay literal
        /// whatever the culture's date separator is. A platform with no zone of that id throws
        /// TimeZoneNotFoundException.
        /// </summary>
        public string LocalCreatedTime { get { return TimeZoneInfo.ConvertTimeBySystemTimeZoneId(CreatedDate, "US/Central").ToString("M\\/dd\\/yyyy h:mm tt"); } }

        /// <summary>
        /// Each setter raises only its own name, so a binding on the other property does not
        /// refresh when this one changes.
        /// </summary>
        public string MessageText_Bound2Way { get { return MessageText; } set { MessageText = value; onPropChange(nameof(MessageText_Bound2Way)); } }
        public string MedicalMessageText_Bound2Way { get { return MessageText; } set { MessageText = value; onPropChange(nameof(MedicalMessageText_Bound2Way)); } }


        bool _isReadOnly = true;

        public bool IsReadOnly //Bound
        {
            get { return _isReadOnly; }
            set
            {
                _isReadOnly = value;
                onPropChange(nameof(IsReadOnly));
            }
        }


        string _medicalNoteLabel = "Modify";
        public string MedicalNoteLabel
        {
            get { return _medicalNoteLabel; }
            set
            {
                _medicalNoteLabel = value;
                onPropChange("MedicalNoteLabel");
            }
        }

        string _notesImg = "editOutline";
        public string NotesImg
        {
            get { return _notesImg; }
            set
            {
                _notesImg = value;
                onPropChange("NotesImg");
            }
        }


        bool _hasBorder = false;
        public bool HasBorder
        {
            get { return _hasBorder; }
            set
            {
                _hasBorder = value;
                onPropChange("HasBorder");
            }
        }

        /// <summary>
        /// True only when the note's CreatedByRecipientId equals the current user's UserGuid;
        /// App.CurrentUser must be set before this is read.
        /// </summary>
        public bool IsModifyVisible
        {
            get
            {
                if (CreatedByRecipientId != App.CurrentUser.UserGuid)
                    return false;
                else
                    return true;

            }
        }


        double _rowHeight = 30;
        public double RowHeight
        {
            get
            {
                return _rowHeight;
            }
            set
            {
                _rowHeight = value;
                onPropChange(nameof(RowHeight));
            }
        }

        /// <summary>
        /// Adds 15 to RowHeight, so the default of 30 gives 45; setting RowHeight raises no change
        /// for this property.
        /// </summary>
        public double FullRowHeight
        {
            get
            {
                return RowHeight + 15;
            }

        }

        public string ModifyImage
        {
            get
            {
                if (App.CoachAppMode != ModeType.None)
                {
                    return "ro_injuryoverview_icon_modify_red.png";
                }
                else
                {
                    return "edit_outline.png";
                }
            }
        }
    }
}
