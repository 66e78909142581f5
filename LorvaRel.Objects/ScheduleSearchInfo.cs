using System;

namespace LorvaRel.Objects
{
    /// <summary>
    /// The criteria of a schedule or practice search; 0 or an empty string means no filter on
    /// that field.
    /// </summary>
    public class ScheduleSearchInfo
    {
        public int DistrictID { get; set; }
        public string State { get; set; }
        public int SchoolID { get; set; }
        public string SchoolName { get; set; }
        public int SportID { get; set; }
        public string SportName { get; set; }
        public int LevelID { get; set; }
        public string LevelName { get; set; }
        public int TeamID { get; set; }
        public string TeamName { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public bool AllSchoolSearch { get; set; }
        public Guid UserGuid { get; set; }
    }
}
