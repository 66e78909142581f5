/*
 * Holds one game's details as plain properties. These cover timing with TBD flags, venue and
 * address, school, sport, level and team ids with their names, the opponent, bus and dismissal
 * times as text, scores, a summary, access flags, and a change date for each tracked field. It has
 * no behaviour.
 */
namespace LorvaRel.Objects
{
    /// <summary>
    /// A game as the server sends it for one game. The _Date fields tell when each field last
    /// changed; a canceled game leaves them unset.
    /// </summary>
    public class Schedule
    {
        public int ID { get; set; }
        public int AdminID { get; set; }
        public int CreatorID { get; set; }
        /// <summary>
        /// These dates sit beside the TBD flags, so a start marked TBD still carries a DateTime
        /// value here.
        /// </summary>
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public bool StartTBD { get; set; }
        public bool EndTBD { get; set; }
        public string FacilityName { get; set; }
        /// <summary>
        /// Home and away venues are held as separate ids, while FacilityName and the address fields
        /// are text.
        /// </summary>
        public int HomeVenueID { get; set; }
        public int AwayVenueID { get; set; }
        public string Address { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
        public string SportName { get; set; }
        public int SportID { get; set; }
        public string GameTitle { get; set; }
        public int TeamID { get; set; }
        public string TeamName { get; set; }
        public string OppTeamName { get; set; }
        public string Record { get; set; }
        public string Location { get; set; }
        public string SpecialNotes { get; set; }
        public string GameType { get; set; }
        public int GameTypeID { get; set; }
        public string Bus_Arrival_Time { get; set; }
        public string Bus_Departure_Time { get; set; }
        public string Student_Dismissal_Time { get; set; }
        public string GameNotes { get; set; }
        public string SchoolName { get; set; }
        public int SchoolID { get; set; }
        public string LevelName { get; set; }
        public int LevelID { get; set; }
        /// <summary>
        /// Scores are strings, so a score can be empty or non-numeric text.
        /// </summary>
        public string OwnScore { get; set; }
        public string OppScore { get; set; }
        public string GameSummary { get; set; }
        public bool Televised { get; set; }
        public bool HaveSaveAccess { get; set; }
        public string SchoolLevel { get; set; }
        public int DistrictID { get; set; }
        public string LevelShortName { get; set; }
        public bool IsCanceledGame { get; set; }
        /// <summary>
        /// Nullable: a game without an attachment leaves this null.
        /// </summary>
        public int? GameAttachmentId { get; set; }

        /// <summary>
        /// These are non-nullable DateTime values, so a change date that was never set reads as
        /// DateTime.MinValue, not null.
        /// </summary>
        public DateTime StartDate_Date { get; set; }
        public DateTime StartTime_Date { get; set; }
        public DateTime StudentDissmissalTime_Date { get; set; }
        public DateTime OppTeamName_Date { get; set; }
        public DateTime SpecialNotes_Date { get; set; }
        public DateTime BusDepartureTime_Date { get; set; }
        public DateTime BusReturnTime_Date { get; set; }
        public DateTime FieldID_Date { get; set; }
        public DateTime OppFieldAwayID_Date { get; set; }
    }
}
