using RalriVio.Controls;
using RalriVio.LanguageResource;
using RalriVio.Model;
using RalriVio.Services;
using Microsoft.Maui.Controls.Xaml;

namespace RalriVio.Pages.Coach;

public partial class StudentInjuriesTabPage : ContentView
{
    /// <summary>
    /// Builds the item template for the open-injuries list. The argument is used only as a binding
    /// source, so the tap command resolves from that view's BindingContext rather than from each
    /// injury item.
    /// </summary>
    private static DataTemplate CreateOpenInjuryItemTemplate(object openInjuriesListView)
    {
        return new DataTemplate(() =>
        {
            var card = new Frame
            {
                Margin = new Thickness(0),
                Padding = new Thickness(5),
                HasShadow = false,
                CornerRadius = 15f
            };
            card.SetDynamicResource(VisualElement.BackgroundColorProperty, "BackgroundColor2");

            var tap = new TapGestureRecognizer();
            // Each card's BindingContext is the injury item, so the command path must go through
            // the list view's BindingContext to reach the page-level InjuryTapCommand.
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.InjuryTapCommand", source: openInjuriesListView));
            // "." passes the whole bound injury item as the command parameter.
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            card.GestureRecognizers.Add(tap);

            // The trigger compares against the string "False". The bound IsAllowedToEdit value has
            // to match it after conversion, or the card stays at BackgroundColor2.
            var notEditableTrigger = new DataTrigger(typeof(Frame))
            {
                Binding = new Binding("IsAllowedToEdit"),
                Value = "False"
            };
            notEditableTrigger.Setters.Add(new Setter
            {
                Property = VisualElement.BackgroundColorProperty,
                Value = Color.FromArgb("#B3B3B3")
            });
            // When the trigger no longer matches, the card falls back to the dynamic
            // BackgroundColor2 resource set above.
            card.Triggers.Add(notEditableTrigger);

            var cardGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            var cardRow = new RowDefinition();
            // A tablet gets a 70-unit row and a phone a 50-unit row. On any other idiom the row
            // keeps its default height.
            SetByIdiom(cardRow, RowDefinition.HeightProperty, new GridLength(70), new GridLength(50));
            cardGrid.RowDefinitions.Add(cardRow);
            cardGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            cardGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            cardGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var partImage = new Image
            {
                Margin = new Thickness(1, 0, 0, 0),
                Aspect = Aspect.AspectFit,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            SetByIdiom(partImage, VisualElement.WidthRequestProperty, 70d, 50d);
            partImage.SetBinding(Image.SourceProperty, new Binding("ImagePart"));
            Grid.SetRow(partImage, 0);
            Grid.SetColumn(partImage, 0);
            cardGrid.Children.Add(partImage);

            var detailsGrid = new Grid
            {
                Margin = new Thickness(10, 0, 10, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start
            };
            detailsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            detailsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            detailsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            detailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            detailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            // The outer columns are Star and the middle is Auto, so the count values sit between
            // the date/sport column and the caption column.
            detailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var complaintLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                TextColor = Colors.White
            };
            SetByIdiom(complaintLabel, Label.FontSizeProperty, 16d, 13d);
            complaintLabel.SetBinding(Label.TextProperty, new Binding("ChiefComplaint"));
            Grid.SetRow(complaintLabel, 0);
            Grid.SetColumn(complaintLabel, 0);
            // The complaint spans all three columns so that a long complaint is not squeezed by
            // the count and caption columns.
            Grid.SetColumnSpan(complaintLabel, 3);
            detailsGrid.Children.Add(complaintLabel);

            var dateLabel = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                TextColor = Colors.White,
                VerticalOptions = LayoutOptions.EndAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            SetByIdiom(dateLabel, Label.FontSizeProperty, 16d, 11d);
            // For example, an offset on 5 March 2024 renders as "Mar 05, 2024", using the current
            // culture's month name.
            dateLabel.SetBinding(Label.TextProperty, new Binding("InjuryDateOffset", stringFormat: "{0:MMM dd, yyyy}"));
            Grid.SetRow(dateLabel, 1);
            Grid.SetColumn(dateLabel, 0);
            detailsGrid.Children.Add(dateLabel);

            var sportLabel = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                TextColor = Colors.White,
                VerticalOptions = LayoutOptions.EndAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            SetByIdiom(sportLabel, Label.FontSizeProperty, 16d, 11d);
            sportLabel.SetBinding(Label.TextProperty, new Binding("SportName"));
            Grid.SetRow(sportLabel, 2);
            Grid.SetColumn(sportLabel, 0);
            detailsGrid.Children.Add(sportLabel);

            var treatmentCountLabel = new Label
            {
                HorizontalOptions = LayoutOptions.End,
                HorizontalTextAlignment = TextAlignment.End,
                TextColor = Colors.White,
                VerticalOptions = LayoutOptions.EndAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            SetByIdiom(treatmentCountLabel, Label.FontSizeProperty, 16d, 11d);
            treatmentCountLabel.SetBinding(Label.TextProperty, new Binding("TreatmentCount"));
            Grid.SetRow(treatmentCountLabel, 1);
            Grid.SetColumn(treatmentCountLabel, 1);
            detailsGrid.Children.Add(treatmentCountLabel);

            var fileCountLabel = new Label
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                HorizontalTextAlignment = TextAlignment.End,
                TextColor = Colors.White,
                VerticalOptions = LayoutOptions.EndAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            SetByIdiom(fileCountLabel, Label.FontSizeProperty, 16d, 11d);
            fileCountLabel.SetBinding(Label.TextProperty, new Binding("FileCount"));
            Grid.SetRow(fileCountLabel, 2);
            Grid.SetColumn(fileCountLabel, 1);
            detailsGrid.Children.Add(fileCountLabel);

            var treatmentsCaptionLabel = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                HorizontalTextAlignment = TextAlignment.Start
            };
            SetByIdiom(treatmentsCaptionLabel, Label.FontSizeProperty, 16d, 11d);
            // The caption is set once through the translation extension rather than bound, so it
            // does not update if the language changes while the template is alive.
            treatmentsCaptionLabel.SetValue(Label.TextProperty, Translate("TreatmentsCapitalLetters"));
            treatmentsCaptionLabel.TextColor = Colors.White;
            treatmentsCaptionLabel.VerticalOptions = LayoutOptions.EndAndExpand;
            treatmentsCaptionLabel.VerticalTextAlignment = TextAlignment.Center;
            Grid.SetRow(treatmentsCaptionLabel, 1);
            Grid.SetColumn(treatmentsCaptionLabel, 2);
            detailsGrid.Children.Add(treatmentsCaptionLabel);

            var filesCaptionLabel = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                HorizontalTextAlignment = TextAlignment.Start
            };
            SetByIdiom(filesCaptionLabel, Label.FontSizeProperty, 16d, 11d);
            filesCaptionLabel.SetValue(Label.TextProperty, Translate("FilesCapitalLetters"));
            filesCaptionLabel.TextColor = Colors.White;
            // Unlike the treatments caption, this one is top-aligned, which pushes it toward the
            // top of its row instead of the bottom.
            filesCaptionLabel.VerticalOptions = LayoutOptions.Start;
            filesCaptionLabel.VerticalTextAlignment = TextAlignment.Start;
            Grid.SetRow(filesCaptionLabel, 2);
            Grid.SetColumn(filesCaptionLabel, 2);
            detailsGrid.Children.Add(filesCaptionLabel);

            Grid.SetRow(detailsGrid, 0);
            Grid.SetColumn(detailsGrid, 1);
            cardGrid.Children.Add(detailsGrid);

            var arrowImage = new Image
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Source = ImageSource.FromFile("white_arrow.png")
            };
            SetByIdiom(arrowImage, VisualElement.HeightRequestProperty, 45d, 35d);
            SetByIdiom(arrowImage, VisualElement.WidthRequestProperty, 45d, 35d);
            Grid.SetRow(arrowImage, 0);
            Grid.SetColumn(arrowImage, 2);
            cardGrid.Children.Add(arrowImage);

            card.Content = cardGrid;
            return card;
        });
    }

    /// <summary>
    /// Applies the tablet or phone value according to the device idiom. For any other idiom, such
    /// as desktop or TV, nothing is set and the property keeps its default.
    /// </summary>
    private static void SetByIdiom(BindableObject target, BindableProperty property, object tablet, object phone)
    {
        if (DeviceInfo.Idiom == DeviceIdiom.Tablet)
            target.SetValue(property, tablet);
        else if (DeviceInfo.Idiom == DeviceIdiom.Phone)
            target.SetValue(property, phone);
    }

    /// <summary>
    /// Calls the XAML translate extension directly with a null service provider, so the caption
    /// text can be resolved from code.
    /// </summary>
    private static object Translate(string key)
    {
        return ((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
    }
}
