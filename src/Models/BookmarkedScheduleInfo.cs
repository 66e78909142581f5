/*
 * Holds the team details of a saved schedule, plus a subclass that builds one display line from
 * them.
 */
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using System;

namespace RalriVio.Models
{
    public class BookmarkedScheduleInfo
    {
        public string School { get; set; }
        public string Sport { get; set; }
        public string Level { get; set; }
        public string Team { get; set; }
        public string Gender { get; set; }
        public System.Guid TeamID { get; set; }
        public bool IsDefaultDateFormat { get; set; }
    }

    public class BookmarkedScheduleInfoCell : BookmarkedScheduleInfo
    {
        public string DisplayScheduleName
        {
            get
            {
                // Gender must not be null, since ToUpper is called on it; for example, Soccer, g,
                // Varsity and Blue give "Soccer (G) - Varsity - Blue".
                return Sport + " (" + Gender.ToUpper() + ") - " + Level + " - " + Team;
            }
        }
    }
}
