using Microsoft.Maui.Controls.Xaml;
using RalriVio.Controls;
using RalriVio.LanguageResource;

namespace RalriVio.Pages.Coach;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class MessageDetailsAndReplyPage : ContentPage
{
    /// <summary>
    /// Holds this page itself, assigned at the start of InitializeComponent.
    /// </summary>
    private MessageDetailsAndReplyPage MessageDetailsReplyPage;
    private FixedScrollView MainPage;
    private ImageButton backButton;
    private Image TitleIcon;
    private ImageButton MoreOptionButton;
    private CollectionView MessageDeatilList;
    private Editor MessageEditor;
    private Label NotReplyLabel;

    public MessageDetailsAndReplyPage()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Builds the whole page in code; bindings such as GroupMessagesList and
    /// IsSendMessageControlVisible resolve only once a BindingContext exposing them is set.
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
            ItemTemplate = new DataTemplate(LoadMessageItemTemplate)
        };
        Grid.SetRow(MessageDeatilList, 1);
        Grid.SetColumn(MessageDeatilList, 0);
        MessageDeatilList.SetBinding(ItemsView.ItemsSourceProperty, "GroupMessagesList");
        messagesGrid.Children.Add(MessageDeatilList);
        contentGrid.Children.Add(messagesGrid);
        MainPage.Children.Add(contentGrid);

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
        BindableLayout.SetItemTemplate(attachmentsLayout, new DataTemplate(LoadAttachmentItemTemplate));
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
        MainPage.Children.Add(footerGrid);

        Content = MainPage;
    }
}
