using System;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Web;
using Acr.UserDialogs;
using FFImageLoading.Maui;
using MvvmHelpers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LorvaRel.Objects;
using LorvaRel.Objects.Enums;
using RalriVio.CoachApiCall;
using RalriVio.Helpers;
using RalriVio.PageModels.Shared;

namespace RalriVio.PageModels.Emr.Injury
{
    /// <summary>
    /// Represents the page model for creating a new injury entry.
    /// </summary>
    public partial class EMRNewInjuryPageModel : BasePageModel
    {
        /// <summary>
        /// Returns true only when the note was posted and the server echoed back a saved message
        /// id; every other outcome, including offline or an exception, yields false.
        /// </summary>
        public async Task<bool> CreateMedicalNoteAsync(Guid ChatID, Guid districtId)
        {
            try
            {
                // Offline devices skip the call entirely and report false rather than queueing the
                // note.
                if (await IsInternetAvailableAsync())
                {
                    //Create a new chat message object
                    dynamic newMessage = new
                    {
                        ChatMessage = new ChatMessage
                        {
                            ChatId = ChatID,
                            CreatedByRecipientId = App.CurrentUser.UserGuid,
                            MessageText = MedicalNoteEntry,
                            MessageType = ChatMessageType.CreateInjury,
                            CreatedByRecipientType = App.CurrentAppMode == AppMode.Coach ? ChatRecipientType.Coach : ChatRecipientType.Athlete
                        },
                        DistrictId = districtId
                    };

                    // Convert the model to a JSON string and call the API
                    var response = await ChatApiCallCoach.Get().ChangeChatMessage(JsonConvert.SerializeObject(newMessage));

                    // Check if the response is null and handle error
                    if (response != null)
                    {
                        // The response is converted to a string before deserializing, so any
                        // non-null response type is parsed the same way.
                        ChatMessage chatMessageSaved = JsonConvert.DeserializeObject<ChatMessage>(CommonHelper.ConvertToString(response));
                        // The save counts as successful only when the server returns a
                        // ChatMessageId other than Guid.Empty; an all-empty id means the message
                        // was not stored.
                        return !CommonHelper.AreStringsEqual(CommonHelper.ConvertToString(chatMessageSaved.ChatMessageId), CommonHelper.ConvertToString(Guid.Empty));
                    }
                    return false;
                }
                else
                    return false;
            }
            catch (Exception EX)
            {
                // Errors are logged under the page model and method name, then swallowed so
                // callers get false instead of an exception.
                App.GlobalLog(EX, NewRelicConstant.EMR_NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.CREATE_MEDICAL_NOTE_ASYNC);
                return false;
            }
        }
    }
}
