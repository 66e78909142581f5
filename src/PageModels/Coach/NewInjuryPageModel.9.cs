using System.Collections.ObjectModel;
using Newtonsoft.Json;
using LorvaRel.Objects;
using LorvaRel.Objects.Enums;
using RalriVio.CoachApiCall;
using RalriVio.Enums;
using RalriVio.Helpers;
using RalriVio.Models;
using RalriVio.PageModels.Shared;

namespace RalriVio.PageModels.Coach;

public partial class NewInjuryPageModel : BasePageModel
{
    /// <summary>
    /// Returns true only when the server echoes back a message with a non-empty ChatMessageId;
    /// offline, a null response and any exception all give false.
    /// </summary>
    public async Task<bool> SendMedicalNoteMessageAsync(Guid ChatID, Guid districtId)
    {
        try
        {
            if (await IsInternetAvailableAsync() == false)
            {
                return false;
            }

            ChatMessage CM = new ChatMessage()
            {
                ChatId = ChatID,
                CreatedByRecipientId = App.CurrentUser.UserGuid,
                MessageText = MedicalNoteEntry,
                MessageType = ChatMessageType.MedicalInjury,
                CreatedByRecipientType = App.CurrentAppMode == AppMode.Coach ? ChatRecipientType.Coach : ChatRecipientType.IndrAthlete,
            };
            dynamic chatMessageRequest = new { ChatMessage = CM, DistrictId = districtId };
            dynamic Result = await ChatApiCallCoach.Get().ChangeChatMessage(JsonConvert.SerializeObject(chatMessageRequest));

            if (Result != null)
            {
                ChatMessage savedMessage = JsonConvert.DeserializeObject<ChatMessage>(CommonHelper.ConvertToString(Result));
                // An id equal to Guid.Empty means the server answered without saving the message,
                // so it counts as a failure.
                return !CommonHelper.AreStringsEqual(CommonHelper.ConvertToString(savedMessage.ChatMessageId), CommonHelper.ConvertToString(Guid.Empty));
            }

            return false;
        }
        catch (Exception exp)
        {
            App.GlobalLog(exp, NewRelicConstant.NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.SEND_MEDICAL_NOTE_MESSAGE_ASYNC);
            return false;
        }
    }

    /// <summary>
    /// Offline or on a null response the current ReferredLocation list stays as it was.
    /// </summary>
    private async Task GetReferredLocationsAsync()
    {
        try
        {
            if (await IsInternetAvailableAsync() == false)
            {
                return;
            }

            dynamic Returned = await AthleteApiCallCoach.Get().FacilityReferrals(CommonHelper.ConvertToString(App.DistrictGuid));
            if (Returned != null)
            {
                IEnumerable<IDValuePairForCB> referredLocations = JsonConvert.DeserializeObject<IEnumerable<IDValuePairForCB>>(CommonHelper.ConvertToString(Returned));
                ReferredLocation = new ObservableCollection<IDValuePairForCB>(referredLocations);

                // Marking only happens for an existing injury that has at least one referral; a
                // null injury compares as false and skips it.
                if (_existingInjury?.FacilityReferrals.Count() > 0)
                {
                    foreach (var fr in _existingInjury.FacilityReferrals)
                    {
                        // First throws if a saved referral id is not in the district's list; the
                        // catch below then logs it and the selection summary is left unset.
                        ReferredLocation.First(x => x.ID == fr.FacilityReferralId).IsSelected = true;
                    }
                    // The summary is built after every saved referral is flagged, so it covers all
                    // of them.
                    SelectedReferredLocation = buildSelectedCheckboxesFromSourceAsString(ReferredLocation);
                    SelectedReferredLocationTextColor = CommonHelper.AreStringsEqual(SelectedReferredLocation, Constants.CLICK_TO_SELECT) ? AppColors.DISABLE_GRAY_COLOR : AppColors.BLACK_COLOR;
                    SelectedReferredLocationRowHeight = 30.0;
                    SelectedReferredLocationIsNotVisible = false;
                }
            }
        }
        catch (Exception exp)
        {
            App.GlobalLog(exp, NewRelicConstant.NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_REFERRED_LOCATIONS);
        }
    }
}
