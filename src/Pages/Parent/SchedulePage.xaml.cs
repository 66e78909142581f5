/*
 * Builds the parent's schedule page entirely in code, with no XAML. InitializeComponent registers
 * two local styles, then fills a scroll view with a school card, a search button and a favourites
 * card. Each card is a two-row grid from CreateCardGrid, topped by AddCardHeader, with a list
 * whose command, items and selection ConfigureList binds to view-model paths. Card and footer
 * heights and visibility also come from bindings. Style keys not defined here are looked up on the
 * application. Rows are drawn by the two item template factories.
 */
using CommunityToolkit.Maui.Behaviors;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using RalriVio.Controls;
using RalriVio.LanguageResource;

namespace RalriVio.Pages.Parent
{
    public partial class SchedulePage : ContentPage
    {
        /// <summary>
        /// Holds this page so bindings can name it as their source and reach the view model through
        /// "BindingContext." paths, whatever the bound element's own context is.
        /// </summary>
        private SchedulePage SchedulePageName;
        private ShadowFrame SchoolListFrame;
        private ShadowFrame BookmarkedScheduleListFrame;

        public SchedulePage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Replaces Resources with a dictionary holding only CardLayout and ListStyle. So
        /// "MasterBody", "ChildBody" and "GlobalSepLine" resolve only through the application
        /// fallback in FindStaticResource.
        /// </summary>
        private void InitializeComponent()
        {
            var separatorColor = Color.FromArgb("#CCCCCC");

            var cardLayout = new Style(typeof(ShadowFrame));
            cardLayout.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand });
            cardLayout.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Start });
            cardLayout.Setters.Add(new Setter { Property = Microsoft.Maui.Controls.Compatibility.Layout.PaddingProperty, Value = new Thickness(0, 0, 0, 0) });
            cardLayout.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0, 0, 0, 0) });
            cardLayout.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.FromArgb("#F4F4F4") });
            cardLayout.Setters.Add(new Setter { Property = Microsoft.Maui.Controls.Frame.BorderColorProperty, Value = separatorColor });

            var listStyle = new Style(typeof(CustomListView));
            listStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand });
            listStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.FillAndExpand });
            listStyle.Setters.Add(new Setter { Property = ListView.HasUnevenRowsProperty, Value = false });
            listStyle.Setters.Add(new Setter { Property = ListView.RowHeightProperty, Value = 60 });
            listStyle.Setters.Add(new Setter { Property = ListView.SeparatorVisibilityProperty, Value = SeparatorVisibility.Default });
            listStyle.Setters.Add(new Setter { Property = ListView.SeparatorColorProperty, Value = separatorColor });
            listStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Colors.White });
            listStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(1, 0, 1, 0) });

            Resources = new ResourceDictionary();
            Resources.Add("CardLayout", cardLayout);
            Resources.Add("ListStyle", listStyle);

            SetValue(Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            NavigationPage.SetHasNavigationBar(this, false);

            SchedulePageName = this;

            var masterGrid = new Grid();
            masterGrid.SetValue(VisualElement.StyleProperty, FindStaticResource("MasterBody"));

            var childStack = new StackLayout
            {
                Padding = new Thickness(20, 0)
            };
            childStack.SetValue(VisualElement.StyleProperty, FindStaticResource("ChildBody"));

            var scrollView = new CustomScrollView
            {
                Padding = new Thickness(0, 20, 0, 20),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var contentStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            // Schools of the parent's students
            SchoolListFrame = new ShadowFrame
            {
                Margin = new Thickness(0, 0, 0, 0),
                Padding = new Thickness(2),
                HasShadow = false,
                Style = cardLayout
            };
            SchoolListFrame.SetBinding(VisualElement.IsVisibleProperty, "ShowSchoolList");

            var schoolGrid = CreateCardGrid("SchoolListHeight");
            AddCardHeader(schoolGrid, "YourStudentsSchool");

            var schoolList = new CustomListView();
            Grid.SetRow(schoolList, 1);
            Grid.SetColumn(schoolList, 0);
            ConfigureList(schoolList, "SchoolSelectedCommand", "SchoolList", "SelectedSchool", listStyle);
            schoolList.ItemTemplate = new DataTemplate(LoadSchoolItemTemplate);

            var schoolListFooter = new Label
            {
                Margin = new Thickness(0),
                BackgroundColor = Colors.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = separatorColor,
                VerticalTextAlignment = TextAlignment.Center
            };
            schoolListFooter.SetBinding(VisualElement.HeightRequestProperty, new Binding("BindingContext.SSFooterHeight", source: SchedulePageName));
            schoolListFooter.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.SSFooterVisible", source: SchedulePageName));
            schoolListFooter.SetBinding(Label.TextProperty, new Binding("BindingContext.SSFooterText", source: SchedulePageName));
            schoolList.Footer = schoolListFooter;

            schoolGrid.Children.Add(schoolList);
            SchoolListFrame.Content = schoolGrid;
            contentStack.Children.Add(SchoolListFrame);

            var searchButton = new Button
            {
                Margin = new Thickness(0, 20, 0, 0),
                BackgroundColor = Color.FromArgb("#1E3160"),
                BorderColor = Color.FromArgb("#1E3160"),
                CornerRadius = 10,
                TextColor = Colors.White
            };
            searchButton.SetBinding(Button.CommandProperty, "SearchCommand");
            searchButton.SetValue(Button.TextProperty, Translate("SearchSchedules"));
            contentStack.Children.Add(searchButton);

            // Bookmarked schedules
            BookmarkedScheduleListFrame = new ShadowFrame
            {
                Padding = new Thickness(2),
                Margin = new Thickness(0, 20, 0, 20),
                HasShadow = false,
                Style = cardLayout
            };

            var favoriteGrid = CreateCardGrid("FavoriteScheduleListHeight");
            AddCardHeader(favoriteGrid, "YourFavoriteSchedule");

            var favoriteList = new CustomListView();
            Grid.SetRow(favoriteList, 1);
            Grid.SetColumn(favoriteList, 0);
            ConfigureList(favoriteList, "FavositeScheduleSelectedCommand", "FavoriteScheduleList", "SelectedFavoriteSchedule", listStyle);
            favoriteList.ItemTemplate = new DataTemplate(LoadFavoriteScheduleItemTemplate);
            favoriteGrid.Children.Add(favoriteList);

            var noFavoritesLabel = new Label
            {
                Margin = new Thickness(0),
                BackgroundColor = Colors.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = separatorColor,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(noFavoritesLabel, 1);
            noFavoritesLabel.SetBinding(VisualElement.HeightRequestProperty, new Binding("BindingContext.FSFooterHeight", source: SchedulePageName));
            noFavoritesLabel.SetBinding(VisualElement.IsVisibleProperty, "FSFooterVisible");
            noFavoritesLabel.SetValue(Label.TextProperty, Translate("YouHaveNotFavoritedAnyScheduleYet"));
            favoriteGrid.Children.Add(noFavoritesLabel);

            BookmarkedScheduleListFrame.Content = favoriteGrid;
            contentStack.Children.Add(BookmarkedScheduleListFrame);

            scrollView.Content = contentStack;
            childStack.Children.Add(scrollView);
            masterGrid.Children.Add(childStack);

            Content = masterGrid;
        }

        /// <summary>
        /// Row 0 is the header and row 1 holds the list. The list row's height is bound to
        /// listHeightPath, so the view model sizes each card.
        /// </summary>
        private static Grid CreateCardGrid(string listHeightPath)
        {
            var grid = new Grid
            {
                ColumnSpacing = 0,
                RowSpacing = 0
            };
            // A fixed 40-unit header row. It matches the 20-unit icon plus its 10-unit margins
            // above and below.
            grid.RowDefinitions.Add(new RowDefinition(new GridLength(40)));

            var listRow = new RowDefinition();
            listRow.SetBinding(RowDefinition.HeightProperty, listHeightPath);
            grid.RowDefinitions.Add(listRow);

            grid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));
            return grid;
        }

        /// <summary>
        /// Icon, title and separator all share row 0, column 0. The title's left margin of 40
        /// clears the icon's 10 margin, 20 width and 10 margin (10+20+10=40).
        /// </summary>
        private void AddCardHeader(Grid grid, string titleKey)
        {
            var icon = new Image
            {
                Margin = new Thickness(10),
                HeightRequest = 20,
                WidthRequest = 20,
                HorizontalOptions = LayoutOptions.Start,
                Source = ImageSource.FromFile("logo_icon_50.png")
            };
            Grid.SetRow(icon, 0);
            Grid.SetColumn(icon, 0);
            grid.Children.Add(icon);

            var title = new Label
            {
                Margin = new Thickness(40, 0, 10, 0),
                HorizontalOptions = LayoutOptions.Start,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(title, 0);
            Grid.SetColumn(title, 0);
            title.SetValue(Label.TextProperty, Translate(titleKey));
            grid.Children.Add(title);

            var separator = new BoxView
            {
                VerticalOptions = LayoutOptions.End
            };
            Grid.SetRow(separator, 0);
            Grid.SetColumn(separator, 0);
            // If no resource has this key, the style is set to null and the line stays unstyled.
            separator.SetValue(VisualElement.StyleProperty, FindStaticResource("GlobalSepLine"));
            grid.Children.Add(separator);
        }

        private static void ConfigureList(CustomListView list, string tappedCommandPath, string itemsSourcePath, string selectedItemPath, Style listStyle)
        {
            // Built-in selection is turned off, so the tapped-command binding is the list's hook
            // for taps.
            list.SelectionMode = ListViewSelectionMode.None;
            list.SetBinding(CustomListView.ItemTappedCommandProperty, tappedCommandPath);
            list.SetBinding(ListView.ItemsSourceProperty, itemsSourcePath);
            list.SetBinding(ListView.SelectedItemProperty, selectedItemPath);
            list.Style = listStyle;
        }

        private object FindStaticResource(string key)
        {
            // Page resources win over application resources for the same key. A key found in
            // neither gives null.
            if (Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }

        /// <summary>
        /// One school row: the school's name over its address, on the row's alternating colour.
        /// </summary>
        private object LoadSchoolItemTemplate()
        {
            var grid = new Grid
            {
                Padding = new Thickness(10, 5),
                RowSpacing = 0
            };
            // Each school item supplies its own background through BGColor, unlike the favourites
            // rows, which are fixed white.
            grid.SetBinding(VisualElement.BackgroundColorProperty, "BGColor");
            grid.RowDefinitions.Add(new RowDefinition(GridLength.Star));
            grid.RowDefinitions.Add(new RowDefinition(GridLength.Star));

            var name = new Label
            {
                FontSize = 14,
                VerticalTextAlignment = TextAlignment.Center
            };
            name.SetBinding(Label.TextProperty, "SchoolName");
            grid.Children.Add(name);

            var address = new Label
            {
                FontSize = 12,
                TextColor = Color.FromArgb("#8E8E93"),
                VerticalTextAlignment = TextAlignment.Center
            };
            // The name stays in row 0 by default and the address goes below it. With two star
            // rows, each line takes half the row height.
            Grid.SetRow(address, 1);
            address.SetBinding(Label.TextProperty, "Address");
            grid.Children.Add(address);

            return new ViewCell { View = grid };
        }

        /// <summary>
        /// One favourite schedule row: the school over its "Sport (Gender) - Level - Team" line.
        /// </summary>
        private object LoadFavoriteScheduleItemTemplate()
        {
            var grid = new Grid
            {
                Padding = new Thickness(10, 5),
                RowSpacing = 0,
                BackgroundColor = Colors.White
            };
            grid.RowDefinitions.Add(new RowDefinition(GridLength.Star));
            grid.RowDefinitions.Add(new RowDefinition(GridLength.Star));

            var school = new Label
            {
                FontSize = 14,
                VerticalTextAlignment = TextAlignment.Center
            };
            school.SetBinding(Label.TextProperty, "School");
            grid.Children.Add(school);

            var team = new Label
            {
                FontSize = 12,
                TextColor = Color.FromArgb("#8E8E93"),
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(team, 1);
            team.SetBinding(Label.TextProperty, "SportLevelTeam");
            grid.Children.Add(team);

            return new ViewCell { View = grid };
        }

        /// <summary>
        /// Looks up the localised text for key through TranslateExtension's ProvideValue with no
        /// service provider. The result is an object so it can go straight into SetValue.
        /// </summary>
        private static object Translate(string key)
        {
            return ((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }
    }
}
