using System.Collections.ObjectModel;
using System.Linq;
using AppResource = RalriVio.LanguageResource.AppResources;
using CommunityToolkit.Mvvm.Input;
using System.Collections.Generic;
using System;
using System.Threading.Tasks;
using RalriVio.Models;
using RalriVio.Models.APIModel;
using Microsoft.Maui.Controls;
using Microsoft.AppCenter.Crashes;
using RalriVio.PageModels.Shared;
using RalriVio.PublicApiCall;
using RalriVio.Helpers;
using RalriVio.Pages.Parent;
using CommunityToolkit.Mvvm.Messaging;

namespace RalriVio.PageModels.Parent
{
    /// <summary>
    /// Alert list for a parent. Edit mode lets the user check alerts and mark them read, unread or
    /// deleted. Tapping an alert marks it read and opens the page for its type.
    /// </summary>
    public class AlertPageModel : BasePageModel
    {
        #region Class Fields
        private bool _visibilityEditMessage;
        private bool _visibility3Buttons;
        private int _ToggleEditHeight;
        private bool _visibilityEditCheckBox;
        private int _visibilityCheckBoxColumn;
        private Command _cancelButton;
        private Command _ToggleEditMode;
        private bool _visisbilityCheckAllBox;
        private bool _visibilityCancelButton;
        private Command _selectedAlert;
        private bool _selectAllCheckBox;
        private AlertDetail _selectedItemTapped;
        private bool _toggleEditVisible;
        private Command _EditCommands;
        private ObservableCollection<AlertDetail> _alertItemSource;
        private List<NotificationMini> _originalList;
        private bool _listIsRefreshing;
        private Command _refreshCommand;
        #endregion

        #region Object
        /// <summary>
        /// The base is given true here, while the detail pages pass false.
        /// </summary>
        public AlertPageModel() : base(true)
        {
            init(Guid.Empty);
        }

        /// <summary>
        /// An empty id skips init altogether, so title, list and layout values stay at their
        /// defaults. Use the parameterless constructor for a plain list.
        /// </summary>
        public AlertPageModel(Guid PendingGameID) : base(true)
        {
            if (!CommonHelper.IsGuidEmpty(PendingGameID))
            {
                init(PendingGameID);
            }
        }

        private void init(Guid PendingGameID)
        {
            IsNotRootPage = false;
            PageTitle = AppResource.Alerts;
            // Not awaited, so the layout values below are set before the list arrives. If the
            // fetch fails, AlertItemSource is still set to an empty collection.
            GetAlertList(PendingGameID);
            VisibilityEditAlert = true;
            Visibility3Buttons = false;
            ToggleEditHeight = 0;
            VisibilityEditCheckBox = false;
            // The checkbox column is 20 outside edit mode and 40 inside it. ToggleEdit swaps
            // between the two.
            VisibilityCheckBoxColumn = 20;
            VisisbilityCheckAllBox = false;
            VisibilityCancelButton = false;
            ToggleEditVisible = false;
            BottomRowHeight = App.IsIphoneXOrAbove ? 60 : 50;
            BottomSLPadding = App.IsIphoneXOrAbove ? new Thickness(0, 0, 0, 10) : new Thickness(0, 0, 0, 0);
        }
        #endregion

        #region Properties
        public bool VisibilityEditAlert
        {
            set
            {
                _visibilityEditMessage = value;
                onPropChange(nameof(VisibilityEditAlert));
            }
            get { return _visibilityEditMessage; }
        }

        public bool Visibility3Buttons
        {
            set
            {
                _visibility3Buttons = value;
                onPropChange(nameof(Visibility3Buttons));
            }
            get { return _visibility3Buttons; }
        }

        public bool VisibilityEditCheckBox
        {
            set
            {
                _visibilityEditCheckBox = value;
                onPropChange(nameof(VisibilityEditCheckBox));
            }
            get { return _visibilityEditCheckBox; }
        }

        public int VisibilityCheckBoxColumn
        {
            set
            {
                _visibilityCheckBoxColumn = value;
                onPropChange(nameof(VisibilityCheckBoxColumn));
            }
            get { return _visibilityCheckBoxColumn; }
        }

        public int ToggleEditHeight
        {
            set
            {
                _ToggleEditHeight = value;
                onPropChange(nameof(ToggleEditHeight));
            }
            get { return _ToggleEditHeight; }
        }

        public bool VisisbilityCheckAllBox
        {
            set
            {
                _visisbilityCheckAllBox = value;
                onPropChange(nameof(VisisbilityCheckAllBox));
            }
            get { return _visisbilityCheckAllBox; }
        }

        public bool VisibilityCancelButton
        {
            set
            {
                _visibilityCancelButton = value;
                onPropChange(nameof(VisibilityCancelButton));
            }
            get { return _visibilityCancelButton; }
        }

        /// <summary>
        /// Setting this overwrites every row's checkbox. The list must be loaded first, because a
        /// null AlertItemSource throws here.
        /// </summary>
        public bool SelectAllCheckBox
        {
            set
            {
                _selectAllCheckBox = value;
                foreach (var item in AlertItemSource)
                    item.IndividualCheckBoxItem = value;
                onPropChange(nameof(SelectAllCheckBox));
            }
            get
            {
                return _selectAllCheckBox;
            }
        }

        private async Task NavigateToGameByID(Guid ID)
        {
            try
            {
                // A null list gives null rather than 0, so it passes this guard and then throws in
                // Where. The catch below logs that case.
                if (AlertItemSource?.Count == 0)
                {
                    return;
                }
                var itemSource = AlertItemSource.Where(item => item.GameId == ID);
                if (itemSource == null)
                {
                    return;
                }
                if (itemSource.ToList().Count() > 0)
                {
                    await GetSelectedAlertItem(itemSource.First());
                }
                // The pending id and the notification flag are cleared even when no alert matches.
                // A stale id is then not retried on the next load.
                App.PendingGameIDTapped = Guid.Empty;
                App.isProcessingOnNotifOpened = false;
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.ALERT_PAGE_MODEL + NewRelicConstant.DOT + NewRelicConstant.NAVIGATE_TO_GAME_BY_ID);
            }
        }

        /// <summary>
        /// Setting the tapped item runs SelectedAlert at once, which marks the alert read and
        /// navigates. Assigning it from code has the same side effects.
        /// </summary>
        public AlertDetail SelectedItemTapped
        {
            set
            {
                _selectedItemTapped = value;
                SelectedAlert.Execute(_selectedItemTapped);
                onPropChange(nameof(SelectedItemTapped));
            }
            get
            {
                return _selectedItemTapped;
            }
        }

        public Command ToggleEditMode =>
                _ToggleEditMode ??
                (_ToggleEditMode = new Command(() =>
                {
                    ToggleEdit();
                }));

        public Command CancelButton =>
                _cancelButton ??
                (_cancelButton = new Command(() =>
                {
                    ToggleEdit();
                }));

        /// <summary>
        /// The task from GetSelectedAlertItem is not awaited, so the command returns before
        /// navigation finishes.
        /// </summary>
        public Command SelectedAlert =>
                _selectedAlert ??
                (_selectedAlert = new Command((e) =>
                {
                    GetSelectedAlertItem((AlertDetail)e);
                }));

        /// <summary>
        /// Marks the alert read on the server, status 1, before loading details. It returns early
        /// and changes nothing when offline.
        /// </summary>
        private async Task GetSelectedAlertItem(AlertDetail s)
        {
            if (!await IsInternetAvailableAsync())
            {
                return;
            }

            s.IsNew = false;
            await UpdateMessageStatus(new List<UpdateStatusInfo> { new UpdateStatusInfo { ParentID = App.CurrentUser.UserGuid,Status=1, NotifID = s.NotifID, MainItemID= 0, IsMessage=false } });

            ShowLoading();
            // Types 1 to 5 open game details, 14 and 15 open practice details, and 29 opens an
            // announcement. Any other type is marked read and opens nothing, and the loading
            // indicator shown above stays up.
            switch (s.TypeID)
            {
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                    var details = await EventApiCallPublic.Get().GetAlertGameDetailByID(CommonHelper.ConvertToString(s.GameId), s.historyID);
                    HideLoading();
                    if (details == null)
                    {
                        Alert(AppResource.ErrorWhileLoadingGameInfo);
                        return;
                    }

                    // A zero ID in the response is taken as a schedule set to private, not as an
                    // error.
                    if (details.ID == 0)
                    {
                        Alert(AppResource.TheScheduleHasBeenSetToPrivate);
                        return;
                    }

                    // Title text decides the event flag, and the check is case-sensitive.
                    var isEvent = s.Title.Contains("Event");
                    var showNewUi = App.Settings.GetShowNewUI();
                    await Push(".Parent.AlertDetailPageModel", true, new object[] { details, s.TypeID, isEvent, null, false, false });
                    break;
                case 14:
                case 15:
                    var res = await EventApiCallPublic.Get().GetAlertPracticeDetailByID(CommonHelper.ConvertToString(s.GameId), s.historyID);
                    HideLoading();
                    if(res == null)
                    {
                        Alert(AppResource.ErrorWhileLoadingPracticeInfo);
                        return;
                    }
                    await Push(".Parent.AlertPracticeDetailPageModel", true, new object[] { res, null, false });
                    break;
                case 29:
                    var userMessage = new UserMessage();
                    userMessage.NotificationId = s.NotifID;
                    // For an announcement there is no real sender, so a value from Constants is
                    // used as SenderID.
                    userMessage.SenderID = Constants.StringGUID();
                    userMessage.Subject = s.Title;
                    userMessage.IsAnnounced = true;
                    userMessage.IsMessengerV2 = false;

                    await Navigation.PushAsync(new MessageDetailsAndReplyPage
                    {
                        SelectedMessage = userMessage,
                        IsSentClicked = false
                    });
                    break;

            }
        }

        public bool ToggleEditVisible
        {
            set
            {
                _toggleEditVisible = value;
                onPropChange(nameof(ToggleEditVisible));
            }
            get { return _toggleEditVisible; }
        }

        /// <summary>
        /// Each call flips every edit-mode flag, so the flags stay in step only when they start
        /// from the state init sets. It also clears all checkboxes.
        /// </summary>
        public void ToggleEdit()
        {
            Visibility3Buttons = !Visibility3Buttons;
            VisibilityEditAlert = !VisibilityEditAlert;
            VisibilityEditCheckBox = !VisibilityEditCheckBox;
            VisisbilityCheckAllBox = !VisisbilityCheckAllBox;
            VisibilityCancelButton = !VisibilityCancelButton;
            ToggleEditVisible = !ToggleEditVisible;
            // The toolbar height is 80 on iOS and 50 elsewhere when shown, and 0 when hidden.
            ToggleEditHeight = ToggleEditHeight == (App.isIOS ? 80 : 50) ? 0 : (App.isIOS ? 80 : 50);
            VisibilityCheckBoxColumn = VisibilityCheckBoxColumn == 40 ? 20 : 40;
            foreach (var item in AlertItemSource)
                item.IndividualCheckBoxItem = false;
            SelectAllCheckBox = false;
        }

        /// <summary>
        /// The parameter is a string: "MarkRead", "MarkUnread" or "Delete". Status codes sent are 1
        /// for read, 2 for unread and 3 for deleted. Any other value, or no checked item, sends
        /// nothing and leaves edit mode on.
        /// </summary>
        public Command EditCommands =>
                _EditCommands ??
                (_EditCommands = new Command(async e =>
                    {
                        try
                        {
                            var type = CommonHelper.ConvertToString(e);
                            var statusList = new List<UpdateStatusInfo>();
                            switch (type)
                            {
                                case "MarkRead":
                                    foreach (var item in AlertItemSource)
                                    {
                                        if (item.IndividualCheckBoxItem)
                                        {
                                            item.IsNew = false;
                                            statusList.Add(new UpdateStatusInfo { ParentID = App.CurrentUser.UserGuid,Status=1, NotifID = item.NotifID, MainItemID = 0, IsMessage = false });
                                        }
                                    }
                                    break;
                                case "MarkUnread":
                                    foreach (var item in AlertItemSource)
                                    {
                                        if (item.IndividualCheckBoxItem)
                                        {
                                            item.IsNew = true;
                                            statusList.Add(new UpdateStatusInfo { ParentID = App.CurrentUser.UserGuid, Status = 2, NotifID = item.NotifID, MainItemID = 0, IsMessage = false });
                                        }
                                    }
                                    break;
                                case "Delete":
                                    var confirmation = await Confirm(AppResource.PleaseConfirmYouWouldLikeToDeleteSelectedAlerts, AppResource.Confirmation, AppResource.Confirm, AppResource.Cancel);
                                    if (!confirmation)
                                    {
                                        return;
                                    }
                                    // Checked items are copied to a list first, because removing
                                    // them while looping over the ObservableCollection would
                                    // throw.
                                    var notifList = new List<AlertDetail>();
                                    foreach (AlertDetail item in AlertItemSource)
                                        if (item.IndividualCheckBoxItem)
                                            notifList.Add(item);

                                    foreach (var item in notifList)
                                    {
                                        statusList.Add(new UpdateStatusInfo { ParentID = App.CurrentUser.UserGuid, Status = 3, NotifID = item.NotifID, MainItemID = 0, IsMessage = false });
                                        // Rows are removed before the server call. If that call
                                        // fails, it is only logged and the rows stay hidden until
                                        // the next refresh.
                                        AlertItemSource.Remove(item);
                                    }
                                    break;
                                default:
                                    break;
                            }
                            // Leaving edit mode and refreshing the badge count happen only when at
                            // least one item was sent.
                            if (statusList.Count != 0)
                            {
                                await UpdateMessageStatus(statusList);
                                ToggleEdit();
                                GetNotifCount();
                                statusList = null;
                            }
                           
                        }
                        catch(Exception ex)
                        {
                            App.GlobalLog(ex, NewRelicConstant.ALERT_PAGE_MODEL + NewRelicConstant.DOT + NewRelicConstant.EDIT_COMMANDS);
                        }
                        

                    })
            );

        public ObservableCollection<AlertDetail> AlertItemSource
        {
            get
            {
                return _alertItemSource;
            }
            set
            {
                _alertItemSource = value;
                onPropChange(nameof(AlertItemSource));
            }
        }

        /// <summary>
        /// Fetches up to 500 notifications in one call. When offline, the list and any pending
        /// navigation are left as they are.
        /// </summary>
        public async Task GetAlertList(Guid _pendingGameID)
        {
            if (!await IsInternetAvailableAsync())
            {
                return;
            }
            ObservableCollection<AlertDetail> tempAlert = new ObservableCollection<AlertDetail>();
            try
            {
                _originalList = new List<NotificationMini>();
                ShowLoading();
                _originalList = await AccountApiCallPublic.Get().GetNotificationsByParentID(false, 0, 500);
                HideLoading();
                if (_originalList != null)
                {
                    foreach (var item in _originalList)
                    {
                        tempAlert.Add(new AlertDetail
                        {
                            GameId = item.RecordID,
                            NotifID = item.ID,
                            Title = item.Title,
                            Details = item.Details,
                            Date = item.DateCreated,
                            IsNew = !item.IsRead,
                            From = item.CreatedByUser,
                            TypeID = item.TypeID,
                            historyID = item.historyID
                        });
                    }
                }
                
            }
            catch(Exception ex)
            {
                Crashes.TrackError(ex);
                App.GlobalLog(ex, NewRelicConstant.ALERT_PAGE_MODEL + NewRelicConstant.DOT + NewRelicConstant.GET_ALERT_LIST);
            }
            // A failed or null fetch still replaces the list, with an empty one.
            AlertItemSource = tempAlert;
            if (_pendingGameID == Guid.Empty)
                return;
            // Not awaited. NavigateToGameByID catches and logs its own errors.
            NavigateToGameByID(_pendingGameID);
        }

        public bool ListIsRefreshing
        {
            get => _listIsRefreshing;
            set
            {
                _listIsRefreshing = value;
                onPropChange(nameof(ListIsRefreshing));
            }
        }

        /// <summary>
        /// GetAlertList is not awaited, so the refresh flag is cleared before the fetch finishes.
        /// </summary>
        public Command RefreshCommand =>
            _refreshCommand ?? (_refreshCommand = new Command(() =>
           {
               ListIsRefreshing = true;
               GetAlertList(Guid.Empty);
               ListIsRefreshing = false;
           }));

        /// <summary>
        /// Offline or failed updates are dropped. Local IsNew changes already made are not
        /// reverted.
        /// </summary>
        private async Task UpdateMessageStatus(List<UpdateStatusInfo> list)
        {
            try
            {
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
                App.GlobalLog(ex, NewRelicConstant.ALERT_PAGE_MODEL + NewRelicConstant.DOT + NewRelicConstant.UPDATE_MESSAGE_STATUS);
            }
        }

        public double BottomRowHeight { get; set; }
        public Thickness BottomSLPadding { get; set; }
        #endregion
    }
}
