using CommunityToolkit.Maui.Behaviors;
using RalriVio.Models;
using RalriVio.ViewModels;
using CommunityToolkit.Maui.Views;
using RalriVio.Controls;
using Acr.UserDialogs;
using RalriVio.LanguageResource;

#if IOS
using UIKit;
using RalriVio.Platforms.iOS;
#elif ANDROID
using RalriVio.Platforms.Android;
#endif

using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Firebase.CloudMessaging;
using System.Net.Http;
using static Microsoft.Maui.ApplicationModel.Permissions;
using Mopups.Services;
using Plugin.Firebase.CloudMessaging.EventArgs;
using RalriVio.Pages.Coach;
using Microsoft.Maui.Controls.Shapes;

namespace RalriVio.Pages.Coach;

public partial class MessageDetailsAndReplyPage : ContentPage
{
    public MessageDetailsAndReplyPage()
    {
        InitializeComponent();
    }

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

    private object FindResource(string key)
    {
        if (Resources.TryGetValue(key, out var value))
            return value;
        return Application.Current?.Resources.TryGetValue(key, out value) == true ? value : null;
    }
}
