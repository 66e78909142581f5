/*
 * Drives a coach inbox with three tabs (messages, alerts and sent), each shown as a child view
 * bound to its own page model. The constructor builds all three views, caches them in _viewList by
 * key, and picks the starting tab from the app-wide App.Inbox_SelectedPage. ImageSelectedCMD
 * updates that value on every tab change. Each tab sets its icons, label colours, compose flag and
 * sub-header flag together, so the header matches SelectedView. The compose and edit commands
 * forward to whichever child model is bound to SelectedView, and the child models send their
 * edit-button text back through a callback.
 */
using RalriVio.Helpers;
using RalriVio.Pages.Coach;
using i18n = RalriVio.LanguageResource.AppResources;

namespace RalriVio.PageModels.Coach
{
    /// <summary>
    /// Every bindable setter stores the value and calls onPropChange on each assignment.
    /// </summary>
    public class SportMsgPageModel : Shared.BasePageModel
    {
        #region Master SportMsgPage RadioButtons
        /// <summary>
        /// Icon fields start with the unselected images; the branch for a tab swaps in its selected
        /// image.
        /// </summary>
        private string _selectedMsgIcon = "default_inbox.png";
        private string _selectedAlertIcon = "default_alert.png";
        private string _selectedSentIcon = "default_sent.png";
        private bool _showSentTab;
        /// <summary>
        /// Blue marks the label of the active tab and gray marks the others.
        /// </summary>
        private Color blue = AppColors.BLUE_COLOR;
        private Color gray = AppColors.GRAY_COLOR;
        #endregion

        #region Rotator Views
        /// <summary>
        /// Keys are MessagePage, AlertPage and SentPage. When the user switches to alerts through
        /// ImageSelectedCMD, a newly built view is shown instead of the cached AlertPage entry.
        /// </summary>
        public Dictionary<string, ContentView> _viewList;
        private View _selectedView;
        #endregion

        // Commands
        private Command _imageSelectedCMD;
        private Color _msgTextColor;
        private Color _alertTextColor;
        private Color _sentTextColor;
        private Command _composeCMD;
        private Command _toggleEditCMD;
        /// <summary>
        /// Text of the header edit button, copied from whichever child model last changed it.
        /// </summary>
        private string _toggleEditTextMaster = i18n.Edit;
        private bool _showCompose;
        private bool _showSubHeader = true;
        private Command _healthMsgCMD;

        public SportMsgPageModel():base(true)
        {
            ShowSentTab = true;
            IsNotRootPage = false;
            ShowTitle = false;
            ShowLogo = true;
            _viewList = new Dictionary<string, ContentView>();
            InboxNonMessagePage pageAlert = new Pages.Coach.InboxNonMessagePage();
            var alertPageModel = new InboxNonMessagePageModel();
            // The child calls this callback to copy its own ToggleEditText to the header, so the
            // button label stays in step when the child toggles edit mode by itself.
            alertPageModel.UpdateToggleEdittextMaster = () => { ToggleEditTextMaster = alertPageModel.ToggleEditText; };
            pageAlert.BindingContext = alertPageModel;

            InboxMessagePage pageMessage = new InboxMessagePage();
            var msgPageModel = new InboxMessagePageModel();
            msgPageModel.UpdateToggleEdittextMaster =()=> { ToggleEditTextMaster = msgPageModel.ToggleEditText; };
            pageMessage.BindingContext = msgPageModel;

            SentMessagePage sentPage = new SentMessagePage();
            SentMessagePageModel sentmsgPageModel = new SentMessagePageModel();
            // Started without awaiting, so the constructor goes on while the count request runs.
            GetMessagesCount();
            sentPage.BindingContext = sentmsgPageModel;

            _viewList.Add("MessagePage", pageMessage);
            _viewList.Add("AlertPage", pageAlert);
            _viewList.Add("SentPage", sentPage);
            // App.Inbox_SelectedPage lives on the app, so a new instance reopens on the last tab
            // used; a value other than 0, 1 or 2 leaves SelectedView null and the label colours
            // unset.
            switch (App.Inbox_SelectedPage)
            {
                case 0:
                    SelectedView = _viewList["MessagePage"];
                    App.Inbox_SelectedPage = 0;
                    // Cases 0 and 1 leave SelectedSentIcon alone because a new instance still
                    // holds its unselected default.
                    SelectedMsgIcon = "selected_inbox.png";
                    SelectedAlertIcon = "default_alert.png";
                    MsgTextColor = blue;
                    AlertTextColor = gray;
                    SentTextColor = gray;
                    ShowCompose = true;
                    break;
                case 1:
                    SelectedView = _viewList["AlertPage"];
                    App.Inbox_SelectedPage = 1;
                    SelectedMsgIcon = "default_inbox.png";
                    SelectedAlertIcon = "selected_alert.png";
                    MsgTextColor = gray;
                    AlertTextColor = blue;
                    SentTextColor = gray;
                    ShowCompose = false;
                    break;
                case 2:
                    SelectedView = _viewList["SentPage"];
                    App.Inbox_SelectedPage = 2;
                    SelectedMsgIcon = "default_inbox.png";
                    SelectedAlertIcon = "default_alert.png";
                    SelectedSentIcon = "selected_sent.png";
                    MsgTextColor = gray;
                    AlertTextColor = gray;
                    SentTextColor = blue;
                    ShowCompose = false;
                    break;
            }
        }

        #region Bindable Property

        public bool ShowSentTab
        {
            get
            {
                return _showSentTab;
            }
            set
            {
                _showSentTab = value;
                onPropChange();
            }
        }

        public View SelectedView
        {
            get => _selectedView;
            set
            {
                _selectedView = value;
                onPropChange();
            }
        }
        #endregion

        #region Commands
        public Command ImageSelectedCMD
        {
            get => _imageSelectedCMD ?? (_imageSelectedCMD = new Command(async (e) =>
            {
                bool connected = await IsInternetAvailableAsync();
                if (!connected) { return; }

                // The parameter is turned into a string and matched against Messages, Alerts and
                // Sent, and any other text changes nothing. When offline, no tab switches.
                switch (CommonHelper.ConvertToString(e))
                {
                    case "Messages":
                        // Tapping the tab that is already active returns early, so the current
                        // view and header state are kept.
                        if (App.Inbox_SelectedPage == (int)InboxOSMessagePages.Messages)
                            return;
                        App.Inbox_SelectedPage = (int)InboxOSMessagePages.Messages;
                        SelectedMsgIcon = "selected_inbox.png";
                        SelectedAlertIcon = "default_alert.png";
                        SelectedSentIcon = "default_sent.png";
                        MsgTextColor = blue;
                        AlertTextColor = SentTextColor = gray;
                        ShowCompose = true;
                        // The sub-header shows on the messages and alerts tabs and is hidden only
                        // on sent.
                        ShowSubHeader = true;
                        SelectedView = _viewList["MessagePage"];
                        break;
                    case "Alerts":
                        if (App.Inbox_SelectedPage == (int)InboxOSMessagePages.Alerts)
                            return;
                        App.Inbox_SelectedPage = (int)InboxOSMessagePages.Alerts;
                        SelectedMsgIcon = "default_inbox.png";
                        SelectedAlertIcon = "selected_alert.png";
                        SelectedSentIcon = "default_sent.png";
                        MsgTextColor = SentTextColor = gray;
                        AlertTextColor = blue;
                        ShowCompose = false;
                        ShowSubHeader = true;

                        // Every switch to alerts builds a new view and model, so the alert list is
                        // loaded again. The new model gets the same edit-text callback as in the
                        // constructor.
                        InboxNonMessagePage pageAlert = new Pages.Coach.InboxNonMessagePage();

                        var alertPageModel = new InboxNonMessagePageModel();
                        alertPageModel.UpdateToggleEdittextMaster = () => { ToggleEditTextMaster = alertPageModel.ToggleEditText; };

                        pageAlert.BindingContext = alertPageModel;

                        SelectedView = pageAlert;

                        break;
                    case "Sent":
                        if (App.Inbox_SelectedPage == (int)InboxOSMessagePages.Sent)
                            return;
                        App.Inbox_SelectedPage = (int)InboxOSMessagePages.Sent;
                        SelectedMsgIcon = "default_inbox.png";
                        SelectedAlertIcon = "default_alert.png";
                        SelectedSentIcon = "selected_sent.png";
                        MsgTextColor = gray;
                        AlertTextColor = gray;
                        SentTextColor = blue;
                        ShowCompose = false;
                        ShowSubHeader = false;
                        SelectedView = _viewList["SentPage"];
                        break;
                }
            }));
        }

        
        public string SelectedMsgIcon
        {
            get => _selectedMsgIcon;
            set
            {
                _selectedMsgIcon = value;
                onPropChange();
            }
        }

        public string SelectedAlertIcon
        {
            get => _selectedAlertIcon;
            set
            {
                _selectedAlertIcon = value;
                onPropChange();
            }
        }
        public string SelectedSentIcon
        {
            get => _selectedSentIcon;
            set
            {
                _selectedSentIcon = value;
                onPropChange();
            }
        }

        public Color MsgTextColor
        {
            get => _msgTextColor;
            set
            {
                _msgTextColor = value;
                onPropChange();
            }
        }
        public Color AlertTextColor
        {
            get => _alertTextColor;
            set
            {
                _alertTextColor = value;
                onPropChange();
            }
        }
        public Color SentTextColor
        {
            get => _sentTextColor;
            set
            {
                _sentTextColor = value;
                onPropChange();
            }
        }

        public Command ComposeCMD
        {
            get => _composeCMD ?? (_composeCMD = new Command(() =>
            {
                if (App.Inbox_SelectedPage == (int)InboxOSMessagePages.Alerts)
                    return;
                // Outside the alerts tab, compose is handed to the messages model's own compose
                // command, with this model as the parameter.
                var inbox = (SelectedView.BindingContext as InboxMessagePageModel);
                inbox.ComposeMessageCommand.Execute(this);
            }));
        }

        public Command ToggleEditCMD
        {
            get => _toggleEditCMD ?? (_toggleEditCMD = new Command(() =>
            {
                // Edit mode belongs to the active child, which is the messages model on the
                // messages tab and the alerts model otherwise; after toggling, its new button text
                // is copied to the header.
                if (App.Inbox_SelectedPage == (int)InboxOSMessagePages.Messages)
                {
                    var msg = (SelectedView.BindingContext as InboxMessagePageModel);
                    msg.ToggleEdit.Execute(this);
                    ToggleEditTextMaster = msg.ToggleEditText;
                }
                else
                {
                    var alert = (SelectedView.BindingContext as InboxNonMessagePageModel);
                    alert.ToggleEdit.Execute(this);
                    ToggleEditTextMaster = alert.ToggleEditText;
                }
            }));
        }

        public string ToggleEditTextMaster
        {
            get => _toggleEditTextMaster;
            set
            {
                _toggleEditTextMaster = value;
                onPropChange();
            }
        }

        public bool ShowCompose
        {
            get
            {
                return _showCompose;
            }
            set
            {
                _showCompose = value;
                onPropChange();
            }
        }

        public bool ShowSubHeader
        {
            get
            {
                return _showSubHeader;
            }
            set
            {
                _showSubHeader = value;
                onPropChange();
            }
        }
        public Command HealthMsgCMD
        {
            get => _healthMsgCMD ?? (_healthMsgCMD = new Command(async () =>
            {
                // Users without health messenger access get an alert and stay on this page; the
                // alert is not awaited, so the command ends at once.
                if (!App.CurrentUser.AllowHealthMessenger)
                {
                    AlertAsync(i18n.YouCurrentlyDontHaveAccessToHealthMessenger);
                    return;
                }
                // Replaces the coach main page with the health messenger page.
                App.SwitchCoachMainPage(Enums.CoachPageType.HealthMsg);
            }));
        }

        #endregion
        public async Task GetMessagesCount()
        {
            try
            {
                // Offline, it returns without calling the server; failures are logged under this
                // method's name and never reach the caller.
                bool connected = await IsInternetAvailableAsync();
                if (!connected) { return; }
                var count = await CoachApiCall.CoachEndpoints.NotificationApiCallCoach.Get().GetMessageCounts();
            }
            catch (Exception e)
            {
                App.GlobalLog(e, nameof(SportMsgPageModel) + "." + nameof(GetMessagesCount));
            }
        }
    }
}
