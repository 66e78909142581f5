/*
 * Shows a paged, filterable list of sent notifications, with page navigation and a detail popup.
 * Init loads the filter choices, then the total count, then page 1. The count and page calls both
 * read SelectedFilter.ID and SelectedMessageTypeFilter.ID, so the filters must be loaded first.
 * The count call sets totalCount and MaxPageNum, which GetMessages uses to build the ItemNumber
 * range label. Filter changes, the previous/next buttons and typed page numbers all end in
 * GetMessages; the buttons go through EditCompletedCommand_CurrentPageNum so they share its
 * checks. Tapping a message fetches its attachments and opens a SentMessagePopupPageModel in a
 * popup.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Input;
using CommunityToolkit.Maui.Views;
using MvvmHelpers;
using MvvmHelpers.Commands;
using RalriVio.CoachApiCall;
using RalriVio.CoachApiCall.CoachEndpoints;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using RalriVio.Models;
using RalriVio.PageModels.Shared;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Storage;
using RalriVio.Pages.Coach;

namespace RalriVio.PageModels.Coach
{
    public class SentMessagePageModel : BasePageModel
    {
        ObservableRangeCollection<NotificationSmallMobile> _sentMessages;
        ObservableRangeCollection<SentMessageModel> _messagesFilterList;
        ObservableRangeCollection<SentMessageFilterModel> _messagesTypeFilterList;
        bool _IsRefreshing;
        bool _isListEmpty;
        /// <summary>
        /// Total matching messages for the current filters, set by GetMessagesTotalCount and used
        /// as the upper end of the last page's range label.
        /// </summary>
        int  totalCount;
        SentMessageModel _selectedFilter;
        SentMessageFilterModel _selectedMessageTypeFilter;
        /// <summary>
        /// Page size used both for the server skip/take and for the range label arithmetic.
        /// </summary>
        int perPage = 20;

        private const int FIRST_PAGE = 1;

        /// <summary>
        /// One-based page being shown; EditCompletedCommand_CurrentPageNum forces it to 0 when
        /// there are no results.
        /// </summary>
        int _CurrentPageNum = 1;
        int _MaxPageNum = 1;
        /// <summary>
        /// Range label such as "21-40", or "0-0" when the count is zero.
        /// </summary>
        string _ItemNumber = string.Empty;

        /// <summary>
        /// Init is async void, so the constructor returns before any data has arrived.
        /// </summary>
        public SentMessagePageModel() : base(false)
        {
            Init();
        }

        public bool ShowAdditionalInfo
        {
            get => true;
        }

        public ObservableRangeCollection<NotificationSmallMobile> SentMessages
        {
            get => _sentMessages ?? (_sentMessages = new ObservableRangeCollection<NotificationSmallMobile>());
            set
            {
                _sentMessages = value;
                onPropChange(nameof(SentMessages));
            }
        }

        public ObservableRangeCollection<SentMessageModel> MessagesFilterList
        {
            get => _messagesFilterList ?? (_messagesFilterList = new ObservableRangeCollection<SentMessageModel>());
            set
            {
                _messagesFilterList = value;
                onPropChange(nameof(MessagesFilterList));
            }
        }

        public ObservableRangeCollection<SentMessageFilterModel> MessagesTypeFilterList
        {
            get => _messagesTypeFilterList ?? (_messagesTypeFilterList = new ObservableRangeCollection<SentMessageFilterModel>());
            set
            {
                _messagesTypeFilterList = value;
                onPropChange(nameof(MessagesTypeFilterList));
            }
        }
        public bool IsRefreshing
        {
            get => _IsRefreshing;
            set
            {
                _IsRefreshing = value;
                onPropChange(nameof(IsRefreshing));
            }
        }

        public bool IsListEmpty
        {
            get => _isListEmpty;
            set
            {
                _isListEmpty = value;
                onPropChange(nameof(IsListEmpty));
            }
        }

        public int CurrentPageNum
        {
            get => _CurrentPageNum;
            set
            {
                _CurrentPageNum = value;
                onPropChange(nameof(CurrentPageNum));
            }
        }
        public int MaxPageNum
        {
            get => _MaxPageNum;
            set
            {
                _MaxPageNum = value;
                onPropChange(nameof(MaxPageNum));
            }
        }
        public string ItemNumber
        {
            get => _ItemNumber;
            set
            {
                _ItemNumber = value;
                onPropChange(nameof(ItemNumber));
            }
        }

        public SentMessageModel SelectedFilter
        {
            get => _selectedFilter ?? (_selectedFilter = new SentMessageModel());
            set
            {
                _selectedFilter = value;
                onPropChange(nameof(SelectedFilter));
            }
        }

        public SentMessageFilterModel SelectedMessageTypeFilter
        {
            get => _selectedMessageTypeFilter ?? (_selectedMessageTypeFilter = new SentMessageFilterModel());
            set
            {
                _selectedMessageTypeFilter = value;
                onPropChange(nameof(SelectedMessageTypeFilter));
            }
        }

        /// <summary>
        /// The filters load first because the count and page requests read their IDs, and the count
        /// loads before the page because the range label needs totalCount and MaxPageNum.
        /// </summary>
        private async void Init()
        {
            await GetMessagesFilter();
            await GetMessagesTotalCount();
            SentMessages = new ObservableRangeCollection<NotificationSmallMobile>();
            await GetMessages(FIRST_PAGE);
        }

        /// <summary>
        /// Replaces SentMessages with one page instead of appending, so the list only ever holds
        /// the current page. Returns without fetching when there is no connection or pageNum is
        /// below 1.
        /// </summary>
        private async Task GetMessages(int pageNum = 1)
        {
            if (!await IsInternetAvailableAsync())
                return;

            if (pageNum < 1)
                return;

            try
            {
                ShowLoading();

                IsRefreshing = false;

                // Paging is skip/take: page 3 with perPage 20 skips 40 items and takes 20.
                List<NotificationSmallMobile> getSendMessages = await NotificationApiCallCoach.Get().GetSentNotificationsByUserGuid((pageNum - 1) * perPage, perPage, SelectedFilter.ID, SelectedMessageTypeFilter.ID);
                IsRefreshing = false;

                if (getSendMessages != null)
                {
                    // Assigning a new collection makes the setter raise a change for the whole
                    // list before the items are added.
                    SentMessages = new ObservableRangeCollection<NotificationSmallMobile>();
                    SentMessages.AddRange(getSendMessages, NotifyCollectionChangedAction.Add);
                    // The label is built from CurrentPageNum rather than pageNum, so callers set
                    // CurrentPageNum first. With totalCount 45 and MaxPageNum 3, page 3 gives
                    // "41-45" and page 2 gives "21-40".
                    if(CurrentPageNum==MaxPageNum)
                    {
                        ItemNumber= ((CurrentPageNum - 1) * perPage + 1).ToString()+"-"+totalCount.ToString();
                    }
                    else
                    {
                        ItemNumber = ((CurrentPageNum - 1) * perPage + 1).ToString()+"-"+ (CurrentPageNum * perPage).ToString();
                    }    
                }
                // When the request returned null, the previous page's items stay and IsListEmpty
                // reflects them.
                IsListEmpty = !SentMessages.Any();

                if (IsListEmpty)
                {
                    // With nothing to show, change notifications are raised again for
                    // SelectedFilter and for the name "Type".
                    onPropChange(nameof(SelectedFilter));
                    onPropChange("Type");
                }

                HideLoading();
            }
            catch (Exception ex)
            {
                // On failure, SentMessages and ItemNumber keep their earlier values; the error is
                // logged and an alert is shown.
                HideLoading();
                App.GlobalLog(ex, NewRelicConstant.SENT_MESSAGE_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_MESSAGES);
                SimpleAlert(AppResources.ErrorLoadingMessages);
            }
        }


        /// <summary>
        /// Loads the sender filter from the server and builds the fixed message-type filter,
        /// selecting "All" in both.
        /// </summary>
        private async Task GetMessagesFilter()
        {
            if (!await IsInternetAvailableAsync())
                return;

            try
            {
                ShowLoading();

                IsRefreshing = false;

                List<SentMessageModel> getType = await NotificationApiCallCoach.Get().GetNotificationType();
                IsRefreshing = false;

                if (getType != null)
                {
                    // A local "All" entry with ID 0 goes first and becomes the default selection.
                    // It is added to the existing collection, and Init is the only caller.
                    MessagesFilterList.Add(new SentMessageModel
                    {
                        ID = 0,
                        Type = AppResources.All
                    });
                    MessagesFilterList.AddRange(getType, NotifyCollectionChangedAction.Add);
                    SelectedFilter = MessagesFilterList.FirstOrDefault();

                    // This filter is a fixed local list with IDs 0, 1 and 2, not server data. It
                    // is built only when the server types load, otherwise
                    // SelectedMessageTypeFilter falls back to a newly created model.
                    var getNotificationMessageType = new List<SentMessageFilterModel>
                    {
                        new SentMessageFilterModel { ID =0,Type = AppResources.All},
                        new SentMessageFilterModel {  ID = 1,Type = AppResources.OneWayMessageType},
                        new SentMessageFilterModel { ID = 2,Type=AppResources.TwoWayMessageType}
                    };
                    MessagesTypeFilterList = new ObservableRangeCollection<SentMessageFilterModel>(getNotificationMessageType);
                    SelectedMessageTypeFilter = MessagesTypeFilterList.FirstOrDefault();
                }
                HideLoading();
            }
            catch (Exception ex)
            {
                HideLoading();
                App.GlobalLog(ex, NewRelicConstant.SENT_MESSAGE_PAGEMODEL + NewRelicConstant.DOT +  NewRelicConstant.GET_MESSAGES_FILTER);
                SimpleAlert(AppResources.ErrorLoadingMessages);
            }
        }

        /// <summary>
        /// Reads the count for the current filters and derives the page count from it; no loading
        /// indicator is shown here.
        /// </summary>
        private async Task GetMessagesTotalCount()
        {
            if (!await IsInternetAvailableAsync())
                return;

            try
            {
                var result = await NotificationApiCallCoach.Get().GetSentNotificationsCountByUserGuid(SelectedFilter.ID, SelectedMessageTypeFilter.ID);

                if (result != null)
                {
                    try
                    {
                        totalCount = CommonHelper.ConvertToInteger(CommonHelper.ConvertToString(result));
                        // Rounds up: 45 items give ceil(2.25) = 3 pages, and 40 give exactly 2.
                        int maxNum = (int)Math.Ceiling((totalCount * 1.0) / perPage);
                        if (totalCount > 0)
                        {
                            MaxPageNum = maxNum;
                        }
                        else
                        {
                            // Zero results still keep one page, so the pager range stays valid.
                            MaxPageNum = 1;
                            ItemNumber ="0-0";
                        }    
                    }
                    catch (Exception)
                    {
                        // If the result cannot be converted, MaxPageNum becomes 0, and then the
                        // Next button always returns early.
                        MaxPageNum = 0;
                    }
                }
            }
            catch (Exception ex)
            {
                // Only logged: no alert, and totalCount and MaxPageNum keep their earlier values.
                App.GlobalLog(ex, NewRelicConstant.SENT_MESSAGE_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_MESSAGES_TOTAL_COUNT);
            }
        }

        ICommand _selectedMessageCommand;
        public ICommand SelectedMessageCommand => _selectedMessageCommand ?? (_selectedMessageCommand = new AsyncCommand<NotificationSmallMobile>(ExecuteSelectedMessageCommand));
        /// <summary>
        /// Opens the popup for a tapped message. A null argument or no connection does nothing.
        /// </summary>
        private async Task ExecuteSelectedMessageCommand(NotificationSmallMobile messageModel)
        {
            try
            {
                if (!await IsInternetAvailableAsync())
                    return;

                if (messageModel != null)
                {
                    // new Guid throws if App.DistrictGuid is not a valid GUID string; the catch
                    // logs it and no popup opens.
                    messageModel.DistrictGuid = new Guid(App.DistrictGuid);

                    ObservableCollection<NotificationAttachmentMobile> attachmentList = await App.GetAttachmentList(CommonHelper.ConvertUInt64ToInt(messageModel.NotificationID), messageModel.DistrictGuid);

                    SentMessagePopupPage page = new SentMessagePopupPage();
                    var pageModel = new SentMessagePopupPageModel();
                    pageModel.SelectedMessage = messageModel;
                    // Only the first attachment is passed to the popup, even when several come
                    // back.
                    if (attachmentList != null && attachmentList.Any())
                    {
                        pageModel.AttachmentMobile = attachmentList.FirstOrDefault();
                    }

                    page.BindingContext = pageModel;
                    Microsoft.Maui.Controls.Application.Current.MainPage.ShowPopup(page);
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.SENT_MESSAGE_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.EXECUTE_SELECTED_MESSAGE_COMMAND);
            }
        }

        ICommand _filterSelectionCommand;
        public ICommand FilterSelectionCommand => _filterSelectionCommand ?? (_filterSelectionCommand = new AsyncCommand(ExecuteFilterSelectionCommand));

        /// <summary>
        /// Any filter change restarts at page 1, and the count is reloaded before the fetch because
        /// MaxPageNum and totalCount depend on the filters.
        /// </summary>
        private async Task ExecuteFilterSelectionCommand()
        {
            if (!await IsInternetAvailableAsync())
                return;

            SentMessages = new ObservableRangeCollection<NotificationSmallMobile>();
            CurrentPageNum = 1;
            await GetMessagesTotalCount();
            await GetMessages(FIRST_PAGE);
        }
        Microsoft.Maui.Controls.Command _PreviousBtnCommand;
        /// <summary>
        /// Stops at page 1, then runs the same checks and fetch as a typed page number.
        /// </summary>
        public Microsoft.Maui.Controls.Command PreviousBtnCommand => _PreviousBtnCommand ?? (_PreviousBtnCommand = new Microsoft.Maui.Controls.Command(() =>
        {
            if (CurrentPageNum <= 1) return;
            CurrentPageNum--;
            EditCompletedCommand_CurrentPageNum?.Execute(null);
        }));

        Microsoft.Maui.Controls.Command _NextBtnCommand;
        /// <summary>
        /// Stops at MaxPageNum, then runs the same checks and fetch as a typed page number.
        /// </summary>
        public Microsoft.Maui.Controls.Command NextBtnCommand => _NextBtnCommand ?? (_NextBtnCommand = new Microsoft.Maui.Controls.Command(() =>
        {
            if (CurrentPageNum >= MaxPageNum) return;
            CurrentPageNum++;
            EditCompletedCommand_CurrentPageNum?.Execute(null);
        }));


        Microsoft.Maui.Controls.Command _EditCompletedCommand_CurrentPageNum;
        /// <summary>
        /// Checks the page number after the user edits it or a pager button changes it, then
        /// fetches that page.
        /// </summary>
        public Microsoft.Maui.Controls.Command EditCompletedCommand_CurrentPageNum => _EditCompletedCommand_CurrentPageNum ?? (_EditCompletedCommand_CurrentPageNum = new Microsoft.Maui.Controls.Command(async () =>
        {
            if (!await IsInternetAvailableAsync())
                return;

            // With no results, the entry is set to 0 and nothing is fetched; the field is written
            // directly and the change is raised by hand.
            if (this.totalCount == 0 && this.MaxPageNum == 1)
            {
                this._CurrentPageNum = 0;
                this.onPropChange(nameof(this.CurrentPageNum));
                return;
            }

            int pageNum = 0;

            try
            {
                pageNum = CommonHelper.ConvertToInteger(this.CurrentPageNum);
            }
            catch (Exception ex)
            {
                this.SimpleAlert(AppResources.PleaseEnterValidPageNumber);
                App.GlobalLog(ex, NewRelicConstant.SENT_MESSAGE_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.EDIT_COMPLETED_COMMAND_CURRENT_PAGE_NUM);
                return;
            }

            // Re-raising the change makes the bound entry read the current value again.
            if (pageNum == 0)
            {
                this.SimpleAlert(AppResources.PageCannotZero);
                this.onPropChange(nameof(this.CurrentPageNum));
                return;
            }

            // The alert text ends with the highest valid page, e.g. "...3". CurrentPageNum keeps
            // the entered value.
            if (pageNum > this.MaxPageNum)
            {
                await this.AlertAsync(AppResources.PageNumberGreaterThanMessage + this.MaxPageNum.ToString());
                this.onPropChange(nameof(this.CurrentPageNum));
                return;
            }

            GetMessages(this.CurrentPageNum);
        }));

    }
}
