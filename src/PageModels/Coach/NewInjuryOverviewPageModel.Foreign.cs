// Kept out of the build: this copy of SaveNewMedicalNotes saves through MessageApiCall,
// NativeDateCreator, AppConstant.HELPERCHAT and a Message model with other members, none of which
// exist in this project (they belong to another program). The page model saves medical notes as
// chat messages instead (SaveNewMedicalNotes in NewInjuryOverviewPageModel.cs).
namespace RalriVio.PageModels.Coach
{
    public partial class NewInjuryOverviewPageModel
    {
        /// <summary>
        /// Returns true only when the server call returns true and the note has been stored locally
        /// and placed in the list. A null or false response, or any exception, returns false, and
        /// every path hides the loading indicator.
        /// </summary>
        public async Task<bool> SaveNewMedicalNotes(MedNote e)
        {
            ShowLoading();
            try
            {
                // The icon is chosen from whether the note's description is empty, before the save
                // call is made.
                MedicalNotesSaveEditImg = string.IsNullOrEmpty(e.MedicalNoteDesc) ? "save2" : "edit2";
                var response = await MessageApiCall.Get().ModifyMessage(e);
                if (response == null) { HideLoading(); return false; }

                if ((bool)response)
                {
                    NativeDateCreator.SetDate(e.DateCreated);
                    var cTime = NativeDateCreator.getTime();
                    NativeDateCreator.SetDate(e.DateModified);
                    var mTime = NativeDateCreator.getTime();
                    // Time of day from the millisecond count, assuming integer division. For
                    // example, 45,296,000 gives hours 12, minutes 754 mod 60 = 34 and seconds
                    // 45,296 mod 60 = 56, so "12:34:56". The parts are not zero-padded, so 9
                    // minutes reads as "9".
                    var hours = (cTime / (1000 * 60 * 60)) % 24;
                    var minutes = (cTime / (1000 * 60)) % 60;
                    var seconds = (cTime / 1000) % 60;
                    string timeToServer = hours + ":" + minutes + ":" + seconds;

                    hours = (mTime / (1000 * 60 * 60)) % 24;
                    minutes = (mTime / (1000 * 60)) % 60;
                    seconds = (mTime / 1000) % 60;
                    string timeModifiedToServer = hours + ":" + minutes + ":" + seconds;
                    // The date and the computed time are joined with a space into one date-time
                    // string.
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
                    // The note is also stored locally, with every id passed as a string.
                    AppConstant.HELPERCHAT.SaveMessages(MessageID, MessageDate, MessageDateModified, CommonHelper.ConvertToString(e.MessageType), RecipientID, messageText);
                    // New notes are appended; existing ones are found by MessageId and their date
                    // and text are updated in place.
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
                    // After a save, the notes go back to read-only and the list height is
                    // recalculated for the changed contents.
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
    }
}
