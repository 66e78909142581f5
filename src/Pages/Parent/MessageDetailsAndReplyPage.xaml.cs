using RalriVio.Helpers;
using System;
using System.ComponentModel;
using System.Linq;
using Microsoft.Maui.Controls;
using RalriVio.Models.APIModel;
using RalriVio.PageModels.Parent;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using System.Web;


namespace RalriVio.Pages.Parent;

public partial class MessageDetailsAndReplyPage : ContentPage
{
    #region Properties

    private double mainViewHeight = 0;
    private double editorViewHeight = 0;
    int Thickness = 0;
    private UserMessage _selectedMessage;
    private const int DELAY = 1500;

    public UserMessage SelectedMessage
    {
        get
        {
            _selectedMessage ??= new UserMessage();
            return _selectedMessage;
        }

        set
        {
            _selectedMessage = value;
        }
    }

    public bool IsSentClicked;

    protected MessageDetailsAndReplyViewModel ViewModel => (MessageDetailsAndReplyViewModel)BindingContext;

    #endregion

    #region Method

    public MessageDetailsAndReplyPage()
	{
        InitializeComponent();
        BindingContext = new MessageDetailsAndReplyViewModel();
        isPageAppeared = true;
    }

    private void EditorViewSection_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName.AreStringsEqual("Height"))
        {
            if (EditorViewSection.Height > 0)
            {
                editorViewHeight = EditorViewSection.Height;
            }
        }
    }

    private void MainGridSection_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName.AreStringsEqual("Height"))
        {
            // Only the first positive height is taken, so later layout passes do not resize the
            // list.
            if (MainGridSection.Height > 0 && mainViewHeight == 0)
            {
                mainViewHeight = MainGridSection.Height - 60;
                // If the editor has not reported a height yet, 80 is used in its place.
                if (editorViewHeight < 1)
                {
                    editorViewHeight = 80;
                }
                // Worked example: a main grid 700 high gives 640; with the editor at 80 the list
                // is asked for 560. The list's height is set only once, because mainViewHeight
                // stops being zero after the first run.
                MessageDeatilList.HeightRequest = mainViewHeight - editorViewHeight;
            }
        }
    }
    
    protected bool isPageAppeared;

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        ViewModel.IsScreenShowing = true;
        // The flag is set only in the constructor and cleared below, so events are subscribed and
        // the header is set up once per page. Returning from a pushed page skips this block.
        if (isPageAppeared)
        {
            #region Subscribe Event

            ViewModel.ScrollEvent += ViewModel_ScrollEvent;
            ViewModel.AddOrRemoveHeight += ViewModel_AddOrRemoveHeight;

            #endregion

            if (SelectedMessage != null)
            {
                ViewModel.SelectedMessage = SelectedMessage;
            }
            if (SelectedMessage.IsGroupMessage)
            {
                TitleIcon.Source = "multi_users_white.png";
            }
            else
            {
                TitleIcon.Source = "user_white_icon.png";
            }
            // Announcements take priority over the group/user icon, and replying is never shown
            // for them, even when two-way talk is enabled.
            if (SelectedMessage.IsAnnounced)
            {
                TitleIcon.Source = "horn_white.png";
                SendMessageControl.IsVisible = false;
            }
            else if (SelectedMessage.IsTwoWayCommunicationEnabled)
            {
                SendMessageControl.IsVisible = true;
            }
            else
            {
                SendMessageControl.IsVisible = false;
            }
            // A closed thread hides replying whatever the earlier checks decided.
            if (SelectedMessage.IsClosed)
            {
                SendMessageControl.IsVisible = false;
                NotReplyLabel.IsVisible = true;
            }
            MoreOptionButton.IsVisible = SelectedMessage.IsMessengerV2;
            isPageAppeared = false;
            App.isProcessingOnNotifOpened = false;
        }
        // The polling loop is restarted on every appearance, since leaving for settings or going
        // back sets StartApi off and cancels the token.
        ViewModel.StartApiLoop();

		#region For Leave Group

        // The leave-group flag is checked on every appearance, not only the first, so it also
        // applies when coming back from settings. It is cleared here so the message shows only
        // once.
        if (App.IsGroupLeave)
        {
            NotReplyLabel.IsVisible = true;
            SendMessageControl.IsVisible = false;
            NotReplyLabel.Text = LanguageResource.AppResources.YouHaveLeftThisGroup;
            MoreOptionButton.IsVisible = false;
            App.IsGroupLeave = false;
        }

        #endregion
    }

    private void ViewModel_AddOrRemoveHeight()
    {
        if (Device.RuntimePlatform == "iOS")
        {
            MainPage.VerticalOptions = LayoutOptions.Fill;
            MainPage.VerticalOptions = LayoutOptions.FillAndExpand;
        }
    }
    private void backButton_Clicked(object sender, EventArgs e)
    {
        GoToPreviousScreen();
    }

    protected override bool OnBackButtonPressed()
    {
        GoToPreviousScreen();
        // Returning true stops the system from popping the page, so that GoToPreviousScreen
        // controls navigation.
        return true;
    }

    private async void GoToPreviousScreen()
    {
        try
        {
            if (!(await ViewModel.IsInternetAvailableAsync())) return;
            ViewModel.ShowLoading();
            if (!SelectedMessage.IsFromNotification && Device.RuntimePlatform == "Android")
            {
                await Task.Delay(3000);
            }
            ViewModel.IsScreenShowing = false;
            ViewModel.StartApi = false;
            ViewModel.cancellationTokenSource.Cancel();
            await Application.Current.MainPage.Navigation.PopToRootAsync();
            // The loading indicator is hidden here only for older threads or those opened from a
            // notification.
            if (!SelectedMessage.IsMessengerV2 || SelectedMessage.IsFromNotification)
            {
                ViewModel.HideLoading();
            }
        }
        catch (Exception ex)
        {
            App.GlobalLog(ex, $"{NewRelicConstant.MESSAGE_DETAIL_AND_REPLY_PAGE}{NewRelicConstant.DOT}{NewRelicConstant.GO_TO_PREVIOUS_SCREEN}");
        }
    }

    private async void MoreOptionButton_Clicked(object sender, EventArgs e)
    {
        if (!(await ViewModel.IsInternetAvailableAsync())) return;
        // Polling is stopped before pushing settings. OnAppearing starts it again on return.
        ViewModel.cancellationTokenSource.Cancel();
        ViewModel.IsScreenShowing = false;
        ViewModel.StartApi = false;
        // The count is the number of distinct sender types in the thread, not the number of
        // messages.
        Navigation.PushAsync(new MessageSettingPage { SelectedMessage = ViewModel.SelectedMessage, IsSentClicked = IsSentClicked, MessageListCount = ViewModel.GroupMessagesList.GroupBy(o => o.SenderType).ToList().Count });
    }
    private void ViewModel_ScrollEvent()
    {
        // With an empty list the index would be -1, so scrolling is skipped.
        if (ViewModel.GroupMessagesList != null && ViewModel.GroupMessagesList.Count != 0)
        {
            MessageDeatilList.ScrollTo(ViewModel.GroupMessagesList.Count - 1, -1, ScrollToPosition.MakeVisible, true);
        }
    }

    #endregion

    #region Event

    private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
    {
		ViewModel.SendMessageCommand.Execute(null);
    }

    private void messageContent_Unfocused(object sender, FocusEventArgs e)
    {
    }
    #endregion
    #region  DisPose
    public void Dispose()
    {
	    GC.SuppressFinalize(this);
    }
    #endregion
}
