using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Maui.Controls;
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Acr.UserDialogs;
using LorvaRel.Objects;
using RalriVio.CoachApiCall;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using RalriVio.Models;
using RalriVio.Pages.Coach;
using RalriVio.PageModels.Shared;
using System.Text.Json;

namespace RalriVio.PageModels.Coach
{
    public partial class NewInjuryOverviewPageModel : BasePageModel
    {
        public bool CanEditTreatment
        {
            get => _canEditTreatment;
            set
            {
                _canEditTreatment = value;
                onPropChange(nameof(CanEditTreatment));
            }
        }

        public Command EditTreatmentCommand => _editTreatmentCommand ?? (_editTreatmentCommand = new Command(
            (e) =>
            {
                EditTreatmentTapHandler(e);
            }));
        async void EditTreatmentTapHandler(object e)
        {
            try
            {
                if (CanEditTreatment)
                {
                    // The tapped parameter is the treatment id; it is stored app-wide so the
                    // lookup below and the next page use the same value.
                    App.SelectedInjuryTreatmentId = CommonHelper.ConvertToInteger(e);
                    // The channel is set before navigating so the treatment page can report back;
                    // a true BoolVal reloads the treatment list when the edit is saved.
                    App.CrossCom = new CrossComChannel("AddTreatmentPageModel", "TreatmentAddEdit", args =>
                    {
                        if ((args[0] as MessageModel).BoolVal) { GetAllTreatments(); }
                    });
                    // FirstOrDefault returns null when the tapped id is not in Treatments, and the
                    // next line then throws into the catch below, so nothing opens.
                    var selectedTreatment = Treatments.FirstOrDefault(t => t.InjuryTreatmentId == App.SelectedInjuryTreatmentId);
                    // A treatment with InjuryId 0 is treated as the edit case; the id itself is
                    // still passed as the third package item.
                    var editMode = selectedTreatment.InjuryId == 0;
                    // The receiving page reads this list by position: edit flag, injury summary,
                    // then the treatment's InjuryId, so the order must be kept.
                    var injuryParams = new List<object>() { editMode };
                    var injury = new InjuryMini() { ID = _injuryInfo.InjuryID, Value = _injuryInfo.ChiefComplaint, SportID = _injuryInfo.SportID };
                    injuryParams.Add(injury);
                    injuryParams.Add(selectedTreatment.InjuryId);
                    App.PkgDelivery = new PackageDelivery("NewInjuryOverviewPageModel", "AddTreatmentPageModel", injuryParams);
                    var model = new AddTreatmentPageModel(false);
                    var page = new AddTreatmentPage() { BindingContext = model };
                    await Push(page);
                }
                else
                {
                    SimpleAlert(AppResources.YouDontHaveAccessToEditTreatment);
                }


            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.NEW_INJURY_OVERVIEW_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.EDIT_TREATMENT_TAP_HANDLER);
            }
        }


        #region InjuryNote
        public bool InjuryNotesVisible
        {
            get => _injuryNotesVisible;
            set
            {
                _injuryNotesVisible = value;
                onPropChange(nameof(InjuryNotesVisible));
            }
        }
        public string InjuryNotesArrowImg
        {
            get => _injuryNotesArrowImg;
            set
            {
                _injuryNotesArrowImg = value;
                onPropChange(nameof(InjuryNotesArrowImg));
            }
        }
        public Command AddInjuryNotesCommand => _addInjuryNotesCommand ?? (_addInjuryNotesCommand = new Command(
            async (e) =>
            {
                // A null note opens the popup to create a new note rather than edit one.
                var model = new EditNotePopupPageModel(null);
                var page = new EditNotePopup() { BindingContext = model };
                await Navigation.PushModalAsync(page);
            }));

        #endregion

        #region Medical notes
        public ObservableCollection<MedNote> MedicalNotesItemSource
        {
            get => _medicalNotesItemSource;
            set
            {
                _medicalNotesItemSource = value;
                onPropChange(nameof(MedicalNotesItemSource));
                onPropChange(nameof(MedicalNoteHeight));
            }
        }
        
        public string MedicalNotesSaveEditImg
        {
            get => _medicalNotesSaveEditImg;
            set
            {
                _medicalNotesSaveEditImg = value;
                onPropChange(nameof(MedicalNotesSaveEditImg));
            }
        }
        public bool IsMedicalNotesReadOnly
        {
            get => _isMedicalNotesReadOnly;
            set
            {
                _isMedicalNotesReadOnly = value;
                onPropChange(nameof(IsMedicalNotesReadOnly));
            }
        }

        public Command EditMedicalNotesCommand => _editMedicalNotesCommand ?? (_editMedicalNotesCommand = new Command(
            (e) =>
            {
                EditMedicalNotesTapHandler(e);
            }));
        async Task EditMedicalNotesTapHandler(object e)
        {
            // A non-MedNote parameter makes cl null and the next line throws; unlike the coach
            // handler there is no try/catch here, and the command discards the task, so the
            // exception is not logged.
            var cl = e as MedNote;
            // Authorship is matched on the recipient guid, not on UserId as coach notes are, so a
            // medical note can only be opened by the user who created it.
            if (cl.CreatedByRecipientId != App.CurrentUser.UserGuid)
            {
                SimpleAlert(AppResources.OnlyTheCreatorOfThisNoteCanModify);
            }
            else
            {
                var model = new EditNotePopupPageModel(cl);
                var page = new EditNotePopup() { BindingContext = model };
                await Navigation.PushModalAsync(page);
            }
        }

        public double MedicalNoteLVHeight
        {
            get => _medicalNoteLVHeight;
            set
            {
                // The stored value is always 15 more than what was assigned, so reading and
                // assigning back adds 15 again.
                _medicalNoteLVHeight = value + 15;
                onPropChange(nameof(MedicalNoteLVHeight));
            }
        }
        public async Task GetMedicalNotes()
        {           
            ShowActivity = true;
            try
            {
                var medRes = await ChatApiCallCoach.Get().GetChat(CommonHelper.ConvertToString(_injuryInfo.ChatId), CommonHelper.ConvertToString(_injuryInfo.districtId));
                var chat = JsonConvert.DeserializeObject<Chat>(CommonHelper.ConvertToString(medRes));
                // Messages is round-tripped through JSON to turn the chat's message type into
                // MedNote items.
                MedicalNotesItemSource = JsonConvert.DeserializeObject<ObservableCollection<MedNote>>(JsonConvert.SerializeObject(chat.Messages));
                // Only reached after a successful load; on failure the spinner is cleared in the
                // catch instead.
                RecalculateMedNoteLVHeight();
            }
            catch (Exception ex)
            {
                ShowActivity = false;
                HideLoading();
                App.GlobalLog(ex, NewRelicConstant.NEW_INJURY_OVERVIEW_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_MEDICAL_NOTES);
            }
        }

        public void RecalculateMedNoteLVHeight()
        {
            // Runs on the main thread because it changes bound row heights and the list height;
            // callers return before the totals are applied.
            Device.BeginInvokeOnMainThread(() =>
            {
                double total = RemoveHeight;
                foreach (var item in MedicalNotesItemSource)
                {
                    // Empty or null text keeps the RemoveHeight default instead of zero rows.
                    double rowHeight = RemoveHeight;

                    if (!string.IsNullOrEmpty(item.MessageText))
                    {
                        var text = item.MessageText;
                        int characterInOneRow = 40;
                        // Length is spread over 40 characters per row and rounded up, e.g. 81
                        // characters gives 3 rows, so a 3 * NoteSingleRowHeight row.
                        var row = (int)Math.Ceiling((text.Length * 1.0) / characterInOneRow);
                        rowHeight = row * NoteSingleRowHeight;
                    }
                    item.RowHeight = rowHeight;
                    // The running total starts at RemoveHeight and adds each item's full row
                    // height plus ExtraHeight, so an empty list still yields RemoveHeight.
                    total = total + item.FullRowHeight + ExtraHeight;
                }
                MedicalNoteLVHeight = total;
                onPropChange(nameof(MedicalNotesItemSource));
            });
        }
        #endregion

        public async Task<bool> SaveNewMedicalNotes(MedNote e)
        {
            ShowLoading();
            try
            {
                // The icon follows whether the description was empty before saving, save2 for
                // empty and edit2 otherwise.
                MedicalNotesSaveEditImg = string.IsNullOrEmpty(e.MedicalNoteDesc) ? "save2" : "edit2";
                var response = await MessageApiCall.Get().ModifyMessage(e);
                // A null response counts as a failed save, like false, and leaves the list
                // unchanged.
                if (response == null) { HideLoading(); return false; }

                if ((bool)response)
                {
                    // The created and modified times are each read as milliseconds and split into
                    // hours, minutes and seconds, e.g. 3 723 000 ms gives "1:2:3"; the parts are
                    // not zero-padded.
                    NativeDateCreator.SetDate(e.DateCreated);
                    var cTime = NativeDateCreator.getTime();
                    NativeDateCreator.SetDate(e.DateModified);
                    var mTime = NativeDateCreator.getTime();
                    // The % 24 keeps only the time of day when the value spans more than a day.
                    var hours = (cTime / (1000 * 60 * 60)) % 24;
                    var minutes = (cTime / (1000 * 60)) % 60;
                    var seconds = (cTime / 1000) % 60;
                    string timeToServer = hours + ":" + minutes + ":" + seconds;

                    hours = (mTime / (1000 * 60 * 60)) % 24;
                    minutes = (mTime / (1000 * 60)) % 60;
                    seconds = (mTime / 1000) % 60;
                    string timeModifiedToServer = hours + ":" + minutes + ":" + seconds;
                    var messageDate = e.DateCreated.ToString("yyyy-MM-dd");
                    var modifDate = e.DateModified.ToString("yyyy-MM-dd");
                    var message = new Message
                    {
                        CreatedByRecipientId = App.CurrentUser.UserGuid,
                        MessageDate = messageDate + " " + timeToServer,
                        MessageDateModified = modifDate + " " + timeModifiedToServer,
                        MessageId = CommonHelper.ConvertToString(e.MessageId),
                        MessageText = e.MessageText,
                        MessageType = 3

                    };
                    var MessageID = CommonHelper.ConvertToString(e.MessageId);
                    var MessageDate = NativeDateCreator.ConvertToDate(CommonHelper.ConvertToString(e.DateCreated));
                    var MessageDateModified = NativeDateCreator.ConvertToDate(CommonHelper.ConvertToString(e.DateModified));
                    var RecipientID = CommonHelper.ConvertToString(App.CurrentUser.UserGuid);
                    var messageText = e.MessageText;
                    // The note is also kept in the local chat store, keyed by message id, after
                    // the server accepts it.
                    AppConstant.HELPERCHAT.SaveMessages(MessageID, MessageDate, MessageDateModified, CommonHelper.ConvertToString(e.MessageType), RecipientID, messageText);
                    // New notes are appended; an existing one is found by MessageId and updated in
                    // place, and if it is not in the list the null match throws into the catch and
                    // false is returned.
                    if (e.IsNew)
                    {
                        _medicalNotesItemSource.Add(e);
                    }
                    else
                    {
                        var mvm = _medicalNotesItemSource.FirstOrDefault(m => m.MessageId == e.MessageId);
                        mvm.DateModified = e.DateModified;
                        mvm.MessageText = e.MessageText;
                    }
                    // Locks the medical notes again and resizes the list for the changed text.
                    IsMedicalNotesReadOnly = true;
                    RecalculateMedNoteLVHeight();
                    HideLoading();
                    return true;
                }

                HideLoading();
                return false;
            }
            catch (Exception ex)
            {
                HideLoading();
                App.GlobalLog(ex, NewRelicConstant.NEW_INJURY_OVERVIEW_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.SAVE_NEW_MEDICAL_NOTES);
                return false;
            }
        }

        public double CoachNoteLVHeight
        {
            get => _coachNoteLVHeight;
            set
            {
                // As with the medical list, the assigned total is stored with
                // AdjustCoachNoteHeight added.
                _coachNoteLVHeight = value + AdjustCoachNoteHeight;
                onPropChange(nameof(CoachNoteLVHeight));
            }
        }

        public void RecalculateCoachNoteLVHeight()
        {
            try
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    double total = RemoveHeight;
                    foreach (var item in CoachNotesItemSource)
                    {
                        double rowHeight = RemoveHeight;

                        if (!string.IsNullOrEmpty(item.CoachNote_2Way))
                        {
                            var text = item.CoachNote_2Way;
                            int characterInOneRow = 40;
                            var row = (int)Math.Ceiling((text.Length * 1.0) / characterInOneRow);
                            rowHeight = row * NoteSingleRowHeight;
                        }
                        item.RowHeight = rowHeight;
                        total = total + item.FullRowHeight + ExtraHeight;
                    }
                    CoachNoteLVHeight = total;
                    onPropChange(nameof(CoachNotesItemSource));
                });
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.NEW_INJURY_OVERVIEW_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.RECALCULATE_COACH_NOTE_LV_HEIGHT);
            }
        }

        public ObservableCollection<CoachNote> CoachNotesItemSource
        {
            get => _coachNotesItemSource;
            set
            {
                _coachNotesItemSource = value;
                onPropChange(nameof(CoachNotesItemSource));
                onPropChange(nameof(CoachNoteHeight));
            }
        }

        public async Task GetCoachNotes()
        {
            try
            {
                var temp = new ObservableCollection<CoachNote>();
                var response = await AthleteApiCallCoach.Get().GetInjuryNotes(CommonHelper.ConvertToString(_injuryInfo.InjuryID), CommonHelper.ConvertToString(_injuryInfo.districtId));
                // A null response shows an empty list instead of keeping the old notes.
                if (response != null)
                {
                    foreach (CoachNote coachNote in JsonConvert.DeserializeObject<List<CoachNote>>(CommonHelper.ConvertToString(response)))
                    {
                        temp.Add(coachNote);
                    }
                    CoachNotesItemSource = temp;
                }
                else
                {
                    CoachNotesItemSource = new ObservableCollection<CoachNote>();
                }
                // Runs for both branches so the list height matches the new contents, including
                // the empty case.
                RecalculateCoachNoteLVHeight();
            }
            catch (Exception ex)
            {
                HideLoading();
                App.GlobalLog(ex, NewRelicConstant.NEW_INJURY_OVERVIEW_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_COACH_NOTES);
            }
        }

        public Command EditCoachNotesCommand => _editCoachNotesCommand ?? (_editCoachNotesCommand = new Command(
            (e) =>
            {
                EditCoacheNotesTapHandler(e);
            }));
        async void EditCoacheNotesTapHandler(object e)
        {
            try
            {
                var cl = e as CoachNote;
                // Users of these type ids may edit any coach note, not only their own; the note's
                // author may always edit it. Either the athletics or the FA user type qualifies.
                var accessibleUserTypes = new int[] { 20, 14587, 16, 8469, 14674, 14212, 14213 };
                // A null cast (the parameter not being a CoachNote) throws here and is only
                // logged, so no popup and no alert are shown.
                if (cl.UserId == App.CurrentUser.UserId || accessibleUserTypes.Contains(App.CurrentUser.UserTypeIdAthletics) || accessibleUserTypes.Contains(App.CurrentUser.UserTypeIdFA))
                {
                    var model = new EditNotePopupPageModel(cl);
                    var page = new EditNotePopup() { BindingContext = model };
                    await Navigation.PushModalAsync(page);
                }
                else
                {
                    SimpleAlert(AppResources.OnlyTheCreatorOfThisNoteCanModify);
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.NEW_INJURY_OVERVIEW_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.EDIT_COACH_NOTES_TAP_HANDLER);
            }

        }
    }
}
