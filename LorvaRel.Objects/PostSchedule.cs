/*
 * Carries a game's fields as one flat object for posting: ids, dates with TBD flags, free-text
 * times, scores and two change flags. It has no behaviour, so keeping the fields consistent rests
 * on the code that fills it.
 */
using System;

namespace LorvaRel.Objects
{
    /// <summary>
    /// A game or event as it is posted to be created (GameID 0) or updated.
    /// </summary>
    public class PostSchedule
    {
        public int GameID { get; set; }
        public int SpType { get; set; }
        public Guid UserGuid { get; set; }
        public int CreatorID { get; set; }
        public int AdminID { get; set; }
        public DateTime StartDate { get; set; }
        /// <summary>
        /// A DateTime cannot be empty, so StartTBD marks a start that is not fixed while StartDate
        /// still holds a value; EndTBD does the same for EndDate.
        /// </summary>
        public bool StartTBD { get; set; }
        public DateTime EndDate { get; set; }
        public bool EndTBD { get; set; }
        public int DateType_ID { get; set; }
        public int SchoolID { get; set; }
        public int SportID { get; set; }
        public int LevelID { get; set; }
        public int TeamID { get; set; }
        public int FieldID { get; set; }
        public int OppFieldAwayID { get; set; }
        public string GameTitle { get; set; }
        public string SpecialNotes { get; set; }
        public string GameNotes { get; set; }
        public bool OnTV { get; set; }
        public string OppTeamName { get; set; }
        public int GameType_ID { get; set; }
        /// <summary>
        /// These times are text, not DateTime, so their format is whatever the setter writes.
        /// </summary>
        public string Bus_Departure_Time { get; set; }
        public string Bus_Arrival_Time { get; set; }
        public string Student_Dismissal_Time { get; set; }
        public string Previous_Data { get; set; }
        public Guid Last_Edited_By_ID { get; set; }
        public string OwnScore { get; set; }
        public string OppScore { get; set; }
        public string GameSummary { get; set; }
        public bool IsFineArts { get; set; }
        /// <summary>
        /// Two separate flags let changes to the game's details and changes to its score and
        /// summary be marked apart.
        /// </summary>
        public bool GameInfoIsDirty { get; set; }
        public bool GameScoreNSummaryIsDirty { get; set; }
        public int Year { get; set; }
    }
}
