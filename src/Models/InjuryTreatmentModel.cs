/*
 * Extends the shared InjuryTreatment with the guardian-email fields sent as JSON, a bound edit
 * flag, and two read-only summaries built from TreatmentReferences. Modality and
 * TherapeuticExercise follow the same pattern. References with the plain header win, and
 * Pro-header references are used only when no plain one exists; with neither, the text is N/A.
 * Both summaries are excluded from JSON and raise no change notice, so a view sees new references
 * only when it reads the summary again.
 */
using System.ComponentModel;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using LorvaRel.Objects;
using LorvaRel.Objects.Enums;
using RalriVio.Enums;
using RalriVio.Helpers;

namespace RalriVio.Models
{
    public class InjuryTreatmentModel : LorvaRel.Objects.InjuryTreatment, INotifyPropertyChanged
    {
        [JsonProperty("email")]
        public string Email { get; set; }
        [JsonProperty("subject")]
        public string Subject { get; set; }

        [JsonProperty("noteToGuardiansMessage")]
        public string NoteToGuardiansMessage { get; set; }

        [JsonProperty("isMessageThreadOrInjuryClosed")]
        public bool IsMessageThreadOrInjuryClosed { get; set; }

        [JsonProperty("attachedPDF")]
        public bool AttachedPDF { get; set; }

        [JsonProperty("IsPublicTreatment")]
        public bool IsPublicTreatment { get; set; }

        [JsonProperty("enableTwoWayCommunication")]
        public bool EnableTwoWayCommunication { get; set; }


        bool _isAllowedToEdit;

        public bool IsAllowedToEdit //Bound
        {
            get { return _isAllowedToEdit; }
            set
            {
                _isAllowedToEdit = value;
                onPropChange(nameof(IsAllowedToEdit));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Public helper that raises PropertyChanged only when a handler is attached.
        /// </summary>
        public void onPropChange(string propName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
        }

        /// <summary>
        /// JsonIgnore keeps this computed text out of serialized payloads, so it is never sent or
        /// read back.
        /// </summary>
        [JsonIgnore]
        public string Modality
        {
            get
            {
                // ModalitiesPro lives in InjuryRefHeaderPro, so Pro references are matched by
                // comparing integer values, not enum values.
                var modalityProValue = CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.ModalitiesPro);

                bool anyModalityNotPro = TreatmentReferences.Exists(x => x.InjuryRefHeader == InjuryRefHeader.Modalities);
                // ToList makes a new list for the Pro checks, while the plain branch still reads
                // TreatmentReferences directly.
                var modalitiesPro = TreatmentReferences.ToList();
                bool anyModalityPro = modalitiesPro.Any(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == modalityProValue);

                // Plain Modalities references take precedence; when any exist, Pro ones are
                // ignored even if present. Example: plain references Ice and Heat give Ice, Heat,
                // and the builder then goes to CommonHelper.RemoveCommaAndSpaceFromEnd.
                if (anyModalityNotPro)
                {
                    var result = new StringBuilder();

                    foreach (var xrefItem in TreatmentReferences.Where(x => x.InjuryRefHeader == InjuryRefHeader.Modalities))
                    {
                        result.Append(xrefItem.RefValue).Append(", ");
                    }

                    return CommonHelper.RemoveCommaAndSpaceFromEnd(result);
                }
                else if (anyModalityPro)
                {
                    var result = new StringBuilder();

                    foreach (var xrefItem in modalitiesPro.Where(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == modalityProValue))
                    {
                        result.Append(xrefItem.RefValue).Append(", ");
                    }

                    return CommonHelper.RemoveCommaAndSpaceFromEnd(result);
                }
                else
                {
                    // Returned when neither plain nor Pro modality references exist, which
                    // includes an empty list.
                    return "N/A";
                }
            }
        }

        [JsonIgnore]
        public string TherapeuticExercise
        {
            get
            {
                var modalitiesPro = TreatmentReferences.ToList();
                var therapeuticExerciseProValue = CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.TherapeuticExercisePro);
                bool anyModalityNotPro = modalitiesPro.Any(x => x.InjuryRefHeader == InjuryRefHeader.TherapeuticExercise);
                bool anyModalityPro = modalitiesPro.Any(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == therapeuticExerciseProValue);

                // Same precedence as Modality: plain TherapeuticExercise references first, then
                // those whose header equals TherapeuticExercisePro as an integer, else N/A.
                if (anyModalityNotPro)
                {
                    var result = new StringBuilder();

                    foreach (var xrefItem in modalitiesPro.Where(x => x.InjuryRefHeader == InjuryRefHeader.TherapeuticExercise))
                    {
                        result.Append(xrefItem.RefValue).Append(", ");
                    }

                    return CommonHelper.RemoveCommaAndSpaceFromEnd(result);
                }
                else if (anyModalityPro)
                {
                    var result = new StringBuilder();

                    foreach (var xrefItem in modalitiesPro.Where(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == therapeuticExerciseProValue))
                    {
                        result.Append(xrefItem.RefValue).Append(", ");
                    }

                    return CommonHelper.RemoveCommaAndSpaceFromEnd(result);
                }
                else
                {
                    return "N/A";
                }
            }
        }
    }
}
