using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using RalriVio.Controls;
using RalriVio.LanguageResource;

namespace RalriVio.Pages.Parent
{
    public partial class SettingPage : ContentPage
    {
        private SettingPage Root;
        private Grid MainGrid;
        private CustomScrollView ParentList;
        private CustomScrollView FanList;
        private Image downArrawSection;
        private StackLayout LaguageList;

        /// <summary>
        /// The page builds its views in code (InitializeComponent below); it has no XAML.
        /// </summary>
        public SettingPage()
        {
            InitializeComponent();
        }

        [System.CodeDom.Compiler.GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
        [global::System.Diagnostics.CodeAnalysis.MemberNotNull("Root")]
        [global::System.Diagnostics.CodeAnalysis.MemberNotNull("MainGrid")]
        [global::System.Diagnostics.CodeAnalysis.MemberNotNull("ParentList")]
        [global::System.Diagnostics.CodeAnalysis.MemberNotNull("FanList")]
        [global::System.Diagnostics.CodeAnalysis.MemberNotNull("downArrawSection")]
        [global::System.Diagnostics.CodeAnalysis.MemberNotNull("LaguageList")]
        private void InitializeComponent()
        {
            var nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            RegisterElementName(nameScope, "Root", this);
            Root = this;

            var cardLayout = new Style(typeof(ShadowFrame))
            {
                Setters =
                {
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand },
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Start },
                    new Setter { Property = Microsoft.Maui.Controls.Compatibility.Layout.PaddingProperty, Value = new Thickness(0, 0, 0, 0) },
                    new Setter { Property = View.MarginProperty, Value = new Thickness(0, 0, 0, 0) },
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.FromArgb("#F4F4F4") },
                    new Setter { Property = Microsoft.Maui.Controls.Frame.BorderColorProperty, Value = Color.FromArgb("#CCCCCC") }
                }
            };
            var boxStyle = new Style(typeof(CustomListView))
            {
                Setters =
                {
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand },
                    new Setter { Property = ListView.HasUnevenRowsProperty, Value = false },
                    new Setter { Property = ListView.RowHeightProperty, Value = 60 },
                    new Setter { Property = ListView.SeparatorVisibilityProperty, Value = SeparatorVisibility.Default },
                    new Setter { Property = ListView.SeparatorColorProperty, Value = Color.FromArgb("#CCCCCC") },
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.FromArgb("#FFFFFF") },
                    new Setter { Property = View.MarginProperty, Value = new Thickness(1, 0, 1, 0) }
                }
            };
            var customPickerStyle = new Style(typeof(BindablePicker))
            {
                Setters =
                {
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand },
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.CenterAndExpand },
                    new Setter { Property = View.MarginProperty, Value = new Thickness(1, 1, 10, 2) }
                }
            };
            var injuryFieldLabel = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("labelBlackStyle_Phone") },
                    new Setter { Property = Label.FontSizeProperty, Value = 16d },
                    new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold }
                }
            };
            var resources = new ResourceDictionary();
            resources.Add("CardLayout", cardLayout);
            resources.Add("BoxStyle", boxStyle);
            resources.Add("CustomPickerStyle", customPickerStyle);
            resources.Add("InjuryFieldLabel", injuryFieldLabel);

            SetValue(Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            SetValue(NavigationPage.HasNavigationBarProperty, false);
            Resources = resources;

            var pageGrid = new Grid();
            pageGrid.Style = (Style)FindStaticResource("MasterBody");

            var bodyLayout = new StackLayout { Padding = new Thickness(20, 0) };
            bodyLayout.Style = (Style)FindStaticResource("ChildBody");

            var bodyScroll = new ScrollView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var contentLayout = new StackLayout();

            MainGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Fill
            };
            RegisterElementName(nameScope, "MainGrid", MainGrid);

            // Parent settings
            ParentList = new CustomScrollView
            {
                Padding = new Thickness(0, 20, 0, 20),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Fill
            };
            RegisterElementName(nameScope, "ParentList", ParentList);
            Grid.SetRow(ParentList, 0);
            Grid.SetColumn(ParentList, 0);
            ParentList.SetBinding(VisualElement.IsVisibleProperty, "ShowParentSetting");

            var parentLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var notificationCard = new ShadowFrame
            {
                Padding = new Thickness(1),
                HasShadow = false,
                Style = cardLayout
            };

            var notificationGrid = new Grid { ColumnSpacing = 0, RowSpacing = 0 };
            notificationGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
            notificationGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            notificationGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var notificationLogo = new Image
            {
                Margin = new Thickness(10),
                HeightRequest = 20,
                HorizontalOptions = LayoutOptions.Start,
                WidthRequest = 20,
                Source = ImageSource.FromFile("logo_icon_50.png")
            };
            Grid.SetRow(notificationLogo, 0);
            Grid.SetColumn(notificationLogo, 0);
            notificationGrid.Children.Add(notificationLogo);

            var notificationHeaderLabel = new Label
            {
                Margin = new Thickness(40, 0, 10, 0),
                HorizontalOptions = LayoutOptions.Start
            };
            Grid.SetRow(notificationHeaderLabel, 0);
            Grid.SetColumn(notificationHeaderLabel, 0);
            notificationHeaderLabel.SetValue(Label.TextProperty, Translate("NotificationPreferences"));
            notificationHeaderLabel.VerticalTextAlignment = TextAlignment.Center;
            notificationGrid.Children.Add(notificationHeaderLabel);

            var notificationSepLine = new BoxView();
            Grid.SetRow(notificationSepLine, 0);
            Grid.SetColumn(notificationSepLine, 0);
            notificationSepLine.Style = (Style)FindStaticResource("GlobalSepLine");
            notificationSepLine.VerticalOptions = LayoutOptions.End;
            notificationGrid.Children.Add(notificationSepLine);

            var notificationList = new CollectionView { SelectionMode = SelectionMode.None };
            Grid.SetRow(notificationList, 1);
            Grid.SetColumn(notificationList, 0);
            notificationList.SetBinding(VisualElement.HeightRequestProperty, "NotificationListHeight");
            notificationList.SetBinding(ItemsView.ItemsSourceProperty, "NotificationItemSource");
            notificationList.Style = boxStyle;
            var notificationTemplate = new DataTemplate();
            var notificationTemplateLoader = new NotificationItemTemplate
            {
                root = this,
                parentValues = new object[] { notificationTemplate, notificationList, notificationGrid, notificationCard, parentLayout, ParentList, MainGrid, contentLayout, bodyScroll, bodyLayout, pageGrid, this }
            };
            notificationTemplate.LoadTemplate = notificationTemplateLoader.LoadDataTemplate;
            notificationList.ItemTemplate = notificationTemplate;
            notificationGrid.Children.Add(notificationList);

            notificationCard.Content = notificationGrid;
            parentLayout.Children.Add(notificationCard);

            var homeScreenCard = new ShadowFrame
            {
                Margin = new Thickness(0, 20, 0, 0),
                BackgroundColor = Color.FromArgb("#FFFFFF"),
                Style = cardLayout
            };

            var homeScreenGrid = new Grid { ColumnSpacing = 0, RowSpacing = 0 };
            homeScreenGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
            homeScreenGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });
            homeScreenGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var homeScreenHeaderBackground = new BoxView
            {
                BackgroundColor = Color.FromArgb("#F4F4F4"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(homeScreenHeaderBackground, 0);
            Grid.SetColumn(homeScreenHeaderBackground, 0);
            homeScreenGrid.Children.Add(homeScreenHeaderBackground);

            var homeScreenLogo = new Image
            {
                Margin = new Thickness(10),
                HeightRequest = 20,
                HorizontalOptions = LayoutOptions.Start,
                WidthRequest = 20,
                Source = ImageSource.FromFile("logo_icon_50.png")
            };
            Grid.SetRow(homeScreenLogo, 0);
            Grid.SetColumn(homeScreenLogo, 0);
            homeScreenGrid.Children.Add(homeScreenLogo);

            var homeScreenHeaderLabel = new Label
            {
                Margin = new Thickness(40, 0, 10, 0),
                HorizontalOptions = LayoutOptions.Start
            };
            Grid.SetRow(homeScreenHeaderLabel, 0);
            Grid.SetColumn(homeScreenHeaderLabel, 0);
            homeScreenHeaderLabel.SetValue(Label.TextProperty, Translate("HomeScreenPreferences"));
            homeScreenHeaderLabel.VerticalTextAlignment = TextAlignment.Center;
            homeScreenGrid.Children.Add(homeScreenHeaderLabel);

            var homeScreenSepLine = new BoxView();
            Grid.SetRow(homeScreenSepLine, 0);
            Grid.SetColumn(homeScreenSepLine, 0);
            homeScreenSepLine.Style = (Style)FindStaticResource("GlobalSepLine");
            homeScreenSepLine.VerticalOptions = LayoutOptions.End;
            homeScreenGrid.Children.Add(homeScreenSepLine);

            var homePreferencePicker = new BindablePicker { Margin = new Thickness(10, 0) };
            Grid.SetRow(homePreferencePicker, 1);
            Grid.SetColumn(homePreferencePicker, 0);
            homePreferencePicker.ItemDisplayBinding = new Binding("HomePreference");
            homePreferencePicker.SetBinding(Picker.ItemsSourceProperty, "SortOrderList");
            homePreferencePicker.SetBinding(Picker.SelectedItemProperty, "SelectedHomePreference");
            homePreferencePicker.Style = customPickerStyle;
            homeScreenGrid.Children.Add(homePreferencePicker);

            homeScreenCard.Content = homeScreenGrid;
            parentLayout.Children.Add(homeScreenCard);
            ParentList.Content = parentLayout;
            MainGrid.Children.Add(ParentList);

            // Fan settings
            FanList = new CustomScrollView
            {
                Padding = new Thickness(0, 20, 0, 20),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            RegisterElementName(nameScope, "FanList", FanList);
            Grid.SetRow(FanList, 0);
            Grid.SetColumn(FanList, 0);
            FanList.SetBinding(VisualElement.IsVisibleProperty, "ShowFanSetting");

            var fanLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var fanHeaderLabel = new Label
            {
                Margin = new Thickness(0, 10, 0, 0),
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            fanHeaderLabel.SetValue(Label.TextProperty, Translate("NotificationPreferences"));
            fanHeaderLabel.TextColor = Color.FromArgb("#333333");
            fanHeaderLabel.VerticalOptions = LayoutOptions.Start;
            fanHeaderLabel.VerticalTextAlignment = TextAlignment.Center;
            fanLayout.Children.Add(fanHeaderLabel);

            var favoriteScheduleList = new CustomListView
            {
                Margin = new Thickness(0, 0, 0, 0),
                BackgroundColor = Colors.White,
                HasUnevenRows = false,
                SelectionMode = ListViewSelectionMode.None,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            favoriteScheduleList.SetBinding(ListView.ItemsSourceProperty, "FavoriteScheduleList");
            favoriteScheduleList.RowHeight = 100;
            favoriteScheduleList.SeparatorVisibility = SeparatorVisibility.None;
            favoriteScheduleList.VerticalOptions = LayoutOptions.FillAndExpand;
            var favoriteScheduleTemplate = new DataTemplate();
            var favoriteScheduleTemplateLoader = new FavoriteScheduleItemTemplate
            {
                root = this,
                parentValues = new object[] { favoriteScheduleTemplate, favoriteScheduleList, fanLayout, FanList, MainGrid, contentLayout, bodyScroll, bodyLayout, pageGrid, this }
            };
            favoriteScheduleTemplate.LoadTemplate = favoriteScheduleTemplateLoader.LoadDataTemplate;
            favoriteScheduleList.ItemTemplate = favoriteScheduleTemplate;

            var favoriteScheduleFooter = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand };
            favoriteScheduleFooter.SetBinding(VisualElement.IsVisibleProperty, "ShowFavoriteScheduleFooter");
            favoriteScheduleFooter.VerticalOptions = LayoutOptions.FillAndExpand;

            var noFavoritesLabel = new Label
            {
                FontAttributes = FontAttributes.Italic,
                FontSize = 12,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            noFavoritesLabel.SetValue(Label.TextProperty, Translate("YouHaveNotFavoritedAnyScheduleYet"));
            noFavoritesLabel.TextColor = Colors.Gray;
            favoriteScheduleFooter.Children.Add(noFavoritesLabel);

            favoriteScheduleList.Footer = favoriteScheduleFooter;
            fanLayout.Children.Add(favoriteScheduleList);
            FanList.Content = fanLayout;
            MainGrid.Children.Add(FanList);
            contentLayout.Children.Add(MainGrid);

            // App language
            var languageSection = new StackLayout
            {
                Margin = new Thickness(0, 10, 0, 10),
                Spacing = 7
            };

            var languageHeader = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                VerticalOptions = LayoutOptions.Fill
            };
            var languageHeaderTap = new TapGestureRecognizer();
            languageHeaderTap.SetBinding(TapGestureRecognizer.CommandProperty, "ArrowClickedCmd");
            languageHeaderTap.CommandParameter = "100";
            languageHeader.GestureRecognizers.Add(languageHeaderTap);

            var changeLanguageLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                Style = injuryFieldLabel
            };
            changeLanguageLabel.SetValue(Label.TextProperty, Translate("ChangeAppLanguage"));
            changeLanguageLabel.VerticalOptions = LayoutOptions.Start;
            languageHeader.Children.Add(changeLanguageLabel);

            downArrawSection = new Image
            {
                Margin = new Thickness(0, 0, 0, 0),
                HeightRequest = 20,
                WidthRequest = 20,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Source = ImageSource.FromFile("arrow_down.png"),
                VerticalOptions = LayoutOptions.Center
            };
            RegisterElementName(nameScope, "downArrawSection", downArrawSection);
            var arrowTrigger = new DataTrigger(typeof(Image))
            {
                Binding = new Binding("LanguageLVIsNotVisible"),
                Value = "False"
            };
            arrowTrigger.Setters.Add(new Setter { Property = Image.SourceProperty, Value = ImageSource.FromFile("arrow_right") });
            downArrawSection.Triggers.Add(arrowTrigger);
            languageHeader.Children.Add(downArrawSection);
            languageSection.Children.Add(languageHeader);

            var selectedLanguageLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            selectedLanguageLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("LanguageLVIsNotVisible", converter: (IValueConverter)FindStaticResource("boolToBoolInverseConverter")));
            selectedLanguageLayout.Spacing = 5;

            var selectedLanguageIcon = new Image();
            selectedLanguageIcon.SetBinding(Image.SourceProperty, "SelectedLanguageIcon");
            selectedLanguageIcon.HeightRequest = 25;
            selectedLanguageIcon.WidthRequest = 25;
            selectedLanguageLayout.Children.Add(selectedLanguageIcon);

            var selectedLanguageLabel = new Label
            {
                Margin = new Thickness(0, 0, 30, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Start
            };
            selectedLanguageLabel.SetBinding(Label.TextProperty, "SelectedLanguage");
            selectedLanguageLabel.VerticalOptions = LayoutOptions.Fill;
            selectedLanguageLabel.VerticalTextAlignment = TextAlignment.Center;
            var selectedLanguageTap = new TapGestureRecognizer();
            selectedLanguageTap.SetBinding(TapGestureRecognizer.CommandProperty, "ArrowClickedCmd");
            selectedLanguageTap.CommandParameter = "100";
            selectedLanguageLabel.GestureRecognizers.Add(selectedLanguageTap);
            selectedLanguageLayout.Children.Add(selectedLanguageLabel);
            languageSection.Children.Add(selectedLanguageLayout);

            LaguageList = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand };
            RegisterElementName(nameScope, "LaguageList", LaguageList);
            LaguageList.SetBinding(BindableLayout.ItemsSourceProperty, "Languages");
            LaguageList.SetBinding(VisualElement.IsVisibleProperty, "LanguageLVIsNotVisible");
            LaguageList.VerticalOptions = LayoutOptions.Start;
            var languageTemplate = new DataTemplate();
            var languageTemplateLoader = new LanguageItemTemplate
            {
                root = this,
                parentValues = new object[] { languageTemplate, LaguageList, languageSection, contentLayout, bodyScroll, bodyLayout, pageGrid, this }
            };
            languageTemplate.LoadTemplate = languageTemplateLoader.LoadDataTemplate;
            BindableLayout.SetItemTemplate(LaguageList, languageTemplate);
            languageSection.Children.Add(LaguageList);

            var languageSepLine = new BoxView();
            languageSepLine.Style = (Style)FindStaticResource("HealthExpanderSeparator");
            languageSection.Children.Add(languageSepLine);
            contentLayout.Children.Add(languageSection);

            // Account actions
            var updateEmailButton = new Button();
            updateEmailButton.SetBinding(VisualElement.IsVisibleProperty, "ShowUpdateEmail");
            updateEmailButton.Margin = new Thickness(0, 10, 0, 10);
            updateEmailButton.BorderWidth = 0;
            updateEmailButton.CornerRadius = 0;
            updateEmailButton.HeightRequest = 40;
            updateEmailButton.SetBinding(Button.CommandProperty, "UpdateEmailCommand");
            updateEmailButton.SetValue(Button.TextProperty, Translate("UpdateEmail"));
            updateEmailButton.VerticalOptions = LayoutOptions.EndAndExpand;
            contentLayout.Children.Add(updateEmailButton);

            var deleteAccountButton = new Button
            {
                Margin = new Thickness(0, 0, 0, 15),
                BackgroundColor = Colors.Red,
                BorderWidth = 0,
                CornerRadius = 0,
                HeightRequest = 40
            };
            deleteAccountButton.SetBinding(Button.CommandProperty, "DeleteAccountCmd");
            deleteAccountButton.SetValue(Button.TextProperty, Translate("DeleteAccount"));
            contentLayout.Children.Add(deleteAccountButton);

            bodyScroll.Content = contentLayout;
            bodyLayout.Children.Add(bodyScroll);
            pageGrid.Children.Add(bodyLayout);
            Content = pageGrid;
        }

        private static void RegisterElementName(INameScope nameScope, string name, Element element)
        {
            nameScope.RegisterName(name, element);
            if (element.StyleId == null)
            {
                element.StyleId = name;
            }
        }

        private static object FindStaticResource(string key)
        {
            return Application.Current.Resources[key];
        }

        private static object Translate(string key)
        {
            return ((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }

        /// <summary>
        /// A row of the notification preferences (a NotifSetting): the student and the team; a tap
        /// opens its detail page through the page model's SelectedNotification.
        /// </summary>
        private sealed class NotificationItemTemplate
        {
            public SettingPage root;
            public object[] parentValues;

            public object LoadDataTemplate()
            {
                var rowTap = new TapGestureRecognizer();
                rowTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.SelectedNotification", source: root));
                rowTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");

                var studentLabel = new Label { FontAttributes = FontAttributes.Bold, Margin = new Thickness(10, 5, 10, 0) };
                studentLabel.SetBinding(Label.TextProperty, "StudentName");
                var teamLabel = new Label { FontSize = 12, Margin = new Thickness(10, 0, 10, 5) };
                teamLabel.SetBinding(Label.TextProperty, "TeamName");

                var row = new StackLayout { Spacing = 0, HeightRequest = 60 };
                row.Children.Add(studentLabel);
                row.Children.Add(teamLabel);
                row.GestureRecognizers.Add(rowTap);
                return row;
            }
        }

        /// <summary>
        /// A row of the fan's favourite schedules (a FavoriteScheduleCell); a tap opens its detail
        /// page through the page model's FavoriteScheduleSelectedCommand.
        /// </summary>
        private sealed class FavoriteScheduleItemTemplate
        {
            public SettingPage root;
            public object[] parentValues;

            public object LoadDataTemplate()
            {
                var rowTap = new TapGestureRecognizer();
                rowTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.FavoriteScheduleSelectedCommand", source: root));
                rowTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");

                var schoolLabel = new Label { FontAttributes = FontAttributes.Bold, Margin = new Thickness(10, 10, 10, 0) };
                schoolLabel.SetBinding(Label.TextProperty, "School");
                var teamLabel = new Label { Margin = new Thickness(10, 0, 10, 10) };
                teamLabel.SetBinding(Label.TextProperty, "SportLevelTeam");

                var row = new StackLayout { Spacing = 0 };
                row.Children.Add(schoolLabel);
                row.Children.Add(teamLabel);
                row.GestureRecognizers.Add(rowTap);
                return new ViewCell { View = row };
            }
        }

        /// <summary>
        /// A row of the language list (a LanguageModel): flag and name; a tap goes to the page
        /// model's LVTapCommand.
        /// </summary>
        private sealed class LanguageItemTemplate
        {
            public SettingPage root;
            public object[] parentValues;

            public object LoadDataTemplate()
            {
                var rowTap = new TapGestureRecognizer();
                rowTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.LVTapCommand", source: root));
                rowTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");

                var icon = new Image { HeightRequest = 25, WidthRequest = 25 };
                icon.SetBinding(Image.SourceProperty, "LanguageIcon");
                var languageLabel = new Label { VerticalTextAlignment = TextAlignment.Center };
                languageLabel.SetBinding(Label.TextProperty, "Language");

                var row = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 5, HeightRequest = 30 };
                row.Children.Add(icon);
                row.Children.Add(languageLabel);
                row.GestureRecognizers.Add(rowTap);
                return row;
            }
        }
    }
}
