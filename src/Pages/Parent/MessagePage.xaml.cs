using LorvaRel.Objects;
using RalriVio.Controls;
using RalriVio.LanguageResource;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.Xaml;
using CheckBox = Microsoft.Maui.Controls.CheckBox;

namespace RalriVio.Pages.Parent;

public partial class MessagePage : ContentPage
{
    private MessagePage MessagePageName;
    private CollectionView MessageList;

    /// <summary>
    /// Builds the whole page in code; the view model must be set as BindingContext afterwards.
    /// </summary>
    public MessagePage()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Column 1 holds two footer actions, so their visibility bindings must never both be true.
    /// </summary>
    private void InitializeComponent()
    {
        object Translate(string key) => ((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);

        object FindResource(string key)
        {
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var value))
                return value;
            return null;
        }

        void AddTap(View view, string commandPath, object commandParameter)
        {
            var tap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            tap.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);
            if (commandParameter != null)
                tap.CommandParameter = commandParameter;
            view.GestureRecognizers.Add(tap);
        }

        INameScope nameScope = NameScope.GetNameScope(this) ?? new NameScope();
        NameScope.SetNameScope(this, nameScope);
        nameScope.RegisterName("MessagePageName", this);
        if (StyleId == null)
            StyleId = "MessagePageName";

        // Page resources
        var footerLabelStyle = new Style(typeof(Label));
        footerLabelStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center });
        footerLabelStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
        footerLabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 11d });
        footerLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.FromArgb("#213A6B") });

        var listViewStyle = new Style(typeof(ListView));
        listViewStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand });
        listViewStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.FillAndExpand });
        listViewStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0, 0, 0, 0) });
        listViewStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.FromArgb("#FFFFFF") });
        listViewStyle.Setters.Add(new Setter { Property = ListView.HasUnevenRowsProperty, Value = false });
        listViewStyle.Setters.Add(new Setter { Property = ListView.RowHeightProperty, Value = 120 });
        listViewStyle.Setters.Add(new Setter { Property = ListView.SeparatorVisibilityProperty, Value = SeparatorVisibility.Default });
        listViewStyle.Setters.Add(new Setter { Property = ListView.SeparatorColorProperty, Value = Color.FromArgb("#CCCCCC") });

        Resources = new ResourceDictionary
        {
            { "FooterLabel", footerLabelStyle },
            { "ListViewStyle", listViewStyle }
        };

        SetValue(Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
        NavigationPage.SetHasNavigationBar(this, false);

        // Page body
        var masterGrid = new Grid();
        masterGrid.SetValue(VisualElement.StyleProperty, FindResource("MasterBody"));

        var childLayout = new StackLayout();
        childLayout.SetValue(VisualElement.StyleProperty, FindResource("ChildBody"));

        var mainGrid = new Grid
        {
            Padding = new Thickness(0),
            BackgroundColor = Colors.Transparent,
            ColumnSpacing = 0,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            RowSpacing = 0,
            VerticalOptions = LayoutOptions.FillAndExpand
        };
        var menuRow = new RowDefinition();
        menuRow.SetBinding(RowDefinition.HeightProperty, "MessageMenuHeight");
        mainGrid.RowDefinitions.Add(menuRow);
        mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
        mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
        var bottomRow = new RowDefinition();
        bottomRow.SetBinding(RowDefinition.HeightProperty, "BottomRowHeight");
        mainGrid.RowDefinitions.Add(bottomRow);
        mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
        mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

        // Inbox tab
        var inboxTab = new StackLayout
        {
            BackgroundColor = Colors.White,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Orientation = StackOrientation.Horizontal,
            Spacing = 0,
            VerticalOptions = LayoutOptions.FillAndExpand
        };
        Grid.SetRow(inboxTab, 0);
        Grid.SetColumn(inboxTab, 0);
        inboxTab.SetBinding(VisualElement.IsVisibleProperty, "IsInboxMenuVisible");
        inboxTab.Children.Add(new Image
        {
            Margin = new Thickness(20, -10, 0, 0),
            HeightRequest = 45,
            HorizontalOptions = LayoutOptions.Start,
            Source = ImageSource.FromFile("inbox_black.png"),
            VerticalOptions = LayoutOptions.CenterAndExpand,
            WidthRequest = 45
        });
        var inboxLabel = new Label
        {
            FontAttributes = FontAttributes.Bold,
            FontSize = 16,
            LineBreakMode = LineBreakMode.WordWrap,
            HorizontalOptions = LayoutOptions.Center,
            TextColor = Color.FromArgb("#333333"),
            VerticalOptions = LayoutOptions.CenterAndExpand
        };
        inboxLabel.SetValue(Label.TextProperty, Translate("Inbox"));
        inboxTab.Children.Add(inboxLabel);
        mainGrid.Children.Add(inboxTab);

        // Sent tab
        var sentTab = new StackLayout
        {
            BackgroundColor = Color.FromArgb("#B3B3B3"),
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Orientation = StackOrientation.Horizontal,
            Spacing = 0,
            VerticalOptions = LayoutOptions.FillAndExpand
        };
        Grid.SetRow(sentTab, 0);
        Grid.SetColumn(sentTab, 1);
        sentTab.SetBinding(VisualElement.IsVisibleProperty, "IsInboxMenuVisible");
        var sentTap = new TapGestureRecognizer();
        sentTap.SetBinding(TapGestureRecognizer.CommandProperty, "SentMsgCMD");
        sentTab.GestureRecognizers.Add(sentTap);
        sentTab.Children.Add(new Image
        {
            Margin = new Thickness(20, -10, 0, 0),
            HeightRequest = 45,
            HorizontalOptions = LayoutOptions.Start,
            Source = ImageSource.FromFile("sent_messsage_white.png"),
            VerticalOptions = LayoutOptions.CenterAndExpand,
            WidthRequest = 45
        });
        var sentLabel = new Label
        {
            FontAttributes = FontAttributes.Bold,
            FontSize = 16,
            HorizontalOptions = LayoutOptions.Center,
            TextColor = Colors.White,
            VerticalOptions = LayoutOptions.CenterAndExpand
        };
        sentLabel.SetValue(Label.TextProperty, Translate("Sent"));
        sentTab.Children.Add(sentLabel);
        mainGrid.Children.Add(sentTab);

        var menuSeparator = new BoxView
        {
            BackgroundColor = Color.FromArgb("#B3B3B3"),
            HeightRequest = 1,
            HorizontalOptions = LayoutOptions.Fill
        };
        Grid.SetRow(menuSeparator, 1);
        Grid.SetColumnSpan(menuSeparator, 2);
        mainGrid.Children.Add(menuSeparator);

        // Message list
        var listLayout = new StackLayout
        {
            Margin = new Thickness(0, 10, 0, 0),
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Orientation = StackOrientation.Vertical,
            Spacing = 0,
            VerticalOptions = LayoutOptions.FillAndExpand
        };
        Grid.SetRow(listLayout, 2);
        Grid.SetColumn(listLayout, 0);
        Grid.SetColumnSpan(listLayout, 2);

        var editGrid = new Grid
        {
            Margin = new Thickness(0),
            Padding = new Thickness(0),
            ColumnSpacing = 0,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            RowSpacing = 0
        };
        editGrid.SetBinding(VisualElement.HeightRequestProperty, "ToggleEditHeight");
        editGrid.SetBinding(VisualElement.IsVisibleProperty, "ToggleEditVisible");
        editGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
        editGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
        editGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
        editGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

        var selectAllCheckBox = new CheckBox
        {
            Margin = new Thickness(10, 0, 0, 0),
            HeightRequest = 20,
            HorizontalOptions = LayoutOptions.Start,
            IsVisible = true,
            VerticalOptions = LayoutOptions.Center,
            WidthRequest = 20
        };
        selectAllCheckBox.SetBinding(CheckBox.IsCheckedProperty, new Binding("BindingContext.SelectAllCheckBox", source: this));
        Grid.SetRow(selectAllCheckBox, 0);
        Grid.SetColumn(selectAllCheckBox, 0);
        editGrid.Children.Add(selectAllCheckBox);

        var selectAllLabel = new Label
        {
            Margin = new Thickness(40, 0, 0, 0),
            HorizontalOptions = LayoutOptions.Start,
            VerticalTextAlignment = TextAlignment.Center
        };
        selectAllLabel.SetValue(Label.TextProperty, Translate("SelectAll"));
        Grid.SetRow(selectAllLabel, 0);
        Grid.SetColumn(selectAllLabel, 0);
        Grid.SetColumnSpan(selectAllLabel, 2);
        editGrid.Children.Add(selectAllLabel);

        var cancelLabel = new Label
        {
            Margin = new Thickness(0, 0, 12, 0),
            HorizontalOptions = LayoutOptions.End,
            IsVisible = true,
            TextColor = Color.FromArgb("#5B90F9"),
            VerticalTextAlignment = TextAlignment.Center
        };
        cancelLabel.SetValue(Label.TextProperty, Translate("Cancel"));
        var cancelTap = new TapGestureRecognizer();
        cancelTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.CancelButton", source: this));
        cancelLabel.GestureRecognizers.Add(cancelTap);
        Grid.SetRow(cancelLabel, 0);
        Grid.SetColumn(cancelLabel, 2);
        editGrid.Children.Add(cancelLabel);

        var editSeparator = new BoxView { VerticalOptions = LayoutOptions.End };
        editSeparator.SetValue(VisualElement.StyleProperty, FindResource("GlobalSepLine"));
        Grid.SetRow(editSeparator, 0);
        Grid.SetColumn(editSeparator, 0);
        Grid.SetColumnSpan(editSeparator, 3);
        editGrid.Children.Add(editSeparator);
        listLayout.Children.Add(editGrid);

        var refreshView = new RefreshView();
        refreshView.SetBinding(RefreshView.IsRefreshingProperty, "ListIsRefreshing");
        refreshView.SetBinding(RefreshView.CommandProperty, "RefreshCommand");

        var refreshContent = new StackLayout();
        MessageList = new CollectionView
        {
            SelectionMode = SelectionMode.Single,
            VerticalOptions = LayoutOptions.FillAndExpand,
            HorizontalOptions = LayoutOptions.FillAndExpand
        };
        nameScope.RegisterName("MessageList", MessageList);
        if (MessageList.StyleId == null)
            MessageList.StyleId = "MessageList";
        MessageList.SetBinding(SelectableItemsView.SelectedItemProperty, "SelectedMessageTapped");
        MessageList.SetBinding(ItemsView.ItemsSourceProperty, "MessageItemSource");
        MessageList.Style = listViewStyle;
        MessageList.ItemTemplate = new DataTemplate(LoadDataTemplate);
        refreshContent.Children.Add(MessageList);
        refreshView.Content = refreshContent;
        listLayout.Children.Add(refreshView);
        mainGrid.Children.Add(listLayout);

        // Footer actions
        var footerLayout = new StackLayout
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Spacing = 0,
            VerticalOptions = LayoutOptions.FillAndExpand
        };
        Grid.SetRow(footerLayout, 3);
        Grid.SetColumn(footerLayout, 0);
        Grid.SetColumnSpan(footerLayout, 2);

        var footerGrid = new Grid
        {
            ColumnSpacing = 0,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            RowSpacing = 0,
            VerticalOptions = LayoutOptions.FillAndExpand
        };
        footerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
        footerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
        footerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
        footerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

        var footerBackground = new BoxView
        {
            BackgroundColor = Color.FromArgb("#F7F7F7"),
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand
        };
        Grid.SetRow(footerBackground, 0);
        Grid.SetColumn(footerBackground, 0);
        Grid.SetColumnSpan(footerBackground, 3);
        footerGrid.Children.Add(footerBackground);

        var footerSeparator = new BoxView { VerticalOptions = LayoutOptions.Start };
        footerSeparator.SetValue(VisualElement.StyleProperty, FindResource("GlobalSepLine"));
        Grid.SetRow(footerSeparator, 0);
        Grid.SetColumn(footerSeparator, 0);
        Grid.SetColumnSpan(footerSeparator, 3);
        footerGrid.Children.Add(footerSeparator);

        StackLayout CreateFooterAction(int column, string visibilityPath, Image icon, string textKey, string commandPath, string commandParameter)
        {
            var action = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                Spacing = 0,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(action, 0);
            Grid.SetColumn(action, column);
            action.SetBinding(Microsoft.Maui.Controls.Layout.PaddingProperty, "BottomSLPadding");
            action.SetBinding(VisualElement.IsVisibleProperty, visibilityPath);

            AddTap(icon, commandPath, commandParameter);
            action.Children.Add(icon);

            var label = new Label { Style = footerLabelStyle };
            label.SetValue(Label.TextProperty, Translate(textKey));
            AddTap(label, commandPath, commandParameter);
            action.Children.Add(label);
            return action;
        }

        footerGrid.Children.Add(CreateFooterAction(0, "Visibility3Buttons",
            new Image { Margin = new Thickness(0, 0, 0, 4), HeightRequest = 15, Source = ImageSource.FromFile("contact_us.png") },
            "MarkUnread", "EditCommands", "MarkUnread"));
        footerGrid.Children.Add(CreateFooterAction(1, "VisibilityEditMessage",
            new Image { HeightRequest = 18, Source = ImageSource.FromFile("edit_message.png") },
            "EditMessage", "ToggleEditMode", null));
        footerGrid.Children.Add(CreateFooterAction(1, "Visibility3Buttons",
            new Image { Margin = new Thickness(0, 1, 0, 0), HeightRequest = 18, Source = ImageSource.FromFile("mark_read.png") },
            "MarkRead", "EditCommands", "MarkRead"));
        footerGrid.Children.Add(CreateFooterAction(2, "Visibility3Buttons",
            new Image { HeightRequest = 18, Source = ImageSource.FromFile("remove.png") },
            "Delete", "EditCommands", "Delete"));

        footerLayout.Children.Add(footerGrid);
        mainGrid.Children.Add(footerLayout);

        childLayout.Children.Add(mainGrid);
        masterGrid.Children.Add(childLayout);

        MessagePageName = this;
        Content = masterGrid;
    }

    private object LoadDataTemplate() {
        var main_Grid = new global::Microsoft.Maui.Controls.Grid();
        var left_ColumnDefinition = new global::Microsoft.Maui.Controls.ColumnDefinition();
        var left_Grid_TapGestureRecognizer = new global::Microsoft.Maui.Controls.TapGestureRecognizer();
        var left_CheckBox = new global::Microsoft.Maui.Controls.CheckBox();
        var Title = new global::Microsoft.Maui.Controls.Label();
        var To = new global::Microsoft.Maui.Controls.Label();
        var DisplayDetails = new global::Microsoft.Maui.Controls.Label();
        var Left_Main_Grid = new global::Microsoft.Maui.Controls.Grid();
        var ShowTime = new global::Microsoft.Maui.Controls.Label();
        var ShowDate = new global::Microsoft.Maui.Controls.Label();
        var newImg = new global::Microsoft.Maui.Controls.Image();
        var Communication = new global::Microsoft.Maui.Controls.Image();
        var FirstBtn_ImgBtn = new global::Microsoft.Maui.Controls.Image();
        var FirstBtn_ImgBtn_TapGestureRecognizer = new global::Microsoft.Maui.Controls.TapGestureRecognizer();
        var Main_Grid_Separator = new global::Microsoft.Maui.Controls.BoxView();

        var templateNameScope = new global::Microsoft.Maui.Controls.Internals.NameScope();
        global::Microsoft.Maui.Controls.Internals.NameScope.SetNameScope(main_Grid, templateNameScope);
        ((global::Microsoft.Maui.Controls.Internals.INameScope)templateNameScope).RegisterName("Reply", FirstBtn_ImgBtn);
        if ((FirstBtn_ImgBtn.StyleId == null)) {
            FirstBtn_ImgBtn.StyleId = "Reply";
        }
        main_Grid.SetValue(global::Microsoft.Maui.Controls.Layout.PaddingProperty, new global::Microsoft.Maui.Thickness(0));
        main_Grid.SetBinding(global::Microsoft.Maui.Controls.VisualElement.BackgroundColorProperty, new global::Microsoft.Maui.Controls.Binding("BackGroundColor"));
        main_Grid.SetValue(global::Microsoft.Maui.Controls.Grid.ColumnSpacingProperty, 0.0);
        main_Grid.SetValue(global::Microsoft.Maui.Controls.View.HorizontalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.FillAndExpand);
        main_Grid.SetValue(global::Microsoft.Maui.Controls.Grid.RowSpacingProperty, 0.0);
        main_Grid.SetValue(global::Microsoft.Maui.Controls.View.VerticalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.FillAndExpand);
        global::Microsoft.Maui.Controls.RowDefinition __rowDefinition1 = new global::Microsoft.Maui.Controls.RowDefinition();
        __rowDefinition1.SetValue(global::Microsoft.Maui.Controls.RowDefinition.HeightProperty, new global::Microsoft.Maui.GridLength(50.0, global::Microsoft.Maui.GridUnitType.Absolute));
        ((global::Microsoft.Maui.Controls.DefinitionCollection<global::Microsoft.Maui.Controls.RowDefinition>)main_Grid.GetValue(global::Microsoft.Maui.Controls.Grid.RowDefinitionsProperty)).Add(__rowDefinition1);
        global::Microsoft.Maui.Controls.RowDefinition __rowDefinition2 = new global::Microsoft.Maui.Controls.RowDefinition();
        __rowDefinition2.SetValue(global::Microsoft.Maui.Controls.RowDefinition.HeightProperty, new global::Microsoft.Maui.GridLength(15.0, global::Microsoft.Maui.GridUnitType.Absolute));
        ((global::Microsoft.Maui.Controls.DefinitionCollection<global::Microsoft.Maui.Controls.RowDefinition>)main_Grid.GetValue(global::Microsoft.Maui.Controls.Grid.RowDefinitionsProperty)).Add(__rowDefinition2);
        global::Microsoft.Maui.Controls.RowDefinition __rowDefinition3 = new global::Microsoft.Maui.Controls.RowDefinition();
        __rowDefinition3.SetValue(global::Microsoft.Maui.Controls.RowDefinition.HeightProperty, new global::Microsoft.Maui.GridLength(40.0, global::Microsoft.Maui.GridUnitType.Absolute));
        ((global::Microsoft.Maui.Controls.DefinitionCollection<global::Microsoft.Maui.Controls.RowDefinition>)main_Grid.GetValue(global::Microsoft.Maui.Controls.Grid.RowDefinitionsProperty)).Add(__rowDefinition3);
        global::Microsoft.Maui.Controls.RowDefinition __rowDefinition4 = new global::Microsoft.Maui.Controls.RowDefinition();
        __rowDefinition4.SetValue(global::Microsoft.Maui.Controls.RowDefinition.HeightProperty, new global::Microsoft.Maui.GridLength(1.0, global::Microsoft.Maui.GridUnitType.Absolute));
        ((global::Microsoft.Maui.Controls.DefinitionCollection<global::Microsoft.Maui.Controls.RowDefinition>)main_Grid.GetValue(global::Microsoft.Maui.Controls.Grid.RowDefinitionsProperty)).Add(__rowDefinition4);
        left_ColumnDefinition.SetBinding(global::Microsoft.Maui.Controls.ColumnDefinition.WidthProperty, new global::Microsoft.Maui.Controls.Binding("BindingContext.VisibilityCheckBoxColumn", source: MessagePageName));
        ((global::Microsoft.Maui.Controls.DefinitionCollection<global::Microsoft.Maui.Controls.ColumnDefinition>)main_Grid.GetValue(global::Microsoft.Maui.Controls.Grid.ColumnDefinitionsProperty)).Add(left_ColumnDefinition);
        global::Microsoft.Maui.Controls.ColumnDefinition __columnDefinition5 = new global::Microsoft.Maui.Controls.ColumnDefinition();
        __columnDefinition5.SetValue(global::Microsoft.Maui.Controls.ColumnDefinition.WidthProperty, new global::Microsoft.Maui.GridLength(4, global::Microsoft.Maui.GridUnitType.Star));
        ((global::Microsoft.Maui.Controls.DefinitionCollection<global::Microsoft.Maui.Controls.ColumnDefinition>)main_Grid.GetValue(global::Microsoft.Maui.Controls.Grid.ColumnDefinitionsProperty)).Add(__columnDefinition5);
        global::Microsoft.Maui.Controls.ColumnDefinition __columnDefinition6 = new global::Microsoft.Maui.Controls.ColumnDefinition();
        __columnDefinition6.SetValue(global::Microsoft.Maui.Controls.ColumnDefinition.WidthProperty, new global::Microsoft.Maui.GridLength(1.5, global::Microsoft.Maui.GridUnitType.Star));
        ((global::Microsoft.Maui.Controls.DefinitionCollection<global::Microsoft.Maui.Controls.ColumnDefinition>)main_Grid.GetValue(global::Microsoft.Maui.Controls.Grid.ColumnDefinitionsProperty)).Add(__columnDefinition6);
        global::Microsoft.Maui.Controls.ColumnDefinition __columnDefinition7 = new global::Microsoft.Maui.Controls.ColumnDefinition();
        __columnDefinition7.SetValue(global::Microsoft.Maui.Controls.ColumnDefinition.WidthProperty, new global::Microsoft.Maui.GridLength(0.5, global::Microsoft.Maui.GridUnitType.Star));
        ((global::Microsoft.Maui.Controls.DefinitionCollection<global::Microsoft.Maui.Controls.ColumnDefinition>)main_Grid.GetValue(global::Microsoft.Maui.Controls.Grid.ColumnDefinitionsProperty)).Add(__columnDefinition7);
        left_Grid_TapGestureRecognizer.SetBinding(global::Microsoft.Maui.Controls.TapGestureRecognizer.CommandProperty, new global::Microsoft.Maui.Controls.Binding("BindingContext.SelectedMessage", source: MessagePageName));
        left_Grid_TapGestureRecognizer.SetBinding(global::Microsoft.Maui.Controls.TapGestureRecognizer.CommandParameterProperty, new global::Microsoft.Maui.Controls.Binding("."));
        main_Grid.GestureRecognizers.Add(left_Grid_TapGestureRecognizer);
        left_CheckBox.SetValue(global::Microsoft.Maui.Controls.Grid.RowProperty, 0);
        left_CheckBox.SetValue(global::Microsoft.Maui.Controls.Grid.RowSpanProperty, 2);
        left_CheckBox.SetValue(global::Microsoft.Maui.Controls.Grid.ColumnProperty, 0);
        left_CheckBox.SetBinding(global::Microsoft.Maui.Controls.CheckBox.IsCheckedProperty, new global::Microsoft.Maui.Controls.Binding("IndividualCheckBoxItem"));
        left_CheckBox.SetValue(global::Microsoft.Maui.Controls.VisualElement.HeightRequestProperty, 20.0);
        left_CheckBox.SetValue(global::Microsoft.Maui.Controls.View.HorizontalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.Center);
        left_CheckBox.SetBinding(global::Microsoft.Maui.Controls.VisualElement.IsVisibleProperty, new global::Microsoft.Maui.Controls.Binding("BindingContext.VisibilityEditCheckBox", source: MessagePageName));
        left_CheckBox.SetValue(global::Microsoft.Maui.Controls.View.VerticalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.Center);
        left_CheckBox.SetValue(global::Microsoft.Maui.Controls.VisualElement.WidthRequestProperty, 20.0);
        main_Grid.Children.Add(left_CheckBox);
        Title.SetValue(global::Microsoft.Maui.Controls.Grid.RowProperty, 0);
        Title.SetValue(global::Microsoft.Maui.Controls.Grid.ColumnProperty, 1);
        Title.SetValue(global::Microsoft.Maui.Controls.Label.FontSizeProperty, 16.0);
        Title.SetValue(global::Microsoft.Maui.Controls.Label.MaxLinesProperty, 2);
        Title.SetValue(global::Microsoft.Maui.Controls.View.HorizontalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.StartAndExpand);
        Title.SetValue(global::Microsoft.Maui.Controls.VisualElement.StyleProperty, FindTemplateResource("GlobalLabel-Bold"));
        Title.SetBinding(global::Microsoft.Maui.Controls.Label.TextProperty, new global::Microsoft.Maui.Controls.Binding("Title"));
        Title.SetValue(global::Microsoft.Maui.Controls.View.VerticalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.End);
        main_Grid.Children.Add(Title);
        To.SetValue(global::Microsoft.Maui.Controls.Grid.RowProperty, 1);
        To.SetValue(global::Microsoft.Maui.Controls.Grid.ColumnProperty, 1);
        To.SetValue(global::Microsoft.Maui.Controls.View.MarginProperty, new global::Microsoft.Maui.Thickness(0, 0));
        To.SetValue(global::Microsoft.Maui.Controls.Label.FontAttributesProperty, global::Microsoft.Maui.Controls.FontAttributes.Bold);
        To.SetValue(global::Microsoft.Maui.Controls.Label.FontSizeProperty, 13.0);
        To.SetValue(global::Microsoft.Maui.Controls.View.HorizontalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.Start);
        To.SetValue(global::Microsoft.Maui.Controls.Label.LineBreakModeProperty, global::Microsoft.Maui.LineBreakMode.TailTruncation);
        To.SetValue(global::Microsoft.Maui.Controls.Label.MaxLinesProperty, 1);
        To.SetBinding(global::Microsoft.Maui.Controls.Label.TextProperty, new global::Microsoft.Maui.Controls.Binding("To"));
        To.SetValue(global::Microsoft.Maui.Controls.View.VerticalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.Start);
        main_Grid.Children.Add(To);
        DisplayDetails.SetValue(global::Microsoft.Maui.Controls.Grid.RowProperty, 2);
        DisplayDetails.SetValue(global::Microsoft.Maui.Controls.Grid.ColumnProperty, 1);
        DisplayDetails.SetValue(global::Microsoft.Maui.Controls.View.MarginProperty, new global::Microsoft.Maui.Thickness(0, 5, 0, -10));
        DisplayDetails.SetValue(global::Microsoft.Maui.Controls.View.HorizontalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.Start);
        DisplayDetails.SetValue(global::Microsoft.Maui.Controls.View.VerticalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.StartAndExpand);
        DisplayDetails.SetValue(global::Microsoft.Maui.Controls.Label.FontSizeProperty, 12.0);
        DisplayDetails.SetValue(global::Microsoft.Maui.Controls.Label.MaxLinesProperty, 2);
        DisplayDetails.SetBinding(global::Microsoft.Maui.Controls.Label.TextProperty, new global::Microsoft.Maui.Controls.Binding("DisplayDetails"));
        main_Grid.Children.Add(DisplayDetails);
        Left_Main_Grid.SetValue(global::Microsoft.Maui.Controls.Grid.RowProperty, 2);
        Left_Main_Grid.SetValue(global::Microsoft.Maui.Controls.Grid.ColumnProperty, 1);
        Left_Main_Grid.SetValue(global::Microsoft.Maui.Controls.View.MarginProperty, new global::Microsoft.Maui.Thickness(0, 5, 0, -10));
        Left_Main_Grid.SetValue(global::Microsoft.Maui.Controls.View.HorizontalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.Start);
        Left_Main_Grid.SetValue(global::Microsoft.Maui.Controls.View.VerticalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.Start);
        main_Grid.Children.Add(Left_Main_Grid);
        ShowTime.SetValue(global::Microsoft.Maui.Controls.Grid.RowProperty, 0);
        ShowTime.SetValue(global::Microsoft.Maui.Controls.Grid.ColumnProperty, 2);
        ShowTime.SetValue(global::Microsoft.Maui.Controls.Label.FontSizeProperty, 12.0);
        ShowTime.SetValue(global::Microsoft.Maui.Controls.View.HorizontalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.End);
        ShowTime.SetBinding(global::Microsoft.Maui.Controls.Label.TextProperty, new global::Microsoft.Maui.Controls.Binding("ShowDate"));
        ShowTime.SetValue(global::Microsoft.Maui.Controls.View.VerticalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.End);
        main_Grid.Children.Add(ShowTime);
        ShowDate.SetValue(global::Microsoft.Maui.Controls.Grid.RowProperty, 1);
        ShowDate.SetValue(global::Microsoft.Maui.Controls.Grid.ColumnProperty, 2);
        ShowDate.SetValue(global::Microsoft.Maui.Controls.Label.FontSizeProperty, 12.0);
        ShowDate.SetValue(global::Microsoft.Maui.Controls.View.HorizontalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.End);
        ShowDate.SetBinding(global::Microsoft.Maui.Controls.Label.TextProperty, new global::Microsoft.Maui.Controls.Binding("ShowTime"));
        ShowDate.SetValue(global::Microsoft.Maui.Controls.View.VerticalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.Start);
        main_Grid.Children.Add(ShowDate);
        newImg.SetValue(global::Microsoft.Maui.Controls.Grid.RowProperty, 0);
        newImg.SetValue(global::Microsoft.Maui.Controls.Grid.ColumnProperty, 3);
        newImg.SetValue(global::Microsoft.Maui.Controls.VisualElement.HeightRequestProperty, 26.0);
        newImg.SetValue(global::Microsoft.Maui.Controls.View.HorizontalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.CenterAndExpand);
        newImg.SetBinding(global::Microsoft.Maui.Controls.VisualElement.IsVisibleProperty, new global::Microsoft.Maui.Controls.Binding("IsNew"));
        newImg.SetValue(global::Microsoft.Maui.Controls.Image.SourceProperty, global::Microsoft.Maui.Controls.ImageSource.FromFile("new_icon.png"));
        newImg.SetValue(global::Microsoft.Maui.Controls.View.VerticalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.Start);
        newImg.SetValue(global::Microsoft.Maui.Controls.VisualElement.WidthRequestProperty, 26.0);
        main_Grid.Children.Add(newImg);
        Communication.SetValue(global::Microsoft.Maui.Controls.Grid.RowProperty, 1);
        Communication.SetValue(global::Microsoft.Maui.Controls.Grid.ColumnProperty, 3);
        Communication.SetValue(global::Microsoft.Maui.Controls.View.MarginProperty, new global::Microsoft.Maui.Thickness(0));
        Communication.SetValue(global::Microsoft.Maui.Controls.VisualElement.HeightRequestProperty, 20.0);
        Communication.SetValue(global::Microsoft.Maui.Controls.View.HorizontalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.CenterAndExpand);
        Communication.SetBinding(global::Microsoft.Maui.Controls.VisualElement.IsVisibleProperty, new global::Microsoft.Maui.Controls.Binding("IsCommunicationWayVisible"));
        Communication.SetBinding(global::Microsoft.Maui.Controls.Image.SourceProperty, new global::Microsoft.Maui.Controls.Binding("CommunicationWay"));
        Communication.SetValue(global::Microsoft.Maui.Controls.View.VerticalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.Start);
        Communication.SetValue(global::Microsoft.Maui.Controls.VisualElement.WidthRequestProperty, 20.0);
        main_Grid.Children.Add(Communication);
        FirstBtn_ImgBtn.SetValue(global::Microsoft.Maui.Controls.Grid.RowProperty, 2);
        FirstBtn_ImgBtn.SetValue(global::Microsoft.Maui.Controls.Grid.ColumnProperty, 3);
        FirstBtn_ImgBtn.SetValue(global::Microsoft.Maui.Controls.VisualElement.HeightRequestProperty, 20.0);
        FirstBtn_ImgBtn.SetValue(global::Microsoft.Maui.Controls.View.MarginProperty, new global::Microsoft.Maui.Thickness(0, 10, 0, 0));
        FirstBtn_ImgBtn.SetValue(global::Microsoft.Maui.Controls.View.HorizontalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.CenterAndExpand);
        FirstBtn_ImgBtn.SetBinding(global::Microsoft.Maui.Controls.VisualElement.IsVisibleProperty, new global::Microsoft.Maui.Controls.Binding("ShowReplayButton"));
        FirstBtn_ImgBtn.SetValue(global::Microsoft.Maui.Controls.Image.SourceProperty, global::Microsoft.Maui.Controls.ImageSource.FromFile("reply.png"));
        FirstBtn_ImgBtn.SetValue(global::Microsoft.Maui.Controls.View.VerticalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.Start);
        FirstBtn_ImgBtn.SetValue(global::Microsoft.Maui.Controls.VisualElement.WidthRequestProperty, 20.0);
        FirstBtn_ImgBtn_TapGestureRecognizer.SetBinding(global::Microsoft.Maui.Controls.TapGestureRecognizer.CommandProperty, new global::Microsoft.Maui.Controls.Binding("BindingContext.ReplyMessageCommand", source: MessageList));
        FirstBtn_ImgBtn_TapGestureRecognizer.SetBinding(global::Microsoft.Maui.Controls.TapGestureRecognizer.CommandParameterProperty, new global::Microsoft.Maui.Controls.Binding("."));
        FirstBtn_ImgBtn.GestureRecognizers.Add(FirstBtn_ImgBtn_TapGestureRecognizer);
        main_Grid.Children.Add(FirstBtn_ImgBtn);
        Main_Grid_Separator.SetValue(global::Microsoft.Maui.Controls.VisualElement.StyleProperty, FindTemplateResource("GlobalSepLine"));
        Main_Grid_Separator.SetValue(global::Microsoft.Maui.Controls.Grid.RowProperty, 3);
        Main_Grid_Separator.SetValue(global::Microsoft.Maui.Controls.Grid.ColumnProperty, 0);
        Main_Grid_Separator.SetValue(global::Microsoft.Maui.Controls.View.MarginProperty, new global::Microsoft.Maui.Thickness(5, 5, 0, 5));
        Main_Grid_Separator.SetValue(global::Microsoft.Maui.Controls.Grid.ColumnSpanProperty, 4);
        main_Grid.Children.Add(Main_Grid_Separator);
        return main_Grid;
    }

    private object FindTemplateResource(string key) {
        if (Resources != null && Resources.TryGetValue(key, out var value)) {
            return value;
        }
        var appResources = global::Microsoft.Maui.Controls.Application.Current?.Resources;
        if (appResources != null && appResources.TryGetValue(key, out value)) {
            return value;
        }
        return null;
    }
}
