using Microsoft.Maui.Controls.Shapes;
using RalriVio.Models;
namespace RalriVio.Pages.Coach;
public partial class MessageDetailsAndReplyPage : ContentPage
{
    /// <summary>
    /// Builds one thread entry per item; every binding path resolves against that item, so it must
    /// expose SenderType, Name, the three URL text parts, AttachmentList and DateCreated.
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
        // Indexing Resources throws if the key is missing, so these style and colour keys must
        // exist in the application resources.
        nameLabel.Style = (Style)Application.Current.Resources["InterBoldLabelStyle"];
        messageGrid.Add(nameLabel, 1, 0);

        var messageStack = new StackLayout();

        var beforeUrlLabel = new Label { TextType = TextType.Text };
        // FormattedText takes a FormattedString, so BeforeURLDetails must supply one rather than
        // plain text.
        beforeUrlLabel.SetBinding(Label.FormattedTextProperty, new Binding("BeforeURLDetails"));
        beforeUrlLabel.Style = (Style)Application.Current.Resources["InterRegularLabelStyle"];
        messageStack.Children.Add(beforeUrlLabel);

        // Starts hidden and nothing here shows it, so the link and its taps stay unreachable until
        // some other code sets IsVisible.
        var urlLabel = new Label
        {
            IsVisible = false,
            TextColor = Colors.Blue,
            TextType = TextType.Html
        };
        urlLabel.SetBinding(Label.TextProperty, new Binding("URLDetails"));
        urlLabel.Style = (Style)Application.Current.Resources["InterRegularLabelStyle"];

        var openUrlTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
        // The item's own context has no commands, so the command is taken from MessageDeatilList's
        // BindingContext while the item itself goes in as the parameter.
        openUrlTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.OpenURLCommand", source: MessageDeatilList));
        openUrlTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
        urlLabel.GestureRecognizers.Add(openUrlTap);

        var openAttachmentTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
        openAttachmentTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.OpenAttachmentCommand", source: MessageDeatilList));
        openAttachmentTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
        // Both recognizers need one tap, so a single tap on the link runs the open-URL and
        // open-attachment commands, each with the same item.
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
        // The attachment rows are rebuilt from this collection, one LoadAttachmentTemplate
        // instance per attachment; an empty collection gives no rows.
        attachmentList.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("AttachmentList"));
        BindableLayout.SetItemTemplate(attachmentList, new DataTemplate(LoadAttachmentTemplate));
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

        // Hidden by default and given fixed text rather than a binding, so every entry carries the
        // same notice.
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
        // Added without a position, so the icon goes to cell 0,0 beside the label in column 1.
        leftGroupGrid.Children.Add(leftGroupImage);

        var leftGroupLabel = new Label { Text = "Alex Carter left the group" };
        leftGroupLabel.Style = (Style)Application.Current.Resources["InterRegularLabelStyle"];
        leftGroupLabel.SetValue(Label.TextColorProperty, Application.Current.Resources["LightGray"]);
        leftGroupLabel.FontSize = 13;
        leftGroupGrid.Add(leftGroupLabel, 1, 0);

        container.Children.Add(leftGroupGrid);

        return container;
    }
}
