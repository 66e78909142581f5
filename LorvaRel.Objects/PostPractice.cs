/*
 * Carries a practice's fields as one flat object of ids, dates, text and a public flag, with no
 * behaviour of its own.
 */
using System;

namespace LorvaRel.Objects
{
    /// <summary>
    /// A practice as it is posted to be created (PracticeID 0) or updated.
    /// </summary>
    public class PostPractice
    {
        public int PracticeID { get; set; }
        public int ParentId { get; set; }
        public int SpType { get; set; }
        public int CreatorID { get; set; }
        public int AdminID { get; set; }
        public int SchoolID { get; set; }
        public int SportID { get; set; }
        public int LevelID { get; set; }
        public int TeamID { get; set; }
        /// <summary>
        /// StartDate and EndDate are plain DateTime values with no offset, so their time zone rests
        /// on whatever code sets them.
        /// </summary>
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public int DateType_ID { get; set; }
        public int FieldID { get; set; }
        public string EventTitle { get; set; }
        public string EventNotes { get; set; }
        public bool IsPublic { get; set; }
    }
}
