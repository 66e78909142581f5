using Microsoft.Maui.Controls;
using Newtonsoft.Json;
using LorvaRel.Objects;
using LorvaRel.Objects.SignalR;
using LorvaRel.Objects.Enums;
using RalriVio.CoachApiCall;
using RalriVio.CoachApiCall.CoachEndpoints;
using RalriVio.Helpers;
using RalriVio.Models;
using RalriVio.PageModels.Shared;
using System;
using System.Threading.Tasks;
using static RalriVio.Common;

namespace RalriVio.PageModels.Coach;

public partial class NewInjuryOverviewPageModel : BasePageModel
{
    /// <summary>
    /// Saves a medical note as a chat message and reports whether the server accepted it; any
    /// exception is logged and yields false, so callers only ever see a bool.
    /// </summary>
    public async Task<bool> SaveMedicalNote(MedNote injuryNotes)
    {
        try
        {
            bool status;
            ChatMessage modelToSend = new ChatMessage()
            {
                ChatId = _injuryInfo.ChatId,
                CreatedByRecipientId = App.CurrentUser.UserGuid,
                MessageText = injuryNotes.MessageText,
                ChatMessageId = injuryNotes.ChatMessageId,
                MessageType = LorvaRel.Objects.Enums.ChatMessageType.MEDICALNOTES,
                CreatedByRecipientType = App.CurrentAppMode == AppOpenMode.COACH_MODE ? LorvaRel.Objects.Enums.ChatRecipientType.TrainingGroup : LorvaRel.Objects.Enums.ChatRecipientType.Athlete
            };

            dynamic requestData = new
            {
                chatMessage = modelToSend,
                districtId = CommonHelper.ConvertToString(_districtIdOfChat),
                isMedicalNote = true
            };

            bool isInsert = true;
            string endPointUrl = ChatEndPointCoach.CHAT_CREATE_CHAT_MESSAGE;
            // An empty ChatMessageId marks a new note and goes to the create endpoint; any other
            // id edits the existing message instead.
            if (modelToSend.ChatMessageId != Guid.Empty)
            {
                endPointUrl = ChatEndPointCoach.CHAT_UPDATE_CHAT_MESSAGE;
                isInsert = false;
            }

            dynamic result = await ChatApiCallCoach.Get().CreateAndUpdateChatMessage(endPointUrl, JsonConvert.SerializeObject(requestData));
            if (result != null)
            {
                if (isInsert)
                {
                    ChatMessage chatMessages = JsonConvert.DeserializeObject<ChatMessage>(CommonHelper.ConvertToString(result));
                    // A create counts as successful only when the returned message carries a
                    // non-empty id.
                    status = !CommonHelper.AreStringsEqual(CommonHelper.ConvertToString(chatMessages.ChatMessageId), CommonHelper.ConvertToString(Guid.Empty));

                    if (chatMessages.Payloads?.Count > 0)
                    {
                        foreach (BroadcastNewMessagePayload payload in chatMessages.Payloads)
                        {
                            // Broadcasts are not awaited, so a hub failure here does not change
                            // the returned status; with no SignalR connection nothing is sent.
                            App.SignalR?.InvokeAsync(SignalRMessageHubEvent.BroadcastNewMessage, payload);
                        }
                    }
                }
                else
                {
                    // The update endpoint replies with a boolean body; only "true", ignoring case
                    // and surrounding whitespace, counts as success.
                    status = CommonHelper.AreStringsEqual(CommonHelper.ConvertToLowerTrimString(result), "true");
                }
            }
            else
            {
                status = false;
            }

            return status;
        }
        catch (Exception ex)
        {
            App.GlobalLog(ex, NewRelicConstant.NEW_INJURY_OVERVIEW_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.SAVE_NEW_MEDICAL_NOTES);
            return false;
        }
    }
}
