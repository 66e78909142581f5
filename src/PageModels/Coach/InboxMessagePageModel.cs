/*
 * Backs a coach's inbox screen. It loads the notification-type filters, asks the server how many
 * messages match the selected filter, and shows those messages one page of perPage (20) at a time
 * with a "first-last" range label. The constructor starts init, which runs filters, then count,
 * then page 1. Paging, filter changes, deletes and taps all go back through GetMessagesTotalCount
 * and GetMessages, which share totalCount, perPage, CurrentPageNum and MaxPageNum. In edit mode,
 * rows can be selected and then marked read or deleted through UpdateMessageStatus, where status 1
 * is the read path and status 2 is the delete path. Tapping a row marks it read, stores it in
 * App.PendingMessage and opens it, and attachments open in a PDF or image viewer chosen by file
 * extension.
 */
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.ApplicationModel;
using LorvaRel.Objects;
using RalriVio.CoachApiCall.CoachEndpoints;
using RalriVio.Enums;
using RalriVio.Helpers;
using RalriVio.Interfaces;
using RalriVio.LanguageResource;
using RalriVio.PageModels.Shared;
using RalriVio.Pages;
using RalriVio.Pages.Coach;
using RalriVio.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace RalriVio.PageModels.Coach
{
    /// <summary>
    /// Every server call made here goes through NotificationApiCallCoach.Get(), and most handlers
    /// first return quietly when IsInternetAvailableAsync reports no connection.
    /// </summary>
    public class InboxMessagePageModel : BasePageModel
    {
        /// <summary>
        /// Holds the visible range label such as "21-40", or "0-0" when the filter has no messages.
        /// </summary>
        private string _ItemNumber = string.Empty;
        /// <summary>
        /// Number of pages for the current filter, derived in GetMessagesTotalCount. It is 1 when
        /// there are no messages and 0 after a count conversion error.
        /// </summary>
        private int _MaxPageNum = 1;
        /// <summary>
        /// Last message count the server returned for SelectedFilter. It drives MaxPageNum, the
        /// range label's upper bound and TotalRead.
        /// </summary>
        private int totalCount;
        /// <summary>
        /// Page size, used both as the skip/take pair in GetMessages and as the divisor for
        /// MaxPageNum, so changing it changes both together.
        /// </summary>
        private int perPage = 20;
        private ObservableCollection<NotificationSmallMobile> _MessageItemsource;
        private int _CurrentPageNum = 1;

        private int _TotalRead;
        private int _TotalUnread;

        /// <summary>
        /// Setting IsEditVisible to false here also sets CheckBoxWidth to a zero margin through its
        /// setter. init and storagePermissionCheck are started without being awaited, so the
        /// constructor returns before any network call finishes, and exceptions thrown after their
        /// first await are not seen by this catch.
        /// </summary>
        public InboxMessagePageModel() : base(false)
        {
            try
            {
                IsEditVisible = false;
                ToggleEditText = AppResources.Edit;
                MessageItemsource = new ObservableCollection<NotificationSmallMobile>();
                EditActionsVisible = false;
                SelDeSel_Text = AppResources.SelectAll;
                init();
                storagePermissionCheck();
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.INBOX_MESSAGE_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.INBOX_MESSAGE_PAGEMODEL_CONSTRUCTOR);
            }
        }

        /// <summary>
        /// Filters load first because the count and page requests both read SelectedFilter.ID. The
        /// count comes next because GetMessages builds its label from totalCount and MaxPageNum.
        /// With no messages, CurrentPageNum becomes 0, which also makes GetMessages return early if
        /// it is called.
        /// </summary>
        private async Task init()
        {
            await GetMessagesFilter();
            await GetMessagesTotalCount();
            CurrentPageNum = 1;
            if (totalCount > 0)
            {
                await GetMessages(CurrentPageNum);
            }
            else
            {
                MaxPageNum = 1;
                ItemNumber = "0-0";
                CurrentPageNum = 0;
                MessageItemsource = new ObservableCollection<NotificationSmallMobile>();
            }
        }

        /// <summary>
        /// Checks the storage-read permission and asks for it once if it is not granted. It returns
        /// null when access ends up granted, otherwise the localized StoragePermission text. The
        /// constructor does not use the returned string.
        /// </summary>
        public async Task<string> storagePermissionCheck()
        {
            var status = await Permissions.CheckStatusAsync<Permissions.StorageRead>();
            if (PermissionStatus.Granted != status)
            {

                status = await Permissions.RequestAsync<Permissions.StorageRead>();
                if (PermissionStatus.Granted != status)
                {
                    return AppResources.StoragePermission;
                }
            }
            return null;
        }

        /// <summary>
        /// Callers replace the whole collection instead of editing it in place, so the setter's
        /// change notification is what refreshes the list view.
        /// </summary>
        public ObservableCollection<NotificationSmallMobile> MessageItemsource
        {
            get => _MessageItemsource;
            set
            {
                _MessageItemsource = value;
                onPropChange();
            }

        }

        /// <summary>
        /// Always true, so any binding to it shows the additional information.
        /// </summary>
        public bool ShowAdditionalInfo { get { return true; } }

        public string ItemNumber
        {
            get => _ItemNumber;
            set
            {
                _ItemNumber = value;
                onPropChange();
            }
        }

        public int MaxPageNum
        {
            get => _MaxPageNum;
            set
            {
                _MaxPageNum = value;
                onPropChange();
            }
        }

        public int TotalRead
        {
            get { return _TotalRead; }
            set { _TotalRead = value; onPropChange(); }
        }

        public int TotalUnread
        {
            get { return _TotalUnread; }
            set { _TotalUnread = value; onPropChange(); }
        }

        public int CurrentPageNum
        {
            get => _CurrentPageNum;
            set
            {
                _CurrentPageNum = value;
                onPropChange();
            }
        }

        private bool _isListEmpty;
        public bool IsListEmpty
        {
            get { return _isListEmpty; }
            set { _isListEmpty = value; onPropChange(); }
        }

        /// <summary>
        /// Lazily created, so SelectedFilter.ID can be read before the filters arrive. In that case
        /// it holds a default SentMessageModel.
        /// </summary>
        SentMessageModel? _selectedFilter;
        public SentMessageModel SelectedFilter
        {
            get { return _selectedFilter ?? (_selectedFilter = new SentMessageModel()); }
            set { _selectedFilter = value; onPropChange(); }
        }

        /// <summary>
        /// The first entry is the local "All" item with ID 0, followed by the types returned by the
        /// server.
        /// </summary>
        MvvmHelpers.ObservableRangeCollection<SentMessageModel> _messagesFilterList;
        public MvvmHelpers.ObservableRangeCollection<SentMessageModel> MessagesFilterList
        {
            get { return _messagesFilterList ?? (_messagesFilterList = new MvvmHelpers.ObservableRangeCollection<SentMessageModel>()); }
            set { _messagesFilterList = value; onPropChange(); }
        }

        Command _EditCompletedCommand_CurrentPageNum;
        /// <summary>
        /// Checks CurrentPageNum against the range 1..MaxPageNum before loading that page. For
        /// example, 45 messages give MaxPageNum 3: page 4 shows "cannot be greater than 3", page 0
        /// shows the zero-page alert, and page 2 loads. After a rejected value it only raises
        /// CurrentPageNum's change notification again and does not reset the value.
        /// </summary>
        public Command EditCompletedCommand_CurrentPageNum
        {
            get
            {
                return _EditCompletedCommand_CurrentPageNum ?? (_EditCompletedCommand_CurrentPageNum = new Command(async () =>
                {
                    try
                    {
                        if (!await IsInternetAvailableAsync())
                            return;
                        // With nothing to page through, the page number is written to the field
                        // directly and then announced, so the box shows 0 without any fetch.
                        if (totalCount == 0 && MaxPageNum == 1)
                        {
                            _CurrentPageNum = 0;
                            onPropChange("CurrentPageNum");
                            return;
                        }

                        var actualPageNum = 0;
                        try
                        {
                            // CurrentPageNum is already an int. Only a thrown conversion error
                            // reaches the invalid-number alert.
                            actualPageNum = CommonHelper.ConvertToInteger(CurrentPageNum);
                        }
                        catch (Exception ex)
                        {
                            App.GlobalLog(ex, "InboxMessagePageModel.EditCompletedCommand_CurrentPageNum");
                            SimpleAlert(AppResources.PleaseEnterValidPageNumber);
                            return;
                        }
                        if (actualPageNum == 0)
                        {
                            SimpleAlert(AppResources.PageNumberCannotBeZero);
                            onPropChange("CurrentPageNum");
                            return;
                        }
                        if (actualPageNum > MaxPageNum)
                        {
                            SimpleAlert(AppResources.PageNumberCannotBeGreaterThan + MaxPageNum);
                            onPropChange("CurrentPageNum");
                            return;
                        }
                        // Not awaited, so the command finishes before the page arrives.
                        // GetMessages handles its own loading indicator and errors.
                        GetMessages(CurrentPageNum);
                    }
                    catch (Exception ex)
                    {
                        App.GlobalLog(ex, NewRelicConstant.INBOX_MESSAGE_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.EDIT_COMPLETED_COMMAND_CURRENT_PAGE_NUM);
                    }
                }));
            }
        }

        ICommand _filterSelectionCommand;
        public ICommand FilterSelectionCommand => _filterSelectionCommand ?? (
            _filterSelectionCommand = new MvvmHelpers.Commands.AsyncCommand(ExecuteFilterSelectionCommand));

        /// <summary>
        /// A new filter invalidates the old count and pages. The list is cleared and page 1 set
        /// first, then the count is fetched, because GetMessages needs the new totalCount and
        /// MaxPageNum to build its label.
        /// </summary>
        async Task ExecuteFilterSelectionCommand()
        {
            if (!await IsInternetAvailableAsync())
                return;
            MessageItemsource = new MvvmHelpers.ObservableRangeCollection<NotificationSmallMobile>();
            CurrentPageNum = 1;
            await GetMessagesTotalCount();
            await GetMessages(1, true);
        }

        /// <summary>
        /// Asks the server for the message count under SelectedFilter.ID and derives the page count
        /// from it. Offline or with a null response, totalCount and MaxPageNum keep their previous
        /// values.
        /// </summary>
        private async Task GetMessagesTotalCount()
        {
            try
            {
                if (!await IsInternetAvailableAsync())
                    return;
                var response = await NotificationApiCallCoach.Get().GetNotificationsCountByUserGuid(SelectedFilter.ID);
                if (response != null)
                {
                    try
                    {
                        // The response is converted to a string and then to an int, so it does not
                        // need to be a number type.
                        totalCount = CommonHelper.ConvertToInteger(CommonHelper.ConvertToString(response));
                        // Rounds up so a partial last page counts. 45 messages gives ceil(45/20) =
                        // ceil(2.25) = 3 pages, and 40 gives exactly 2.
                        var temp = (int)Math.Ceiling((totalCount * 1.0) / perPage);
                        if (totalCount > 0)
                        {
                            MaxPageNum = temp;
                            // Not awaited, so TotalUnread and TotalRead fill in after this method
                            // returns.
                            GetNewMessageCount();
                        }
                        else
                        {
                            // Zero messages still leaves one page so the pager has a valid bound,
                            // and the read/unread counters are zeroed because no unread request is
                            // made.
                            MaxPageNum = 1;
                            ItemNumber = "0-0";
                            TotalUnread = 0;
                            TotalRead = 0;
                        }
                    }
                    catch (Exception ex)
                    {
                        // A conversion failure sets MaxPageNum to 0. Next then has no page to move
                        // to, and any entered page number above 0 is rejected as too large.
                        MaxPageNum = 0;
                        App.GlobalLog(ex, NewRelicConstant.INBOX_MESSAGE_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_MESSAGES_TOTAL_COUNT);

                    }
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.INBOX_MESSAGE_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_MESSAGES_TOTAL_COUNT);
            }
        }

        /// <summary>
        /// Gets the unread count and derives the read count from the last totalCount. For example,
        /// 45 total and 5 unread give TotalUnread 5 and TotalRead 40. It relies on totalCount
        /// having been set first, which GetMessagesTotalCount does before calling it.
        /// </summary>
        private async Task<int> GetNewMessageCount()
        {
            int res = 0;
            try
            {
                var response = await NotificationApiCallCoach.Get().GetNewNotificationsCountByUserGuid("/2");
                if (response != null)
                {
                    TotalUnread = CommonHelper.ConvertToInteger(CommonHelper.ConvertToString(response));
                    TotalRead = totalCount - TotalUnread;
                }

            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.INBOX_MESSAGE_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_NEW_MESSAGE_COUNT);
            }

            return res;
        }

        /// <summary>
        /// Fills MessagesFilterList with the local "All" entry followed by the server's types, then
        /// selects the first entry, which is "All". Entries are appended to whatever the list
        /// already holds, and init is the only caller shown.
        /// </summary>
        private async Task GetMessagesFilter()
        {
            try
            {
                ShowLoading();
                // IsRefreshing is cleared around the call so a pull-to-refresh spinner stops.
                // ShowLoading and HideLoading are the indicator used instead.
                IsRefreshing = false;
                var response = await NotificationApiCallCoach.Get().GetNotificationType();
                IsRefreshing = false;
                if (response != null)
                {
                    MessagesFilterList.Add(new SentMessageModel() { ID = 0, Type = AppResources.All });
                    MessagesFilterList.AddRange(response, NotifyCollectionChangedAction.Add);
                    SelectedFilter = MessagesFilterList.FirstOrDefault();
                }
                HideLoading();
            }
            catch (Exception ex)
            {
                HideLoading();
                App.GlobalLog(ex, NewRelicConstant.INBOX_MESSAGE_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_MESSAGES_FILTER);
                // A failure shows an alert, but init still goes on to request the count and pages
                // with the default filter.
                await AlertAsync(AppResources.ErrorWhileLoadingMessages);
            }
            return;
        }

        /// <summary>
        /// Loads one page of messages under SelectedFilter.ID. Page n skips (n-1)*perPage items and
        /// takes perPage, so page 3 skips 40 and asks for 20. A pageNum below 1, such as the 0 used
        /// for an empty inbox, returns without a request or a loading indicator.
        /// </summary>
        private async Task GetMessages(int pageNum = 1, bool isFilterApplied = false)
        {
            try
            {
                if (pageNum < 1)
                {
                    return;
                }
                ShowLoading();
                IsRefreshing = false;
                var response = await NotificationApiCallCoach.Get().GetSentNotificationsByUserGuid((pageNum - 1) * perPage, perPage, SelectedFilter.ID, 0, true);
                IsRefreshing = false;
                if (response != null)
                {
                    // Each server item is copied into a new NotificationSmallMobile. IsNew starts
                    // as the opposite of IsRead, and line breaks in Details are rewritten for
                    // display. Because the objects are new, selection flags from an earlier page
                    // never carry over.
                    ObservableCollection<NotificationSmallMobile> notificationSmallMobiles = new ObservableCollection<NotificationSmallMobile>();
                    foreach (var item in response)
                    {
                        notificationSmallMobiles.Add(new NotificationSmallMobile()
                        {
                            NotificationID = item.NotificationID,
                            RecordID = item.RecordID,
                            TypeID = item.TypeID,
                            Type = item.Type,
                            Title = item.Title,
                            Details = Constants.ReplaceLineBreakWithNewLine(item.Details),
                            DateCreated = item.DateCreated,
                            IsRead = item.IsRead,
                            CreatedByUser = item.CreatedByUser,
                            CreatedByEmail = item.CreatedByEmail,
                            IsNew = !item.IsRead,
                            DistrictGuid = item.DistrictGuid,
                            EnableTwoWayCommunication = item.EnableTwoWayCommunication,
                            IsMessageThreadClosed = item.IsMessageThreadClosed,
                            StudentID = item.StudentID,
                            MessageType = item.MessageType,
                            NotificationDescription = item.NotificationDescription
                        });
                    }
                    // The label uses CurrentPageNum, not pageNum, so callers set CurrentPageNum
                    // before loading. With 45 messages, page 3 (the last) shows "41-45" using
                    // totalCount, and page 2 shows "21-40".
                    MessageItemsource = notificationSmallMobiles;
                    if (CurrentPageNum == MaxPageNum)
                        ItemNumber = ((CurrentPageNum - 1) * perPage + 1) + "-" + totalCount;
                    else
                        ItemNumber = ((CurrentPageNum - 1) * perPage + 1) + "-" + (CurrentPageNum * perPage);
                }
                // A null response leaves the previous list in place, and IsListEmpty is then
                // computed from that list.
                IsListEmpty = !MessageItemsource.Any();
                if (IsListEmpty)
                {
                    // When the list is empty, change notifications for SelectedFilter and a "Type"
                    // property are raised again so bound views redraw the filter.
                    onPropChange("SelectedFilter");
                    onPropChange("Type");
                }
                HideLoading();
            }
            catch (Exception ex)
            {
                HideLoading();
                App.GlobalLog(ex, NewRelicConstant.INBOX_MESSAGE_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_MESSAGES);
                // The alert shows the full exception text.
                SimpleAlert(ex.ToString() ?? "");
            }
        }

        bool _IsRefreshing;
        public bool IsRefreshing
        {
            get { return _IsRefreshing; }
            set { _IsRefreshing = value; onPropChange(); }
        }
        Command refreshLVCommand;
        public Command RefreshLVCommand
        {
            get
            {
                // Reloads the current page only. It does not fetch the count again, so MaxPageNum
                // and the read/unread counters keep their last values.
                return refreshLVCommand = refreshLVCommand ?? new Command(() =>
                {
                    GetMessages(CurrentPageNum);
                });
            }
        }

        #region Edit Functionality
        /// <summary>
        /// Left margin of 35 in edit mode and 0 otherwise, applied through CheckBoxWidth to make
        /// room for the row checkboxes.
        /// </summary>
        private int ZeroThickness = 0;
        private int LeftThickness = 35;

        bool _IsEditVisible;
        public bool IsEditVisible
        {
            get { return _IsEditVisible; }
            set
            {
                _IsEditVisible = value;
                // CheckBoxWidth is derived here on every assignment, so it always follows edit
                // mode.
                CheckBoxWidth = _IsEditVisible
                    ? new Thickness(LeftThickness, ZeroThickness, ZeroThickness, ZeroThickness)
                    : new Thickness(ZeroThickness, ZeroThickness, ZeroThickness, ZeroThickness);
                onPropChange();
            }
        }

        Thickness _checkBoxWidth;
        public Thickness CheckBoxWidth
        {
            get { return _checkBoxWidth; }
            set { _checkBoxWidth = value; onPropChange(); }
        }

        string _ToggleEditText;
        public string ToggleEditText
        {
            get { return _ToggleEditText; }
            set { _ToggleEditText = value;  onPropChange(); }
        }

        /// <summary>
        /// Flips edit mode. The button text is chosen from the state before the flip, so entering
        /// edit mode shows Done and leaving it shows Edit.
        /// </summary>
        Command _ToggleEdit;
        public Command ToggleEdit
        {
            get
            {
                return _ToggleEdit ?? (_ToggleEdit = new Command(async () =>
                {
                    if (!await IsInternetAvailableAsync())
                        return;

                    if (!IsEditVisible)
                        ToggleEditText = AppResources.DoneTitleCase;
                    else
                        ToggleEditText = AppResources.Edit;

                    IsEditVisible = !IsEditVisible;
                    // IsEditVisible and EditActionsVisible are set together only here and in the
                    // constructor, so they stay equal.
                    EditActionsVisible = !EditActionsVisible;
                    if (!EditActionsVisible)
                    {
                        // Leaving edit mode clears every row's selection and resets the select-all
                        // text. The list change is raised so the rows redraw their checkboxes.
                        foreach (NotificationSmallMobile item in MessageItemsource)
                        {
                            item.IsSelected = false;
                        }
                        onPropChange("MessageItemsource");
                        SelDeSel_Text = AppResources.SelectAll;
                    }
                }));
            }
        }

        /// <summary>
        /// Collects the selected rows on the current page, asks for confirmation, and sends their
        /// IDs with status 2. The Where query is lazy, so ToList takes a snapshot before the IDs
        /// are read. If nothing is selected, or the user cancels, no request is made.
        /// </summary>
        private async Task DeletedSelectedItems()
        {
            try
            {
                var tobeDeleted = MessageItemsource.Where(item => item.IsSelected);
                if (tobeDeleted.Count() > 0)
                {
                    if (!await Acr.UserDialogs.UserDialogs.Instance.ConfirmAsync(AppResources.PleaseConfirmYouLikeToDeleteSelectedMessages,
                        null, AppResources.Confirm, AppResources.Cancel))
                    {
                        return;
                    }
                    var idList = new List<int>();
                    foreach (var item in tobeDeleted.ToList())
                    {
                        idList.Add(CommonHelper.ConvertToInteger(item.NotificationID));
                    }
                    await UpdateMessageStatus(2, idList);
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.INBOX_MESSAGE_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.DELETE_SELECTED_ITEMS);
            }
        }
        #endregion
        /// <summary>
        /// Deletes a single row passed as the command parameter, with status 2 and no confirmation
        /// dialog. A null parameter does nothing.
        /// </summary>
        Command? _CellDelete;
        public Command? CellDelete
        {
            get
            {
                return _CellDelete ?? (_CellDelete = new Command(async e =>
                {
                    if (e != null)
                    {
                        var selected = (NotificationSmallMobile)e;
                        await UpdateMessageStatus(2, new List<int> { CommonHelper.ConvertToInteger(selected.NotificationID) });
                    }
                }));
            }
        }

        /// <summary>
        /// Sends a status change for the given notification IDs and treats only a response equal to
        /// "success" as success. On success, status 2 alerts and reloads through RefreshMessages,
        /// and status 1 only fetches the counts again, leaving the list as is. Any other reply
        /// shows a delete or update error chosen by status, and a null response shows nothing.
        /// </summary>
        private async Task UpdateMessageStatus(int status, List<int> idList)
        {
            try
            {
                ShowLoading();
                var response = await NotificationApiCallCoach.Get().UpdateNotificationStatus(status, idList);
                // The indicator is hidden before the response is checked, so the alerts below
                // appear without it.
                HideLoading();
                if (response != null)
                {
                    if (CommonHelper.AreStringsEqual(CommonHelper.ConvertDynamicToString(response), "success"))
                    {
                        if (status == 2)
                        {
                            SimpleAlert(AppResources.MessagesHaveBeenDeleted);
                            // Not awaited, so the deleted-messages alert and the reload run
                            // together.
                            RefreshMessages();
                        }
                        if (status == 1)
                        {
                            GetMessagesTotalCount();
                        }
                    }
                    else
                    {
                        if (status == 2)
                        {
                            SimpleAlert(AppResources.ErrorWhileTryingToDeleteMessages);
                        }
                        else
                        {
                            SimpleAlert(AppResources.ErrorWhileUpdatingMessageStatus);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HideLoading();
                App.GlobalLog(ex, NewRelicConstant.INBOX_MESSAGE_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.UPDATE_MESSAGE_STATUS);
            }
        }

        private async Task RefreshMessages()
        {
            try
            {
                await GetMessagesTotalCount();
                // CurrentPageNum is kept unless deletes shrink the total so MaxPageNum falls
                // below it, in which case the last page is requested.
                if (totalCount > 0)
                {
                    // For example, 41 messages on page 3 ("41-41"): deleting that one leaves 40,
                    // MaxPageNum becomes 2, CurrentPageNum is moved to 2, and "21-40" loads.
                    if (CurrentPageNum > MaxPageNum)
                        CurrentPageNum = MaxPageNum;
                    await GetMessages(CurrentPageNum);
                }
                else
                {
                    // Restores the same empty state that init uses. It runs on the main thread
                    // because the bound properties change, and it is not awaited.
                    MainThread.InvokeOnMainThreadAsync(() =>
                    {
                        MaxPageNum = 1;
                        ItemNumber = "0-0";
                        CurrentPageNum = 0;
                        MessageItemsource = new ObservableCollection<NotificationSmallMobile>();
                    });
                }

            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.INBOX_MESSAGE_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.REFRESH_MESSAGES);
            }
        }

        /// <summary>
        /// In edit mode any selection is discarded, so tapping rows there does not leave a row
        /// selected.
        /// </summary>
        NotificationSmallMobile _SelectedMessage;
        public NotificationSmallMobile SelectedMessage
        {
            get { return _SelectedMessage; }
            set
            {
                if (IsEditVisible) _SelectedMessage = null;
                else _SelectedMessage = value;
                onPropChange();
            }
        }
        /// <summary>
        /// Opens an attachment after checking its extension, which is the text after the last dot,
        /// lower-cased. "notes.v2.PDF" gives "pdf", and a name with no dot gives the whole name,
        /// because LastIndexOf returns -1. iOS also accepts doc and docx; other platforms accept
        /// only pdf and the image types.
        /// </summary>
        public async Task OpenAttachments(NotificationAttachmentMobile file)
        {
            try
            {
                if (!await IsInternetAvailableAsync())
                    return;
                var extension = file.FileName.Substring(file.FileName.LastIndexOf(".") + 1);
                var extensionLower = extension.ToLower();
                if (App.isIOS)
                {
                    if (!CommonHelper.AreStringsEqual(extensionLower, "pdf") && !CommonHelper.AreStringsEqual(extensionLower, "png") &&
                    !CommonHelper.AreStringsEqual(extensionLower, "jpg") && !CommonHelper.AreStringsEqual(extensionLower, "jpeg") &&
                    !CommonHelper.AreStringsEqual(extensionLower, "doc") && !CommonHelper.AreStringsEqual(extensionLower, "docx"))
                    {
                        App.SimpleAlert(AppResources.OnlyPdfDocAndImagesFileSupported);
                        return;
                    }
                }
                else if (!CommonHelper.AreStringsEqual(extensionLower, "pdf") && !CommonHelper.AreStringsEqual(extensionLower, "png") &&
                    !CommonHelper.AreStringsEqual(extensionLower, "jpg") && !CommonHelper.AreStringsEqual(extensionLower, "jpeg"))
                {
                    App.SimpleAlert(AppResources.OnlyPdfAndImagesFileSupported);
                    return;
                }

                // Sets the selected file path and the cleanup flag on App before either viewer is
                // pushed.
                App.SelectedPDFURI = file.FilePath;
                App.ReadyToCleanPdfTempFolder = false;
                var extensionLowerCase = extension.ToLower();
                // pdf, doc and docx open in the PDF viewer built by the view factory. jpg, jpeg
                // and png open in a newly created image viewer page.
                if (CommonHelper.AreStringsEqual(extensionLowerCase, "pdf") || CommonHelper.AreStringsEqual(extensionLowerCase, "doc") || CommonHelper.AreStringsEqual(extensionLowerCase, "docx"))
                {
                    var viewPage = App.ViewFactory.CreatePage(AppMode.Coach, ".Coach.PDFViewerPageModel", ".Coach.PDFViewerPage");
                    await Push(viewPage);
                }
                else if (CommonHelper.AreStringsEqual(extensionLowerCase, "jpg") || CommonHelper.AreStringsEqual(extensionLowerCase, "jpeg") || CommonHelper.AreStringsEqual(extensionLowerCase, "png"))
                {
                    var pm = new ImageViewerPageModel();
                    var ip = new ImageViewerPage { BindingContext = pm };
                    await Push(ip);
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.INBOX_MESSAGE_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.OPEN_ATTACHMENTS);
            }
            return;
        }

        /// <summary>
        /// Opens a tapped message, but only outside edit mode and only when a row is passed as the
        /// parameter.
        /// </summary>
        Command _TapCommand;
        public Command TapCommand
        {
            get
            {
                return _TapCommand ?? (_TapCommand = new Command(async e =>
                {
                    try
                    {
                        if (!await IsInternetAvailableAsync())
                            return;
                        if (IsEditVisible) return;
                        if (e != null)
                        {
                            // Clears the list's selection right away so the row does not stay
                            // highlighted after navigation.
                            SelectedMessage = null;
                            var selected = (NotificationSmallMobile)e;
                            // The row is marked read locally first so it updates at once; the
                            // server has the change before page 1 is reloaded below.
                            if (selected.IsRead is false)
                            {
                                selected.IsRead = true;
                                selected.IsNew = false;                                
                                await UpdateMessageStatus(1, new List<int> { CommonHelper.ConvertToInteger(selected.NotificationID) });
                            }

                            ShowLoading();
                            // The fields the message view needs are copied into
                            // App.PendingMessage. RecordID is set to Guid.Empty instead of being
                            // taken from the row.
                            App.PendingMessage = new Message()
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

                            // Reloads the page the coach was on, then opens
                            // the message by its ID and the app's district.
                            await GetMessages(CurrentPageNum);
                            // The row's district is replaced by the app's district.
                            // App.DistrictGuid must parse as a Guid, otherwise the exception is
                            // caught, logged, and the message is not opened.
                            selected.DistrictGuid = new Guid(App.DistrictGuid);
                            App.OpenMessage(CommonHelper.ConvertUInt64ToInt(selected.NotificationID), selected.DistrictGuid);
                            // If the hamburger menu is open, it is closed and the host's animation
                            // callback runs.
                            if(IsHamburgerMenuVisible)
                            {
                                IsHamburgerMenuVisible = !IsHamburgerMenuVisible; 
                                AnimateMenuAction?.Invoke();
                            }
                            HideLoading();
                        }
                    }
                    catch (Exception ex)
                    {
                        App.GlobalLog(ex, NewRelicConstant.INBOX_MESSAGE_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.TAP_CMD);
                    }
                }));
            }
        }

        /// <summary>
        /// Blocked while editing, so the selection is not lost mid-edit. Otherwise the view factory
        /// builds the compose page and it is pushed.
        /// </summary>
        Command _ComposeMessageCommand;
        public Command ComposeMessageCommand
        {
            get
            {
                return _ComposeMessageCommand ?? (_ComposeMessageCommand = new Command(async () =>
                {
                    try
                    {
                        if (!await IsInternetAvailableAsync())
                            return;

                        if (IsEditVisible)
                        {
                            AlertAsync(AppResources.PleaseFinishingEditingBeforeComposingNewMessage);
                            return;
                        }
                        try
                        {
                            var viewPage = App.ViewFactory.CreatePageWithGrid(AppMode.Coach, ".Coach.ComposeMessagePageModel", ".Coach.ComposeMessagePage");
                            var vm = new ComposeMessagePageModel();
                            var dp = new ComposeMessagePage { BindingContext = vm };
                            await Push(viewPage);
                        }
                        catch (Exception ex)
                        {
                            App.GlobalLog(ex, NewRelicConstant.INBOX_MESSAGE_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.COMPOSE_MESSAGE_COMMAND);
                            // The inner catch also shows the exception text in an alert. The outer
                            // catch only logs.
                            Acr.UserDialogs.UserDialogs.Instance.AlertAsync(CommonHelper.ConvertToString(ex));
                        }
                    }
                    catch (Exception ex)
                    {
                        App.GlobalLog(ex, NewRelicConstant.INBOX_MESSAGE_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.COMPOSE_MESSAGE_COMMAND);
                    }
                }));
            }
        }

        /// <summary>
        /// Moves back one page by decrementing CurrentPageNum and reusing the validating command,
        /// which fetches the page. On page 1 or on the empty page 0 it stops after resetting the
        /// select-all text.
        /// </summary>
        Command _PreviousBtnCommand;
        public Command PreviousBtnCommand
        {
            get
            {
                return _PreviousBtnCommand ?? (_PreviousBtnCommand = new Command(async () =>
                {
                    if (IsEditVisible)
                    {
                        // In edit mode with rows selected, the user must confirm, because the new
                        // page's items replace the current ones and their selections.
                        if (MessageItemsource.Any(x => x.IsSelected))
                        {
                            if (!await Confirm(AppResources.ByGoingToPreviousPageYourSelectedMessagesWillGetUnSelected,
                                AppResources.WantToContinue, AppResources.Ok, AppResources.Cancel))
                            {
                                return;
                            }
                        }
                    }
                    SelDeSel_Text = AppResources.SelectAll;
                    if (CurrentPageNum <= 1) return;
                    CurrentPageNum -= 1;
                    EditCompletedCommand_CurrentPageNum?.Execute(null);
                }));
            }
        }

        /// <summary>
        /// Moves forward one page in the same way, stopping when CurrentPageNum has reached
        /// MaxPageNum. For example, on page 3 of 3 nothing is loaded.
        /// </summary>
        Command _NextBtnCommand;
        public Command NextBtnCommand
        {
            get
            {
                return _NextBtnCommand ?? (_NextBtnCommand = new Command(async () =>
                {
                    if (IsEditVisible)
                    {
                        if (MessageItemsource.Any(x => x.IsSelected))
                        {
                            if (!await Confirm(AppResources.ByGoingToNextPageYourSelectedMessagesWillGetUnSelected,
                                AppResources.WantToContinue, AppResources.Ok, AppResources.Cancel))
                            {
                                return;
                            }
                        }
                    }
                    SelDeSel_Text = AppResources.SelectAll;
                    if (CurrentPageNum >= MaxPageNum) return;
                    CurrentPageNum += 1;
                    EditCompletedCommand_CurrentPageNum?.Execute(null);
                }));
            }
        }

        /// <summary>
        /// True while the select-all, mark-read and delete actions are shown. It mirrors
        /// IsEditVisible through ToggleEdit.
        /// </summary>
        bool _EditActionsVisible;
        public bool EditActionsVisible
        {
            get { return _EditActionsVisible; }
            set { _EditActionsVisible = value; onPropChange(); }
        }

        /// <summary>
        /// Caption of the select-all button. Case 0 of EditActionCommand reads it to decide whether
        /// to select or deselect.
        /// </summary>
        string _SelDeSel_Text;
        public string SelDeSel_Text
        {
            get { return _SelDeSel_Text; }
            set { _SelDeSel_Text = value; onPropChange(); }
        }

        /// <summary>
        /// Runs the edit-mode action whose index is passed as the parameter: 0 select/deselect all,
        /// 1 mark as read, 2 delete. An index outside these does nothing in the switch but still
        /// runs the callback at the end.
        /// </summary>
        Command _EditActionCommand;
        public Command EditActionCommand
        {
            get
            {
                return _EditActionCommand ?? (_EditActionCommand = new Command(async param =>
                {
                    try
                    {
                        if (!await IsInternetAvailableAsync())
                            return;
                        var cmdIndex = CommonHelper.ConvertToInteger(param);
                        switch (cmdIndex)
                        {
                            /*Select All*/
                            case 0:
                                // The choice depends only on the current caption: a caption
                                // matching Constants.SELECT_ALL selects every row on the page, and
                                // anything else clears them all.
                                if (CommonHelper.AreStringsEqual(SelDeSel_Text, Constants.SELECT_ALL))
                                {
                                    foreach (NotificationSmallMobile item in MessageItemsource)
                                    {
                                        item.IsSelected = true;
                                    }
                                    SelDeSel_Text = "Deselect All";   
                                }
                                else
                                {
                                    foreach (NotificationSmallMobile item in MessageItemsource)
                                    {
                                        item.IsSelected = false;
                                    }
                                    SelDeSel_Text = Constants.SELECT_ALL;
                                }
                                break;
                            /*Mark As Read*/
                            case 1:
                                var callIDs = new List<int>();
                                foreach (NotificationSmallMobile item in MessageItemsource)
                                {
                                    // Only rows that are both selected and unread are sent. IsNew
                                    // is cleared locally at once, and the list is still sent even
                                    // if it ends up empty.
                                    if (item.IsSelected && item.IsRead == false)
                                    {
                                        item.IsNew = false;
                                        callIDs.Add(CommonHelper.ConvertToInteger(item.NotificationID));
                                    }
                                }
                                await UpdateMessageStatus(1, callIDs);
                                // ToggleEdit flips the mode, so running it here from inside edit
                                // mode leaves edit mode and clears the selections.
                                ToggleEdit.Execute(this);
                                break;
                            /*Delete*/
                            case 2:
                                await DeletedSelectedItems();
                                // Edit mode is left even if the user cancelled the delete
                                // confirmation.
                                ToggleEdit.Execute(this);
                                break;

                        }
                        // Lets a host view sync its own edit-button text after each action. It is
                        // skipped when unassigned.
                        UpdateToggleEdittextMaster?.Invoke();
                    }
                    catch (Exception ex)
                    {
                        App.GlobalLog(ex, NewRelicConstant.INBOX_MESSAGE_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.EDIT_ACTION_COMMAND);
                    }
                }));
            }
        }

        /// <summary>
        /// Assigned from outside this class and invoked after every EditActionCommand run.
        /// </summary>
        public System.Action UpdateToggleEdittextMaster { set; get; }
    }
}
