/*
 * CoachNote extends InjuryNote with the editing state of a note row: read-only flag, button label
 * and icon, border, focus and row height, each raising PropertyChanged when set. CoachNote_2Way
 * reads and writes the base Note, so a two-way binding edits the note text directly.
 * LocalCreatedTime and FullRowHeight are computed from NoteDate and RowHeight, and ModifyImage is
 * computed from the app-wide CoachAppMode.
 */
using System.ComponentModel;
using static RalriVio.CoachApiCall.UserApiCallCoach;

namespace RalriVio.Models
{
    public class CoachNote: LorvaRel.Objects.InjuryNote, INotifyPropertyChanged
    {
        /// <summary>
        /// A new note starts read-only with the "Modify" label and the edit icon, 30 units high and
        /// without a border.
        /// </summary>
        private bool _isReadOnly = true;
        private string _coachNoteLabel = "Modify";
        private string _coachNotesImg = "editOutline";
        private double _rowHeight = 30.0;
        private bool _hasBorder = false;
        private bool _isFocusedCoachNote = false;

        public event PropertyChangedEventHandler PropertyChanged;
        private void onPropChange(string propName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propName));
        }

        public string LocalCreatedTime
        {
            get
            {
                // The escaped slashes print as a literal "/" whatever the culture's date separator
                // is. The format gives the month without a leading zero, a two-digit day and a
                // four-digit year, then 12-hour time with minutes and the AM/PM designator.
                return this.NoteDate.ToString("M\\/dd\\/yyyy h:mm tt");
            }
        }
        public bool IsReadOnly
        {
            get
            {
                return _isReadOnly;
            }

            set
            {
                _isReadOnly = value;
                onPropChange("IsReadOnly");
            }
        }
        
        public string CoachNoteLabel
        {
            get
            {
                return _coachNoteLabel;
            }

            set
            {
                _coachNoteLabel = value;
                onPropChange("CoachNoteLabel");
            }
        }

        public string CoachNotesImg
        {
            get
            {
                return _coachNotesImg;
            }

            set
            {
                _coachNotesImg = value;
                onPropChange("CoachNotesImg");
            }
        }

        public bool HasBorder
        {
            get
            {
                return _hasBorder;
            }

            set
            {
                _hasBorder = value;
                onPropChange("HasBorder");
            }
        }

        public bool IsFocusedCoachNote
        {
            get
            {
                return _isFocusedCoachNote;
            }

            set
            {
                _isFocusedCoachNote = value;
                onPropChange("IsFocusedCoachNote");
            }
        }

        public string CoachNote_2Way
        {
            get
            {
                return this.Note;
            }

            set
            {
                this.Note = value;
                onPropChange("CoachNote_2Way");
            }
        }
        public double RowHeight
        {
            get
            {
                return _rowHeight;
            }

            set
            {
                _rowHeight = value;
                onPropChange("RowHeight");
            }
        }
        public double FullRowHeight
        {
            get
            {
                // Adds 15 to RowHeight, so the default of 30 gives 45. No change event is raised
                // for this property when RowHeight changes.
                return RowHeight+15;
            }
        }

        public string ModifyImage
        {
            get
            {
                // Any CoachAppMode other than the enum default picks the red icon; the default
                // mode picks the plain edit outline.
                if (App.CoachAppMode != default(LorvaRel.Objects.Enums.ModeType))
                    return "ro_injuryoverview_icon_modify_red.png";
                else
                    return "edit_outline.png";
            }
        }

    }
}
