using Microsoft.AppCenter.Crashes;
using Plugin.Firebase.CloudMessaging;
using LorvaRel.Helpers;
using LorvaRel.Objects;
using RalriVio.ViewModels;

namespace RalriVio.Pages.Parent;

public partial class MessageDetailsAndReplyPage : ContentPage
{
    #region Constructors
    public MessageDetailsAndReplyPage(MessageDetailsAndReplyViewModel instance)
    {
        try
        {
            InitializeComponent();

            BindingContext = instance;

            dataTemplateSelectorParentSender.NewMessageFileList =
       new DataTemplate(() =>
        {
            // The first column is 15 wide to match the 15x15 paperclip icon. The title fills the
            // rest.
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

            // The item's BindingContext is the file, so the command is taken from the message
            // list's BindingContext (the view model) and the tapped file is passed as its
            // parameter.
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

            // Middle truncation keeps the start and end of a long file title, such as its
            // extension, visible.
            titleLabel.LineBreakMode = LineBreakMode.MiddleTruncation;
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
        });
        }
        catch (Exception ex)
        {
            // Failures here are reported but not rethrown, so the page can still open without this
            // template.
            Crashes.TrackError(ex);
        }
    }
    #endregion Constructors

}
