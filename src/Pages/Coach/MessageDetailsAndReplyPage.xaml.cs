using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Platform;
using RalriVio.Models.APIModel;
using RalriVio.PageModels.Coach;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using Acr.UserDialogs;

namespace RalriVio.Pages.Coach;

public partial class MessageDetailsAndReplyPage : ContentPage
{
    private UserMessage _selectedMessage;
    public UserMessage SelectedMessage
    {
        // The getter creates an empty message on first read, so SelectedMessage is never null and
        // the reads below never see null.
        get { return _selectedMessage ?? (_selectedMessage = new UserMessage()); }
        set { _selectedMessage = value; }
    }
	public bool IsSentClicked=false;
    protected MessageDetailsAndReplyViewModel ViewModel => (MessageDetailsAndReplyViewModel)BindingContext;
    protected bool isPageAppeared = true;

    public MessageDetailsAndReplyPage()
    {
       
        InitializeComponent();

        BindingContext = new MessageDetailsAndReplyViewModel();
        isPageAppeared = true;
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        ViewModel.IsScreenShowing = true;
        if (SelectedMessage != null)
        {
            ViewModel.SelectedMessage = SelectedMessage;
        }
        TitleIcon.Source = "user_white_icon.png";
        if (SelectedMessage.IsGroupMessage) TitleIcon.Source = "multi_users_white.png";

        if (SelectedMessage.IsStarred)
        {
            ViewModel.IsStarred = true;
            ViewModel.StarText = AppResources.Unstar;
            ViewModel.StarImage = AppColors.STAR_IMAGE_YELLOW;
        }
        else
        {
            ViewModel.IsStarred = false;
            ViewModel.StarText = AppResources.Star;
            ViewModel.StarImage = AppColors.STAR_IMAGE_GRAY;
        }
        if (SelectedMessage.IsClosed)
        {
            ViewModel.IsClosed = true;
            ViewModel.LockText = AppResources.UnLock;
            ViewModel.LockImage = "unlock_gray.png";
        }
        else
        {
            ViewModel.IsClosed = false;
            ViewModel.LockText = AppResources.Lock;
            ViewModel.LockImage = "lock.png";
        }
        if (SelectedMessage.IsClosed)
        {
            ViewModel.IsSendMessageControlVisible = false;
            ViewModel.IsNotReplyLabelVisible = true;
        }
        else
        {
            ViewModel.IsSendMessageControlVisible = true;
            ViewModel.IsNotReplyLabelVisible = false;
        }
        // An announcement replaces the title icon and hides the send control whatever the closed
        // state is.
        if (SelectedMessage.IsAnnounced)
        {
            TitleIcon.Source = "horn_white.png";
            ViewModel.IsSendMessageControlVisible = SelectedMessage.IsAnnounced ? false : true;
        }
        // Runs only on the first appearance, so returning from the settings page does not
        // subscribe the scroll and height handlers a second time.
        if (isPageAppeared)
        {
            ViewModel.ScrollEvent += ViewModel_ScrollEvent;
            ViewModel.AddOrRemoveHeight += ViewModel_AddOrRemoveHeight;
            isPageAppeared = false;
            App.isProcessingOnNotifOpened = false;
            App.isNoticationOpened = false;
        }
        
        ViewModel.IsScreenShowing = true;
        // Restarts the polling loop on every appearance, including after the settings page stopped
        // it.
        ViewModel.StartApiLoop();
        // The flag is cleared after use, so the left-group notice applies to this appearance only.
        if (App.IsGroupLeave)
        {
            NotReplyLabel.IsVisible = true;
            ViewModel.IsSendMessageControlVisible = false;
            NotReplyLabel.Text = AppResources.YouHaveLeftThisGroup;
            MoreOptionButton.IsVisible = false;
            App.IsGroupLeave = false;
        }
        // Visibility is set from IsMessengerV2 after the group-leave branch, so this assignment is
        // the one that holds.
        MoreOptionButton.IsVisible = ViewModel.SelectedMessage.IsMessengerV2;
    }

    private void ViewModel_AddOrRemoveHeight()
    {
        if (Device.RuntimePlatform == "iOS")
        {
            // Setting Fill first makes the FillAndExpand assignment a real property change even
            // when it already held that value.
            MainPage.VerticalOptions = LayoutOptions.Fill;
            MainPage.VerticalOptions = LayoutOptions.FillAndExpand;
        }
    }

    protected override bool OnBackButtonPressed()
    {
        // Returning true consumes the hardware back press, and GoToPreviousScreen does the
        // navigation.
        if (ViewModel.SelectedMessage.IsMessengerV2)
        {
            GoToPreviousScreen();
            return true;
        }
        else
        {
            Navigation.PopAsync();
            return false;
        }
    }
    private async  void GoToPreviousScreen()
    {
        bool isConnectionAvailable =await ViewModel.IsInternetAvailableAsync();
        if (!isConnectionAvailable) {
            return;
        }
        if (!ViewModel.SelectedMessage.IsMessengerV2)
        {
            ViewModel.ShowLoading();
            if (Device.RuntimePlatform == "Android")
            {
                await Task.Delay(3000);
            }
            // Cancelling and clearing both flags stops the polling loop before the message list
            // replaces the main page.
            ViewModel.cancellationTokenSource.Cancel();
            ViewModel.IsScreenShowing = false;
            ViewModel.StartApi = false;
            NavigationPage navPage = new NavigationPage(App.ViewFactory.CreatePageWithGrid(RalriVio.Enums.AppMode.Coach, ".Coach.MessengerViewModel", ".Coach.MessengerPage", true, null, null, null, true, true));
            Application.Current.MainPage = navPage;
            ViewModel.HideLoading();
        }
        else
        {
            ViewModel.cancellationTokenSource.Cancel();
            ViewModel.IsScreenShowing = false;
            ViewModel.StartApi = false;
            ViewModel.HideLoading();
            await Application.Current.MainPage.Navigation.PopToRootAsync();
        }
    }
    private void ViewModel_ScrollEvent()
    {
        // An empty list would make the target index -1, so scrolling is skipped.
        if (ViewModel.GroupMessagesList != null && ViewModel.GroupMessagesList.Count != 0)
            MessageDeatilList.ScrollTo(ViewModel.GroupMessagesList.Count - 1, position: ScrollToPosition.MakeVisible);
    }
    private async void backButton_Clicked(object sender, EventArgs e)
    {
        if (ViewModel.SelectedMessage.IsMessengerV2)
        {
            GoToPreviousScreen();
        }
        else {
            OnBackButtonPressed();
        }
    }

    private async void MoreOptionButton_Clicked(object sender, EventArgs e)
    {
        bool isConnectionAvailable =await ViewModel.IsInternetAvailableAsync();
        if (!isConnectionAvailable) {
            return;
        }
        // Stop polling before leaving, since the settings page takes over the same message.
        ViewModel.IsScreenShowing = false;
        ViewModel.StartApi = false;
       
            ViewModel.cancellationTokenSource.Cancel();
        
        // Copies the view model's flag onto the message so the settings page receives it.
        ViewModel.SelectedMessage.IsCloseThreadEnabled = ViewModel.IsCloseThreadEnabled;
        Navigation.PushAsync(new MessageSettingPage
        {
            SelectedMessage = ViewModel.SelectedMessage,
            IsSentClicked = IsSentClicked,
            MessageListCount= ViewModel.GroupMessagesList.GroupBy(o => o.SenderType).ToList().Count
        }
        );
    }
    private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
    {
        // Unfocusing first closes the keyboard before the send runs.
        if (MessageEditor.IsFocused)
        {
            MessageEditor.Unfocus();
        }
        ViewModel.SendMessageCommand.Execute(null);
    }
    private void AttachmentCommand(object sender, EventArgs e)
    {
        if (MessageEditor.IsFocused)
        {
            MessageEditor.Unfocus();
        }
        ViewModel.ExecuteAttachmentCommand();
    }

    private void Editor_Focused(object sender, FocusEventArgs e)
    {
        if (Device.RuntimePlatform == "Android")
        {
        }
    }
    private void Editor_Unfocused(object sender, FocusEventArgs e)
    {
        if (Device.RuntimePlatform == "Android")
        {
            KeyboardVisibility(false);
            MainPage.Margin = new Microsoft.Maui.Thickness(MainPage.Margin.Left, 0, MainPage.Margin.Right, 0);
        }
    }
    private double getDeviceInfo()
    {

        DisplayInfo display = DeviceDisplay.MainDisplayInfo;

        var height = display.Height;
        var density = display.Density;
        Console.WriteLine("DEVICE HEIGHT :" + height.ToString() + " DEVICE DENSITY : " + density.ToString());
        // Gives 30% of the screen height in device-independent units: 2400 px at density 3 is 800,
        // and 30% of that is 240.
        return (height / density) * 0.3;
    }

    private void KeyboardVisibility(bool StateFocus)
    {
        // The keyboard is only toggled when some view holds focus, and hiding it also clears that
        // focus and resets the vertical margins.
        if (Platform.CurrentActivity.CurrentFocus != null)
        {
            if (StateFocus)
                Platform.CurrentActivity.ShowKeyboard(Platform.CurrentActivity.CurrentFocus);
            else {
                Platform.CurrentActivity.HideKeyboard(Platform.CurrentActivity.CurrentFocus);
                Platform.CurrentActivity.CurrentFocus.ClearFocus();
                MainPage.Margin = new Microsoft.Maui.Thickness(MainPage.Margin.Left, 0, MainPage.Margin.Right, 0);
            }

        }
    }
}
