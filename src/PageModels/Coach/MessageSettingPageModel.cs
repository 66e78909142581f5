/*
 * Backs a conversation settings screen: it holds the selected message thread and exposes bindable
 * flags and commands to star, archive, close, mute and leave the thread and to manage its
 * participants. Each server action picks the coach or public API client from App.CurrentAppMode
 * and sends SelectedMessage, so that message must be set before any command runs.
 * GetParticipantList loads the full recipient list and builds the filtered Participants collection
 * shown on screen. AddParticipant reloads that list and splits it into parent, player and staff
 * lists for the add-participant page. The star and archive toggles flip their flags only after a
 * non-null server result, while the lock flag calls the server from its own setter.
 */
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.ApplicationModel;
using Newtonsoft.Json;
using RalriVio.CoachApiCall.CoachEndpoints;
using RalriVio.Helpers;
using RalriVio.Pages.Coach;
using RalriVio.PublicApiCall;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using RalriVio.Models.APIModel;
using RalriVio.Enums;
using RalriVio.LanguageResource;
using System.Windows.Input;
using Microsoft.Maui.Controls;
using RalriVio.PageModels.Shared;

namespace RalriVio.PageModels.Coach
{
    /// <summary>
    /// View model for the message settings page, reporting property changes through onPropChange
    /// from the base class.
    /// </summary>
    public class MessageSettingPageModel : BasePageModel
    {
        #region Public Props

        /// <summary>
        /// Backing field for SelectedMessage, created on demand so that the API calls below always
        /// receive a non-null message.
        /// </summary>
        private UserMessage _selectedMessage;

        private GetRecipientAttachmentCountModel _recipientAttachmentCountModel;

        /// <summary>
        /// Attachment and recipient counts from the last GetRecipientAttachmentCount call. The
        /// getter creates an empty model on first read, so bindings never see null.
        /// </summary>
        public GetRecipientAttachmentCountModel RecipientAttachmentCountModel
        {
            get
            {
                if (_recipientAttachmentCountModel == null)
                {
                    _recipientAttachmentCountModel = new GetRecipientAttachmentCountModel();
                }
                return _recipientAttachmentCountModel;
            }
            set
            {
                this._recipientAttachmentCountModel = value;
                onPropChange("RecipientAttachmentCountModel");
            }
        }

        /// <summary>
        /// The thread every API call in this class acts on. The setter raises no change
        /// notification, so bindings read it only when they first evaluate it.
        /// </summary>
        public UserMessage SelectedMessage
        {
            get
            {
                if (_selectedMessage == null)
                    _selectedMessage = new UserMessage();
                return _selectedMessage;
            }
            set
            {
                _selectedMessage = value;
            }
        }

        /// <summary>
        /// Unfiltered recipients from the last successful GetParticipantList call. AddParticipant
        /// reads it after reloading, and it stays null until a load succeeds.
        /// </summary>
        private List<ComposeMessageUserModel> ParticipantCompleteList;

        /// <summary>
        /// Backing list for Participants. GetParticipantList adds cloned parent entries to it
        /// directly while it loops over a copy.
        /// </summary>
        private ObservableCollection<ComposeMessageUserModel> participants;

        private bool _isArchivedVisible;

        private bool _isNotify;

        private bool _isArchived;

        private bool _isStarred;

        private bool _isLock;

        private string _notificationImage;

        public ObservableCollection<ComposeMessageUserModel> Participants
        {
            get
            {
                return participants;
            }
            set
            {
                participants = value;
                onPropChange("Participants");
            }
        }

        public bool IsArchivedVisible
        {
            get
            {
                return _isArchivedVisible;
            }
            set
            {
                _isArchivedVisible = value;
                onPropChange("IsArchivedVisible");
            }
        }

        public bool IsNotify
        {
            get
            {
                return _isNotify;
            }
            set
            {
                _isNotify = value;
                onPropChange("IsNotify");
            }
        }

        public bool IsArchived
        {
            get
            {
                return _isArchived;
            }
            set
            {
                _isArchived = value;
                onPropChange("IsArchived");
            }
        }

        public bool IsStarred
        {
            get
            {
                return _isStarred;
            }
            set
            {
                _isStarred = value;
                onPropChange("IsStarred");
            }
        }

        /// <summary>
        /// Lock state of the thread, compared against SelectedMessage.IsClosed.
        /// </summary>
        public bool IsLock
        {
            get
            {
                return _isLock;
            }
            set
            {
                _isLock = value;
                // The server is called only when the new value differs from the message's stored
                // state. For example, if IsClosed is false, setting true calls ExecuteClosedApi
                // and setting false does not. ExecuteClosedApi is async void, so the setter
                // returns and raises its notification before the call finishes.
                if (SelectedMessage.IsClosed != _isLock)
                {
                    ExecuteClosedApi();
                }
                onPropChange("IsLock");
            }
        }

        public string NotificationImage
        {
            get
            {
                return _notificationImage;
            }
            set
            {
                _notificationImage = value;
                onPropChange("NotificationImage");
            }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Starts with notifications on and the black bell icon, which matches the mapping in
        /// ExecuteNotificationCommand, and with the thread shown as starred.
        /// </summary>
        public MessageSettingPageModel() : base(true)
        {
            NotificationImage = "bell_slash.png";
            NotificationImage = "blackbell.png";
            IsNotify = true;
            IsStarred = true;
        }

        #endregion

        #region API Methods.

        /// <summary>
        /// Fetches the thread's recipients and rebuilds Participants. The first entry's
        /// RecipientType decides the filter for the whole list. Any exception is logged and the
        /// loading indicator is hidden.
        /// </summary>
        public async Task GetParticipantList()
        {
            try
            {
                ShowLoading();
                object res = null;
                if (App.CurrentAppMode == AppMode.Coach)
                {
                    res = await NotificationApiCallCoach.Get().EditParticipantList(SelectedMessage);
                }
                else
                {
                    res = await MessengerApiCallPublic.Get().EditParticipantList(SelectedMessage);
                }
                if (res != null)
                {
                    // The response is converted to a string and deserialized, and the full list is
                    // kept for AddParticipant. Filtering then runs on a Clone of it.
                    this.ParticipantCompleteList = JsonConvert.DeserializeObject<List<ComposeMessageUserModel>>(CommonHelper.ConvertToString(res));
                    List<ComposeMessageUserModel> lstTemp = ParticipantCompleteList.Clone();

                    // An empty list leaves Participants unchanged.
                    if (lstTemp.Count > 0)
                    {
                        string recipientType = lstTemp[0].RecipientType;
                        // "parent" keeps entries with IsParentSelected, "player" and "staff" keep
                        // entries with IsSelected, and "player_parent" keeps entries with either
                        // flag. Any other type leaves Participants at its earlier value, which is
                        // null before the first load, and the copy made below then throws into the
                        // catch block.
                        if (CommonHelper.AreStringsEqual(recipientType, "parent"))
                        {
                            Participants = new ObservableCollection<ComposeMessageUserModel>(lstTemp.Where(o => o.IsParentSelected == true));
                        }
                        else if (CommonHelper.AreStringsEqual(recipientType, "player") || CommonHelper.AreStringsEqual(recipientType, "staff"))
                        {
                            Participants = new ObservableCollection<ComposeMessageUserModel>(lstTemp.Where(o => o.IsSelected == true));
                        }
                        else if (CommonHelper.AreStringsEqual(recipientType, "player_parent"))
                        {
                            Participants = new ObservableCollection<ComposeMessageUserModel>(lstTemp.Where(o => o.IsParentSelected == true || o.IsSelected == true));
                        }

                        // The loop runs over a copy because it adds cloned entries to the same
                        // collection, and changing a collection while enumerating it directly
                        // throws.
                        foreach (var p in new ObservableCollection<ComposeMessageUserModel>(Participants))
                        {
                            if (p.IsSelected == true && CommonHelper.AreStringsEqual(p.RecipientType, "staff"))
                            {
                                p.ResultType = Enums.ResultType.Staff;
                            }

                            if (p.IsSelected == true && CommonHelper.AreStringsEqual(p.RecipientType, "player"))
                            {
                                p.ResultType = Enums.ResultType.Student;
                            }

                            if (p.IsParentSelected == true && CommonHelper.AreStringsEqual(p.RecipientType, "parent"))
                            {
                                p.ResultType = Enums.ResultType.Parent;
                            }

                            if (p.IsSelected == true && CommonHelper.AreStringsEqual(p.RecipientType, "player_parent"))
                            {
                                p.ResultType = Enums.ResultType.Student;
                            }

                            // An entry with both flags set stays as the student and also gets a
                            // cloned parent entry. If ParentName is set, the name becomes "P (N)"
                            // for ParentName P and Name N. Otherwise the first non-empty guardian
                            // email is used with the name in parentheses and no space. If neither
                            // email is set, the name becomes "N/A (N)".
                            if (p.IsSelected == true && p.IsParentSelected == true)
                            {
                                ComposeMessageUserModel clonedParticipant = new ComposeMessageUserModel();
                                clonedParticipant = p.Clone();
                                if (string.IsNullOrEmpty(p.ParentName))
                                {
                                    if (!string.IsNullOrEmpty(p.Guardian_1_Email))
                                    {
                                        clonedParticipant.Name = p.Guardian_1_Email + "(" + p.Name + ")";
                                    }
                                    else if (!string.IsNullOrEmpty(p.Guardian_2_Email))
                                    {
                                        clonedParticipant.Name = p.Guardian_2_Email + "(" + p.Name + ")";
                                    }
                                    else
                                    {
                                        clonedParticipant.Name = "N/A (" + p.Name + ")";
                                    }
                                }
                                else
                                {
                                    clonedParticipant.Name = p.ParentName + " (" + p.Name + ")";
                                }
                                clonedParticipant.ResultType = Enums.ResultType.Parent;
                                participants.Add(clonedParticipant);
                            }
                        }

                        // In coach mode every participant gets a delete button except the current
                        // user, matched either by ID or by ParentId. In other modes delete is
                        // hidden for all.
                        if (App.CurrentAppMode == AppMode.Coach)
                        {
                            Participants.Where(o => o.ID != CommonHelper.ConvertToString((App.CurrentUser.UserGuid))
                                && o.ParentId != CommonHelper.ConvertToString((App.CurrentUser.UserGuid))).ToList().ForEach(o => o.IsDeleteVisible = true);
                        }
                        else
                        {
                            Participants.ToList().ForEach(o => o.IsDeleteVisible = false);
                        }
                    }
                }
                HideLoading();
            }
            catch (Exception ex)
            {
                HideLoading();
                App.GlobalLog(ex, "MessageSettingPageModel.GetParticipantList");
            }
        }

        /// <summary>
        /// Fetches recipient and attachment counts for the thread. On the main thread it stores the
        /// result, then either shows the server's message or raises ScreenDataEvent so the page can
        /// show its data.
        /// </summary>
        public async Task GetRecipientAttachmentCount()
        {
            try
            {
                ShowLoading();
                object res = null;
                if (App.CurrentAppMode == AppMode.Coach)
                {
                    var x = await NotificationApiCallCoach.Get().GetRecipientAttachmentCount(SelectedMessage);
                    res = x;
                }
                else
                {
                    var x = await MessengerApiCallPublic.Get().GetRecipientAttachmentCount(SelectedMessage);
                    res = x;
                }

                if (res != null)
                {
                    // This call is not awaited, so HideLoading below can run before the queued
                    // work executes.
                    MainThread.InvokeOnMainThreadAsync(() =>
                    {
                        RecipientAttachmentCountModel = JsonConvert.DeserializeObject<GetRecipientAttachmentCountModel>(CommonHelper.ConvertToString(res));
                        if(!string.IsNullOrEmpty(RecipientAttachmentCountModel.Message))
                        {
                            Alert(RecipientAttachmentCountModel.Message);
                        }
                        else
                        {
                            ScreenDataEvent();
                        }
                    });
                }
                HideLoading();
            }
            catch (Exception ex)
            {
              App.GlobalLog(ex, "MessageSettingPageModel.GetRecipientAttachmentCount");
                HideLoading();
            }
        }
        #endregion

        #region ADD participant Command

        /// <summary>
        /// Raised after counts load without a server message. The page subscribes to redraw its
        /// data.
        /// </summary>
        public delegate void ShowScreenData();
        public event ShowScreenData ScreenDataEvent;

		/// <summary>
		/// A new Command is created on each read of this property, unlike the cached commands
		/// below.
		/// </summary>
		public ICommand AddParticipantCommand
        {
            get { return new Command(AddParticipant); }
        }

        /// <summary>
        /// Reloads the recipient list, sets the App tab flags for the thread's recipient type and
        /// splits the recipients into parents, players and staff. These lists and the notification
        /// id go to the add-participant page. If the reload fails, ParticipantCompleteList may be
        /// null, and ToList then throws into the catch block.
        /// </summary>
        private async void AddParticipant(object obj)
        {
            try
            {
                if (!await IsInternetAvailableAsync())
                {
                    return;
                }
                await GetParticipantList();
                List<ComposeMessageUserModel> lstTemp = ParticipantCompleteList.ToList();
                if (lstTemp.Any())
                {
                    string recipientType = lstTemp[0].RecipientType;

                    List<ComposeMessageUserModel> Players = new List<ComposeMessageUserModel>();
                    List<ComposeMessageUserModel> Parents = new List<ComposeMessageUserModel>();
                    List<ComposeMessageUserModel> Staff = new List<ComposeMessageUserModel>();

                    // For staff threads every entry goes into Staff with both send flags cleared.
                    // IsChecked is copied from IsSelected only for entries whose Type is
                    // "Employee".
                    if (CommonHelper.AreStringsEqual(recipientType, "staff"))
                    {
                        App.ShowParentAndStudentTab = false;
                        App.ShowParentTab = false;
                        App.ShowStudentTab = false;
                        App.ShowStaffTab = true;
                        foreach (var p in lstTemp)
                        {
                            if (CommonHelper.AreStringsEqual(p.Type, "Employee"))
                            {
                                p.IsChecked = p.IsSelected;
                            }
                            p.isSendToParent = false;
                            p.IsSendToStudent = false;
                            Staff.Add(p);
                        }
                    }
                    else if (CommonHelper.AreStringsEqual(recipientType, "player"))
                    {
                        App.ShowParentAndStudentTab = false;
                        App.ShowParentTab = false;
                        App.ShowStudentTab = true;
                        App.ShowStaffTab = false;
                        foreach (var p in lstTemp)
                        {
                            if (p.ResultType == Enums.ResultType.Roster)
                            {
                                p.IsChecked = p.IsSelected;
                                p.IsParentSelected = false;
                                p.isSendToParent = false;
                                p.IsSendToStudent = true;
                                Players.Add(p);
                            }
                        }
                    }
                    else if (CommonHelper.AreStringsEqual(recipientType, "parent"))
                    {
                        App.ShowParentAndStudentTab = false;
                        App.ShowParentTab = true;
                        App.ShowStudentTab = false;
                        App.ShowStaffTab = false;
                        foreach (var p in lstTemp)
                        {
                            if (p.ResultType == Enums.ResultType.Roster)
                            {
                                p.IsChecked = p.IsParentSelected;
                                p.isSendToParent = true;
                                p.IsSendToStudent = false;
                                Parents.Add(p);
                            }
                        }
                    }
                    else if (CommonHelper.AreStringsEqual(recipientType, "player_parent"))
                    {
                        App.ShowParentAndStudentTab = true;
                        App.ShowParentTab = false;
                        App.ShowStudentTab = false;
                        App.ShowStaffTab = false;
                        List<ComposeMessageUserModel> lstTemp1 = lstTemp.Clone();
                        List<ComposeMessageUserModel> lstTemp2 = lstTemp.Clone();
                        foreach (var p in lstTemp1)
                        {
                            if (p.ResultType == Enums.ResultType.Roster)
                            {
                                p.IsChecked = p.IsSelected;
                                p.isSendToParent = false;
                                p.IsSendToStudent = true;
                                Players.Add(p);
                            }
                        }
                        foreach (var p in lstTemp2)
                        {
                            if (p.ResultType == Enums.ResultType.Roster)
                            {
                                p.IsChecked = p.IsParentSelected;
                                p.IsSendToStudent = false;
                                p.isSendToParent = true;
                                Parents.Add(p);
                            }
                        }
                    }

                    // The page is built for coach mode whatever the current mode is. Its argument
                    // order (Parents, Players, Staff, notification id) must match what the
                    // add-participant page model expects.
                    Page page = App.ViewFactory.CreatePageWithGrid(AppMode.Coach,
                      ".Coach.AddParticipantPageModel",
                      ".Coach.AddParticipantPage", true,
                      new object[] { Parents, Players, Staff, SelectedMessage.NotificationId });
                    await Push(page);
                }
            }
            catch (Exception ex)
            {
                HideLoading();
                App.GlobalLog(ex, "MessageSettingPageModel.AddParticipant");
            }
        }
        #endregion

        #region VIEW Participant Command

        public ICommand ViewParticipantCommand { get => new Command(ViewParticipant); }

        /// <summary>
        /// Opens the participants page for the same SelectedMessage instance after an internet
        /// check.
        /// </summary>
        private async void ViewParticipant(object obj)
        {
            try
            {
                if (!await IsInternetAvailableAsync())
                {
                    return;
                }
                await Navigation.PushAsync(new UpcomingWeekParticipantsPage { SelectedMessage = SelectedMessage });
            }
            catch (Exception ex)
            {
                HideLoading();
                App.GlobalLog(ex, "MessageSettingPageModel.ViewParticipant");
            }
        }

        #endregion

        #region Leave Group Command

        private ICommand _leaveGroupCommand;
        public ICommand LeaveGroupCommand
        {
            get
            {
                return _leaveGroupCommand ??= new Command(ExecuteLeaveGroupCommand);
            }
        }

        /// <summary>
        /// Asks for confirmation, then tells the server the user is leaving. On Android it waits 3
        /// seconds before hiding the loader. It then sets App.IsGroupLeave so other pages can
        /// react, and pops this page.
        /// </summary>
        private async void ExecuteLeaveGroupCommand()
        {
            try
            {
                var confirmResult = await Application.Current.MainPage.DisplayAlert(AppResources.Confirm,
                AppResources.AreYouSureYouWantToLeaveThisConversation, AppResources.Yes, AppResources.No);

                if (confirmResult)
                {
                    ShowLoading();
                    if (App.CurrentAppMode == AppMode.Coach)
                    {
                        // The returned task is not awaited, so the delay and navigation below do
                        // not wait for the server response.
                        NotificationApiCallCoach.Get().LeaveGroup(SelectedMessage);
                    }
                    else
                    {
                        MessengerApiCallPublic.Get().LeaveGroup(SelectedMessage);
                    }

                    if (Device.RuntimePlatform == Device.Android)
                    {
                        await Task.Delay(3000);
                    }
                    HideLoading();
                    App.IsGroupLeave = true;
                    await Application.Current.MainPage.Navigation.PopAsync();
                }
            }
            catch (Exception ex)
            {
                HideLoading();
                App.GlobalLog(ex, "MessageSettingPageModel.ExecuteLeaveGroupCommand");
            }
        }
        #endregion

        #region Starred Command

        private ICommand _starredCommand;
        public ICommand StarredCommand
        {
            get
            {
                return _starredCommand ??= new Command(ExecuteStarredCommand);
            }
        }

        /// <summary>
        /// Runs the star update on a worker thread, passing 0 as the update argument. The local and
        /// message star flags flip only if the server returns a non-null result.
        /// </summary>
        private async void ExecuteStarredCommand()
        {
            await Task.Run(async () =>
            {
                try
                {
                object res = null;
                    if (App.CurrentAppMode == AppMode.Coach)
                    {
                        res = await NotificationApiCallCoach.Get().UpdateMessageThread(SelectedMessage, 0);
                    }
                    else
                    {
                        res = await MessengerApiCallPublic.Get().UpdateMessageThread(SelectedMessage, 0);
                    }

                    if (res != null)
                    {
                        IsStarred = !IsStarred;
                        SelectedMessage.IsStarred = IsStarred;
                    }
                    HideLoading();
                }
                catch (Exception ex)
                {
                    App.GlobalLog(ex, "MessageSettingPageModel.ExecuteStarredCommand");
                    HideLoading();
                }
            });
        }
        #endregion

        #region closed Command

        /// <summary>
        /// Sends the lock change to the server, passing 1 as the update argument. The result is
        /// dynamic and must be boolean true for the success branch, so any other runtime type
        /// throws into the catch block.
        /// </summary>
        public async void ExecuteClosedApi()
        {
            try
            {
                ShowLoading();
                dynamic res = null;
                if (App.CurrentAppMode == AppMode.Coach)
                {
                    res = await NotificationApiCallCoach.Get().UpdateMessageThread(SelectedMessage, 1);
                }
                else
                {
                    res = await MessengerApiCallPublic.Get().UpdateMessageThread(SelectedMessage, 1);
                }
                if (res != null && res)
                {
                    // After success, the most recent MessageDetailsAndReplyPage on the navigation
                    // stack is found by type name. Its message's IsClosed is set to the current
                    // IsLock so that page reflects the change when it is shown again.
                    Page page = Navigation.NavigationStack.Where(x => CommonHelper.AreStringsEqual(x.GetType().Name, nameof(MessageDetailsAndReplyPage))).LastOrDefault();
                    if (page != null && page is MessageDetailsAndReplyPage messageDetailsAndReplyPage)
                    {
                        messageDetailsAndReplyPage.SelectedMessage.IsClosed = IsLock;
                    }
                }
                HideLoading();
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, "MessageSettingPageModel.ExecuteClosedApi");
                HideLoading();
            }
        }

        #endregion

        #region archive Command
        private ICommand _archiveCommand;
        public ICommand ArchiveCommand
        {
            get
            {
                return _archiveCommand ??= new Command(ExecuteArchiveCommand);
            }
        }

        /// <summary>
        /// Sends the archive update, passing 2 as the update argument. IsArchived and
        /// SelectedMessage.IsArchived flip together only when the server returns a non-null result.
        /// </summary>
        private async void ExecuteArchiveCommand()
        {
            try
            {
                object res = null;
                if (App.CurrentAppMode == AppMode.Coach)
                {
                    res = await NotificationApiCallCoach.Get().UpdateMessageThread(SelectedMessage, 2);
                }
                else
                {
                    res = await MessengerApiCallPublic.Get().UpdateMessageThread(SelectedMessage, 2);
                }

                if (res != null)
                {
                    IsArchived = !IsArchived;
                    SelectedMessage.IsArchived = IsArchived;
                }
            }
            catch (Exception ex)
            {
                HideLoading();
                App.GlobalLog(ex, "MessageSettingPageModel.ExecuteArchiveCommand");
            }
        }
        #endregion

        #region Notification Command

        private ICommand _notificationCommand;
        public ICommand NotificationCommand
        {
            get
            {
                return _notificationCommand ??= new Command(ExecuteNotificationCommand);
            }
        }

        /// <summary>
        /// Toggles notifications locally with no server call and swaps the bell icon: blackbell.png
        /// when on and bell_slash.png when off.
        /// </summary>
        private void ExecuteNotificationCommand()
        {
            IsNotify = !IsNotify;
            NotificationImage = IsNotify ? "blackbell.png" : "bell_slash.png";
        }
        #endregion
    }
}
