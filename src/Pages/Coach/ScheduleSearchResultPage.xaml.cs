using CommunityToolkit.Maui;
using Microsoft.Maui.Controls.Xaml;
using MvvmHelpers;
using LorvaRel.Objects;
using RalriVio.Controls;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using RalriVio.Models;
using RalriVio.Services;

namespace RalriVio.Pages.Coach;

public partial class ScheduleSearchResultPage : ContentPage
{
    private CustomListView ScheduleListView;
    private CustomListView PracticeList;

    public ScheduleSearchResultPage()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Returns null when there is no running Application or the key is absent, so the styles and
    /// separator colour set from it are cleared rather than throwing.
    /// </summary>
    private static object FindStaticResource(string key)
    {
        return Application.Current != null && Application.Current.Resources.TryGetValue(key, out var value) ? value : null;
    }

    /// <summary>
    /// Builds the page in code; both lists share row 2, so only their bound visibility flags keep
    /// them from overlapping.
    /// </summary>
    private void InitializeComponent()
    {
        Resources = new ResourceDictionary();
        BackgroundColor = Colors.Transparent;
        SetValue(Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);

        var rootGrid = new Grid();
        rootGrid.SetValue(VisualElement.StyleProperty, FindStaticResource("CoachMasterBody"));

        var childBody = new StackLayout();
        childBody.SetValue(VisualElement.StyleProperty, FindStaticResource("CoachChildBody"));

        var masterBackground = new StackLayout();
        masterBackground.SetValue(VisualElement.StyleProperty, FindStaticResource("MasterBackground"));

        var contentGrid = new Grid
        {
            RowDefinitions = new RowDefinitionCollection(
                new RowDefinition(new GridLength(40)),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star)),
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand
        };

        // Header with result count and add action
        var headerGrid = new Grid
        {
            Padding = new Thickness(20, 0, 20, 0),
            HeightRequest = 40,
            HorizontalOptions = LayoutOptions.FillAndExpand
        };
        Grid.SetRow(headerGrid, 0);
        headerGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "BackgroundColor");
        headerGrid.RowDefinitions.Add(new RowDefinition(GridLength.Star));
        headerGrid.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(3, GridUnitType.Star)));
        headerGrid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));
        headerGrid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));
        headerGrid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));

        var countLabel = new Label
        {
            FontAttributes = FontAttributes.Bold,
            FontSize = 18,
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            TextColor = Colors.White,
            VerticalOptions = LayoutOptions.CenterAndExpand
        };
        Grid.SetRow(countLabel, 0);
        Grid.SetColumn(countLabel, 0);
        countLabel.SetBinding(Label.TextProperty, "SearchResultCount");
        headerGrid.Children.Add(countLabel);

        var addEventLayout = new StackLayout
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
            Orientation = StackOrientation.Horizontal
        };
        Grid.SetRow(addEventLayout, 0);
        Grid.SetColumn(addEventLayout, 1);
        Grid.SetColumnSpan(addEventLayout, 3);
        var addEventTap = new TapGestureRecognizer();
        addEventTap.SetBinding(TapGestureRecognizer.CommandProperty, "AddNewCommand");
        addEventLayout.GestureRecognizers.Add(addEventTap);

        var addEventLabel = new Label
        {
            FontAttributes = FontAttributes.Bold,
            FontSize = 18,
            BackgroundColor = Colors.Transparent,
            HorizontalOptions = LayoutOptions.EndAndExpand
        };
        var addEventText = ((IMarkupExtension)new TranslateExtension { Text = "AddEvent" }).ProvideValue(null);
        if (addEventText is BindingBase addEventBinding)
            addEventLabel.SetBinding(Label.TextProperty, addEventBinding);
        else
            addEventLabel.SetValue(Label.TextProperty, addEventText);
        addEventLabel.TextColor = Colors.White;
        addEventLabel.VerticalTextAlignment = TextAlignment.Center;
        addEventLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
        addEventLayout.Children.Add(addEventLabel);

        var plusImage = new Image
        {
            HeightRequest = 40,
            Margin = new Thickness(0, 6, 0, 0),
            WidthRequest = 40,
            VerticalOptions = LayoutOptions.CenterAndExpand,
            Source = ImageSource.FromFile("plusicon.png")
        };
        addEventLayout.Children.Add(plusImage);
        headerGrid.Children.Add(addEventLayout);
        contentGrid.Children.Add(headerGrid);

        // Time frame selector
        var timeFrameGrid = new Grid
        {
            Padding = new Thickness(0),
            HeightRequest = 60,
            IsVisible = false,
            HorizontalOptions = LayoutOptions.FillAndExpand
        };
        Grid.SetRow(timeFrameGrid, 1);
        timeFrameGrid.RowDefinitions.Add(new RowDefinition(new GridLength(60)));
        timeFrameGrid.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(2, GridUnitType.Star)));
        timeFrameGrid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));

        var timeFrameFrame = new Frame
        {
            Padding = new Thickness(5),
            BackgroundColor = Colors.White,
            BorderColor = Colors.LightGray,
            CornerRadius = 10,
            HasShadow = false
        };
        Grid.SetRow(timeFrameFrame, 0);
        Grid.SetColumn(timeFrameFrame, 1);
        timeFrameFrame.SetBinding(VisualElement.IsVisibleProperty, "ShowTimeFrame");

        var pickerGrid = new Grid();
        var timeFramePicker = new BindablePicker
        {
            Title = "",
            BackgroundColor = Colors.White
        };
        timeFramePicker.SetValue(BindablePicker.CustomFontSizeProperty, "16");
        timeFramePicker.FontAttributes = FontAttributes.Bold;
        timeFramePicker.HorizontalOptions = LayoutOptions.Fill;
        timeFramePicker.HorizontalTextAlignment = TextAlignment.Center;
        timeFramePicker.SetBinding(Picker.ItemsSourceProperty, "TimeFrame");
        timeFramePicker.SetValue(BindablePicker.NewStyleProperty, true);
        timeFramePicker.SetBinding(Picker.SelectedItemProperty, "SelectedTimeFrame", BindingMode.TwoWay);
        timeFramePicker.TextColor = Colors.Black;
        pickerGrid.Children.Add(timeFramePicker);
        timeFrameFrame.Content = pickerGrid;
        timeFrameGrid.Children.Add(timeFrameFrame);
        contentGrid.Children.Add(timeFrameGrid);

        // Events list
        var eventsFrame = new Frame
        {
            Margin = new Thickness(0),
            Padding = new Thickness(0),
            BorderColor = Colors.LightGray,
            CornerRadius = 0,
            BackgroundColor = Colors.White,
            HasShadow = false,
            HorizontalOptions = LayoutOptions.FillAndExpand
        };
        Grid.SetRow(eventsFrame, 2);
        eventsFrame.SetBinding(VisualElement.IsVisibleProperty, "ShowEvents");
        eventsFrame.VerticalOptions = LayoutOptions.FillAndExpand;

        var eventsGrid = new Grid();
        ScheduleListView = new CustomListView
        {
            Margin = new Thickness(0)
        };
        ScheduleListView.SetValue(ListView.SeparatorColorProperty, FindStaticResource("disableColor"));
        ScheduleListView.BackgroundColor = Colors.White;
        ScheduleListView.HorizontalOptions = LayoutOptions.FillAndExpand;
        ScheduleListView.SelectionMode = ListViewSelectionMode.None;
        ScheduleListView.SetBinding(CustomListView.ItemTappedCommandProperty, "TapCommand");
        ScheduleListView.SetBinding(ListView.ItemsSourceProperty, "ScheduleList");
        ScheduleListView.RowHeight = 99;
        ScheduleListView.SetBinding(ListView.SelectedItemProperty, "SelectedSchedule", BindingMode.TwoWay);
        ScheduleListView.VerticalOptions = LayoutOptions.FillAndExpand;
        ScheduleListView.ItemTemplate = new DataTemplate(LoadScheduleItemTemplate);
        eventsGrid.Children.Add(ScheduleListView);
        eventsFrame.Content = eventsGrid;
        contentGrid.Children.Add(eventsFrame);

        // Practice list
        var practiceFrame = new Frame
        {
            Margin = new Thickness(0),
            Padding = new Thickness(0),
            BorderColor = Colors.LightGray,
            CornerRadius = 0,
            HasShadow = false,
            HorizontalOptions = LayoutOptions.FillAndExpand
        };
        Grid.SetRow(practiceFrame, 2);
        practiceFrame.SetBinding(VisualElement.IsVisibleProperty, "IsPractice");
        practiceFrame.VerticalOptions = LayoutOptions.FillAndExpand;

        var practiceGrid = new Grid();
        PracticeList = new CustomListView
        {
            Margin = new Thickness(0)
        };
        PracticeList.SetValue(ListView.SeparatorColorProperty, FindStaticResource("disableColor"));
        PracticeList.BackgroundColor = Colors.White;
        PracticeList.HorizontalOptions = LayoutOptions.FillAndExpand;
        PracticeList.SelectionMode = ListViewSelectionMode.None;
        PracticeList.SetBinding(CustomListView.ItemTappedCommandProperty, "TapCommand");
        PracticeList.SetBinding(ListView.ItemsSourceProperty, "PracticeList");
        PracticeList.RowHeight = 99;
        PracticeList.VerticalOptions = LayoutOptions.FillAndExpand;
        PracticeList.ItemTemplate = new DataTemplate(LoadPracticeItemTemplate);
        practiceGrid.Children.Add(PracticeList);
        practiceFrame.Content = practiceGrid;
        contentGrid.Children.Add(practiceFrame);

        masterBackground.Children.Add(contentGrid);
        childBody.Children.Add(masterBackground);
        rootGrid.Children.Add(childBody);
        Content = rootGrid;
    }
}
