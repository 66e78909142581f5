using System.Collections.Generic;
using Microsoft.Maui.Graphics;

namespace LorvaRel.Objects
{
    /// <summary>
    /// An athlete's entries for a tracked item, with the row colour the list gives it.
    /// </summary>
    public class PerformanceTrackerListItemMobile
    {
        public int ID { get; set; }
        public string SID { get; set; }
        public string FullName { get; set; }
        public string NewEntryValue { get; set; }
        public List<TrackerEntry> TrackerEntryList { get; set; }
        public Color BGColor { get; set; }
    }
}
