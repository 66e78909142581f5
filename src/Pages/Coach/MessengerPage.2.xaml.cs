using Microsoft.AppCenter.Crashes;
using System;
using System.Collections.Generic;
using CommunityToolkit.Maui.Converters;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using RalriVio.Controls;
using RalriVio.LanguageResource;
using RalriVio.PageModels.Coach;

namespace RalriVio.Pages.Coach
{
    public partial class MessengerPage : ContentPage
    {
        private MessengerPage MsgPage;
        private StackLayout MainLayout;
        private TapGestureRecognizer MessageFilter;
        private TapGestureRecognizer MessagesCountFilter;
        private TapGestureRecognizer EditMessages;
        private CustomEditor eAthleteName;
        private StackLayout MessagesList;

        public MessengerPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds the whole view tree in code. The names registered here are what FindByName looks
        /// up in the tap handlers, and every binding resolves against the page's BindingContext.
        /// </summary>
        private void InitializeComponent()
        {
            var invertedBool = new InvertedBoolConverter();
            Resources = new ResourceDictionary();
            Resources.Add("InvertedBool", invertedBool);

            INameScope nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);

            MsgPage = this;
            MainLayout = new StackLayout();
            MessageFilter = new TapGestureRecognizer();
            MessagesCountFilter = new TapGestureRecognizer();
            EditMessages = new TapGestureRecognizer();
            eAthleteName = new CustomEditor();
            MessagesList = new StackLayout();

            RegisterName(nameScope, "MsgPage", MsgPage);
            RegisterName(nameScope, "MainLayout", MainLayout);
            RegisterName(nameScope, "MessageFilter", MessageFilter);
            RegisterName(nameScope, "MessagesCountFilter", MessagesCountFilter);
            RegisterName(nameScope, "EditMessages", EditMessages);
            RegisterName(nameScope, "eAthleteName", eAthleteName);
            RegisterName(nameScope, "MessagesList", MessagesList);

            BackgroundColor = Colors.White;
            SetValue(Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);

            var rootGrid = new Grid { BackgroundColor = Colors.Transparent };
            SetResource(rootGrid, VisualElement.StyleProperty, "CoachMasterBody");

            var bodyLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Colors.Transparent
            };
            SetResource(bodyLayout, VisualElement.StyleProperty, "CoachChildBody");

            var scrollView = new ScrollView
            {
                Margin = new Thickness(0, 0, 0, -60),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalScrollBarVisibility = ScrollBarVisibility.Always,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var contentGrid = new Grid();

            MainLayout.VerticalOptions = LayoutOptions.FillAndExpand;
            MainLayout.Margin = new Thickness(0, 0, 0, 0);

            // Header: filters, edit actions
            var headerGrid = new Grid
            {
                Padding = new Thickness(10),
                MaximumHeightRequest = 100,
                HorizontalOptions = LayoutOptions.Fill
            };
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(50)));
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(50)));

            var filterFrame = new Frame
            {
                Padding = new Thickness(15, 10),
                HeightRequest = 38,
                CornerRadius = 4,
                HasShadow = false
            };
            Grid.SetColumn(filterFrame, 0);
            SetResource(filterFrame, VisualElement.BackgroundColorProperty, "LighterGray");
            filterFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsEdit", converter: invertedBool));
            MessageFilter.Tapped += MessageFilter_Tapped;
            filterFrame.GestureRecognizers.Add(MessageFilter);

            var filterGrid = new Grid();
            var filterImage = new Image
            {
                HeightRequest = 30,
                WidthRequest = 20,
                Aspect = Aspect.AspectFit,
                Source = "filter.png"
            };
            Grid.SetColumn(filterImage, 0);
            SetResource(filterImage, VisualElement.BackgroundColorProperty, "LighterGray");
            filterGrid.Children.Add(filterImage);
            filterFrame.Content = filterGrid;
            headerGrid.Children.Add(filterFrame);

            var countFilterFrame = new Frame
            {
                Margin = new Thickness(10, 0),
                Padding = new Thickness(10, 0),
                HeightRequest = 38,
                CornerRadius = 4,
                HasShadow = false
            };
            Grid.SetColumn(countFilterFrame, 1);
            SetResource(countFilterFrame, VisualElement.BackgroundColorProperty, "LighterGray");
            countFilterFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsEdit", converter: invertedBool));
            MessagesCountFilter.Tapped += MessagesCountFilter_Tapped;
            countFilterFrame.GestureRecognizers.Add(MessagesCountFilter);

            var countFilterLayout = new StackLayout { Orientation = StackOrientation.Horizontal };

            var messageTypeImage = new Image
            {
                Margin = new Thickness(0, 0, 5, 0),
                HeightRequest = 18,
                WidthRequest = 15
            };
            messageTypeImage.SetBinding(Image.SourceProperty, new Binding("SelectedMessageTypeImage"));
            countFilterLayout.Children.Add(messageTypeImage);

            var messageTypeLabel = new Label
            {
                FontSize = 14,
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            SetResource(messageTypeLabel, VisualElement.StyleProperty, "InterBoldLabelStyle");
            messageTypeLabel.SetBinding(Label.TextProperty, new Binding("SelectedMessagesTypeText"));
            SetResource(messageTypeLabel, Label.TextColorProperty, "LightGray");
            countFilterLayout.Children.Add(messageTypeLabel);

            var countGrid = new Grid { HorizontalOptions = LayoutOptions.EndAndExpand };
            countGrid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Auto));
            countGrid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));

            var countLabel = new Label
            {
                Margin = new Thickness(0, 0, 20, 0),
                FontSize = 13,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetColumn(countLabel, 0);
            SetResource(countLabel, VisualElement.StyleProperty, "InterBoldLabelStyle");
            countLabel.SetBinding(Label.TextProperty, new Binding("CountText"));
            SetResource(countLabel, Label.TextColorProperty, "LightGray");
            countGrid.Children.Add(countLabel);

            var chevronImage = new Image
            {
                Margin = new Thickness(0),
                HeightRequest = 10,
                Source = "chev_down"
            };
            Grid.SetColumn(chevronImage, 1);
            countGrid.Children.Add(chevronImage);

            countFilterLayout.Children.Add(countGrid);
            countFilterFrame.Content = countFilterLayout;
            headerGrid.Children.Add(countFilterFrame);

            var editLabel = new Label();
            editLabel.SetValue(Label.TextProperty, Translate("Edit"));
            editLabel.TextColor = Colors.Black;
            editLabel.FontAttributes = FontAttributes.Bold;
            editLabel.Margin = new Thickness(0, 0, 0, 5);
            editLabel.FontSize = 16;
            editLabel.VerticalOptions = LayoutOptions.Center;
            editLabel.VerticalTextAlignment = TextAlignment.Center;
            editLabel.HeightRequest = 25;
            Grid.SetColumn(editLabel, 2);
            editLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsEdit", converter: invertedBool));
            EditMessages.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("EditMessagesCommand"));
            editLabel.GestureRecognizers.Add(EditMessages);
            headerGrid.Children.Add(editLabel);

            var archiveLayout = new StackLayout
            {
                Padding = new Thickness(0),
                Margin = new Thickness(10, 0, 0, 0),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Start
            };
            Grid.SetColumn(archiveLayout, 0);
            Grid.SetColumnSpan(archiveLayout, 2);
            archiveLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsArchivedVisible"));

            var archiveLabel = new Label { FontAttributes = FontAttributes.Bold };
            archiveLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsEdit"));
            SetResource(archiveLabel, VisualElement.StyleProperty, "InterBoldLabelStyle");
            archiveLabel.SetValue(Label.TextProperty, Translate("Archive"));
            SetResource(archiveLabel, Label.TextColorProperty, "LightGray");
            var archiveTap = new TapGestureRecognizer();
            archiveTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("ArchiveCommand"));
            archiveLabel.GestureRecognizers.Add(archiveTap);
            var archivedTrigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("IsArchivedClicked"),
                Value = "True"
            };
            archivedTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = "Unarchive" });
            archiveLabel.Triggers.Add(archivedTrigger);
            archiveLayout.Children.Add(archiveLabel);
            headerGrid.Children.Add(archiveLayout);

            var markLayout = new StackLayout
            {
                Margin = new Thickness(30, -5, 0, 0),
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Fill,
                Spacing = 0,
                HorizontalOptions = LayoutOptions.Fill
            };
            markLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsEdit"));
            Grid.SetColumn(markLayout, 1);

            var markReadLabel = new Label
            {
                Margin = new Thickness(0, -2, 0, 0),
                FontAttributes = FontAttributes.Bold,
                MaxLines = 2,
                HorizontalTextAlignment = TextAlignment.Center
            };
            markReadLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsEdit"));
            SetResource(markReadLabel, VisualElement.StyleProperty, "InterBoldLabelStyle");
            markReadLabel.SetValue(Label.TextProperty, Translate("MarkRead"));
            markReadLabel.VerticalOptions = LayoutOptions.Fill;
            markReadLabel.VerticalTextAlignment = TextAlignment.Center;
            SetResource(markReadLabel, Label.TextColorProperty, "LightGray");
            var markReadTap = new TapGestureRecognizer();
            markReadTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("MarkReadCommand"));
            markReadLabel.GestureRecognizers.Add(markReadTap);
            markLayout.Children.Add(markReadLabel);

            var separatorLabel = new Label
            {
                Margin = new Thickness(0, -2, 0, 0),
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Center
            };
            separatorLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsEdit"));
            SetResource(separatorLabel, VisualElement.StyleProperty, "InterBoldLabelStyle");
            separatorLabel.Text = "⎯⎯⎯⎯⎯⎯⎯⎯⎯⎯⎯";
            separatorLabel.VerticalOptions = LayoutOptions.Fill;
            separatorLabel.VerticalTextAlignment = TextAlignment.Center;
            SetResource(separatorLabel, Label.TextColorProperty, "LightGray");
            var separatorTap = new TapGestureRecognizer();
            separatorTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("MarkUnReadCommand"));
            separatorLabel.GestureRecognizers.Add(separatorTap);
            markLayout.Children.Add(separatorLabel);

            var markUnreadLabel = new Label
            {
                Margin = new Thickness(0, -2, 0, 0),
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Center
            };
            markUnreadLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsEdit"));
            SetResource(markUnreadLabel, VisualElement.StyleProperty, "InterBoldLabelStyle");
            markUnreadLabel.SetValue(Label.TextProperty, Translate("MarkUnread"));
            markUnreadLabel.VerticalOptions = LayoutOptions.Fill;
            markUnreadLabel.VerticalTextAlignment = TextAlignment.Center;
            SetResource(markUnreadLabel, Label.TextColorProperty, "LightGray");
            var markUnreadTap = new TapGestureRecognizer();
            markUnreadTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("MarkUnReadCommand"));
            markUnreadLabel.GestureRecognizers.Add(markUnreadTap);
            markLayout.Children.Add(markUnreadLabel);
            headerGrid.Children.Add(markLayout);

            var doneLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                HeightRequest = 35
            };
            Grid.SetColumn(doneLabel, 2);
            doneLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsEdit"));
            SetResource(doneLabel, VisualElement.StyleProperty, "InterBoldLabelStyle");
            doneLabel.SetValue(Label.TextProperty, Translate("DoneTitleCase"));
            doneLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
            doneLabel.VerticalTextAlignment = TextAlignment.Center;
            SetResource(doneLabel, Label.TextColorProperty, "LightGray");
            var doneTap = new TapGestureRecognizer();
            doneTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("DoneCommand"));
            doneLabel.GestureRecognizers.Add(doneTap);
            headerGrid.Children.Add(doneLabel);

            MainLayout.Children.Add(headerGrid);

            MainLayout.Children.Add(new BoxView { HeightRequest = 1, Color = Colors.LightGray });

            // Search field
            var searchFrame = new Frame
            {
                Margin = new Thickness(0, 5),
                Padding = new Thickness(0),
                HeightRequest = 40
            };
            searchFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsEdit", converter: invertedBool));
            SetResource(searchFrame, VisualElement.StyleProperty, "FieldFrameStyle");

            var searchLayout = new StackLayout
            {
                Margin = new Thickness(0, 5, 0, 0),
                Orientation = StackOrientation.Horizontal
            };

            var searchIcon = new Image
            {
                Margin = new Thickness(10, -5, 10, 0),
                HeightRequest = 18,
                Source = "search_field_icon.png",
                WidthRequest = 18
            };
            searchLayout.Children.Add(searchIcon);

            eAthleteName.Margin = new Thickness(0, -3, 5, 0);
            SetResource(eAthleteName, Editor.FontFamilyProperty, "InterRegular");
            eAthleteName.FontSize = 15;
            eAthleteName.SetValue(CustomEditor.HasBorderProperty, false);
            eAthleteName.HorizontalOptions = LayoutOptions.FillAndExpand;
            eAthleteName.IsTextPredictionEnabled = false;
            eAthleteName.SetValue(Editor.PlaceholderProperty, Translate("SearchMessages"));
            eAthleteName.PlaceholderColor = new Color(0.4f, 0.4f, 0.4f, 1f);
            eAthleteName.SetBinding(Editor.TextProperty, new Binding("AthleteNameOrSID", BindingMode.TwoWay));
            eAthleteName.SetBinding(CustomEditor.TextChangedCommandProperty, new Binding("AthleteNameOrSIDChangedCmd"));
            eAthleteName.TextColor = new Color(0.4f, 0.4f, 0.4f, 1f);
            eAthleteName.VerticalOptions = LayoutOptions.CenterAndExpand;
            searchLayout.Children.Add(eAthleteName);

            searchFrame.Content = searchLayout;
            MainLayout.Children.Add(searchFrame);

            // Select all
            var selectAllLayout = new StackLayout { HeightRequest = 40 };
            Grid.SetColumn(selectAllLayout, 0);
            Grid.SetColumnSpan(selectAllLayout, 2);
            selectAllLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsEdit"));
            selectAllLayout.Orientation = StackOrientation.Horizontal;

            var selectAllImage = new Image
            {
                Source = "blue_unchecked.png",
                HeightRequest = 20,
                WidthRequest = 20,
                Margin = new Thickness(10, 0, 5, 0),
                VerticalOptions = LayoutOptions.Center
            };
            var selectAllTap = new TapGestureRecognizer();
            selectAllTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("SelectAllCommand"));
            selectAllImage.GestureRecognizers.Add(selectAllTap);
            var selectAllTrigger = new DataTrigger(typeof(Image))
            {
                Binding = new Binding("IsSelectAll"),
                Value = "True"
            };
            selectAllTrigger.Setters.Add(new Setter { Property = Image.SourceProperty, Value = ImageSource.FromFile("blue_checked.png") });
            selectAllImage.Triggers.Add(selectAllTrigger);
            selectAllLayout.Children.Add(selectAllImage);

            var selectAllLabel = new Label
            {
                Margin = new Thickness(5, 0, 0, 0),
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            SetResource(selectAllLabel, VisualElement.StyleProperty, "InterBoldLabelStyle");
            selectAllLabel.SetValue(Label.TextProperty, Translate("SelectAll"));
            SetResource(selectAllLabel, Label.TextColorProperty, "LightGray");
            selectAllLayout.Children.Add(selectAllLabel);

            MainLayout.Children.Add(selectAllLayout);

            MainLayout.Children.Add(new BoxView { HeightRequest = 1, Color = Colors.LightGray });

            // Messages
            var messagesGrid = new Grid
            {
                Margin = new Thickness(0, 0, 0, 0),
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            Grid.SetRow(MessagesList, 4);
            MessagesList.HorizontalOptions = LayoutOptions.FillAndExpand;
            MessagesList.VerticalOptions = LayoutOptions.FillAndExpand;
            MessagesList.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("Messages"));
            BindableLayout.SetItemTemplate(MessagesList, new DataTemplate(LoadMessageTemplate));
            messagesGrid.Children.Add(MessagesList);

            var noRecordLabel = new Label
            {
                Margin = new Thickness(15),
                FontSize = 15,
                HorizontalOptions = LayoutOptions.Center,
                FontAttributes = FontAttributes.Bold
            };
            SetResource(noRecordLabel, VisualElement.StyleProperty, "InterBoldLabelStyle");
            noRecordLabel.SetBinding(Label.TextProperty, new Binding("NoRecordFoundText"));
            noRecordLabel.VerticalOptions = LayoutOptions.Start;
            messagesGrid.Children.Add(noRecordLabel);

            MainLayout.Children.Add(messagesGrid);

            var loadMoreButton = new Button();
            loadMoreButton.SetBinding(Button.CommandProperty, new Binding("LoadMoreItemsCommand"));
            loadMoreButton.FontAttributes = FontAttributes.Bold;
            loadMoreButton.FontSize = 14;
            loadMoreButton.Margin = new Thickness(0, 5);
            loadMoreButton.TextColor = Colors.White;
            loadMoreButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("ShowLoadMoreBtn"));
            SetResource(loadMoreButton, VisualElement.BackgroundColorProperty, "BackgroundColor4");
            loadMoreButton.HorizontalOptions = LayoutOptions.Center;
            loadMoreButton.Text = "Load More";
            loadMoreButton.VerticalOptions = LayoutOptions.EndAndExpand;
            loadMoreButton.WidthRequest = 225;
            MainLayout.Children.Add(loadMoreButton);

            contentGrid.Children.Add(MainLayout);
            scrollView.Content = contentGrid;
            bodyLayout.Children.Add(scrollView);

            var composeButton = new ImageButton { BackgroundColor = Colors.Transparent };
            composeButton.SetBinding(ImageButton.CommandProperty, new Binding("ComposeMessageCommand"));
            composeButton.HeightRequest = 60;
            composeButton.WidthRequest = 70;
            composeButton.HorizontalOptions = LayoutOptions.EndAndExpand;
            composeButton.Source = "compose";
            composeButton.VerticalOptions = LayoutOptions.End;
            bodyLayout.Children.Add(composeButton);

            rootGrid.Children.Add(bodyLayout);
            Content = rootGrid;
        }

        private static void RegisterName(INameScope nameScope, string name, Element element)
        {
            nameScope.RegisterName(name, element);
            // StyleId is filled only when it is unset, so an id assigned earlier is kept.
            if (element.StyleId == null)
            {
                element.StyleId = name;
            }
        }

        /// <summary>
        /// The key is resolved once, at build time. Later changes to that resource do not reach the
        /// target, unlike a dynamic resource.
        /// </summary>
        private void SetResource(BindableObject target, BindableProperty property, string key)
        {
            target.SetValue(property, FindResource(key));
        }

        /// <summary>
        /// Page resources are checked before application resources, so a page key with the same
        /// name wins. A key missing from both throws, which stops the page from being built.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources.TryGetValue(key, out var value))
            {
                return value;
            }
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }
            throw new KeyNotFoundException($"StaticResource not found for key {key}");
        }

        private static object Translate(string key)
        {
            // No service provider is passed, so the extension must produce the text from its key
            // alone.
            return ((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }

        private void MessageFilter_Tapped(object sender, TappedEventArgs e)
        {
            try
            {
                // Goes on only when the view model is a MessengerPageModel and the tapped view
                // sits two levels below a Grid. Otherwise the tap is ignored.
                if (!(BindingContext is MessengerPageModel viewModel && (sender as Microsoft.Maui.Controls.View).Parent.Parent is Grid mainLayoutChild)) return;
                Grid mainLayout = mainLayoutChild.Parent as Grid;
                if (mainLayout == null) return;
                if ((sender as Microsoft.Maui.Controls.View)?.FindByName("MessageFilter") is not Frame messageFilter) return;

                if (messageFilter != null)
                {
                    if (messageFilter.IsVisible == true)
                    {
                        messageFilter.IsVisible = false;

                        // Only the first Frame in each direct child Grid gets the border color,
                        // because the break stops at it.
                        foreach (var child in mainLayout.Children)
                        {
                            if (child is Grid grid && grid.Children.Count > 0)
                            {
                                foreach (var view in grid.Children)
                                {
                                    if (view is Frame frame)
                                    {
                                        frame.BorderColor = Microsoft.Maui.Graphics.Color.FromArgb("#0EB042");
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Errors are reported to App Center with no extra properties instead of escaping
                // the event handler.
                var props = new Dictionary<string, string>() { }; Crashes.TrackError(ex, props);
            }
        }

        /// <summary>
        /// Follows the same flow as MessageFilter_Tapped, and also hides the title label.
        /// </summary>
        private void MessagesCountFilter_Tapped(object sender, TappedEventArgs e)
        {
            try
            {
                if (!(BindingContext is MessengerPageModel viewModel && (sender as Microsoft.Maui.Controls.View).Parent.Parent is Grid mainLayoutChild)) return;
                Grid mainLayout = mainLayoutChild.Parent as Grid;
                if (mainLayout == null) return;
                if ((sender as Microsoft.Maui.Controls.View)?.FindByName("MessagesCountFilter") is not Frame messagesCountFilter) return;

                if (messagesCountFilter != null)
                {
                    if (messagesCountFilter.IsVisible == true)
                    {
                        messagesCountFilter.IsVisible = false;
                        // Returns before the border loop when no label with this name is found, so
                        // the frames keep their current border color.
                        if ((sender as Microsoft.Maui.Controls.View)?.FindByName("MessagesCountFilterTitle") is not Label messagesCountFilterTitle) return;

                        if (messagesCountFilterTitle != null)
                        {
                            messagesCountFilterTitle.IsVisible=false;
                        }

                        foreach (var child in mainLayout.Children)
                        {
                            if (child is Grid grid && grid.Children.Count > 0)
                            {
                                foreach (var view in grid.Children)
                                {
                                    if (view is Frame frame)
                                    {
                                        frame.BorderColor = Microsoft.Maui.Graphics.Color.FromArgb("#0EB042");
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                var props = new Dictionary<string, string>() { };
                Crashes.TrackError(ex, props);
            }
        }
    }
}
