/*
 * Drives a parent's message inbox screen. It holds the chosen category, read-status filter, search
 * text, date range, page size and the starred, closed and archived flags, and turns them into list
 * requests and unread-count requests through RestService. Each category command follows one
 * pattern: cancel the running request, reset paging and filters, repaint tab colors and icons,
 * then load page one through GetMessagesList, which swaps Messages on the main thread and sets the
 * empty label and the load-more button. A polling loop reloads counts and the list every thirty
 * seconds while IsScreenShowing and StartApi are both true; editing, searching and opening a row
 * stop it, and the done, filter, reset and mark-read paths start it again. Before a message thread
 * opens, the filter state is saved in App.MessageInformation so the next constructed instance can
 * restore it.
 */
using CommunityToolkit.Maui.Core;
using MvvmHelpers;
using Newtonsoft.Json;
using RalriVio.Helpers;
using RalriVio.Models;
using RalriVio.Models.APIModel;
using RalriVio.PageModels.Shared;
using RalriVio.PublicApiCall;
using RalriVio.Enums;
using RalriVio.Pages.Parent;
using System;
using System.Windows.Input;

namespace RalriVio.PageModels.Parent
{
    /// <summary>
    /// The base is constructed with true. Every field below is read and written by the commands,
    /// the polling loop and GetMessagesList alike. TotalCount and Constants.Rows are static, so
    /// values written by any other code are seen here too.
    /// </summary>
    public class NewMessagerPageModel : BasePageModel
    {
        /// <summary>
        /// Tells GetMessagesCount which unread number to put into CountText: Message takes
        /// AllMessagesCount, Announcements takes TotalUnreadAlerts, and every other value clears
        /// the text. All, ScheduleAlerts, Sent and the starred, archived and closed variants set
        /// it. Direct, Group, plain Starred and plain Archive leave the previous value in place.
        /// </summary>
        MessageEnum SelectedMessageEnumType = MessageEnum.Message;

        /// <summary>
        /// Set after GetMessagesList passes its connectivity check and cleared in its finally
        /// block. A polling tick that finds it set makes no request of its own.
        /// </summary>
        public bool IsAPIBeignCall = false;
        /// <summary>
        /// RestColor writes PrevioseImageSource back onto this image whenever the image is not
        /// null.
        /// </summary>
        private Image PreviouseImage;

        private String PrevioseImageSource;
        /// <summary>
        /// Page size sent as PageSize, kept as text. The category, done, filter, reset and
        /// mark-read paths set it back to Constants.Rows. LoadMoreItems raises it to PageNumber ×
        /// Constants.Rows, and polling and searches reuse the raised value: after two load-mores
        /// with Constants.Rows 10, a poll asks for 30 rows.
        /// </summary>
        public string Rows;
        /// <summary>
        /// Message type and read status go out as MessageType and StatusType. Both hold enum values
        /// cast to int, and the status is also reset by InitDate and set by the read-filter taps.
        /// </summary>
        public int SelectedMessageType = (int)MessageType.All;
        public int SelectedMessageStatus = (int)MessageStatus.All;

        /// <summary>
        /// Sent as MessageCatogoryType. When it is Announcements, GetMessagesList sets IsAnnounced
        /// on every loaded item.
        /// </summary>
        public MessageFilterType SelectedMessageFilterType = MessageFilterType.Message;

        /// <summary>
        /// TotalMessage from the latest list response. Being static, it is one value for all
        /// instances. LoadMoreItems, ApiThreadLoop and the load-more button each compare it with
        /// Messages.Count, and CallMessageListForSearch zeroes it before a search.
        /// </summary>
        public static int TotalCount = 0;
        /// <summary>
        /// Set to true by every path here that clears AthleteNameOrSID in code. The next run of
        /// AthleteNameOrSIDChangedCmd then returns at once and clears the flag, instead of
        /// searching.
        /// </summary>
        bool MenuOptionTabed = false;
        /// <summary>
        /// These three go out as HasToGetStarredMessages, HasToGetClosedMessages and
        /// HasToGetArchivedMessages. Each category command sets at most one of them to true and the
        /// rest to false.
        /// </summary>
        bool IsStarredClicked = false;
        bool IsClosedClicked = false;
        bool IsSentClicked = false;
        /// <summary>
        /// Second loop condition for ApiThreadLoop, next to StartApi. ItemTapped sets it false
        /// before opening a row, which ends the loop at its next check.
        /// </summary>
        public bool IsScreenShowing = false;
        private bool _isArchivedClicked;

        List<UserMessage> CurrentList = new List<UserMessage>();

        /// <summary>
        /// Token handed to PostMessageList. GetMessagesList takes it from the fresh source it
        /// creates for each request.
        /// </summary>
        System.Threading.CancellationToken cancellationToken;
        /// <summary>
        /// One source is shared by list requests and the typing debounce. Any Cancel() on it aborts
        /// whichever list request or pending debounced search currently holds its token. Cancel()
        /// can come from a category command, a swipe action, the poll or the next GetMessagesList.
        /// </summary>
        private System.Threading.CancellationTokenSource cancellationTokenSource = new System.Threading.CancellationTokenSource();

        /// <summary>
        /// Closed with ?. whenever a category is chosen, so a null popup is allowed.
        /// </summary>
        public NewMessagesCountPopup MessagesCountPopup;

        private MessageInformation messageInformation;

        /// <summary>
        /// Compared as text with the pageNumber argument, so the empty-result handling in
        /// GetMessagesList applies only to first-page requests.
        /// </summary>
        private string PAGE_ONE = "1";


        /// <summary>
        /// Besides being sent as HasToGetArchivedMessages, it chooses between the archive and
        /// restore prompts in ExecuteArchiveCommand. It also sets IsArchived to its inverse in the
        /// posted model.
        /// </summary>
        public bool IsArchivedClicked
        {
            set
            {
                _isArchivedClicked = value;
                onPropChange(nameof(IsArchivedClicked));
            }
            get
            {
                return _isArchivedClicked;
            }
        }

        /// <summary>
        /// Sets the base page size. It then either restores the state that OpeMessageDetailScreen
        /// left in App.MessageInformation or, with nothing saved, runs the All category. When
        /// App.isNoticationOpened is true neither happens, but the gray icons and the unread counts
        /// are loaded in every case.
        /// </summary>
        public NewMessagerPageModel() :
        base(true)
        {

            IsNotRootPage = false;
            ShowTitle = false;

            ShowLogo = true;
            IsAll = true;

           

            // Constants.Rows is static, so this resets the base page size for every reader. Rows
            // then holds its text form, so 10 becomes "10".
            Constants.Rows = 10;

            Rows = CommonHelper.ConvertToString(Constants.Rows);

            // With App.isNoticationOpened true, no category is applied here and the list stays
            // empty until a command loads it.
            if (App.isNoticationOpened == false)
            {
                if (App.MessageInformation != null)
                {
                    TabIndex = App.MessageInformation.TabIndex;
                    SelectedMessageFilterType = App.MessageInformation.SelectedMessageFilterType;
                    Rows = App.MessageInformation.Rows;
                    // The base size is taken from the saved Rows, so an expanded load-more size
                    // such as "30" becomes the base page size after the restore.
                    Constants.Rows = CommonHelper.ConvertToInteger(Rows);
                    SelectedMessageType = App.MessageInformation.SelectedMessageType;
                    PageNumber = App.MessageInformation.PageNumber;
                    SelectedMessageStatus = App.MessageInformation.SelectedMessageStatus;
                    AthleteNameOrSID = App.MessageInformation.AthleteNameOrSID;
                    StartSelectedDate = App.MessageInformation.StartSelectedDate;
                    EndSelectedDate = App.MessageInformation.EndSelectedDate;
                    SelectedMessagesTypeText = App.MessageInformation.SelectedMessagesTypeText;
                    // The category method runs synchronously up to its first await, and before
                    // that point it sets PageNumber to 1 and TabIndex to -1, clears the search and
                    // resets dates and status. So of the restored fields, mainly the page size
                    // (through Constants.Rows) and the category reach the request. Its task is not
                    // awaited.
                    SelectMessageTypeForAPICall();
                    // Cleared so the saved state is applied once. A later construction without a
                    // new save runs the All category.
                    App.MessageInformation = null;
                }
                else
                {
                    // Execute runs the command's lambda, which starts ExecuteAllTapped and drops
                    // its task.
                    AllTapped.Execute(null);
                }
            }
            SetGrayImages();
            // Not awaited, so the counts arrive after the constructor returns and then overwrite
            // CountText according to SelectedMessageEnumType.
            GetMessagesCount();

           

        }

        /// <summary>
        /// The list shows again after a row it opened (ItemTapped stopped the polling): it is
        /// cleared and reloaded, as the coach's list does, so the opened row shows read, and the
        /// reload ends the loading that a thread's back arrow left up.
        /// </summary>
        public override async void OnAppearing(params object[] o)
        {
            // StartApi is left false here, so polling stays off after this reload until a path
            // that calls StartApiLoop runs.
            if (!StartApi)
            {
                Messages = null;
                await CallMessageListApi();
                await GetMessagesCount();
            }
        }


        /// <summary>
        /// Maps the saved localized category text back to the command that produced it, by
        /// comparing with the same AppResources strings those commands assign. Text that matches
        /// none of them leaves the page untouched. Both the ScheduleAlerts and the Announcements
        /// text run ExecuteScheduleAlertsTapped, which itself assigns Announcements. The called
        /// tasks are not awaited.
        /// </summary>
        void SelectMessageTypeForAPICall()
        {
            if (CommonHelper.AreStringsEqual(SelectedMessagesTypeText, LanguageResource.AppResources.Archive))
            {
                ExecuteArchiveTapped();
            }
            else if (CommonHelper.AreStringsEqual(SelectedMessagesTypeText, LanguageResource.AppResources.ClosedSmall))
            {
                ExecuteClosedTapped();
            }
            else if (CommonHelper.AreStringsEqual(SelectedMessagesTypeText, LanguageResource.AppResources.Starred))
            {
                ExecuteStarredTapped();
            }
            else if (CommonHelper.AreStringsEqual(SelectedMessagesTypeText, LanguageResource.AppResources.ArchivedMessages))
            {
                ExecuteArchivedMessageTapped();
            }
            else if (CommonHelper.AreStringsEqual(SelectedMessagesTypeText, LanguageResource.AppResources.StarredAnnouncements))
            {
                ExecuteStarredAnnouncementsTapped();
            }
            else if (CommonHelper.AreStringsEqual(SelectedMessagesTypeText, LanguageResource.AppResources.ArchivedAnnouncements))
            {
                ExecuteArchivedAnnouncementsTapped();
            }
            else if (CommonHelper.AreStringsEqual(SelectedMessagesTypeText, LanguageResource.AppResources.StarredMessages))
            {
                ExecuteStarredMessageTapped();
            }
            else if (CommonHelper.AreStringsEqual(SelectedMessagesTypeText, LanguageResource.AppResources.SentMessages))
            {
                ExecuteSentMessageTapped();
            }
            else if (CommonHelper.AreStringsEqual(SelectedMessagesTypeText, LanguageResource.AppResources.ScheduleAlerts))
            {
                ExecuteScheduleAlertsTapped();
            }
            else if (CommonHelper.AreStringsEqual(SelectedMessagesTypeText, LanguageResource.AppResources.Group))
            {
                ExecuteGroupTapped(null);
            }
            else if (CommonHelper.AreStringsEqual(SelectedMessagesTypeText, LanguageResource.AppResources.Direct))
            {
                ExecuteDirectTapped(null);
            }
            else if (CommonHelper.AreStringsEqual(SelectedMessagesTypeText, LanguageResource.AppResources.Messages))
            {
                ExecuteAllTapped();
            }
            else if (CommonHelper.AreStringsEqual(SelectedMessagesTypeText, LanguageResource.AppResources.Announcements))
            {
                ExecuteScheduleAlertsTapped();
            }

        }
        /// <summary>
        /// Puts every category icon back to its unselected file name; the selecting command then
        /// overwrites its own icon with the white variant. All, plain Starred and plain Archive do
        /// not call it, so those keep whatever icon state was set before.
        /// </summary>
        private void SetGrayImages()
        {
            GroupMessageImage = "group_message.png";
            DirectMessageImage = "direct_message.png";
            InjuryAnnouncementImage = "compose_treatment.png";
            DailyTreatmentImage = "compose_treatment.png";
            ScheduleAlertsImage = "compose_schedule_alert";
            SentMessageImage = "messages_path";
            SentAnnouncementImage = "announcement_gray.png";
            StarredMessageImage = "messages_path";
            StarredAnnouncementImage = "announcement_gray.png";
            ClosedMessageImage = "lock.png";
            ArchiveMessageImage = "messages_path";
            ArchiveAnnouncementImage = "announcement_gray.png";

        }

        #region Properties

        UserMessage _selectedMessage;

        /// <summary>
        /// The getter creates an empty UserMessage on first read, so ItemTapped can set MessageType
        /// on it without a null check.
        /// </summary>
        public UserMessage SelectedMessage
        {
            get { return _selectedMessage ?? (_selectedMessage = new UserMessage()); }
            set
            {
                _selectedMessage = value;
                onPropChange("SelectedMessage");
            }
        }

        MvvmHelpers.ObservableRangeCollection<UserMessage> _messages;

        /// <summary>
        /// The getter never returns null. After Messages = null, the next read creates and stores
        /// an empty collection, which the reload paths rely on when they null the list before
        /// calling GetMessagesList. Each assignment notifies through onPropChange, which is how
        /// GetMessagesList swaps the whole list.
        /// </summary>
        public MvvmHelpers.ObservableRangeCollection<UserMessage> Messages
        {
            get { return _messages ?? (_messages = new MvvmHelpers.ObservableRangeCollection<UserMessage>()); }
            set
            {
                _messages = value;
                onPropChange("Messages");
            }
        }

        MessagesCount _count;

        /// <summary>
        /// Created empty on first read, so the category commands can read AllMessagesCount and the
        /// other counts before any count response. GetMessagesCount replaces it with each
        /// deserialized response.
        /// </summary>
        public MessagesCount Count
        {
            get { return _count ?? (_count = new MessagesCount()); }
            set
            {
                _count = value;
                onPropChange("Count");
            }
        }

        /// <summary>
        /// Guard for IsSelectAll. While it is true, setting IsSelectAll only changes the box state
        /// and leaves every item's HasSelected as it is. It is raised only around assignments that
        /// reflect the items rather than drive them.
        /// </summary>
        bool IsListUpdated = false;

        bool _isSelectAll;

        /// <summary>
        /// A normal assignment copies the value to the HasSelected of every loaded item, so
        /// toggling selects or clears all rows. ItemTapped and the reload paths assign under
        /// IsListUpdated, so their derived value does not overwrite individual selections.
        /// </summary>
        public bool IsSelectAll
        {
            get { return _isSelectAll; }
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

                onPropChange("IsSelectAll");
            }
        }

        bool _isArchivedVisible;

        /// <summary>
        /// False only after the Sent command; the other commands and the reset set it true. When it
        /// is false, GetMessagesList copies it onto each item's IsArchivedVisible. Its inverse is
        /// passed to the detail pages as the sent flag.
        /// </summary>
        public bool IsArchivedVisible
        {
            get { return _isArchivedVisible; }
            set
            {
                _isArchivedVisible = value;
                onPropChange("IsArchivedVisible");
            }
        }


        bool _isEdit;

        /// <summary>
        /// While true, a row tap toggles selection instead of opening the row. Every list load
        /// marks the incoming items with IsEdit true and IsReadVisible false, so reloaded rows stay
        /// in edit mode.
        /// </summary>
        public bool IsEdit
        {
            get { return _isEdit; }
            set
            {
                _isEdit = value;
                onPropChange("IsEdit");
            }
        }

        /// <summary>
        /// Read by CloseSwipeView; null or an empty list is accepted there.
        /// </summary>
        public List<SwipeView> swipeViews { get; set; }

        string _countText;

        /// <summary>
        /// Unread number shown for the current category, empty instead of "0". The category
        /// commands set it from Count, and GetMessagesCount refreshes it.
        /// </summary>
        public string CountText
        {
            get { return _countText; }
            set
            {
                _countText = value;
                onPropChange("CountText");
            }
        }


        string _noRecordFoundText;
        /// <summary>
        /// Empty-list label. SetNoRecordFoundLabel fills it when a first-page load leaves no rows;
        /// a load with rows, or an exception, clears it.
        /// </summary>
        public string NoRecordFoundText
        {
            get { return _noRecordFoundText; }
            set
            {
                _noRecordFoundText = value;
                onPropChange("NoRecordFoundText");
            }
        }

        string _groupMessageImage;
        /// <summary>
        /// Icon file names, one per category. SetGrayImages sets all of them to the unselected
        /// files, and each category command then sets its own to the white file.
        /// </summary>
        public string GroupMessageImage
        {
            get { return _groupMessageImage; }
            set
            {
                _groupMessageImage = value;
                onPropChange("GroupMessageImage");
            }
        }

        string _directMessageImage;
        public string DirectMessageImage
        {
            get { return _directMessageImage; }
            set
            {
                _directMessageImage = value;
                onPropChange("DirectMessageImage");
            }
        }

        string _injuryAnnouncementImage;
        public string InjuryAnnouncementImage
        {
            get { return _injuryAnnouncementImage; }
            set
            {
                _injuryAnnouncementImage = value;
                onPropChange("InjuryAnnouncementImage");
            }
        }

        string _dailyTreatmentImage;
        public string DailyTreatmentImage
        {
            get { return _dailyTreatmentImage; }
            set
            {
                _dailyTreatmentImage = value;
                onPropChange("DailyTreatmentImage");
            }
        }

        string _scheduleAlertsImage;
        public string ScheduleAlertsImage
        {
            get { return _scheduleAlertsImage; }
            set
            {
                _scheduleAlertsImage = value;
                onPropChange("ScheduleAlertsImage");
            }
        }


        string _sentMessageImage;
        public string SentMessageImage
        {
            get { return _sentMessageImage; }
            set
            {
                _sentMessageImage = value;
                onPropChange("SentMessageImage");
            }
        }

        string _sentAnnouncementImage;
        public string SentAnnouncementImage
        {
            get { return _sentAnnouncementImage; }
            set
            {
                _sentAnnouncementImage = value;
                onPropChange("SentAnnouncementImage");
            }
        }

        string _starredMessageImage;
        public string StarredMessageImage
        {
            get { return _starredMessageImage; }
            set
            {
                _starredMessageImage = value;
                onPropChange("StarredMessageImage");
            }
        }

        string _starredAnnouncementImage;
        public string StarredAnnouncementImage
        {
            get { return _starredAnnouncementImage; }
            set
            {
                _starredAnnouncementImage = value;
                onPropChange("StarredAnnouncementImage");
            }
        }

        string _closedMessageImage;
        public string ClosedMessageImage
        {
            get { return _closedMessageImage; }
            set
            {
                _closedMessageImage = value;
                onPropChange("ClosedMessageImage");
            }
        }

        string _archiveMessageImage;
        public string ArchiveMessageImage
        {
            get { return _archiveMessageImage; }
            set
            {
                _archiveMessageImage = value;
                onPropChange("ArchiveMessageImage");
            }
        }

        string _archiveAnnouncementImage;
        public string ArchiveAnnouncementImage
        {
            get { return _archiveAnnouncementImage; }
            set
            {
                _archiveAnnouncementImage = value;
                onPropChange("ArchiveAnnouncementImage");
            }
        }

        string _selectedMessageTypeImage;

        /// <summary>
        /// Icon for the chosen category, set by each category command together with
        /// SelectedMessagesTypeText.
        /// </summary>
        public string SelectedMessageTypeImage
        {
            get { return _selectedMessageTypeImage; }
            set
            {
                _selectedMessageTypeImage = value;
                onPropChange("SelectedMessageTypeImage");
            }
        }

        string _selectedMessagesTypeText;

        /// <summary>
        /// Localized category text. Besides being displayed, it is saved into MessageInformation,
        /// matched by SelectMessageTypeForAPICall on restore and used by SetNoRecordFoundLabel.
        /// </summary>
        public string SelectedMessagesTypeText
        {
            get { return _selectedMessagesTypeText; }
            set
            {
                _selectedMessagesTypeText = value;
                onPropChange("SelectedMessagesTypeText");
            }
        }



        #endregion

        /// <summary>
        /// Hex color strings, turned into Color by Color.FromArgb. RestColor paints every tab with
        /// the unselected pair, then the chosen command paints its own tab with the selected pair.
        /// </summary>
        string SelectedTabBackGroundColor = "#666666";
        string SelectedTabTextColor = "#FFFFFF";

        string UnSelectedTabBackGroundColor = "#E6E6E6";
        string UnSelectedTabTextColor = "#666666";

        #region ColorCodeProperty
        Color _allTabBackgroundColor;
        /// <summary>
        /// Each category tab has a background and text color pair in this region. A new tab must
        /// also be added to RestColor, or it stays painted as selected after another tab is chosen.
        /// </summary>
        public Color AllTabBackgroundColor
        {
            get { return _allTabBackgroundColor; }
            set
            {
                _allTabBackgroundColor = value;
                onPropChange("AllTabBackgroundColor");
            }
        }

        Color _allTabTextColor;
        public Color AllTabTextColor
        {
            get { return _allTabTextColor; }
            set
            {
                _allTabTextColor = value;
                onPropChange("AllTabTextColor");
            }
        }


        Color _directTabBackgroundColor;
        public Color DirectTabBackgroundColor
        {
            get { return _directTabBackgroundColor; }
            set
            {
                _directTabBackgroundColor = value;
                onPropChange("DirectTabBackgroundColor");
            }
        }

        Color _directTabTextColor;
        public Color DirectTabTextColor
        {
            get { return _directTabTextColor; }
            set
            {
                _directTabTextColor = value;
                onPropChange("DirectTabTextColor");
            }
        }


        Color _groupTabBackgroundColor;
        public Color GroupTabBackgroundColor
        {
            get { return _groupTabBackgroundColor; }
            set
            {
                _groupTabBackgroundColor = value;
                onPropChange("GroupTabBackgroundColor");
            }
        }

        Color _groupTabTextColor;
        public Color GroupTabTextColor
        {
            get { return _groupTabTextColor; }
            set
            {
                _groupTabTextColor = value;
                onPropChange("GroupTabTextColor");
            }
        }


        Color _allAnnouncementsBackgroundColor;
        public Color AllAnnouncementsBackgroundColor
        {
            get { return _allAnnouncementsBackgroundColor; }
            set
            {
                _allAnnouncementsBackgroundColor = value;
                onPropChange("AllAnnouncementsBackgroundColor");
            }
        }

        Color _allAnnouncementsTextColor;
        public Color AllAnnouncementsTextColor
        {
            get { return _allAnnouncementsTextColor; }
            set
            {
                _allAnnouncementsTextColor = value;
                onPropChange("AllAnnouncementsTextColor");
            }
        }


        Color _injuryTabBackgroundColor;
        public Color InjuryTabBackgroundColor
        {
            get { return _injuryTabBackgroundColor; }
            set
            {
                _injuryTabBackgroundColor = value;
                onPropChange("InjuryTabBackgroundColor");
            }
        }

        Color _injuryTabTextColor;
        public Color InjuryTabTextColor
        {
            get { return _injuryTabTextColor; }
            set
            {
                _injuryTabTextColor = value;
                onPropChange("InjuryTabTextColor");
            }
        }


        Color _dailyTreatmentTabBackgroundColor;
        public Color DailyTreatmentTabBackgroundColor
        {
            get { return _dailyTreatmentTabBackgroundColor; }
            set
            {
                _dailyTreatmentTabBackgroundColor = value;
                onPropChange("DailyTreatmentTabBackgroundColor");
            }
        }

        Color _dailyTreatmentTabTextColor;
        public Color DailyTreatmentTabTextColor
        {
            get { return _dailyTreatmentTabTextColor; }
            set
            {
                _dailyTreatmentTabTextColor = value;
                onPropChange("DailyTreatmentTabTextColor");
            }
        }


        Color _scheduleAlertsTabBackgroundColor;
        public Color ScheduleAlertsTabBackgroundColor
        {
            get { return _scheduleAlertsTabBackgroundColor; }
            set
            {
                _scheduleAlertsTabBackgroundColor = value;
                onPropChange("ScheduleAlertsTabBackgroundColor");
            }
        }

        Color _scheduleAlertsTabTextColor;
        public Color ScheduleAlertsTabTextColor
        {
            get { return _scheduleAlertsTabTextColor; }
            set
            {
                _scheduleAlertsTabTextColor = value;
                onPropChange("ScheduleAlertsTabTextColor");
            }
        }



        Color _sentMessageBackgroundColor;
        public Color SentMessageBackgroundColor
        {
            get { return _sentMessageBackgroundColor; }
            set
            {
                _sentMessageBackgroundColor = value;
                onPropChange("SentMessageBackgroundColor");
            }
        }


        Color _sentAnnouncementsBackgroundColor;
        public Color SentAnnouncementsBackgroundColor
        {
            get { return _sentAnnouncementsBackgroundColor; }
            set
            {
                _sentAnnouncementsBackgroundColor = value;
                onPropChange("SentAnnouncementsBackgroundColor");
            }
        }

        Color _starredMessageBackgroundColor;
        public Color StarredMessageBackgroundColor
        {
            get { return _starredMessageBackgroundColor; }
            set
            {
                _starredMessageBackgroundColor = value;
                onPropChange("StarredMessageBackgroundColor");
            }
        }


        Color _starredAnnouncementsBackgroundColor;
        public Color StarredAnnouncementsBackgroundColor
        {
            get { return _starredAnnouncementsBackgroundColor; }
            set
            {
                _starredAnnouncementsBackgroundColor = value;
                onPropChange("StarredAnnouncementsBackgroundColor");
            }
        }

        Color _archivedMessageBackgroundColor;
        public Color ArchivedMessageBackgroundColor
        {
            get { return _archivedMessageBackgroundColor; }
            set
            {
                _archivedMessageBackgroundColor = value;
                onPropChange("ArchivedMessageBackgroundColor");
            }
        }


        Color _archivedAnnouncementsBackgroundColor;
        public Color ArchivedAnnouncementsBackgroundColor
        {
            get { return _archivedAnnouncementsBackgroundColor; }
            set
            {
                _archivedAnnouncementsBackgroundColor = value;
                onPropChange("ArchivedAnnouncementsBackgroundColor");
            }
        }

        Color _starredBackgroundColor;
        public Color StarredBackgroundColor
        {
            get { return _starredBackgroundColor; }
            set
            {
                _starredBackgroundColor = value;
                onPropChange("StarredBackgroundColor");
            }
        }


        Color _closedBackgroundColor;
        public Color ClosedBackgroundColor
        {
            get { return _closedBackgroundColor; }
            set
            {
                _closedBackgroundColor = value;
                onPropChange("ClosedBackgroundColor");
            }
        }

        Color _archiveBackgroundColor;
        public Color ArchiveBackgroundColor
        {
            get { return _archiveBackgroundColor; }
            set
            {
                _archiveBackgroundColor = value;
                onPropChange("ArchiveBackgroundColor");
            }
        }


        Color _sentMessageTextColor;
        public Color SentMessageTextColor
        {
            get { return _sentMessageTextColor; }
            set
            {
                _sentMessageTextColor = value;
                onPropChange("SentMessageTextColor");
            }
        }

        Color _sentAnnouncementsTextColor;
        public Color SentAnnouncementsTextColor
        {
            get { return _sentAnnouncementsTextColor; }
            set
            {
                _sentAnnouncementsTextColor = value;
                onPropChange("SentAnnouncementsTextColor");
            }
        }


        Color _starredMessageTextColor;
        public Color StarredMessageTextColor
        {
            get { return _starredMessageTextColor; }
            set
            {
                _starredMessageTextColor = value;
                onPropChange("StarredMessageTextColor");
            }
        }



        Color _starredAnnouncementsTextColor;
        public Color StarredAnnouncementsTextColor
        {
            get { return _starredAnnouncementsTextColor; }
            set
            {
                _starredAnnouncementsTextColor = value;
                onPropChange("StarredAnnouncementsTextColor");
            }
        }



        Color _archivedMessageTextColor;
        public Color ArchivedMessageTextColor
        {
            get { return _archivedMessageTextColor; }
            set
            {
                _archivedMessageTextColor = value;
                onPropChange("ArchivedMessageTextColor");
            }
        }

        Color _archivedAnnouncementsTextColor;
        public Color ArchivedAnnouncementsTextColor
        {
            get { return _archivedAnnouncementsTextColor; }
            set
            {
                _archivedAnnouncementsTextColor = value;
                onPropChange("ArchivedAnnouncementsTextColor");
            }
        }

        string _athleteNameOrSID = String.Empty;

        /// <summary>
        /// Sent as SearchMessage only by CallMessageListApi, polling and the star and archive
        /// swipes. The category, done, filter, mark-read and bulk archive paths send an empty
        /// search whatever this holds.
        /// </summary>
        public string AthleteNameOrSID
        {
            get { return _athleteNameOrSID; }
            set
            {
                _athleteNameOrSID = value;
                onPropChange("AthleteNameOrSID");
            }
        }

        DateTime _startSelectedDate;

        /// <summary>
        /// Sent as FromDate and ToDate in CustomDateFormat.ISOFormat. InitDate sets the start to a
        /// fixed date and the end to the current time.
        /// </summary>
        public DateTime StartSelectedDate
        {
            get { return _startSelectedDate; }
            set
            {
                _startSelectedDate = value;
                onPropChange("StartSelectedDate");
            }
        }

        DateTime _endSelectedDate;

        public DateTime EndSelectedDate
        {
            get { return _endSelectedDate; }
            set
            {
                _endSelectedDate = value;
                onPropChange("EndSelectedDate");
            }
        }

        bool isAll;

        /// <summary>
        /// IsAll, IsRead and IsUnRead work as one radio group. Each of the three tap commands and
        /// InitDate sets one true and the other two false, and ExecuteApplyFilterCommand sends the
        /// status of the one that is true.
        /// </summary>
        public bool IsAll
        {
            get { return isAll; }
            set
            {
                isAll = value;
                onPropChange("IsAll");
            }
        }

        bool isRead;

        public bool IsRead
        {
            get { return isRead; }
            set
            {
                isRead = value;
                onPropChange("IsRead");
            }
        }


        bool isUnRead;

        public bool IsUnRead
        {
            get { return isUnRead; }
            set
            {
                isUnRead = value;
                onPropChange("IsUnRead");
            }
        }

        bool _showLoadMoreBtn;

        /// <summary>
        /// Shown while fewer rows are loaded than TotalCount. GetMessagesList sets it after each
        /// response; RestColor, the filter command and the reset hide it.
        /// </summary>
        public bool ShowLoadMoreBtn
        {
            set
            {
                _showLoadMoreBtn = value;
                onPropChange("ShowLoadMoreBtn");
            }

            get { return _showLoadMoreBtn; }
        }


        Color _starredTextColor;

        public Color StarredTextColor
        {
            set
            {
                _starredTextColor = value;
                onPropChange("StarredTextColor");
            }

            get { return _starredTextColor; }
        }

        Color _closedTextColor;

        public Color ClosedTextColor
        {
            set
            {
                _closedTextColor = value;
                onPropChange("ClosedTextColor");
            }

            get { return _closedTextColor; }
        }

        Color _archiveTextColor;

        public Color ArchiveTextColor
        {
            set
            {
                _archiveTextColor = value;
                onPropChange("ArchiveTextColor");
            }

            get { return _archiveTextColor; }
        }
        #endregion

        #region Commands

        ICommand _selectAllCommand;

        public ICommand SelectAllCommand
        {
            get { return _selectAllCommand ?? (_selectAllCommand = new Command(ExecuteSelectAllCommand)); }
        }

        /// <summary>
        /// Flips IsSelectAll without the IsListUpdated guard, so every loaded row becomes selected
        /// or cleared together.
        /// </summary>
        void ExecuteSelectAllCommand()
        {
            IsSelectAll = !IsSelectAll;
        }

        ICommand _editMessagesCommand;

        public ICommand EditMessagesCommand
        {
            get { return _editMessagesCommand ?? (_editMessagesCommand = new Command(ExecuteEditMessagesCommand)); }
        }

        /// <summary>
        /// Enters edit mode. StartApi false ends the polling loop at its next check, and Cancel
        /// aborts a list request already under way. Setting IsSelectAll false without the guard
        /// also clears HasSelected on every row before the rows switch to edit look.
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
        }

        ICommand _doneCommand;

        public ICommand DoneCommand
        {
            get { return _doneCommand ?? (_doneCommand = new Command(ExecuteDoneCommand)); }
        }

        /// <summary>
        /// Leaves edit mode, then reloads page one of the current category with the base page size,
        /// an empty search, reset dates and all statuses, and restarts polling afterwards.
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
            // Clear empties the existing collection for anything holding it; setting null then
            // lets the getter hand GetMessagesList a new one.
            Messages.Clear();
            Messages = null;
            MenuOptionTabed = true;
            AthleteNameOrSID = string.Empty;
            Rows = CommonHelper.ConvertToString(Constants.Rows);
            InitDate();
            SelectedMessageStatus = (int)MessageStatus.All;
            await GetMessagesList(CommonHelper.ConvertToString(PageNumber), Rows, SelectedMessageType, SelectedMessageStatus, "", StartSelectedDate.ToString(CustomDateFormat.ISOFormat), EndSelectedDate.ToString(CustomDateFormat.ISOFormat), (int)SelectedMessageFilterType);

            // The loop method returns here at its first await, so HideLoading follows right away.
            StartApiLoop();
            HideLoading();
        }


        ICommand _archiveCommand;

        public ICommand ArchiveCommand
        {
            get { return _archiveCommand ?? (_archiveCommand = new Command(ExecuteArchiveCommand)); }
        }

        /// <summary>
        /// Archives the selected rows, or restores them when an archived view is active, after a
        /// confirmation. A true response reloads page one. Offline ends the method silently, and no
        /// selection ends it with an alert.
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

                    string requestData = "messenger/UpdateMultipleMessageThreadForArchived";

                    var isConfirm = false;

                    // In an archived category the same button restores. The prompt and the posted
                    // IsArchived both follow IsArchivedClicked: false gives the archive prompt and
                    // IsArchived true.
                    if (!IsArchivedClicked)
                    {
                        isConfirm = await Confirm(LanguageResource.AppResources.AreYouSureYouWantToArchiveTheSelectedMessages, LanguageResource.AppResources.Message, LanguageResource.AppResources.Yes, LanguageResource.AppResources.Cancel);

                    }
                    else
                    {

                        isConfirm = await Confirm(LanguageResource.AppResources.AreYouSureYouWantToRestoreTheSelectedMessages, LanguageResource.AppResources.Message, LanguageResource.AppResources.Yes, LanguageResource.AppResources.Cancel);
                    }

                    if (isConfirm == true)
                    {
                        ShowLoading();

                        archivePostData = new ArchivePostModel
                        {
                            IsArchived = !IsArchivedClicked,
                            ArchivedMessageList = new List<ArchivedMessageList>()
                        };

                        Messages.ToList().Where(o => o.HasSelected).ToList().ForEach(x =>
                        {
                            // Each selected row becomes one entry made of its NotificationId, the
                            // current user and its SenderID parsed as a Guid. A SenderID that is
                            // not a valid Guid string throws FormatException, and the catch then
                            // hides the loading indicator.
                            var archivedMessageList = new ArchivedMessageList
                            {
                                NotificationID = x.NotificationId,
                                UserGuid = new Guid(CommonHelper.ConvertToString(App.CurrentUser.UserGuid)),
                                RecipientUserGuid = new Guid(x.SenderID)
                            };

                            archivePostData.ArchivedMessageList.Add(archivedMessageList);
                        });

                        var json = JsonConvert.SerializeObject(archivePostData);

                        // The dynamic response is read as a boolean. A null or false result skips
                        // the reload but still hides the loading indicator.
                        dynamic response = await RestService.PostDynamic(requestData, json);

                        if (response != null && response)
                        {
                            PageNumber = 1;
                            TabIndex = -1;
                            Messages.Clear();
                            Messages = null;
                            MenuOptionTabed = true;
                            AthleteNameOrSID = string.Empty;
                            Rows = CommonHelper.ConvertToString(Constants.Rows);
                            InitDate();
                            SelectedMessageStatus = (int)MessageStatus.All;
                            // IsSelectAll is cleared under IsListUpdated so the old rows keep
                            // their HasSelected values; the reload replaces them anyway.
                            IsListUpdated = true;
                            IsSelectAll = false;
                            IsListUpdated = false;
                            await GetMessagesList(CommonHelper.ConvertToString(PageNumber), Rows, SelectedMessageType, SelectedMessageStatus, "", StartSelectedDate.ToString(CustomDateFormat.ISOFormat), EndSelectedDate.ToString(CustomDateFormat.ISOFormat), (int)SelectedMessageFilterType);

                        }
                        HideLoading();
                    }
                }
                else
                {
                    Alert(LanguageResource.AppResources.PleaseSelectAtLeastOneMessage);
                }
            }
            catch (Exception e)
            {
                HideLoading();
            }


        }

        ICommand _markReadCommand;

        public ICommand MarkReadCommand
        {
            get { return _markReadCommand ?? (_markReadCommand = new Command(ExecuteMarkReadCommand)); }
        }

        /// <summary>
        /// Confirms, then marks the selected rows read through ChangeMessageReadAndUnReadStatus.
        /// With nothing selected it only shows an alert.
        /// </summary>
        async void ExecuteMarkReadCommand()
        {
            if (Messages.Any(o => o.HasSelected))
            {
                string markRead = string.Empty;
                var isConfirm = await Confirm(LanguageResource.AppResources.AreYouSureYouWantToMakeTheSelectedMessagesAsRead, LanguageResource.AppResources.Message, LanguageResource.AppResources.Yes, LanguageResource.AppResources.Cancel);

                if (isConfirm)
                {
                    await ChangeMessageReadAndUnReadStatus(true);
                }
            }
            else
            {
                Alert(LanguageResource.AppResources.PleaseSelectAtLeastOneMessage);
            }


        }

        ICommand _markUnReadCommand;

        public ICommand MarkUnReadCommand
        {
            get { return _markUnReadCommand ?? (_markUnReadCommand = new Command(ExecuteMarkUnReadCommand)); }
        }

        /// <summary>
        /// Same flow as the read command, passing false so the selected rows become unread.
        /// </summary>
        async void ExecuteMarkUnReadCommand()
        {
            if (Messages.Any(o => o.HasSelected))
            {
                var isConfirm = await Confirm(LanguageResource.AppResources.AreYouSureYouWantToMakeTheSelectedMessagesAsUnread, LanguageResource.AppResources.Message, LanguageResource.AppResources.Yes, LanguageResource.AppResources.Cancel);

                if (isConfirm)
                {
                    await ChangeMessageReadAndUnReadStatus(false);
                }
            }
            else
            {
                Alert(LanguageResource.AppResources.PleaseSelectAtLeastOneMessage);
            }
        }

        /// <summary>
        /// Posts the selected notification IDs with the wanted read state. On a true response it
        /// leaves edit mode, reloads page one and restarts polling. Callers make sure at least one
        /// row is selected: with none, MessagesId stays empty, Remove gets index -1 and throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private async Task ChangeMessageReadAndUnReadStatus(bool IsRead)
        {
            if (!await IsInternetAvailableAsync())
            {
                return;
            }
            ShowLoading();

            string MessagesId = string.Empty;
            string requestMessage = PublicApiCall.PublicEndpoint.MessengerEndpointPublic.MESSENGER_UPDATE_MARK_AS_READ_UN_READ;
            // Builds a list with a trailing comma, so IDs 12 and 40 give "12,40,"; Remove below
            // then drops the last character and sends "12,40".
            Messages.ToList().Where(o => o.HasSelected).ToList().ForEach(x =>
            {
                MessagesId += x.NotificationId.ToString() + ",";
            });

            // HasToUpdateAll carries IsSelectAll, so with every row ticked that flag goes along
            // with the IDs. MessageType and MessageStatus send the current category and status.
            var data = new
            {
                UserGuid = App.CurrentUser.UserGuid,
                MessageType = SelectedMessageType,
                MessageStatus = SelectedMessageStatus,
                HasToRead = IsRead,
                HasToUpdateAll = IsSelectAll,
                NotificationIDs = MessagesId.Remove(MessagesId.Length - 1)
            };

            var json = JsonConvert.SerializeObject(data);

            dynamic response = await RestService.PostDynamic(requestMessage, json);

            // Loading is hidden either way; only a true response ends edit mode and reloads.
            if (response != null && response)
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
                SelectedMessageStatus = (int)MessageStatus.All;
                await GetMessagesList(CommonHelper.ConvertToString(PageNumber), Rows, SelectedMessageType, SelectedMessageStatus, "", StartSelectedDate.ToString(CustomDateFormat.ISOFormat), EndSelectedDate.ToString(CustomDateFormat.ISOFormat), (int)SelectedMessageFilterType);
                StartApiLoop();
            }
            HideLoading();

        }



        /// <summary>
        /// Marks one row read for the practice and game detail paths. Unlike the bulk call, it
        /// sends a single ID with HasToUpdateAll false.
        /// </summary>
        private async Task UpadateMessageAsRead(UserMessage userMessage)
        {
            if (!await IsInternetAvailableAsync())
            {
                return;
            }

            string MessagesId = string.Empty;
            string requestMessage = PublicApiCall.PublicEndpoint.MessengerEndpointPublic.MESSENGER_UPDATE_MARK_AS_READ_UN_READ;
            MessagesId += userMessage.NotificationId.ToString();

            var data = new
            {
                UserGuid = App.CurrentUser.UserGuid,
                MessageType = SelectedMessageType,
                MessageStatus = SelectedMessageStatus,
                HasToRead = true,
                HasToUpdateAll = false,
                NotificationIDs = MessagesId
            };

            var json = JsonConvert.SerializeObject(data);

            // The post is not awaited, so the caller goes on before the server answers and the
            // result is never read.
            RestService.PostDynamic(requestMessage, json);


        }


        Command _AllTapped;

        /// <summary>
        /// The command does not wait for the returned task; errors end inside the method's own
        /// catch.
        /// </summary>
        public Command AllTapped
        {
            get
            {
                return _AllTapped ??
                    (_AllTapped = new Command(() => { ExecuteAllTapped(); }));
            }
        }

        /// <summary>
        /// Selects the general Messages category: all types, the inbox endpoint, no starred, closed
        /// or archived flag, and CountText from AllMessagesCount. Unlike most categories it does
        /// not call SetGrayImages.
        /// </summary>
        async Task ExecuteAllTapped()
        {
            try
            {
                IsArchivedVisible = true;
                IsStarredClicked = false;
                IsClosedClicked = false;
                IsArchivedClicked = false;
                // Cancel first, aborting whatever holds the current token; GetMessagesList later
                // replaces the source with a new one.
                cancellationTokenSource.Cancel();
                SelectedMessageEnumType = MessageEnum.Message;
                ShowLoading();

                PageNumber = 1;

                TabIndex = -1;
                // The shown collection is emptied straight away, and the getter later creates a
                // fresh one for GetMessagesList to fill.
                Messages.Clear();
                Messages = null;
                MenuOptionTabed = true;
                AthleteNameOrSID = string.Empty;
                Rows = CommonHelper.ConvertToString(Constants.Rows);

                IsMessageSelected = true;

                SelectedMessageType = (int)MessageType.All;

                SelectedMessagesTypeText = LanguageResource.AppResources.Messages;

                SelectedMessageTypeImage = "messages_path";

                SelectedMessageFilterType = MessageFilterType.Message;
                // Zero shows as empty text: a count of 0 gives "" and 4 gives "4". The number
                // comes from the last GetMessagesCount response; nothing is fetched here.
                CountText = Count.AllMessagesCount == 0 ? string.Empty : CommonHelper.ConvertToString(Count.AllMessagesCount);

                InitDate();
                SelectedMessageStatus = (int)MessageStatus.All;

                // RestColor also hides the load-more button until the response decides it again.
                RestColor();

                AllTabBackgroundColor = Color.FromArgb(SelectedTabBackGroundColor);
                AllTabTextColor = Color.FromArgb(SelectedTabTextColor);

                MessagesCountPopup?.Close();
                // The type is passed as MessageType.All directly, the same value just stored in
                // SelectedMessageType.
                await GetMessagesList(CommonHelper.ConvertToString(PageNumber), Rows, (int)MessageType.All, SelectedMessageStatus, "", StartSelectedDate.ToString(CustomDateFormat.ISOFormat), EndSelectedDate.ToString(CustomDateFormat.ISOFormat), (int)SelectedMessageFilterType);
                HideLoading();

            }
            catch (Exception e)
            {

            }

        }

        Command _directTapped;

        public Command DirectTapped
        {
            get
            {
                return _directTapped ??
                    (_directTapped = new Command((object e) => { ExecuteDirectTapped(e); }));
            }
        }

        /// <summary>
        /// Direct category: same reset pattern, with type Direct, the inbox endpoint and CountText
        /// from DirectMessageCount. The argument is not read. SelectedMessageEnumType is left as it
        /// was, so the next GetMessagesCount writes CountText for whatever category that field
        /// still names.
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

                SelectedMessagesTypeText = LanguageResource.AppResources.Direct;

                SelectedMessageTypeImage = "direct_user_gray.png";

                CountText = Count.DirectMessageCount == 0 ? string.Empty : CommonHelper.ConvertToString(Count.DirectMessageCount);

                SelectedMessageType = (int)MessageType.Direct;

                DirectTabBackgroundColor = Color.FromArgb(SelectedTabBackGroundColor);
                DirectTabTextColor = Color.FromArgb(SelectedTabTextColor);
                SelectedMessageFilterType = MessageFilterType.Message;
                MessagesCountPopup?.Close();

                InitDate();
                SelectedMessageStatus = (int)MessageStatus.All;


                await GetMessagesList(CommonHelper.ConvertToString(PageNumber), Rows, (int)MessageType.Direct, SelectedMessageStatus, "", StartSelectedDate.ToString(CustomDateFormat.ISOFormat), EndSelectedDate.ToString(CustomDateFormat.ISOFormat), (int)SelectedMessageFilterType);
                HideLoading();
            }
            catch (Exception e)
            {

            }

        }

        Command _groupTapped;

        public Command GroupTapped
        {
            get
            {
                return _groupTapped ??
                    (_groupTapped = new Command((object e) => { ExecuteGroupTapped(e); }));
            }
        }

        /// <summary>
        /// Group category: type Group and GroupMessageCount, otherwise the same steps as Direct,
        /// including leaving SelectedMessageEnumType unchanged.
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
                SelectedMessagesTypeText = LanguageResource.AppResources.Group;
                SelectedMessageTypeImage = "group_user_gray.png";
                CountText = Count.GroupMessageCount == 0 ? string.Empty : CommonHelper.ConvertToString(Count.GroupMessageCount);

                SelectedMessageType = (int)MessageType.Group;

                GroupTabBackgroundColor = Color.FromArgb(SelectedTabBackGroundColor);
                GroupTabTextColor = Color.FromArgb(SelectedTabTextColor);

                SelectedMessageFilterType = MessageFilterType.Message;
                MessagesCountPopup?.Close();


                InitDate();
                SelectedMessageStatus = (int)MessageStatus.All;

                await GetMessagesList(CommonHelper.ConvertToString(PageNumber), Rows, (int)MessageType.Group, SelectedMessageStatus, "", StartSelectedDate.ToString(CustomDateFormat.ISOFormat), EndSelectedDate.ToString(CustomDateFormat.ISOFormat), (int)SelectedMessageFilterType);
                HideLoading();
            }
            catch (Exception e)
            {

            }

        }


        Command _scheduleAlertsTappedTapped;

        public Command ScheduleAlertsTapped
        {
            get
            {
                return _scheduleAlertsTappedTapped ??
                    (_scheduleAlertsTappedTapped = new Command(() => { ExecuteScheduleAlertsTapped(); }));
            }
        }

        /// <summary>
        /// Announcements category: type AllAnnouncements with the Announcements filter, so loaded
        /// items get IsAnnounced. Both this command and GetMessagesCount show TotalUnreadAlerts.
        /// Restoring from either the ScheduleAlerts or the Announcements text lands here.
        /// </summary>
        async Task ExecuteScheduleAlertsTapped()
        {
            try
            {
                SetGrayImages();
                ScheduleAlertsImage = "compose_schedule_alert_white.png";

                SelectedMessageEnumType = MessageEnum.Announcements;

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

                SelectedMessagesTypeText = LanguageResource.AppResources.Announcements;

                SelectedMessageTypeImage = "announcement_gray.png";

                CountText = Count.TotalUnreadAlerts == 0 ? string.Empty : CommonHelper.ConvertToString(Count.TotalUnreadAlerts);
                SelectedMessageType = (int)MessageType.AllAnnouncements;
                SelectedMessageFilterType = MessageFilterType.Announcements;

                RestColor();

                ScheduleAlertsTabBackgroundColor = Color.FromArgb(SelectedTabBackGroundColor);
                ScheduleAlertsTabTextColor = Color.FromArgb(SelectedTabTextColor);
                MessagesCountPopup?.Close();

                InitDate();
                SelectedMessageStatus = (int)MessageStatus.All;

                await GetMessagesList(CommonHelper.ConvertToString(PageNumber), Rows, SelectedMessageType, SelectedMessageStatus, "", StartSelectedDate.ToString(CustomDateFormat.ISOFormat), EndSelectedDate.ToString(CustomDateFormat.ISOFormat), (int)SelectedMessageFilterType);
                HideLoading();
            }
            catch (Exception e)
            {

            }

        }



        Command _sentMessageTappedCommand;

        public Command SentMessageTappedCommand
        {
            get
            {
                return _sentMessageTappedCommand ??
                    (_sentMessageTappedCommand = new Command(() => { ExecuteSentMessageTapped(); }));
            }
        }

        /// <summary>
        /// Sent category. It is the only command that sets IsMessageSelected false, which switches
        /// GetMessagesList to the SentMessageLists endpoint. It also sets IsArchivedVisible false,
        /// which hides the archive action on loaded rows and marks opened rows as sent. No count is
        /// shown.
        /// </summary>
        async Task ExecuteSentMessageTapped()
        {
            try
            {
                SetGrayImages();
                SentMessageImage = "messages_path_white.png";
                SelectedMessageEnumType = MessageEnum.Sent;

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
                // Each other category command sets this back to true, returning to the inbox
                // endpoint.
                IsMessageSelected = false;
                Rows = CommonHelper.ConvertToString(Constants.Rows);

                SelectedMessagesTypeText = LanguageResource.AppResources.SentMessages;

                SelectedMessageTypeImage = "sent_gray.png";
                CountText = string.Empty;
                SelectedMessageType = (int)MessageType.All;
                SelectedMessageFilterType = MessageFilterType.Message;
                RestColor();


                SentMessageBackgroundColor = Color.FromArgb(SelectedTabBackGroundColor);
                SentMessageTextColor = Color.FromArgb(SelectedTabTextColor);
                MessagesCountPopup?.Close();

                InitDate();
                SelectedMessageStatus = (int)MessageStatus.All;

                await GetMessagesList(CommonHelper.ConvertToString(PageNumber), Rows, SelectedMessageType, SelectedMessageStatus, "", StartSelectedDate.ToString(CustomDateFormat.ISOFormat), EndSelectedDate.ToString(CustomDateFormat.ISOFormat), (int)SelectedMessageFilterType);
                HideLoading();
            }
            catch (Exception e)
            {

            }

        }


        Command _starredMessageTappedCommand;

        public Command StarredMessageTappedCommand
        {
            get
            {
                return _starredMessageTappedCommand ??
                    (_starredMessageTappedCommand = new Command(() => { ExecuteStarredMessageTapped(); }));
            }
        }

        /// <summary>
        /// Starred messages: IsStarredClicked true, type All, Message filter and no count.
        /// </summary>
        async Task ExecuteStarredMessageTapped()
        {
            try
            {
                SetGrayImages();
                StarredMessageImage = "messages_path_white.png";
                SelectedMessageEnumType = MessageEnum.StarredMessages;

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

                SelectedMessagesTypeText = LanguageResource.AppResources.StarredMessages;

                SelectedMessageTypeImage = "star_gray_icon.png";

                CountText = string.Empty;

                SelectedMessageType = (int)MessageType.All;

                SelectedMessageFilterType = MessageFilterType.Message;
                RestColor();

                StarredMessageBackgroundColor = Color.FromArgb(SelectedTabBackGroundColor);
                StarredMessageTextColor = Color.FromArgb(SelectedTabTextColor);
                MessagesCountPopup?.Close();


                InitDate();
                SelectedMessageStatus = (int)MessageStatus.All;

                await GetMessagesList(CommonHelper.ConvertToString(PageNumber), Rows, SelectedMessageType, SelectedMessageStatus, "", StartSelectedDate.ToString(CustomDateFormat.ISOFormat), EndSelectedDate.ToString(CustomDateFormat.ISOFormat), (int)SelectedMessageFilterType);
                HideLoading();
            }
            catch (Exception e)
            {

            }

        }


        Command _starredAnnouncementsTappedCommand;

        public Command StarredAnnouncementsTappedCommand
        {
            get
            {
                return _starredAnnouncementsTappedCommand ??
                    (_starredAnnouncementsTappedCommand = new Command(() => { ExecuteStarredAnnouncementsTapped(); }));
            }
        }

        /// <summary>
        /// Starred announcements: the same starred flag, but with type AllAnnouncements and the
        /// Announcements filter, so rows are marked as announced.
        /// </summary>
        async Task ExecuteStarredAnnouncementsTapped()
        {
            try
            {
                SetGrayImages();
                StarredAnnouncementImage = "announcement_white.png";
                SelectedMessageEnumType = MessageEnum.StarredAnnouncements;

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
                SelectedMessagesTypeText = LanguageResource.AppResources.StarredAnnouncements;
                SelectedMessageTypeImage = "star_gray_icon.png";

                CountText = string.Empty;

                SelectedMessageType = (int)MessageType.AllAnnouncements;
                SelectedMessageFilterType = MessageFilterType.Announcements;
                RestColor();

                StarredAnnouncementsBackgroundColor = Color.FromArgb(SelectedTabBackGroundColor);
                StarredAnnouncementsTextColor = Color.FromArgb(SelectedTabTextColor);
                MessagesCountPopup?.Close();

                InitDate();
                SelectedMessageStatus = (int)MessageStatus.All;

                await GetMessagesList(CommonHelper.ConvertToString(PageNumber), Rows, SelectedMessageType, SelectedMessageStatus, "", StartSelectedDate.ToString(CustomDateFormat.ISOFormat), EndSelectedDate.ToString(CustomDateFormat.ISOFormat), (int)SelectedMessageFilterType);
                HideLoading();
            }
            catch (Exception e)
            {

            }

        }

        Command _archivedMessageTappedCommand;

        public Command ArchivedMessageTappedCommand
        {
            get
            {
                return _archivedMessageTappedCommand ??
                    (_archivedMessageTappedCommand = new Command(() => { ExecuteArchivedMessageTapped(); }));
            }
        }

        /// <summary>
        /// Archived messages: IsArchivedClicked true, which also turns the bulk archive button into
        /// a restore.
        /// </summary>
        async Task ExecuteArchivedMessageTapped()
        {
            try
            {
                SetGrayImages();
                ArchiveMessageImage = "messages_path_white.png";
                SelectedMessageEnumType = MessageEnum.ArchiveMessages;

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

                SelectedMessagesTypeText = LanguageResource.AppResources.ArchivedMessages;

                SelectedMessageTypeImage = "compose_archive_gray.png";

                CountText = string.Empty;

                SelectedMessageType = (int)MessageType.All;
                SelectedMessageFilterType = MessageFilterType.Message;
                RestColor();

                ArchivedMessageBackgroundColor = Color.FromArgb(SelectedTabBackGroundColor);
                ArchivedMessageTextColor = Color.FromArgb(SelectedTabTextColor);
                MessagesCountPopup?.Close();

                InitDate();
                SelectedMessageStatus = (int)MessageStatus.All;

                await GetMessagesList(CommonHelper.ConvertToString(PageNumber), Rows, SelectedMessageType, SelectedMessageStatus, "", StartSelectedDate.ToString(CustomDateFormat.ISOFormat), EndSelectedDate.ToString(CustomDateFormat.ISOFormat), (int)SelectedMessageFilterType);
                HideLoading();
            }
            catch (Exception e)
            {

            }

        }

        Command _archivedAnnouncementsTappedCommand;

        public Command ArchivedAnnouncementsTappedCommand
        {
            get
            {
                return _archivedAnnouncementsTappedCommand ??
                    (_archivedAnnouncementsTappedCommand = new Command(() => { ExecuteArchivedAnnouncementsTapped(); }));
            }
        }

        /// <summary>
        /// Archived announcements: archived flag with type AllAnnouncements and the Announcements
        /// filter.
        /// </summary>
        async Task ExecuteArchivedAnnouncementsTapped()
        {
            try
            {
                SetGrayImages();
                ArchiveAnnouncementImage = "announcement_white.png";
                SelectedMessageEnumType = MessageEnum.ArchiveAnnouncements;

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
                SelectedMessagesTypeText = LanguageResource.AppResources.ArchivedAnnouncements;
                SelectedMessageTypeImage = "compose_archive_gray.png";


                CountText = string.Empty;

                SelectedMessageType = (int)MessageType.AllAnnouncements;
                SelectedMessageFilterType = MessageFilterType.Announcements;
                RestColor();

                ArchivedAnnouncementsBackgroundColor = Color.FromArgb(SelectedTabBackGroundColor);
                ArchivedAnnouncementsTextColor = Color.FromArgb(SelectedTabTextColor);
                MessagesCountPopup?.Close();

                InitDate();
                SelectedMessageStatus = (int)MessageStatus.All;

                await GetMessagesList(CommonHelper.ConvertToString(PageNumber), Rows, SelectedMessageType, SelectedMessageStatus, "", StartSelectedDate.ToString(CustomDateFormat.ISOFormat), EndSelectedDate.ToString(CustomDateFormat.ISOFormat), (int)SelectedMessageFilterType);
                HideLoading();
            }
            catch (Exception e)
            {

            }

        }

        Command _starredTappedComand;

        public Command StarredTappedComand
        {
            get
            {
                return _starredTappedComand ??
                    (_starredTappedComand = new Command(() => { ExecuteStarredTapped(); }));
            }
        }

        /// <summary>
        /// Plain Starred sets the starred flag but keeps the current SelectedMessageType,
        /// SelectedMessageFilterType, icons and SelectedMessageEnumType, so its result depends on
        /// the previous category. InitDate still resets the status to All.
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

                SelectedMessagesTypeText = LanguageResource.AppResources.Starred;

                SelectedMessageTypeImage = "star_gray_icon.png";

                CountText = string.Empty;
                RestColor();

                StarredBackgroundColor = Color.FromArgb(SelectedTabBackGroundColor);
                StarredTextColor = Color.FromArgb(SelectedTabTextColor);
                MessagesCountPopup?.Close();

                InitDate();

                await GetMessagesList(CommonHelper.ConvertToString(PageNumber), Rows, SelectedMessageType, SelectedMessageStatus, "", StartSelectedDate.ToString(CustomDateFormat.ISOFormat), EndSelectedDate.ToString(CustomDateFormat.ISOFormat), (int)SelectedMessageFilterType);
                HideLoading();
            }
            catch (Exception e)
            {

            }

        }

        Command _closedTappedComand;

        public Command ClosedTappedComand
        {
            get
            {
                return _closedTappedComand ??
                    (_closedTappedComand = new Command(() => { ExecuteClosedTapped(); }));
            }
        }

        /// <summary>
        /// Closed: IsClosedClicked true, type All, Message filter. Its category text gets the
        /// "messages" suffix in the empty label.
        /// </summary>
        async Task ExecuteClosedTapped()
        {
            try
            {
                SetGrayImages();
                ClosedMessageImage = "lock_white.png";
                SelectedMessageEnumType = MessageEnum.Closed;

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

                SelectedMessagesTypeText = LanguageResource.AppResources.ClosedSmall;

                SelectedMessageTypeImage = "gray_lock.png";
                CountText = string.Empty;
                RestColor();

                SelectedMessageType = (int)MessageType.All;
                SelectedMessageFilterType = MessageFilterType.Message;

                ClosedBackgroundColor = Color.FromArgb(SelectedTabBackGroundColor);
                ClosedTextColor = Color.FromArgb(SelectedTabTextColor);
                MessagesCountPopup?.Close();


                InitDate();

                await GetMessagesList(CommonHelper.ConvertToString(PageNumber), Rows, SelectedMessageType, SelectedMessageStatus, "", StartSelectedDate.ToString(CustomDateFormat.ISOFormat), EndSelectedDate.ToString(CustomDateFormat.ISOFormat), (int)SelectedMessageFilterType);
                HideLoading();
            }
            catch (Exception e)
            {

            }

        }


        Command _archiveTappedComand;

        public Command ArchiveTappedComand
        {
            get
            {
                return _archiveTappedComand ??
                    (_archiveTappedComand = new Command(() => { ExecuteArchiveTapped(); }));
            }
        }

        /// <summary>
        /// Plain Archive: archived flag with type All and the Message filter. Icons and
        /// SelectedMessageEnumType keep their previous state.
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
                SelectedMessagesTypeText = LanguageResource.AppResources.Archive;

                SelectedMessageTypeImage = "compose_archive_gray.png";

                CountText = string.Empty;
                RestColor();
                ArchiveBackgroundColor = Color.FromArgb(SelectedTabBackGroundColor);
                ArchiveTextColor = Color.FromArgb(SelectedTabTextColor);

                SelectedMessageType = (int)MessageType.All;

                SelectedMessageFilterType = MessageFilterType.Message;
                MessagesCountPopup?.Close();

                InitDate();
                await GetMessagesList(CommonHelper.ConvertToString(PageNumber), Rows, SelectedMessageType, SelectedMessageStatus, "", StartSelectedDate.ToString(CustomDateFormat.ISOFormat), EndSelectedDate.ToString(CustomDateFormat.ISOFormat), (int)SelectedMessageFilterType);
                HideLoading();
            }
            catch (Exception e)
            {

            }

        }



        Command _athleteNameOrSIDChangedCmd;

        /// <summary>
        /// Runs when the search text changes and turns it into a reload, except right after code
        /// cleared the text.
        /// </summary>
        public Command AthleteNameOrSIDChangedCmd
        {
            get
            {
                return _athleteNameOrSIDChangedCmd ??
                    (_athleteNameOrSIDChangedCmd = new Command(async () =>
                    {
                        // The first call after a programmatic clear only consumes the flag and
                        // does nothing else.
                        if (MenuOptionTabed)
                        {
                            MenuOptionTabed = false;
                            return;
                        }
                        // Any other change stops polling and cancels the current request before
                        // the length is checked.
                        cancellationTokenSource.Cancel();
                        StartApi = false;


                        // Searching starts at three characters: "ab" only stops polling, "abc"
                        // reloads with that text, and clearing to "" reloads unfiltered and
                        // restarts polling. A null text also only stops polling.
                        if ((AthleteNameOrSID != null) && (AthleteNameOrSID.Length > 2))
                        {
                            CallMessageListForSearch();
                        }
                        else if (AthleteNameOrSID != null && AthleteNameOrSID.Length == 0)
                        {
                            CallMessageListForSearch();
                            StartApiLoop();
                        }

                    }));
            }
        }

        /// <summary>
        /// Resets to page one with TotalCount 0 and an empty collection, then loads with the
        /// current Rows and search text. It is async void, so the command above goes on, and may
        /// start polling, before the load completes.
        /// </summary>
        private async void CallMessageListForSearch()
        {

            Messages = null;
            PageNumber = 1;
            TotalCount = 0;
            await CallMessageListApi();

        }

        /// <summary>
        /// Each get creates a new command. The three status taps only change the radio state and
        /// SelectedMessageStatus; nothing reloads until ApplyFilterCommand runs.
        /// </summary>
        public System.Windows.Input.ICommand AllTypeTapCommand
        {
            get
            {
                return new Command<object>(AllTypeTap);
            }
        }

        async void AllTypeTap(object obj)
        {
            IsAll = true;
            IsRead = false;
            IsUnRead = false;
            SelectedMessageStatus = (int)MessageStatus.All;
        }

        public System.Windows.Input.ICommand ReadTapCommand
        {
            get
            {
                return new Command<object>(ReadTypeTap);
            }
        }

        async void ReadTypeTap(object obj)
        {
            IsAll = false;
            IsRead = true;
            IsUnRead = false;
            SelectedMessageStatus = (int)MessageStatus.Read;


        }


        public System.Windows.Input.ICommand UnreadTapCommand
        {
            get
            {
                return new Command<object>(UnreadTypeTap);
            }
        }

        async void UnreadTypeTap(object obj)
        {
            IsAll = false;
            IsRead = false;
            IsUnRead = true;
            SelectedMessageStatus = (int)MessageStatus.Unread;
        }


        public System.Windows.Input.ICommand ApplyFilterCommand
        {
            get
            {
                return new Command<object>(ExecuteApplyFilterCommand);
            }
        }

        /// <summary>
        /// Reloads page one with the chosen status, keeping the category and dates but clearing the
        /// search, then restarts polling.
        /// </summary>
        async void ExecuteApplyFilterCommand(object obj)
        {
            try
            {
                ShowLoading();
                cancellationTokenSource.Cancel();
                PageNumber = 1;
                TabIndex = -1;
                // The one-second wait runs with the loading indicator up, before the list is
                // emptied.
                await Task.Delay(1000);
                ShowLoadMoreBtn = false;
                // Cleared in place rather than nulled, so GetMessagesList fills the same
                // collection object unless it replaces it.
                Messages.Clear();
                MenuOptionTabed = true;
                AthleteNameOrSID = string.Empty;
                Rows = CommonHelper.ConvertToString(Constants.Rows);



                // The tap commands and InitDate leave exactly one of the three flags true, so
                // exactly one of these requests is made.
                if (IsAll)
                {
                    await GetMessagesList(CommonHelper.ConvertToString(PageNumber), Rows, SelectedMessageType, (int)MessageStatus.All, "", StartSelectedDate.ToString(CustomDateFormat.ISOFormat), EndSelectedDate.ToString(CustomDateFormat.ISOFormat), (int)SelectedMessageFilterType);
                    HideLoading();
                }
                if (IsRead)
                {
                    await GetMessagesList(CommonHelper.ConvertToString(PageNumber), Rows, SelectedMessageType, (int)MessageStatus.Read, "", StartSelectedDate.ToString(CustomDateFormat.ISOFormat), EndSelectedDate.ToString(CustomDateFormat.ISOFormat), (int)SelectedMessageFilterType);
                    HideLoading();
                }
                if (IsUnRead)
                {
                    await GetMessagesList(CommonHelper.ConvertToString(PageNumber), Rows, SelectedMessageType, (int)MessageStatus.Unread, "", StartSelectedDate.ToString(CustomDateFormat.ISOFormat), EndSelectedDate.ToString(CustomDateFormat.ISOFormat), (int)SelectedMessageFilterType);
                    HideLoading();
                }
                StartApiLoop();
            }
            catch (Exception e)
            {

            }

        }


        public System.Windows.Input.ICommand ResetCommand
        {
            get
            {
                return new Command<object>(ExecuteResetCommand);
            }
        }

        /// <summary>
        /// Returns the filters to their defaults (all statuses, full date range, base page size,
        /// page one) and reloads with the current category, then restarts polling. Unlike the other
        /// reset paths, it keeps AthleteNameOrSID, so the reload still carries the search text.
        /// </summary>
        async void ExecuteResetCommand(object obj)
        {
            cancellationTokenSource.Cancel();
            IsArchivedVisible = true;
            SelectedMessageStatus = (int)MessageStatus.All;
            IsAll = true;
            IsRead = false;
            IsUnRead = false;
            ShowLoadMoreBtn = false;
            PageNumber = 1;
            TabIndex = -1;
            Messages = null;

            Rows = CommonHelper.ConvertToString(Constants.Rows);
            InitDate();

            await CallMessageListApi();
            StartApiLoop();

        }

        /// <summary>
        /// Wraps GetMessagesList in the loading indicator, using the current field values.
        /// pageNumber defaults to 1 and no caller here passes another, which is why LoadMoreItems
        /// grows Rows rather than the page number.
        /// </summary>
        private async Task CallMessageListApi(int pageNumber = 1)
        {
            ShowLoading();

            await GetMessagesList(CommonHelper.ConvertToString(pageNumber), Rows, SelectedMessageType, SelectedMessageStatus, AthleteNameOrSID, StartSelectedDate.ToString(CustomDateFormat.ISOFormat), EndSelectedDate.ToString(CustomDateFormat.ISOFormat), (int)SelectedMessageFilterType);
            HideLoading();

        }

        public System.Windows.Input.ICommand LoadMoreItemsCommand
        {
            get
            {
                return new Command(LoadMoreItems);
            }
        }

        async void LoadMoreItems()
        {
            // When all rows are already shown, an alert says so. The check below then finds
            // Messages.Count not below TotalCount, and no request is made.
            if (Messages.Count >= TotalCount)
            {
                await SimpleAlert(LanguageResource.AppResources.NoMoreMessagesToLoad);
            }

            // Stops a second tap from starting another load while one runs. GetMessagesList clears
            // the flag in its finally block, including on the offline early return.
            if (!IsIncrementalApiCalling)
            {
                if (Messages.Count < TotalCount)
                {
                    // With TotalCount 25 and Constants.Rows 10, numofPages is 25/10+1 = 3. From
                    // PageNumber 1, the first tap sets PageNumber 2 and Rows "20", and the second
                    // sets PageNumber 3 and Rows "30"; each requests page one at that size.
                    var numofPages = (TotalCount / Constants.Rows) + 1;
                    PageNumber = PageNumber + 1;
                    Rows = CommonHelper.ConvertToString((PageNumber * Constants.Rows));
                    // PageNumber and Rows are advanced before this check, so they keep the new
                    // values even when no request follows.
                    if (PageNumber <= numofPages)
                    {
                        cancellationTokenSource.Cancel();
                        IsIncrementalApiCalling = true;
                        await CallMessageListApi();
                    }
                }
            }




        }

        /// <summary>
        /// With exactly one swipe view, it is closed and removed from the list; with several, all
        /// are closed and stay in the list. Null or an empty list does nothing.
        /// </summary>
        public void CloseSwipeView()
        {
            if (swipeViews != null && swipeViews.Count > 0)
            {
                if (swipeViews.Count == 1)
                {
                    swipeViews[0].Close(true);
                    swipeViews.Remove(swipeViews[0]);

                }
                // After the single-item removal the list is empty, so this loop only does work
                // when there are two or more.
                foreach (SwipeView swipe in swipeViews)
                {
                    swipe.Close(true);
                }
            }
        }


        public System.Windows.Input.ICommand ItemTappedCommand
        {
            get
            {
                return new Command<object>(ItemTapped);
            }
        }

        /// <summary>
        /// Routes a row tap. In edit mode it toggles selection; otherwise it stops polling and
        /// opens the detail that fits the row.
        /// </summary>
        private async void ItemTapped(object obj)
        {
            try
            {

                if (IsEdit)
                {
                    var item = obj as UserMessage;
                    item.HasSelected = !item.HasSelected;

                    // The select-all box then shows whether every row is ticked: with three rows
                    // of which two are ticked, ticking the third gives true. IsListUpdated keeps
                    // this assignment from rewriting the rows.
                    bool result = Messages.All(item => item.HasSelected == true);
                    IsListUpdated = true;
                    IsSelectAll = result;
                    IsListUpdated = false;
                }
                else
                {

                    CloseSwipeView();
                    ShowLoading();

                    // Both loop conditions are turned off, ending polling at the next check.
                    // StartApi false is also what makes OnAppearing reload when the list shows
                    // again.
                    IsScreenShowing = false;
                    StartApi = false;

                    var item = obj as UserMessage;
                    SelectedMessage.MessageType =(MessageType) SelectedMessageType;
                    // Keeps the row's position for the saved state and makes GetMessagesList raise
                    // MyEvent after later loads. IndexOf gives -1 when the item is not in
                    // Messages.
                    TabIndex = Messages.IndexOf(item);
                    // A row with ShowDetailUI and a practice or game schedule flag opens that
                    // schedule's detail; every other row opens the message thread.
                    if (item.ShowDetailUI)
                    {
                        if (item.IsPracticeSchedule)
                        {
                            ShowPracticeDetailScreen(item);
                        }
                        else if (item.IsGameSchedule)
                        {
                            ShowGameDetailScreen(item);
                        }
                        else
                        {
                            OpeMessageDetailScreen(item);
                        }
                    }
                    else
                    {
                        OpeMessageDetailScreen(item);
                    }

                    // The detail methods are async void and return at their first await, so this
                    // runs before they finish. The practice and game methods raise the indicator
                    // again themselves.
                    HideLoading();

                }
            }
            catch (Exception e)
            {
                HideLoading();
            }
        }

        /// <summary>
        /// Marks the row read without waiting, then fetches practice details by event GUID and
        /// history ID. A null result gives an alert. Otherwise it pushes
        /// AlertPracticeDetailPageModel with the details, the row and the sent flag, showing the
        /// back button only when the new-UI setting is off.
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

                var AlertPracticeDetail = await EventApiCallPublic.Get().GetAlertPracticeDetailByID(CommonHelper.ConvertToString(Item.PracticeEventGUID), Item.historyId);


                if (AlertPracticeDetail == null)
                {
                    Alert(LanguageResource.AppResources.ErrorWhileLoadingPracticeInfo);
                }
                else
                {
                    Item.Subject.Contains("Event");

                   var newui= App.Settings.GetShowNewUI();
                    await Push(".Parent.AlertPracticeDetailPageModel", addToNavigation: true, args: new object[] { AlertPracticeDetail, Item,!IsArchivedVisible },showBackButton:!newui,isBusyIndicatorEnabled:false);

                    HideLoading();
                }
            }
            catch (Exception e)
            {

            }



        }

        /// <summary>
        /// Same flow for games, fetching by game GUID and history ID, with one more refusal case
        /// before the detail page is pushed.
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

                var AlertGameDetail = await EventApiCallPublic.Get().GetAlertGameDetailByID(CommonHelper.ConvertToString(Item.GameGUID), Item.historyId);

                HideLoading();

                if (AlertGameDetail == null)
                {
                    Alert(LanguageResource.AppResources.ErrorWhileLoadingGameInfo);
                }
                else if (AlertGameDetail.ID == 0)
                {
                    Alert(LanguageResource.AppResources.TheScheduleHasBeenSetToPrivate);
                }
                else
                {
                    // True when the row's Subject contains the text "Event". It goes to the detail
                    // page along with the row's type ID, the row, the sent flag and false.
                    bool isComingFromBell = Item.Subject.Contains("Event");
                    bool newui =  App.Settings.GetShowNewUI();
                    await Push(".Parent.AlertDetailPageModel", addToNavigation: true, args: new object[] { AlertGameDetail, Item.MesssageTypeID, isComingFromBell, Item , !IsArchivedVisible,false }, showBackButton: !newui, isBusyIndicatorEnabled: false);
                    HideLoading();
                }
            }
            catch (Exception e)
            {

            }

        }



        /// <summary>
        /// Opens the reply thread page for a row, after saving the list state for a later restore.
        /// </summary>
        private async void OpeMessageDetailScreen(UserMessage Item)
        {
            if (!await IsInternetAvailableAsync())
            {
                return;
            }

            // LastOrDefault with a predicate searches the whole navigation stack, so the method
            // returns if any MessageDetailsAndReplyPage is already there, and a double tap cannot
            // push two.
            if (Microsoft.Maui.Controls.Application.Current.MainPage.Navigation.NavigationStack.LastOrDefault(p => p.GetType() == typeof(RalriVio.Pages.Parent.MessageDetailsAndReplyPage)) != null)
            {
                return;
            }

            // Snapshot of the filter and paging state. The constructor of the next
            // NewMessagerPageModel reads App.MessageInformation, restores from it and then clears
            // it.
            MessageInformation messageInformation = new MessageInformation();
            messageInformation.TabIndex = TabIndex;
            messageInformation.SelectedMessageFilterType = SelectedMessageFilterType;
            messageInformation.Rows = Rows;
            messageInformation.SelectedMessageType = SelectedMessageType;
            messageInformation.PageNumber = PageNumber;
            messageInformation.SelectedMessageStatus = SelectedMessageStatus;
            messageInformation.AthleteNameOrSID = AthleteNameOrSID;
            messageInformation.StartSelectedDate = StartSelectedDate;
            messageInformation.EndSelectedDate = EndSelectedDate;
            messageInformation.SelectedMessagesTypeText = SelectedMessagesTypeText;

            // For rows whose MesssageTypeID is 9, replies are enabled exactly when the thread is
            // not closed; other types keep their existing flag.
            if (Item.MesssageTypeID == CommonHelper.ConvertToInteger("9"))
            {
                Item.IsTwoWayCommunicationEnabled = !Item.IsClosed;
            }
            App.MessageInformation = messageInformation;
            // IsSentClicked is the inverse of IsArchivedVisible, so it is true only in the Sent
            // category.
            await Navigation.PushAsync(new MessageDetailsAndReplyPage { SelectedMessage = Item, IsSentClicked = !IsArchivedVisible });

        }



        public System.Windows.Input.ICommand StarredTappedCommand
        {
            get
            {
                return new Command<object>(StarredTapped);
            }
        }

        /// <summary>
        /// Toggles the star on one row. It requires connectivity, sends the change, then refreshes
        /// the counts and the current list.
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
                var item = obj as UserMessage;
                cancellationTokenSource.Cancel();

                // Sends NotificationId, the user, SenderID as RecipientGuid and the Star option.
                // The dynamic reply is read as a boolean.
                var message = await RestService.GetDynamic($"messenger/UpdateMessageThread?NotificationId={item.NotificationId}&UserGuid={App.CurrentUser.UserGuid}&RecipientGuid={item.SenderID}&MessageThreadOptions={CommonHelper.ConvertToString((int)MessageThreadOptions.Star)}", false);

                // The local flag flips only on a true reply, so the row shows the change before
                // the reload finishes.
                if (message != null && message)
                {
                    item.IsStarred = !item.IsStarred;
                }

                // Counts first, then the list for the current page number, rows and search text.
                await GetMessagesCount();

                // Cancelled again right before the reload, since a polling tick may have started a
                // request during the awaits above.
                cancellationTokenSource.Cancel();
                await GetMessagesList(CommonHelper.ConvertToString(PageNumber), Rows, SelectedMessageType, SelectedMessageStatus, AthleteNameOrSID, StartSelectedDate.ToString(CustomDateFormat.ISOFormat), EndSelectedDate.ToString(CustomDateFormat.ISOFormat), (int)SelectedMessageFilterType);

                HideLoading();
            }
            catch (Exception e)
            {
                HideLoading();
            }
        }


        public System.Windows.Input.ICommand ArchiveTappedCommand
        {
            get
            {
                return new Command<object>(ArchiveTapped);
            }
        }

        /// <summary>
        /// Archives or unarchives one row through the same endpoint with the Archive option. On a
        /// true reply it flips the row's IsArchived, then refreshes counts and the list the same
        /// way as the star action, and closes the swipe views again afterwards.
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
                var item = obj as UserMessage;
                cancellationTokenSource.Cancel();

                var message = await RestService.GetDynamic($"messenger/UpdateMessageThread?NotificationId={item.NotificationId}&UserGuid={App.CurrentUser.UserGuid}&RecipientGuid={item.SenderID}&MessageThreadOptions={CommonHelper.ConvertToString((int)MessageThreadOptions.Archive)}", false);

                if (message != null && message)
                {

                    item.IsArchived = !item.IsArchived;

                }

                await GetMessagesCount();
                cancellationTokenSource.Cancel();
                await GetMessagesList(CommonHelper.ConvertToString(PageNumber), Rows, SelectedMessageType, SelectedMessageStatus, AthleteNameOrSID, StartSelectedDate.ToString(CustomDateFormat.ISOFormat), EndSelectedDate.ToString(CustomDateFormat.ISOFormat), (int)SelectedMessageFilterType);
                CloseSwipeView();

                HideLoading();
            }
            catch (Exception e)
            {
                HideLoading();
            }

        }

        /// <summary>
        /// Debounced search: each call waits 500 ms and then loads with the current fields. A newer
        /// call, or any Cancel on the shared source within that time, abandons the wait.
        /// </summary>
        public async Task DelayedQueryForKeyboardTypingSearches(string search)
        {
            try
            {
                // Interlocked.Exchange stores a fresh source and returns the old one, which is
                // cancelled. So keys typed 200 ms apart cancel each other, and only the last one,
                // followed by 500 ms of quiet, loads.
                System.Threading.Interlocked.Exchange(ref cancellationTokenSource, new System.Threading.CancellationTokenSource()).Cancel();

                // When cancelled, the delay ends cancelled, OnlyOnRanToCompletion cancels the
                // continuation, and the resulting TaskCanceledException ends in the empty catch.
                // The continuation runs on the captured synchronization context. The async lambda
                // yields a nested task, so the await here finishes once CallMessageListApi reaches
                // its first await.
                await Task.Delay(TimeSpan.FromMilliseconds(500), cancellationTokenSource.Token)
                    .ContinueWith(async task =>
                    {
                        await CallMessageListApi();
                    },
                    System.Threading.CancellationToken.None,
                    TaskContinuationOptions.OnlyOnRanToCompletion,
                    TaskScheduler.FromCurrentSynchronizationContext());
            }
            catch
            {
            }
        }

        /// <summary>
        /// Paints every tab with the unselected colors, so the caller can then highlight a single
        /// tab.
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

            // The load-more button is hidden as well, so each category switch starts without it
            // until its response arrives.
            ShowLoadMoreBtn = false;
        }

        /// <summary>
        /// Resets the date range and the read-status radio group to "everything".
        /// </summary>
        private void InitDate()
        {
            StartSelectedDate = new DateTime(2010, 1, 1);
            // The end is the moment the category was chosen. Polling keeps sending this same end
            // value until another reset runs.
            EndSelectedDate = DateTime.Now;
            SelectedMessageStatus = (int)MessageStatus.All;
            IsAll = true;
            IsRead = false;
            IsUnRead = false;
        }

        #endregion

        /// <summary>
        /// Raised with "Execute" by GetMessagesList after each response while TabIndex is not -1.
        /// </summary>
        public event MyEventAction MyEvent;

        /// <summary>
        /// True only during a load-more request. It switches GetMessagesList to the branch that
        /// replaces the list outright and makes ApiThreadLoop skip its request.
        /// </summary>
        bool IsIncrementalApiCalling = false;

        /// <summary>
        /// Chooses the endpoint: true for messenger/MessageLists, false (only in the Sent category)
        /// for messenger/SentMessageLists.
        /// </summary>
        public bool IsMessageSelected = true;

        /// <summary>
        /// Index of the last opened row in Messages; -1 means none. Every reset path sets it back
        /// to -1.
        /// </summary>
        public int TabIndex = -1;
        /// <summary>
        /// Used by the load-more arithmetic and the saved state, and set back to 1 by every reload
        /// path.
        /// </summary>
        public int PageNumber = 1;

        bool isThreadRunning = false;


        /// <summary>
        /// Each call starts its own loop instance. A loop ends when StartApi or IsScreenShowing is
        /// false at its check, or when it returns early.
        /// </summary>
        public void StartApiLoop()
        {
            StartApi = true;

            ApiThreadLoop();
        }

        /// <summary>
        /// Second loop condition. Edit, search and opening a row clear it, and OnAppearing reloads
        /// only while it is false.
        /// </summary>
        public bool StartApi = true;

        /// <summary>
        /// Refreshes counts and the first page every 30 seconds while both conditions hold,
        /// skipping ticks while a list or load-more request is running.
        /// </summary>
        public async void ApiThreadLoop()
        {



            while ((IsScreenShowing == true) && (StartApi))
            {

                if (IsAPIBeignCall == false)
                {
                    var PageNumberTemp = 1;
                    if (!IsIncrementalApiCalling)
                    {
                        var numofPages = (TotalCount / Constants.Rows);

                        // When the list already holds TotalCount rows and both are non-zero, the
                        // loop returns and polling stops until StartApiLoop runs again. For
                        // example, 7 of 7 ends it, while 10 of 25 keeps polling.
                        if (Messages.Count != 0 && TotalCount != 0)
                        {
                            if (Messages.Count == TotalCount)
                            {
                                return;
                            }
                        }

                        PageNumberTemp = 1;

                        await GetMessagesCount();
                        // Cancels any request holding the current token before starting the
                        // refresh.
                        cancellationTokenSource.Cancel();

                        // Always page one with the current Rows, so after load-more the poll
                        // reloads every shown row in one request.
                        await GetMessagesList(CommonHelper.ConvertToString(PageNumberTemp), Rows, SelectedMessageType, SelectedMessageStatus, AthleteNameOrSID, StartSelectedDate.ToString(CustomDateFormat.ISOFormat), EndSelectedDate.ToString(CustomDateFormat.ISOFormat), (int)SelectedMessageFilterType);
                    }

                }
                // The wait also runs after a skipped tick, so a busy tick delays the next try by a
                // full period.
                await Task.Delay(30000);
            }
        }

        /// <summary>
        /// Fetches unread counts for the current user and updates Count and CountText. Offline, a
        /// null response or a failure leaves both unchanged.
        /// </summary>
        public async Task GetMessagesCount()
        {
            try
            {
                if (!await IsInternetAvailableAsync())
                {
                    return;
                }

                // The counts endpoint is called with the current user GUID appended as a query
                // parameter.
                var resData = await RestService.Get($"{PublicApiCall.PublicEndpoint.MessengerEndpointPublic.MESSENGER_MESSAGE_COUNTS}{PublicAttribute.QUESTION_MARK}{PublicAttribute.USER_ID}{App.CurrentUser.UserGuid}");

                if (resData != null)
                {
                    Count = JsonConvert.DeserializeObject<MessagesCount>(CommonHelper.ConvertToString(resData));
                    var tabCount = string.Empty;
                    // Only the Message and Announcements types produce a number; zero becomes
                    // empty text, so 0 shows nothing and 3 shows "3".
                    switch(SelectedMessageEnumType){
                        case MessageEnum.Message:
                            tabCount = Count.AllMessagesCount == 0 ? string.Empty : CommonHelper.ConvertToString(Count.AllMessagesCount);
                            break;
                        case MessageEnum.Announcements:
                            tabCount=Count.TotalUnreadAlerts == 0 ? string.Empty : CommonHelper.ConvertToString(Count.TotalUnreadAlerts);
                            break;
                        default:
                            tabCount = string.Empty;
                            break;

                    }

                    CountText = tabCount;
                }
            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// Posts the filter state to the list endpoint and applies the result to Messages,
        /// TotalCount, the empty label and the load-more button. Inside, Rows means the parameter,
        /// not the field, and MessageType and MessageStatus are the int parameters.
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
                    Messages = new MvvmHelpers.ObservableRangeCollection<UserMessage>();
                }

                string requestUrl = string.Empty;

                if (IsMessageSelected)
                {
                    requestUrl = "messenger/MessageLists";
                }
                else
                {
                    requestUrl = "messenger/SentMessageLists";
                }

                // With no current user held, one is rebuilt from stored settings, creating
                // AppPreferences first if needed. A stored user GUID that does not parse throws
                // FormatException into the catch.
                if (App.CurrentUser == null)
                {
                    if (App.Settings == null)
                    {
                        App.Settings = new AppPreferences();
                    }
                    App.CurrentUser = new LorvaRelUserMini
                    {
                        AccessToken = App.Settings.GetAccessToken(),
                        UserGuid = new Guid(App.Settings.GetCurrentUserGuid()),
                        UserName = App.Settings.GetCurrentUserName(),
                        UserType = App.Settings.GetCurrentUserType(),
                        UserTypeIdFA = App.Settings.GetUserTypeIdFA(),
                        UserTypeIdAthletics = App.Settings.GetUserTypeIdAthletics(),

                    };
                }


                // PageNumber and PageSize go out as text. The three HasToGet flags come from the
                // category fields, not from parameters.
                var data = new
                {

                    UserGuid = App.CurrentUser.UserGuid,
                    PageNumber = pageNumber,
                    PageSize = Rows,
                    MessageType = MessageType,
                    StatusType = MessageStatus,
                    SearchMessage = SearchMessageText,
                    FromDate = FromDate,
                    ToDate = ToDate,
                    MessageCatogoryType = CommonHelper.ConvertToString((int)MessageFilerType),
                    HasToGetStarredMessages = IsStarredClicked,
                    HasToGetClosedMessages = IsClosedClicked,
                    HasToGetArchivedMessages = IsArchivedClicked

                };

                var json = JsonConvert.SerializeObject(data);

                // Cancels any request holding the old token, then installs a new source. Together
                // with the debounce's swap, this means only the newest request holds a live token.
                if (cancellationTokenSource != null)
                    cancellationTokenSource.Cancel();

                cancellationTokenSource = new System.Threading.CancellationTokenSource();
                cancellationToken = cancellationTokenSource.Token;


                // A null response changes nothing besides the flags reset in finally.
                var response = await RestService.PostMessageList(cancellationToken, requestUrl,json);
                if (response != null)
                {
                    var data1 = CommonHelper.ConvertToString(response);

                    var updatedResponse = JsonConvert.DeserializeObject<MessagesModel>(data1) as MessagesModel;

                    // TotalCount is updated before any list change, so the checks below compare
                    // against the new total.
                    TotalCount = updatedResponse.TotalMessage;

                    // Load-more path: a non-empty response replaces the whole list, with
                    // select-all cleared under the guard; an empty response keeps the old rows.
                    if (IsIncrementalApiCalling)
                    {
                        if (updatedResponse.UserMessages.Count > 0)
                        {
                            IsListUpdated = true;
                            IsSelectAll = false;
                            IsListUpdated = false;
                            MvvmHelpers.ObservableRangeCollection<UserMessage> tempList = new MvvmHelpers.ObservableRangeCollection<UserMessage>();
                            foreach (var item in updatedResponse.UserMessages)
                            {
                                if (IsEdit)
                                {
                                    item.IsEdit = true;
                                    item.IsReadVisible = false;
                                }

                                if (MessageFilerType == (int)MessageFilterType.Announcements)
                                {
                                    item.IsAnnounced = true;
                                }
                                tempList.Add(item);
                            }

                            // The new collection is posted to the main thread and not awaited.
                            MainThread.InvokeOnMainThreadAsync(delegate
                            {
                                Messages = tempList;
                            });
                        }
                    }
                    else
                    {

                        // Regular path: an empty response keeps the current rows. Otherwise, when
                        // Constants.CompareList reports true, the rows are replaced only if
                        // Constants.IsAnyMessageRead also reports true, and are kept otherwise.
                        // When CompareList reports false, the list is rebuilt from the response.
                        if (updatedResponse.UserMessages.Count > 0)
                        {

                            if (Constants.CompareList(updatedResponse.UserMessages, Messages.ToList()))
                            {
                                if (Constants.IsAnyMessageRead(updatedResponse.UserMessages, Messages.ToList()))
                                {

                                    // Edit and announcement marks are applied to the response
                                    // items before they are copied into the new collection.
                                    if (IsEdit || MessageFilerType == (int)MessageFilterType.Announcements)
                                    {
                                        updatedResponse.UserMessages.ForEach(o =>
                                        {
                                            if (MessageFilerType == (int)MessageFilterType.Announcements)
                                            {
                                                o.IsAnnounced = true;
                                            }
                                            if (IsEdit)
                                            {
                                                o.IsEdit = true;
                                                o.IsReadVisible = false;
                                            }


                                        });

                                    }


                                    MvvmHelpers.ObservableRangeCollection<UserMessage> tempList = new ObservableRangeCollection<UserMessage>(updatedResponse.UserMessages);

                                    MainThread.InvokeOnMainThreadAsync(delegate
                                    {
                                        Messages = new ObservableRangeCollection<UserMessage>(tempList);
                                    });

                                }
                            }
                            else
                            {
                                MvvmHelpers.ObservableRangeCollection<UserMessage> tempList = new ObservableRangeCollection<UserMessage>();
                                foreach (var item in updatedResponse.UserMessages)
                                {
                                    if (IsEdit)
                                    {
                                        item.IsEdit = true;
                                        item.IsReadVisible = false;
                                    }

                                    if (MessageFilerType == (int)MessageFilterType.Announcements)
                                    {
                                        item.IsAnnounced = true;
                                    }
                                    tempList.Add(item);
                                }
                                MainThread.InvokeOnMainThreadAsync(delegate
                                {
                                    Messages = new ObservableRangeCollection<UserMessage>(tempList);
                                });
                            }

                        }
                    }

                    // Raised after every response while a row index is remembered, including
                    // responses that kept the old rows.
                    if (TabIndex != -1)
                    {
                        MyEvent?.Invoke("Execute");
                    }

                    // A total of 0 on a first-page request empties the list. This clears the
                    // previous category's rows even though an empty response skipped replacement
                    // above.
                    if (TotalCount == 0 && CommonHelper.AreStringsEqual(pageNumber, PAGE_ONE))
                    {
                        MainThread.InvokeOnMainThreadAsync(delegate
                         {
                             Messages.Clear();
                         });
                    }

                    // An empty first page shows the no-record label; any other outcome clears it.
                    if (Messages.Count == 0 && CommonHelper.AreStringsEqual(pageNumber, PAGE_ONE))
                    {
                        MainThread.InvokeOnMainThreadAsync(delegate
                        {
                            SetNoRecordFoundLabel();
                        });
                    }
                    else
                    {
                        NoRecordFoundText = string.Empty;
                    }

                    // For example, 10 rows of 25 shows the button, and 25 of 25 hides it.
                    MainThread.InvokeOnMainThreadAsync(delegate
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

                    // With no rows there is nothing to adjust for the Sent view, so the method
                    // returns through finally.
                    if (Messages.Count == 0)
                    {
                        return;
                    }


                    // In the Sent view, each row's archive action is hidden and open swipe views
                    // are closed.
                    if (!IsArchivedVisible)
                    {
                        MainThread.InvokeOnMainThreadAsync(delegate
                        {
                            Messages.ToList().ForEach(x =>
                            {
                                x.IsArchivedVisible = IsArchivedVisible;
                            });

                            CloseSwipeView();
                        });
                    }
                }
            }
            catch (Exception e)
            {
                // A failure while parsing or applying clears the empty label.
                NoRecordFoundText = string.Empty;
            }

            finally
            {
                // Always runs, including on the offline return inside try, so both request flags
                // and the loading indicator are reset after every call.
                HideLoading();
                IsAPIBeignCall = false;
                IsIncrementalApiCalling = false;

            }



        }

        /// <summary>
        /// Builds the empty-list text from the category text; a null category text leaves the label
        /// as it was.
        /// </summary>
        private void SetNoRecordFoundLabel()
        {
            if (SelectedMessagesTypeText != null)
            {
                // For the Direct, Group and Closed texts, the word "messages" is appended after
                // the category name; other categories use the category text alone.
                if (CommonHelper.AreStringsEqual(SelectedMessagesTypeText, LanguageResource.AppResources.Direct) ||
                    CommonHelper.AreStringsEqual(SelectedMessagesTypeText, LanguageResource.AppResources.Group) ||
                    CommonHelper.AreStringsEqual(SelectedMessagesTypeText, LanguageResource.AppResources.ClosedSmall))
                {
                    NoRecordFoundText = "No record found for " + SelectedMessagesTypeText + " messages";
                }
                else
                {
                    NoRecordFoundText = "No record found for " + SelectedMessagesTypeText;
                }
            }
        }

        /// <summary>
        /// Signature for MyEvent handlers; GetMessagesList passes the text "Execute".
        /// </summary>
        public delegate void MyEventAction(string someParameter);
    }
}
