using CommunityToolkit.Maui.Views;
using RalriVio.Enums;
using RalriVio.Helpers;
using RalriVio.Models;
using RalriVio.Pages.Parent;
using RalriVio.PageModels.Shared;
using RalriVio.PublicApiCall;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using System.Collections.ObjectModel;
using RalriVio.Models.APIModel;

namespace RalriVio.PageModels.Parent
{
    /// <summary>
    /// Inbox page model: loads up to 500 notifications, opens one on tap (marking it read first),
    /// and has an edit mode where checked messages can be marked read, marked unread or deleted in
    /// one batch.
    /// </summary>
    public class MessagePageModel : BasePageModel
    {
        private bool _visibilityEditMessage;
        private bool _visibility3Buttons;
        private int _ToggleEditHeight;
        private int _MessageMenuHeight;
        private bool _visibilityEditCheckBox;
        private int _visibilityCheckBoxColumn;
        private Command _cancelButton;
        private Command _ToggleEditMode;
        private bool _visisbilityCheckAllBox;
        private bool _visibilityCancelButton;
        private Command _selectedMessage;
        private bool _selectAllCheckBox;
        private bool _isInboxMenuVisible;
        private bool _hideChat;
        private MessageDetail _SelectedMessageTapped;
        private Command _replyMessageCommand;
        private bool _toggleEditVisible;
        private Command _EditCommands;
        private Command _sentMsgCMD;
        private ObservableCollection<MessageDetail> _messageItemSource;
        private List<NotificationMini> _originalList;
        private int _offSet;
        private bool _listIsRefreshing;
        private Command _refreshCommand;

        /// <summary>
        /// Constructs with no pending message, so the list loads without auto-opening anything.
        /// </summary>
        public MessagePageModel() : base(true)
        {
            init();
        }

        /// <summary>
        /// A PendingMessageID above zero makes the list open that message once it has loaded; -1 or
        /// 0 just loads the list.
        /// </summary>
        public MessagePageModel(int PendingMessageID = -1) : base(true)
        {
            init(PendingMessageID);
        }

        /// <summary>
        /// Starts GetMessageList without awaiting it, so the visibility and height values set below
        /// are usually applied before the list arrives.
        /// </summary>
        private void init(int PendingMessageID = -1)
        {
            IsNotRootPage = false;
            PageTitle = LanguageResource.AppResources.Message;
            _offSet = 0;
            ListIsRefreshing = false;
            GetMessageList(PendingMessageID);
            VisibilityEditMessage = true;
            Visibility3Buttons = false;
            ToggleEditHeight = 0;
            VisibilityEditCheckBox = false;
            VisibilityCheckBoxColumn = Constants.Rows;
            VisisbilityCheckAllBox = false;
            VisibilityCancelButton = false;
            ToggleEditVisible = false;
            // Only parents get the 50-unit inbox menu row; every other user type gets height 0 and
            // the menu is hidden.
            MessageMenuHeight = App.CurrentUser.UserType == LorvaRelUserType.Parent ? 50 : 0;
            IsInboxMenuVisible = App.CurrentUser.UserType == LorvaRelUserType.Parent;
            //for bottom buttons height
            BottomRowHeight = App.IsIphoneXOrAbove ? 60 : 50;

            BottomSLPadding = App.IsIphoneXOrAbove ? new Thickness(0, 0, 0, 10) : new Thickness(0, 0, 0, 0);
        }

        public bool IsInboxMenuVisible
        {
            get { return _isInboxMenuVisible; }
            set
            {
                _isInboxMenuVisible = value;
                onPropChange("IsInboxMenuVisible");
            }
        }

        public bool HideChat
        {
            get { return _hideChat; }
            set
            {
                _hideChat = value;
                onPropChange("HideChat");
            }
        }

        public bool VisibilityEditMessage
        {
            get { return _visibilityEditMessage; }
            set
            {

                _visibilityEditMessage = value;
                onPropChange("VisibilityEditMessage");
            }
        }

        public bool Visibility3Buttons
        {
            get { return _visibility3Buttons; }
            set
            {

                _visibility3Buttons = value;
                onPropChange("Visibility3Buttons");
            }
        }

        public bool VisibilityEditCheckBox
        {
            get { return _visibilityEditCheckBox; }
            set
            {
                _visibilityEditCheckBox = value;
                onPropChange("VisibilityEditCheckBox");
            }
        }

        public int VisibilityCheckBoxColumn
        {
            get { return _visibilityCheckBoxColumn; }
            set
            {
                _visibilityCheckBoxColumn = value;
                onPropChange("VisibilityCheckBoxColumn");
            }
        }

        public int MessageMenuHeight
        {
            get { return _MessageMenuHeight; }
            set
            {
                _MessageMenuHeight = value;
                onPropChange("MessageMenuHeight");
            }
        }

        public int ToggleEditHeight
        {
            get { return _ToggleEditHeight; }
            set
            {

                _ToggleEditHeight = value;
                onPropChange("ToggleEditHeight");
            }
        }

        public bool VisisbilityCheckAllBox
        {
            get { return _visisbilityCheckAllBox; }
            set
            {
                _visisbilityCheckAllBox = value;
                onPropChange("VisisbilityCheckAllBox");
            }
        }

        public bool VisibilityCancelButton
        {
            get { return _visibilityCancelButton; }
            set
            {
                _visibilityCancelButton = value;
                onPropChange("VisibilityCancelButton");
            }
        }

        /// <summary>
        /// Setting this pushes the same value into every row's check box, so it acts as select-all
        /// or clear-all. It throws if MessageItemSource is still null.
        /// </summary>
        public bool SelectAllCheckBox
        {
            get { return _selectAllCheckBox; }
            set
            {
                _selectAllCheckBox = value;
                foreach (MessageDetail item in MessageItemSource)
                {
                    item.IndividualCheckBoxItem = value;
                }
                onPropChange("SelectAllCheckBox");
            }
        }

        /// <summary>
        /// Opens a message only when exactly one loaded item has the ID; zero or duplicate matches
        /// open nothing. The pending-notification flags are cleared either way, unless the list is
        /// empty.
        /// </summary>
        private async Task NavigateToMessageByID(int ID)
        {
            if (MessageItemSource?.Count == 0)
            {
                return;
            }
            var tempList = MessageItemSource.Where(item => item.NotifID == ID);
            // Where never returns null, so this check never exits; an empty match falls through to
            // the Count test.
            if (tempList == null)
            {
                return;
            }
            int Count = tempList.ToList().Count();
            if (Count == 1)
            {
                await GetSelectedMessageItem(tempList.First());
            }
            App.NewMessagedIDTapped = -1;
            App.isProcessingOnNotifOpened = false;
        }

        /// <summary>
        /// Executes SelectedMessage for every non-null assignment, so reassigning the same item
        /// opens it again.
        /// </summary>
        public MessageDetail SelectedMessageTapped
        {
            get { return _SelectedMessageTapped; }
            set
            {
                _SelectedMessageTapped = value;

                onPropChange("SelectedMessageTapped");
                if (_SelectedMessageTapped != null)
                {
                    SelectedMessage.Execute(_SelectedMessageTapped);
                }
            }
        }

        public Command ToggleEditMode => _ToggleEditMode ?? (_ToggleEditMode = new Command(() =>
        {
            ToggleEdit();
        }));

        public Command CancelButton => _cancelButton ?? (_cancelButton = new Command(() =>
        {
            // Cancel edit mode and return to main mode
            ToggleEdit();
        }));

        /// <summary>
        /// The open is started without being awaited, so a failure inside GetSelectedMessageItem is
        /// not observed here.
        /// </summary>
        public Command SelectedMessage => _selectedMessage ?? (_selectedMessage = new Command((object e) =>
        {
            GetSelectedMessageItem((MessageDetail)e);
        }));

        public Command ReplyMessageCommand => _replyMessageCommand ?? (_replyMessageCommand = new Command((object e) =>
        {
            ReplyMessageClicked((MessageDetail)e);
        }));
        
        /// <summary>
        /// Stops when there is no connection, so the reply popup is never shown offline.
        /// </summary>
        private async void ReplyMessageClicked(MessageDetail e)
        {
            if (!await IsInternetAvailableAsync())
            {
                return;
            }
            var popup = new InboxReplyPopupPage()
            {
                BindingContext = new InboxReplyPopupPageModel
                {
                    SelectedMessage = e,
                }
            };

            Application.Current.MainPage.ShowPopup(popup);
        }

        /// <summary>
        /// Updates the row's look and sends Status 1 (read) before navigating, so the inbox shows
        /// it as read when the user comes back. Without a connection nothing changes and no page
        /// opens.
        /// </summary>
        private async Task GetSelectedMessageItem(MessageDetail s)
        {
            if (!await IsInternetAvailableAsync())
            {
                return;
            }

            s.IsNew = false;
            s.BackGroundColor = AppColors.PICKER_ENABLE_COLOR;
            await UpdateMessageStatus(new List<UpdateStatusInfo>() {new UpdateStatusInfo() {ParentID = App.CurrentUser.UserGuid,
                Status = 1,
                NotifID = s.NotifID,
                MainItemID = s.AthleteMainItemID,
                IsMessage = true }});
            // Refreshes the unread count after the status update has finished, so the count
            // already reflects this message.
            await GetNotifCount();
            await Push(".Parent.MessageDetailPageModel", true, new object[] { s }, null, true, false);
        }

        public bool ToggleEditVisible
        {
            get { return _toggleEditVisible; }
            set
            {

                _toggleEditVisible = value;
                onPropChange("ToggleEditVisible");
            }
        }

        /// <summary>
        /// Every flag flips, so two calls bring back the starting layout. Every check box is
        /// cleared in both directions, and no selection survives entering or leaving edit mode.
        /// </summary>
        public void ToggleEdit()
        {
            Visibility3Buttons = !Visibility3Buttons;
            VisibilityEditMessage = !VisibilityEditMessage;
            VisibilityEditCheckBox = !VisibilityEditCheckBox;
            VisisbilityCheckAllBox = !VisisbilityCheckAllBox;
            VisibilityCancelButton = !VisibilityCancelButton;
            ToggleEditVisible = !ToggleEditVisible;
            // Switches between 0 and the platform height: 80 on iOS, 50 elsewhere. Any other
            // current value becomes the platform height.
            ToggleEditHeight = ToggleEditHeight == (App.isIOS ? 80 : 50) ? 0 : (App.isIOS ? 80 : 50);
            // Switches the column between 40 and 20. Any value other than 40 becomes 40, including
            // the initial Constants.Rows.
            VisibilityCheckBoxColumn = VisibilityCheckBoxColumn == 40 ? 20 : 40;
            foreach (MessageDetail item in MessageItemSource)
            {
                item.IndividualCheckBoxItem = false;
            }
            SelectAllCheckBox = false;
        }


        /// <summary>
        /// Batch actions over checked rows. Status codes sent: 1 = read, 2 = unread, 3 = delete.
        /// When nothing is checked, nothing is sent and edit mode stays on.
        /// </summary>
        public Command EditCommands => _EditCommands ?? (_EditCommands = new Command(async (e) =>
        {
            string evalue = CommonHelper.ConvertToString(e);
            List<UpdateStatusInfo> info = new List<UpdateStatusInfo>();
            switch (evalue)
            {
                case "MarkRead":
                    // The IsNew flags change locally before the server call and are not rolled
                    // back if it fails.
                    foreach (MessageDetail item in MessageItemSource)
                    {
                        if (item.IndividualCheckBoxItem)
                        {
                            item.IsNew = false;
                            info.Add(new UpdateStatusInfo()
                            {
                                ParentID = App.CurrentUser.UserGuid,
                                Status = 1,
                                NotifID = item.NotifID,
                                MainItemID = item.AthleteMainItemID,
                                IsMessage = true
                            });
                        }
                    }
                    break;
                case "MarkUnread":
                    foreach (MessageDetail item in MessageItemSource)
                    {
                        if (item.IndividualCheckBoxItem)
                        {
                            item.IsNew = true;
                            info.Add(new UpdateStatusInfo()
                            {
                                ParentID = App.CurrentUser.UserGuid,
                                Status = 2,
                                NotifID = item.NotifID,
                                MainItemID = item.AthleteMainItemID,
                                IsMessage = true
                            });
                        }
                    }

                    break;

                case "Delete":
                    // Only Delete asks for confirmation; cancelling leaves the selection and edit
                    // mode unchanged.
                    if (!await Confirm(LanguageResource.AppResources.PleaseConfirmYouWouldLikeToDeleteSelectedMessages, LanguageResource.AppResources.Confirmation, LanguageResource.AppResources.Confirm, LanguageResource.AppResources.Cancel))
                    {
                        return;
                    }
                    // Checked rows are copied first because removing from MessageItemSource while
                    // looping over it would throw.
                    var tempMsgs = new List<MessageDetail>();

                    foreach (MessageDetail item in MessageItemSource)
                    {
                        if (item.IndividualCheckBoxItem)
                        {
                            tempMsgs.Add(item);
                        }
                    }

                    foreach (MessageDetail item in tempMsgs)
                    {
                        info.Add(new UpdateStatusInfo()
                        {
                            ParentID = App.CurrentUser.UserGuid,
                            Status = 3,
                            NotifID = item.NotifID,
                            MainItemID = item.AthleteMainItemID,
                            IsMessage = true
                        });
                        MessageItemSource.Remove(item);
                    }
                    // Replaces the collection with a new instance so the bound list is rebuilt.
                    MessageItemSource = new ObservableCollection<MessageDetail>(MessageItemSource);
                    break;
            }

            // If Delete was confirmed with nothing checked, nothing is sent and edit mode stays
            // on.
            if (info.Count == 0)
            {
                return;
            }

            await UpdateMessageStatus(info);
            ToggleEdit();
            // Not awaited: the count refresh runs after the command returns.
            GetNotifCount();
        }));

        public Command SentMsgCMD => _sentMsgCMD ?? (_sentMsgCMD = new Command(async () =>
        {
            App.SwitchParentMainPage(ParentPageType.SentMessages, null, null);
        }));

        public ObservableCollection<MessageDetail> MessageItemSource
        {
            get { return _messageItemSource; }
            set
            {
                _messageItemSource = value;

                onPropChange("MessageItemSource");
            }
        }

        /// <summary>
        /// Fetches one page of up to 500 notifications starting at _offSet (always 0 here). On
        /// failure the error is tracked and the list is replaced with whatever was built, possibly
        /// empty. No connection leaves the current list untouched.
        /// </summary>
        public async Task GetMessageList(int _pendingMessageID = -1)
        {
            if (!await IsInternetAvailableAsync())
            {
                return;
            }

            ObservableCollection<MessageDetail> tempMessage = new ObservableCollection<MessageDetail>();
            try
            {
                this._originalList = new List<NotificationMini>();
                ShowLoading();
                this._originalList = await AccountApiCallPublic.Get().GetNotificationsByParentID(true, _offSet, 500);
                // Skipped if the call throws, so in that case the loading indicator is not hidden
                // here.
                HideLoading();
                if (this._originalList != null)
                {
                    foreach (var item in this._originalList)
                    {
                        tempMessage.Add(new MessageDetail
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
                            IsComingFromInbox = true,
                            IsCommunicationWayVisible = App.CurrentUser.UserType == LorvaRelUserType.Parent,
                            StudentID = item.StudentID,
                            MessageType = item.MessageType,
                            NotificationDescription = item.NotificationDescription
                        });
                    }
                };
                    
                    
            }
            catch(Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
            // Assigned after the try, so a failed load still leaves a non-null, possibly empty
            // collection for the bindings.
            this.MessageItemSource = tempMessage;
            if (_pendingMessageID > 0)
            {
                // Runs only after the list is in place, because the lookup searches
                // MessageItemSource.
                NavigateToMessageByID(_pendingMessageID);
            }
        }

        public bool ListIsRefreshing
        {
            get { return _listIsRefreshing; }
            set { _listIsRefreshing = value; onPropChange("ListIsRefreshing"); }
        }

        /// <summary>
        /// GetMessageList is not awaited, so ListIsRefreshing goes back to false almost at once,
        /// before the reload completes.
        /// </summary>
        public Command RefreshCommand => _refreshCommand ?? (_refreshCommand =
            new Command(() =>
            {
                ListIsRefreshing = true;
                GetMessageList();
                ListIsRefreshing = false;
            }));
        public double BottomRowHeight { get; set; }
        public Thickness BottomSLPadding { get; set; }
    }
}
