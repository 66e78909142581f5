/*
 * Holds one injury as it is saved to and read back from the server: its ids and athlete link,
 * status text, dates with unknown-flags, reference picks, referrals, concussion history and
 * eligibility. The three lists start empty, while twoWayMessengerXref and the nullable dates stay
 * null until set.
 */
namespace LorvaRel.Objects
{
    /// <summary>
    /// An injury of an athlete as saved and read back from the server.
    /// </summary>
    public class InjuryInfo
    {
        public int InjuryID { get; set; }
        public Guid InjuryGuid { get; set; }
        public Guid districtId { get; set; }
        public Guid ChatId { get; set; }
        public int AthleteID { get; set; }
        public int MainItemId { get; set; }
        public string FirstName { get; set; }
        public int SchoolID { get; set; }
        public int SportID { get; set; }
        public string SportName { get; set; }
        public int TeamLevel { get; set; }
        public int ModeType { get; set; }
        public string Status { get; set; }
        public string DescriptiveStatus { get; set; }
        /// <summary>
        /// This property is virtual, so a derived type can change how the complaint text is stored
        /// or produced. No other property here can be overridden.
        /// </summary>
        public virtual string ChiefComplaint { get; set; }
        public string Mechanism { get; set; }
        public string NoteToCoach { get; set; }

        /// <summary>
        /// Null when no date is set. InjuryDateUnknown and InjuryTimeUnknown are separate flags,
        /// and the class does not tie them to this value.
        /// </summary>
        public DateTimeOffset? InjuryDateOffset { get; set; }
        public bool InjuryDateUnknown { get; set; }
        public bool InjuryTimeUnknown { get; set; }
        public DateTime? ATCEvaldate { get; set; }
        public DateTime? PhysicianEvalDate { get; set; }
        public DateTime? EstimatedReturnDate { get; set; }

        public int InjuryNatureId { get; set; }
        public int InjuryOccurredId { get; set; }
        public int SurfaceTypeId { get; set; }
        public int FollowUpPlanID { get; set; }
        public string FollowUpPlan { get; set; }
        /// <summary>
        /// These lists start empty, so adding to them or looping over them on a new instance needs
        /// no null check.
        /// </summary>
        public List<InjuryRefXref> InjuryReferences { get; set; } = new List<InjuryRefXref>();
        public List<PhysicianReferral> PhysicianReferrals { get; set; } = new List<PhysicianReferral>();
        public List<FacilityReferral> FacilityReferrals { get; set; } = new List<FacilityReferral>();
        public int TreatmentCount { get; set; }
        public int FileCount { get; set; }

        public bool IsConcussion { get; set; }
        public int ConcussionLocation { get; set; }
        public int LossOfConsciousness { get; set; }
        public int LossOfConInLastConcussion { get; set; }
        public int UnconsciousLength { get; set; }
        public int NumberOfConcussions { get; set; }
        /// <summary>
        /// Month and year are kept as separate ints, and each is 0 when unset.
        /// </summary>
        public int MostRecentConcussionMonth { get; set; }
        public int MostRecentConcussionYear { get; set; }
        public int YearsPlayingSport { get; set; }
        public bool WearingHelmet { get; set; }
        public int Height { get; set; }
        public int Weight { get; set; }
        /// <summary>
        /// This property has no initializer, so it is null until set.
        /// </summary>
        public TwoWayMessengerXref twoWayMessengerXref { get; set; }

        public bool RequiredSurgery { get; set; }
        public bool EligibleToParticipate { get; set; }
        public int CreatedBy { get; set; }
        public int ModifiedBy { get; set; }
    }
}
