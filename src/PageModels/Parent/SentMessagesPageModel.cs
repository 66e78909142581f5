using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Microsoft.AppCenter.Crashes;
using Microsoft.Maui;
using RalriVio.LanguageResource;
using RalriVio.Models;
using RalriVio.PageModels.Shared;
using RalriVio.PublicApiCall;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;
using System.Linq;
using RalriVio.Enums;
using RalriVio.Helpers;

namespace RalriVio.PageModels.Parent
{
    /// <summary>
    /// Shows the parent's sent messages and supports bulk mark read, mark unread and delete in an
    /// edit mode.
    /// </summary>
    public class SentMessagesPageModel : BasePageModel
    {
        public SentMessagesPageModel() : base(true)
        {
            init();
        }

        /// <summary>
        /// The default of -1 means no pending message; only an ID above zero triggers opening a
        /// message.
        /// </summary>
        public SentMessagesPageModel(int PendingMessageID = -1) : base(true)
        {
            init(PendingMessageID);
        }

        private void init(int PendingMessageID = -1)
        {
            IsNotRootPage = false;
            PageTitle = AppResources.Message;
            _offSet = 0;
            ListIsRefreshing = false;
            // Not awaited, so the visibility flags below may be set before the list arrives.
            GetMessageList(PendingMessageID);

            VisibilityEditMessage = true;
            Visibility3Buttons = false;
            ToggleEditHeight = 0;
            VisibilityEditCheckBox = false;
            // The edit controls start hidden; ToggleEdit flips every one of these flags together,
            // so they must stay paired.
            VisibilityCheckBoxColumn = 20;
            VisisbilityCheckAllBox = false;
            VisibilityCancelButton = false;
            ToggleEditVisible = false;

            BottomRowHeight = App.IsIphoneXOrAbove ? 60 : 50;
            BottomSLPadding = App.IsIphoneXOrAbove ? new Thickness(0, 0, 0, 10) : new Thickness(0, 0, 0, 0);
        }

        private bool _visibilityEditMessage;

        public bool VisibilityEditMessage
        {
            get { return _visibilityEditMessage; }
            set
            {
                _visibilityEditMessage = value;
                onPropChange(nameof(VisibilityEditMessage));
            }
        }

        private bool _visibility3Buttons;

        public bool Visibility3Buttons
        {
            get { return _visibility3Buttons; }
            set
            {
                _visibility3Buttons = value;
                onPropChange(nameof(Visibility3Buttons));
            }
        }

        private bool _visibilityEditCheckBox;

        public bool VisibilityEditCheckBox
        {
            get { return _visibilityEditCheckBox; }
            set
            {
                _visibilityEditCheckBox = value;
                onPropChange(nameof(VisibilityEditCheckBox));
            }
        }

        private int _visibilityCheckBoxColumn;

        public int VisibilityCheckBoxColumn
        {
            get { return _visibilityCheckBoxColumn; }
            set
            {
                _visibilityCheckBoxColumn = value;
                onPropChange(nameof(VisibilityCheckBoxColumn));
            }
        }

        private int _ToggleEditHeight;

        public int ToggleEditHeight
        {
            get { return _ToggleEditHeight; }
            set
            {
                _ToggleEditHeight = value;
                onPropChange(nameof(ToggleEditHeight));
            }
        }

        private bool _visisbilityCheckAllBox;

        public bool VisisbilityCheckAllBox
        {
            get { return _visisbilityCheckAllBox; }
            set
            {
                _visisbilityCheckAllBox = value;
                onPropChange(nameof(VisisbilityCheckAllBox));
            }
        }

        private bool _visibilityCancelButton;

        public bool VisibilityCancelButton
        {
            get { return _visibilityCancelButton; }
            set
            {
                _visibilityCancelButton = value;
                onPropChange(nameof(VisibilityCancelButton));
            }
        }

        private bool _selectAllCheckBox;

        /// <summary>
        /// Setting this pushes the value onto every item's checkbox; MessageItemSource must be
        /// non-null at that point.
        /// </summary>
        public bool SelectAllCheckBox
        {
            get { return _selectAllCheckBox; }
            set
            {
                _selectAllCheckBox = value;
                foreach (var item in MessageItemSource)
                {
                    item.IndividualCheckBoxItem = value;
                }

                onPropChange(nameof(SelectAllCheckBox));
            }
        }

        private async Task NavigateToMessageByID(int ID)
        {
            // A null source gives a null comparison, which is not 0, so it passes this check and
            // fails on the next line.
            if (MessageItemSource?.Count == 0)
            {
                return;
            }

            var items = MessageItemSource.Where(item => item.NotifID == ID);
            // Where never returns null, so an empty match falls through to the count check.
            if (items == null)
            {
                return;
            }

            // A message opens only when exactly one item has the ID; the pending notification
            // state is still cleared either way.
            if (items.ToList().Count() == 1)
            {
                await GetSelectedMessageItem(items.First());
            }

            // Clears the app-wide pending notification markers so the same notification is not
            // handled again.
            App.NewMessagedIDTapped = -1;
            App.isProcessingOnNotifOpened = false;
        }

        private MessageDetail _SelectedMessageTapped;
        public MessageDetail SelectedMessageTapped
        {
            get
            {
                return _SelectedMessageTapped;
            }
            set
            {
                _SelectedMessageTapped = value;
                onPropChange(nameof(SelectedMessageTapped));
                // A null assignment, such as a cleared selection, does not open a message.
                if (_SelectedMessageTapped != null)
                {
                    SelectedMessage.Execute(_SelectedMessageTapped);
                }
            }
        }

        private Command _ToggleEditMode;
        public Command ToggleEditMode
        {
            get
            {
                return _ToggleEditMode ??= new Command(() =>
                {
                    ToggleEdit();
                });
            }
        }

        private Command _cancelButton;
        public Command CancelButton
        {
            get
            {
                return _cancelButton ??= new Command(() =>
               {
                   ToggleEdit();
               });
            }
        }

        private Command _selectedMessage;

        public Command SelectedMessage
        {
            get
            {
                return _selectedMessage ??= new Command(e =>
                {
                    GetSelectedMessageItem((MessageDetail)e);
                });
            }
        }

        private async Task GetSelectedMessageItem(MessageDetail s)
        {
            if (!await IsInternetAvailableAsync())
            {
                return;
            }
            // The item is marked read locally before the server update, so the list shows it read
            // even if the update fails.
            s.IsNew = false;
            await UpdateMessageStatus(new List<UpdateStatusInfo>() {
                new UpdateStatusInfo(){
                    ParentID = App.CurrentUser.UserGuid ,
                    Status = (int) UpdateStatusType.MarkRead ,
                    NotifID = s.NotifID ,
                    MainItemID = s.AthleteMainItemID,IsMessage =true
                }
            });

            await base.Push(".Parent.MessageDetailPageModel", true, new object[] { s }, null, true, false);
        }

        private bool _toggleEditVisible;

        public bool ToggleEditVisible
        {
            get { return _toggleEditVisible; }
            set
            {
                _toggleEditVisible = value;
                onPropChange(nameof(ToggleEditVisible));
            }
        }

        public void ToggleEdit()
        {
            Visibility3Buttons = !Visibility3Buttons;
            VisibilityEditMessage = !VisibilityEditMessage;
            VisibilityEditCheckBox = !VisibilityEditCheckBox;
            VisisbilityCheckAllBox = !VisisbilityCheckAllBox;
            VisibilityCancelButton = !VisibilityCancelButton;
            ToggleEditVisible = !ToggleEditVisible;
            // Toggles between 0 and the platform edit-bar height (80 on iOS, 50 elsewhere), so it
            // must start at 0 to match the hidden state.
            ToggleEditHeight = ToggleEditHeight == (App.isIOS ? 80 : 50) ? 0 : (App.isIOS ? 80 : 50);
            // Switches the checkbox column between 20 and 40; init sets 20 to match the non-edit
            // state.
            VisibilityCheckBoxColumn = VisibilityCheckBoxColumn == 40 ? 20 : 40;

            foreach (var item in MessageItemSource)
            {
                item.IndividualCheckBoxItem = false;
            }
            // Also runs the SelectAllCheckBox setter, which clears every item's checkbox again.
            SelectAllCheckBox = false;
        }

        private Command _EditCommands;

        public Command EditCommands
        {
            get
            {
                return _EditCommands ??= new Command(async e =>
                {
                    // The command parameter must be exactly "MarkRead", "MarkUnread" or "Delete";
                    // any other value builds nothing and returns early.
                    var status = CommonHelper.ConvertToString(e);

                    List<UpdateStatusInfo> info = new List<UpdateStatusInfo>();

                    switch (status)
                    {
                        case "MarkRead":
                            foreach (var item in MessageItemSource)
                            {
                                if (item.IndividualCheckBoxItem)
                                {
                                    item.IsNew = false;
                                    info.Add(new UpdateStatusInfo()
                                    {
                                        ParentID = App.CurrentUser.UserGuid,
                                        Status = (int)UpdateStatusType.MarkRead,
                                        NotifID = item.NotifID,
                                        MainItemID = item.AthleteMainItemID,
                                        IsMessage = true
                                    });
                                }
                            }
                            break;
                        case "MarkUnread":
                            foreach (var item in MessageItemSource)
                            {
                                if (item.IndividualCheckBoxItem)
                                {
                                    item.IsNew = true;
                                    info.Add(new UpdateStatusInfo()
                                    {
                                        ParentID = App.CurrentUser.UserGuid,
                                        Status = (int)UpdateStatusType.MarkUnread,
                                        NotifID = item.NotifID,
                                        MainItemID = item.AthleteMainItemID,
                                        IsMessage = true
                                    });
                                }
                            }
                            break;
                        case "Delete":
                            var userConfirm = await Confirm(AppResources.ConfirmDeleteSelectedMessages, AppResources.Confirmation, AppResources.Confirm, AppResources.Cancel);
                            if (!userConfirm)
                            {
                                return;
                            }

                            // Selected items are gathered first, because removing them while
                            // enumerating MessageItemSource would invalidate the enumerator.
                            List<MessageDetail> AddInfoToDelete = new List<MessageDetail>();

                            foreach (var item in MessageItemSource)
                            {
                                if (item.IndividualCheckBoxItem)
                                {
                                    AddInfoToDelete.Add(item);
                                }
                            }

                            foreach (var item in AddInfoToDelete)
                            {
                                info.Add(new UpdateStatusInfo()
                                {
                                    ParentID = App.CurrentUser.UserGuid,
                                    Status = (int)UpdateStatusType.DeleteMessage,
                                    NotifID = item.NotifID,
                                    MainItemID = item.AthleteMainItemID,
                                    IsMessage = true
                                });

                                MessageItemSource.Remove(item);
                            }

                            break;
                    }

                    // With nothing checked, the call is skipped and edit mode stays open.
                    if (info.Count == 0)
                    {
                        return;
                    }

                    await UpdateMessageStatus(info);
                    // Leaves edit mode only after the server call, which also clears every
                    // checkbox.
                    ToggleEdit();

                    GetNotifCount();
                });
            }
        }

        private ObservableCollection<MessageDetail> _messageItemSource;

        public ObservableCollection<MessageDetail> MessageItemSource
        {
            get { return _messageItemSource; }
            set
            {
                _messageItemSource = value;
                onPropChange(nameof(MessageItemSource));
            }
        }

        private List<NotificationMini> _originalList;
        private int _offSet;
        /// <summary>
        /// Fetches up to 500 sent messages starting at _offSet; on failure the list is replaced
        /// with whatever was built before the error.
        /// </summary>
        public async Task GetMessageList(int _pendingMessageID = -1)
        {
            if (!await IsInternetAvailableAsync())
            {
                return;
            }
            var tempMessage = new ObservableCollection<MessageDetail>();
            try
            {
                _originalList = new List<NotificationMini>();
                ShowLoading();

                // The first argument is passed as true, and the page size is fixed at 500.
                _originalList = await AccountApiCallPublic.Get().GetSentNotificationsByParentID(true, _offSet, 500);

                HideLoading();
                if (_originalList != null)
                {
                    foreach (var item in _originalList)
                    {
                        tempMessage.Add(new MessageDetail()
                        {
                            NotifID = item.ID,
                            Title = item.Title,
                            Details = item.Details,
                            Date = item.DateCreated,
                            IsNew = !item.IsRead,
                            From = item.CreatedByUser,
                            To = item.ToAthlete,
                            AthleteMainItemID = item.AthleteMainItemID,
                            DistrictGuid = item.DistrictGuid,
                            IsMessageThreadClosed = item.IsMessageThreadClosed,
                            EnableTwoWayCommunication = item.EnableTwoWayCommunication,
                            receiverName = item.receiverName,
                            receiverEmail = item.receiverEmail,
                            CreatedByUser = item.CreatedByUser,
                            StudentID = item.StudentID,
                            MessageType = item.MessageType,
                            NotificationDescription = item.NotificationDescription,
                            IsCommunicationWayVisible = App.CurrentUser.UserType == LorvaRelUserType.Parent
                        });


                    }
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
            
            // Assigned even when offline-free fetch failed, so a failure leaves an empty or
            // partial list rather than the old one.
            MessageItemSource = tempMessage;

            // Runs after the list is set, so NavigateToMessageByID can find the pending item.
            if (_pendingMessageID > 0)
            {
                NavigateToMessageByID(_pendingMessageID);
            }
        }

        private bool _listIsRefreshing;

        public bool ListIsRefreshing
        {
            get { return _listIsRefreshing; }
            set
            {
                _listIsRefreshing = value;
                onPropChange(nameof(ListIsRefreshing));
            }
        }

        Command _refreshCommand;

        public Command RefreshCommand
        {
            get
            {
                return _refreshCommand ??= new Command(() =>
                {
                    // GetMessageList is not awaited, so the refreshing flag is cleared at once
                    // rather than when loading ends.
                    ListIsRefreshing = true;
                    GetMessageList();
                    ListIsRefreshing = false;
                });
            }
        }

        private Command _inboxMsgCMD;

        public Command InboxMsgCMD
        {
            get
            {
                return _inboxMsgCMD ??= new Command(async () =>
                {
                    App.SwitchParentMainPage(ParentPageType.Messages);
                });
            }
        }

        private async Task UpdateMessageStatus(List<UpdateStatusInfo> list)
        {

            try
            {
                // Offline, the status change is not sent, although callers may have already
                // changed IsNew locally.
                if (!await IsInternetAvailableAsync())
                {
                    return;
                }

                ShowLoading();
                await AccountApiCallPublic.Get().UpdateNotificationStatus(list);
                HideLoading();
            }
            catch (Exception ex)
            {
                HideLoading();
                App.GlobalLog(ex, "SentMessagesPageModel.UpdateMessageStatus");
            }
        }

        public double BottomRowHeight { get; set; }
        public Thickness BottomSLPadding { get; set; }
    }
}
