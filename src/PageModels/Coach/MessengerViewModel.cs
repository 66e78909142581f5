/*
 * Runs the coach's message inbox screen. Each tab command resets paging, search text, dates and
 * read status, marks its own tab with the selected colors and icon, and reloads the list through
 * GetMessagesList. GetMessagesList posts the filters to the received or sent list endpoint and
 * swaps Messages on the main thread. While IsScreenShowing and StartApi are both true, a polling
 * loop started by StartApiLoop refreshes the counters and the first page every thirty seconds, and
 * it skips a round while IsAPIBeignCall or IsIncrementalApiCalling is set. LoadMoreItems asks for
 * page one again with Rows grown by Constants.Rows, and edit mode pauses polling so that bulk
 * archive, restore and read or unread actions work on a steady list. Before a message opens, the
 * filter state is saved in App.MessageInformation, and the constructor restores it when the page
 * model is built again.
 */
using RalriVio.Pages.Coach;
using MvvmHelpers;
using System.Windows.Input;
using Microsoft.Maui.ApplicationModel;
using Color = Microsoft.Maui.Graphics.Color;
using RalriVio.Models.APIModel;
using RalriVio.Models;
using RalriVio.Enums;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using RalriVio.PageModels.Shared;
using RestSharp;
using Newtonsoft.Json;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Platform;
using Microsoft.Maui.Controls;
using System.Timers;
using Acr.UserDialogs;

namespace RalriVio.PageModels.Coach
{

    /// <summary>
    /// Built with base(true), it acts as a root page that shows the logo instead of a title. Every
    /// property setter raises onPropChange with its own name, so bindings see every assignment,
    /// even one that repeats the same value.
    /// </summary>
    public class MessengerViewModel : BasePageModel
    {
        private MessagesFilterPopupPage MessagesFilterPopupPage;
        /// <summary>
        /// When this image is set, RestColor puts PrevioseImageSource back on it each time the tab
        /// colors are reset.
        /// </summary>
        private Image PreviouseImage;
        private string PrevioseImageSource;
        /// <summary>
        /// Page size sent to the server as text. It starts as Constants.Rows, and LoadMoreItems
        /// grows it to PageNumber times Constants.Rows. With 10 per page, the second load asks for
        /// "20" rows of page one instead of asking for page two.
        /// </summary>
        public string Rows;
        /// <summary>
        /// Message type sent with each list request. Each tab command sets its own value: 0 for the
        /// all, sent, starred, closed and archived message tabs, 1 for Direct, 2 for Group, 3 for
        /// the announcement tabs, 4 for Injury, 5 for Daily Treatment and 6 for Schedule Alerts.
        /// </summary>
        public int SelectedMessageType;
        /// <summary>
        /// Read status sent with list requests, 0, 1 or 2 as chosen by AllTypeTap, ReadTypeTap or
        /// UnreadTypeTap. InitDate resets it to 0 on every tab switch.
        /// </summary>
        public int SelectedMessageStatus;
        public MessageFilterType SelectedMessageFilterType;
        /// <summary>
        /// Total reported by the last list response. Because it is static, every instance of this
        /// page model shares it. LoadMoreItems, ApiThreadLoop and the load-more button logic
        /// compare Messages.Count against it.
        /// </summary>
        public static int TotalCount;
        /// <summary>
        /// Every reset path sets this just before it clears AthleteNameOrSID.
        /// AthleteNameOrSIDChangedCmdExecute then uses it up by skipping exactly one search call.
        /// </summary>
        private bool MenuOptionTabed;
        /// <summary>
        /// IsStarredClicked, IsClosedClicked and IsArchivedClicked go out as IsStarred, IsClosed
        /// and IsArchived in each list request. A tab command sets at most one of them true and the
        /// other two false.
        /// </summary>
        private bool IsStarredClicked;
        private bool IsClosedClicked;
        private bool IsSentClicked;
        /// <summary>
        /// One of the two conditions that keep ApiThreadLoop running. ItemTapped sets it false
        /// before it opens a detail page, so the loop ends at its next check.
        /// </summary>
        public bool IsScreenShowing;
        private bool _isArchivedClicked;

        public delegate void Event();

        /// <summary>
        /// Event to notify subscribers when a significant event occurs within the page model.
        /// This event is triggered to perform certain actions, such as updating the height of elements
        /// in the UI based on user interactions or application state changes.
        /// </summary>
        public event Event AddOrRemoveHeight;
        private List<UserMessage> CurrentList;
        CancellationToken cancellationToken;
        /// <summary>
        /// Replaced on every GetMessagesList call and by DelayedQueryForKeyboardTypingSearches. Tab
        /// commands, edit mode and the swipe actions cancel it, which aborts a list request still
        /// waiting on this token or a pending search delay.
        /// </summary>
        CancellationTokenSource cancellationTokenSource;
        /// <summary>
        /// When set, the tab commands close this popup through CloseMessagesCountPopup before they
        /// load a new list.
        /// </summary>
        public MessagesCountPopup MessagesCountPopup;
        private MessageInformation messageInformation;
        private bool isThreadRunning;

        /// <summary>
        /// Picks the first list to load. If a notification was opened, the announcements tab loads.
        /// If App.MessageInformation holds saved state, the previous tab is restored. Otherwise the
        /// all-messages tab loads.
        /// </summary>
        public MessengerViewModel() : base(true)
        {
            IsNotRootPage = false;
            ShowTitle = false;
            ShowLogo = true;
            IsAll = true;
            // The shared page size goes back to 10 on each construction. The restore branch below
            // then overwrites it with the saved Rows, so a grown page size carries over only when
            // returning from a detail page.
            Constants.Rows = 10;
            Rows = CommonHelper.ConvertToString(Constants.Rows);
            CurrentList = new List<UserMessage>();
            cancellationTokenSource = new CancellationTokenSource();
            if (App.isNoticationOpened)
            {
                // Executing the command starts the asynchronous load without waiting, so the
                // constructor returns while the request may still be running.
                AllAnnouncementsTapped.Execute(null);
            }
            else if (App.MessageInformation != null)
            {
                TabIndex = App.MessageInformation.TabIndex;
                SelectedMessageFilterType = App.MessageInformation.SelectedMessageFilterType;
                Rows = App.MessageInformation.Rows;
                // The saved Rows may have grown through LoadMoreItems, for example "30" after two
                // extra loads. Constants.Rows is set to match, so the reset inside the restored
                // tab command keeps that size instead of going back to 10.
                Constants.Rows = CommonHelper.ConvertToInteger(Rows);
                SelectedMessageType = App.MessageInformation.SelectedMessageType;
                PageNumber = App.MessageInformation.PageNumber;
                SelectedMessageStatus = App.MessageInformation.SelectedMessageStatus;
                AthleteNameOrSID = App.MessageInformation.AthleteNameOrSID;
                StartSelectedDate = App.MessageInformation.StartSelectedDate;
                EndSelectedDate = App.MessageInformation.EndSelectedDate;
                SelectedMessagesTypeText = App.MessageInformation.SelectedMessagesTypeText;
                // Re-runs the tab command whose label matches. That command resets page number,
                // search text, dates and status again, so the restored values it leaves alone
                // carry over, such as SelectedMessageType and SelectedMessageFilterType for the
                // plain Starred tab.
                SelectMessageTypeForAPICall();
                // Cleared once used, so a later construction without a detail visit starts on the
                // default tab.
                App.MessageInformation = null;
            }
            else
            {
                AllTapped.Execute(null);
            }
            SetGrayImages();
            Spot2Img = "chat_icon_blue.png";
        }

        /// <summary>
        /// Besides being sent as IsArchived in list requests, this decides whether
        /// ExecuteArchiveCommand archives the selected messages or restores them.
        /// </summary>
        public bool IsArchivedClicked
        {
            get => _isArchivedClicked;
            set
            {
                _isArchivedClicked = value;
                onPropChange(nameof(IsArchivedClicked));
            }
        }

        #region properties

        #region List Type

        /// <summary>
        /// The twelve image properties hold icon file names for the tab menu. SetGrayImages puts
        /// every one back to its gray image, and most tab commands then switch their own icon to a
        /// white variant.
        /// </summary>
        private string _groupMessageImage = null;
        public string GroupMessageImage
        {
            get => _groupMessageImage;
            set
            {
                _groupMessageImage = value;
                onPropChange(nameof(GroupMessageImage));
            }
        }

        private string _directMessageImage = null;
        public string DirectMessageImage
        {
            get => _directMessageImage;
            set
            {
                _directMessageImage = value;
                onPropChange(nameof(DirectMessageImage));
            }
        }

        private string _injuryAnnouncementImage = null;
        public string InjuryAnnouncementImage
        {
            get => _injuryAnnouncementImage;
            set
            {
                _injuryAnnouncementImage = value;
                onPropChange(nameof(InjuryAnnouncementImage));
            }
        }

        private string _dailyTreatmentImage = null;
        public string DailyTreatmentImage
        {
            get => _dailyTreatmentImage;
            set
            {
                _dailyTreatmentImage = value;
                onPropChange(nameof(DailyTreatmentImage));
            }
        }

        private string _scheduleAlertsImage = null;
        public string ScheduleAlertsImage
        {
            get => _scheduleAlertsImage;
            set
            {
                _scheduleAlertsImage = value;
                onPropChange(nameof(ScheduleAlertsImage));
            }
        }

        private string _sentMessageImage = null;
        public string SentMessageImage
        {
            get => _sentMessageImage;
            set
            {
                _sentMessageImage = value;
                onPropChange(nameof(SentMessageImage));
            }
        }

        private string _sentAnnouncementImage = null;
        public string SentAnnouncementImage
        {
            get => _sentAnnouncementImage;
            set
            {
                _sentAnnouncementImage = value;
                onPropChange(nameof(SentAnnouncementImage));
            }
        }

        private string _starredMessageImage = null;
        public string StarredMessageImage
        {
            get => _starredMessageImage;
            set
            {
                _starredMessageImage = value;
                onPropChange(nameof(StarredMessageImage));
            }
        }

        private string _starredAnnouncementImage = null;
        public string StarredAnnouncementImage
        {
            get => _starredAnnouncementImage;
            set
            {
                _starredAnnouncementImage = value;
                onPropChange(nameof(StarredAnnouncementImage));
            }
        }

        private string _closedMessageImage = null;
        public string ClosedMessageImage
        {
            get => _closedMessageImage;
            set
            {

                _closedMessageImage = value;
                onPropChange(nameof(ClosedMessageImage));
            }
        }

        private string _archiveMessageImage = null;
        public string ArchiveMessageImage
        {
            get => _archiveMessageImage;
            set
            {
                _archiveMessageImage = value;
                onPropChange(nameof(ArchiveMessageImage));
            }
        }

        private string _archiveAnnouncementImage = null;
        public string ArchiveAnnouncementImage
        {
            get => _archiveAnnouncementImage;
            set
            {
                _archiveAnnouncementImage = value;
                onPropChange(nameof(ArchiveAnnouncementImage));
            }
        }

        /// <summary>
        /// Hex color strings passed to Color.FromArgb. RestColor gives every tab the unselected
        /// pair, and the chosen tab command then gives its own tab the selected pair.
        /// </summary>
        private string SelectedTabBackGroundColor = "#666666";
        private string SelectedTabTextColor = "#FFFFFF";
        private string UnSelectedTabBackGroundColor = "#E6E6E6";
        private string UnSelectedTabTextColor = "#666666";


        #endregion

        #region TabIndex

        /// <summary>
        /// Index in Messages of the item last opened, or -1 for none. GetMessagesList raises
        /// MyEvent after a load whenever this is not -1. Every reset path sets it back to -1.
        /// </summary>
        public int TabIndex = -1;
        /// <summary>
        /// GetMessagesList compares the requested page text with this value. The check decides
        /// whether an empty result clears the list and shows the no-record label.
        /// </summary>
        string PAGE_ONE = "1";
        /// <summary>
        /// Current load-more step. Tab switches and resets set it to 1, and LoadMoreItems raises it
        /// by one. It feeds the Rows calculation, and the swipe actions pass it as the page number.
        /// </summary>
        public int PageNumber = 1;
        /// <summary>
        /// Chooses the endpoint in GetMessagesList: "Notification/MessageLists" when true and
        /// "Notification/SentMessageLists" when false. Only the two Sent tab commands set it false.
        /// </summary>
        public bool IsMessageSelected = true;
        /// <summary>
        /// Maps the restored SelectedMessagesTypeText back to its tab command by comparing it with
        /// the localized label each command stores, and the first match wins. The commands start
        /// without being awaited. A label that matches none of the branches runs nothing, so no
        /// list is requested.
        /// </summary>
        private void SelectMessageTypeForAPICall()
        {
            if (CommonHelper.AreStringsEqual(SelectedMessagesTypeText, AppResources.Archive))
            {
                ExecuteArchiveTapped();
            }
            else if (CommonHelper.AreStringsEqual(SelectedMessagesTypeText, AppResources.ClosedSmall))
            {
                ExecuteClosedTapped();
            }
            else if (CommonHelper.AreStringsEqual(SelectedMessagesTypeText, AppResources.Starred))
            {
                ExecuteStarredTapped();
            }
            else if (CommonHelper.AreStringsEqual(SelectedMessagesTypeText, AppResources.ArchivedMessages))
            {
                ExecuteArchivedMessageTapped();
            }
            else if (CommonHelper.AreStringsEqual(SelectedMessagesTypeText, AppResources.ArchivedAnnouncements))
            {
                ExecuteArchivedAnnouncementsTapped();
            }
            else if (CommonHelper.AreStringsEqual(SelectedMessagesTypeText, AppResources.StarredAnnouncements))
            {
                ExecuteStarredAnnouncementsTapped();
            }
            else if (CommonHelper.AreStringsEqual(SelectedMessagesTypeText, AppResources.StarredMessages))
            {
                ExecuteStarredMessageTapped();
            }
            else if (CommonHelper.AreStringsEqual(SelectedMessagesTypeText, AppResources.SentAnnouncements))
            {
                ExecuteSentAnnouncementsTapped();
            }
            else if (CommonHelper.AreStringsEqual(SelectedMessagesTypeText, AppResources.SentMessages))
            {
                ExecuteSentMessageTapped();
            }
            else if (CommonHelper.AreStringsEqual(SelectedMessagesTypeText, AppResources.ScheduleAlerts))
            {
                ExecuteScheduleAlertsTapped();
            }
            else if (CommonHelper.AreStringsEqual(SelectedMessagesTypeText, AppResources.DailyTreatment))
            {
                ExecuteDailyTreatmentTapped();
            }
            else if (CommonHelper.AreStringsEqual(SelectedMessagesTypeText, AppResources.Injury))
            {
                ExecuteInjuryTapped();
            }
            else if (CommonHelper.AreStringsEqual(SelectedMessagesTypeText, AppResources.Announcements))
            {
                ExecuteAllAnnouncements();
            }
            else if (CommonHelper.AreStringsEqual(SelectedMessagesTypeText, AppResources.Group))
            {
                ExecuteGroupTapped(null);
            }
            else if (CommonHelper.AreStringsEqual(SelectedMessagesTypeText, AppResources.Direct))
            {
                ExecuteDirectTapped(null);
            }
            else if (CommonHelper.AreStringsEqual(SelectedMessagesTypeText, AppResources.Messages))
            {
                ExecuteAllTapped();
            }
        }

        /// <summary>
        /// Puts every tab icon back to its unselected image. Tab commands call it before they set
        /// their own white icon, so only that one stays highlighted.
        /// </summary>
        private void SetGrayImages()
        {
            GroupMessageImage = "group_message.png";
            DirectMessageImage = "direct_message.png";
            InjuryAnnouncementImage = "compose_treatment.png";
            DailyTreatmentImage = "compose_treatment.png";
            ScheduleAlertsImage = "compose_schedule_alert";
            SentMessageImage = "messages_path";
            SentAnnouncementImage = "anouncement_gray.png";
            StarredMessageImage = "messages_path";
            StarredAnnouncementImage = "anouncement_gray.png";
            ClosedMessageImage = "lock.png";
            ArchiveMessageImage = "messages_path";
            ArchiveAnnouncementImage = "anouncement_gray.png";
        }

        #endregion

        /// <summary>
        /// Never returns null, because the first read creates an empty UserMessage. ItemTapped
        /// relies on this when it sets MessageType on the selection before any message has been
        /// assigned.
        /// </summary>
        public UserMessage SelectedMessage
        {
            get
            {
                return _selectedMessage ?? (_selectedMessage = new UserMessage());
            }
            set
            {
                _selectedMessage = value;
                onPropChange(nameof(SelectedMessage));
            }
        }

        private UserMessage _selectedMessage;

        /// <summary>
        /// The getter creates an empty collection whenever the field is null. After the frequent
        /// "Messages = null" resets, readers therefore get a fresh empty list rather than null.
        /// GetMessagesList replaces the whole collection through the setter, so bound views receive
        /// a new instance.
        /// </summary>
        private ObservableRangeCollection<UserMessage> _messages = null;
        public ObservableRangeCollection<UserMessage> Messages
        {
            get => _messages ?? (_messages = new ObservableRangeCollection<UserMessage>());
            set
            {
                _messages = value;
                onPropChange(nameof(Messages));
            }
        }
        /// <summary>
        /// Counters from the MessageCounts endpoint. It holds an empty MessagesCount until the
        /// first response, so badge lookups read zero before any data arrives.
        /// </summary>
        private MessagesCount _count = null;
        public MessagesCount Count
        {
            get => _count ?? (_count = new MessagesCount());
            set
            {
                _count = value;
                onPropChange(nameof(Count));
            }
        }

        /// <summary>
        /// While true, assigning IsSelectAll changes only the flag and leaves each message's
        /// HasSelected as it is.
        /// </summary>
        private bool IsListUpdated;
        private bool _isSelectAll;
        /// <summary>
        /// A plain assignment marks every loaded message selected or unselected. Code that only
        /// wants the checkbox to reflect the items, such as ItemTapped after one toggle, sets
        /// IsListUpdated true around the assignment.
        /// </summary>
        public bool IsSelectAll
        {
            get => _isSelectAll;
            set
            {
                _isSelectAll = value;
                if (!IsListUpdated)
                {
                    if (_isSelectAll)
                    {
                        Messages.ToList().ForEach(x => x.HasSelected = true);
                    }
                    else
                    {
                        Messages.ToList().ForEach(x => x.HasSelected = false);
                    }
                }
                onPropChange(nameof(IsSelectAll));
            }
        }

        /// <summary>
        /// False only on the two Sent tabs. Then GetMessagesList sets IsArchivedVisible false on
        /// each loaded item, and detail pages are opened with the negated value as their sent flag.
        /// </summary>
        private bool _isArchivedVisible = false;
        public bool IsArchivedVisible
        {
            get => _isArchivedVisible;
            set
            {
                _isArchivedVisible = value;
                onPropChange(nameof(IsArchivedVisible));
            }
        }
        /// <summary>
        /// Multi-select mode. While it is true, every item GetMessagesList loads gets IsEdit set
        /// and IsReadVisible cleared, so a refresh keeps the checkboxes showing.
        /// </summary>
        private bool _isEdit = false;
        public bool IsEdit
        {
            get => _isEdit;
            set
            {
                _isEdit = value;
                onPropChange(nameof(IsEdit));
            }
        }

        /// <summary>
        /// Badge text for the current tab, where a count of zero shows as an empty string. A
        /// DirectMessageCount of 4 on the Direct tab gives "4", and tabs without counters always
        /// get an empty string.
        /// </summary>
        private string _countText = null;
        public string CountText
        {
            get => _countText;
            set
            {
                _countText = value;
                onPropChange(nameof(CountText));
            }
        }

        /// <summary>
        /// Filled by SetNoRecordFoundLabel when page one comes back empty, and blanked when items
        /// exist or the request fails.
        /// </summary>
        private string _noRecordFoundText = null;
        public string NoRecordFoundText
        {
            get => _noRecordFoundText;
            set
            {
                _noRecordFoundText = value;
                onPropChange(nameof(NoRecordFoundText));
            }
        }

        private string _selectedMessageTypeImage = null;
        public string SelectedMessageTypeImage
        {
            get => _selectedMessageTypeImage;
            set
            {
                _selectedMessageTypeImage = value;
                onPropChange(nameof(SelectedMessageTypeImage));
            }
        }

        /// <summary>
        /// Localized tab label set by each tab command. SelectMessageTypeForAPICall,
        /// GetMessagesCount and SetNoRecordFoundLabel all branch on it, and it is saved in
        /// App.MessageInformation to pick the tab again later.
        /// </summary>
        private string _selectedMessagesTypeText = null;
        public string SelectedMessagesTypeText
        {
            get => _selectedMessagesTypeText;
            set
            {
                _selectedMessagesTypeText = value;
                onPropChange(nameof(SelectedMessagesTypeText));
            }
        }

        /// <summary>
        /// Each tab has a background and text color pair. RestColor writes the unselected values to
        /// all pairs, and the tab command then sets its own pair to the selected values.
        /// </summary>
        private Color _allTabBackgroundColor;
        public Color AllTabBackgroundColor
        {
            get => _allTabBackgroundColor;
            set
            {
                _allTabBackgroundColor = value;
                onPropChange(nameof(AllTabBackgroundColor));
            }
        }

        private Color _allTabTextColor;
        public Color AllTabTextColor
        {
            get => _allTabTextColor;
            set
            {
                _allTabTextColor = value;
                onPropChange(nameof(AllTabTextColor));
            }
        }

        private Color _directTabBackgroundColor;
        public Color DirectTabBackgroundColor
        {
            get => _directTabBackgroundColor;
            set
            {
                _directTabBackgroundColor = value;
                onPropChange(nameof(DirectTabBackgroundColor));
            }
        }

        private Color _directTabTextColor;
        public Color DirectTabTextColor
        {
            get => _directTabTextColor;
            set
            {
                _directTabTextColor = value;
                onPropChange(nameof(DirectTabTextColor));
            }
        }

        private Color _groupTabBackgroundColor;
        public Color GroupTabBackgroundColor
        {
            get => _groupTabBackgroundColor;
            set
            {
                _groupTabBackgroundColor = value;
                onPropChange(nameof(GroupTabBackgroundColor));
            }
        }
        private Color _groupTabTextColor;
        public Color GroupTabTextColor
        {
            get => _groupTabTextColor;
            set
            {
                _groupTabTextColor = value;
                onPropChange(nameof(GroupTabTextColor));
            }
        }

        private Color _allAnnouncementsBackgroundColor;
        public Color AllAnnouncementsBackgroundColor
        {
            get => _allAnnouncementsBackgroundColor;
            set
            {
                _allAnnouncementsBackgroundColor = value;
                onPropChange(nameof(AllAnnouncementsBackgroundColor));
            }
        }

        private Color _allAnnouncementsTextColor;
        public Color AllAnnouncementsTextColor
        {
            get => _allAnnouncementsTextColor;
            set
            {
                _allAnnouncementsTextColor = value;
                onPropChange(nameof(AllAnnouncementsTextColor));
            }
        }

        private Color _injuryTabBackgroundColor;
        public Color InjuryTabBackgroundColor
        {
            get => _injuryTabBackgroundColor;
            set
            {
                _injuryTabBackgroundColor = value;
                onPropChange(nameof(InjuryTabBackgroundColor));
            }
        }

        private Color _injuryTabTextColor;
        public Color InjuryTabTextColor
        {
            get => _injuryTabTextColor;
            set
            {
                _injuryTabTextColor = value;
                onPropChange(nameof(InjuryTabTextColor));
            }
        }

        private Color _dailyTreatmentTabBackgroundColor;
        public Color DailyTreatmentTabBackgroundColor
        {
            get => _dailyTreatmentTabBackgroundColor;
            set
            {
                _dailyTreatmentTabBackgroundColor = value;
                onPropChange(nameof(DailyTreatmentTabBackgroundColor));
            }
        }

        private Color _dailyTreatmentTabTextColor;
        public Color DailyTreatmentTabTextColor
        {
            get => _dailyTreatmentTabTextColor;
            set
            {
                _dailyTreatmentTabTextColor = value;
                onPropChange(nameof(DailyTreatmentTabTextColor));
            }
        }

        private Color _scheduleAlertsTabBackgroundColor;
        public Color ScheduleAlertsTabBackgroundColor
        {
            get => _scheduleAlertsTabBackgroundColor;
            set
            {
                _scheduleAlertsTabBackgroundColor = value;
                onPropChange(nameof(ScheduleAlertsTabBackgroundColor));
            }
        }

        private Color _scheduleAlertsTabTextColor;
        public Color ScheduleAlertsTabTextColor
        {
            get => _scheduleAlertsTabTextColor;
            set
            {
                _scheduleAlertsTabTextColor = value;
                onPropChange(nameof(ScheduleAlertsTabTextColor));
            }
        }

        private Color _sentMessageBackgroundColor;
        public Color SentMessageBackgroundColor
        {
            get => _sentMessageBackgroundColor;
            set
            {
                _sentMessageBackgroundColor = value;
                onPropChange(nameof(SentMessageBackgroundColor));
            }
        }

        private Color _sentAnnouncementsBackgroundColor;
        public Color SentAnnouncementsBackgroundColor
        {
            get => _sentAnnouncementsBackgroundColor;
            set
            {
                _sentAnnouncementsBackgroundColor = value;
                onPropChange(nameof(SentAnnouncementsBackgroundColor));
            }
        }

        private Color _starredMessageBackgroundColor;
        public Color StarredMessageBackgroundColor
        {
            get => _starredMessageBackgroundColor;
            set
            {
                _starredMessageBackgroundColor = value;
                onPropChange(nameof(StarredMessageBackgroundColor));
            }
        }

        private Color _starredAnnouncementsBackgroundColor;
        public Color StarredAnnouncementsBackgroundColor
        {
            get => _starredAnnouncementsBackgroundColor;
            set
            {
                _starredAnnouncementsBackgroundColor = value;
                onPropChange(nameof(StarredAnnouncementsBackgroundColor));
            }
        }

        private Color _archivedMessageBackgroundColor;
        public Color ArchivedMessageBackgroundColor
        {
            get => _archivedMessageBackgroundColor;
            set
            {
                _archivedMessageBackgroundColor = value;
                onPropChange(nameof(ArchivedMessageBackgroundColor));
            }
        }

        private Color _archivedAnnouncementsBackgroundColor;
        public Color ArchivedAnnouncementsBackgroundColor
        {
            get => _archivedAnnouncementsBackgroundColor;
            set
            {
                _archivedAnnouncementsBackgroundColor = value;
                onPropChange(nameof(ArchivedAnnouncementsBackgroundColor));
            }
        }

        private Color _starredBackgroundColor;
        public Color StarredBackgroundColor
        {
            get => _starredBackgroundColor;
            set
            {
                _starredBackgroundColor = value;
                onPropChange(nameof(StarredBackgroundColor));
            }
        }

        private Color _closedBackgroundColor;
        public Color ClosedBackgroundColor
        {
            get => _closedBackgroundColor;
            set
            {
                _closedBackgroundColor = value;
                onPropChange(nameof(ClosedBackgroundColor));
            }
        }

        private Color _archiveBackgroundColor;
        public Color ArchiveBackgroundColor
        {
            get => _archiveBackgroundColor;
            set
            {
                _archiveBackgroundColor = value;
                onPropChange(nameof(ArchiveBackgroundColor));
            }
        }


        private Color _sentMessageTextColor;
        public Color SentMessageTextColor
        {
            get => _sentMessageTextColor;
            set
            {
                _sentMessageTextColor = value;
                onPropChange(nameof(SentMessageTextColor));
            }
        }
        private Color _sentAnnouncementsTextColor;
        public Color SentAnnouncementsTextColor
        {
            get => _sentAnnouncementsTextColor;
            set
            {
                _sentAnnouncementsTextColor = value;
                onPropChange(nameof(SentAnnouncementsTextColor));
            }
        }

        private Color _starredMessageTextColor;
        public Color StarredMessageTextColor
        {
            get => _starredMessageTextColor;
            set
            {
                _starredMessageTextColor = value;
                onPropChange(nameof(StarredMessageTextColor));
            }
        }

        private Color _starredAnnouncementsTextColor;
        public Color StarredAnnouncementsTextColor
        {
            get => _starredAnnouncementsTextColor;
            set
            {
                _starredAnnouncementsTextColor = value;
                onPropChange(nameof(StarredAnnouncementsTextColor));
            }
        }

        private Color _archivedMessageTextColor;
        public Color ArchivedMessageTextColor
        {
            get => _archivedMessageTextColor;
            set
            {
                _archivedMessageTextColor = value;
                onPropChange(nameof(ArchivedMessageTextColor));
            }
        }

        private Color _archivedAnnouncementsTextColor;
        public Color ArchivedAnnouncementsTextColor
        {
            get => _archivedAnnouncementsTextColor;
            set
            {
                _archivedAnnouncementsTextColor = value;
                onPropChange(nameof(ArchivedAnnouncementsTextColor));
            }
        }



        /// <summary>
        /// Search text sent as SearchMessageText by CallMessageListApi, the poll loop and the swipe
        /// actions. Tab switches and the bulk action reloads clear it and send an empty string
        /// instead.
        /// </summary>
        private string _athleteNameOrSID = string.Empty;
        public string AthleteNameOrSID
        {
            get => _athleteNameOrSID;
            set
            {
                _athleteNameOrSID = value;
                onPropChange(nameof(AthleteNameOrSID));
            }
        }

        /// <summary>
        /// Second condition that keeps ApiThreadLoop running. Edit mode, typing a search and
        /// opening an item set it false. StartApiLoop sets it true and starts a new loop.
        /// </summary>
        public bool StartApi = true;
        /// <summary>
        /// The start and end dates go out as ISO-formatted FromDate and ToDate. InitDate resets
        /// them to a fixed early start and the current moment.
        /// </summary>
        private DateTime _startSelectedDate;
        public DateTime StartSelectedDate
        {
            get => _startSelectedDate;
            set
            {
                _startSelectedDate = value;
                onPropChange(nameof(StartSelectedDate));
            }
        }

        private DateTime _endSelectedDate;
        public DateTime EndSelectedDate
        {
            get => _endSelectedDate;
            set
            {
                _endSelectedDate = value;
                onPropChange(nameof(EndSelectedDate));
            }
        }

        /// <summary>
        /// IsAll, IsRead and IsUnRead are mutually exclusive choices in the filter popup. Each tap
        /// handler sets one of them true and the other two false, and maps the choice to
        /// SelectedMessageStatus 0, 1 or 2.
        /// </summary>
        private bool isAll;
        public bool IsAll
        {
            get => isAll;
            set
            {
                isAll = value;
                onPropChange(nameof(IsAll));
            }
        }

        private bool isRead;
        public bool IsRead
        {
            get => isRead;
            set
            {
                isRead = value;
                onPropChange(nameof(IsRead));
            }
        }

        private bool isUnRead;
        public bool IsUnRead
        {
            get => isUnRead;
            set
            {
                isUnRead = value;
                onPropChange(nameof(IsUnRead));
            }
        }

        /// <summary>
        /// GetMessagesList shows this button only while Messages.Count is below TotalCount, for
        /// example with 10 of 25 loaded. RestColor hides it on every tab switch.
        /// </summary>
        private bool _showLoadMoreBtn;
        public bool ShowLoadMoreBtn
        {
            get => _showLoadMoreBtn;
            set
            {
                _showLoadMoreBtn = value;
                onPropChange(nameof(ShowLoadMoreBtn));
            }
        }

        private Color _starredTextColor;
        public Color StarredTextColor
        {
            get => _starredTextColor;
            set
            {
                _starredTextColor = value;
                onPropChange(nameof(StarredTextColor));
            }
        }

        private Color _closedTextColor;
        public Color ClosedTextColor
        {
            get => _closedTextColor;
            set
            {
                _closedTextColor = value;
                onPropChange(nameof(ClosedTextColor));
            }
        }

        private Color _archiveTextColor;
        public Color ArchiveTextColor
        {
            get => _archiveTextColor;
            set
            {
                _archiveTextColor = value;
                onPropChange(nameof(ArchiveTextColor));
            }
        }

        #endregion

        #region commands
        private ICommand _selectAllCommand = null;

        public ICommand SelectAllCommand
        {
            get { return _selectAllCommand ?? (_selectAllCommand = new Command(ExecuteSelectAllCommand)); }
        }

        /// <summary>
        /// Flips IsSelectAll while IsListUpdated is false, so the setter marks or unmarks every
        /// loaded message.
        /// </summary>
        void ExecuteSelectAllCommand()
        {
            IsSelectAll = !IsSelectAll;
        }

        private ICommand _editMessagesCommand = null;

        public ICommand EditMessagesCommand
        {
            get { return _editMessagesCommand ?? (_editMessagesCommand = new Command(ExecuteEditMessagesCommand)); }
        }

        /// <summary>
        /// Enters multi-select mode. It stops polling and cancels any pending list request before
        /// the flags change, so a refresh cannot swap in a new list halfway through. It starts with
        /// nothing selected and hides the read markers, then raises AddOrRemoveHeight so the view
        /// can adjust its layout.
        /// </summary>
        void ExecuteEditMessagesCommand()
        {
            StartApi = false;
            cancellationTokenSource.Cancel();
            IsSelectAll = false;
            IsEdit = true;
            Messages.ToList().ForEach(x =>
            {
                x.IsReadVisible = false;
                x.IsEdit = true;
            });
            AddOrRemoveHeight();
        }

        private ICommand _doneCommand = null;

        public ICommand DoneCommand
        {
            get { return _doneCommand ?? (_doneCommand = new Command(ExecuteDoneCommand)); }
        }

        /// <summary>
        /// Leaves multi-select mode and reloads the current tab from page one with default dates,
        /// status and page size and no search text. Polling restarts only after the reload has been
        /// awaited.
        /// </summary>
        async void ExecuteDoneCommand()
        {
            IsEdit = false;
            Messages.ToList().ForEach(x =>
            {
                x.IsReadVisible = true;
                x.IsEdit = false;
            });
            ShowLoading();
            PageNumber = 1;
            TabIndex = -1;
            Messages.Clear();
            Messages = null;
            MenuOptionTabed = true;
            AthleteNameOrSID = string.Empty;
            Rows = CommonHelper.ConvertToString(Constants.Rows);
            InitDate();
            SelectedMessageStatus = 0;
            await GetMessagesList(CommonHelper.ConvertToString(PageNumber), Rows, SelectedMessageType, SelectedMessageStatus, string.Empty, StartSelectedDate.ToString(CustomDateFormat.ISOFormat), EndSelectedDate.ToString(CustomDateFormat.ISOFormat), (int)SelectedMessageFilterType);
            StartApiLoop();
            HideLoading();
        }
        /// <summary>
        /// Re-enables polling and starts ApiThreadLoop without awaiting it. The loop keeps running
        /// until StartApi or IsScreenShowing turns false, or until it finds the whole total loaded.
        /// </summary>
        public void StartApiLoop()
        {
            StartApi = true;
            ApiThreadLoop();
        }


        private ICommand _archiveCommand = null;

        public ICommand ArchiveCommand
        {
            get { return _archiveCommand ?? (_archiveCommand = new Command(ExecuteArchiveCommand)); }
        }

        /// <summary>
        /// Archives the selected messages, or restores them when IsArchivedClicked shows the
        /// archived list is open. Nothing is sent without a connection, without a selection, or if
        /// the user cancels the confirmation. After a response, the list reloads from page one with
        /// defaults, and the loading overlay is hidden whether or not a response came back.
        /// </summary>
        async void ExecuteArchiveCommand()
        {
            try
            {
                if (!await IsInternetAvailableAsync())
                {
                    return;
                }
                if (Messages.Any(o => o.HasSelected))
                {
                    ArchivePostModel archivePostData = null;
                    var requestData = "Notification/UpdateMultipleMessageThreadForArchived";
                    var confirmStatus = false;
                    if (!IsArchivedClicked)
                    {
                        confirmStatus = await Confirm(AppResources.AreYouSureYouWantToArchiveTheSelectedMessages, AppResources.Message, AppResources.Yes, AppResources.Cancel);
                        if (confirmStatus)
                        {
                            ShowLoading();
                            archivePostData = new ArchivePostModel();
                            archivePostData.IsArchived = true;
                            archivePostData.ArchivedMessageList = new List<ArchivedMessageList>();
                        }
                    }
                    else
                    {
                        confirmStatus = await Confirm(AppResources.AreYouSureYouWantToRestoreTheSelectedMessages, AppResources.Message, AppResources.Yes, AppResources.Cancel);
                        if (confirmStatus)
                        {
                            ShowLoading();
                            archivePostData = new ArchivePostModel();
                            archivePostData.IsArchived = false;
                            archivePostData.ArchivedMessageList = new List<ArchivedMessageList>();
                        }
                    }
                    if (confirmStatus)
                    {
                        // Each entry pairs the notification id with the current user's guid and
                        // uses the sender's id as the recipient guid. The Guid constructor throws
                        // on a SenderID that is not guid text, and the catch below then only hides
                        // the loading overlay.
                        Messages.ToList().Where(o => o.HasSelected).ToList().ForEach(x =>
                        {
                            var archiveModel = new ArchivedMessageList
                            {
                                NotificationID = x.NotificationId,
                                UserGuid = new Guid(CommonHelper.ConvertToString(App.CurrentUser.UserGuid)),
                                RecipientUserGuid = new Guid(x.SenderID)
                            };
                            archivePostData.ArchivedMessageList.Add(archiveModel);
                        });
                        // The model is sent as one JSON body holding the IsArchived choice and the
                        // full list of entries.
                        var registrationJsonData = JsonConvert.SerializeObject(archivePostData);
                        var registrationResponse = await DataService.postDataToService(requestData, registrationJsonData);
                        if (registrationResponse != null)
                        {
                            PageNumber = 1;
                            TabIndex = -1;
                            Messages.Clear();
                            Messages = null;
                            MenuOptionTabed = true;
                            AthleteNameOrSID = string.Empty;
                            Rows = CommonHelper.ConvertToString(Constants.Rows);
                            InitDate();
                            SelectedMessageStatus = 0;
                            // IsListUpdated guards the select-all reset, so only the flag changes
                            // and no item's HasSelected is walked or changed.
                            IsListUpdated = true;
                            IsSelectAll = false;
                            IsListUpdated = false;
                            await GetMessagesList(CommonHelper.ConvertToString(PageNumber), Rows, SelectedMessageType, SelectedMessageStatus, string.Empty, StartSelectedDate.ToString(CustomDateFormat.ISOFormat), EndSelectedDate.ToString(CustomDateFormat.ISOFormat), (int)SelectedMessageFilterType);
                        }
                        HideLoading();
                    }
                }
                else
                {
                    Alert(AppResources.PleaseSelectAtLeastOneMessage);
                }
            }
            catch (Exception ex)
            {
                HideLoading();
            }
        }

        private ICommand _markReadCommand = null;

        public ICommand MarkReadCommand
        {
            get { return _markReadCommand ?? (_markReadCommand = new Command(ExecuteMarkReadCommand)); }
        }

        /// <summary>
        /// Asks for confirmation only when at least one message is selected. The request and reload
        /// happen in ChangeMessageReadAndUnReadStatus.
        /// </summary>
        async void ExecuteMarkReadCommand()
        {
            if (Messages.Any(o => o.HasSelected))
            {
                if (await Confirm(AppResources.AreYouSureYouWantToMakeTheSelectedMessagesAsRead, AppResources.Message, AppResources.Yes, AppResources.Cancel))
                {
                    await ChangeMessageReadAndUnReadStatus(IsRead: true);
                }
            }
            else
            {
                Alert(AppResources.PleaseSelectAtLeastOneMessage);
            }
        }

        private ICommand _markUnReadCommand = null;
        public ICommand MarkUnReadCommand
        {
            get { return _markUnReadCommand ?? (_markUnReadCommand = new Command(ExecuteMarkUnReadCommand)); }
        }

        /// <summary>
        /// Same flow as marking read, but it passes false so the selected messages are marked
        /// unread.
        /// </summary>
        async void ExecuteMarkUnReadCommand()
        {
            if (Messages.Any(o => o.HasSelected))
            {
                if (await Confirm(AppResources.AreYouSureYouWantToMakeTheSelectedMessagesAsUnread, AppResources.Message, AppResources.Yes, AppResources.Cancel))
                {
                    await ChangeMessageReadAndUnReadStatus(IsRead: false);
                }
            }
            else
            {
                Alert(AppResources.PleaseSelectAtLeastOneMessage);
            }
        }

        /// <summary>
        /// Sends the selected notification ids as one comma-joined string together with the current
        /// tab's type, status and select-all flag. When a response arrives, it leaves edit mode,
        /// reloads from page one and restarts polling.
        /// </summary>
        async Task ChangeMessageReadAndUnReadStatus(bool IsRead)
        {
            if (!await IsInternetAvailableAsync())
            {
                return;
            }
            ShowLoading();
            var MessagesId = string.Empty;
            var requestData = "Notification/UpdateMarkAsReadUnread";
            // Each id is followed by a comma, and the trailing one is cut off below. Selected ids
            // 12 and 15 build "12,15," and go out as "12,15". Both callers first check that
            // something is selected, so the string is never empty when Remove runs.
            Messages.ToList().Where(o => o.HasSelected).ToList().ForEach(x =>
            {
                MessagesId = MessagesId + x.NotificationId.ToString() + ",";
            });
            var json = JsonConvert.SerializeObject(new
            {
                UserGuid = App.CurrentUser.UserGuid,
                MessageType = SelectedMessageType,
                MessageStatus = SelectedMessageStatus,
                IsRead = IsRead,
                IsSelectAll = IsSelectAll,
                MessagesId = MessagesId.Remove(MessagesId.Length - 1)
            });

            var response = await DataService.postDataToService(requestData, json);
            if (response != null)
            {
                IsEdit = false;
                Messages.ToList().ForEach(x =>
                {
                    x.IsReadVisible = true;
                    x.IsEdit = false;
                });
                PageNumber = 1;
                TabIndex = -1;
                Messages.Clear();
                Messages = null;
                MenuOptionTabed = true;
                AthleteNameOrSID = string.Empty;
                Rows = CommonHelper.ConvertToString(Constants.Rows);
                InitDate();
                SelectedMessageStatus = 0;
                await GetMessagesList(CommonHelper.ConvertToString(PageNumber), Rows, SelectedMessageType, SelectedMessageStatus, string.Empty, StartSelectedDate.ToString(CustomDateFormat.ISOFormat), EndSelectedDate.ToString(CustomDateFormat.ISOFormat), (int)SelectedMessageFilterType);
                StartApiLoop();
            }
            HideLoading();
        }

        /// <summary>
        /// Marks one opened message as read through the same endpoint. It sends a single id with no
        /// comma, IsRead true and IsSelectAll false.
        /// </summary>
        async Task UpadateMessageAsRead(UserMessage userMessage)
        {
            if (!await IsInternetAvailableAsync())
            {
                return;
            }
            var MessagesId = string.Empty;
            var requestData = "Notification/UpdateMarkAsReadUnread";
            MessagesId = MessagesId + userMessage.NotificationId.ToString();
            var json = JsonConvert.SerializeObject(new
            {
                UserGuid = App.CurrentUser.UserGuid,
                MessageType = SelectedMessageType,
                MessageStatus = SelectedMessageStatus,
                IsRead = true,
                IsSelectAll = false,
                MessagesId = MessagesId
            });
            DataService.postDataToService(requestData, json);
        }
        private Command _ComposeMessageCommand = null;
        public Command ComposeMessageCommand
        {
            get { return _ComposeMessageCommand ?? (_ComposeMessageCommand = new Command(() => ExecuteComposeMessageCommandCommand())); }
        }

        /// <summary>
        /// Creates the coach compose page through App.ViewFactory and pushes it. Any exception is
        /// shown to the user as its text in an alert.
        /// </summary>
        async Task ExecuteComposeMessageCommandCommand()
        {
            try
            {
                if (!await IsInternetAvailableAsync())
                {
                    return;
                }
                Microsoft.Maui.Controls.Page page = App.ViewFactory.CreatePageWithGrid(AppMode.Coach, ".Coach.TwoWayComposeMessagePageModel", ".Coach.TwoWayComposeMessagePage", true);
                await Push(page);
            }
            catch (Exception ex)
            {

                UserDialogs.Instance.AlertAsync(CommonHelper.ConvertToString(ex));
            }
        }


        private Command _AllTapped = null;
        public Command AllTapped
        {
            get => _AllTapped ?? (_AllTapped = new Command(() => ExecuteAllTapped()));
        }

        /// <summary>
        /// All-messages tab: message type 0 with the message filter, the received-list endpoint and
        /// a badge from AllMessagesCount. Like the other tab commands, it cancels the pending
        /// request and resets paging, search text, dates and status before it loads page one.
        /// </summary>
        async Task ExecuteAllTapped()
        {
            try
            {
                RestColor();
                SetGrayImages();
                IsArchivedVisible = true;
                IsStarredClicked = false;
                IsClosedClicked = false;
                IsArchivedClicked = false;
                // Cancels the previous tab's request before this one starts. GetMessagesList also
                // cancels and replaces the source before sending its own request.
                cancellationTokenSource.Cancel();
                ShowLoading();
                PageNumber = 1;
                TabIndex = -1;
                Messages.Clear();
                Messages = null;
                MenuOptionTabed = true;
                AthleteNameOrSID = string.Empty;
                Rows = CommonHelper.ConvertToString(Constants.Rows);

                IsMessageSelected = true;
                SelectedMessageType = 0;
                SelectedMessagesTypeText = AppResources.Messages;
                SelectedMessageTypeImage = "messages_path";
                SelectedMessageFilterType = MessageFilterType.Message;
                CountText = Count.AllMessagesCount == 0 ? string.Empty : CommonHelper.ConvertToString(Count.AllMessagesCount);

                InitDate();
                SelectedMessageStatus = 0;

                // The selected colors are set after RestColor; in the other order, RestColor would
                // paint this tab unselected again.
                AllTabBackgroundColor = Color.FromArgb(SelectedTabBackGroundColor);
                AllTabTextColor = Color.FromArgb(SelectedTabTextColor);
                if (MessagesCountPopup != null)
                {
                    CloseMessagesCountPopup();
                }
                await GetMessagesList(CommonHelper.ConvertToString(PageNumber), Rows, 0, SelectedMessageStatus, string.Empty, StartSelectedDate.ToString(CustomDateFormat.ISOFormat), EndSelectedDate.ToString(CustomDateFormat.ISOFormat), (int)SelectedMessageFilterType);

                HideLoading();
            }
            catch (Exception ex)
            {

            }
        }

        private Command _directTapped = null;
        public Command DirectTapped
        {
            get => _directTapped ?? (_directTapped = new Command((e) => ExecuteDirectTapped(e)));
        }

        /// <summary>
        /// Direct tab: message type 1 with the message filter and a badge from DirectMessageCount.
        /// Its icon switches to the white direct-message image.
        /// </summary>
        async Task ExecuteDirectTapped(object obj)
        {
            try
            {
                RestColor();
                SetGrayImages();
                DirectMessageImage = "direct_message_white.png";
                IsArchivedVisible = true;
                IsStarredClicked = false;
                IsClosedClicked = false;
                IsArchivedClicked = false;
                cancellationTokenSource.Cancel();

                ShowLoading();
                PageNumber = 1;
                TabIndex = -1;
                Messages.Clear();
                Messages = null;
                MenuOptionTabed = true;
                AthleteNameOrSID = string.Empty;
                Rows = CommonHelper.ConvertToString(Constants.Rows);
                IsMessageSelected = true;
                SelectedMessagesTypeText = AppResources.Direct;
                SelectedMessageTypeImage = "direct_user_gray.png";
                CountText = Count.DirectMessageCount == 0 ? string.Empty : CommonHelper.ConvertToString(Count.DirectMessageCount);
                SelectedMessageType = 1;
                DirectTabBackgroundColor = Color.FromArgb(SelectedTabBackGroundColor);
                DirectTabTextColor = Color.FromArgb(SelectedTabTextColor);
                SelectedMessageFilterType = MessageFilterType.Message;
                CloseMessagesCountPopup();
                InitDate();
                SelectedMessageStatus = 0;
                await GetMessagesList(CommonHelper.ConvertToString(PageNumber), Rows, 1, SelectedMessageStatus, string.Empty, StartSelectedDate.ToString(CustomDateFormat.ISOFormat), EndSelectedDate.ToString(CustomDateFormat.ISOFormat), (int)SelectedMessageFilterType);

                HideLoading();
            }
            catch (Exception ex)
            {

            }
        }

        private Command _groupTapped = null;
        public Command GroupTapped
        {
            get => _groupTapped ?? (_groupTapped = new Command((e) => ExecuteGroupTapped(e)));
        }

        /// <summary>
        /// Group tab: message type 2 with the message filter and a badge from GroupMessageCount.
        /// </summary>
        async Task ExecuteGroupTapped(object obj)
        {
            try
            {
                RestColor();
                SetGrayImages();
                GroupMessageImage = "group_message_white.png";
                IsArchivedVisible = true;
                IsStarredClicked = false;
                IsClosedClicked = false;
                IsArchivedClicked = false;
                cancellationTokenSource.Cancel();
                ShowLoading();
                PageNumber = 1;
                TabIndex = -1;
                Messages.Clear();
                Messages = null;
                MenuOptionTabed = true;
                AthleteNameOrSID = string.Empty;
                Rows = CommonHelper.ConvertToString(Constants.Rows);
                IsMessageSelected = true;
                SelectedMessagesTypeText = AppResources.Group;
                SelectedMessageTypeImage = "group_user_gray.png";
                CountText = Count.GroupMessageCount == 0 ? string.Empty : CommonHelper.ConvertToString(Count.GroupMessageCount);
                SelectedMessageType = 2;
                GroupTabBackgroundColor = Color.FromArgb(SelectedTabBackGroundColor);
                GroupTabTextColor = Color.FromArgb(SelectedTabTextColor);
                SelectedMessageFilterType = MessageFilterType.Message;
                CloseMessagesCountPopup();
                InitDate();
                SelectedMessageStatus = 0;
                await GetMessagesList(CommonHelper.ConvertToString(PageNumber), Rows, 2, SelectedMessageStatus, string.Empty, StartSelectedDate.ToString(CustomDateFormat.ISOFormat), EndSelectedDate.ToString(CustomDateFormat.ISOFormat), (int)SelectedMessageFilterType);
                HideLoading();
            }
            catch (Exception ex)
            {

            }
        }

        private Command _allAnnouncementsTapped = null;
        public Command AllAnnouncementsTapped
        {
            get => _allAnnouncementsTapped ?? (_allAnnouncementsTapped = new Command(() => ExecuteAllAnnouncements()));
        }

        /// <summary>
        /// All-announcements tab: message type 3 with the announcement filter and a badge from
        /// AllAnnouncementsCount. The constructor runs it directly when the app was opened from a
        /// notification.
        /// </summary>
        async Task ExecuteAllAnnouncements()
        {
            try
            {
                IsArchivedVisible = true;
                IsStarredClicked = false;
                IsClosedClicked = false;
                IsArchivedClicked = false;
                cancellationTokenSource.Cancel();
                ShowLoading();
                PageNumber = 1;
                TabIndex = -1;
                Messages.Clear();
                Messages = null;
                MenuOptionTabed = true;
                AthleteNameOrSID = string.Empty;
                Rows = CommonHelper.ConvertToString(Constants.Rows);
                IsMessageSelected = true;
                SelectedMessagesTypeText = AppResources.Announcements;
                SelectedMessageTypeImage = "anouncement_grey";
                CountText = Count.AllAnnouncementsCount == 0 ? string.Empty : CommonHelper.ConvertToString(Count.AllAnnouncementsCount);
                RestColor();
                AllAnnouncementsBackgroundColor = Color.FromArgb(SelectedTabBackGroundColor);
                AllAnnouncementsTextColor = Color.FromArgb(SelectedTabTextColor);
                SelectedMessageType = 3;
                SelectedMessageFilterType = MessageFilterType.Announcements;
                if (MessagesCountPopup != null)
                {
                    CloseMessagesCountPopup();
                }
                InitDate();
                SelectedMessageStatus = 0;
                await GetMessagesList(CommonHelper.ConvertToString(PageNumber), Rows, SelectedMessageType, SelectedMessageStatus, string.Empty, StartSelectedDate.ToString(CustomDateFormat.ISOFormat), EndSelectedDate.ToString(CustomDateFormat.ISOFormat), (int)SelectedMessageFilterType);
                HideLoading();
            }
            catch (Exception ex)
            {

            }
        }

        private Command _injuryTapped = null;
        public Command InjuryTapped
        {
            get => _injuryTapped ?? (_injuryTapped = new Command(() => ExecuteInjuryTapped()));
        }

        /// <summary>
        /// Injury tab: message type 4 with the announcement filter and a badge from InjuryAlerts.
        /// </summary>
        async Task ExecuteInjuryTapped()
        {
            try
            {
                SetGrayImages();
                InjuryAnnouncementImage = "compose_treatment_white.png";
                IsArchivedVisible = true;
                IsStarredClicked = false;
                IsClosedClicked = false;
                IsArchivedClicked = false;
                cancellationTokenSource.Cancel();
                ShowLoading();
                PageNumber = 1;
                TabIndex = -1;
                Messages.Clear();
                Messages = null;
                MenuOptionTabed = true;
                AthleteNameOrSID = string.Empty;
                Rows = CommonHelper.ConvertToString(Constants.Rows);
                IsMessageSelected = true;
                SelectedMessagesTypeText = AppResources.Injury;
                SelectedMessageTypeImage = "anouncement_gray.png";
                CountText = Count.InjuryAlerts == 0 ? string.Empty : CommonHelper.ConvertToString(Count.InjuryAlerts);
                RestColor();
                InjuryTabBackgroundColor = Color.FromArgb(SelectedTabBackGroundColor);
                InjuryTabTextColor = Color.FromArgb(SelectedTabTextColor);
                SelectedMessageType = 4;
                SelectedMessageFilterType = MessageFilterType.Announcements;
                CloseMessagesCountPopup();
                InitDate();
                SelectedMessageStatus = 0;
                await GetMessagesList(CommonHelper.ConvertToString(PageNumber), Rows, SelectedMessageType, SelectedMessageStatus, string.Empty, StartSelectedDate.ToString(CustomDateFormat.ISOFormat), EndSelectedDate.ToString(CustomDateFormat.ISOFormat), (int)SelectedMessageFilterType);
                HideLoading();
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Null-safe close, so the tab commands can call it whether or not a count popup was ever
        /// set.
        /// </summary>
        private void CloseMessagesCountPopup()
        {
            if (MessagesCountPopup != null)
            {
                MessagesCountPopup.Close();
            }
        }

        private Command _dailyTreatmentTapped = null;
        public Command DailyTreatmentTapped
        {
            get => _dailyTreatmentTapped ?? (_dailyTreatmentTapped = new Command(() => ExecuteDailyTreatmentTapped()));
        }

        /// <summary>
        /// Daily Treatment tab: message type 5 with the announcement filter and a badge from
        /// TreatmentAlerts.
        /// </summary>
        async Task ExecuteDailyTreatmentTapped()
        {
            try
            {
                SetGrayImages();
                DailyTreatmentImage = "compose_treatment_white.png";
                IsArchivedVisible = true;
                IsStarredClicked = false;
                IsClosedClicked = false;
                IsArchivedClicked = false;
                cancellationTokenSource.Cancel();
                ShowLoading();
                PageNumber = 1;
                TabIndex = -1;
                Messages.Clear();
                Messages = null;
                MenuOptionTabed = true;
                AthleteNameOrSID = string.Empty;
                Rows = CommonHelper.ConvertToString(Constants.Rows);
                IsMessageSelected = true;
                SelectedMessagesTypeText = AppResources.DailyTreatment;
                SelectedMessageTypeImage = "anouncement_gray.png";
                CountText = Count.TreatmentAlerts == 0 ? string.Empty : CommonHelper.ConvertToString(Count.TreatmentAlerts);
                SelectedMessageType = 5;
                SelectedMessageFilterType = MessageFilterType.Announcements;
                RestColor();
                DailyTreatmentTabBackgroundColor = Color.FromArgb(SelectedTabBackGroundColor);
                DailyTreatmentTabTextColor = Color.FromArgb(SelectedTabTextColor);
                CloseMessagesCountPopup();
                InitDate();
                SelectedMessageStatus = 0;
                await GetMessagesList(CommonHelper.ConvertToString(PageNumber), Rows, SelectedMessageType, SelectedMessageStatus, string.Empty, StartSelectedDate.ToString(CustomDateFormat.ISOFormat), EndSelectedDate.ToString(CustomDateFormat.ISOFormat), (int)SelectedMessageFilterType);
                HideLoading();
            }
            catch (Exception ex)
            {

            }
        }


        private Command _scheduleAlertsTappedTapped = null;
        public Command ScheduleAlertsTapped
        {
            get => _scheduleAlertsTappedTapped ?? (_scheduleAlertsTappedTapped = new Command(() => ExecuteScheduleAlertsTapped()));
        }

        /// <summary>
        /// Schedule Alerts tab: message type 6 with the announcement filter and a badge from
        /// Alerts.
        /// </summary>
        async Task ExecuteScheduleAlertsTapped()
        {
            try
            {
                SetGrayImages();
                ScheduleAlertsImage = "compose_schedule_alert_white.png";
                IsArchivedVisible = true;
                IsStarredClicked = false;
                IsClosedClicked = false;
                IsArchivedClicked = false;
                cancellationTokenSource.Cancel();
                ShowLoading();
                PageNumber = 1;
                TabIndex = -1;
                Messages.Clear();
                Messages = null;
                MenuOptionTabed = true;
                AthleteNameOrSID = string.Empty;
                Rows = CommonHelper.ConvertToString(Constants.Rows);
                IsMessageSelected = true;
                SelectedMessagesTypeText = AppResources.ScheduleAlerts;
                SelectedMessageTypeImage = "anouncement_gray.png";
                CountText = Count.Alerts == 0 ? string.Empty : CommonHelper.ConvertToString(Count.Alerts);
                SelectedMessageType = 6;
                SelectedMessageFilterType = MessageFilterType.Announcements;
                RestColor();
                ScheduleAlertsTabBackgroundColor = Color.FromArgb(SelectedTabBackGroundColor);
                ScheduleAlertsTabTextColor = Color.FromArgb(SelectedTabTextColor);
                CloseMessagesCountPopup();
                InitDate();
                SelectedMessageStatus = 0;
                await GetMessagesList(CommonHelper.ConvertToString(PageNumber), Rows, SelectedMessageType, SelectedMessageStatus, string.Empty, StartSelectedDate.ToString(CustomDateFormat.ISOFormat), EndSelectedDate.ToString(CustomDateFormat.ISOFormat), (int)SelectedMessageFilterType);
                HideLoading();
            }
            catch (Exception ex)
            {

            }
        }



        private Command _sentMessageTappedCommand = null;
        public Command SentMessageTappedCommand
        {
            get => _sentMessageTappedCommand ?? (_sentMessageTappedCommand = new Command(() => ExecuteSentMessageTapped()));
        }

        /// <summary>
        /// Sent messages tab. IsMessageSelected false routes the request to the sent-list endpoint,
        /// and IsArchivedVisible false hides the archive action on each item. It uses message type
        /// 0 and shows no badge.
        /// </summary>
        async Task ExecuteSentMessageTapped()
        {
            try
            {
                SetGrayImages();
                SentMessageImage = "messages_path_white.png";
                IsArchivedVisible = false;
                IsStarredClicked = false;
                IsClosedClicked = false;
                IsArchivedClicked = false;
                cancellationTokenSource.Cancel();
                ShowLoading();
                PageNumber = 1;
                TabIndex = -1;
                Messages.Clear();
                Messages = null;
                MenuOptionTabed = true;
                AthleteNameOrSID = string.Empty;
                Rows = CommonHelper.ConvertToString(Constants.Rows);
                IsMessageSelected = false;
                SelectedMessagesTypeText = AppResources.SentMessages;
                SelectedMessageTypeImage = "sent_gray.png";
                CountText = string.Empty;
                SelectedMessageType = 0;
                SelectedMessageFilterType = MessageFilterType.Message;
                RestColor();
                SentMessageBackgroundColor = Color.FromArgb(SelectedTabBackGroundColor);
                SentMessageTextColor = Color.FromArgb(SelectedTabTextColor);
                CloseMessagesCountPopup();
                InitDate();
                SelectedMessageStatus = 0;
                await GetMessagesList(CommonHelper.ConvertToString(PageNumber), Rows, SelectedMessageType, SelectedMessageStatus, string.Empty, StartSelectedDate.ToString(CustomDateFormat.ISOFormat), EndSelectedDate.ToString(CustomDateFormat.ISOFormat), (int)SelectedMessageFilterType);
                HideLoading();
            }
            catch (Exception ex)
            {

            }
        }

        private Command _sentAnnouncementsTappedCommand = null;
        public Command SentAnnouncementsTappedCommand
        {
            get => _sentAnnouncementsTappedCommand ?? (_sentAnnouncementsTappedCommand = new Command(() => ExecuteSentAnnouncementsTapped()));
        }

        /// <summary>
        /// Sent announcements tab: the sent-list endpoint, message type 3 with the announcement
        /// filter, and the archive action hidden.
        /// </summary>
        async Task ExecuteSentAnnouncementsTapped()
        {
            try
            {
                SetGrayImages();
                SentAnnouncementImage = "announcement_white.png";
                IsArchivedVisible = false;
                IsStarredClicked = false;
                IsClosedClicked = false;
                IsArchivedClicked = false;
                cancellationTokenSource.Cancel();
                ShowLoading();
                PageNumber = 1;
                TabIndex = -1;
                Messages.Clear();
                Messages = null;
                MenuOptionTabed = true;
                AthleteNameOrSID = string.Empty;
                Rows = CommonHelper.ConvertToString(Constants.Rows);
                IsMessageSelected = false;
                SelectedMessagesTypeText = AppResources.SentAnnouncements;
                SelectedMessageTypeImage = "sent_gray.png";
                CountText = string.Empty;
                SelectedMessageType = 3;
                SelectedMessageFilterType = MessageFilterType.Announcements;
                RestColor();
                SentAnnouncementsBackgroundColor = Color.FromArgb(SelectedTabBackGroundColor);
                SentAnnouncementsTextColor = Color.FromArgb(SelectedTabTextColor);
                CloseMessagesCountPopup();
                InitDate();
                SelectedMessageStatus = 0;
                await GetMessagesList(CommonHelper.ConvertToString(PageNumber), Rows, SelectedMessageType, SelectedMessageStatus, string.Empty, StartSelectedDate.ToString(CustomDateFormat.ISOFormat), EndSelectedDate.ToString(CustomDateFormat.ISOFormat), (int)SelectedMessageFilterType);
                HideLoading();
            }
            catch (Exception ex)
            {

            }
        }

        private Command _starredMessageTappedCommand = null;
        public Command StarredMessageTappedCommand
        {
            get => _starredMessageTappedCommand ?? (_starredMessageTappedCommand = new Command(() => ExecuteStarredMessageTapped()));
        }

        /// <summary>
        /// Starred messages tab: IsStarred is sent as true with message type 0 and the message
        /// filter. It shows no badge.
        /// </summary>
        async Task ExecuteStarredMessageTapped()
        {
            try
            {
                SetGrayImages();
                StarredMessageImage = "messages_path_white.png";
                IsArchivedVisible = true;
                IsStarredClicked = true;
                IsClosedClicked = false;
                IsArchivedClicked = false;
                cancellationTokenSource.Cancel();
                ShowLoading();
                PageNumber = 1;
                TabIndex = -1;
                Messages.Clear();
                Messages = null;
                MenuOptionTabed = true;
                AthleteNameOrSID = string.Empty;
                Rows = CommonHelper.ConvertToString(Constants.Rows);
                IsMessageSelected = true;
                SelectedMessagesTypeText = AppResources.StarredMessages;
                SelectedMessageTypeImage = "star_gray_icon.png";
                CountText = string.Empty;
                SelectedMessageType = 0;
                SelectedMessageFilterType = MessageFilterType.Message;
                RestColor();
                StarredMessageBackgroundColor = Color.FromArgb(SelectedTabBackGroundColor);
                StarredMessageTextColor = Color.FromArgb(SelectedTabTextColor);
                CloseMessagesCountPopup();
                InitDate();
                SelectedMessageStatus = 0;
                await GetMessagesList(CommonHelper.ConvertToString(PageNumber), Rows, SelectedMessageType, SelectedMessageStatus, string.Empty, StartSelectedDate.ToString(CustomDateFormat.ISOFormat), EndSelectedDate.ToString(CustomDateFormat.ISOFormat), (int)SelectedMessageFilterType);
                HideLoading();
            }
            catch (Exception ex)
            {

            }
        }

        private Command _starredAnnouncementsTappedCommand = null;
        public Command StarredAnnouncementsTappedCommand
        {
            get => _starredAnnouncementsTappedCommand ?? (_starredAnnouncementsTappedCommand = new Command(() => ExecuteStarredAnnouncementsTapped()));
        }

        /// <summary>
        /// Starred announcements tab: IsStarred is sent as true with message type 3 and the
        /// announcement filter.
        /// </summary>
        async Task ExecuteStarredAnnouncementsTapped()
        {
            try
            {
                SetGrayImages();
                StarredAnnouncementImage = "announcement_white.png";
                IsArchivedVisible = true;
                IsStarredClicked = true;
                IsClosedClicked = false;
                IsArchivedClicked = false;
                cancellationTokenSource.Cancel();
                ShowLoading();
                PageNumber = 1;
                TabIndex = -1;
                Messages.Clear();
                Messages = null;
                MenuOptionTabed = true;
                AthleteNameOrSID = string.Empty;
                Rows = CommonHelper.ConvertToString(Constants.Rows);
                IsMessageSelected = true;
                SelectedMessagesTypeText = AppResources.StarredAnnouncements;
                SelectedMessageTypeImage = "star_gray_icon.png";
                CountText = string.Empty;
                SelectedMessageType = 3;
                SelectedMessageFilterType = MessageFilterType.Announcements;
                RestColor();
                StarredAnnouncementsBackgroundColor = Color.FromArgb(SelectedTabBackGroundColor);
                StarredAnnouncementsTextColor = Color.FromArgb(SelectedTabTextColor);
                CloseMessagesCountPopup();
                InitDate();
                SelectedMessageStatus = 0;
                await GetMessagesList(CommonHelper.ConvertToString(PageNumber), Rows, SelectedMessageType, SelectedMessageStatus, string.Empty, StartSelectedDate.ToString(CustomDateFormat.ISOFormat), EndSelectedDate.ToString(CustomDateFormat.ISOFormat), (int)SelectedMessageFilterType);
                HideLoading();
            }
            catch (Exception ex)
            {

            }
        }

        private Command _archivedMessageTappedCommand = null;
        public Command ArchivedMessageTappedCommand
        {
            get => _archivedMessageTappedCommand ?? (_archivedMessageTappedCommand = new Command(() => ExecuteArchivedMessageTapped()));
        }

        /// <summary>
        /// Archived messages tab: IsArchived is sent as true with message type 0. While it is open,
        /// the bulk archive command restores the selected messages instead of archiving them.
        /// </summary>
        async Task ExecuteArchivedMessageTapped()
        {
            try
            {
                SetGrayImages();
                ArchiveMessageImage = "messages_path_white.png";
                IsArchivedVisible = true;
                IsStarredClicked = false;
                IsClosedClicked = false;
                IsArchivedClicked = true;
                cancellationTokenSource.Cancel();
                ShowLoading();
                PageNumber = 1;
                TabIndex = -1;
                Messages.Clear();
                Messages = null;
                MenuOptionTabed = true;
                AthleteNameOrSID = string.Empty;
                Rows = CommonHelper.ConvertToString(Constants.Rows);
                IsMessageSelected = true;
                SelectedMessagesTypeText = AppResources.ArchivedMessages;
                SelectedMessageTypeImage = "compose_archive_gray.png";
                CountText = string.Empty;
                SelectedMessageType = 0;
                SelectedMessageFilterType = MessageFilterType.Message;
                RestColor();
                ArchivedMessageBackgroundColor = Color.FromArgb(SelectedTabBackGroundColor);
                ArchivedMessageTextColor = Color.FromArgb(SelectedTabTextColor);
                CloseMessagesCountPopup();
                InitDate();
                SelectedMessageStatus = 0;
                await GetMessagesList(CommonHelper.ConvertToString(PageNumber), Rows, SelectedMessageType, SelectedMessageStatus, string.Empty, StartSelectedDate.ToString(CustomDateFormat.ISOFormat), EndSelectedDate.ToString(CustomDateFormat.ISOFormat), (int)SelectedMessageFilterType);
                HideLoading();
            }
            catch (Exception ex)
            {

            }
        }

        private Command _archivedAnnouncementsTappedCommand = null;
        public Command ArchivedAnnouncementsTappedCommand
        {
            get => _archivedAnnouncementsTappedCommand ?? (_archivedAnnouncementsTappedCommand = new Command(() => ExecuteArchivedAnnouncementsTapped()));
        }

        /// <summary>
        /// Archived announcements tab: IsArchived is sent as true with message type 3 and the
        /// announcement filter. The bulk command restores here as well.
        /// </summary>
        async Task ExecuteArchivedAnnouncementsTapped()
        {
            try
            {
                SetGrayImages();
                ArchiveAnnouncementImage = "announcement_white.png";
                IsArchivedVisible = true;
                IsStarredClicked = false;
                IsClosedClicked = false;
                IsArchivedClicked = true;
                cancellationTokenSource.Cancel();
                ShowLoading();
                PageNumber = 1;
                TabIndex = -1;
                Messages.Clear();
                Messages = null;
                MenuOptionTabed = true;
                AthleteNameOrSID = string.Empty;
                Rows = CommonHelper.ConvertToString(Constants.Rows);
                IsMessageSelected = true;
                SelectedMessagesTypeText = AppResources.ArchivedAnnouncements;
                SelectedMessageTypeImage = "compose_archive_gray.png";
                CountText = string.Empty;
                SelectedMessageType = 3;
                SelectedMessageFilterType = MessageFilterType.Announcements;
                RestColor();
                ArchivedAnnouncementsBackgroundColor = Color.FromArgb(SelectedTabBackGroundColor);
                ArchivedAnnouncementsTextColor = Color.FromArgb(SelectedTabTextColor);
                CloseMessagesCountPopup();
                InitDate();
                SelectedMessageStatus = 0;
                await GetMessagesList(CommonHelper.ConvertToString(PageNumber), Rows, SelectedMessageType, SelectedMessageStatus, string.Empty, StartSelectedDate.ToString(CustomDateFormat.ISOFormat), EndSelectedDate.ToString(CustomDateFormat.ISOFormat), (int)SelectedMessageFilterType);
                HideLoading();
            }
            catch (Exception ex)
            {

            }
        }


        private Command _starredTappedComand = null;
        public Command StarredTappedComand
        {
            get => _starredTappedComand ?? (_starredTappedComand = new Command(() => ExecuteStarredTapped()));
        }

        /// <summary>
        /// Starred tab: IsStarred is sent as true. It keeps SelectedMessageType and
        /// SelectedMessageFilterType from the tab shown before it, and it leaves the icons
        /// unchanged.
        /// </summary>
        async Task ExecuteStarredTapped()
        {
            try
            {
                IsArchivedVisible = true;
                IsStarredClicked = true;
                IsClosedClicked = false;
                IsArchivedClicked = false;
                cancellationTokenSource.Cancel();
                ShowLoading();
                PageNumber = 1;
                TabIndex = -1;
                Messages.Clear();
                Messages = null;
                MenuOptionTabed = true;
                AthleteNameOrSID = string.Empty;
                Rows = CommonHelper.ConvertToString(Constants.Rows);
                IsMessageSelected = true;
                SelectedMessagesTypeText = AppResources.Starred;
                SelectedMessageTypeImage = "star_gray_icon.png";
                CountText = string.Empty;
                RestColor();
                StarredBackgroundColor = Color.FromArgb(SelectedTabBackGroundColor);
                StarredTextColor = Color.FromArgb(SelectedTabTextColor);
                CloseMessagesCountPopup();
                InitDate();
                await GetMessagesList(CommonHelper.ConvertToString(PageNumber), Rows, SelectedMessageType, SelectedMessageStatus, string.Empty, StartSelectedDate.ToString(CustomDateFormat.ISOFormat), EndSelectedDate.ToString(CustomDateFormat.ISOFormat), (int)SelectedMessageFilterType);
                HideLoading();
            }
            catch (Exception ex)
            {

            }

        }

        private Command _closedTappedComand = null;
        public Command ClosedTappedComand
        {
            get => _closedTappedComand ?? (_closedTappedComand = new Command(() => ExecuteClosedTapped()));
        }

        /// <summary>
        /// Closed tab: IsClosed is sent as true with message type 0 and the message filter. Its
        /// icon switches to the white lock image.
        /// </summary>
        async Task ExecuteClosedTapped()
        {
            try
            {
                SetGrayImages();
                ClosedMessageImage = "lock_white.png";
                IsArchivedVisible = true;
                IsStarredClicked = false;
                IsClosedClicked = true;
                IsArchivedClicked = false;
                cancellationTokenSource.Cancel();
                ShowLoading();
                PageNumber = 1;
                TabIndex = -1;
                Messages.Clear();
                Messages = null;
                MenuOptionTabed = true;
                AthleteNameOrSID = string.Empty;
                Rows = CommonHelper.ConvertToString(Constants.Rows);
                IsMessageSelected = true;
                SelectedMessagesTypeText = AppResources.ClosedSmall;
                SelectedMessageTypeImage = "gray_lock.png";
                CountText = string.Empty;
                RestColor();
                SelectedMessageType = 0;
                SelectedMessageFilterType = MessageFilterType.Message;
                ClosedBackgroundColor = Color.FromArgb(SelectedTabBackGroundColor);
                ClosedTextColor = Color.FromArgb(SelectedTabTextColor);
                CloseMessagesCountPopup();
                InitDate();
                await GetMessagesList(CommonHelper.ConvertToString(PageNumber), Rows, SelectedMessageType, SelectedMessageStatus, string.Empty, StartSelectedDate.ToString(CustomDateFormat.ISOFormat), EndSelectedDate.ToString(CustomDateFormat.ISOFormat), (int)SelectedMessageFilterType);
                HideLoading();
            }
            catch (Exception ex)
            {

            }
        }

        private Command _archiveTappedComand = null;
        public Command ArchiveTappedComand
        {
            get => _archiveTappedComand ?? (_archiveTappedComand = new Command(() => ExecuteArchiveTapped()));
        }

        /// <summary>
        /// Archive tab: IsArchived is sent as true with message type 0 and the message filter. This
        /// turns the bulk command into a restore.
        /// </summary>
        async Task ExecuteArchiveTapped()
        {
            try
            {
                IsArchivedVisible = true;
                IsStarredClicked = false;
                IsClosedClicked = false;
                IsArchivedClicked = true;
                cancellationTokenSource.Cancel();
                ShowLoading();
                PageNumber = 1;
                TabIndex = -1;
                Messages.Clear();
                Messages = null;
                MenuOptionTabed = true;
                AthleteNameOrSID = string.Empty;
                Rows = CommonHelper.ConvertToString(Constants.Rows);
                IsMessageSelected = true;
                SelectedMessagesTypeText = AppResources.Archive;
                SelectedMessageTypeImage = "compose_archive_gray.png";
                CountText = string.Empty;
                RestColor();
                ArchiveBackgroundColor = Color.FromArgb(SelectedTabBackGroundColor);
                ArchiveTextColor = Color.FromArgb(SelectedTabTextColor);
                SelectedMessageType = 0;
                SelectedMessageFilterType = MessageFilterType.Message;
                CloseMessagesCountPopup();
                InitDate();
                await GetMessagesList(CommonHelper.ConvertToString(PageNumber), Rows, SelectedMessageType, SelectedMessageStatus, string.Empty, StartSelectedDate.ToString(CustomDateFormat.ISOFormat), EndSelectedDate.ToString(CustomDateFormat.ISOFormat), (int)SelectedMessageFilterType);
                HideLoading();
            }
            catch (Exception ex)
            {

            }
        }

        private Command _athleteNameOrSIDChangedCmd = null;

        public Command AthleteNameOrSIDChangedCmd
        {
            get { return _athleteNameOrSIDChangedCmd ?? (_athleteNameOrSIDChangedCmd = new Command(async () => AthleteNameOrSIDChangedCmdExecute())); }
        }


        /// <summary>
        /// Reacts to changes in the search text. The first call after a tab or reset only clears
        /// MenuOptionTabed and returns, so the programmatic clearing of AthleteNameOrSID does not
        /// start a search. Otherwise it cancels the pending request and stops polling.
        /// </summary>
        async void AthleteNameOrSIDChangedCmdExecute()
        {
            if (MenuOptionTabed)
            {
                MenuOptionTabed = false;
                return;
            }
            cancellationTokenSource.Cancel();
            StartApi = false;
            // A search runs only with three or more characters, or with none. "ab" sends nothing,
            // "abc" searches, and clearing the box reloads the full list and restarts polling.
            if (AthleteNameOrSID != null && AthleteNameOrSID.Length > 2)
            {
                CallMessageListForSearch();
            }
            else if (AthleteNameOrSID != null && AthleteNameOrSID.Length == 0)
            {
                CallMessageListForSearch();
                StartApiLoop();
            }
        }

        /// <summary>
        /// Drops the current list and TotalCount, then loads page one with the current search text
        /// through CallMessageListApi.
        /// </summary>
        async void CallMessageListForSearch()
        {
            Messages = null;
            PageNumber = 1;
            TotalCount = 0;
            await CallMessageListApi(1);
        }

        public ICommand AllTypeTapCommand
        {
            get
            {
                return new Command(AllTypeTap);
            }
        }

        /// <summary>
        /// Only sets the flags for the all-status choice. The request goes out when
        /// ExecuteApplyFilterCommand runs.
        /// </summary>
        async void AllTypeTap(object obj)
        {
            IsAll = true;
            IsRead = false;
            IsUnRead = false;
            SelectedMessageStatus = 0;
        }

        public ICommand ReadTapCommand
        {
            get
            {
                return new Command(ReadTypeTap);
            }
        }

        /// <summary>
        /// Selects status 1 in the filter popup and leaves the load to ExecuteApplyFilterCommand.
        /// </summary>
        async void ReadTypeTap(object obj)
        {
            IsAll = false;
            IsRead = true;
            IsUnRead = false;
            SelectedMessageStatus = 1;
        }


        public ICommand UnreadTapCommand
        {
            get
            {
                return new Command(UnreadTypeTap);
            }
        }

        /// <summary>
        /// Selects status 2 in the filter popup and leaves the load to ExecuteApplyFilterCommand.
        /// </summary>
        async void UnreadTypeTap(object obj)
        {
            IsAll = false;
            IsRead = false;
            IsUnRead = true;
            SelectedMessageStatus = 2;
        }


        public ICommand ApplyFilterCommand
        {
            get
            {
                return new Command(ExecuteApplyFilterCommand);
            }
        }

        /// <summary>
        /// Reloads page one with the dates the user chose and the read status picked in the popup,
        /// then restarts polling. It clears the existing collection instead of replacing it, blanks
        /// the search text and resets the page size.
        /// </summary>
        async void ExecuteApplyFilterCommand(object obj)
        {
            try
            {
                ShowLoading();
                cancellationTokenSource.Cancel();
                PageNumber = 1;
                TabIndex = -1;
                await Task.Delay(1000);

                ShowLoadMoreBtn = false;
                Messages.Clear();
                MenuOptionTabed = true;
                AthleteNameOrSID = string.Empty;
                Rows = CommonHelper.ConvertToString(Constants.Rows);
                // The tap handlers keep these three flags exclusive, so one request goes out, with
                // status 0, 1 or 2 passed as a literal.
                if (IsAll)
                {

                    await GetMessagesList(CommonHelper.ConvertToString(PageNumber), Rows, SelectedMessageType, 0, string.Empty, StartSelectedDate.ToString(CustomDateFormat.ISOFormat), EndSelectedDate.ToString(CustomDateFormat.ISOFormat), (int)SelectedMessageFilterType);
                    HideLoading();
                }
                if (IsRead)
                {
                    await GetMessagesList(CommonHelper.ConvertToString(PageNumber), Rows, SelectedMessageType, 1, string.Empty, StartSelectedDate.ToString(CustomDateFormat.ISOFormat), EndSelectedDate.ToString(CustomDateFormat.ISOFormat), (int)SelectedMessageFilterType);
                    HideLoading();
                }
                if (IsUnRead)
                {
                    await GetMessagesList(CommonHelper.ConvertToString(PageNumber), Rows, SelectedMessageType, 2, string.Empty, StartSelectedDate.ToString(CustomDateFormat.ISOFormat), EndSelectedDate.ToString(CustomDateFormat.ISOFormat), (int)SelectedMessageFilterType);
                    HideLoading();
                }
                StartApiLoop();
            }
            catch (Exception ex)
            {

            }
        }

        public ICommand ResetCommand
        {
            get
            {
                return new Command(ExecuteResetCommand);
            }
        }

        /// <summary>
        /// Puts status and dates back to their defaults and reloads page one, keeping the current
        /// search text because CallMessageListApi passes AthleteNameOrSID. Polling restarts once
        /// the load has been awaited.
        /// </summary>
        async void ExecuteResetCommand(object obj)
        {
            cancellationTokenSource.Cancel();
            IsArchivedVisible = true;
            SelectedMessageStatus = 0;
            IsAll = true;
            IsRead = false;
            IsUnRead = false;
            ShowLoadMoreBtn = false;
            PageNumber = 1;
            TabIndex = -1;
            Messages = null;
            Rows = CommonHelper.ConvertToString(Constants.Rows);
            InitDate();
            await CallMessageListApi(1);
            StartApiLoop();
        }

        /// <summary>
        /// Loads one page with every current filter, including the search text, and shows the
        /// loading overlay around it. Every caller in this class passes page one.
        /// </summary>
        async Task CallMessageListApi(int pageNumber = 1)
        {
            ShowLoading();
            await GetMessagesList(CommonHelper.ConvertToString(pageNumber), Rows, SelectedMessageType, SelectedMessageStatus, AthleteNameOrSID, StartSelectedDate.ToString(CustomDateFormat.ISOFormat), EndSelectedDate.ToString(CustomDateFormat.ISOFormat), (int)SelectedMessageFilterType);
            HideLoading();
        }

        public ICommand LoadMoreItemsCommand
        {
            get
            {
                return new Command(LoadMoreItems);
            }
        }

        /// <summary>
        /// Set for the duration of a load-more request. It blocks a second tap and makes
        /// ApiThreadLoop skip polling; GetMessagesList clears it in its finally block.
        /// </summary>
        private bool IsIncrementalApiCalling;
        /// <summary>
        /// Extends the list by one page size. When everything is already loaded, it shows an alert,
        /// and the count check below then sends nothing.
        /// </summary>
        async void LoadMoreItems()
        {
            if (Messages.Count >= TotalCount)
            {
                await SimpleAlert(AppResources.NoMoreMessagesToLoad);
            }

            if (!IsIncrementalApiCalling)
            {
                if (Messages.Count < TotalCount)
                {
                    // With TotalCount 25 and Constants.Rows 10, totalPage is 25/10+1 = 3. From
                    // PageNumber 1, a tap sets PageNumber 2 and Rows "20" and requests page one
                    // with 20 rows, which replaces the list.
                    var totalPage = TotalCount / Constants.Rows + 1;
                    PageNumber++;
                    Rows = CommonHelper.ConvertToString(PageNumber * Constants.Rows);
                    if (PageNumber <= totalPage)
                    {
                        cancellationTokenSource.Cancel();
                        // Marks this call as incremental, so GetMessagesList swaps the whole list
                        // for the larger response.
                        IsIncrementalApiCalling = true;
                        await CallMessageListApi(1);
                    }
                }
            }
        }

        public List<SwipeView> swipeViews { get; set; }
        /// <summary>
        /// Closes every SwipeView in swipeViews before an item action. It does nothing while the
        /// list is null or empty.
        /// </summary>
        public void CloseSwipeView()
        {
            if (swipeViews != null && swipeViews.Count > 0)
            {
                if (swipeViews.Count == 1)
                {
                    swipeViews[0].Close();
                    swipeViews.Remove(swipeViews[0]);
                }
                foreach (var swipeView in swipeViews)
                {
                    swipeView.Close();
                }
            }
        }

        public ICommand ItemTappedCommand
        {
            get
            {
                return new Command(ItemTapped);
            }
        }

        /// <summary>
        /// In edit mode, a tap toggles that message's selection. Outside edit mode, it stops
        /// polling and opens the message, picking a practice, game or thread page.
        /// </summary>
        async void ItemTapped(object obj)
        {
            try
            {
                CloseSwipeView();
                if (IsEdit)
                {
                    var Item = obj as UserMessage;
                    Item.HasSelected = !Item.HasSelected;
                    // Messages.All runs on the updated list. Selecting the last unselected item
                    // turns IsSelectAll on, and deselecting any item turns it off, while the guard
                    // keeps other items as they are.
                    var allSelected = Messages.All(item => item.HasSelected == true);
                    IsListUpdated = true;
                    IsSelectAll = allSelected;
                    IsListUpdated = false;

                }
                else
                {
                    cancellationTokenSource.Cancel();
                    StartApi = false;
                    // Setting IsScreenShowing false makes ApiThreadLoop stop at its next check
                    // while the detail page is open.
                    IsScreenShowing = false;
                    ShowLoading();
                    var Item = obj as UserMessage;
                    SelectedMessage.MessageType = (MessageType)SelectedMessageType;
                    // The saved index makes the next list load raise MyEvent, and it is stored in
                    // App.MessageInformation. IndexOf returns -1 when the item is not in Messages.
                    TabIndex = Messages.IndexOf(Item);
                    // Items with ShowDetailUI open the practice or game detail page according to
                    // their schedule flags. Every other item opens the message thread page.
                    if (Item.ShowDetailUI)
                    {
                        if (Item.IsPracticeSchedule)
                        {
                            ShowPracticeDetailScreen(Item);
                        }
                        else if (Item.IsGameSchedule)
                        {
                            ShowGameDetailScreen(Item);
                        }
                        else
                        {
                            OpeMessageDetailScreen(Item);
                        }
                    }
                    else
                    {
                        OpeMessageDetailScreen(Item);
                    }
                    HideLoading();
                }
            }
            catch (Exception ex)
            {
                HideLoading();
            }

        }

        /// <summary>
        /// Marks the message read, then fetches the practice details by PracticeEventGUID. A null
        /// result shows an error alert and stops there. Otherwise it pushes the practice detail
        /// page model with the result, the message and the sent flag. The last argument is the
        /// negated ShowNewUI setting.
        /// </summary>
        private async void ShowPracticeDetailScreen(UserMessage Item)
        {
            try
            {
                if (!await IsInternetAvailableAsync())
                {
                    return;
                }
                ShowLoading();
                UpadateMessageAsRead(Item);
                var Result = await RalriVio.CoachApiCall.CoachEndpoints.NotificationApiCallCoach.Get().GetAlertPracticeDetailByID(CommonHelper.ConvertToString(Item.PracticeEventGUID));
                if (Result == null)
                {
                    Alert(AppResources.ErrorWhileLoadingPracticeInfo);
                    HideLoading();
                    return;
                }
                var AppSettings = App.Settings;
                var ShowNewUI = AppSettings.GetShowNewUI();
                await Push(".Parent.AlertPracticeDetailPageModel", true, new object[] { Result, Item, !IsArchivedVisible }, null, !ShowNewUI);
                HideLoading();
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Marks the message read and fetches the game details by GameGUID, with an error alert on
        /// a null result. IsGameEvent is true when the subject contains "Event". The detail page
        /// model receives the result, message type, that flag, the message, the sent flag and
        /// false.
        /// </summary>
        private async void ShowGameDetailScreen(UserMessage Item)
        {
            try
            {
                if (!await IsInternetAvailableAsync())
                {
                    return;
                }
                ShowLoading();
                UpadateMessageAsRead(Item);
                var Result = await RalriVio.CoachApiCall.CoachEndpoints.NotificationApiCallCoach.Get().GetAlertGameDetailByID(CommonHelper.ConvertToString(Item.GameGUID));
                if (Result == null)
                {
                    Alert(AppResources.ErrorWhileLoadingGameInfo);
                    HideLoading();
                    return;
                }
                bool IsGameEvent = Item.Subject.Contains("Event");
                var AppSettings = App.Settings;
                var ShowNewUI = AppSettings.GetShowNewUI();
                await Push(".Parent.AlertDetailPageModel", true, new object[] { Result, Item.MessageType, IsGameEvent, Item, !IsArchivedVisible, false }, null, !ShowNewUI);
                HideLoading();
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Opens the reply page for a message. It returns early when that page is already on the
        /// navigation stack, so a double tap cannot push it twice. Before pushing, it saves the
        /// tab, paging, search and date state in App.MessageInformation so the constructor can
        /// restore this list later.
        /// </summary>
        private async void OpeMessageDetailScreen(UserMessage Item)
        {
            if (!await IsInternetAvailableAsync())
            {
                return;
            }
            if (Microsoft.Maui.Controls.Application.Current.MainPage.Navigation.NavigationStack.LastOrDefault(p => p.GetType() == typeof(MessageDetailsAndReplyPage)) != null)
            {
                return;
            }
            App.MessageInformation = new MessageInformation()
            {
                TabIndex = TabIndex,
                SelectedMessageFilterType = SelectedMessageFilterType,
                Rows = Rows,
                SelectedMessageType = SelectedMessageType,
                PageNumber = PageNumber,
                SelectedMessageStatus = SelectedMessageStatus,
                AthleteNameOrSID = AthleteNameOrSID,
                StartSelectedDate = StartSelectedDate,
                EndSelectedDate = EndSelectedDate,
                SelectedMessagesTypeText = SelectedMessagesTypeText,
            };
            await Navigation.PushAsync(new Pages.Coach.MessageDetailsAndReplyPage
            {
                SelectedMessage = Item,
                IsSentClicked = !IsArchivedVisible
            });
        }

        public ICommand StarredTappedCommand
        {
            get
            {
                return new Command(StarredTapped);
            }
        }

        /// <summary>
        /// Swipe star action: calls UpdateMessageThread with option 0 for this message. IsStarred
        /// flips locally only when the server answers with the text "true". Counters then refresh,
        /// and the current page, rows and search text reload.
        /// </summary>
        async void StarredTapped(object obj)
        {
            try
            {
                if (!await IsInternetAvailableAsync())
                {
                    return;
                }
                CloseSwipeView();
                ShowLoading();
                var Item = obj as UserMessage;
                cancellationTokenSource.Cancel();
                var result = await DataService.getDataFromService("Notification/UpdateMessageThread?NotificationId=" + Item.NotificationId
                      + "&UserGuid=" + App.CurrentUser.UserGuid
                      + "&RecipientGuid=" + Item.SenderID
                      + "&MessageThreadOptions=" + 0, "");
                if (result != null && CommonHelper.AreStringsEqual(CommonHelper.ConvertToString(result), "true"))
                {
                    Item.IsStarred = !Item.IsStarred;
                }
                await GetMessagesCount();
                cancellationTokenSource.Cancel();
                await GetMessagesList(CommonHelper.ConvertToString(PageNumber), Rows, SelectedMessageType, SelectedMessageStatus, AthleteNameOrSID, StartSelectedDate.ToString(CustomDateFormat.ISOFormat), EndSelectedDate.ToString(CustomDateFormat.ISOFormat), (int)SelectedMessageFilterType);
                HideLoading();
            }
            catch (Exception ex)
            {
                HideLoading();
            }

        }

        public ICommand ArchiveTappedCommand
        {
            get
            {
                return new Command(ArchiveTapped);
            }
        }

        /// <summary>
        /// Swipe archive action: calls UpdateMessageThread with option 2 and flips IsArchived
        /// locally only on a "true" answer. It then refreshes counters, reloads the current list
        /// and closes the swipe rows again.
        /// </summary>
        async void ArchiveTapped(object obj)
        {
            try
            {
                if (!await IsInternetAvailableAsync())
                {
                    return;
                }
                CloseSwipeView();
                ShowLoading();
                var Item = obj as UserMessage;
                cancellationTokenSource.Cancel();
                var result = await DataService.getDataFromService("Notification/UpdateMessageThread?NotificationId=" + Item.NotificationId
                     + "&UserGuid=" + App.CurrentUser.UserGuid
                     + "&RecipientGuid=" + Item.SenderID
                     + "&MessageThreadOptions=" + 2, "");
                if (result != null && CommonHelper.AreStringsEqual(CommonHelper.ConvertToString(result), "true"))
                {
                    Item.IsArchived = !Item.IsArchived;
                }
                await GetMessagesCount();
                cancellationTokenSource.Cancel();
                await GetMessagesList(CommonHelper.ConvertToString(PageNumber), Rows, SelectedMessageType, SelectedMessageStatus, AthleteNameOrSID, StartSelectedDate.ToString(CustomDateFormat.ISOFormat), EndSelectedDate.ToString(CustomDateFormat.ISOFormat), (int)SelectedMessageFilterType);

                CloseSwipeView();
                HideLoading();
            }
            catch (Exception ex)
            {
                HideLoading();
            }

        }

        #endregion

        #region methods
        /// <summary>
        /// Debounces typed searches. Each call swaps in a new token source and cancels the old one,
        /// which cancels the previous 500 ms delay. Because the continuation runs only on
        /// RanToCompletion, only the last keystroke in a burst loads page one, on the captured UI
        /// context.
        /// </summary>
        public async Task DelayedQueryForKeyboardTypingSearches(string search)
        {
            try
            {
                Interlocked.Exchange(ref cancellationTokenSource, new CancellationTokenSource()).Cancel();

                await Task.Delay(TimeSpan.FromMilliseconds(500), cancellationTokenSource.Token)
                    .ContinueWith(async task =>
                    {
                        await CallMessageListApi(1);
                    }, CancellationToken.None, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.FromCurrentSynchronizationContext());
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Gives every tab its unselected colors and hides the load-more button, which
        /// GetMessagesList shows again when more items remain. It also restores PreviouseImage when
        /// one is set.
        /// </summary>
        private void RestColor()
        {
            if (PreviouseImage != null)
            {
                PreviouseImage.Source = PrevioseImageSource;
            }
            AllTabBackgroundColor = Color.FromArgb(UnSelectedTabBackGroundColor);
            DirectTabBackgroundColor = Color.FromArgb(UnSelectedTabBackGroundColor);
            GroupTabBackgroundColor = Color.FromArgb(UnSelectedTabBackGroundColor);
            AllAnnouncementsBackgroundColor = Color.FromArgb(UnSelectedTabBackGroundColor);
            InjuryTabBackgroundColor = Color.FromArgb(UnSelectedTabBackGroundColor);
            DailyTreatmentTabBackgroundColor = Color.FromArgb(UnSelectedTabBackGroundColor);
            ScheduleAlertsTabBackgroundColor = Color.FromArgb(UnSelectedTabBackGroundColor);
            SentMessageBackgroundColor = Color.FromArgb(UnSelectedTabBackGroundColor);
            SentAnnouncementsBackgroundColor = Color.FromArgb(UnSelectedTabBackGroundColor);
            StarredBackgroundColor = Color.FromArgb(UnSelectedTabBackGroundColor);
            ClosedBackgroundColor = Color.FromArgb(UnSelectedTabBackGroundColor);
            ArchiveBackgroundColor = Color.FromArgb(UnSelectedTabBackGroundColor);
            StarredMessageBackgroundColor = Color.FromArgb(UnSelectedTabBackGroundColor);
            StarredAnnouncementsBackgroundColor = Color.FromArgb(UnSelectedTabBackGroundColor);
            ArchivedMessageBackgroundColor = Color.FromArgb(UnSelectedTabBackGroundColor);
            ArchivedAnnouncementsBackgroundColor = Color.FromArgb(UnSelectedTabBackGroundColor);

            SentMessageTextColor = Color.FromArgb(UnSelectedTabTextColor);
            SentAnnouncementsTextColor = Color.FromArgb(UnSelectedTabTextColor);
            AllTabTextColor = Color.FromArgb(UnSelectedTabTextColor);
            DirectTabTextColor = Color.FromArgb(UnSelectedTabTextColor);
            GroupTabTextColor = Color.FromArgb(UnSelectedTabTextColor);
            AllAnnouncementsTextColor = Color.FromArgb(UnSelectedTabTextColor);
            InjuryTabTextColor = Color.FromArgb(UnSelectedTabTextColor);
            DailyTreatmentTabTextColor = Color.FromArgb(UnSelectedTabTextColor);
            ScheduleAlertsTabTextColor = Color.FromArgb(UnSelectedTabTextColor);
            StarredTextColor = Color.FromArgb(UnSelectedTabTextColor);
            ClosedTextColor = Color.FromArgb(UnSelectedTabTextColor);
            ArchiveTextColor = Color.FromArgb(UnSelectedTabTextColor);
            StarredMessageTextColor = Color.FromArgb(UnSelectedTabTextColor);
            StarredAnnouncementsTextColor = Color.FromArgb(UnSelectedTabTextColor);
            ArchivedMessageTextColor = Color.FromArgb(UnSelectedTabTextColor);
            ArchivedAnnouncementsTextColor = Color.FromArgb(UnSelectedTabTextColor);

            ShowLoadMoreBtn = false;
        }

        /// <summary>
        /// Resets the date range to a fixed early start and the current time, and status to all.
        /// Each tab switch therefore starts with every read state and the full date range.
        /// </summary>
        private async void InitDate()
        {
            StartSelectedDate = new DateTime(2010, 1, 1);
            EndSelectedDate = DateTime.Now;
            SelectedMessageStatus = 0;
            IsAll = true;
            IsRead = false;
            IsUnRead = false;
        }
        public delegate void MyEventAction(string someParameter);
        /// <summary>
        /// Raised by GetMessagesList with the text "Execute" after a load while TabIndex is not -1.
        /// </summary>
        public event MyEventAction MyEvent;

        /// <summary>
        /// Polls while IsScreenShowing and StartApi are both true. Every round, unless a list
        /// request or a load-more is running, it refreshes counters and reloads page one, then
        /// waits thirty seconds. Both flags are checked only after each wait.
        /// </summary>
        public async void ApiThreadLoop()
        {
            try
            {
                while (IsScreenShowing && StartApi)
                {
                    if (!IsAPIBeignCall)
                    {
                        var PageNumberTemp = 1;
                        if (!IsIncrementalApiCalling)
                        {
                            // Ends the loop once the list holds the full total, for example 25 of
                            // 25, or when both are zero. A later StartApiLoop starts a new loop.
                            if (Messages.Count == TotalCount)
                            {
                                return;
                            }
                            PageNumberTemp = 1;
                            await GetMessagesCount();
                            cancellationTokenSource.Cancel();
                            // Always asks for page one with the current Rows. After two load-more
                            // steps with Rows "30", each poll refreshes all 30 loaded rows.
                            await GetMessagesList(CommonHelper.ConvertToString(PageNumberTemp), Rows, SelectedMessageType, SelectedMessageStatus, AthleteNameOrSID, StartSelectedDate.ToString(CustomDateFormat.ISOFormat), EndSelectedDate.ToString(CustomDateFormat.ISOFormat), (int)SelectedMessageFilterType);
                        }
                    }
                    await Task.Delay(30000);
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Fetches every counter for the current user into Count, then refreshes CountText for the
        /// current tab. The label is matched against fixed texts such as "Direct" or "Daily
        /// Treatment", and a label with no match leaves CountText unchanged. Without a connection,
        /// nothing changes.
        /// </summary>
        public async Task GetMessagesCount()
        {
            try
            {
                if (!await IsInternetAvailableAsync())
                {
                    return;
                }
                var result = await DataService.getDataFromService("Notification/MessageCounts?UserId=" + App.CurrentUser.UserGuid.ToString(), "");

                if (result != null)
                {
                    Count = JsonConvert.DeserializeObject<MessagesCount>(CommonHelper.ConvertToString(result));
                    if (CommonHelper.AreStringsEqual(SelectedMessagesTypeText, "Messages"))
                    {
                        CountText = Count.AllMessagesCount == 0 ? string.Empty : CommonHelper.ConvertToString(Count.AllMessagesCount);
                    }
                    else if (CommonHelper.AreStringsEqual(SelectedMessagesTypeText, "Direct"))
                    {
                        CountText = Count.DirectMessageCount == 0 ? string.Empty : CommonHelper.ConvertToString(Count.DirectMessageCount);
                    }
                    else if (CommonHelper.AreStringsEqual(SelectedMessagesTypeText, "Group"))
                    {
                        CountText = Count.GroupMessageCount == 0 ? string.Empty : CommonHelper.ConvertToString(Count.GroupMessageCount);
                    }
                    else if (CommonHelper.AreStringsEqual(SelectedMessagesTypeText, "Announcements"))
                    {
                        CountText = Count.AllAnnouncementsCount == 0 ? string.Empty : CommonHelper.ConvertToString(Count.AllAnnouncementsCount);
                    }
                    else if (CommonHelper.AreStringsEqual(SelectedMessagesTypeText, "Injury"))
                    {
                        CountText = Count.InjuryAlerts == 0 ? string.Empty : CommonHelper.ConvertToString(Count.InjuryAlerts);
                    }
                    else if (CommonHelper.AreStringsEqual(SelectedMessagesTypeText, "Daily Treatment"))
                    {
                        CountText = Count.TreatmentAlerts == 0 ? string.Empty : CommonHelper.ConvertToString(Count.TreatmentAlerts);
                    }
                    else if (CommonHelper.AreStringsEqual(SelectedMessagesTypeText, "Schedule Alerts"))
                    {
                        CountText = Count.Alerts == 0 ? string.Empty : CommonHelper.ConvertToString(Count.Alerts);
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// True while GetMessagesList is running past its connection check. ApiThreadLoop skips a
        /// round while it is set, and the finally block always clears it.
        /// </summary>
        public bool IsAPIBeignCall = false;

        /// <summary>
        /// Posts the filters to the received or sent list endpoint and replaces Messages on the
        /// main thread. It then sets TotalCount, the no-record label and the load-more button.
        /// Edit-mode and announcement flags are copied onto new items so the view keeps its mode.
        /// </summary>
        public async Task GetMessagesList(string pageNumber, string Rows, int MessageType, int MessageStatus, string SearchMessageText, string FromDate, string ToDate, int MessageFilerType)
        {
            try
            {
                if (!await IsInternetAvailableAsync())
                {
                    return;
                }
                IsAPIBeignCall = true;
                if (Messages == null)
                {
                    Messages = new ObservableRangeCollection<UserMessage> { };
                }
                var Url = string.Empty;

                if (IsMessageSelected)
                {
                    Url = "Notification/MessageLists";
                }
                else
                {
                    Url = "Notification/SentMessageLists";
                }

                var postData = new
                {
                    UserGuid = App.CurrentUser.UserGuid,
                    pageNumber = pageNumber,
                    Rows = Rows,
                    MessageType = MessageType,
                    MessageStatus = MessageStatus,
                    SearchMessageText = SearchMessageText,
                    FromDate = FromDate,
                    ToDate = ToDate,
                    MessageFilterType = CommonHelper.ConvertToString(MessageFilerType),
                    IsStarred = IsStarredClicked,
                    IsClosed = IsClosedClicked,
                    IsArchived = IsArchivedClicked
                };
                var registrationJsonData = JsonConvert.SerializeObject(postData);
                // Cancels the token of any earlier request still waiting and installs a new
                // source. An older list request therefore cannot complete alongside this one.
                if (cancellationTokenSource != null)
                {
                    cancellationTokenSource.Cancel();
                }
                cancellationTokenSource = new CancellationTokenSource();
                cancellationToken = cancellationTokenSource.Token;
                var json = await DataService.postDataMessageListToService(this.cancellationToken, Url, registrationJsonData);
                if (json != null)
                {
                    var messageModel = JsonConvert.DeserializeObject<MessagesModel>(CommonHelper.ConvertToString(json)) as MessagesModel;
                    // TotalCount is updated on every successful response, including empty ones.
                    // The load-more and polling checks read it afterwards.
                    TotalCount = messageModel.TotalMessage;

                    // An incremental load asked for page one with the grown Rows, so its response
                    // already holds every loaded row and replaces Messages whole. Select-all is
                    // cleared behind the guard. An empty response leaves the list as it was.
                    if (IsIncrementalApiCalling)
                    {
                        if (messageModel.UserMessages.Count > 0)
                        {
                            IsListUpdated = true;
                            IsSelectAll = false;
                            IsListUpdated = false;

                            ObservableRangeCollection<UserMessage> tempList = new ObservableRangeCollection<UserMessage>();

                            messageModel.UserMessages.ForEach(o =>
                            {
                                if (IsEdit == true)
                                {
                                    o.IsEdit = true;
                                    o.IsReadVisible = false;
                                }
                                // When the filter value passed in is 1, each item is marked
                                // IsAnnounced before it is shown.
                                if (MessageFilerType == 1)
                                {
                                    o.IsAnnounced = true;
                                }
                                tempList.Add(o);
                            });
                            MainThread.InvokeOnMainThreadAsync(() =>
                            {
                                Messages = tempList;
                            });

                        }
                    }
                    else
                    {
                        if (messageModel.UserMessages.Count > 0)
                        {
                            // When Constants.CompareList returns true for the new and current
                            // lists, the list is replaced only if Constants.IsAnyMessageRead also
                            // returns true. When CompareList returns false, the list is always
                            // replaced. In both cases the edit and announcement flags are set on
                            // the new items first.
                            if (Constants.CompareList(messageModel.UserMessages, Messages.ToList()))
                            {
                                if (Constants.IsAnyMessageRead(messageModel.UserMessages, Messages.ToList()))
                                {
                                    if (IsEdit == true || MessageFilerType == 1)
                                    {
                                        messageModel.UserMessages.ForEach(o =>
                                        {
                                            if (MessageFilerType == 1)
                                            {
                                                o.IsAnnounced = true;
                                            }
                                            if (IsEdit == true)
                                            {
                                                o.IsEdit = true;
                                                o.IsReadVisible = false;
                                            }
                                        });
                                    }
                                    ObservableRangeCollection<UserMessage> tempList = new ObservableRangeCollection<UserMessage>(messageModel.UserMessages);
                                    MainThread.InvokeOnMainThreadAsync(() =>
                                    {
                                        Messages = new ObservableRangeCollection<UserMessage>(tempList);
                                    });
                                }
                            }
                            else
                            {
                                ObservableRangeCollection<UserMessage> tempList = new ObservableRangeCollection<UserMessage>();

                                messageModel.UserMessages.ForEach(o =>
                                {
                                    if (IsEdit == true)
                                    {
                                        o.IsEdit = true;
                                        o.IsReadVisible = false;
                                    }
                                    if (MessageFilerType == 1)
                                    {
                                        o.IsAnnounced = true;
                                    }
                                    tempList.Add(o);
                                });
                                MainThread.InvokeOnMainThreadAsync(() =>
                                {
                                    Messages = new ObservableRangeCollection<UserMessage>(tempList);
                                });
                            }
                        }
                    }

                    if (TabIndex != -1)
                    {
                        MyEvent("Execute");
                    }

                    // An empty result for page one clears any items still shown. A larger page
                    // size with a zero total does not reach this branch because its page text is
                    // still "1".
                    if (TotalCount == 0 && CommonHelper.AreStringsEqual(pageNumber, PAGE_ONE))
                    {
                        MainThread.InvokeOnMainThreadAsync(() =>
                        {
                            Messages.Clear();
                        });
                    }

                    // An empty page one shows a label such as "No record found for Direct
                    // messages". Any other case blanks the label.
                    if (Messages.Count == 0 && CommonHelper.AreStringsEqual(pageNumber, PAGE_ONE))
                    {
                        MainThread.InvokeOnMainThreadAsync(() =>
                        {
                            SetNoRecordFoundLabel();
                        });
                    }
                    else
                    {
                        NoRecordFoundText = string.Empty;
                    }

                    // Shows the load-more button only while fewer than TotalCount items are in the
                    // list, for example 20 of 25.
                    MainThread.InvokeOnMainThreadAsync(() =>
                    {
                        if (Messages.Count >= TotalCount)
                        {
                            ShowLoadMoreBtn = false;
                        }
                        else
                        {
                            ShowLoadMoreBtn = true;
                        }
                    });

                    // On the Sent tabs, every loaded item's archive action is hidden and open
                    // swipe rows are closed.
                    if (Messages.Count != 0)
                    {
                        if (!IsArchivedVisible)
                        {
                            MainThread.InvokeOnMainThreadAsync(() =>
                            {
                                Messages.ToList().ForEach(o => o.IsArchivedVisible = IsArchivedVisible);
                                CloseSwipeView();
                            });
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                // If the request or the JSON parsing fails, the no-record label is blanked and the
                // current list stays as it was.
                NoRecordFoundText = string.Empty;
            }
            finally
            {
                // The finally block also runs after the early return for a missing connection.
                // Every exit therefore hides the overlay and clears both busy flags, which lets
                // ApiThreadLoop and LoadMoreItems run again.
                HideLoading();
                IsAPIBeignCall = false;
                IsIncrementalApiCalling = false;
            }
        }

        /// <summary>
        /// Direct, Group and Closed labels get the word "messages" appended, as in "No record found
        /// for Group messages". Every other tab uses its label alone, as in "No record found for
        /// Injury".
        /// </summary>
        private void SetNoRecordFoundLabel()
        {
            if (CommonHelper.AreStringsEqual(SelectedMessagesTypeText, AppResources.Direct) ||
                CommonHelper.AreStringsEqual(SelectedMessagesTypeText, AppResources.Group) ||
                CommonHelper.AreStringsEqual(SelectedMessagesTypeText, AppResources.ClosedSmall))
            {
                NoRecordFoundText = $"No record found for {SelectedMessagesTypeText} messages";
            }
            else
            {
                NoRecordFoundText = $"No record found for {SelectedMessagesTypeText}";
            }
        }

        #endregion
    }
}
