using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace RalriVio.Pages.Coach;

public partial class SelectUsersForVideoCallPage : ContentPage
{
    private DataTemplate CreateRecipientTemplate()
    {
        // Template to Load Data
        return new DataTemplate(() =>
        {
            // Row 1 is one unit high and holds nothing, so it acts as a gap under each entry;
            // column 2 is likewise an empty 10-wide spacer.
            Grid gd = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                RowDefinitions =
                {
                    new RowDefinition { Height = 50 },
                    new RowDefinition { Height = 1 }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = 40 }, // Checkbox Column
                    new ColumnDefinition { Width = 40 }, // Profile Column
                    new ColumnDefinition { Width = 10 }, // Space Column
                    new ColumnDefinition {Width=GridLength.Star}, // Content Text
                }
            };

            CheckBox cb = new CheckBox();
            // Binding paths are plain strings: each row item needs IsCbEnabled, IsSelected and
            // Opacity, and a misnamed property fails silently, leaving the default.
            cb.SetBinding(Microsoft.Maui.Controls.VisualElement.IsEnabledProperty, "IsCbEnabled");
            // CheckBox.IsChecked binds two-way by default, so ticking a box writes back to the
            // item's IsSelected.
            cb.SetBinding(CheckBox.IsCheckedProperty, "IsSelected");
            cb.SetBinding(Microsoft.Maui.Controls.VisualElement.OpacityProperty, "Opacity");

            ContentView cv = new ContentView
            {
                WidthRequest = 25,
                HeightRequest = 25,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Content = cb
            };
            Grid.SetRow(cv, 0);
            Grid.SetColumn(cv, 0);
            gd.Children.Add(cv);

            Label initialsLabel = new Label
            {
                FontSize = 14,
                HorizontalTextAlignment = Microsoft.Maui.TextAlignment.Center,
                TextColor = Microsoft.Maui.Graphics.Colors.White,
                VerticalTextAlignment = Microsoft.Maui.TextAlignment.Center
            };
            initialsLabel.SetBinding(Label.TextProperty, "Initials");

            // Width 40 from column 1 and height 50 minus the 5+5 margins give a 40 by 40 box, so
            // CornerRadius 20 draws a circle; matching border and background colours hide its
            // edge.
            Frame frImg = new Frame
            {
                Margin = new Thickness(0, 5, 0, 5),
                Padding = new Thickness(3),
                BackgroundColor = new Color(112f / 255, 112f / 255, 112f / 255, 1),
                BorderColor = new Color(112f / 255, 112f / 255, 112f / 255, 1),
                CornerRadius = 20,
                HasShadow = false,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = new Grid
                {
                    Children =
                    {
                        initialsLabel
                    }
                }
            };
            Grid.SetRow(frImg, 0);
            Grid.SetColumn(frImg, 1);
            gd.Children.Add(frImg);

            Label nameLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 12,
                HorizontalOptions = LayoutOptions.Start,
                TextColor = new Color(52f / 255, 52f / 255, 52f / 255, 1),
                VerticalOptions = LayoutOptions.Center
            };
            nameLabel.SetBinding(Label.TextProperty, "RecipientName");

            Label roleLabel = new Label
            {
                Margin = new Thickness(0, 7, 0, 0),
                FontAttributes = FontAttributes.None,
                FontSize = 12,
                HorizontalOptions = LayoutOptions.Start,
                TextColor = new Color(52f / 255, 52f / 255, 52f / 255, 1),
                VerticalOptions = LayoutOptions.Center
            };
            roleLabel.SetBinding(Label.TextProperty, "RoleType");

            // HeightRequest 40 keeps the name and the role, with its 7-unit top margin, inside the
            // 50-high row.
            StackLayout SL2 = new StackLayout
            {
                HeightRequest = 40,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Children =
                {
                    nameLabel,
                    roleLabel
                }
            };
            Grid.SetRow(SL2, 0);
            Grid.SetColumn(SL2, 3);
            gd.Children.Add(SL2);

            // The factory runs once per row, so each row gets its own controls; wrapping them in a
            // ViewCell ties this template to a cell-based list.
            return new ViewCell { View = gd };
        });
    }
}
