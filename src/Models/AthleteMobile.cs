/*
 * A bindable row model for one athlete. Properties with a backing field raise PropertyChanged
 * through onPropChange with their own name, while the auto-properties raise nothing. The display
 * getters derive their values from the stored fields on every read: the grade suffix from Grade,
 * the label color from Eligible, the injury flags from Injured, and the formatted dates from DoB.
 * The class keeps no other state and needs no call order.
 */
using RalriVio.Helpers;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace RalriVio.Models
{
    public class AthleteMobile : INotifyPropertyChanged
    {
        /// <summary>
        /// Raised only by the setters of Name, Gender, Grade, School, SportDisplay, Injured,
        /// Eligible, PHY and BackgroundColor; the computed getters raise nothing of their own.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public int ID { get; set; }
        public int MainItem_ID { get; set; }
        public string SID { get; set; }
        public Guid AthleteGuid { get; set; }

        private string _Name;
        public string Name
        {
            get => _Name;
            set
            {
                _Name = value;
                onPropChange("Name");
            }
        }
        public string LastName { get; set; }

        /// <summary>
        /// The row's name and its school year (the grade, as "10th"), as the athlete search rows show them.
        /// </summary>
        public string AthleteName => Name;
        public string AthleteYear => GradeExtra;

        private string _Gender;
        public string Gender
        {
            get => _Gender;
            set
            {
                _Gender = value;
                onPropChange("Gender");
            }
        }
        
        private string _Grade;
        public string Grade
        {
            get => _Grade;
            set
            {
                _Grade = value;
                onPropChange("Grade");
            }
        }

        /// <summary>
        /// Recomputed on each read: a Grade of "12" yields "12th", and a null or empty Grade yields
        /// an empty string.
        /// </summary>
        public string GradeExtra
        {
            get
            {
                if (!string.IsNullOrEmpty(Grade))
                {
                    return Grade + "th";
                }
                return string.Empty;
            }
        }

        private string _School;
        public string School
        {
            get => _School;
            set
            {
                _School = value;
                onPropChange("School");
            }
        }

        public int School_ID { get; set; }

        private string _SportDisplay;
        public string SportDisplay
        {
            get => _SportDisplay;
            set
            {
                _SportDisplay = value;
                onPropChange("SportDisplay");
            }
        }

        public List<LorvaRel.Objects.PerformanceSport> PerformanceSports { get; set; }

        private string _Injured;
        public string Injured
        {
            get => _Injured;
            set
            {
                _Injured = value;
                onPropChange("Injured");
            }
        }

        private string _Eligible;
        public string Eligible
        {
            get => _Eligible;
            set
            {
                _Eligible = value;
                onPropChange("Eligible");
            }
        }

        private string _PHY;
        public string PHY
        {
            get => _PHY;
            set
            {
                _PHY = value;
                onPropChange("PHY");
            }
        }

        private Microsoft.Maui.Graphics.Color _BackgroundColor;
        public Microsoft.Maui.Graphics.Color BackgroundColor
        {
            get => _BackgroundColor;
            set
            {
                _BackgroundColor = value;
                onPropChange("BackgroundColor");
            }
        }

        /// <summary>
        /// Green only for the exact string "Y"; null, "N", lowercase "y" or any other value gives
        /// the red color.
        /// </summary>
        public Microsoft.Maui.Graphics.Color EligibleLabelColor
        {
            get
            {
                if (Eligible == "Y")
                    return AppColors.GREEN_COLOR;
                else
                    return AppColors.ELIGIBILITY_RED_COLOR;
            }
        }

        public bool FormsIneligible { get; set; }
        public bool IsInjuredUnableToParticipate { get; set; }
        public bool ShowSeparator { get; set; }

        /// <summary>
        /// Returns a hex color string rather than a Color, and follows
        /// IsInjuredUnableToParticipate, not the Injured text.
        /// </summary>
        public string InjuredTextColor
        {
            get
            {
                if (IsInjuredUnableToParticipate)
                    return "#A70000";

                return "#343434";
            }
        }

        /// <summary>
        /// Plain concatenation: Name "Ann" with Gender "F" gives "Ann (F)", and a null Gender gives
        /// "Ann ()".
        /// </summary>
        public string DisplayRow1
        {
            get
            {
                return Name + " (" + Gender + ")";
            }
        }

        /// <summary>
        /// Defaults to 1 January 1900, so an unset date still formats, as 01/01/1900.
        /// </summary>
        public DateTime DoB { get; set; } = new DateTime(1900, 1, 1);

        public string DoBToString
        {
            get
            {
                // The backslash-escaped slashes make "/" literal instead of the culture's date
                // separator, so 7 March 2009 reads 03/07/2009.
                string result = DoB.ToString("MM\\/dd\\/yyyy");

                return result;
            }
        }

        public string DoBToStringExtra
        {
            get
            {
                return "DOB: " + DoB.ToString("MM\\/dd\\/yyyy");
            }
        }

        /// <summary>
        /// True for any non-empty Injured text, including whitespace; ShowInjured applies the same
        /// test.
        /// </summary>
        public bool IsInjured
        {
            get
            {
                return !string.IsNullOrEmpty(Injured);
            }
        }

        /// <summary>
        /// The null check covers the case where nothing has subscribed.
        /// </summary>
        private void onPropChange(string propName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
        }

        public bool EnableConTexForInjuryInfo {  get; set; }

        public bool ShowInjured
        {
            get
            {
                return !string.IsNullOrEmpty(Injured);
            }
        }

        public bool IsFlagged { get; set; }
    }
}
