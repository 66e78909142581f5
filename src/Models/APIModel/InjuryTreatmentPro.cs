/*
 * Models one injury treatment record exchanged as JSON through Newtonsoft.Json, along with display
 * text derived from it. Reference rows in TreatmentReferences are grouped by header into
 * comma-separated strings, and Notes are joined into plain or XAML-ready text, with CoachNotesOnly
 * deciding which notes count. The ExternalPropsOnly flag, set through the second constructor or
 * the property, drives the ShouldSerialize methods so that internal identifiers and audit fields
 * are left out of the JSON. Both constructors create empty lists and turn CoachNotesOnly on, so
 * the derived getters start from an empty, non-null state.
 */
using Newtonsoft.Json;
using LorvaRel.Objects;
using RalriVio.Enums;
using RalriVio.Helpers;

namespace RalriVio.Models.APIModel
{
    public class InjuryTreatmentPro
    {
        /// <summary>
        /// Properties without a JsonProperty attribute, like this one, are read and written under
        /// their C# names by Json.NET's default contract.
        /// </summary>
        public bool IsPublicTreatment { get; set; }

        public int InjuryTreatmentId { get; set; }

        [JsonProperty("injuryTreatmentGuid")]
        public Guid InjuryTreatmentGuid { get; set; }

        public int InjuryId { get; set; }

        [JsonProperty("injuryGuid")]
        public Guid InjuryGuid { get; set; }

        public int SportId { get; set; }

        [JsonProperty("treatmentDate")]
        public DateTimeOffset TreatmentDate { get; set; }

        [JsonProperty("currentAssessment")]
        public string CurrentAssessment { get; set; }

        public int AthleteId { get; set; }
        public int MainItem_ID { get; set; }
        public string AthleteName { get; set; }
        public string Grade { get; set; }

        public string SportName { get; set; }

        [JsonProperty("emailSentBy")]
        public string EmailSentBy { get; set; }

        [JsonProperty("emailSentDate")]
        public DateTimeOffset EmailSentDate { get; set; }

        [JsonProperty("createdDate")]
        public DateTimeOffset CreatedDate { get; set; }

        [JsonProperty("createdBy")]
        public int CreatedBy { get; set; }

        [JsonProperty("createdByName")]
        public string CreatedByName { get; set; }

        [JsonProperty("modifiedDate")]
        public DateTimeOffset ModifiedDate { get; set; }

        [JsonProperty("modifiedBy")]
        public int ModifiedBy { get; set; }

        [JsonProperty("modifiedByName")]
        public string ModifiedByName { get; set; }

        /// <summary>
        /// The JSON key is the singular noteToGuardian while the property is NoteToGuardians, so
        /// keep the attribute when renaming either one.
        /// </summary>
        [JsonProperty("noteToGuardian")]
        public string NoteToGuardians { get; set; }

        public List<InjuryTreatmentNote> Notes { get; set; }

        public List<InjuryTreatmentRefXrefPro> TreatmentReferences { get; set; }

        [JsonProperty("notificationStatus")]
        public string NotificationStatus { get; set; }

        /// <summary>
        /// Written as AthleteGuid in PascalCase, unlike the camelCase keys around it.
        /// </summary>
        [JsonProperty("AthleteGuid")]
        public Guid AthleteGuid { get; set; }

        [JsonProperty("ModeType")]
        public int ModeType { get; set; }

        /// <summary>
        /// Collects the RefValue of every reference whose header, converted to an integer, equals
        /// the ModalitiesPro enum value, and joins them with ", ", so values Heat and Ice give
        /// "Heat, Ice". It returns "N/A" when the list is null or no reference matches, and
        /// JsonIgnore keeps this derived text out of the JSON.
        /// </summary>
        [JsonIgnore]
        public string Modality
        {
            get
            {
                if (TreatmentReferences != null)
                {
                    if (TreatmentReferences.Any(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(RalriVio.Enums.InjuryRefHeaderPro.ModalitiesPro)))
                    {
                        return string.Join(", ", TreatmentReferences.Where(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(RalriVio.Enums.InjuryRefHeaderPro.ModalitiesPro)).Select(x => x.RefValue));
                    }
                }
                return "N/A";
            }
        }

        /// <summary>
        /// Same grouping as Modality, keyed on the TherapeuticExercisePro header.
        /// </summary>
        [JsonIgnore]
        public string TherapeuticExercise
        {
            get
            {
                if (TreatmentReferences != null)
                {
                    if (TreatmentReferences.Any(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(RalriVio.Enums.InjuryRefHeaderPro.TherapeuticExercisePro)))
                    {
                        return string.Join(", ", TreatmentReferences.Where(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(RalriVio.Enums.InjuryRefHeaderPro.TherapeuticExercisePro)).Select(x => x.RefValue));
                    }
                }
                return "N/A";
            }
        }

        /// <summary>
        /// Same grouping as Modality, keyed on the BodySidePro header.
        /// </summary>
        [JsonIgnore]
        public string BodyPart
        {
            get
            {
                if (TreatmentReferences != null)
                {
                    if (TreatmentReferences.Any(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(RalriVio.Enums.InjuryRefHeaderPro.BodySidePro)))
                    {
                        return string.Join(", ", TreatmentReferences.Where(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(RalriVio.Enums.InjuryRefHeaderPro.BodySidePro)).Select(x => x.RefValue));
                    }
                }
                return "N/A";
            }
        }

        /// <summary>
        /// Same grouping as Modality, keyed on the SiteOfInjuryPro header.
        /// </summary>
        [JsonIgnore]
        public string SiteOfInjury
        {
            get
            {
                if (TreatmentReferences != null)
                {
                    if (TreatmentReferences.Any(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(RalriVio.Enums.InjuryRefHeaderPro.SiteOfInjuryPro)))
                    {
                        return string.Join(", ", TreatmentReferences.Where(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(RalriVio.Enums.InjuryRefHeaderPro.SiteOfInjuryPro)).Select(x => x.RefValue));
                    }
                }
                return "N/A";
            }
        }

        /// <summary>
        /// Same grouping as Modality, keyed on the BodySidePro header.
        /// </summary>
        [JsonIgnore]
        public string BodySide
        {
            get
            {
                if (TreatmentReferences != null)
                {
                    if (TreatmentReferences.Any(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(RalriVio.Enums.InjuryRefHeaderPro.BodySidePro)))
                    {
                        return string.Join(", ", TreatmentReferences.Where(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(RalriVio.Enums.InjuryRefHeaderPro.BodySidePro)).Select(x => x.RefValue));
                    }
                }
                return "N/A";
            }
        }

        /// <summary>
        /// With CoachNotesOnly set, only notes whose NoteType is 2 are used; otherwise every note
        /// is. Each note's text is appended with no separator, and a null note adds
        /// Environment.NewLine in its place, so notes "A", null, "B" give "A", a newline, then "B".
        /// A null or empty Notes list yields "N/A", but a non-empty list with no type-2 notes
        /// yields an empty string.
        /// </summary>
        [JsonIgnore]
        public string NotesCombined
        {
            get
            {
                if (Notes != null && Notes.Count() > 0)
                {
                    string notes = string.Empty;
                    if (CoachNotesOnly == true)
                    {
                        Notes.Where(x => x.NoteType == 2).ToList().ForEach(x => notes += (x.Note ?? System.Environment.NewLine) ?? string.Empty);
                    }
                    else
                    {
                        Notes.ForEach(x => notes += (x.Note ?? System.Environment.NewLine) ?? string.Empty);
                    }
                    return notes;
                }
                return "N/A";
            }
        }

        /// <summary>
        /// Same selection and joining as NotesCombined, but a null note adds the character
        /// reference &amp;#10;, which becomes a line feed once parsed as XAML. A null or empty
        /// Notes list yields an empty string here rather than "N/A".
        /// </summary>
        [JsonIgnore]
        public string NotesCombinedXaml
        {
            get
            {
                if (Notes != null && Notes.Count() > 0)
                {
                    string notes = string.Empty;
                    if (CoachNotesOnly == true)
                    {
                        Notes.Where(x => x.NoteType == 2).ToList().ForEach(x => notes += (x.Note ?? "&#10;"));
                    }
                    else
                    {
                        Notes.ForEach(x => notes += (x.Note ?? "&#10;"));
                    }
                    return notes;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Set to true by both constructors, which limits both combined note strings to NoteType 2
        /// until a caller clears it.
        /// </summary>
        [JsonIgnore]
        public bool CoachNotesOnly { get; set; }

        [JsonIgnore]
        public bool PublicSignin { get; set; }

        /// <summary>
        /// These display switches are kept out of the JSON by JsonIgnore and have no effect on the
        /// derived strings above.
        /// </summary>
        [JsonIgnore]
        public bool ShowTreatmentDetails { get; set; }

        [JsonIgnore]
        public bool ShowTreatmentBodySide { get; set; }

        [JsonIgnore]
        public bool ShowTreatmentTherapeuticExercise { get; set; }

        [JsonIgnore]
        public bool ShowTreatmentModality { get; set; }

        [JsonIgnore]
        public bool ShowTreatmentAnatomicalSites { get; set; }

        [JsonProperty("twoWayMessengerXref")]
        public TwoWayMessengerXref twoWayMessengerXref { get; set; }

        /// <summary>
        /// A public field, which Json.NET serializes by default, so each payload carries EMR with
        /// the value 2 unless it is changed.
        /// </summary>
        public int EMR = 2;

        /// <summary>
        /// JsonIgnore keeps the flag itself out of the payload; its only role here is to steer the
        /// ShouldSerialize methods below.
        /// </summary>
        [JsonIgnore]
        public bool ExternalPropsOnly { get; set; }

        /// <summary>
        /// Starts with empty lists so the header and note getters work before any data is assigned.
        /// </summary>
        public InjuryTreatmentPro()
        {
            TreatmentReferences = new List<InjuryTreatmentRefXrefPro>();
            Notes = new List<InjuryTreatmentNote>();
            CoachNotesOnly = true;
        }

        /// <summary>
        /// Lets a caller ask for the external JSON shape up front; otherwise it sets up the same
        /// state as the parameterless constructor.
        /// </summary>
        public InjuryTreatmentPro(bool externalPropsOnly)
        {
            ExternalPropsOnly = externalPropsOnly;
            TreatmentReferences = new List<InjuryTreatmentRefXrefPro>();
            Notes = new List<InjuryTreatmentNote>();
            CoachNotesOnly = true;
        }

        /// <summary>
        /// Json.NET calls a public bool method named ShouldSerialize plus the property name before
        /// writing that property, and omits the property when it returns false. Each of these
        /// methods returns false only when ExternalPropsOnly is set, which drops InjuryTreatmentId,
        /// InjuryId, CreatedDate, CreatedBy, CreatedByName, ModifiedDate, ModifiedBy, EmailSentBy,
        /// EmailSentDate, AthleteId, SportId and MainItem_ID.
        /// </summary>
        public bool ShouldSerializeInjuryTreatmentId()
        {
            if (ExternalPropsOnly)
            {
                return false;
            }
            return true;
        }

        public bool ShouldSerializeInjuryId()
        {
            if (ExternalPropsOnly)
            {
                return false;
            }
            return true;
        }

        public bool ShouldSerializeCreatedDate()
        {
            if (ExternalPropsOnly)
            {
                return false;
            }
            return true;
        }

        public bool ShouldSerializeCreatedBy()
        {
            if (ExternalPropsOnly)
            {
                return false;
            }
            return true;
        }

        public bool ShouldSerializeCreatedByName()
        {
            if (ExternalPropsOnly)
            {
                return false;
            }
            return true;
        }

        public bool ShouldSerializeModifiedDate()
        {
            if (ExternalPropsOnly)
            {
                return false;
            }
            return true;
        }

        public bool ShouldSerializeModifiedBy()
        {
            if (ExternalPropsOnly)
            {
                return false;
            }
            return true;
        }

        public bool ShouldSerializeEmailSentBy()
        {
            if (ExternalPropsOnly)
            {
                return false;
            }
            return true;
        }

        public bool ShouldSerializeEmailSentDate()
        {
            if (ExternalPropsOnly)
            {
                return false;
            }
            return true;
        }

        public bool ShouldSerializeAthleteId()
        {
            if (ExternalPropsOnly)
            {
                return false;
            }
            return true;
        }

        public bool ShouldSerializeSportId()
        {
            if (ExternalPropsOnly)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The method name must match the property name exactly, underscore included, or Json.NET
        /// will not pick it up.
        /// </summary>
        public bool ShouldSerializeMainItem_ID()
        {
            if (ExternalPropsOnly)
            {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Reference row type read by the header-grouping getters above; it adds a nullable IntValue
    /// field initialised to 0, which Json.NET writes because it is public.
    /// </summary>
    public class InjuryTreatmentRefXrefPro : InjuryTreatmentRefXref
    {
        public int? IntValue = 0;
    }
}
