using System;
using System.Collections.ObjectModel;
using System.Linq;
using Newtonsoft.Json;
using LorvaRel.Objects;
using RalriVio.CoachApiCall;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using RalriVio.Models;
using RalriVio.PageModels.Coach;
using RalriVio.PageModels.Shared;
using RalriVio.Pages.Coach;
namespace RalriVio.PageModels.Emr.Injury;

public partial class EMRNewInjuryOverviewPageModel : BasePageModel
{
    public async Task GetMedicalNotes()
    {
        ShowActivity = true;
        try
        {
            var apiResult = await ChatApiCallCoach.Get().GetChat(CommonHelper.ConvertToString(_injuryInfo.ChatId), CommonHelper.ConvertToString(_injuryInfo.districtId));
            Chat returnResult = JsonConvert.DeserializeObject<Chat>(CommonHelper.ConvertToString(apiResult));
            MedicalNotesItemSource = new ObservableCollection<MedNote>();
            // Messages are round-tripped through JSON to turn the chat's message list into MedNote
            // items; the assignment on the line above is replaced at once.
            MedicalNotesItemSource = JsonConvert.DeserializeObject<ObservableCollection<MedNote>>(JsonConvert.SerializeObject(returnResult.Messages));
            RecalculateMedNoteLVHeight();
        }
        catch (Exception e)
        {
            // The activity flag is cleared only on failure; the success path leaves it set.
            ShowActivity = false;
            HideLoading();
            App.GlobalLog(e, NewRelicConstant.EMR_NEW_INJURY_OVERVIEW_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_MEDICAL_NOTES);
        }
    }
    public void RecalculateMedNoteLVHeight()
    {
        // The loop and the property changes run on the main thread because they touch bound
        // collections; the returned task is not awaited, so callers continue before the heights
        // are set.
        MainThread.InvokeOnMainThreadAsync(() =>
        {
            double availableHeightUsage = 0;

            foreach (var item in MedicalNotesItemSource)
            {
                double CustomCalculatedHeight = 0;
                if (!string.IsNullOrEmpty(item.MessageText))
                {
                    int characterLimitPerLine = 40;
                    // Rows are sized by character count, not by measured text: 40 characters per
                    // line at 30 units per line, so a 95-character note takes ceil(95/40) = 3
                    // lines = 90. An empty or null note gets 0.
                    CustomCalculatedHeight = CommonHelper.ConvertToInteger(Math.Ceiling(item.MessageText.Length * 1.0 / characterLimitPerLine)) * 30;
                }
                item.RowHeight = CustomCalculatedHeight;

                // Each row adds its full height plus 10 of spacing, so three rows of full height
                // 90 give a list height of 300.
                availableHeightUsage += item.FullRowHeight + 10;
            }

            MedicalNoteLVHeight = availableHeightUsage;

            onPropChange(nameof(MedicalNotesItemSource));
            return;
        });
    }
    public async Task<bool> SaveNewMedicalNotes(MedNote e)
    {
        try
        {
            var messages = new ObservableCollection<MedNote>();
            messages.Add(e);
            var request = new { messages = messages, districtId = Convert.ToString(_injuryInfo.districtId) };
            var data = JsonConvert.SerializeObject(request);
            var apiResult = await ChatApiCallCoach.Get().UpdateMedicalNotes(data);

            // Only a response equal to "Error" counts as failure; any other result, including
            // empty, is treated as saved.
            if (CommonHelper.AreStringsEqual(CommonHelper.ConvertDynamicToString(apiResult), "Error"))
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        catch (Exception ex)
        {
            App.GlobalLog(ex, NewRelicConstant.EMR_NEW_INJURY_OVERVIEW_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.SAVE_MEDICAL_NOTES);
            return false;
        }
    }
    public double CoachNoteLVHeight
    {
        get { return _coachNoteLVHeight; }
        set
        {
            // The setter stores the value plus 15, so reading back gives more than was assigned;
            // assigning 200 yields 215, and repeated get-then-set grows the height by 15 each
            // time.
            _coachNoteLVHeight = value + 15;
            onPropChange(nameof(CoachNoteLVHeight));
        }
    }
    public void RecalculateCoachNoteLVHeight()
    {
        MainThread.InvokeOnMainThreadAsync(() =>
        {
            double availableHeightUsage = 0;

            foreach (var item in CoachNotesItemSource)
            {
                double CustomCalculatedHeight = 0;
                if (!string.IsNullOrEmpty(item.CoachNote_2Way))
                {
                    int characterLimitPerLine = 40;
                    // Same sizing rule as medical notes: 40 characters per line, 30 per line, 0
                    // for an empty note.
                    CustomCalculatedHeight = CommonHelper.ConvertToInteger(Math.Ceiling(item.CoachNote_2Way.Length * 1.0 / characterLimitPerLine)) * 30;
                }
                item.RowHeight = CustomCalculatedHeight;

                availableHeightUsage += item.FullRowHeight + 10;
            }

            // Goes through the CoachNoteLVHeight setter, which adds 15 to this total.
            CoachNoteLVHeight = availableHeightUsage;

            onPropChange(nameof(CoachNotesItemSource));

            return;
        });
    }


    public ObservableCollection<Models.CoachNote> CoachNotesItemSource
    {
        get { return _coachNotesItemSource; }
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
            var temp = new ObservableCollection<Models.CoachNote>();
            var apiResult = await AthleteApiCallCoach.Get().GetInjuryNotes(CommonHelper.ConvertToString(_injuryInfo.InjuryID), CommonHelper.ConvertToString(_injuryInfo.districtId));
            if (apiResult != null)
            {
                // A null result from the deserializer for an empty body would throw here and land
                // in the catch, leaving the previous list in place.
                foreach (var item in JsonConvert.DeserializeObject<List<Models.CoachNote>>(CommonHelper.ConvertToString(apiResult)))
                {
                    temp.Add(item);
                }
                CoachNotesItemSource = temp;
            }
            else
            {
                // An empty collection, rather than null, lets the view show its no-data label and
                // keeps the height loop from failing.
                CoachNotesItemSource = new ObservableCollection<Models.CoachNote>(); //to show no data label
            }
            RecalculateCoachNoteLVHeight();
        }
        catch
        (Exception e)
        {
            HideLoading();
            App.GlobalLog(e, NewRelicConstant.EMR_NEW_INJURY_OVERVIEW_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_COACH_NOTES);

        }
    }

    public Command EditCoachNotesCommand => _editCoachNotesCommand ?? (_editCoachNotesCommand = new Command(EditCoacheNotesTapHandler));


    private async void EditCoacheNotesTapHandler(object e)
    {
        try
        {
            // A tap argument that is not a CoachNote becomes null, and the UserId read then throws
            // into the catch, so nothing opens.
            var coachNote = e as Models.CoachNote;
            int[] userTypeAuthority = { (int)UserTypes.Coach, (int)UserTypes.AthleticsMedicalStaff, (int)UserTypes.PhysicalTherapist, (int)UserTypes.PhysicianAssistant, (int)UserTypes.StrengthCoach, (int)UserTypes.ClubManager, (int)UserTypes.SportTherapist };
            // Editing is allowed for the note's author or when either the athletics or the FA user
            // type is in the permitted list; everyone else gets a notice instead of the editor.
            if (coachNote.UserId == App.CurrentUser.UserId || userTypeAuthority.Contains(App.CurrentUser.UserTypeIdAthletics) || userTypeAuthority.Contains(App.CurrentUser.UserTypeIdFA))
            {
                var editCoachNotePageModel = new EditNotePopupPageModel(coachNote);
                var editCoachNotesPopup = new EditNotePopup() { BindingContext = editCoachNotePageModel, };
                await Navigation.PushModalAsync(editCoachNotesPopup);

            }
            else
            {
                SimpleAlert(AppResources.OnlyTheCreatorOfThisNoteCanModify);
            }
        }
        catch (Exception ex)
        {
            App.GlobalLog(ex, NewRelicConstant.EMR_NEW_INJURY_OVERVIEW_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.EDIT_COACH_NOTES_TAP_HANDLER);
        }
    }
    public async Task<bool> SaveCoachesNotes(Models.CoachNote e)
    {
        bool returnBool;
        var note = e;
        try
        {
            var notes = new ObservableCollection<InjuryNote>();
            // The note is stamped with the current time, current user and this injury before
            // sending, overwriting whatever the caller set on those fields.
            note.NoteDate = DateTime.Now;
            note.UserId = App.CurrentUser.UserId;
            note.InjuryId = _injuryInfo.InjuryID;
            notes.Add(note);
            var request = new { notes = notes, districtId = CommonHelper.ConvertToString(_injuryInfo.districtId) };
            var data = JsonConvert.SerializeObject(request);

            var apiResult = await AthleteApiCallCoach.Get().UpdateInjuryNotes(data);
            // Same rule as medical notes: only an "Error" response means the save failed.
            if (CommonHelper.AreStringsEqual(CommonHelper.ConvertDynamicToString(apiResult), "Error"))
            {
                returnBool = false;
            }
            else
            {
                returnBool = true;
            }
            return returnBool;
        }
        catch (Exception ex)
        {
            App.GlobalLog(ex, NewRelicConstant.EMR_NEW_INJURY_OVERVIEW_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.SAVE_COACH_NOTES); return false;
        }
    }


    public bool InjuryMessagesVisible
    {
        get { return _injuryMessagesVisible; }
        set
        {
            _injuryMessagesVisible = value;
            onPropChange(nameof(InjuryMessagesVisible));
        }
    }

    public ObservableCollection<ChatHistoryCell> ChatHistoryItemsource { get; set; }


    public ObservableCollection<ChatHistoryCell> FilteredItemsource
    {
        get { return _FilteredItemsource; }
        set
        {
            _FilteredItemsource = value;
            onPropChange(nameof(FilteredItemsource));
        }
    }

    public ChatHistoryCell SelectedChat
    {
        get { return _selectedChat; }
        set
        {
            _selectedChat = value;
            onPropChange(nameof(SelectedChat));
        }
    }
}
