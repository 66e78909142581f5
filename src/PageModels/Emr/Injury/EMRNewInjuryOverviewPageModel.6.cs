using CommunityToolkit.Mvvm.Input;
using Microsoft.VisualBasic;
using Microsoft.Maui.ApplicationModel;
using Newtonsoft.Json;
using LorvaRel.Objects;
using LorvaRel.Objects.Enums;
using RalriVio.CoachApiCall;
using RalriVio.CoachApiCall.CoachEndpoints;
using RalriVio.Models;
using RalriVio.PageModels.Shared;
using RalriVio.Views.Emr.Injury;
using RalriVio.Views.Shared;
using static Microsoft.Maui.ApplicationModel.Permissions;
using RalriVio.Helpers;
using Microsoft.AspNetCore.SignalR.Client;
using LorvaRel.Objects.SignalR;
using Microsoft.Maui.Controls;
using Injury = RalriVio.Models.CoachEMRModels.Injury;
using Microsoft.Maui.Controls.Shapes;
using System.Threading.Channels;
using Microsoft.Extensions.Primitives;
namespace RalriVio.PageModels.Emr.Injury
{
    public partial class EMRNewInjuryOverviewPageModel : BasePageModel
    {
        /// <summary>
        /// Saves a medical note as a message in the injury's chat and, for a new message, pushes it
        /// live to recipients. Returns false on a null response or any exception, never throws.
        /// </summary>
        async Task<bool> SaveChatMessageAndNotifyToRecipient(RalriVio.Models.MedNote chatMessage)
        {
            try
            {
                LorvaRel.Objects.ChatMessage chatMsg = new LorvaRel.Objects.ChatMessage
                {
                    ChatId = _injuryInfo.ChatId,
                    CreatedByRecipientId = App.CurrentUser.UserGuid,
                    MessageText = chatMessage.MessageText,
                    ChatMessageId = chatMessage.ChatMessageId,
                    MessageType = ChatMessageType.MedNote,
                    CreatedByRecipientType = App.CurrentAppMode == Enums.UserMode.Player
                                            ? ChatRecipientType.Player : ChatRecipientType.Coach,
                };

                // Anonymous payload sent as JSON; the flag marks the message as coming from a
                // medical note.
                dynamic payload = new { ChatMessageObj = chatMsg, DistrictId = CommonHelper.ConvertToString(_districtIdOfChat), IsChatMessageFromMedNote = true };

                bool isNewMessage = true;
                string endPoint = ChatEndPointCoach.CHAT_CREATE_CHAT_MESSAGE;
                // An empty ChatMessageId means the note has never been saved, so it is created;
                // any other id updates the existing message.
                if (chatMsg.ChatMessageId != Guid.Empty)
                {
                    endPoint = ChatEndPointCoach.CHAT_UPDATE_CHAT_MESSAGE;
                    isNewMessage = false;
                }

                var result = await (ChatApiCallCoach.Get().CreateAndUpdateChatMessage(endPoint, JsonConvert.SerializeObject(payload)));

                if (result != null)
                {
                    if (isNewMessage)
                    {
                        LorvaRel.Objects.ChatMessage convertedChatMessageObject = JsonConvert.DeserializeObject<LorvaRel.Objects.ChatMessage>(CommonHelper.ConvertToString(result));
                        // A new message counts as saved only when the returned ChatMessageId is
                        // not Guid.Empty.
                        bool isSaved = !CommonHelper.AreStringsEqual(CommonHelper.ConvertToString(convertedChatMessageObject.ChatMessageId),
                                                                CommonHelper.ConvertToString(Guid.Empty));
                        // Broadcasts are fire-and-forget and skipped when SignalR is null, so a
                        // failed push does not change the returned result.
                        if (convertedChatMessageObject.Payloads?.Count > 0)
                        {
                            foreach (BroadcastNewMessagePayload payloadItem in convertedChatMessageObject.Payloads)
                                _ = App.SignalR?.InvokeAsync(SignalRMessageHubEvent.BroadcastMessage, payloadItem);
                        }

                        return isSaved;
                    }
                    else
                    {
                        // An update reports success only when the response text is "true",
                        // compared case-insensitively.
                        return CommonHelper.ConvertToString(result).ToLower() == "true";
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Errors are logged under this page-model and save-note tag, and the caller gets
                // false.
                App.GlobalLog(ex,NewRelicConstant.EMR_NEW_INJURY_OVERVIEW_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.SAVE_NEW_MEDICAL_NOTES);
                return false;
            }
        }

    }
}
