using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using LorvaRel.Objects;
using RalriVio.LanguageResource;
using RalriVio.Models;
using RalriVio.Services;
using System.Net.Http;
using System.Runtime.CompilerServices;

namespace RalriVio.Pages.Coach;

public partial class SearchStudentDetailPage : ContentPage
{
    private sealed partial class sj
    {
        internal object LoadDataTemplate()
        {
            // 0.20392157 is 52/255, so every label shares this dark gray.
            var textColor = new Color(0.20392157f, 0.20392157f, 0.20392157f, 1f);

            // The right padding is zero so the arrow column sits against the cell's edge.
            var grid = new Grid
            {
                Padding = new Thickness(5.0, 5.0, 0.0, 5.0),
                ColumnSpacing = 0.0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowSpacing = 0.0,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            // The row's height and visibility come from the bound item's LVFooterHeight and
            // LVFooterVisible, not from the 40-unit row definition, so a hidden or resized item
            // changes the whole cell.
            grid.SetBinding(VisualElement.HeightRequestProperty, new Binding("LVFooterHeight"));
            grid.SetBinding(VisualElement.IsVisibleProperty, new Binding("LVFooterVisible"));
            // There is a single 40-unit row, and every child below is placed in row 0.
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40.0) });
            // The two star columns share whatever is left after the fixed 100, 45 and 30 columns
            // in a 5:4 ratio. For example, with 535 units of width inside the padding, 360 remain,
            // giving 200 to the name column and 160 to the school column.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5.0, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(100.0) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(45.0) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(4.0, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30.0) });

            // Name and birth date are stacked in column 0 so both fit inside one grid row.
            var stackLayout = new StackLayout
            {
                BackgroundColor = Colors.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Spacing = 0.0,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(stackLayout, 0);
            Grid.SetColumn(stackLayout, 0);

            // Only the name truncates with an ellipsis, because its column shrinks with the screen
            // width.
            var nameLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 12.0,
                HorizontalOptions = LayoutOptions.Start,
                LineBreakMode = LineBreakMode.TailTruncation,
                TextColor = textColor,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            nameLabel.SetBinding(Label.TextProperty, new Binding("Name"));
            stackLayout.Children.Add(nameLabel);

            var birthDateLabel = new Label
            {
                FontSize = 9.0,
                HorizontalOptions = LayoutOptions.Start,
                TextColor = textColor,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            birthDateLabel.SetBinding(Label.TextProperty, new Binding("DoBToStringExtra"));
            stackLayout.Children.Add(birthDateLabel);
            grid.Children.Add(stackLayout);

            var studentIdLabel = new Label
            {
                FontSize = 11.0,
                HorizontalOptions = LayoutOptions.Center,
                TextColor = textColor,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(studentIdLabel, 0);
            Grid.SetColumn(studentIdLabel, 1);
            studentIdLabel.SetBinding(Label.TextProperty, new Binding("SID"));
            grid.Children.Add(studentIdLabel);

            var gradeLabel = new Label
            {
                FontSize = 11.0,
                HorizontalOptions = LayoutOptions.Center,
                TextColor = textColor,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(gradeLabel, 0);
            Grid.SetColumn(gradeLabel, 2);
            gradeLabel.SetBinding(Label.TextProperty, new Binding("GradeExtra"));
            grid.Children.Add(gradeLabel);

            var schoolLabel = new Label
            {
                FontSize = 10.0,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                TextColor = textColor,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(schoolLabel, 0);
            Grid.SetColumn(schoolLabel, 3);
            schoolLabel.SetBinding(Label.TextProperty, new Binding("School"));
            grid.Children.Add(schoolLabel);

            var image = new Image
            {
                Margin = new Thickness(0.0, 0.0, 0.0, 0.0),
                HeightRequest = 20.0,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Source = ImageSource.FromFile("arrow_right.png"),
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetRow(image, 0);
            Grid.SetColumn(image, 4);
            grid.Children.Add(image);

            // The grid is wrapped in a ViewCell because the template result is used as a list
            // cell.
            var viewCell = new ViewCell
            {
                View = grid
            };
            return viewCell;
        }
    }
}
