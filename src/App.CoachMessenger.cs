/*
 * Opens a coach's message from a tapped notification, with one path for each messenger version.
 * The version two path requests the first page of the user's messages, looks for the one whose
 * NotificationId matches, flags it as coming from a notification and pushes the detail and reply
 * page. The version one path fetches the sent notifications and finds the matching one. It marks
 * that notification with status 1, copies it and its attachments into the shared static
 * PendingMessage, then pushes MessagePage on the main thread. Errors are logged under a per-method
 * key and the loading indicator is hidden.
 */
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Newtonsoft.Json;
using RalriVio.CoachApiCall.CoachEndpoints;
using RalriVio.Helpers;
using RalriVio.Models;
using RalriVio.Models.APIModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace RalriVio;

public partial class App : Microsoft.Maui.Controls.Application
{
    /// <summary>
    /// Show injury and treatment page when messenger version 2 inbox opens and notification is sent using ReqAreaID by Coach
    /// </summary>
    public static async void ShowInjuryAndTreatmentInMessengerVersionTwoCoach(int id)
    {
        try
        {
            ShowLoading();
            // Only the first page is searched (offset 0, ScrollBarSize items), over the range from
            // the company creation date to today. A notification whose message falls outside that
            // page is not found.
            dynamic objForFilter = new
            {
                UserGuid = App.CurrentUser.UserGuid,
                Filter = 1,
                Limit = ScrollBarSize,
                Offset = 0,
                MessageType = MessageType,
                Id = string.Empty,
                StartingDate = DateFormatString.GetDateInFormat(Constants.COMPANY_CREATION_DATE, CustomDateFormat.ISOFormat),
                EndingDate = DateFormatString.GetTodayDateInFormat(CustomDateFormat.ISOFormat),
                NoticeBoardID = 0,
                IsUnreadRequired = false,
                IsHighPriorityRequired = false,
                IsMarkAsReadRequired = false,
            };
            string strMessagesObject = JsonConvert.SerializeObject(objForFilter);
            var ListUserMessages = await NotificationApiCallCoach.Get().MessageLists(strMessagesObject);
            if (ListUserMessages != null)
            {
                // The raw API result is converted to a string before deserializing, so whatever
                // type MessageLists returns is read as JSON text.
                var response = JsonConvert.DeserializeObject<MessagesModel>(CommonHelper.ConvertToString(ListUserMessages)) as MessagesModel;
                // Only the first message with the matching NotificationId is used. When there is
                // no match, nothing opens and the loading indicator is still hidden below.
                var item = response.UserMessages.FirstOrDefault(_ => _.NotificationId == id);
                if (item != null)
                {
                    // The flag is set before the message is handed to the detail page.
                    item.IsFromNotification = true;
                    ShowMessengerVersionTwoInboxMessageDetailCoach(item);
                }
            }
            // Reached on both the match and no-match paths, so the indicator shown above is always
            // cleared when no exception occurs.
            HideLoading();
        }
        catch (Exception ex)
        {
            HideLoading();
            GlobalLog(ex, NewRelicConstant.App + NewRelicConstant.DOT + NewRelicConstant.SHOW_INJURY_AND_TREATMENT_IN_MESSENGER_VERSION_TWO_COACH);
        }
    }
    /// <summary>
    /// Navigate to Coach MessagesPage
    /// Get message with api and open Messenger Version 1 by notification
    /// </summary>
    public async static Task ShowMessengerVersionOneMessageDetailScreenInCoach(int notificationId, Guid districtGuid)
    {
        try
        {
            var response = await NotificationApiCallCoach.Get().GetSentNotificationsByUserGuid(
            Constants.FILTER_ID_FOR_ALL, ScrollBarSize, Constants.FILTER_ID_FOR_ALL);


            if (response is not null)
            {
                // NotificationID is converted to int before comparing, so the match is against the
                // int form of the id.
                var selected = response.FirstOrDefault(_ => CommonHelper.ConvertUInt64ToInt(_.NotificationID) == notificationId);

                if (selected is not null)
                {
                    // Only the selected notification's id is sent. The update method catches and
                    // logs its own errors, so a failed status change does not stop the page from
                    // opening.
                    await UpdateMessageStatusMessengerVersionOneInbox(1, new List<int>() { CommonHelper.ConvertToInteger(selected.NotificationID) });

                    // PendingMessage is static, so it must be fully filled, attachments included,
                    // before MessagePage is pushed.
                    PendingMessage = new Message()
                    {
                        RecordID = Guid.Empty,
                        TypeID = selected.TypeID,
                        Title = selected.Title,
                        Details = selected.Details,
                        CreatedByEmail = selected.CreatedByEmail,
                        CreatedByUser = selected.CreatedByUser,
                        StudentID = selected.StudentID,
                        MessageType = selected.MessageType,
                        NotificationDescription = selected.NotificationDescription
                    };

                    // Attachments are looked up with the selected record's DistrictGuid, not the
                    // districtGuid parameter.
                    PendingMessage.Attachments = await GetAttachmentList(notificationId, selected.DistrictGuid);

                    // This call is not awaited, so errors during navigation never reach the outer
                    // catch; the inner catch logs them instead.
                    MainThread.InvokeOnMainThreadAsync(async () =>
                    {
                        try
                        {
                            await Current.MainPage.Navigation.PushAsync(new Pages.Coach.MessagePage());
                        }
                        catch (Exception ex)
                        {
                            GlobalLog(ex, NewRelicConstant.App + NewRelicConstant.DOT + NewRelicConstant.SHOW_MESSENGER_VERSION_ONE_MESSAGE_DETAIL_SCREEN_IN_COACH);
                        }
                    });
                }
            }
        }
        catch (Exception ex)
        {
            HideLoading();
            GlobalLog(ex, NewRelicConstant.App + NewRelicConstant.DOT + NewRelicConstant.SHOW_MESSENGER_VERSION_ONE_MESSAGE_DETAIL_SCREEN_IN_COACH);
        }
    }

    /// <summary>
    /// This method is used when notification is clicked and open messages
    /// Messenger Version 1 Update message status with closed api
    /// </summary>
    public static async Task UpdateMessageStatusMessengerVersionOneInbox(int status, List<int> idList)
    {
        try
        {
            // The indicator is shown and hidden here, independently of any caller's own indicator
            // calls.
            ShowLoading();
            await NotificationApiCallCoach.Get().UpdateNotificationStatus(status, idList);
            HideLoading();
        }
        catch (Exception ex)
        {
            // The exception is swallowed after logging, so callers cannot tell whether the status
            // update succeeded.
            HideLoading();
            GlobalLog(ex, NewRelicConstant.App + NewRelicConstant.DOT + NewRelicConstant.UPDATE_MESSAGE_STATUS_MESSENGER_VERSION_ONE_INBOX);
        }
    }

    /// <summary>
    /// Navigate to MessageDetailsAndReplyPage for Messenger Version 2
    /// </summary>
    public async static void ShowMessengerVersionTwoInboxMessageDetailCoach(UserMessage userMessage)
    {
        // IsSentClicked false opens the message as a received inbox item.
        await PushPage(new Pages.Coach.MessageDetailsAndReplyPage() { SelectedMessage = userMessage, IsSentClicked = false });
    }
}
