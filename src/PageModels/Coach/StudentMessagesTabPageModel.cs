/*
 * Shows a coach the message threads for one athlete. It loads the chat list from the coach chat
 * API and gives each entry an unread icon, a shortened recipient line and a header before exposing
 * the list for binding. Construction starts a load of open chats, and two radio-style commands
 * reload open or closed chats and swap the radio images. Tapping an entry builds a chat page and
 * its model, loads that chat's history, marks the chat read on the server when needed, then pushes
 * the page.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using LorvaRel.Objects;
using RalriVio.CoachApiCall;
using RalriVio.Controls;
using RalriVio.Helpers;
using RalriVio.Models;
using RalriVio.Pages.Coach;
using RalriVio.PageModels.Shared;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace RalriVio.PageModels.Coach
{
    public class StudentMessagesTabPageModel : BasePageModel
    {
        private AthleteMini _athlete;
        /// <summary>
        /// A null districtId is stored as the default Guid and is still sent to GetChatList as a
        /// string.
        /// </summary>
        private Guid _districtIdOfChat;
        private bool _isCheckedOpen;
        private bool _isCheckedClosed;
        private bool _noMessages;
        private string _radImageOpen;
        private string _radImageClosed;
        private ObservableCollection<ChatHistoryCell> _FilteredItemsource;
        private ChatHistoryCell _selectedChat;
        private Command _tapCommand;
        /// <summary>
        /// Passed unchanged as the first argument of every GetChatList call.
        /// </summary>
        private const int TypeId = 1;
        private Command _showOpenChatsCommand;
        private Command _showClosedChatsCommand;

        public StudentMessagesTabPageModel(AthleteMini athlete, Guid? districtId = null) : base(true)
        {
            _athlete = athlete;
            _districtIdOfChat = districtId.GetValueOrDefault();
            // The load is not awaited, so the list fills in after construction returns; the radio
            // images below start in the open state, while IsCheckedOpen stays false until
            // ShowOpenChatsCommand runs.
            GetChatHistory(true);
            RadImageOpen = "radio_checked.png";
            RadImageClosed = "radio_unchecked.png";
        }

        public bool IsCheckedOpen
        {
            get => _isCheckedOpen;
            set { _isCheckedOpen = value; onPropChange(nameof(IsCheckedOpen)); }
        }

        public bool IsCheckedClosed
        {
            get => _isCheckedClosed;
            set { _isCheckedClosed = value; onPropChange(nameof(IsCheckedClosed)); }
        }

        public string RadImageOpen
        {
            get => _radImageOpen;
            set { _radImageOpen = value; onPropChange(nameof(RadImageOpen)); }
        }

        public string RadImageClosed
        {
            get => _radImageClosed;
            set { _radImageClosed = value; onPropChange(nameof(RadImageClosed)); }
        }

        public bool NoMessagesHeader
        {
            get => _noMessages;
            set { _noMessages = value; onPropChange(nameof(NoMessagesHeader)); }
        }

        /// <summary>
        /// Raises no change notification; each successful load also assigns the same collection to
        /// FilteredItemsource, which does notify.
        /// </summary>
        public ObservableCollection<ChatHistoryCell> ChatHistoryItemsource { get; set; }

        public ObservableCollection<ChatHistoryCell> FilteredItemsource
        {
            get => _FilteredItemsource;
            set { _FilteredItemsource = value; onPropChange(nameof(FilteredItemsource)); }
        }

        public ChatHistoryCell SelectedChat
        {
            get => _selectedChat;
            set { _selectedChat = value; onPropChange(nameof(SelectedChat)); }
        }

        public Command TapCommand
        {
            get
            {
                // Built once and cached; the command parameter is expected to be the tapped
                // ChatHistoryCell.
                return _tapCommand ?? (_tapCommand = new Command(async (e) => {
                    try
                    {
                        if (!await IsInternetAvailableAsync())
                        {
                            return;
                        }

                        SelectedChat = null;
                        ChatHistoryCell cell = e as ChatHistoryCell;

                        // Team-linked chats pass a null link id, and all others pass LinkId as a
                        // string.
                        ChatPageModel pm = new ChatPageModel(
                            cell.AthleteGUID,
                            cell.DistrictId,
                            cell.LinkType.GetValueOrDefault() == LorvaRel.Objects.Enums.ChatLinkType.Team ? null : CommonHelper.ConvertToString(cell.LinkId),
                            cell.HaveParentalConsent,
                            cell.HealthActionTaken,
                            CommonHelper.ConvertToString(cell.ChatId),
                            false);
                        pm.IsFromMessageList = true;
                        ChatPage page = new ChatPage
                        {
                            BindingContext = pm
                        };

                        // The model's OnAppearing runs every time the page appears, not only on
                        // the first push.
                        page.Appearing += (object sender, EventArgs ev) =>
                        {
                            pm.OnAppearing();
                        };

                        // The delegate looks up the ChatLV list view by name when it is called, so
                        // it works once the page's controls exist.
                        pm.ScrollToLast = (int lastRowIndex) =>
                        {
                            page.FindByName<CustomListView>("ChatLV").NativeScrollToLast?.Invoke(lastRowIndex);
                        };

                        // bc is the same instance as pm, so the delegate assigned below replaces
                        // the one set above.
                        ChatPageModel bc = page.BindingContext as ChatPageModel;

                        // Awaited before the push, so the page opens with the chat's messages
                        // already loaded.
                        await bc.GetChatHistory();

                        bc.ScrollToLast = (int lastRowIndex) =>
                        {
                            (page.FindByName("ChatLV") as CustomListView).NativeScrollToLast?.Invoke(lastRowIndex);
                        };

                        // Only unread chats call the server. The local cell is updated only when
                        // the response reads as "true", and clearing UnreadIcon removes the unread
                        // marker from this list row.
                        if (cell.IsLastMessageRead == false)
                        {
                            var response = await ChatApiCallCoach.Get().MarkChatAsRead(CommonHelper.ConvertToString(cell.ChatId), CommonHelper.ConvertToString(cell.DistrictId));
                            if (CommonHelper.AreStringsEqual(CommonHelper.ConvertToString(response), "true"))
                            {
                                cell.IsLastMessageRead = true;
                                cell.UnreadIcon = string.Empty;
                            }
                        }

                        await Navigation.PushAsync(page);
                    }
                    catch (Exception ex)
                    {
                        // Any failure, including a missing cell or a failed API call, is logged,
                        // and no page is pushed.
                        App.GlobalLog(ex, NewRelicConstant.STUDENT_MESSAGES_TAB_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.TAP_COMMAND);
                    }
                }));
            }
        }

        public async Task GetChatHistory(bool IsOpen)
        {
            try
            {
                // Without a connection, the current lists and NoMessagesHeader stay as they were.
                if (!await IsInternetAvailableAsync())
                {
                    return;
                }

                var response = await ChatApiCallCoach.Get().GetChatList(TypeId, CommonHelper.ConvertToString(_athlete.Guid), CommonHelper.ConvertToString(App.CurrentUser.UserGuid), IsOpen, _athlete.ID, CommonHelper.ConvertToString(_districtIdOfChat));

                // A null response also leaves the previous lists in place.
                if (response is not null)
                {
                    foreach (var chat in response)
                    {
                        var unreadIcon = chat.IsLastMessageRead ? string.Empty : "unreadcircle.png";
                        chat.UnreadIcon = unreadIcon;

                        var displayRecipientsString = string.Empty;
                        // Each name is followed by ", ", so the string always ends with a
                        // separator when there is at least one recipient.
                        foreach (var item in chat.Recipients)
                        {
                            displayRecipientsString += item.RecipientName + ", ";
                        }

                        // For "Ann" and "Bo" the result is "Ann, Bo, " (9 characters), and the
                        // else branch trims the trailing two to give "Ann, Bo". A result over 35
                        // characters becomes its first 33 characters plus "...". With no
                        // recipients, the string stays empty.
                        if (displayRecipientsString.Length > 35)
                        {
                            var fixedRecipientString = displayRecipientsString.Substring(0, 33) + "...";
                            displayRecipientsString = fixedRecipientString;
                        }
                        else if (displayRecipientsString.Length >= 2)
                        {
                            var fixedRecipientString = displayRecipientsString.Substring(0, displayRecipientsString.Length - 2);
                            displayRecipientsString = fixedRecipientString;
                        }

                        chat.DisplayMessageRecipients = displayRecipientsString;

                        // The header is the link name alone when LinkInfo matches this placeholder
                        // text; otherwise it is "name: info".
                        if (CommonHelper.AreStringsEqual(chat.LinkInfo, "No Injury Attached"))
                        {
                            chat.DisplayMessageHeader = chat.LinkFullName;
                        }
                        else
                        {
                            chat.DisplayMessageHeader = chat.LinkFullName + ": " + chat.LinkInfo;
                        }
                    }

                    // Set to false whenever a non-null response arrives, even an empty one.
                    NoMessagesHeader = false;
                    // Copies the response into a new collection, and FilteredItemsource then
                    // points at that same instance.
                    ChatHistoryItemsource = new ObservableCollection<ChatHistoryCell>(response);

                    FilteredItemsource = ChatHistoryItemsource;
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.STUDENT_MESSAGES_TAB_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_CHAT_HISTORY);
            }
        }

        public Command ShowOpenChatsCommand
        {
            get
            {
                // The handler awaits nothing, so GetChatHistory runs in the background after the
                // radio state has been flipped to open.
                return _showOpenChatsCommand ?? (_showOpenChatsCommand = new Command(async () => {
                    IsCheckedOpen = true;
                    IsCheckedClosed = false;
                    RadImageOpen = "radio_checked.png";
                    RadImageClosed = "radio_unchecked.png";
                    GetChatHistory(true);
                }));
            }
        }

        public Command ShowClosedChatsCommand
        {
            get
            {
                return _showClosedChatsCommand ?? (_showClosedChatsCommand = new Command(async () => {
                    IsCheckedOpen = false;
                    IsCheckedClosed = true;
                    RadImageOpen = "radio_unchecked.png";
                    RadImageClosed = "radio_checked.png";
                    // As with the open command, the reload of closed chats is not awaited, and the
                    // radio state changes at once.
                    GetChatHistory(false);
                }));
            }
        }
    }
}
