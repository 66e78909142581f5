using LorvaRel.Objects;
using RalriVio.CoachApiCall;
using RalriVio.Helpers;
using RalriVio.Models;
using RalriVio.PageModels.Shared;

namespace RalriVio.PageModels.Coach
{
    public partial class NewInjuryPageModel : BasePageModel
    {
        /// <summary>
        /// Builds a treatment for the given injury from the page state, sends it and returns the
        /// saved record. An empty record comes back when offline or when anything throws, so
        /// callers cannot tell those cases apart by the return type alone.
        /// </summary>
        private async Task<InjuryTreatment> SaveTreatment(int NewInjuryID)
        {
            try
            {
                if (!await IsInternetAvailableAsync())
                {
                    return new InjuryTreatment();
                }

                InjuryTreatmentNote medicalNote = new InjuryTreatmentNote();
                InjuryTreatmentNote medicalNoteAthlete = new InjuryTreatmentNote();
                List<InjuryTreatmentNote> lstInjuryNote = new List<InjuryTreatmentNote>();

                InjuryTreatment treatment = new InjuryTreatment
                {
                    InjuryTreatmentId = 0,
                    InjuryTreatmentGuid = Guid.Empty,
                    TreatmentDate = new DateTimeOffset(TreatmentDate.Date + TreatmentTime, DateTimeOffset.Now.Offset),
                    CurrentAssessment = CurrentAssessment.ConvertToTrimString()
                };

                medicalNote.InjuryTreatmentNoteId = 0;
                medicalNote.Note = MedicalNoteEntry.ConvertToTrimString();
                // Two notes are always sent: type 1 holds the medical note text and type 2 an
                // empty athlete note.
                medicalNote.NoteType = 1;

                medicalNoteAthlete.InjuryTreatmentNoteId = 0;
                medicalNoteAthlete.Note = string.Empty;
                medicalNoteAthlete.NoteType = 2;

                lstInjuryNote.Add(medicalNote);
                lstInjuryNote.Add(medicalNoteAthlete);

                treatment.Notes = lstInjuryNote;

                // Modalities, exercises and sites share one list, each entry keeping its own
                // header; only selected items are added, so with nothing selected the list is
                // empty.
                List<InjuryTreatmentRefXref> LstRef = new List<InjuryTreatmentRefXref>();

                foreach (var modality in Modalities.Where(x => x.IsSelected))
                {
                    LstRef.Add(new InjuryTreatmentRefXref
                    {
                        InjuryTreatmentId = 0,
                        InjuryRefDetailId = modality.InjuryRefDetailId,
                        InjuryRefHeader = modality.InjuryRefHeader,
                        CreatedBy = App.CurrentUser.UserId
                    });
                }
                foreach (var exercise in TherapeuticExercises.Where(x => x.IsSelected))
                {
                    LstRef.Add(new InjuryTreatmentRefXref
                    {
                        InjuryTreatmentId = 0,
                        InjuryRefDetailId = exercise.InjuryRefDetailId,
                        InjuryRefHeader = exercise.InjuryRefHeader,
                        CreatedBy = App.CurrentUser.UserId
                    });
                }
                foreach (var site in AnatomicalSites.Where(x => x.IsSelected))
                {
                    LstRef.Add(new InjuryTreatmentRefXref
                    {
                        InjuryTreatmentId = 0,
                        InjuryRefDetailId = site.InjuryRefDetailId,
                        InjuryRefHeader = site.InjuryRefHeader,
                        CreatedBy = App.CurrentUser.UserId
                    });
                }

                treatment.TreatmentReferences = LstRef;
                treatment.ModifiedBy = App.CurrentUser.UserId;
                treatment.AthleteId = _student.ID;
                treatment.SportId = SelectedSport.ID;
                treatment.InjuryId = NewInjuryID;
                // Guardian messaging and two-way communication are all switched off for this
                // record.
                treatment.twoWayMessengerXref = new TwoWayMessengerXref
                {
                    NoteToGuardiansMessage = string.Empty,
                    EnableTwoWayCommunication = false,
                    IsMessageThreadClosed = false,
                    NoteToGuardians = false,
                    AttachTheInjuryPdfOverview = false
                };

                string requestText = Newtonsoft.Json.JsonConvert.SerializeObject(treatment);
                dynamic result = await AthleteApiCallCoach.Get().SaveInjuryTreatment(requestText);
                if (result != null)
                {
                    // A non-null reply replaces the locally built record, so the caller gets the
                    // server's saved copy; a null reply returns the unsaved record with zero and
                    // empty ids.
                    treatment = Newtonsoft.Json.JsonConvert.DeserializeObject<InjuryTreatment>(RalriVio.Helpers.CommonHelper.ConvertToString(result));
                }

                return treatment;

            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, $"{NewRelicConstant.NEW_INJURY_PAGEMODEL}{NewRelicConstant.DOT}{NewRelicConstant.SAVE_TREATMENT}");
                return new InjuryTreatment();
            }
        }
    }
}
