/*
 * Builds a message-thread screen in code: a header with back, title and options buttons, a
 * CollectionView of the thread's messages bound to the view model's GroupMessagesList, and a
 * footer with pending attachments, an editor and a send image. The constructor builds the tree and
 * then sets a new MessageDetailsAndReplyViewModel as BindingContext, so every path binding
 * resolves against it. Callers set SelectedMessage before the page appears, and OnAppearing copies
 * that message's star, lock, group and announcement flags into the view model, subscribes once to
 * its scroll and height events, and starts its API loop. GoToPreviousScreen and the options button
 * cancel the view model's token source and clear IsScreenShowing and StartApi before navigating
 * away. Item templates build each message bubble and its attachment rows, and reach view-model
 * commands through the list's or page's BindingContext.
 */
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Platform;
using RalriVio.Models.APIModel;
using RalriVio.PageModels.Coach;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using Acr.UserDialogs;
using Microsoft.Maui.Controls.Xaml;
using RalriVio.Controls;
using Microsoft.Maui.Controls.Shapes;
using RalriVio.Models;

namespace RalriVio.Pages.Coach;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class MessageDetailsAndReplyPage : ContentPage
{
    /// <summary>
    /// Holds a reference to the page itself, assigned first in InitializeComponent.
    /// </summary>
    private MessageDetailsAndReplyPage MessageDetailsReplyPage;
    /// <summary>
    /// Root scroll view of the page. The iOS height handler resets its VerticalOptions, and the
    /// Android unfocus path resets its top and bottom margin.
    /// </summary>
    private FixedScrollView MainPage;
    private ImageButton backButton;
    private Image TitleIcon;
    private ImageButton MoreOptionButton;
    /// <summary>
    /// Message templates use this list as their binding source, because each row's own
    /// BindingContext is a message item and not the view model.
    /// </summary>
    private CollectionView MessageDeatilList;
    private Editor MessageEditor;
    /// <summary>
    /// Visibility is bound to IsNotReplyLabelVisible, but OnAppearing also sets IsVisible and Text
    /// directly when the user has left the group.
    /// </summary>
    private Label NotReplyLabel;

    /// <summary>
    /// Puts a two-row grid (60-unit header, star-sized body) and a footer grid into one single-cell
    /// outer grid inside the scroll view. The footer therefore overlaps the list. EndAndExpand pins
    /// it to the bottom, and the list's 90-unit bottom margin keeps the last messages from sitting
    /// under it. All bindings are path strings that only resolve once the constructor sets
    /// BindingContext.
    /// </summary>
    private void InitializeComponent()
    {
        MessageDetailsReplyPage = this;
        SetValue(Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
        NavigationPage.SetHasNavigationBar(this, false);
        BackgroundColor = Colors.White;

        MainPage = new FixedScrollView
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand
        };

        var contentGrid = new Grid
        {
            BackgroundColor = Colors.Transparent,
            RowDefinitions =
            {
                new RowDefinition(new GridLength(60)),
                new RowDefinition(GridLength.Star)
            },
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Star)
            },
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand
        };
        Grid.SetRow(contentGrid, 0);

        var headerGrid = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition(new GridLength(30)),
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto)
            },
            HorizontalOptions = LayoutOptions.FillAndExpand,
            HeightRequest = 60
        };
        Grid.SetRow(headerGrid, 0);
        headerGrid.SetValue(VisualElement.BackgroundColorProperty, Application.Current.Resources["PrimaryBlueColor"]);

        backButton = new ImageButton
        {
            Source = ImageSource.FromFile("ios_back.png"),
            HeightRequest = 35,
            WidthRequest = 30,
            Padding = new Thickness(5, 0),
            BackgroundColor = Colors.Transparent,
            HorizontalOptions = LayoutOptions.EndAndExpand
        };
        Grid.SetColumn(backButton, 0);
        backButton.Clicked += backButton_Clicked;
        headerGrid.Children.Add(backButton);

        var titleGrid = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition(new GridLength(25)),
                new ColumnDefinition(GridLength.Star)
            },
            Margin = new Thickness(10, 0, 0, 0)
        };
        Grid.SetColumn(titleGrid, 1);

        TitleIcon = new Image
        {
            Source = ImageSource.FromFile("multi_users_white")
        };
        titleGrid.Children.Add(TitleIcon);

        var titleLabel = new Label();
        Grid.SetColumn(titleLabel, 1);
        titleLabel.SetValue(VisualElement.StyleProperty, Application.Current.Resources["InterBoldLabelStyle"]);
        titleLabel.Margin = new Thickness(5, 0);
        titleLabel.VerticalTextAlignment = TextAlignment.Center;
        titleLabel.FontSize = 16;
        titleLabel.TextColor = Colors.White;
        titleLabel.SetBinding(Label.TextProperty, "SelectedMessage.Subject");
        titleLabel.MaxLines = 1;
        titleLabel.LineBreakMode = LineBreakMode.TailTruncation;
        titleGrid.Children.Add(titleLabel);
        headerGrid.Children.Add(titleGrid);

        MoreOptionButton = new ImageButton
        {
            Source = ImageSource.FromFile("veclipse"),
            WidthRequest = 15,
            HeightRequest = 28,
            Margin = new Thickness(0, 0, 15, 0)
        };
        Grid.SetColumn(MoreOptionButton, 2);
        MoreOptionButton.Clicked += MoreOptionButton_Clicked;
        headerGrid.Children.Add(MoreOptionButton);
        contentGrid.Children.Add(headerGrid);

        var messagesGrid = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star)
            },
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Star)
            },
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand
        };
        Grid.SetRow(messagesGrid, 1);

        MessageDeatilList = new CollectionView
        {
            Margin = new Thickness(0, 0, 0, 90),
            ItemsUpdatingScrollMode = ItemsUpdatingScrollMode.KeepLastItemInView,
            VerticalScrollBarVisibility = ScrollBarVisibility.Always,
            VerticalOptions = LayoutOptions.Fill,
            HorizontalOptions = LayoutOptions.Fill,
            RemainingItemsThreshold = 2,
            ItemTemplate = new DataTemplate(LoadMessageDetailTemplate)
        };
        Grid.SetRow(MessageDeatilList, 1);
        Grid.SetColumn(MessageDeatilList, 0);
        MessageDeatilList.SetBinding(ItemsView.ItemsSourceProperty, "GroupMessagesList");
        messagesGrid.Children.Add(MessageDeatilList);
        contentGrid.Children.Add(messagesGrid);
        MainPage.Content = new Grid { Children = { contentGrid } };

        var footerGrid = new Grid
        {
            VerticalOptions = LayoutOptions.EndAndExpand
        };

        var sendMessageGrid = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(new GridLength(50))
            },
            RowSpacing = 10,
            ColumnDefinitions =
            {
                new ColumnDefinition(new GridLength(20)),
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(new GridLength(25))
            },
            BackgroundColor = Color.FromRgb(43, 43, 43),
            ColumnSpacing = 15,
            Padding = new Thickness(15)
        };
        sendMessageGrid.SetBinding(VisualElement.IsVisibleProperty, "IsSendMessageControlVisible");

        var attachmentsScrollView = new ScrollView();
        Grid.SetRow(attachmentsScrollView, 0);
        Grid.SetColumn(attachmentsScrollView, 0);
        Grid.SetColumnSpan(attachmentsScrollView, 3);

        var attachmentsLayout = new StackLayout();
        attachmentsLayout.SetBinding(BindableLayout.ItemsSourceProperty, "Attachments");
        BindableLayout.SetItemTemplate(attachmentsLayout, new DataTemplate(new AttachmentItemTemplate().LoadDataTemplate));
        attachmentsScrollView.Content = attachmentsLayout;
        sendMessageGrid.Children.Add(attachmentsScrollView);

        var attachmentButton = new ImageButton
        {
            Source = ImageSource.FromFile("add_attachment_plus.png"),
            BackgroundColor = Colors.Transparent
        };
        Grid.SetRow(attachmentButton, 1);
        Grid.SetColumn(attachmentButton, 0);
        attachmentButton.Clicked += AttachmentCommand;
        sendMessageGrid.Children.Add(attachmentButton);

        var editorFrame = new Frame
        {
            Padding = new Thickness(0)
        };
        Grid.SetRow(editorFrame, 1);
        Grid.SetColumn(editorFrame, 1);

        var editorLayout = new StackLayout();

        MessageEditor = new Editor();
        MessageEditor.SetValue(Editor.PlaceholderProperty, ((IMarkupExtension)new TranslateExtension { Text = "SendAMessage" }).ProvideValue(null));
        MessageEditor.SetBinding(Editor.TextProperty, "MessageText");
        MessageEditor.SetValue(Editor.FontFamilyProperty, Application.Current.Resources["InterRegular"]);
        MessageEditor.FontSize = 16;
        MessageEditor.AutoSize = EditorAutoSizeOption.TextChanges;
        MessageEditor.BackgroundColor = Colors.White;
        MessageEditor.Focused += Editor_Focused;
        MessageEditor.Unfocused += Editor_Unfocused;
        MessageEditor.TextColor = Colors.Black;
        MessageEditor.HeightRequest = 60;
        MessageEditor.PlaceholderColor = Colors.Gray;
        MessageEditor.VerticalOptions = LayoutOptions.Fill;
        MessageEditor.SetBinding(InputView.MaxLengthProperty, "MessageTextLength");
        MessageEditor.Margin = new Thickness(1, 0, 0, 0);
        editorLayout.Children.Add(MessageEditor);
        editorFrame.Content = editorLayout;
        sendMessageGrid.Children.Add(editorFrame);

        var sendImage = new Image
        {
            BackgroundColor = Colors.Transparent,
            Source = ImageSource.FromFile("sentwhite.png")
        };
        Grid.SetRow(sendImage, 1);
        Grid.SetColumn(sendImage, 2);
        var sendTapGesture = new TapGestureRecognizer();
        sendTapGesture.Tapped += TapGestureRecognizer_Tapped;
        sendImage.GestureRecognizers.Add(sendTapGesture);
        sendMessageGrid.Children.Add(sendImage);
        footerGrid.Children.Add(sendMessageGrid);

        NotReplyLabel = new Label();
        NotReplyLabel.SetValue(Label.TextProperty, ((IMarkupExtension)new TranslateExtension { Text = "YouCantReplyToThisConversation" }).ProvideValue(null));
        NotReplyLabel.Margin = new Thickness(20);
        NotReplyLabel.SetBinding(VisualElement.IsVisibleProperty, "IsNotReplyLabelVisible");
        NotReplyLabel.HorizontalOptions = LayoutOptions.CenterAndExpand;
        NotReplyLabel.HorizontalTextAlignment = TextAlignment.Center;
        footerGrid.Children.Add(NotReplyLabel);
        ((Grid)MainPage.Content).Children.Add(footerGrid);

        Content = MainPage;
    }

    private UserMessage _selectedMessage;
    public UserMessage SelectedMessage
    {
        // The getter creates an empty UserMessage on first read when none was set, so reads never
        // return null.
        get { return _selectedMessage ?? (_selectedMessage = new UserMessage()); }
        set { _selectedMessage = value; }
    }
	/// <summary>
	/// Only forwarded to MessageSettingPage when the options button opens it.
	/// </summary>
	public bool IsSentClicked=false;
    protected MessageDetailsAndReplyViewModel ViewModel => (MessageDetailsAndReplyViewModel)BindingContext;
    /// <summary>
    /// True until the first OnAppearing subscribes to the view model events, so later appearances
    /// do not add duplicate handlers.
    /// </summary>
    protected bool isPageAppeared = true;

    public MessageDetailsAndReplyPage()
    {
       
        InitializeComponent();

        // Setting the view model after the tree exists resolves every binding declared in
        // InitializeComponent at once.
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
        // The icon is decided in order: single-user by default, group overrides it, and an
        // announcement overrides both. For example, a group announcement ends with the horn icon.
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
        // A closed thread hides the composer and shows the can't-reply label. An announcement then
        // hides the composer again but leaves the label as the closed check set it, so an open
        // announcement shows neither.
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
        if (SelectedMessage.IsAnnounced)
        {
            TitleIcon.Source = "horn_white.png";
            ViewModel.IsSendMessageControlVisible = SelectedMessage.IsAnnounced ? false : true;
        }
        // Runs only on the first appearance, and also clears the two App notification flags at
        // that point.
        if (isPageAppeared)
        {
            ViewModel.ScrollEvent += ViewModel_ScrollEvent;
            ViewModel.AddOrRemoveHeight += ViewModel_AddOrRemoveHeight;
            isPageAppeared = false;
            App.isProcessingOnNotifOpened = false;
            App.isNoticationOpened = false;
        }
        
        ViewModel.IsScreenShowing = true;
        // Restarted on each appearance. The loop is stopped again when the page navigates away
        // through GoToPreviousScreen or the options button.
        ViewModel.StartApiLoop();
        // App.IsGroupLeave acts as a one-shot flag: it swaps the label to the left-group text,
        // hides the composer, and is reset so it applies only once. The last statement of this
        // method then sets the options button's visibility from IsMessengerV2 either way.
        if (App.IsGroupLeave)
        {
            NotReplyLabel.IsVisible = true;
            ViewModel.IsSendMessageControlVisible = false;
            NotReplyLabel.Text = AppResources.YouHaveLeftThisGroup;
            MoreOptionButton.IsVisible = false;
            App.IsGroupLeave = false;
        }
        MoreOptionButton.IsVisible = ViewModel.SelectedMessage.IsMessengerV2;
    }

    /// <summary>
    /// On iOS, assigning two different values in turn makes each assignment a real property change,
    /// so the scroll view is measured again.
    /// </summary>
    private void ViewModel_AddOrRemoveHeight()
    {
        if (Device.RuntimePlatform == "iOS")
        {
            MainPage.VerticalOptions = LayoutOptions.Fill;
            MainPage.VerticalOptions = LayoutOptions.FillAndExpand;
        }
    }

    /// <summary>
    /// Returns true in both branches, so the platform never performs its own back navigation.
    /// Non-V2 threads pop directly without stopping the API loop.
    /// </summary>
    protected override bool OnBackButtonPressed()
    {
        if (ViewModel.SelectedMessage.IsMessengerV2)
        {
            GoToPreviousScreen();
            return true;
        }
        else
        {
            Navigation.PopAsync();
            return true;
        }
    }
    /// <summary>
    /// Returns without navigating when the connectivity check fails, so the user stays on the page.
    /// The non-V2 branch shows loading, waits 3 seconds on Android, stops the loop, and replaces
    /// Application.Current.MainPage with a new NavigationPage around the Messenger page built by
    /// ViewFactory. The V2 branch stops the loop and pops the current main page's stack to its
    /// root.
    /// </summary>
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
    /// <summary>
    /// Scrolls to the last index, for example index 4 when there are 5 messages. The null and empty
    /// check avoids passing index -1.
    /// </summary>
    private void ViewModel_ScrollEvent()
    {
        if (ViewModel.GroupMessagesList != null && ViewModel.GroupMessagesList.Count != 0)
            MessageDeatilList.ScrollTo(ViewModel.GroupMessagesList.Count - 1, position: ScrollToPosition.MakeVisible);
    }
    /// <summary>
    /// For non-V2 threads this reuses OnBackButtonPressed, which pops the page, and ignores its
    /// bool result.
    /// </summary>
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

    /// <summary>
    /// After the connectivity check, stops the API loop and copies IsCloseThreadEnabled onto the
    /// message so the settings page receives it. MessageListCount is the number of distinct
    /// SenderType values, not the number of messages: six messages from two sender types give 2.
    /// PushAsync is not awaited.
    /// </summary>
    private async void MoreOptionButton_Clicked(object sender, EventArgs e)
    {
        bool isConnectionAvailable =await ViewModel.IsInternetAvailableAsync();
        if (!isConnectionAvailable) {
            return;
        }
        ViewModel.IsScreenShowing = false;
        ViewModel.StartApi = false;
       
            ViewModel.cancellationTokenSource.Cancel();
        
        ViewModel.SelectedMessage.IsCloseThreadEnabled = ViewModel.IsCloseThreadEnabled;
        Navigation.PushAsync(new MessageSettingPage
        {
            SelectedMessage = ViewModel.SelectedMessage,
            IsSentClicked = IsSentClicked,
            MessageListCount= ViewModel.GroupMessagesList.GroupBy(o => o.SenderType).ToList().Count
        }
        );
    }
    /// <summary>
    /// Unfocuses the editor first, which on Android triggers Editor_Unfocused to hide the keyboard
    /// and reset the margin. It then runs the send command with a null parameter.
    /// </summary>
    private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
    {
        if (MessageEditor.IsFocused)
        {
            MessageEditor.Unfocus();
        }
        ViewModel.SendMessageCommand.Execute(null);
    }
    /// <summary>
    /// Follows the same unfocus-then-act order as the send tap, then hands off to the view model's
    /// attachment flow.
    /// </summary>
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
    /// <summary>
    /// Android only: hides the keyboard and zeroes the scroll view's top and bottom margin while
    /// keeping its left and right margins.
    /// </summary>
    private void Editor_Unfocused(object sender, FocusEventArgs e)
    {
        if (Device.RuntimePlatform == "Android")
        {
            KeyboardVisibility(false);
            MainPage.Margin = new Microsoft.Maui.Thickness(MainPage.Margin.Left, 0, MainPage.Margin.Right, 0);
        }
    }
    /// <summary>
    /// Returns 30% of the screen height in device-independent units and logs the raw values. For
    /// example, 2400 px at density 3.0 gives 800, and then 240.
    /// </summary>
    private double getDeviceInfo()
    {

        DisplayInfo display = DeviceDisplay.MainDisplayInfo;

        var height = display.Height;
        var density = display.Density;
        Console.WriteLine("DEVICE HEIGHT :" + height.ToString() + " DEVICE DENSITY : " + density.ToString());
        return (height / density) * 0.3;
    }

    /// <summary>
    /// Uses Platform.CurrentActivity, an Android activity; the call in this file sits inside an
    /// Android check. It does nothing when no view has focus. Hiding also clears focus and zeroes
    /// the vertical margin.
    /// </summary>
    private void KeyboardVisibility(bool StateFocus)
    {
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

    /// <summary>
    /// Builds one message row: a rounded bubble with a sender image whose source is bound to the
    /// SenderType value, the sender name, and the text in three labels. BeforeURLDetails is bound
    /// as formatted text, URLDetails as HTML and hidden by default, and AfterURLDetails as HTML.
    /// Below the bubble come the attachment rows, the date, and a hidden left-group row with fixed
    /// text.
    /// </summary>
    private object LoadMessageDetailTemplate()
    {
        var container = new StackLayout
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand
        };

        var messageBorder = new Border
        {
            BackgroundColor = Color.FromRgb(242, 242, 242),
            Padding = new Thickness(10, 20),
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(10) },
            Margin = new Thickness(20)
        };

        var messageGrid = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star)
            },
            ColumnDefinitions =
            {
                new ColumnDefinition(new GridLength(40)),
                new ColumnDefinition(GridLength.Star)
            }
        };

        var senderImage = new Image { HeightRequest = 20 };
        senderImage.SetBinding(Image.SourceProperty, new Binding("SenderType"));
        messageGrid.Add(senderImage, 0, 0);

        var nameLabel = new Label { FontAttributes = FontAttributes.Bold };
        nameLabel.SetBinding(Label.TextProperty, new Binding("Name"));
        nameLabel.Style = (Style)Application.Current.Resources["InterBoldLabelStyle"];
        messageGrid.Add(nameLabel, 1, 0);

        var messageStack = new StackLayout();

        var beforeUrlLabel = new Label { TextType = TextType.Text };
        beforeUrlLabel.SetBinding(Label.FormattedTextProperty, new Binding("BeforeURLDetails"));
        beforeUrlLabel.Style = (Style)Application.Current.Resources["InterRegularLabelStyle"];
        messageStack.Children.Add(beforeUrlLabel);

        var urlLabel = new Label
        {
            IsVisible = false,
            TextColor = Colors.Blue,
            TextType = TextType.Html
        };
        urlLabel.SetBinding(Label.TextProperty, new Binding("URLDetails"));
        urlLabel.Style = (Style)Application.Current.Resources["InterRegularLabelStyle"];

        var openUrlTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
        // The path starts at the list's BindingContext, the view model, while the "." parameter
        // passes the row's message item to the command.
        openUrlTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.OpenURLCommand", source: MessageDeatilList));
        openUrlTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
        urlLabel.GestureRecognizers.Add(openUrlTap);

        // A second recognizer on the same label, so one tap sends the message item to both
        // OpenURLCommand and OpenAttachmentCommand.
        var openAttachmentTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
        openAttachmentTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.OpenAttachmentCommand", source: MessageDeatilList));
        openAttachmentTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
        urlLabel.GestureRecognizers.Add(openAttachmentTap);

        messageStack.Children.Add(urlLabel);

        var afterUrlLabel = new Label { TextType = TextType.Html };
        afterUrlLabel.SetBinding(Label.TextProperty, new Binding("AfterURLDetails"));
        afterUrlLabel.Style = (Style)Application.Current.Resources["InterRegularLabelStyle"];
        messageStack.Children.Add(afterUrlLabel);

        messageGrid.Add(messageStack, 1, 1);
        messageBorder.Content = messageGrid;
        container.Children.Add(messageBorder);

        var attachmentList = new StackLayout { StyleId = "AttachmentList" };
        // The attachment rows are rebuilt from this collection, one CreateAttachmentItemTemplate
        // instance per attachment; an empty collection gives no rows.
        attachmentList.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("AttachmentList"));
        BindableLayout.SetItemTemplate(attachmentList, CreateAttachmentItemTemplate());
        container.Children.Add(attachmentList);

        var dateLabel = new Label
        {
            FontSize = 12,
            HorizontalOptions = LayoutOptions.Center
        };
        dateLabel.SetBinding(Label.TextProperty, new Binding("DateCreated"));
        dateLabel.Style = (Style)Application.Current.Resources["InterRegularLabelStyle"];
        dateLabel.SetValue(Label.TextColorProperty, Application.Current.Resources["LightGray"]);
        container.Children.Add(dateLabel);

        var leftGroupGrid = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition(new GridLength(30)),
                new ColumnDefinition(GridLength.Star)
            },
            IsVisible = false,
            Margin = new Thickness(20, 15, 0, 0)
        };

        var leftGroupImage = new Image { Source = ImageSource.FromFile("chat_left") };
        leftGroupGrid.Children.Add(leftGroupImage);

        var leftGroupLabel = new Label { Text = "Alex Carter left the group" };
        leftGroupLabel.Style = (Style)Application.Current.Resources["InterRegularLabelStyle"];
        leftGroupLabel.SetValue(Label.TextColorProperty, Application.Current.Resources["LightGray"]);
        leftGroupLabel.FontSize = 13;
        leftGroupGrid.Add(leftGroupLabel, 1, 0);

        container.Children.Add(leftGroupGrid);

        return container;
    }

    /// <summary>
    /// Builds one attachment row inside a message. Tapping it passes the attachment item to the
    /// view model's OpenAttachmentCommand, again reached through the list's BindingContext.
    /// </summary>
    private DataTemplate CreateAttachmentItemTemplate()
    {
        return new DataTemplate(() =>
        {
            var attachmentBorder = new Border
            {
                Margin = new Thickness(20, 2),
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(15, 15, 15, 15) },
                Padding = new Thickness(7)
            };
            // Looks up the colour from page resources first and falls back to the application's
            // resources.
            attachmentBorder.SetValue(VisualElement.BackgroundColorProperty, FindResource("LightGray"));

            var attachmentGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition(new GridLength(15)),
                    new ColumnDefinition(GridLength.Star)
                }
            };
            Grid.SetRow(attachmentGrid, 3);
            Grid.SetColumn(attachmentGrid, 1);

            var attachmentTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            attachmentTap.SetBinding(TapGestureRecognizer.CommandProperty,
                new Binding("BindingContext.OpenAttachmentCommand", source: MessageDeatilList));
            attachmentTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            attachmentGrid.GestureRecognizers.Add(attachmentTap);

            var attachmentIcon = new Image
            {
                Source = ImageSource.FromFile("attachment_white")
            };
            Grid.SetColumn(attachmentIcon, 0);
            attachmentGrid.Children.Add(attachmentIcon);

            var fileTitleLabel = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.MiddleTruncation,
                Margin = new Thickness(5, 0, 0, 0)
            };
            Grid.SetColumn(fileTitleLabel, 1);
            fileTitleLabel.SetBinding(Label.TextProperty, new Binding("FileTitle"));
            fileTitleLabel.SetValue(VisualElement.StyleProperty, FindResource("InterRegularLabelStyle"));
            fileTitleLabel.TextColor = Colors.White;
            attachmentGrid.Children.Add(fileTitleLabel);

            attachmentBorder.Content = attachmentGrid;
            return attachmentBorder;
        });
    }

    /// <summary>
    /// Checks the page's own Resources before the application's. Returns null when neither has the
    /// key or when Application.Current is null.
    /// </summary>
    private object FindResource(string key)
    {
        if (Resources.TryGetValue(key, out var value))
            return value;
        return Application.Current?.Resources.TryGetValue(key, out value) == true ? value : null;
    }
    private sealed partial class AttachmentItemTemplate {
        /// <summary>
        /// Builds one pending-attachment row in the composer: the file name and a cross button. The
        /// button's command is found by walking up to the MessageDetailsAndReplyPage ancestor and
        /// reading BindingContext.RemoveAttachmentCommand, with the attachment item as parameter.
        /// </summary>
        internal object LoadDataTemplate() {
            Grid mainGrid = new Grid {
                HeightRequest = 20.0,
                ColumnDefinitions = {
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(new GridLength(25))
                }
            };

            Label originalFileNameLabel = new Label();
            originalFileNameLabel.SetBinding(Label.TextProperty, nameof(ChatAttachment.originalFileName));
            // Uses a dynamic resource reference, so the label restyles if the InterBoldLabelStyle
            // resource is replaced at runtime.
            originalFileNameLabel.SetDynamicResource(VisualElement.StyleProperty, "InterBoldLabelStyle");
            originalFileNameLabel.TextColor = Colors.White;
            mainGrid.Children.Add(originalFileNameLabel);

            ImageButton roundButton = new ImageButton {
                Source = "cross",
                BackgroundColor = Colors.Transparent
            };
            Grid.SetColumn(roundButton, 1);
            roundButton.SetBinding(ImageButton.CommandProperty, new Binding(
                "BindingContext.RemoveAttachmentCommand",
                source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(MessageDetailsAndReplyPage))));
            roundButton.SetBinding(ImageButton.CommandParameterProperty, ".");
            mainGrid.Children.Add(roundButton);
            return mainGrid;
        }
    }
}
