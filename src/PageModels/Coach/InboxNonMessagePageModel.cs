using Acr.UserDialogs;
using Newtonsoft.Json;
using LorvaRel.Objects;
using RalriVio.CoachApiCall.CoachEndpoints;
using RalriVio.Models;
using RalriVio.Models.APIModel;
using RalriVio.PageModels.Shared;
using System.Collections.ObjectModel;

namespace RalriVio.PageModels.Coach
{
    public class InboxNonMessagePageModel : BasePageModel
    {

        ObservableCollection<NotificationSmallMobile> _NonMessageItemsource;
        int totalCount;

        string _ItemNumber = string.Empty;
        public string ItemNumber
        {
            get { return _ItemNumber; }
            set
            {
                _ItemNumber = value;
                onPropChange(nameof(ItemNumber));
            }
        }

        int _MaxPageNum = 1;
        public int MaxPageNum
        {
            get { return _MaxPageNum; }
            set
            {
                _MaxPageNum = value;
                onPropChange(nameof(MaxPageNum));
            }
        }

        int _TotalRead;
        public int TotalRead
        {
            get { return _TotalRead; }
            set
            {
                _TotalRead = value;
                onPropChange(nameof(TotalRead));
            }
        }

        int _TotalUnread;

        public int TotalUnread
        {
            get { return _TotalUnread; }
            set
            {
                _TotalUnread = value;
                onPropChange(nameof(TotalUnread));
            }
        }
        int perPage = 20; // Number of items per page

        const int FIRST_PAGE = 1;

        int _CurrentPageNum = 1;
        public int CurrentPageNum
        {
            get
            {
                return _CurrentPageNum;
            }
            set
            {
                _CurrentPageNum = value;
                onPropChange(nameof(CurrentPageNum));
            }
        }


        Command _EditCompletedCommand_CurrentPageNum;
        public Command EditCompletedCommand_CurrentPageNum
        {
            get
            {
                return _EditCompletedCommand_CurrentPageNum ?? (_EditCompletedCommand_CurrentPageNum = new Command(async () =>
                {
                    try
                    {
                        if (!await IsInternetAvailableAsync()) // if not connected
                            return;

                        if (totalCount == 0 && MaxPageNum == FIRST_PAGE)
                        {
                            _CurrentPageNum = 0;
                            onPropChange(nameof(CurrentPageNum));
                            return;
                        }

                        int pageNum = 0;
                        try
                        {
                            pageNum = Helpers.CommonHelper.ConvertToInteger(CurrentPageNum);
                        }
                        catch (Exception ex)
                        {
                            App.GlobalLog(ex, "InboxNonMessageViewModel.EditCompletedCommand_CurrentPageNum");
                            SimpleAlert(LanguageResource.AppResources.PleaseEnterValidPageNumber);
                            return;
                        }

                        if (pageNum == 0)
                        {
                            SimpleAlert(LanguageResource.AppResources.PageNumberCannotBeZero);
                            onPropChange(nameof(CurrentPageNum));
                            return;
                        }

                        if (pageNum > MaxPageNum)
                        {
                            SimpleAlert(LanguageResource.AppResources.PageNumberCannotBeGreaterThan + MaxPageNum.ToString());
                            onPropChange(nameof(CurrentPageNum));
                            return;
                        }

                        GetNonMessages(CurrentPageNum);
                    }
                    catch (Exception ex)
                    {
                        App.GlobalLog(ex, Helpers.NewRelicConstant.INBOX_NON_MESSAGE_PAGEMODEL + Helpers.NewRelicConstant.DOT + Helpers.NewRelicConstant.EDIT_COMPLETED_COMMAND_CURRENT_PAGE_NUM);
                    }

                }));
            }
        }



        public InboxNonMessagePageModel() : base(false)
        {
          
            IsEditVisible = false;
            ToggleEditText = LanguageResource.AppResources.Edit;
            NonMessageItemsource = new ObservableCollection<NotificationSmallMobile>();
            EditActionsVisible = false;
            SelDeSel_Text = LanguageResource.AppResources.SelectAll;
            init();
        }

        async Task init() 
        {
            await GetNonMessagesTotalCount();
            CurrentPageNum = 1;
            if (totalCount > 0)
                await GetNonMessages(CurrentPageNum);
            else
            {
                MaxPageNum = 1;
                ItemNumber = "0-0";
                CurrentPageNum = 0;
            }
        }





        #region INONMESSAGE COUNT
        private async Task GetNonMessagesTotalCount()
        {
            if (!await IsInternetAvailableAsync()) // if not connected
                return;

            try
            {
                if (App.Inbox_SelectedPage == 1)
                    ShowLoading();

                var getResult = await NotificationApiCallCoach.Get().GetNotificationsCountByUserGuid();
                if (App.Inbox_SelectedPage == 1)
                    HideLoading();

                if (getResult != null)
                {



                    try
                    {
                        totalCount = Helpers.CommonHelper.ConvertToInteger(Helpers.CommonHelper.ConvertToString(getResult));
                        int maxpagenum = (int)Math.Ceiling(((totalCount * 1.0) / perPage));
                        if (totalCount > 0)
                        {

                            MaxPageNum = maxpagenum; // set max page number


                            GetNewNonMessageCount(); // get number of new and unread non-message
                        }
                        else
                        {
                            MaxPageNum = 1;
                            ItemNumber = "0-0";
                            TotalUnread = 0;
                            TotalRead = 0;
                        }
                    }
                    catch (Exception ex)
                    {
                        MaxPageNum = 0;
                        App.GlobalLog(ex, Helpers.NewRelicConstant.INBOX_NON_MESSAGE_PAGEMODEL + Helpers.NewRelicConstant.DOT + Helpers.NewRelicConstant.GET_NON_MESSAGES_TOTAL_COUNT);
                    }
                }
            }
            catch (Exception ex)
            {
                if (App.Inbox_SelectedPage == 1)
                    HideLoading();
                App.GlobalLog(ex, Helpers.NewRelicConstant.INBOX_NON_MESSAGE_PAGEMODEL + Helpers.NewRelicConstant.DOT + Helpers.NewRelicConstant.GET_NON_MESSAGES_TOTAL_COUNT);
            }


        }


        private async Task<int> GetNewNonMessageCount()
        {
            if (!await IsInternetAvailableAsync()) // if not connected
                return 0;

            int res = 0;
            try
            {
                

                var getResult = await NotificationApiCallCoach.Get().GetNewNotificationsCountByUserGuid("/3");
                if (getResult != null)
                {
                    TotalUnread = Helpers.CommonHelper.ConvertToInteger(Helpers.CommonHelper.ConvertToString(getResult));
                    TotalRead = totalCount - TotalUnread;

                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, Helpers.NewRelicConstant.INBOX_NON_MESSAGE_PAGEMODEL + Helpers.NewRelicConstant.DOT + Helpers.NewRelicConstant.GET_NEW_NON_MESSAGE_COUNT);
            }


            return res;
        }
        #endregion

        #region GET NON-MESSAGES
        private async Task GetNonMessages(int pageNum = FIRST_PAGE)
        {
            if (!await IsInternetAvailableAsync()) // if not connected
                return;

            if (pageNum >= FIRST_PAGE)
            {
                try
                {
                    if (App.Inbox_SelectedPage == 1)
                        ShowLoading();

                    IsRefreshing = true;
                    int batch = FIRST_PAGE;

                    var getResult = await NotificationApiCallCoach.Get().GetNotificationsByUserGuid(((pageNum - batch) * perPage), perPage); // skip and take

                    IsRefreshing = false;
                    if (getResult != null)
                    {
                        ObservableCollection<NotificationSmallMobile> notificationCollection = new ObservableCollection<NotificationSmallMobile>();
                        foreach (NotificationSmall notif in getResult)
                        {
                            notificationCollection.Add(new NotificationSmallMobile
                            {
                                NotificationID = (ulong)notif.NotificationID,
                                RecordID = notif.RecordID,
                                TypeID = notif.TypeID,
                                Type = notif.Type,
                                Title = notif.Title,
                                Details = notif.Details,
                                DateCreated = notif.DateCreated,
                                IsRead = notif.IsRead,
                                CreatedByUser = notif.CreatedByUser,
                                CreatedByEmail = notif.CreatedByEmail,
                                IsNew = notif.IsRead == false ? true : false,
                            });

                        }
                        NonMessageItemsource = notificationCollection;

                        if (CurrentPageNum == MaxPageNum)
                        {
                            ItemNumber = string.Format($"{((CurrentPageNum - FIRST_PAGE) * perPage) + FIRST_PAGE}-{totalCount.ToString()}");
                        }
                        else
                        {

                            ItemNumber = string.Format($"{((CurrentPageNum - FIRST_PAGE) * perPage) + FIRST_PAGE}-{(CurrentPageNum * perPage).ToString()}");
                        }
                    }



                    if (App.Inbox_SelectedPage == 1)
                        HideLoading();


                }
                catch (Exception ex)
                {
                    if (App.Inbox_SelectedPage == 1)
                        HideLoading();

                    App.GlobalLog(ex, Helpers.NewRelicConstant.INBOX_NON_MESSAGE_PAGEMODEL + Helpers.NewRelicConstant.DOT + Helpers.NewRelicConstant.GET_NON_MESSAGES);
                    SimpleAlert(LanguageResource.AppResources.ErrorWhileLoadingNonMessages);
                }

            }
        }



        #endregion

        bool _IsRefreshing;
        public bool IsRefreshing
        {
            get { return _IsRefreshing; }
            set
            {
                _IsRefreshing = value;
                onPropChange(nameof(IsRefreshing));
            }
        }

        Command _RefreshLVCommand;
        public Command RefreshLVCommand
        {
            get
            {
                return _RefreshLVCommand ?? (_RefreshLVCommand = new Command(async () =>
                {
                    await GetNonMessages(CurrentPageNum);
                }));
            }
        }


        public ObservableCollection<NotificationSmallMobile> NonMessageItemsource
        {
            get
            {
                return _NonMessageItemsource;
            }
            set
            {
                _NonMessageItemsource = value;
                onPropChange(nameof(NonMessageItemsource));
            }
        }

        bool _IsEditVisible;
        public bool IsEditVisible
        {
            get { return _IsEditVisible; }
            set
            {
                _IsEditVisible = value;
                onPropChange(nameof(IsEditVisible));
            }
        }


        string _ToggleEditText;
        public string ToggleEditText
        {
            get { return _ToggleEditText; }
            set
            {
                _ToggleEditText = value;
                onPropChange(nameof(ToggleEditText));
            }
        }

        Command _ToggleEdit;
        public Command ToggleEdit
        {
            get
            {
                return _ToggleEdit ?? (_ToggleEdit = new Command(async () =>
                {

                    if (!await IsInternetAvailableAsync()) // if not connected
                        return;

                    if (!IsEditVisible)

                        ToggleEditText = LanguageResource.AppResources.DoneTitleCase;
                    else
                        ToggleEditText = LanguageResource.AppResources.Edit;
                    IsEditVisible = !IsEditVisible;
                    EditActionsVisible = !EditActionsVisible;

                    if (!EditActionsVisible)
                    {
                        foreach (NotificationSmallMobile item in NonMessageItemsource)
                        {
                            item.IsSelected = false; // deselect selected

                        }
                        SelDeSel_Text = LanguageResource.AppResources.SelectAll;
                    }
                }));
            }
        }


        Command _CellDelete;
        public Command CellDelete
        {
            get
            {
                return _CellDelete ?? (_CellDelete = new Command((e) =>
                {
                    if (e != null)
                    {
                        NotificationSmallMobile item = (NotificationSmallMobile)e;
                        UpdateNonMessageStatus((int)NotificationStatus.delete, new List<int>() { Helpers.CommonHelper.ConvertToInteger(item.NotificationID) });

                    }
                }));
            }
        }

        async Task DeletedSelectedItems()
        {
            try
            {


                IEnumerable<NotificationSmallMobile> tobeDeleted = NonMessageItemsource.Where(item => item.IsSelected == true);
                if (tobeDeleted.Count() > 0)
                {

                    if (!await UserDialogs.Instance.ConfirmAsync(
                    LanguageResource.AppResources.PleaseConfirmYouLikeToDeleteSelectedAlerts,
                    null,
                    LanguageResource.AppResources.Confirm,
                    LanguageResource.AppResources.Cancel))
                        return;
                    List<int> arrIds = new List<int>();
                    foreach (NotificationSmallMobile item in tobeDeleted.ToList())
                    {
                        arrIds.Add(Helpers.CommonHelper.ConvertToInteger(item.NotificationID));
                    }

                    await UpdateNonMessageStatus((int)NotificationStatus.delete, arrIds);

                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, Helpers.NewRelicConstant.INBOX_NON_MESSAGE_PAGEMODEL + Helpers.NewRelicConstant.DOT + Helpers.NewRelicConstant.DELETE_SELECTED_ITEMS);
            }
        }

        async Task UpdateNonMessageStatus(int status, List<int> idList)
        {
            try
            {
                ShowLoading();
                bool isUpdated = await UpdateNonMessageStatusBase(status, idList);
                HideLoading();
                if (isUpdated)
                {
                    if (status == (int)NotificationStatus.delete)
                    {
                        SimpleAlert(LanguageResource.AppResources.AlertsHaveBeenDeleted);
                        RefreshAlerts();
                    }
                    if (status == (int)NotificationStatus.read)
                        GetNonMessagesTotalCount();
                }
                else
                {
                    if (status == (int)NotificationStatus.delete)
                    {
                        SimpleAlert(LanguageResource.AppResources.ErrorWhileTryingToDeleteAlerts);
                    }
                    else
                        SimpleAlert(LanguageResource.AppResources.ErrorWhileUpdatingAlertStatus);
                }


            }
            catch (Exception ex)
            {
                HideLoading();
                App.GlobalLog(ex, Helpers.NewRelicConstant.INBOX_NON_MESSAGE_PAGEMODEL + Helpers.NewRelicConstant.DOT + Helpers.NewRelicConstant.UPDATE_NON_MESSAGE_STATUS);
            }
        }

        async Task RefreshAlerts()
        {
            try
            {
                await GetNonMessagesTotalCount();
                if (totalCount > 0)
                {
                    if (CurrentPageNum > MaxPageNum)
                        CurrentPageNum = MaxPageNum;
                    await GetNonMessages(CurrentPageNum); // refresh updated item
                }            
                else
                {
                    MainThread.InvokeOnMainThreadAsync(() =>
                    {
                        MaxPageNum = 1;
                        ItemNumber = "0-0";
                        CurrentPageNum = 0;
                        NonMessageItemsource = new ObservableCollection<NotificationSmallMobile>();
                    });
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, Helpers.NewRelicConstant.INBOX_NON_MESSAGE_PAGEMODEL + Helpers.NewRelicConstant.DOT + Helpers.NewRelicConstant.REFRESH_ALERTS);
            }
        }

        NotificationSmallMobile _SelectedNonMessage;

        public NotificationSmallMobile SelectedNonMessage
        {
            get
            {
                return _SelectedNonMessage;
            }
            set
            {
                if (IsEditVisible)
                    _SelectedNonMessage = null;
                else
                    _SelectedNonMessage = value;

                onPropChange(nameof(SelectedNonMessage));
            }
        }




        Command _TapCommand;
        public Command TapCommand
        {
            get
            {
                return _TapCommand ?? (_TapCommand = new Command(async e =>
                {
                    try
                    {
                        if (!await IsInternetAvailableAsync()) // if not connected
                            return;

                        if (IsEditVisible)
                            return;


                        if (e != null)
                        {
                            SelectedNonMessage = null;
                            var msg = (NotificationSmallMobile)e;
                            msg.DistrictGuid = new Guid(App.DistrictGuid);


                            if (msg.TypeID < 6)//game message
                            {
                                if (!msg.IsRead)
                                {
                                    msg.IsRead = true;
                                    msg.IsNew = false;
                                    UpdateNonMessageStatus((int)NotificationStatus.read, new List<int>() { Helpers.CommonHelper.ConvertToInteger(msg.NotificationID) });
                                }

                                ShowLoading();


                                await App.GetSingleGameMobileByGuid(Helpers.CommonHelper.ConvertToString(msg.RecordID));

                                HideLoading();
                            }
                            if (msg.TypeID == 29)//message
                            {
                                if (!msg.IsRead)
                                {
                                    msg.IsRead = true;
                                    msg.IsNew = false;
                                    UpdateNonMessageStatus((int)NotificationStatus.read, new List<int>() { Helpers.CommonHelper.ConvertToInteger(msg.NotificationID) });
                                }

                                UserMessage msg2 = new UserMessage();
                                msg2.NotificationId = Helpers.CommonHelper.ConvertToInteger(Helpers.CommonHelper.ConvertToString(msg.NotificationID));
                                msg2.SenderID = Helpers.Constants.StringGUID();
                                msg2.Subject = msg.Title;
                                msg2.IsAnnounced = true;
                                msg2.IsMessengerV2 = false;
                                await Navigation.PushAsync(new Pages.Coach.MessageDetailsAndReplyPage()
                                {
                                    SelectedMessage = msg2,
                                    IsSentClicked = false
                                });
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        App.GlobalLog(ex, Helpers.NewRelicConstant.INBOX_NON_MESSAGE_PAGEMODEL + Helpers.NewRelicConstant.DOT + Helpers.NewRelicConstant.TAP_CMD);
                    }
                }
                ));
            }
        }


        Command _PreviousBtnCommand;
        public Command PreviousBtnCommand
        {
            get
            {
                return _PreviousBtnCommand ?? (_PreviousBtnCommand = new Command(() =>
                {
                    if (CurrentPageNum <= FIRST_PAGE)
                        return;

                    CurrentPageNum -= 1;
                    EditCompletedCommand_CurrentPageNum?.Execute(null);
                }
                ));
            }
        }

        Command _NextBtnCommand;
        public Command NextBtnCommand
        {
            get
            {
                return _NextBtnCommand ?? (_NextBtnCommand = new Command(() =>
                {
                    if (CurrentPageNum >= MaxPageNum)
                        return;

                    CurrentPageNum += 1;
                    EditCompletedCommand_CurrentPageNum?.Execute(null);
                }
                ));
            }
        }

        bool _EditActionsVisible;
        public bool EditActionsVisible
        {
            get { return _EditActionsVisible; }
            set
            {
                _EditActionsVisible = value;
                onPropChange(nameof(EditActionsVisible));
            }
        }

        string _SelDeSel_Text;
        public string SelDeSel_Text
        {
            get { return _SelDeSel_Text; }
            set
            {
                _SelDeSel_Text = value;
                onPropChange(nameof(SelDeSel_Text));
            }
        }

        Command _EditActionCommand;
        public Command EditActionCommand
        {
            get
            {
                return _EditActionCommand ?? (_EditActionCommand = new Command(async (param) =>
                {

                    if (!await IsInternetAvailableAsync()) // if not connected
                        return;

                    int paramInt = Helpers.CommonHelper.ConvertToInteger(param);
                    //1-markasread
                    //2 -delete
                    switch (paramInt)
                    {
                        case 0://select/deselect all
                            if (Helpers.CommonHelper.AreStringsEqual(SelDeSel_Text, Helpers.Constants.SELECT_ALL))
                            {
                                foreach (NotificationSmallMobile item in NonMessageItemsource)
                                    item.IsSelected = true;

                                SelDeSel_Text = "Deselect All";
                            }
                            else
                            {
                                foreach (NotificationSmallMobile item in NonMessageItemsource)
                                    item.IsSelected = false;

                                SelDeSel_Text = Helpers.Constants.SELECT_ALL;
                            }
                            break;
                        case 1://markasread
                            List<int> arrIds = new List<int>();

                            foreach (NotificationSmallMobile item in NonMessageItemsource)
                            {
                                if (item.IsSelected)
                                {
                                    if (!item.IsRead)
                                    {
                                        item.IsNew = false;
                                        arrIds.Add(Helpers.CommonHelper.ConvertToInteger(item.NotificationID));
                                    }
                                }
                            }

                            await UpdateNonMessageStatus((int)NotificationStatus.read, arrIds);

                            ToggleEdit.Execute(this);
                            break;
                        case 2://delete

                            await DeletedSelectedItems();
                            ToggleEdit.Execute(this);
                            break;
                    }

                    UpdateToggleEdittextMaster?.Invoke();
                }));
            }
        }

        public Action UpdateToggleEdittextMaster { get; set; }

    }
}
