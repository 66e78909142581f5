using Acr.UserDialogs;
using Newtonsoft.Json;
using LorvaRel.Objects;
using RalriVio.CoachApiCall;
using RalriVio.Helpers;
using RalriVio.Models;
using RalriVio.Models.APIModel;
using RalriVio.PageModels.Coach;
using RalriVio.PageModels.Shared;
using RalriVio.Views.Coach;
using System;
using System.Collections.Generic;
using System.Linq;
using static System.Net.Mime.MediaTypeNames;
using ConfigurationConstants = RalriVio.Helpers.Constants.CoachConstants.ConfigurationConstants;
using InjuryConstants = RalriVio.Views.Emr.InjuryConstants;
using TherapistConstants = RalriVio.Helpers.Constants.CoachConstants.Therapist;

namespace RalriVio.PageModels.Emr.Injury
{
    public partial class EMRNewInjuryPageModel : BasePageModel
    {
        #region Methods

        private async Task AttachInjuryToChatAndNavigateBackToChatScreen(Guid injuryId)
        {
            try
            {
                // With no connection it returns without saving or leaving, so the user stays on
                // this page.
                if (!await IsInternetAvailableAsync())
                    return;
                ShowLoading();
                // This takes the last ChatPage on this page's stack, the same page that is
                // returned to below. The cast is forced non-null, so a missing chat page surfaces
                // as an exception that the catch logs.
                var lastChatPageVM = (Navigation.NavigationStack.Where(x => x.GetType().Name.AreStringsEqual("ChatPage")).LastOrDefault().BindingContext as ChatPageModel)!;

                var response = await ChatApiCallCoach.Get().AttachInjuryToGeneralChat(lastChatPageVM.ChatID, injuryId.ConvertToString(), App.CurrentUser.UserGuid.ConvertToString(), _student.AthleteGuid.ConvertToString(), HaveParentalConsent.ConvertToString());

                // When the call returns null, the chat gets an empty student record instead of
                // keeping the old one.
                var jsonResponse = response is not null ? JsonConvert.DeserializeObject<AthleteAndInjuryMini>(CommonHelper.ConvertToString(response)) : new AthleteAndInjuryMini();

                lastChatPageVM.StudentInfo = jsonResponse;
                lastChatPageVM._haveParentalConsent = HaveParentalConsent;
                // The chat is updated before the pages are removed, so the student bubble is
                // already current when the chat becomes visible.
                lastChatPageVM.RefreshStudentBubleThing();

                // The indexes are computed on the main page's stack but the pages are removed
                // through this page's Navigation. This holds only while both refer to the same
                // stack.
                var currentNavigationStack = Microsoft.Maui.Controls.Application.Current!.MainPage!.Navigation.NavigationStack;
                var chatPageIndexes = new List<int>();

                for (int i = 0; i < currentNavigationStack.Count; i++)
                {
                    if (currentNavigationStack[i].GetType().Name.AreStringsEqual("ChatPage"))
                    {
                        chatPageIndexes.Add(i);
                    }
                }

                // The indexes of every ChatPage are gathered and only the last is used, so the
                // nearest chat below the current page is the one returned to. Last() throws when
                // no ChatPage is on the stack, and the catch below then logs it without
                // navigating.
                int lastChatPageIndex = chatPageIndexes.Last() + 1;

                var pagesToRemove = new List<Page>();

                // This removes only the pages strictly between that chat page and the top page.
                // The top page (this one) stays so that Pop below animates from it straight back
                // to the chat. Example: with a stack of [Home, Chat, List, Detail, NewInjury],
                // List and Detail are removed and Pop returns to Chat.
                for (; lastChatPageIndex < currentNavigationStack.Count - 1; lastChatPageIndex++)
                {
                    pagesToRemove.Add(currentNavigationStack[lastChatPageIndex]);
                }

                foreach (var page in pagesToRemove)
                {
                    Navigation.RemovePage(page);
                }
                lastChatPageVM.StudentInfoStackHeight = lastChatPageVM.ShowStudentInfo ? StudentInfoStackMaxHeight : StudentInfoStackMinHeight;
                lastChatPageVM.StudentInfoFrameHeight = lastChatPageVM.ShowStudentInfo ? StudentInfoFrameMaxHeight : StudentInfoFrameMinHeight;
                lastChatPageVM.StudentInfoGridHeight = StudentInfoGridHeight;
                HideLoading();
                // The rate-app popup is enabled only after the injury is attached and the stack is
                // trimmed. Any exception above skips it.
                App.Settings.SetAppRatePopupShow(true);

                await Pop();
            }
            catch (Exception exc)
            {
                App.GlobalLog(exc, $"{NewRelicConstant.EMR_NEW_INJURY_PAGEMODEL}{NewRelicConstant.DOT}{NewRelicConstant.ATTACH_INJURY_TO_CHAT_AND_NAVIGATE_BACK_TO_CHAT_SCREEN}");
            }
        }
        #endregion

        #region Treatment PROPERTIES
        public GridLength TreatmentSectionRowHeight
        {
            get => _treatmentSectionRowHeight;
            set
            {
                _treatmentSectionRowHeight = value;
                onPropChange(nameof(TreatmentSectionRowHeight));
            }
        }

        public bool AddTreatmentSelected
        {
            get => _addTreatmentSelected;
            set
            {
                _addTreatmentSelected = value;
                onPropChange(nameof(AddTreatmentSelected));
                // Any change to the toggle clears the assessment text, so turning treatment off
                // and on again starts it blank.
                CurrentAssessment = string.Empty;

                // A list with a height above zero is open. These commands collapse the modality
                // list ("2") and the exercise list ("3") before the row is shown or hidden.
                if (ModalityLVHeight.Value > 0)
                    ArrowClickedCmd?.Execute("2");

                if (TherapeuticExerciseLVHeight.Value > 0)
                    ArrowClickedCmd?.Execute("3");

                if (value)
                {
                    IsOptionalTreatmentFieldsVisible = true;
                    TreatmentSectionRowHeight = GridLength.Auto;
                }
                else
                {
                    IsOptionalTreatmentFieldsVisible = false;
                    // A height of zero hides the treatment row completely. Auto lets it size to
                    // its fields.
                    TreatmentSectionRowHeight = 0d;
                }

                if (AddOrRemoveHeight != null) AddOrRemoveHeight();
            }
        }

        public string CurrentAssessment
        {
            get => _currentAssessment;
            set
            {
                _currentAssessment = value;
                onPropChange(nameof(CurrentAssessment));
            }
        }

        public DateTime TreatmentDate
        {
            get => _treatmentDate;
            set
            {
                _treatmentDate = value;
                onPropChange(nameof(TreatmentDate));
            }
        }

        public TimeSpan TreatmentTime
        {
            get => _treatmentTime;
            set
            {
                _treatmentTime = value;
                onPropChange(nameof(TreatmentTime));
            }
        }



        #endregion

        #region Treatment FUNCTIONS

        /// <summary>
        /// This builds one treatment for the newly saved injury and posts it. The caller always
        /// gets a non-null object: on no connection or any error it is an empty InjuryTreatmentPro,
        /// and the caller cannot tell that apart from a saved treatment except by its fields.
        /// </summary>
        private async Task<InjuryTreatmentPro> SaveTreatment(int NewInjuryID)
        {
            try
            {
                if (!await IsInternetAvailableAsync())
                    return new InjuryTreatmentPro();

                var medicalNote = new InjuryTreatmentNote();
                var transferNote = new InjuryTreatmentNote();
                var notes = new List<InjuryTreatmentNote>();

                var treatment = new InjuryTreatmentPro
                {
                    InjuryTreatmentId = 0,
                    EMR = (int)EMRType.UploadEMR,
                    InjuryTreatmentGuid = Guid.Empty,
                    TreatmentDate = new DateTimeOffset(TreatmentDate.Date + TreatmentTime, DateTimeOffset.Now.Offset),
                    CurrentAssessment = CurrentAssessment.ConvertToTrimString()
                };

                medicalNote.InjuryTreatmentNoteId = 0;
                medicalNote.Note = MedicalNoteEntry.ConvertToTrimString();
                medicalNote.NoteType = (int)NoteTypes.MedicalNote;

                // The transfer note is always sent, but empty. Only the medical note carries text
                // from this page.
                transferNote.InjuryTreatmentNoteId = 0;
                transferNote.Note = string.Empty;
                transferNote.NoteType = (int)NoteTypes.TransferNote;

                notes.Add(medicalNote);
                notes.Add(transferNote);

                treatment.Notes = notes;

                var treatmentReferences = new List<InjuryTreatmentRefXrefPro>();

                foreach (var modality in Modalities.Where(x => x.IsSelected))
                {
                    treatmentReferences.Add(new InjuryTreatmentRefXrefPro()
                    {
                        InjuryTreatmentId = 0,
                        InjuryRefDetailId = modality.InjuryRefDetailId,
                        InjuryRefHeader = modality.InjuryRefHeader,
                        CreatedBy = App.CurrentUser.UserId,
                        IntValue = modality.IntValue
                    });
                }

                foreach (var therapeuticExercise in TherapeuticExercises.Where(x => x.IsSelected))
                {
                    treatmentReferences.Add(new InjuryTreatmentRefXrefPro()
                    {
                        InjuryTreatmentId = 0,
                        InjuryRefDetailId = therapeuticExercise.InjuryRefDetailId,
                        InjuryRefHeader = therapeuticExercise.InjuryRefHeader,
                        CreatedBy = App.CurrentUser.UserId,
                        IntValue = therapeuticExercise.IntValue
                    });
                }

                // Sites and sub-sites are sent without IntValue. Only modalities and exercises
                // carry one.
                foreach (var anatomicalSite in AnatomicalSites.Where(x => x.IsSelected))
                {
                    treatmentReferences.Add(new InjuryTreatmentRefXrefPro()
                    {
                        InjuryTreatmentId = 0,
                        InjuryRefDetailId = anatomicalSite.InjuryRefDetailId,
                        InjuryRefHeader = anatomicalSite.InjuryRefHeader,
                        CreatedBy = App.CurrentUser.UserId,
                    });
                }
                foreach (var anatomicalSubSite in AnatomicalSubSites.Where(x => x.IsSelected))
                {
                    treatmentReferences.Add(new InjuryTreatmentRefXrefPro()
                    {
                        InjuryTreatmentId = 0,
                        InjuryRefDetailId = anatomicalSubSite.InjuryRefDetailId,
                        InjuryRefHeader = anatomicalSubSite.InjuryRefHeader,
                        CreatedBy = App.CurrentUser.UserId,
                    });
                }

                treatment.TreatmentReferences = treatmentReferences;
                treatment.ModifiedBy = App.CurrentUser.UserId;
                treatment.AthleteId = _student.ID;
                treatment.SportId = SelectedSport.ID;
                treatment.InjuryId = NewInjuryID;
                // The messenger data is sent fully switched off, so this save never notifies
                // guardians or opens a thread.
                treatment.twoWayMessengerXref = new TwoWayMessengerXref()
                {
                    NoteToGuardiansMessage = string.Empty,
                    EnableTwoWayCommunication = false,
                    IsMessageThreadClosed = false,
                    NoteToGuardians = false,
                    AttachTheInjuryPdfOverview = false,
                };
                var treatmentResponse = JsonConvert.SerializeObject(treatment);
                var response = await AthleteApiCallCoach.Get().SaveInjuryTreatment(treatmentResponse);


                // If the response is null, the locally built treatment is returned as it is,
                // without server-assigned ids.
                if (response is not null)
                    treatment = JsonConvert.DeserializeObject<InjuryTreatmentPro>(CommonHelper.ConvertToString(response));
                return treatment;
            }
            catch (Exception exc)
            {
                App.GlobalLog(exc, $"{NewRelicConstant.EMR_NEW_INJURY_PAGEMODEL}{NewRelicConstant.DOT}{NewRelicConstant.SAVE_TREATMENT}");
                return new InjuryTreatmentPro();
            }
        }


        #endregion
    }

}
