/*
 * Backs a chat list screen that shows one page at a time of open or closed chats from the coach
 * chat API, with tab switching, search, paging, opening a chat, and closing or reopening a chat
 * and its injury. Every list load goes through GetChatHistory, which takes the page number from a
 * static per-tab counter, starts a count request that sets MaxPageNum, then fetches one page and
 * prepares each cell before binding it. Paging, search and tab commands write that counter first
 * and only then call GetChatHistory. Swipe and tap commands store the chosen cell in
 * SelectedMessage or _selectedCell, and the popup confirm command and ChangeChatStatus read it
 * back later.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Compatibility;
using Microsoft.Maui.Media;
using Microsoft.Maui.Storage;
using MvvmHelpers;
using Newtonsoft.Json;
using LorvaRel.Objects;
using LorvaRel.Objects.Enums;
using LorvaRel.Objects.SignalR;
using RalriVio.Controls;
using RalriVio.CoachApiCall;
using RalriVio.Enums;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using RalriVio.Models;
using RalriVio.PageModels.Shared;
using RalriVio.Pages.Coach;
using RalriVio.Pages.Health;
using RalriVio.Pages.Shared;
using SkiaSharp;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui;
using Microsoft.Maui.Graphics;
using Acr.UserDialogs;
using static System.Net.Mime.MediaTypeNames;
using Newtonsoft.Json.Linq;
using static Microsoft.Maui.ApplicationModel.Permissions;

namespace RalriVio.PageModels.Coach
{
    /// <summary>
    /// View model for the chat list page, bound to both list collections, the two radio-style tab
    /// images, the paging entry and two confirmation popups. The constructor passes true to the
    /// base page model and starts on the open tab, with an empty list and the no-message row
    /// collapsed.
    /// </summary>
    public class NewChatHistoryPageModel : BasePageModel
    {
        #region Global Variables

        /// <summary>
        /// Static, so the chosen tab outlives this instance; OnAppearing reads it to decide which
        /// show command to run.
        /// </summary>
        public static bool IsCheckedOpenState = true;
        /// <summary>
        /// Static page counter for the open tab; GetChatHistory copies it into CurrentPageNum
        /// before fetching, so it decides which page is requested.
        /// </summary>
        public static int OpenMessagesPageNumber = 1;
        /// <summary>
        /// Static page counter for the closed tab, used the same way as OpenMessagesPageNumber and
        /// kept apart so each tab remembers its own page.
        /// </summary>
        public static int CloseMessagesPageNumber = 1;
        /// <summary>
        /// Multiplying the integer total by this double forces floating-point division before
        /// Math.Ceiling; for example, 23 * 1.0 / 10 = 2.3, which rounds up to 3 pages.
        /// </summary>
        private const double CeilingNumber = 1;
        private const int  FirstPage = 1;
        /// <summary>
        /// Cell picked by CloseSwipeCommand; ConfirmPopupBtnClicked reads it to build the open or
        /// close request.
        /// </summary>
        ChatHistoryCell SelectedMessage;
        private bool _isCheckedOpen;
        private bool _isCheckedClosed;
        private string _radImageOpen;
        private string _radImageClosed;
        private double _pageWidth;
        private bool _isExpanded;
        private string _popupTitle;
        private bool _isCloseChatPopupVisible;
        private bool _isOpenChatPopupVisible;
        private string _injuryStatus;
        private bool _isChecked;
        /// <summary>
        /// True until the first OnAppearing, which only checks permissions; every later appearance
        /// reloads the list instead.
        /// </summary>
        private bool first = true;
        private Constraint _xConstraint;
        private DateTime _closeDate;
        private TimeSpan _closeTime;
        private object _currentChat;
        private ObservableCollection<ChatHistoryCell> _FilteredItemsource;
        private ChatHistoryCell _selectedChat;
        /// <summary>
        /// Height of the no-message row: 0 hides it and 20 shows it, through the implicit
        /// double-to-GridLength conversion.
        /// </summary>
        GridLength _isNoMessageVisible = 0;
        /// <summary>
        /// Both start at the time the instance is created; StartDate is reset to now whenever the
        /// close popup opens and is sent as the close date.
        /// </summary>
        private DateTime _startDate = DateTime.Now, _maxDate = DateTime.Now;
        public ObservableCollection<ChatHistoryCell> ChatHistoryItemsource { get; set; }
        private int _MaxPageNum = FirstPage;
        /// <summary>
        /// Page size used to turn the total count into MaxPageNum.
        /// </summary>
        private int perPage = 10; // Max page count as per discussion
        private int _CurrentPageNum = FirstPage;
        /// <summary>
        /// Total number of matching chats from the count request; together with MaxPageNum it tells
        /// EditCompletedCommand_CurrentPageNum that there is nothing to page.
        /// </summary>
        private int totalCount;
        /// <summary>
        /// Length of the trailing ", " separator cut from the end of the joined recipient names.
        /// </summary>
        private int RemoveCharacters = 2;
        private Command _EditCompletedCommand_CurrentPageNum;
        private Command _PreviousBtnCommand;
        private Command _NextBtnCommand;
        private Command _tapCommand;
        private Command _confirmPopupBtnClicked;
        private Command _menuItem_Swiped;
        private Command _sliderTapped;
        /// <summary>
        /// Cell picked by SliderTapped; ChangeChatStatus reads it, so SliderTapped must run before
        /// any status change.
        /// </summary>
        private ChatHistoryCell _selectedCell;
        private Command _showOpenChatsCommand;
        private Command _showClosedChatsCommand;
        private Command _newChatCommand;
        private Command _entryTextChangedCommand;
        private string _entryText;
        private bool _isRefreshing;
        private Command _refreshLVCommand;
        private Command _sportMsgCMD;
        private Command _closeSwipeCommand;
        private Command _closePopupCommand;
        private Command _checkedCommand;

        #endregion Global Variables

        #region Constructor

        public NewChatHistoryPageModel() : base(true)
        {
            IsNotRootPage = false;
            PageTitle = AppResources.HospitalMessenger;
            ShowLogo = true;
            ShowTitle = false;
            IsCheckedOpen = true;// By Default Open chat Radiobutton Checked.
            IsCheckedClosed = false;
            ShowCreateNewChat = true;
            ChatHistoryItemsource = new ObservableCollection<ChatHistoryCell>();
            FilteredItemsource = new ObservableCollection<ChatHistoryCell>();
            RadImageOpen = "radio_checked.png";
            RadImageClosed = "radio_unchecked.png";
            CloseDate = DateTime.Now;
            IsNoMessageVisible = 0;
           

        }
        #endregion Constructor

        #region Lifecycle

        /// <summary>
        /// On the first appearance only the camera and microphone permissions are checked, and only
        /// off iOS; on later appearances, such as returning from a chat, both collections are
        /// replaced, the list and notification count are reloaded, and the temporary photo list is
        /// emptied.
        /// </summary>
        public override void OnAppearing(params object[] o)
        {
            base.OnAppearing(o);

            if (first)
            {
                first = false;
                // Exceptions from the permission check are swallowed here so a failure cannot
                // affect the page.
                MainThread.InvokeOnMainThreadAsync(new Action(async () =>
                {
                    try
                    {
                        if (!App.isIOS)
                        {
                            await CameraPermissionCheck();
                        }
                    }
                    catch (Exception)
                    {
                    }
                }));
            }
            else
            {
                ChatHistoryItemsource = new ObservableCollection<ChatHistoryCell>();
                FilteredItemsource = new ObservableCollection<ChatHistoryCell>();
                GetChatHistory(IsCheckedOpen, "");
                GetNotifCount();
                App.TempPhotoFiles = new List<string>();
            }

            // The show command sets the radio image strings before its first await, so by the time
            // Execute returns the RadImageOpen check below already reflects the chosen tab.
            if (IsCheckedOpenState)
            {
                ShowOpenChatsCommand.Execute(null);
            }
            else
            {
                ShowClosedChatsCommand.Execute(null);
            }

            // An unchecked open-tab image means the closed tab is active, so the closed tab's
            // counter is shown.
            if (CommonHelper.AreStringsEqual(RadImageOpen, "radio_unchecked.png"))
            {
                CurrentPageNum = CloseMessagesPageNumber;
                return;
            }
            CurrentPageNum = OpenMessagesPageNumber;
        }

        /// <summary>
        /// Returns false only when a rationale should be shown (after an alert) or when the check
        /// throws. Otherwise it returns true, even while a request is still pending on the main
        /// thread, because that dispatch is not awaited. The microphone check runs only after a
        /// camera request, so it is skipped when the camera is already granted.
        /// </summary>
        private async Task<bool> CameraPermissionCheck()
        {
            try
            {
                if (await Permissions.CheckStatusAsync<Permissions.Camera>() != PermissionStatus.Granted)
                {
                    if (Permissions.ShouldShowRationale<Permissions.Camera>())
                    {
                        // When the platform wants a rationale, the user is only told about the
                        // permission and no request is made.
                        AlertAsync(AppResources.CameraPermission);
                        return false;
                    }

                    MainThread.InvokeOnMainThreadAsync(async () =>
                    {
                        if (await Permissions.RequestAsync<Permissions.Camera>() != PermissionStatus.Granted)
                        {
                            await AlertAsync(AppResources.CameraPermission);
                        }
                        await MicPermissionCheck();
                    });
                }
                return true;
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.NEW_CHAT_HISTORY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.CAMERA_PERMISSION_CHECK);
                return false;
            }
        }

        /// <summary>
        /// Same flow as CameraPermissionCheck, for the microphone: alert and false when a rationale
        /// is due, otherwise a main-thread request with an alert on denial, and true returned
        /// without waiting for it.
        /// </summary>
        private async Task<bool> MicPermissionCheck()
        {
            try
            {
                if (await Permissions.CheckStatusAsync<Permissions.Microphone>() != PermissionStatus.Granted)
                {
                    if (Permissions.ShouldShowRationale<Permissions.Microphone>())
                    {
                        AlertAsync(AppResources.MicrophonePermission);
                        return false;
                    }

                    MainThread.InvokeOnMainThreadAsync(async () =>
                    {
                        if (await Permissions.RequestAsync<Permissions.Microphone>() != PermissionStatus.Granted)
                        {
                            await AlertAsync(AppResources.MicrophonePermission);
                        }
                    });
                }
                return true;
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.NEW_CHAT_HISTORY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.MIC_PERMISSION_CHECK);
                return false;
            }
        }

        #endregion Lifecycle

        #region Setter/Getter
        public bool ShowCreateNewChat { get; set; }

        public bool IsCheckedOpen
        {
            get { return _isCheckedOpen; }
            set
            {
                _isCheckedOpen = value;
                onPropChange(nameof(IsCheckedOpen));
            }
        }

        public bool IsCheckedClosed
        {
            get { return _isCheckedClosed; }
            set
            {
                _isCheckedClosed = value;
                onPropChange(nameof(IsCheckedClosed));
            }
        }

        public string RadImageOpen
        {
            get => _radImageOpen;
            set
            {
                _radImageOpen = value;
                onPropChange(nameof(RadImageOpen));
            }
        }

        public string PopupTitle
        {
            get { return _popupTitle; }
            set
            {
                _popupTitle = value;
                onPropChange(nameof(PopupTitle));
            }
        }

        public bool IsCloseChatPopupVisible
        {
            get { return _isCloseChatPopupVisible; }
            set
            {
                _isCloseChatPopupVisible = value;
                onPropChange(nameof(IsCloseChatPopupVisible));
            }
        }

        public bool IsOpenChatPopupVisible
        {
            get { return _isOpenChatPopupVisible; }
            set
            {
                _isOpenChatPopupVisible = value;
                onPropChange(nameof(IsOpenChatPopupVisible));
            }
        }


        public string InjuryStatus
        {
            get { return _injuryStatus; }
            set
            {
                _injuryStatus = value;
                onPropChange(nameof(InjuryStatus));
            }
        }

        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                _isChecked = value;
                onPropChange(nameof(IsChecked));
            }
        }

        public string RadImageClosed
        {
            get => _radImageClosed;
            set
            {
                _radImageClosed = value;
                onPropChange(nameof(RadImageClosed));
            }
        }

        /// <summary>
        /// Plain property with no change notification, so changes made after binding do not refresh
        /// the view.
        /// </summary>
        public double pageWidth
        {
            get { return _pageWidth; }
            set { _pageWidth = value; }
        }

        public bool IsExpanded
        {
            get => _isExpanded;
            set
            {
                _isExpanded = value;
                onPropChange(nameof(IsExpanded));
            }
        }

        /// <summary>
        /// Stored without a change notification, so only a value read after it is set has an
        /// effect.
        /// </summary>
        public Constraint XConstraint
        {
            get => _xConstraint;
            set
            {
                _xConstraint = value;
            }
        }
        /// <summary>
        /// Bound as a row height rather than a bool: GetChatHistory sets 20 when the page came back
        /// empty and 0 when it has chats.
        /// </summary>
        public GridLength IsNoMessageVisible
        {
            get
            {
                return _isNoMessageVisible;
            }
            set
            {
                _isNoMessageVisible = value;
                onPropChange(nameof(IsNoMessageVisible));
            }
        }
        public DateTime CloseDate
        {
            get
            {
                return _closeDate;
            }
            set
            {
                _closeDate = value;
                onPropChange(nameof(CloseDate));
            }
        }

        public TimeSpan CloseTime
        {
            get
            {
                return _closeTime;
            }
            set
            {
                _closeTime = value;
                onPropChange(nameof(CloseTime));
            }
        }

        public object CurrentChat
        {
            get { return _currentChat; }
            set
            {
                _currentChat = value;
                onPropChange(nameof(CurrentChat));
            }
        }

        public ObservableCollection<ChatHistoryCell> FilteredItemsource
        {
            get
            {
                return _FilteredItemsource;
            }
            set
            {
                _FilteredItemsource = value;
                onPropChange(nameof(FilteredItemsource));
            }
        }

        public ChatHistoryCell SelectedChat
        {
            get
            {
                return _selectedChat;

            }
            set
            {
                _selectedChat = value;
                onPropChange(nameof(SelectedChat));
            }
        }

        public DateTime StartDate
        {
            get
            {
                return _startDate;
            }
            set
            {
                _startDate = value;
                onPropChange(nameof(StartDate));
            }
        }

        public DateTime MaxDate
        {
            get
            {
                return _maxDate;
            }
            set
            {
                _maxDate = value;
                onPropChange(nameof(MaxDate));
            }
        }
        public int MaxPageNum
        {
            get
            {
                return _MaxPageNum;
            }
            set
            {
                _MaxPageNum = value;
                onPropChange(nameof(MaxPageNum));
            }
        }

        /// <summary>
        /// Holds the page entered by the user as well as the page last loaded; GetChatHistory
        /// overwrites it from the static counter of the active tab.
        /// </summary>
        public int CurrentPageNum
        {
            get => _CurrentPageNum;
            set
            {
                _CurrentPageNum = value;
                onPropChange(nameof(CurrentPageNum));
            }
        }

        /// <summary>
        /// Validates the entered page and then loads it. For example, with MaxPageNum 3, entering 5
        /// shows the greater-than alert and re-raises the change notification so the entry shows
        /// the bound value again; entering 2 on the open tab sets OpenMessagesPageNumber to 2 and
        /// fetches page 2.
        /// </summary>
        public Command EditCompletedCommand_CurrentPageNum
        {
            get
            {
                return _EditCompletedCommand_CurrentPageNum ?? (_EditCompletedCommand_CurrentPageNum = new Command(() =>
                {
                    // With no chats and a single page, the entry shows 0 through the backing
                    // field, and no alert or fetch happens.
                    if (totalCount == 0 && MaxPageNum == FirstPage)
                    {
                        // No operation, clear current page num
                        _CurrentPageNum = 0;
                        onPropChange(nameof(CurrentPageNum));
                        return;
                    }

                    int page = 0;

                    try
                    {
                        page = CommonHelper.ConvertToInteger(CurrentPageNum);
                    }
                    catch (Exception ex)
                    {
                        SimpleAlert(AppResources.PleaseEnterValidPageNumber);

                        return;
                    }

                    // Zero is rejected here because 0 is shown only for an empty list.
                    if (page == 0)
                    {
                        SimpleAlert(AppResources.PageNumberCannotBeZero);

                        onPropChange(nameof(CurrentPageNum));

                        return;
                    }

                    if (page > MaxPageNum)
                    {
                        SimpleAlert(AppResources.PageNumberCannotBeGreaterThan + MaxPageNum.ToString());

                        onPropChange(nameof(CurrentPageNum));

                        return;
                    }
                    // The fetch reads the per-tab static counter, so the checked page is stored
                    // in the counter of the active tab first.
                    if (IsCheckedOpen)
                    {
                        OpenMessagesPageNumber = page;
                    }
                    else
                    {
                        CloseMessagesPageNumber = page;
                    }
                    GetChatHistory(IsCheckedOpen,"");
                }));
            }
        }

        /// <summary>
        /// Steps back one page on the active tab; for example, open tab on page 3 lowers
        /// OpenMessagesPageNumber to 2, and the page-entry command validates it and fetches page 2.
        /// </summary>
        public Command PreviousBtnCommand
        {
            get
            {
                return _PreviousBtnCommand ?? (_PreviousBtnCommand = new Command(() =>
                {
                    // Stops at page 1, so the counter never goes below FirstPage through this
                    // button.
                    if (CurrentPageNum <= FirstPage)
                    {
                        // Already at first page; do nothing
                        return;
                    }

                    
                    // The tab is detected from the image string rather than IsCheckedOpen; both
                    // are set together by the show commands.
                    if (CommonHelper.AreStringsEqual(RadImageOpen, "radio_unchecked.png"))
                    {
                        CloseMessagesPageNumber--;
                        CurrentPageNum = CloseMessagesPageNumber;
                        onPropChange(nameof(CurrentPageNum));
                    }
                    else
                    {
                        OpenMessagesPageNumber--;
                        CurrentPageNum = OpenMessagesPageNumber;
                        onPropChange(nameof(CurrentPageNum));
                    }
                    EditCompletedCommand_CurrentPageNum?.Execute(null);
                }));
            }
        }

        /// <summary>
        /// Steps forward one page; for example, with MaxPageNum 3 and the closed tab on page 2,
        /// CloseMessagesPageNumber becomes 3 and page 3 is fetched, and on page 3 nothing happens.
        /// </summary>
        public Command NextBtnCommand
        {
            get
            {
                return _NextBtnCommand ?? (_NextBtnCommand = new Command(() =>
                {
                    if (CurrentPageNum >= MaxPageNum)
                    {
                        // Already at last page; do nothing
                        return;
                    }

                    // Increment the current page number and fetch data
                    if (CommonHelper.AreStringsEqual(RadImageOpen, "radio_unchecked.png"))
                    {
                        CloseMessagesPageNumber++;
                        CurrentPageNum = CloseMessagesPageNumber;
                        onPropChange(nameof(CurrentPageNum));
                    }
                    else
                    {
                        OpenMessagesPageNumber++;
                        CurrentPageNum = OpenMessagesPageNumber;
                        onPropChange(nameof(CurrentPageNum));
                    }
                    EditCompletedCommand_CurrentPageNum?.Execute(null);
                }));
            }
        }





        /// <summary>
        /// Opens the tapped chat: builds a ChatPageModel and ChatPage, loads the chat's messages,
        /// marks the chat read when needed, and then pushes the page. A tap on a slid-out cell only
        /// slides it back.
        /// </summary>
        public Command TapCommand
        {
            get
            {

                return _tapCommand ?? (_tapCommand = new Command(async (object e) =>
                {
                    try
                    {
                        if (!await IsInternetAvailableAsync())
                        {
                            return;
                        }

                        // Clearing the selection leaves no row bound as SelectedChat while the
                        // chat opens.
                        SelectedChat = null;

                        ChatHistoryCell cell = e as ChatHistoryCell;
                        if (cell.IsSlideOut)
                        {
                            cell.IsSlideOut = false;
                            return;
                        }

                        #region All-understanding Code

                        // Outside coach mode the district of the tapped chat is also passed, and
                        // that call is wrapped in the loading indicator.
                        var isProVersion = App.Settings.GetProVersion();

                        if (App.CurrentAppMode != AppMode.Coach)
                        {
                            ShowLoading();
                            CallProOrBasicInjuryRefDetails(isProVersion, cell.DistrictId);
                            HideLoading();
                        }
                        else
                        {
                            CallProOrBasicInjuryRefDetails(isProVersion);
                        }



                        // Program-linked chats get an empty athlete id, and Injury- or
                        // Program-linked chats get a null link id, so the chat page gets only the
                        // identifiers that apply to that link type.
                        var athleteId = cell.LinkType == ChatLinkType.Program ? Guid.Empty : cell.AthleteGUID;
                        var districtId = cell.DistrictId;
                        string linkId = cell.LinkType == ChatLinkType.Injury || cell.LinkType == ChatLinkType.Program ? null : CommonHelper.ConvertToString(cell.LinkId);

                        ChatPageModel pm = new ChatPageModel(athleteId, districtId, linkId, cell.HaveParentalConsent, cell.HealthActionTaken, CommonHelper.ConvertToString(cell.ChatId), false);

                        ChatPage page = new ChatPage() { BindingContext = pm };

                        // The pushed page calls its model's OnAppearing on each Appearing event,
                        // so the chat model reloads itself.
                        page.Appearing += (sender, ev) =>
                        {

                            pm.OnAppearing();
                        };

                        // Lets the chat model scroll the native list named ChatLV to a given row
                        // index; the lookup runs each time the delegate is called.
                        pm.ScrollToLast = ((int lastRowIndex) =>
                        {
                            CustomListView CustomListView = page.FindByName<CustomListView>("ChatLV");
                            CustomListView.NativeScrollToLast?.Invoke(lastRowIndex);
                        });
                        #endregion

                        ChatPageModel obj_model = page.BindingContext as ChatPageModel;
                        ShowLoading();
                        // Messages are loaded before navigation, so the chat page opens already
                        // filled in.
                        await obj_model.GetChatHistory();
                        if (cell.IsLastMessageRead == false)
                        {

                            // Only an unread chat is marked read on the server; the cell loses its
                            // unread icon only when the reply text equals "true".
                            var response = await ChatApiCallCoach.Get().MarkChatAsRead(CommonHelper.ConvertToString(cell.ChatId), CommonHelper.ConvertToString(cell.DistrictId));
                            if (CommonHelper.AreStringsEqual(CommonHelper.ConvertToString(response), "true"))
                            {
                                cell.IsLastMessageRead = true;
                                cell.UnreadIcon = string.Empty;
                            }
                        }
                        HideLoading();
                        // A visible hamburger menu is closed and animated away before the chat
                        // page is pushed.
                        if (IsHamburgerMenuVisible)
                        {
                            IsHamburgerMenuVisible = false;
                            AnimateMenuAction?.Invoke();
                        }
                        await Navigation.PushAsync(page);
                    }
                    catch (Exception ex)
                    {
                        App.GlobalLog(ex, NewRelicConstant.NEW_CHAT_HISTORY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.TAP_CMD);
                    }
                }));
            }
        }

        /// <summary>
        /// Sends the close or reopen request chosen in the popup. An open chat is sent with Status
        /// false, the CloseInjury checkbox and StartDate as its close date; a closed chat is sent
        /// with Status true, CloseInjury false and its stored injury close date, or the current
        /// time when none is stored. The list reloads only when the reply has success true.
        /// </summary>
        public Command ConfirmPopupBtnClicked
        {
            get
            {
                return _confirmPopupBtnClicked ?? (_confirmPopupBtnClicked = new Command(async (object e) =>
                {
                    try
                    {

                        if (!await IsInternetAvailableAsync())
                            return;

                        ShowLoading();
                        // Both popups are hidden before the request so neither stays on screen
                        // while it runs.
                        IsOpenChatPopupVisible = false;
                        IsCloseChatPopupVisible = false;

                        object request = null;
                        if (SelectedMessage != null && !SelectedMessage.IsClosed)
                        {
                            request = new
                            {
                                ChatId = CommonHelper.ConvertToString(SelectedMessage.ChatId),
                                Status = false,
                                UserGuid = CommonHelper.ConvertToString(App.CurrentUser.UserGuid),
                                CloseInjury = IsChecked,
                                ClosedDate = StartDate.ToString("yyyy-MM-dd'T'HH:mm:ss")
                            };
                        }
                        else if (SelectedMessage != null && SelectedMessage.IsClosed)
                        {
                            request = new
                            {
                                ChatId = CommonHelper.ConvertToString(SelectedMessage.ChatId),
                                Status = true,
                                UserGuid = CommonHelper.ConvertToString(App.CurrentUser.UserGuid),
                                CloseInjury = false,
                                ClosedDate = SelectedMessage.InjuryClosedDate == null ? DateTime.Now.ToString("yyyy-MM-dd'T'HH:mm:ss") : SelectedMessage.InjuryClosedDate?.ToString("yyyy-MM-dd'T'HH:mm:ss")
                            };
                        }

                        var response = await ChatApiCallCoach.Get().ChatInjuryStatus(JsonConvert.SerializeObject(request));

                        if (response != null)
                        {
                            var result = JsonConvert.DeserializeObject<ChatInjuryStatusResponse>(response.ToString());
                            if (result != null && result.success)
                            {
                                // ShowLoading is called a second time here; HideLoading also runs
                                // after the response check and when an exception is caught.
                                ShowLoading();

                                await this.GetChatHistory(IsCheckedOpen,"");

                                HideLoading();
                            }
                        }
                        HideLoading();
                        
                    }
                    catch (Exception ex)
                    {
                        HideLoading();
                        App.GlobalLog(ex, NewRelicConstant.NEW_CHAT_HISTORY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.CONFIRM_POPUP_BTN_CLICKED);
                    }
                }));
            }
        }

        /// <summary>
        /// Only coach mode reacts: a cell that is not already slid out is slid out, and a second
        /// swipe does nothing. TapCommand slides a cell back in.
        /// </summary>
        public Command MenuItem_Swiped
        {
            get
            {
                return _menuItem_Swiped ?? (_menuItem_Swiped = new Command(async (object e) =>
                {
                    if (App.CurrentAppMode == AppMode.Coach)
                    {
                        ChatHistoryCell cell = e as ChatHistoryCell;
                        if (cell.IsSlideOut)
                        {
                            return;
                        }
                        cell.IsSlideOut = !cell.IsSlideOut;
                        return;
                    }
                }));
            }
        }
        
        /// <summary>
        /// On the open tab, opens the modal close-injury popup titled with the chat's name; on the
        /// closed tab, asks for confirmation and then reopens the chat through ChangeChatStatus.
        /// The chosen cell is kept in _selectedCell for that later call.
        /// </summary>
        public Command SliderTapped
        {
            get
            {
                return _sliderTapped ?? (_sliderTapped = new Command(async (object e) =>
                {
                    try
                    {

                        _selectedCell = e as ChatHistoryCell;


                        if (IsCheckedOpen)
                        {
                            var pm = new CloseInjuryPopupPageModel(_selectedCell.LinkFullName);
                            var page = new CloseInjuryPopupPage() { BindingContext = pm };
                            await Navigation.PushModalAsync(page);
                        }
                        else
                        {
                            if (await UserDialogs.Instance.ConfirmAsync(AppResources.AreYouSureYouWantToReopenThisInjuryWith + _selectedCell.LinkFullName + " on all devices?", AppResources.OpenInjury, AppResources.Yes, AppResources.No))
                            {
                                 ChangeChatStatus(true, false);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        App.GlobalLog(ex, NewRelicConstant.NEW_CHAT_HISTORY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.SLIDER_TAPPED);
                    }



                }));
            }
        }


        /// <summary>
        /// Updates the status of the chat stored in _selectedCell, tells other connected clients
        /// through SignalR, and reloads the current tab. When WillOpen is false, CloseDate is
        /// written into the cell's InjuryClosedDate and sent together with the closeInjury flag;
        /// when it is true, only the id and the flag are sent. The request's IsClosed field is set
        /// from WillOpen.
        /// </summary>
        public async Task ChangeChatStatus(bool WillOpen, bool closeInjury)
        {
            if (!await IsInternetAvailableAsync())
            {
                return;
            }

            var chat = _selectedCell;

            try
            {
                var request = new object();

                if (!WillOpen)
                {
                    chat.InjuryClosedDate = CloseDate;
                    request = new
                    {
                        Id = chat.ChatId,
                        IsClosed = WillOpen,
                        CloseInjury = closeInjury,
                        ClosedDate = chat.InjuryClosedDate
                    };
                }
                else
                {
                    request = new
                    {
                        Id = chat.ChatId,
                        IsClosed = WillOpen
                    };
                }


                var json = JsonConvert.SerializeObject(request);

                var result = await ChatApiCallCoach.Get().ChangeChatStatus(json);

                // The null-conditional call skips the broadcast when no SignalR connection object
                // exists; the returned task is not awaited.
                App.SignalR?.InvokeAsync(SignalRMessageHubEvent.ChangeChatStatus, new BroadCastChangeChatStatusPayload { ChatId = chat.ChatId, Status = WillOpen, DistrictGuid = chat.DistrictId });

                await this.GetChatHistory(IsCheckedOpen,"");
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.NEW_CHAT_HISTORY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.CHANGE_CHAT_STATUS);
            }
        }


        /// <summary>
        /// Selects the open tab: sets the static tab state, both flags and both radio images, loads
        /// the open tab's current page, and then sets IsClosed false on every loaded cell.
        /// </summary>
        public Command ShowOpenChatsCommand
        {
            get
            {
                return _showOpenChatsCommand ?? (_showOpenChatsCommand = new Command(async () =>
                {
                    // Writing the static state here lets OnAppearing reopen the same tab later.
                    IsCheckedOpenState = IsCheckedOpen = true;
                    IsCheckedClosed = false;
                    RadImageOpen = "radio_checked.png";
                    RadImageClosed = "radio_unchecked.png";
                    await GetChatHistory(true,"");

                    FilteredItemsource.ToList().ForEach(x =>
                    {
                        x.IsClosed = false;
                    });

                }));
            }
        }

        /// <summary>
        /// Mirror of ShowOpenChatsCommand for the closed tab, with IsClosed set true on the loaded
        /// cells; failures are logged.
        /// </summary>
        public Command ShowClosedChatsCommand
        {
            get
            {
                return _showClosedChatsCommand ?? (_showClosedChatsCommand = new Command(async () =>
                {
                    try
                    {
                        IsCheckedOpenState = IsCheckedOpen = false;
                        IsCheckedClosed = true;
                        RadImageOpen = "radio_unchecked.png";
                        RadImageClosed = "radio_checked.png";
                        await GetChatHistory(false,"");

                        FilteredItemsource.ToList().ForEach(x =>
                        {
                            x.IsClosed = true;
                        });

                    }
                    catch (Exception ex)
                    {
                        App.GlobalLog(ex, NewRelicConstant.NEW_CHAT_HISTORY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.SHOW_CLOSED_CHATS_COMMAND);
                    }
                }));
            }
        }

        /// <summary>
        /// Coach mode opens the student search page; other modes open the recipient picker for
        /// health users, passing an empty Guid and false.
        /// </summary>
        public Command NewChatCommand
        {
            get
            {
                return _newChatCommand ?? (_newChatCommand = new Command(async () =>
                {
                    try
                    {
                        if (!await IsInternetAvailableAsync())
                        {
                            return;
                        }

                        if (App.CurrentAppMode == AppMode.Coach)
                        {
                            Page page = App.ViewFactory.CreatePageWithGrid(
                           AppMode.Coach,
                           ".Coach.SearchStudentDetailPageModel",
                           ".Coach.SearchStudentDetailPage",
                           true,
                           null,
                           null,
                           null,
                           false,
                           false);
                            await this.Push(page);
                        }
                        else
                        {
                            Page page = App.ViewFactory.CreatePage(AppMode.Coach, ".Health.SelectRecipientsForHealthUserPageModel", ".Health.SelectRecipientsForHealthUserPage", true, new object[] { Guid.Empty, false }, null, null, false, false);
                            await this.Push(page);
                        }
                    }
                    catch (Exception ex)
                    {
                        App.GlobalLog(ex, NewRelicConstant.NEW_CHAT_HISTORY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.NEW_CHAT_COMMAND);
                    }
                }));
            }
        }

        /// <summary>
        /// Reruns the search with the lowercased entry text each time the text changes.
        /// </summary>
        public Command EntryTextChangedCommand
        {
            get
            {
                return _entryTextChangedCommand ?? (_entryTextChangedCommand = new Command(async () =>
                {
                        // A new search starts at page 1 on screen, and the static counter of the
                        // tab is reset too because the fetch reads it.
                        CurrentPageNum = FirstPage;
                        if (IsCheckedOpen)
                        {
                            OpenMessagesPageNumber = FirstPage;
                        }
                        else
                        {
                            CloseMessagesPageNumber = FirstPage;
                        }
                        await GetChatHistory(IsCheckedOpen, CommonHelper.ConvertStringToLower(EntryText));
                }));
            }
        }

        public string EntryText
        {
            get
            {
                return _entryText;
            }
            set
            {
                _entryText = value;
                onPropChange(nameof(EntryText));
            }
        }

        /// <summary>
        /// Asks the server how many chats match the search and tab, and sets MaxPageNum from it.
        /// For example, 23 chats with 10 per page gives ceiling(2.3) = 3; 0 chats gives FirstPage,
        /// so the pager shows at least one page. A null response leaves totalCount and MaxPageNum
        /// unchanged.
        /// </summary>
        public async Task GetChatHistoryCount(bool IsOpen, string searchText = "")
        {
            try
            {

                if (!await IsInternetAvailableAsync())
                {
                    return;
                }


                var response = await ChatApiCallCoach.Get().GetChatListForRecipientCount(searchText, App.CurrentUser.UserGuid, IsOpen);

                if (response != null)
                {
                    totalCount = CommonHelper.ConvertToInteger(CommonHelper.ConvertToString(response));
                    var MaxPageCount = (int)Math.Ceiling(totalCount * CeilingNumber / perPage);
                    MaxPageNum = totalCount > 0 ? MaxPageCount : FirstPage;
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.NEW_CHAT_HISTORY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_CHAT_HISTORY_COUNT);
            }
        }
        /// <summary>
        /// Loads one page of chats for the given tab; the page number comes from that tab's static
        /// counter, not from a parameter.
        /// </summary>
        public async Task GetChatHistory(bool IsOpen,string searchText="")
        {
            try
            {

                if (!await IsInternetAvailableAsync())
                {
                    return;
                }
                // Syncing CurrentPageNum from the counter here is why commands must set the
                // counter before calling this method.
                if (IsOpen)
                {
                    CurrentPageNum = OpenMessagesPageNumber;
                }
                else
                {
                    CurrentPageNum = CloseMessagesPageNumber;
                }

                // Non-empty entry text always wins over the searchText argument, so callers that
                // pass "" still honour an active search.
                searchText = !string.IsNullOrEmpty(CommonHelper.ConvertStringToLower(EntryText)) ? CommonHelper.ConvertStringToLower(EntryText) : searchText ;

                // The count request is started without being awaited, so MaxPageNum can change
                // after the page itself has loaded.
                GetChatHistoryCount(IsOpen,searchText);

                // Both collections are replaced with empty ones before the fetch, so the old page
                // leaves the view while the new one loads.
                ChatHistoryItemsource = new ObservableCollection<ChatHistoryCell>();
                FilteredItemsource = new ObservableCollection<ChatHistoryCell>();

                // The second and fourth arguments are 0 and the current user's id passed twice;
                // the last argument is the page number just synced from the counter.
                var response = await ChatApiCallCoach.Get().GetChatListWithSearchText(searchText, 0, CommonHelper.ConvertToString(App.CurrentUser.UserGuid), CommonHelper.ConvertToString(App.CurrentUser.UserGuid), IsOpen,CurrentPageNum);

                if (response != null)
                {
                    var list = JsonConvert.DeserializeObject<ObservableCollection<ChatHistoryCell>>(CommonHelper.ConvertToString(response));


                    foreach (ChatHistoryCell chat in list)
                    {
                        // Open-tab cells get the close action styled with the INVALID color, and
                        // closed-tab cells get the open action styled with the VALID color.
                        if (IsOpen)
                        {
                            chat.SwipeBackgroundColor = AppColors.INVALID;
                            chat.SwipeText = "Close Chat";
                            chat.IsClosed = false;
                        }
                        else
                        {
                            chat.SwipeBackgroundColor = AppColors.VALID;
                            chat.SwipeText = "Open Chat";
                            chat.IsClosed = true;
                        }
                        // Unread chats get the unread circle image; read chats get an empty icon.
                        string UnRead = chat.IsLastMessageRead ? string.Empty : "unread_circle.png";
                        chat.UnreadIcon = UnRead;

                        string RecipientsList = string.Empty;

                        // Joins recipient names with ", " and then cuts the final separator, so
                        // names A and B give "A, B"; with no recipients the string stays empty and
                        // nothing is cut.
                        foreach (ChatRecipient recipient in chat.Recipients)
                        {
                            RecipientsList += recipient.RecipientName + ", ";
                        }
                        if (RecipientsList.Length >= RemoveCharacters)
                        {
                            RecipientsList = RecipientsList.Substring(0, RecipientsList.Length - RemoveCharacters); //To remove last ", "
                        }
                        // The shown recipients come from RecipientsNameList, and the header is the
                        // link name and link info joined by ": ".
                        chat.DisplayMessageRecipients = chat.RecipientsNameList;
                        chat.DisplayMessageHeader = chat.LinkFullName +": "+ chat.LinkInfo;
                    }
                    // Both properties end up pointing at the same deserialized collection, so an
                    // edit to a cell shows in either.
                    ChatHistoryItemsource = list;
                    FilteredItemsource = ChatHistoryItemsource;
             

                    // The no-message row gets height 20 when the page is empty and 0 otherwise.
                    IsNoMessageVisible = FilteredItemsource.Count == 0 || FilteredItemsource == null ? 20 : 0;
                }
            }
            catch (Exception ex)
            {
                // Stops the pull-to-refresh spinner when loading fails.
                IsRefreshing = false;
                App.GlobalLog(ex, NewRelicConstant.NEW_CHAT_HISTORY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_CHAT_HISTORY);
            }
        }

        public bool IsRefreshing
        {
            get => _isRefreshing;
            set
            {
                _isRefreshing = value;
                onPropChange(nameof(IsRefreshing));
            }
        }

        /// <summary>
        /// Pull-to-refresh reloads the current tab and the notification count. GetChatHistory
        /// catches its own errors, so IsRefreshing is set back to false after a failed load too.
        /// </summary>
        public Command RefreshLVCommand
        {
            get
            {
                return _refreshLVCommand ?? (_refreshLVCommand = new Command(async () =>
                {
                    IsRefreshing = true;
                    await GetChatHistory(IsCheckedOpen,"");
                    await GetNotifCount();
                    IsRefreshing = false;
                }));
            }
        }


        public Command SportMsgCMD
        {
            get
            {
                return _sportMsgCMD ?? (_sportMsgCMD = new Command(() =>
                {
                    App.SwitchCoachMainPage(CoachPageType.SportMsg);
                }));
            }
        }
        #endregion

        #region Commnad

        /// <summary>
        /// Prepares a popup for a swiped cell: the cell is stored in SelectedMessage for the
        /// confirm command. The closed tab shows the reopen popup; the open tab clears the injury
        /// checkbox, resets StartDate to now and shows the close popup. The title joins the name
        /// with the OpenChat resource text on both tabs.
        /// </summary>
        public Command CloseSwipeCommand
        {
            get
            {
                return _closeSwipeCommand ?? (_closeSwipeCommand = new Command(async (object e) =>
                {
                    SelectedChat = null;
                    var cell = SelectedMessage = e as ChatHistoryCell;
                    InjuryStatus = cell.InjuryStatus;

                    PopupTitle = cell.LinkFullName + " - " + AppResources.OpenChat;
                    if (CommonHelper.AreStringsEqual(RadImageOpen,"radio_unchecked.png"))
                    {
                        IsOpenChatPopupVisible = true;
                        return;
                    }
                    else
                    {
                        IsChecked = false;
                        StartDate = DateTime.Now;
                        IsCloseChatPopupVisible = true;
                        return;
                    }

                
                }));
            }
        }

        /// <summary>
        /// Hides whichever popup is showing without sending anything; SelectedMessage keeps the
        /// last swiped cell.
        /// </summary>
        public Command ClosePopupCommand
        {
            get
            {
                return _closePopupCommand ?? (_closePopupCommand = new Command(async (object e) =>
                {
                    IsOpenChatPopupVisible = false;
                    IsCloseChatPopupVisible = false;
                }));
            }
        }
        /// <summary>
        /// Toggles the checkbox that ConfirmPopupBtnClicked sends as CloseInjury when it closes an
        /// open chat.
        /// </summary>
        public Command CheckedCommand
        {
            get
            {
                return _checkedCommand ?? (_checkedCommand = new Command(async (object e) =>
                {
                    IsChecked = !IsChecked;
                }));
            }
        }

        #endregion Commnad
    }
}
