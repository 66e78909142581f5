using Microsoft.Maui.Controls.Internals;

namespace RalriVio.Pages.Parent;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class MessageDetailsAndReplyPage : ContentPage
{
    public MessageDetailsAndReplyPage()
	{
        InitializeComponent();
    }

    private View LoadMessageTemplate()
    {
        var root = new StackLayout();
        var nameScope = new NameScope();
        // Each template instance gets its own name scope, so every message can register
        // "AttachmentList" without clashing with the same name in other messages.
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

        // The 20x20 icon sits inside the 40-unit first column.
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
        // This binds FormattedText, so BeforeURLDetails must be a FormattedString, not plain text.
        beforeUrlLabel.SetBinding(Label.FormattedTextProperty, "BeforeURLDetails");
        messageLayout.Children.Add(beforeUrlLabel);

        // Starts hidden; nothing in this template makes it visible.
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
        // The template's BindingContext is the message item, so the command is read from
        // MessageDeatilList's BindingContext instead; "." passes the tapped message item as the
        // parameter.
        openUrlTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.OpenURLCommand", source: MessageDeatilList));
        openUrlTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
        urlLabel.GestureRecognizers.Add(openUrlTap);

        var openAttachmentTap = new TapGestureRecognizer
        {
            NumberOfTapsRequired = 1
        };
        // Bound to the same source and parameter as the URL tap, so both recognizers receive the
        // message item.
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
        nameScope.RegisterName("AttachmentList", attachmentList);
        Grid.SetRow(attachmentList, 1);
        Grid.SetColumn(attachmentList, 0);
        Grid.SetColumnSpan(attachmentList, 3);
        attachmentList.SetBinding(BindableLayout.ItemsSourceProperty, "AttachmentList");
        // LoadAttachmentTemplate runs once for each attachment item, building a separate view per
        // entry.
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

        // Each channel is 242/255, which gives a light grey line.
        var separator = new BoxView
        {
            HeightRequest = 2,
            Color = new Color(0.9490196f, 0.9490196f, 0.9490196f, 1f),
            Margin = new Thickness(15, 5)
        };
        root.Children.Add(separator);

        return root;
    }
}
