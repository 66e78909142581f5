using System;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace RalriVio.Views;

public partial class GuardianNoteView : ContentView
{
    /// <summary>
    /// Builds the layout for a single note row. Every binding resolves against the row's
    /// BindingContext, so the same tree works for any note item.
    /// </summary>
    private View LoadNoteTemplate()
    {
        var tapGesture = new TapGestureRecognizer();
        var leftDivider = new BoxView();
        var iconImage = new Image();
        var iconDivider = new BoxView();
        var createdByLabel = new Label();
        var dateSpan = new Span();
        var newLineSpan = new Span();
        var timeSpan = new Span();
        var dateText = new FormattedString();
        var dateLabel = new Label();
        var authorGrid = new Grid();
        var authorDivider = new BoxView();
        var detailsLabel = new Label();
        var rightDivider = new BoxView();
        var bottomDivider = new BoxView();
        var noteGrid = new Grid();

        // Row 1 is one unit high and exists only for the bottom divider that separates this note
        // from the next.
        noteGrid.RowDefinitions = new RowDefinitionCollection(new RowDefinition(GridLength.Star), new RowDefinition(new GridLength(1.0)));
        // Columns 0, 2, 4 and 6 are one unit wide and hold only the vertical grey dividers. Column
        // 3 is fixed at 100 for author and date, and column 5 takes all remaining width for the
        // note text.
        noteGrid.ColumnDefinitions = new ColumnDefinitionCollection(
            new ColumnDefinition(new GridLength(1.0)),
            new ColumnDefinition(GridLength.Auto),
            new ColumnDefinition(new GridLength(1.0)),
            new ColumnDefinition(new GridLength(100.0)),
            new ColumnDefinition(new GridLength(1.0)),
            new ColumnDefinition(GridLength.Star),
            new ColumnDefinition(new GridLength(1.0)));
        noteGrid.Margin = new Thickness(5.0, 0.0, 0.0, 0.0);

        tapGesture.Tapped += TapGestureRecognizer_Tapped;
        // Binding to "." sets the command parameter to the row's own BindingContext, which is how
        // the tap handler receives the tapped note.
        tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
        noteGrid.GestureRecognizers.Add(tapGesture);

        Grid.SetRow(leftDivider, 0);
        Grid.SetColumn(leftDivider, 0);
        leftDivider.Color = Colors.Gray;
        leftDivider.HorizontalOptions = LayoutOptions.Start;
        noteGrid.Children.Add(leftDivider);

        Grid.SetRow(iconImage, 0);
        Grid.SetColumn(iconImage, 1);
        iconImage.SetBinding(Image.SourceProperty, new Binding("MessageIcon"));
        iconImage.Aspect = Aspect.AspectFit;
        iconImage.HeightRequest = 20.0;
        iconImage.Margin = new Thickness(5.0, 0.0, 5.0, 0.0);
        noteGrid.Children.Add(iconImage);

        Grid.SetRow(iconDivider, 0);
        Grid.SetColumn(iconDivider, 2);
        iconDivider.Color = Colors.Gray;
        iconDivider.HorizontalOptions = LayoutOptions.Start;
        noteGrid.Children.Add(iconDivider);

        Grid.SetRow(authorGrid, 0);
        Grid.SetColumn(authorGrid, 3);
        // Two equal star rows split the cell's height between the author name and the date block.
        authorGrid.RowDefinitions = new RowDefinitionCollection(new RowDefinition(GridLength.Star), new RowDefinition(GridLength.Star));
        authorGrid.Margin = new Thickness(5.0, 0.0, 5.0, 0.0);

        Grid.SetRow(createdByLabel, 0);
        createdByLabel.SetBinding(Label.TextProperty, new Binding("CreatedByUser"));
        createdByLabel.MaxLines = 2;
        createdByLabel.LineBreakMode = LineBreakMode.TailTruncation;
        authorGrid.Children.Add(createdByLabel);

        Grid.SetRow(dateLabel, 1);
        // The font size is chosen by device type: 18 on tablets and 12 on phones.
        dateLabel.FontSize = new OnIdiom<double> { Tablet = 18, Phone = 12 };
        dateLabel.VerticalOptions = LayoutOptions.Center;
        dateSpan.SetBinding(Span.TextProperty, new Binding("createdDate", stringFormat: "{0:dd/MM/yyyy}"));
        dateText.Spans.Add(dateSpan);
        // This newline span puts the time on its own line under the date inside one label.
        newLineSpan.Text = "\n";
        dateText.Spans.Add(newLineSpan);
        timeSpan.SetBinding(Span.TextProperty, new Binding("createdDate", stringFormat: "{0:HH:mm tt}"));
        dateText.Spans.Add(timeSpan);
        dateLabel.FormattedText = dateText;
        authorGrid.Children.Add(dateLabel);
        noteGrid.Children.Add(authorGrid);

        Grid.SetRow(authorDivider, 0);
        Grid.SetColumn(authorDivider, 4);
        authorDivider.Color = Colors.Gray;
        authorDivider.HorizontalOptions = LayoutOptions.Start;
        noteGrid.Children.Add(authorDivider);

        Grid.SetRow(detailsLabel, 0);
        Grid.SetColumn(detailsLabel, 5);
        detailsLabel.SetBinding(Label.TextProperty, new Binding("Details"));
        detailsLabel.Margin = new Thickness(5.0, 0.0, 5.0, 0.0);
        detailsLabel.MaxLines = 2;
        detailsLabel.LineBreakMode = LineBreakMode.TailTruncation;
        noteGrid.Children.Add(detailsLabel);

        Grid.SetRow(rightDivider, 0);
        Grid.SetColumn(rightDivider, 6);
        rightDivider.Color = Colors.Gray;
        rightDivider.HorizontalOptions = LayoutOptions.Start;
        noteGrid.Children.Add(rightDivider);

        Grid.SetRow(bottomDivider, 1);
        Grid.SetColumn(bottomDivider, 0);
        // Spans all seven columns so the divider runs the full width of the row.
        Grid.SetColumnSpan(bottomDivider, 7);
        bottomDivider.Color = Colors.Gray;
        bottomDivider.HorizontalOptions = LayoutOptions.FillAndExpand;
        // Aligning to End keeps the line at the bottom edge of the one-unit row.
        bottomDivider.VerticalOptions = LayoutOptions.End;
        noteGrid.Children.Add(bottomDivider);

        return noteGrid;
    }
}
