/*
 * Gathers the inputs of one attendance entry: school, sport, level, team, date, attendance type
 * and repeat entry, duration, students and user ids. The nullable annotations on Sport, LevelId,
 * Team, Duration and EntriesList mark the values that may be left unset.
 */
using LorvaRel.Objects;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace RalriVio.Models
{
    public class AttendanceRequestInfo
    {
        public int SchoolId { get; set; }
        public IDValuePair? Sport { get; set; }        
        public int? LevelId { get; set; }        
        public IDValuePair? Team { get; set; }
        public DateTime AttendanceDate { get; set; }               
        public LorvaRel.Objects.Enums.AttendanceType AttendanceLevelType { get; set; }
        public IDValuePair AttendanceLevelRepeatEntry { get; set; }
        public string? Duration { get; set; }
        public List<StudentMini> StudentList { get; set; }
        public uint ModeType { get; set; }
        public int UserID { get; set; }
        public int SchoolUserID { get; set; }
        public int AttendanceLevelTypeID { get; set; }
        public ObservableCollection<IDValuePair>? EntriesList { get; set; }
    }
}
