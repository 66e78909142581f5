using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using RalriVio.LanguageResource;

namespace RalriVio.Pages.Coach 
{
    public partial  class StudentInjuriesTabPage
    {
        private static double OnIdiom(double tablet, double phone)
        {
            // Every idiom other than Tablet, including desktop and unknown, gets the phone value.
            return DeviceInfo.Idiom == DeviceIdiom.Tablet ? tablet : phone;
        }

        private static object Translate(string key)
        {
            // Called from code rather than XAML, so no service provider is passed. The returned
            // object is set as the label text once, when the item is built.
            return ((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }

        /// <summary>
        /// Base for the small white detail labels. Callers set alignment and text, so only font
        /// size, colour and grid cell are fixed here.
        /// </summary>
        private static Label CreateWhiteLabel(int row, int column)
        {
            var label = new Label
            {
                FontSize = OnIdiom(16, 11),
                TextColor = Colors.White
            };
            Grid.SetRow(label, row);
            Grid.SetColumn(label, column);
            return label;
        }

        private DataTemplate CreateInjuryItemTemplate()
        {
            // The factory runs once for every item the list creates. Each entry therefore gets its
            // own frame, tap recognizer and trigger, and none of them are shared between rows.
            return new DataTemplate(() =>
            {
                var frame = new Frame
                {
                    Margin = new Thickness(0),
                    Padding = new Thickness(5),
                    HasShadow = false,
                    CornerRadius = 15f
                };
                frame.SetDynamicResource(VisualElement.BackgroundColorProperty, "BackgroundColor2");

                var tap = new TapGestureRecognizer();
                // Each item's BindingContext is the injury itself, so the command is looked up on
                // the list view's BindingContext instead. The path is relative to
                // OpenInjuriesListView.
                tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.InjuryTapCommand", source: OpenInjuriesListView));
                // "." passes the whole injury item as the command parameter, not a single
                // property.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                frame.GestureRecognizers.Add(tap);

                // Greys out entries the coach may not edit. While IsAllowedToEdit matches "False",
                // the setter's colour overrides the BackgroundColor2 dynamic resource. When it
                // stops matching, the resource colour applies again.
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
                frame.Triggers.Add(notEditableTrigger);

                var outerGrid = new Grid
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                // A single fixed-height row of 70 (tablet) or 50 (phone). It matches the part
                // image's width, so the picture fits a square cell.
                outerGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(OnIdiom(70, 50)) });
                outerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                outerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                outerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                var partImage = new Image
                {
                    Margin = new Thickness(1, 0, 0, 0),
                    Aspect = Aspect.AspectFit,
                    WidthRequest = OnIdiom(70, 50),
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                Grid.SetRow(partImage, 0);
                Grid.SetColumn(partImage, 0);
                partImage.SetBinding(Image.SourceProperty, new Binding("ImagePart"));
                outerGrid.Children.Add(partImage);

                var detailsGrid = new Grid
                {
                    Margin = new Thickness(10, 0, 10, 0),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Start
                };
                Grid.SetRow(detailsGrid, 0);
                Grid.SetColumn(detailsGrid, 1);
                // Three rows: the complaint, then date with treatment count, then sport with file
                // count.
                detailsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                detailsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                detailsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                detailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                // The count column is Auto between two Star columns. The numbers take only their
                // own width, and the date/sport and label columns share what is left equally.
                detailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                detailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                var complaintLabel = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    FontSize = OnIdiom(18, 13),
                    TextColor = Colors.White
                };
                Grid.SetRow(complaintLabel, 0);
                Grid.SetColumn(complaintLabel, 0);
                // Spanning all three columns lets a long complaint use the full width instead of
                // only the first column.
                Grid.SetColumnSpan(complaintLabel, 3);
                complaintLabel.SetBinding(Label.TextProperty, new Binding("ChiefComplaint"));
                detailsGrid.Children.Add(complaintLabel);

                var dateLabel = CreateWhiteLabel(1, 0);
                dateLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
                dateLabel.HorizontalTextAlignment = TextAlignment.Start;
                // Shows an abbreviated month name, a two-digit day and a four-digit year.
                dateLabel.SetBinding(Label.TextProperty, new Binding("InjuryDateOffset", stringFormat: "{0:MMM dd, yyyy}"));
                dateLabel.VerticalOptions = LayoutOptions.EndAndExpand;
                dateLabel.VerticalTextAlignment = TextAlignment.Center;
                detailsGrid.Children.Add(dateLabel);

                var sportLabel = CreateWhiteLabel(2, 0);
                sportLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
                sportLabel.HorizontalTextAlignment = TextAlignment.Start;
                sportLabel.SetBinding(Label.TextProperty, new Binding("SportName"));
                sportLabel.VerticalOptions = LayoutOptions.EndAndExpand;
                sportLabel.VerticalTextAlignment = TextAlignment.Center;
                detailsGrid.Children.Add(sportLabel);

                var treatmentCountLabel = CreateWhiteLabel(1, 1);
                treatmentCountLabel.HorizontalOptions = LayoutOptions.End;
                treatmentCountLabel.HorizontalTextAlignment = TextAlignment.End;
                treatmentCountLabel.SetBinding(Label.TextProperty, new Binding("TreatmentCount"));
                treatmentCountLabel.VerticalOptions = LayoutOptions.EndAndExpand;
                treatmentCountLabel.VerticalTextAlignment = TextAlignment.Center;
                detailsGrid.Children.Add(treatmentCountLabel);

                var fileCountLabel = CreateWhiteLabel(2, 1);
                fileCountLabel.HorizontalOptions = LayoutOptions.EndAndExpand;
                fileCountLabel.HorizontalTextAlignment = TextAlignment.End;
                fileCountLabel.SetBinding(Label.TextProperty, new Binding("FileCount"));
                fileCountLabel.VerticalOptions = LayoutOptions.EndAndExpand;
                fileCountLabel.VerticalTextAlignment = TextAlignment.Center;
                detailsGrid.Children.Add(fileCountLabel);

                var treatmentsLabel = CreateWhiteLabel(1, 2);
                treatmentsLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
                treatmentsLabel.HorizontalTextAlignment = TextAlignment.Start;
                // Fixed translated captions sit beside the bound counts in column 2.
                treatmentsLabel.SetValue(Label.TextProperty, Translate("TreatmentsCapitalLetters"));
                treatmentsLabel.VerticalOptions = LayoutOptions.EndAndExpand;
                treatmentsLabel.VerticalTextAlignment = TextAlignment.Center;
                detailsGrid.Children.Add(treatmentsLabel);

                var filesLabel = CreateWhiteLabel(2, 2);
                filesLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
                filesLabel.HorizontalTextAlignment = TextAlignment.Start;
                filesLabel.SetValue(Label.TextProperty, Translate("FilesCapitalLetters"));
                filesLabel.VerticalOptions = LayoutOptions.Start;
                filesLabel.VerticalTextAlignment = TextAlignment.Start;
                detailsGrid.Children.Add(filesLabel);

                outerGrid.Children.Add(detailsGrid);

                var arrowImage = new Image
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Source = ImageSource.FromFile("white_arrow.png"),
                    HeightRequest = OnIdiom(45, 35),
                    WidthRequest = OnIdiom(45, 35)
                };
                // The arrow is pinned to the last Auto column, so it stays at the right edge
                // whatever the details width.
                Grid.SetRow(arrowImage, 0);
                Grid.SetColumn(arrowImage, 2);
                outerGrid.Children.Add(arrowImage);

                frame.Content = outerGrid;
                return frame;
            });
        }
    }
}
