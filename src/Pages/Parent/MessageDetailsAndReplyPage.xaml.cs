/*
 * Shows one message thread and, when the message allows it, a reply area with pending attachments.
 * The constructor builds the whole visual tree in code and sets a new view model as
 * BindingContext; the list, editor and attachment strip bind to that view model's properties and
 * commands. The first OnAppearing subscribes to view model events, copies SelectedMessage into the
 * view model and sets the icon and reply controls from the message flags. Every appearance
 * restarts the view model's API loop. Leaving by back or by the options button first clears
 * StartApi and IsScreenShowing and cancels the view model's token.
 */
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
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.Xaml;
using RalriVio.Models;


namespace RalriVio.Pages.Parent;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class MessageDetailsAndReplyPage : ContentPage
{
    #region Properties

    /// <summary>
    /// Set to this page in InitializeComponent. The pending-attachment template uses it as a
    /// binding source to reach the page's view model.
    /// </summary>
    private MessageDetailsAndReplyPage MessageAndReplyPage;
    private global::RalriVio.Controls.FixedScrollView MainPage;
    private Grid MainGridSection;
    private ImageButton backButton;
    private Image TitleIcon;
    private ImageButton MoreOptionButton;
    private CollectionView MessageDeatilList;
    private Grid EditorViewSection;
    private Grid SendMessageControl;
    private Editor messageContent;
    private Label NotReplyLabel;

    /// <summary>
    /// Stays 0 until the first positive grid height arrives, so it also guards against resizing the
    /// list more than once.
    /// </summary>
    private double mainViewHeight = 0;
    /// <summary>
    /// Last positive height of the reply area. If none was measured, it is treated as 80 when the
    /// list is sized.
    /// </summary>
    private double editorViewHeight = 0;
    int Thickness = 0;
    private UserMessage _selectedMessage;
    private const int DELAY = 1500;

    /// <summary>
    /// The getter never returns null: it lazily creates an empty UserMessage, so OnAppearing and
    /// GoToPreviousScreen can read flags even if no message was assigned.
    /// </summary>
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

    /// <summary>
    /// Passed unchanged to MessageSettingPage when the options button is tapped.
    /// </summary>
    public bool IsSentClicked;

    /// <summary>
    /// Casts the BindingContext set in the constructor; replacing BindingContext with another type
    /// makes every use throw InvalidCastException.
    /// </summary>
    protected MessageDetailsAndReplyViewModel ViewModel => (MessageDetailsAndReplyViewModel)BindingContext;

    #endregion

    #region Method

    public MessageDetailsAndReplyPage()
	{
        InitializeComponent();
        BindingContext = new MessageDetailsAndReplyViewModel();
        // Marks the next OnAppearing as the first one. That call does the one-time setup and
        // clears the flag, so returning from a pushed page does not subscribe the event handlers a
        // second time.
        isPageAppeared = true;
    }

    private void EditorViewSection_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // Heights of 0 or less, seen before layout, are ignored so a real measurement is never
        // overwritten.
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
            // Uses only the first positive height. Example: a grid height of 800 gives 740 after
            // subtracting the 60-unit header row; with no reply-area height yet, 80 is used, so
            // the list gets a HeightRequest of 660.
            if (MainGridSection.Height > 0 && mainViewHeight == 0)
            {
                mainViewHeight = MainGridSection.Height - 60;
                if (editorViewHeight < 1)
                {
                    editorViewHeight = 80;
                }
                MessageDeatilList.HeightRequest = mainViewHeight - editorViewHeight;
            }
        }
    }
    
    protected bool isPageAppeared;

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        ViewModel.IsScreenShowing = true;
        // Event subscription and the flag-driven layout below run only on the first appearance.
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
            // The announced case runs after the icon choice and overrides it with the horn icon.
            // For reply controls, announced hides them, two-way shows them, and anything else
            // hides them. A closed message hides them regardless and shows the cannot-reply label.
            if (SelectedMessage.IsGroupMessage)
            {
                TitleIcon.Source = "multi_users_white.png";
            }
            else
            {
                TitleIcon.Source = "user_white_icon.png";
            }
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
            if (SelectedMessage.IsClosed)
            {
                SendMessageControl.IsVisible = false;
                NotReplyLabel.IsVisible = true;
            }
            // The options button shows only for IsMessengerV2 messages.
            MoreOptionButton.IsVisible = SelectedMessage.IsMessengerV2;
            isPageAppeared = false;
            App.isProcessingOnNotifOpened = false;
        }
        // Runs on every appearance because leaving this page or opening the settings page stops
        // the loop and cancels its token.
        ViewModel.StartApiLoop();

		#region For Leave Group

        // A one-shot flag: it is reset after use, so later appearances keep whatever state the
        // label and controls already have, including the replaced label text.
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
        // MainPage starts as FillAndExpand, so assigning that value alone would not change the
        // property. Setting Fill first makes both assignments real changes, which invalidates the
        // layout.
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

    /// <summary>
    /// Returns true so the platform does not pop the page itself; GoToPreviousScreen does the
    /// navigation.
    /// </summary>
    protected override bool OnBackButtonPressed()
    {
        GoToPreviousScreen();
        return true;
    }

    /// <summary>
    /// When offline it returns before showing loading, so the user stays on the page. On Android,
    /// for messages not opened from a notification, it waits 3000 ms with loading shown. The loop
    /// is then stopped and its token cancelled before popping to the root. Loading is hidden here
    /// only for non-MessengerV2 messages or notification-opened ones; otherwise it stays visible
    /// after navigation.
    /// </summary>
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
            if (!SelectedMessage.IsMessengerV2 || SelectedMessage.IsFromNotification)
            {
                ViewModel.HideLoading();
            }
        }
        catch (Exception ex)
        {
            // Any failure is logged with a page-and-method tag and swallowed, so the page may
            // remain open.
            App.GlobalLog(ex, $"{NewRelicConstant.MESSAGE_DETAIL_AND_REPLY_PAGE}{NewRelicConstant.DOT}{NewRelicConstant.GO_TO_PREVIOUS_SCREEN}");
        }
    }

    /// <summary>
    /// Stops the API loop before pushing the settings page. MessageListCount is the number of
    /// distinct SenderType values: senders A, A, B give 2.
    /// </summary>
    private async void MoreOptionButton_Clicked(object sender, EventArgs e)
    {
        if (!(await ViewModel.IsInternetAvailableAsync())) return;
        ViewModel.cancellationTokenSource.Cancel();
        ViewModel.IsScreenShowing = false;
        ViewModel.StartApi = false;
        Navigation.PushAsync(new MessageSettingPage { SelectedMessage = ViewModel.SelectedMessage, IsSentClicked = IsSentClicked, MessageListCount = ViewModel.GroupMessagesList.GroupBy(o => o.SenderType).ToList().Count });
    }
    private void ViewModel_ScrollEvent()
    {
        // The guard avoids asking for index -1 on an empty or null list. Example: with 5 messages
        // it scrolls to index 4, using a group index of -1 for an ungrouped list.
        if (ViewModel.GroupMessagesList != null && ViewModel.GroupMessagesList.Count != 0)
        {
            MessageDeatilList.ScrollTo(ViewModel.GroupMessagesList.Count - 1, -1, ScrollToPosition.MakeVisible, true);
        }
    }

    #endregion

    #region Event

    /// <summary>
    /// The tap on the send icon runs the view model's send command with no parameter; the text
    /// comes from the MessageText binding.
    /// </summary>
    private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
    {
		ViewModel.SendMessageCommand.Execute(null);
    }

    private void messageContent_Unfocused(object sender, FocusEventArgs e)
    {
    }
    #endregion
		/// <summary>
		/// Builds the page in code and fills every named field listed below. Header, message list
		/// and reply area are created in order; the back and options buttons and the send tap are
		/// wired to this class's handlers. Resources must exist, or FindStaticResource throws
		/// during construction.
		/// </summary>
		[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
		[global::System.Diagnostics.CodeAnalysis.MemberNotNullAttribute("MessageAndReplyPage")]
		[global::System.Diagnostics.CodeAnalysis.MemberNotNullAttribute("MainPage")]
		[global::System.Diagnostics.CodeAnalysis.MemberNotNullAttribute("MainGridSection")]
		[global::System.Diagnostics.CodeAnalysis.MemberNotNullAttribute("backButton")]
		[global::System.Diagnostics.CodeAnalysis.MemberNotNullAttribute("TitleIcon")]
		[global::System.Diagnostics.CodeAnalysis.MemberNotNullAttribute("MoreOptionButton")]
		[global::System.Diagnostics.CodeAnalysis.MemberNotNullAttribute("MessageDeatilList")]
		[global::System.Diagnostics.CodeAnalysis.MemberNotNullAttribute("EditorViewSection")]
		[global::System.Diagnostics.CodeAnalysis.MemberNotNullAttribute("SendMessageControl")]
		[global::System.Diagnostics.CodeAnalysis.MemberNotNullAttribute("messageContent")]
		[global::System.Diagnostics.CodeAnalysis.MemberNotNullAttribute("NotReplyLabel")]
		private void InitializeComponent()
		{
			MessageAndReplyPage = this;
			if (this.StyleId == null)	this.StyleId = "MessageAndReplyPage";
			MainPage = new global::RalriVio.Controls.FixedScrollView() { StyleId = "MainPage" };
			MainGridSection = new global::Microsoft.Maui.Controls.Grid() { StyleId = "MainGridSection" };
			var headerGrid = new global::Microsoft.Maui.Controls.Grid();
			backButton = new global::Microsoft.Maui.Controls.ImageButton() { StyleId = "backButton" };
			var titleGrid = new global::Microsoft.Maui.Controls.Grid();
			TitleIcon = new global::Microsoft.Maui.Controls.Image() { StyleId = "TitleIcon" };
			var titleLabel = new global::Microsoft.Maui.Controls.Label();
			MoreOptionButton = new global::Microsoft.Maui.Controls.ImageButton() { StyleId = "MoreOptionButton" };
			MessageDeatilList = new global::Microsoft.Maui.Controls.CollectionView() { StyleId = "MessageDeatilList" };
			EditorViewSection = new global::Microsoft.Maui.Controls.Grid() { StyleId = "EditorViewSection" };
			SendMessageControl = new global::Microsoft.Maui.Controls.Grid() { StyleId = "SendMessageControl" };
			var attachmentsScroll = new global::Microsoft.Maui.Controls.ScrollView();
			var attachmentsStack = new global::Microsoft.Maui.Controls.StackLayout();
			var attachmentButton = new global::Microsoft.Maui.Controls.ImageButton();
			var messageFrame = new global::Microsoft.Maui.Controls.Frame();
			var messageGrid = new global::Microsoft.Maui.Controls.Grid();
			messageContent = new global::Microsoft.Maui.Controls.Editor() { StyleId = "messageContent" };
			var sendImage = new global::Microsoft.Maui.Controls.Image();
			var sendTapGesture = new global::Microsoft.Maui.Controls.TapGestureRecognizer();
			NotReplyLabel = new global::Microsoft.Maui.Controls.Label() { StyleId = "NotReplyLabel" };
			this.SetValue(global::Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
			this.SetValue(global::Microsoft.Maui.Controls.NavigationPage.HasNavigationBarProperty, false);
			this.SetValue (global::Microsoft.Maui.Controls.VisualElement.BackgroundColorProperty, FindStaticResource("WhiteColor"));
			MainPage.SetValue (global::Microsoft.Maui.Controls.View.HorizontalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.FillAndExpand);
			MainPage.SetValue (global::Microsoft.Maui.Controls.View.VerticalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.FillAndExpand);
			MainGridSection.SetValue (global::Microsoft.Maui.Controls.VisualElement.BackgroundColorProperty, global::Microsoft.Maui.Graphics.Colors.Transparent);
			MainGridSection.SetValue (global::Microsoft.Maui.Controls.Grid.RowDefinitionsProperty, new global::Microsoft.Maui.Controls.RowDefinitionCollection
			{
				new global::Microsoft.Maui.Controls.RowDefinition{ Height = new global::Microsoft.Maui.GridLength(60d, global::Microsoft.Maui.GridUnitType.Absolute)},
				new global::Microsoft.Maui.Controls.RowDefinition{ Height = new global::Microsoft.Maui.GridLength(1, global::Microsoft.Maui.GridUnitType.Star)},
				new global::Microsoft.Maui.Controls.RowDefinition{ Height = new global::Microsoft.Maui.GridLength(1, global::Microsoft.Maui.GridUnitType.Auto)}
			});
			MainGridSection.SetValue (global::Microsoft.Maui.Controls.View.HorizontalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.FillAndExpand);
			MainGridSection.SetValue (global::Microsoft.Maui.Controls.View.VerticalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.FillAndExpand);
			headerGrid.SetValue (global::Microsoft.Maui.Controls.Grid.RowProperty, 0);
			headerGrid.SetValue (global::Microsoft.Maui.Controls.Grid.ColumnDefinitionsProperty, new global::Microsoft.Maui.Controls.ColumnDefinitionCollection
			{
				new global::Microsoft.Maui.Controls.ColumnDefinition{ Width = new global::Microsoft.Maui.GridLength(30d, global::Microsoft.Maui.GridUnitType.Absolute)},
				new global::Microsoft.Maui.Controls.ColumnDefinition{ Width = new global::Microsoft.Maui.GridLength(1, global::Microsoft.Maui.GridUnitType.Star)},
				new global::Microsoft.Maui.Controls.ColumnDefinition{ Width = new global::Microsoft.Maui.GridLength(1, global::Microsoft.Maui.GridUnitType.Auto)}
			});
			headerGrid.SetValue (global::Microsoft.Maui.Controls.View.HorizontalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.FillAndExpand);
			headerGrid.SetValue (global::Microsoft.Maui.Controls.VisualElement.BackgroundColorProperty, FindStaticResource("PrimaryBlueColor"));
			headerGrid.SetValue (global::Microsoft.Maui.Controls.VisualElement.HeightRequestProperty, 60d);
			backButton.SetValue (global::Microsoft.Maui.Controls.Grid.ColumnProperty, 0);
			backButton.SetValue (global::Microsoft.Maui.Controls.VisualElement.HeightRequestProperty, 26d);
			backButton.SetValue (global::Microsoft.Maui.Controls.VisualElement.WidthRequestProperty, 26d);
			backButton.SetValue (global::Microsoft.Maui.Controls.ImageButton.SourceProperty, 
	global::Microsoft.Maui.Controls.ImageSource.FromFile("ios_back.png")
			);
			backButton.SetValue (global::Microsoft.Maui.Controls.ImageButton.PaddingProperty, new global::Microsoft.Maui.Thickness(5d, 0d));
			backButton.SetValue (global::Microsoft.Maui.Controls.VisualElement.BackgroundColorProperty, global::Microsoft.Maui.Graphics.Colors.Transparent);
			backButton.SetValue (global::Microsoft.Maui.Controls.View.HorizontalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.EndAndExpand);
			backButton.Clicked += new global::System.EventHandler(this.backButton_Clicked);
			headerGrid.Children.Add (backButton);
			titleGrid.SetValue (global::Microsoft.Maui.Controls.Grid.ColumnProperty, 1);
			titleGrid.SetValue (global::Microsoft.Maui.Controls.Grid.ColumnDefinitionsProperty, new global::Microsoft.Maui.Controls.ColumnDefinitionCollection
			{
				new global::Microsoft.Maui.Controls.ColumnDefinition{ Width = new global::Microsoft.Maui.GridLength(25d, global::Microsoft.Maui.GridUnitType.Absolute)},
				new global::Microsoft.Maui.Controls.ColumnDefinition{ Width = new global::Microsoft.Maui.GridLength(1, global::Microsoft.Maui.GridUnitType.Star)}
			});
			titleGrid.SetValue (global::Microsoft.Maui.Controls.View.MarginProperty, new global::Microsoft.Maui.Thickness(10d, 0d, 0d, 0d));
			TitleIcon.SetValue (global::Microsoft.Maui.Controls.VisualElement.WidthRequestProperty, 25d);
			TitleIcon.SetValue (global::Microsoft.Maui.Controls.VisualElement.HeightRequestProperty, 25d);
			TitleIcon.SetValue (global::Microsoft.Maui.Controls.Image.AspectProperty, global::Microsoft.Maui.Aspect.AspectFit);
			TitleIcon.SetValue (global::Microsoft.Maui.Controls.Image.SourceProperty, 
	global::Microsoft.Maui.Controls.ImageSource.FromFile("multi_users_white")
			);
			titleGrid.Children.Add (TitleIcon);
			titleLabel.SetValue (global::Microsoft.Maui.Controls.Grid.ColumnProperty, 1);
			titleLabel.SetValue (global::Microsoft.Maui.Controls.View.MarginProperty, new global::Microsoft.Maui.Thickness(5d, 0d));
			titleLabel.SetValue (global::Microsoft.Maui.Controls.Label.FontSizeProperty, 16d);
			titleLabel.SetValue (global::Microsoft.Maui.Controls.Label.TextColorProperty, global::Microsoft.Maui.Graphics.Colors.White);
			titleLabel.SetValue (global::Microsoft.Maui.Controls.View.VerticalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.CenterAndExpand);
			titleLabel.SetBinding (global::Microsoft.Maui.Controls.Label.TextProperty, new global::Microsoft.Maui.Controls.Binding("SelectedMessage.Subject"));
			titleLabel.SetValue (global::Microsoft.Maui.Controls.Label.MaxLinesProperty, 1);
			titleLabel.SetValue (global::Microsoft.Maui.Controls.Label.LineBreakModeProperty, global::Microsoft.Maui.LineBreakMode.TailTruncation);
			titleGrid.Children.Add (titleLabel);
			headerGrid.Children.Add (titleGrid);
			MoreOptionButton.SetValue (global::Microsoft.Maui.Controls.Grid.ColumnProperty, 2);
			MoreOptionButton.SetValue (global::Microsoft.Maui.Controls.ImageButton.SourceProperty, 
	global::Microsoft.Maui.Controls.ImageSource.FromFile("veclipse")
			);
			MoreOptionButton.SetValue (global::Microsoft.Maui.Controls.VisualElement.WidthRequestProperty, 15d);
			MoreOptionButton.SetValue (global::Microsoft.Maui.Controls.VisualElement.HeightRequestProperty, 19d);
			MoreOptionButton.SetValue (global::Microsoft.Maui.Controls.View.MarginProperty, new global::Microsoft.Maui.Thickness(0d, 0d, 15d, 0d));
			MoreOptionButton.Clicked += new global::System.EventHandler(this.MoreOptionButton_Clicked);
			headerGrid.Children.Add (MoreOptionButton);
			MainGridSection.Children.Add (headerGrid);
			MessageDeatilList.SetValue (global::Microsoft.Maui.Controls.Grid.RowProperty, 1);
			MessageDeatilList.SetValue (global::Microsoft.Maui.Controls.View.VerticalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.StartAndExpand);
			MessageDeatilList.SetValue (global::Microsoft.Maui.Controls.ItemsView.ItemsUpdatingScrollModeProperty, global::Microsoft.Maui.Controls.ItemsUpdatingScrollMode.KeepLastItemInView);
			MessageDeatilList.SetValue (global::Microsoft.Maui.Controls.View.MarginProperty, new global::Microsoft.Maui.Thickness(0d, 0d, 0d, 90d));
			MessageDeatilList.SetBinding (global::Microsoft.Maui.Controls.ItemsView.ItemsSourceProperty, new global::Microsoft.Maui.Controls.Binding("GroupMessagesList"));
			MessageDeatilList.SetValue (global::Microsoft.Maui.Controls.ItemsView.RemainingItemsThresholdProperty, 2);
			var messageItemTemplate = new global::Microsoft.Maui.Controls.DataTemplate(LoadMessageTemplate);
			MessageDeatilList.SetValue (global::Microsoft.Maui.Controls.ItemsView.ItemTemplateProperty, messageItemTemplate);
			MainGridSection.Children.Add (MessageDeatilList);
			MainPage.Content = new global::Microsoft.Maui.Controls.Grid { Children = { MainGridSection } };
			EditorViewSection.SetValue (global::Microsoft.Maui.Controls.Grid.RowProperty, 2);
			EditorViewSection.SetValue (global::Microsoft.Maui.Controls.View.VerticalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.EndAndExpand);
			SendMessageControl.SetValue (global::Microsoft.Maui.Controls.Grid.RowDefinitionsProperty, new global::Microsoft.Maui.Controls.RowDefinitionCollection
			{
				new global::Microsoft.Maui.Controls.RowDefinition{ Height = new global::Microsoft.Maui.GridLength(1, global::Microsoft.Maui.GridUnitType.Auto)},
				new global::Microsoft.Maui.Controls.RowDefinition{ Height = new global::Microsoft.Maui.GridLength(50d, global::Microsoft.Maui.GridUnitType.Absolute)}
			});
			SendMessageControl.SetValue (global::Microsoft.Maui.Controls.VisualElement.IsVisibleProperty, false);
			SendMessageControl.SetValue (global::Microsoft.Maui.Controls.Grid.RowSpacingProperty, 10d);
			SendMessageControl.SetValue (global::Microsoft.Maui.Controls.Grid.ColumnDefinitionsProperty, new global::Microsoft.Maui.Controls.ColumnDefinitionCollection
			{
				new global::Microsoft.Maui.Controls.ColumnDefinition{ Width = new global::Microsoft.Maui.GridLength(20d, global::Microsoft.Maui.GridUnitType.Absolute)},
				new global::Microsoft.Maui.Controls.ColumnDefinition{ Width = new global::Microsoft.Maui.GridLength(1, global::Microsoft.Maui.GridUnitType.Star)},
				new global::Microsoft.Maui.Controls.ColumnDefinition{ Width = new global::Microsoft.Maui.GridLength(25d, global::Microsoft.Maui.GridUnitType.Absolute)}
			});
			SendMessageControl.SetValue (global::Microsoft.Maui.Controls.View.VerticalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.EndAndExpand);
			SendMessageControl.SetValue (global::Microsoft.Maui.Controls.VisualElement.BackgroundColorProperty, new global::Microsoft.Maui.Graphics.Color(0.16862746f, 0.16862746f, 0.16862746f, 1f));
			SendMessageControl.SetValue (global::Microsoft.Maui.Controls.Grid.ColumnSpacingProperty, 15d);
			SendMessageControl.SetValue (global::Microsoft.Maui.Controls.Layout.PaddingProperty, new global::Microsoft.Maui.Thickness(15d));
			attachmentsScroll.SetValue (global::Microsoft.Maui.Controls.Grid.RowProperty, 0);
			attachmentsScroll.SetValue (global::Microsoft.Maui.Controls.Grid.ColumnProperty, 0);
			attachmentsScroll.SetValue (global::Microsoft.Maui.Controls.Grid.ColumnSpanProperty, 3);
			attachmentsStack.SetBinding (global::Microsoft.Maui.Controls.BindableLayout.ItemsSourceProperty, new global::Microsoft.Maui.Controls.Binding("Attachments"));
			var attachmentItemTemplate = CreateAttachmentTemplate();
			attachmentsStack.SetValue (global::Microsoft.Maui.Controls.BindableLayout.ItemTemplateProperty, attachmentItemTemplate);
			attachmentsScroll.Content = attachmentsStack;
			SendMessageControl.Children.Add (attachmentsScroll);
			attachmentButton.SetValue (global::Microsoft.Maui.Controls.Grid.RowProperty, 1);
			attachmentButton.SetValue (global::Microsoft.Maui.Controls.Grid.ColumnProperty, 0);
			attachmentButton.SetValue (global::Microsoft.Maui.Controls.ImageButton.SourceProperty, 
	global::Microsoft.Maui.Controls.ImageSource.FromFile("add_attachment_plus.png")
			);
			attachmentButton.SetValue (global::Microsoft.Maui.Controls.VisualElement.BackgroundColorProperty, global::Microsoft.Maui.Graphics.Colors.Transparent);
			attachmentButton.SetBinding (global::Microsoft.Maui.Controls.ImageButton.CommandProperty, new global::Microsoft.Maui.Controls.Binding("AttachmentCommand"));
			attachmentButton.SetValue (global::Microsoft.Maui.Controls.ImageButton.CommandParameterProperty, messageContent);
			SendMessageControl.Children.Add (attachmentButton);
			messageFrame.SetValue (global::Microsoft.Maui.Controls.Compatibility.Layout.PaddingProperty, new global::Microsoft.Maui.Thickness(0d));
			messageFrame.SetValue (global::Microsoft.Maui.Controls.Grid.RowProperty, 1);
			messageFrame.SetValue (global::Microsoft.Maui.Controls.Grid.ColumnProperty, 1);
			var placeholderText = ((global::Microsoft.Maui.Controls.Xaml.IMarkupExtension)new global::RalriVio.LanguageResource.TranslateExtension() { Text = "SendAMessage" })
				.ProvideValue (CreateServiceProvider(messageContent, global::Microsoft.Maui.Controls.Editor.PlaceholderProperty));
			messageContent.SetValue (global::Microsoft.Maui.Controls.Editor.PlaceholderProperty, placeholderText);
			messageContent.SetBinding (global::Microsoft.Maui.Controls.Editor.TextProperty, new global::Microsoft.Maui.Controls.Binding("MessageText"));
			messageContent.SetValue (global::Microsoft.Maui.Controls.Editor.FontFamilyProperty, FindStaticResource("InterRegular"));
			messageContent.SetBinding (global::Microsoft.Maui.Controls.InputView.MaxLengthProperty, new global::Microsoft.Maui.Controls.Binding("MessageTextLength"));
			messageContent.SetValue (global::Microsoft.Maui.Controls.Editor.TextColorProperty, global::Microsoft.Maui.Graphics.Colors.Black);
			messageContent.SetValue (global::Microsoft.Maui.Controls.Editor.FontSizeProperty, 18d);
			messageContent.SetValue (global::Microsoft.Maui.Controls.VisualElement.BackgroundColorProperty, global::Microsoft.Maui.Graphics.Colors.White);
			messageContent.SetValue (global::Microsoft.Maui.Controls.Editor.PlaceholderColorProperty, global::Microsoft.Maui.Graphics.Colors.Gray);
			messageGrid.Children.Add (messageContent);
			messageFrame.Content = messageGrid;
			SendMessageControl.Children.Add (messageFrame);
			sendImage.SetValue (global::Microsoft.Maui.Controls.Grid.RowProperty, 1);
			sendImage.SetValue (global::Microsoft.Maui.Controls.Grid.ColumnProperty, 2);
			sendImage.SetValue (global::Microsoft.Maui.Controls.Image.SourceProperty, 
	global::Microsoft.Maui.Controls.ImageSource.FromFile("send_white.png")
			);
			sendTapGesture.Tapped += new global::System.EventHandler<global::Microsoft.Maui.Controls.TappedEventArgs>(this.TapGestureRecognizer_Tapped);
			sendImage.GestureRecognizers.Add(sendTapGesture);
			SendMessageControl.Children.Add (sendImage);
			EditorViewSection.Children.Add (SendMessageControl);
			var notReplyText = ((global::Microsoft.Maui.Controls.Xaml.IMarkupExtension)new global::RalriVio.LanguageResource.TranslateExtension() { Text = "YouCantReplyToThisConversation" })
				.ProvideValue (CreateServiceProvider(NotReplyLabel, global::Microsoft.Maui.Controls.Label.TextProperty));
			NotReplyLabel.SetValue (global::Microsoft.Maui.Controls.Label.TextProperty, notReplyText);
			NotReplyLabel.SetValue (global::Microsoft.Maui.Controls.View.MarginProperty, new global::Microsoft.Maui.Thickness(20d));
			NotReplyLabel.SetValue (global::Microsoft.Maui.Controls.VisualElement.IsVisibleProperty, false);
			NotReplyLabel.SetValue (global::Microsoft.Maui.Controls.View.HorizontalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.CenterAndExpand);
			NotReplyLabel.SetValue (global::Microsoft.Maui.Controls.Label.HorizontalTextAlignmentProperty, global::Microsoft.Maui.TextAlignment.Center);
			EditorViewSection.Children.Add (NotReplyLabel);
			((global::Microsoft.Maui.Controls.Grid)MainPage.Content).Children.Add (EditorViewSection);
			this.SetValue (global::Microsoft.Maui.Controls.ContentPage.ContentProperty, MainPage);
		}

		/// <summary>
		/// Looks up the page's own resources first, then the application's. A key found in neither
		/// throws KeyNotFoundException.
		/// </summary>
		private object FindStaticResource(string key)
		{
			if (this.Resources != null && this.Resources.TryGetValue(key, out var value))
				return value;
			var appResources = global::Microsoft.Maui.Controls.Application.Current?.Resources;
			if (appResources != null && appResources.TryGetValue(key, out value))
				return value;
			throw new global::System.Collections.Generic.KeyNotFoundException($"StaticResource not found for key {key}");
		}

		/// <summary>
		/// Gives the translate markup extension its target object and property. The object array
		/// lists the target, then this page as its parent; the name scope list is empty.
		/// </summary>
		private global::System.IServiceProvider CreateServiceProvider(object target, global::Microsoft.Maui.Controls.BindableProperty property)
		{
			var provider = new global::Microsoft.Maui.Controls.Xaml.Internals.XamlServiceProvider();
			provider.Add (typeof(global::Microsoft.Maui.Controls.Xaml.IProvideValueTarget), new global::Microsoft.Maui.Controls.Xaml.Internals.SimpleValueTargetProvider (new object[] { target, this, }, property, new global::Microsoft.Maui.Controls.Internals.INameScope[0], false));
			return provider;
		}

    /// <summary>
    /// Builds one row of the message list; its BindingContext is one item of GroupMessagesList.
    /// Each row gets its own NameScope, so every row can register the name AttachmentList without
    /// clashing with the others.
    /// </summary>
    private View LoadMessageTemplate()
    {
        var root = new StackLayout();
        var nameScope = new NameScope();
        NameScope.SetNameScope(root, nameScope);

        var headerGrid = new Grid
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
            },
            ColumnSpacing = 0,
            Margin = new Thickness(4, 10)
        };

        var senderImage = new Image
        {
            Aspect = Aspect.AspectFit,
            WidthRequest = 20,
            HeightRequest = 20
        };
        Grid.SetRow(senderImage, 0);
        senderImage.SetBinding(Image.SourceProperty, "SenderType");
        headerGrid.Children.Add(senderImage);

        var nameLabel = new Label();
        Grid.SetRow(nameLabel, 0);
        Grid.SetColumn(nameLabel, 1);
        nameLabel.SetBinding(Label.TextProperty, "Name");
        headerGrid.Children.Add(nameLabel);

        root.Children.Add(headerGrid);

        var messageLayout = new StackLayout
        {
            Margin = new Thickness(15, 0)
        };
        Grid.SetRow(messageLayout, 1);
        Grid.SetColumn(messageLayout, 1);

        var beforeUrlLabel = new Label
        {
            TextType = TextType.Text
        };
        // Bound to FormattedText, not Text, so the item supplies already-styled spans.
        beforeUrlLabel.SetBinding(Label.FormattedTextProperty, "BeforeURLDetails");
        messageLayout.Children.Add(beforeUrlLabel);

        var urlLabel = new Label
        {
            IsVisible = false,
            TextColor = Colors.Blue,
            TextDecorations = TextDecorations.Underline,
            TextType = TextType.Html
        };
        urlLabel.SetBinding(Label.TextProperty, "URLDetails");

        var openUrlTap = new TapGestureRecognizer
        {
            NumberOfTapsRequired = 1
        };
        // The source is the list, so the path resolves to the page's view model rather than the
        // row item. The "." parameter passes the tapped message item to the command.
        openUrlTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.OpenURLCommand", source: MessageDeatilList));
        openUrlTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
        urlLabel.GestureRecognizers.Add(openUrlTap);

        var openAttachmentTap = new TapGestureRecognizer
        {
            NumberOfTapsRequired = 1
        };
        openAttachmentTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.OpenAttachmentCommand", source: MessageDeatilList));
        openAttachmentTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
        urlLabel.GestureRecognizers.Add(openAttachmentTap);

        messageLayout.Children.Add(urlLabel);

        var afterUrlLabel = new Label
        {
            TextType = TextType.Html
        };
        afterUrlLabel.SetBinding(Label.TextProperty, "AfterURLDetails");
        messageLayout.Children.Add(afterUrlLabel);

        root.Children.Add(messageLayout);

        var attachmentList = new StackLayout
        {
            StyleId = "AttachmentList"
        };
        ((INameScope)nameScope).RegisterName("AttachmentList", attachmentList);
        Grid.SetRow(attachmentList, 1);
        Grid.SetColumn(attachmentList, 0);
        Grid.SetColumnSpan(attachmentList, 3);
        // Binds the item's own AttachmentList. Each entry is built by LoadAttachmentTemplate
        // inside the same row.
        attachmentList.SetBinding(BindableLayout.ItemsSourceProperty, "AttachmentList");
        BindableLayout.SetItemTemplate(attachmentList, new DataTemplate(LoadAttachmentTemplate));
        root.Children.Add(attachmentList);

        var dateLabel = new Label
        {
            Margin = new Thickness(5, 0, 20, 0),
            HorizontalOptions = LayoutOptions.EndAndExpand
        };
        Grid.SetRow(dateLabel, 1);
        Grid.SetColumn(dateLabel, 1);
        dateLabel.SetBinding(Label.TextProperty, "DateCreated");
        root.Children.Add(dateLabel);

        var separator = new BoxView
        {
            HeightRequest = 2,
            Color = new Color(0.9490196f, 0.9490196f, 0.9490196f, 1f),
            Margin = new Thickness(15, 5)
        };
        root.Children.Add(separator);

        return root;
    }

    /// <summary>
    /// Builds one sent attachment inside a message row as a rounded frame holding an icon and a
    /// title. A tap passes the attachment item to the view model's OpenAttachmentCommand, reached
    /// through the list's BindingContext.
    /// </summary>
    private View LoadAttachmentTemplate()
    {
        var grid = new Grid()
        {
            ColumnDefinitions =
            {
                new ColumnDefinition{Width = new GridLength(15)},
                new ColumnDefinition{Width = new GridLength (1, GridUnitType.Star)},
            },
        };
        grid.SetValue(Grid.ColumnProperty, 1);

        var tapGestureRecognizer = new TapGestureRecognizer();
        tapGestureRecognizer.NumberOfTapsRequired = 1;

        tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding { Path = "BindingContext.OpenAttachmentCommand", Source = MessageDeatilList });
        tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));

        grid.GestureRecognizers.Add(tapGestureRecognizer);

        // Attachment
        var imgaAttachment = new Image { WidthRequest = 15, HeightRequest = 15 };
        imgaAttachment.SetValue(Grid.ColumnProperty, 0);
        imgaAttachment.Source = ImageSource.FromFile("attachment");

        // Title
        var titleLabel = new Label() { Margin = new Thickness(5,0,0,0), FontAttributes = FontAttributes.Bold };
        titleLabel.SetValue(Grid.ColumnProperty, 1);
        titleLabel.SetBinding(Label.TextProperty, new Binding("FileTitle"));

        titleLabel.LineBreakMode = LineBreakMode.MiddleTruncation;
        // FromRgb takes 0–255 channel values.
        titleLabel.TextColor = Color.FromRgb(94,109,209);

        grid.Children.Add(imgaAttachment);
        grid.Children.Add(titleLabel);

        var frame = new Frame
        {
            Margin = new Thickness(20, 0),
            CornerRadius = 15,
            Padding = 5,
            HasShadow = false,

            Content = grid
        };

        return frame;
    }

	/// <summary>
	/// Template for attachments waiting to be sent, shown above the editor and bound to the view
	/// model's Attachments. Each row shows the file name in white with a remove button.
	/// </summary>
	private DataTemplate CreateAttachmentTemplate()
	{
		return new DataTemplate(() =>
		{
			Grid grid = new Grid
			{
				HeightRequest = 20.0,
				ColumnDefinitions =
				{
					new ColumnDefinition { Width = GridLength.Star },
					new ColumnDefinition { Width = new GridLength(25.0) }
				}
			};

			Label label = new Label
			{
				TextColor = Colors.White
			};
			label.SetBinding(Label.TextProperty, nameof(ChatAttachment.originalFileName));
			grid.Children.Add(label);

			ImageButton imageButton = new ImageButton
			{
				Source = ImageSource.FromFile("cross"),
				BackgroundColor = Colors.Transparent
			};
			Grid.SetColumn(imageButton, 1);
			// The command is taken from the page's BindingContext, not the row's, so every row
			// calls the page's remove command.
			imageButton.SetBinding(ImageButton.CommandProperty, new Binding("BindingContext.RemoveAttachmentCommand", source: MessageAndReplyPage));
			// The "." parameter passes this row's attachment, so the remove command knows which
			// entry to drop.
			imageButton.SetBinding(ImageButton.CommandParameterProperty, ".");
			grid.Children.Add(imageButton);

			return grid;
		});
	}

    #region  DisPose
    /// <summary>
    /// Only calls GC.SuppressFinalize; it releases nothing else itself.
    /// </summary>
    public void Dispose()
    {
	    GC.SuppressFinalize(this);
    }
    #endregion
}
