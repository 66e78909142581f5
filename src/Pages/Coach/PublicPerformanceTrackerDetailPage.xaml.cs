/*
 * Builds the whole page in code and binds it by property name to the page's BindingContext: a row
 * of date controls, a header strip, a list of tracked items and the filter and save buttons. The
 * start and end date rows and the filter buttons show when DatePickerEnabled is true, while the
 * single entry-date row uses an inverse converter to show in the opposite case. Sizes are chosen
 * per device idiom through ByIdiom. Styles and converters are looked up through FindResource, and
 * labels get translated text once at construction. Each list row is built by the nested sd class.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Android.Content;
using Android.Graphics.Drawables;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Devices;
using Mopups.Services;
using RalriVio.Controls;
using RalriVio.Effects;
using RalriVio.LanguageResource;

namespace RalriVio.Pages.Coach
{
    public partial class PublicPerformanceTrackerDetailPage : ContentPage
    {
        /// <summary>
        /// The page builds its views in code (InitializeComponent below); no XAML is loaded.
        /// </summary>
        public PublicPerformanceTrackerDetailPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Assigned in InitializeComponent; it is the only control the page keeps as a field.
        /// </summary>
        ListView PerformanceTrackerListView;

        /// <summary>
        /// Within contentGrid the rows are 0 for the dates (40), 1 for a spacer (5), 2 for the
        /// header, 3 for the list and buttons (star) and 4 for a spacer. datesLayout sets no row,
        /// so it lands in row 0.
        /// </summary>
        private void InitializeComponent()
        {
            var frameStyle = new Style(typeof(Frame));
            frameStyle.Setters.Add(new Setter { Property = Microsoft.Maui.Controls.Frame.CornerRadiusProperty, Value = 10f });
            frameStyle.Setters.Add(new Setter { Property = Microsoft.Maui.Controls.Frame.PaddingProperty, Value = new Thickness(2) });
            frameStyle.Setters.Add(new Setter { Property = Microsoft.Maui.Controls.Frame.BorderColorProperty, Value = Colors.LightGray });
            frameStyle.Setters.Add(new Setter { Property = Microsoft.Maui.Controls.Frame.HasShadowProperty, Value = false });
            Resources = new ResourceDictionary { { "FrameStyle", frameStyle } };
            SetValue(Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);

            // Start date row
            var startDateLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                WidthRequest = ByIdiom(50d, 80d),
                VerticalTextAlignment = TextAlignment.Center
            };
            startDateLabel.SetValue(VisualElement.StyleProperty, FindResource("labelBlackStyle_Phone"));
            SetTranslatedValue(startDateLabel, Label.TextProperty, "StartDateColon");

            var startDatePicker = new CustomDatePicker
            {
                FontSize = ByIdiom(12d, 16d),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                TextColor = Colors.Black,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            startDatePicker.SetValue(CustomDatePicker.CustomBorderProperty, "0");
            startDatePicker.SetValue(CustomDatePicker.CustomFontSizeProperty, ByIdiom("12", "16"));
            startDatePicker.SetValue(CustomDatePicker.NewStyleProperty, false);
            startDatePicker.SetBinding(VisualElement.IsEnabledProperty, "DatePickerEnabled");
            startDatePicker.SetBinding(DatePicker.DateProperty, "StartDate");
            startDatePicker.SetBinding(DatePicker.MaximumDateProperty, "MaxDate");
            startDatePicker.SetBinding(DatePicker.MinimumDateProperty, "MinDate");

            var startDateFrame = new Frame
            {
                Style = frameStyle,
                HorizontalOptions = LayoutOptions.End,
                WidthRequest = ByIdiom(100d, 250d),
                Content = new Grid { Children = { startDatePicker } }
            };
            startDateFrame.SetBinding(VisualElement.IsVisibleProperty, "IsDatePickerVisible");
            startDateFrame.SetBinding(VisualElement.BackgroundColorProperty, "DatePickerBGC");

            var startTrackedItemLabel = new Label
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            startTrackedItemLabel.SetValue(VisualElement.StyleProperty, FindResource("labelBlackStyle_Phone"));
            startTrackedItemLabel.SetBinding(Label.TextProperty, "TrackedItemLabel");

            var startDateLayout = new StackLayout
            {
                HeightRequest = 50,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                Spacing = 10,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Children = { startDateLabel, startDateFrame, startTrackedItemLabel }
            };
            startDateLayout.SetBinding(VisualElement.IsVisibleProperty, "DatePickerEnabled");

            // End date row
            var endDateLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                WidthRequest = ByIdiom(50d, 80d),
                VerticalTextAlignment = TextAlignment.Center
            };
            endDateLabel.SetValue(VisualElement.StyleProperty, FindResource("labelBlackStyle_Phone"));
            SetTranslatedValue(endDateLabel, Label.TextProperty, "EndDateColon");

            var endDatePicker = new CustomDatePicker
            {
                FontSize = ByIdiom(12d, 16d),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                TextColor = Colors.Black,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            endDatePicker.SetValue(CustomDatePicker.CustomBorderProperty, "0");
            endDatePicker.SetValue(CustomDatePicker.CustomFontSizeProperty, ByIdiom("12", "16"));
            endDatePicker.SetValue(CustomDatePicker.NewStyleProperty, false);
            endDatePicker.SetBinding(VisualElement.IsEnabledProperty, "DatePickerEnabled");
            endDatePicker.SetBinding(DatePicker.DateProperty, "EndDate");
            endDatePicker.SetBinding(DatePicker.MaximumDateProperty, "MaxDate");
            endDatePicker.SetBinding(DatePicker.MinimumDateProperty, "MinDate");

            var endDateFrame = new Frame
            {
                Style = frameStyle,
                WidthRequest = ByIdiom(100d, 250d),
                Content = new Grid { Children = { endDatePicker } }
            };
            endDateFrame.SetBinding(VisualElement.IsVisibleProperty, "IsDatePickerVisible");
            endDateFrame.SetBinding(VisualElement.BackgroundColorProperty, "DatePickerBGC");

            var endTrackedItemLabel = new Label
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            endTrackedItemLabel.SetValue(VisualElement.StyleProperty, FindResource("labelBlackStyle_Phone"));
            endTrackedItemLabel.SetBinding(Label.TextProperty, "TrackedItemLabel");

            var endDateLayout = new StackLayout
            {
                HeightRequest = 50,
                HorizontalOptions = ByIdiom(LayoutOptions.StartAndExpand, LayoutOptions.EndAndExpand),
                Orientation = StackOrientation.Horizontal,
                Spacing = 10,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Children = { endDateLabel, endDateFrame, endTrackedItemLabel }
            };
            endDateLayout.SetBinding(VisualElement.IsVisibleProperty, "DatePickerEnabled");

            // Entry date row
            var entryDateLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalTextAlignment = TextAlignment.Center
            };
            entryDateLabel.SetValue(VisualElement.StyleProperty, FindResource("labelBlackStyle_Phone"));
            SetTranslatedValue(entryDateLabel, Label.TextProperty, "EntryDate");

            var entryDatePicker = new CustomDatePicker
            {
                FontSize = ByIdiom(12d, 16d),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                TextColor = Colors.Black,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            entryDatePicker.SetValue(CustomDatePicker.CustomBorderProperty, "0");
            entryDatePicker.SetValue(CustomDatePicker.CustomFontSizeProperty, ByIdiom("12", "16"));
            entryDatePicker.SetValue(CustomDatePicker.NewStyleProperty, false);
            entryDatePicker.SetBinding(VisualElement.IsEnabledProperty, "DatePickerEnabled");
            entryDatePicker.SetBinding(DatePicker.DateProperty, "EntryDate");

            var entryDateFrame = new Frame
            {
                Style = frameStyle,
                WidthRequest = 100,
                Content = new Grid { Children = { entryDatePicker } }
            };
            entryDateFrame.SetBinding(VisualElement.IsVisibleProperty, "IsDatePickerVisible");
            entryDateFrame.SetBinding(VisualElement.BackgroundColorProperty, "DatePickerBGC");

            var entryTrackedItemLabel = new Label
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            entryTrackedItemLabel.SetValue(VisualElement.StyleProperty, FindResource("labelBlackStyle_Phone"));
            entryTrackedItemLabel.SetBinding(Label.TextProperty, "TrackedItemLabel");

            var entryDateLayout = new StackLayout
            {
                HeightRequest = 50,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Children = { entryDateLabel, entryDateFrame, entryTrackedItemLabel }
            };
            entryDateLayout.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("DatePickerEnabled", converter: (IValueConverter)FindResource("boolToBoolInverseConverter")));

            var datesLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = { startDateLayout, endDateLayout, entryDateLayout }
            };

            // Header
            var athleteNameLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = ByIdiom(12d, 18d),
                HorizontalOptions = LayoutOptions.Start,
                TextColor = Colors.White,
                VerticalOptions = LayoutOptions.Fill,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(athleteNameLabel, 0);
            Grid.SetColumn(athleteNameLabel, 0);
            SetTranslatedValue(athleteNameLabel, Label.TextProperty, "AthleteName");
            var secondColumnLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = ByIdiom(12d, 18d),
                TextColor = Colors.White,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetColumn(secondColumnLabel, 1);
            secondColumnLabel.SetBinding(Label.TextProperty, "Header2ndColumn");

            var headerGrid = new Grid
            {
                Padding = new Thickness(10),
                Margin = new Thickness(0, 10, 0, 0),
                RowDefinitions = { new RowDefinition(new GridLength(ByIdiom(30d, 50d))) },
                ColumnDefinitions =
                {
                    new ColumnDefinition(new GridLength(3, GridUnitType.Star)),
                    new ColumnDefinition(new GridLength(1, GridUnitType.Star))
                },
                Children = { athleteNameLabel, secondColumnLabel }
            };
            Grid.SetRow(headerGrid, 2);
            Grid.SetColumn(headerGrid, 0);
            headerGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "BackgroundColor");

            // Tracker list
            PerformanceTrackerListView = new ListView
            {
                Margin = new Thickness(1),
                SelectionMode = ListViewSelectionMode.None,
                BackgroundColor = Colors.White,
                VerticalOptions = LayoutOptions.FillAndExpand,
                RowHeight = ByIdiom(50, 60),
                SeparatorVisibility = SeparatorVisibility.None,
                ItemTemplate = new DataTemplate(new sd().LoadDataTemplate)
            };
            PerformanceTrackerListView.SetBinding(ListView.ItemsSourceProperty, "PerformanceTrackerListItemSource");

            // Buttons
            var applyFilterButton = new Button
            {
                FontSize = ByIdiom(13d, 16d),
                TextColor = Colors.White,
                Margin = new Thickness(10, 0),
                HeightRequest = ByIdiom(40d, 50d),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End
            };
            applyFilterButton.SetValue(RoundCornersEffect.CornerRadiusProperty, 10);
            applyFilterButton.SetBinding(Button.CommandProperty, "ApplyFilterCommand");
            applyFilterButton.SetValue(VisualElement.BackgroundColorProperty, FindResource("BackgroundColor4"));
            SetTranslatedValue(applyFilterButton, Button.TextProperty, "ApplyFilter");

            var resetFilterButton = new Button
            {
                FontSize = ByIdiom(13d, 16d),
                TextColor = Colors.White,
                HeightRequest = ByIdiom(40d, 50d),
                Margin = new Thickness(10, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End
            };
            resetFilterButton.SetValue(RoundCornersEffect.CornerRadiusProperty, 10);
            resetFilterButton.SetBinding(Button.CommandProperty, "ResetFilterCommand");
            resetFilterButton.SetValue(VisualElement.BackgroundColorProperty, FindResource("BackgroundColor4"));
            SetTranslatedValue(resetFilterButton, Button.TextProperty, "ResetFilter");

            var filterButtonsLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = { applyFilterButton, resetFilterButton }
            };
            filterButtonsLayout.SetBinding(VisualElement.IsVisibleProperty, "DatePickerEnabled");

            var saveButton = new Button
            {
                FontSize = ByIdiom(13d, 16d),
                TextColor = Colors.White,
                HeightRequest = ByIdiom(40d, 50d),
                Margin = new Thickness(10, 5),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End
            };
            saveButton.SetValue(RoundCornersEffect.CornerRadiusProperty, 10);
            saveButton.SetBinding(Button.CommandProperty, "SaveCommand");
            saveButton.SetValue(VisualElement.BackgroundColorProperty, FindResource("BackgroundColor4"));
            SetTranslatedValue(saveButton, Button.TextProperty, "SaveData");

            var listLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Children = { PerformanceTrackerListView, filterButtonsLayout, saveButton }
            };
            Grid.SetRow(listLayout, 3);
            Grid.SetColumn(listLayout, 0);

            var contentGrid = new Grid
            {
                Margin = new Thickness(10, 10, 10, 0),
                BackgroundColor = Colors.White,
                ColumnSpacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowSpacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                RowDefinitions =
                {
                    new RowDefinition(new GridLength(40)),
                    new RowDefinition(new GridLength(5)),
                    new RowDefinition(new GridLength(ByIdiom(50d, 75d))),
                    new RowDefinition(GridLength.Star),
                    new RowDefinition(new GridLength(5))
                },
                ColumnDefinitions = { new ColumnDefinition(GridLength.Star) },
                Children = { datesLayout, headerGrid, listLayout }
            };

            var childBody = new StackLayout { Children = { contentGrid } };
            childBody.SetValue(VisualElement.StyleProperty, FindResource("CoachChildBody"));

            var masterBody = new Grid { Children = { childBody } };
            masterBody.SetValue(VisualElement.StyleProperty, FindResource("CoachMasterBody"));

            Content = masterBody;
        }

        private static T ByIdiom<T>(T phone, T tablet)
        {
            // Only the Tablet idiom gets the second value; every other idiom gets the first. For
            // example, ByIdiom(50d, 80d) gives 80 on a tablet and 50 on a phone or desktop.
            return DeviceInfo.Idiom == DeviceIdiom.Tablet ? tablet : phone;
        }

        private object FindResource(string key)
        {
            object value;
            // Page Resources are checked first, so a page key shadows an application key of the
            // same name. Here the page holds only FrameStyle, so the other keys resolve from the
            // application.
            if (Resources.TryGetValue(key, out value))
                return value;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            // Returns null when neither dictionary has the key.
            return null;
        }

        private static void SetTranslatedValue(BindableObject target, BindableProperty property, string key)
        {
            // Resolves the translation once, without a service provider. The result is stored as a
            // plain value, not a binding.
            var value = ((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
            target.SetValue(property, value);
        }

        private sealed partial class sd
        {
            /// <summary>
            /// Used as the DataTemplate factory, so it builds a new view tree for each row the
            /// ListView creates. Each tree binds to that row's item.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // These heights match the list's RowHeight of 50 on a phone and 60 on a tablet.
                var cell = new ViewCell
                {
                    Height = new OnIdiom<double> { Tablet = 60, Phone = 50 }
                };

                var grid = new Grid { Padding = new Thickness(10) };
                grid.SetBinding(VisualElement.BackgroundColorProperty, "BackgroundColor");

                grid.RowDefinitions = new RowDefinitionCollection
                    {
                        new RowDefinition { Height = new OnIdiom<GridLength> { Tablet = 40, Phone = 30 } },
                    };

                // The 3:1 split matches headerGrid, so item names line up under the athlete-name
                // column and entries under the second header.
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
                // The explicit cast gives the current idiom's double, because SetValue needs the
                // number itself, not an OnIdiom object.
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
                // When EntryVisible is false, column 1 of the row stays empty.
                firstIdentifier.SetBinding(Microsoft.Maui.Controls.Frame.IsVisibleProperty, "EntryVisible");
                firstIdentifier.SetValue(Microsoft.Maui.Controls.Frame.BorderColorProperty, Colors.Gray);
                firstIdentifier.SetValue(Microsoft.Maui.Controls.Frame.HasShadowProperty, false);
                firstIdentifier.SetValue(VisualElement.HeightRequestProperty, (double)new OnIdiom<double> { Phone = 38, Tablet = 50 });
                firstIdentifier.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Fill);
                firstIdentifier.SetValue(View.VerticalOptionsProperty, LayoutOptions.Fill);
                var firstIdentifierEntry = new Entry
                {
                    FontSize = new OnIdiom<double> { Phone = 11.5, Tablet = 16 },
                    Margin = new Thickness(5,0,0,0)
                };
                // Entry.Text binds two-way by default, so typed results are written back to the
                // item's RecordResult.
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
