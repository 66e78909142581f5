using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace RalriVio.Pages.Coach
{
    public partial class PublicPerformanceTrackerDetailPage : ContentPage
    {
        private sealed partial class sd
        {
            /// <summary>
            /// Every call builds a new cell, so rows never share controls.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var cell = new ViewCell
                {
                    Height = new OnIdiom<double> { Tablet = 60, Phone = 50 }
                };

                var grid = new Grid { Padding = new Thickness(10) };
                // Binding paths are plain strings. Renaming the item property breaks the binding
                // without a compile error.
                grid.SetBinding(VisualElement.BackgroundColorProperty, "BackgroundColor");

                // The cell height equals this row height plus the 10-unit padding above and below:
                // 30 + 20 = 50 on phone, 40 + 20 = 60 on tablet. Change them together.
                grid.RowDefinitions = new RowDefinitionCollection
                    {
                        new RowDefinition { Height = new OnIdiom<GridLength> { Tablet = 40, Phone = 30 } },
                    };

                // The name takes three quarters of the width. For example, a 400-wide row minus 20
                // of padding splits into 285 and 95.
                grid.ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                };

                // First Label
                var header = new Label();
                Grid.SetRow(header, 0);
                Grid.SetColumn(header, 0);
                header.SetBinding(Label.FontAttributesProperty, "ItemDisplayFontAtt");
                // The cast picks the value for the running device. Passing the OnIdiom object
                // itself would hand SetValue the wrong type for a double property.
                header.SetValue(Label.FontSizeProperty, (double)new OnIdiom<double> { Phone = 12, Tablet = 16 });
                header.SetValue(Label.HeightRequestProperty, (double)new OnIdiom<double> { Phone = 30, Tablet = 50 });
                header.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Start);
                header.SetBinding(Label.TextProperty, "ItemDisplay");
                header.SetValue(Label.TextColorProperty, Colors.Black);
                header.SetValue(View.VerticalOptionsProperty, LayoutOptions.Fill);
                header.SetValue(Label.VerticalTextAlignmentProperty, TextAlignment.Center);

                grid.Children.Add(header);

                // First Frame
                var firstIdentifier = new Frame
                {
                    Padding = new Thickness(0, 0, 0, 0),
                    Margin = new Thickness(0, 0, 0, 0),
                };
                Grid.SetRow(firstIdentifier, 0);
                Grid.SetColumn(firstIdentifier, 1);
                // When EntryVisible is false, column 1 keeps its quarter of the width and stays
                // blank.
                firstIdentifier.SetBinding(Frame.IsVisibleProperty, "EntryVisible");
                firstIdentifier.SetValue(Frame.BorderColorProperty, Colors.Gray);
                firstIdentifier.SetValue(Frame.HasShadowProperty, false);
                firstIdentifier.SetValue(VisualElement.HeightRequestProperty, (double)new OnIdiom<double> { Phone = 38, Tablet = 50 });
                firstIdentifier.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Fill);
                firstIdentifier.SetValue(View.VerticalOptionsProperty, LayoutOptions.Fill);
                var firstIdentifierEntry = new Entry
                {
                    FontSize = new OnIdiom<double> { Phone = 11.5, Tablet = 16 },
                    Margin = new Thickness(5,0,0,0)
                };
                firstIdentifierEntry.SetBinding(Entry.TextProperty, "RecordResult");
                firstIdentifierEntry.SetValue(Entry.TextColorProperty, Colors.Black);
                firstIdentifierEntry.SetValue(RalriVio.Effects.RoundCornersEffect.CornerRadiusProperty, 10);

                firstIdentifierEntry.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Fill);
                firstIdentifierEntry.SetValue(View.VerticalOptionsProperty, LayoutOptions.End);
                firstIdentifier.SetValue(ContentView.ContentProperty, new Grid
                {
                    Children = { firstIdentifierEntry }
                });
                grid.Children.Add(firstIdentifier);

                cell.View = grid;
                return cell;
            }
        }
    }
}
