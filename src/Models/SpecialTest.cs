/*
 * Extends an injury cross-reference record with change notification so its text value can be bound
 * both ways in the UI.
 */
using LorvaRel.Objects;
using System.ComponentModel;

namespace RalriVio.Models
{
    public class SpecialTest : InjuryRefXref, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private void onPropChange(string propName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propName));
        }

        public string TextValue_2WayBound
        {
            get => base.TextValue;
            set
            {
                base.TextValue = value;
                // The event carries the base name TextValue and is raised on every set, even when
                // the value is unchanged.
                onPropChange(nameof(TextValue));
            }
        }
    }
}
