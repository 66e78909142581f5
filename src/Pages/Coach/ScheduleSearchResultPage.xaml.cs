/*
 * Builds the coach's schedule search results page entirely in code and binds every dynamic value
 * to whatever view model becomes the page's BindingContext. The constructor runs
 * InitializeComponent, which builds a header, a time-frame picker row and two list views that
 * share the bottom row. Each list gets its row template from a factory, CreateScheduleCell or
 * CreateEventCell, which the list calls whenever it creates a row. Both factories draw the item's
 * colours from its TypeColor value through data triggers, and look up fonts and colours through
 * the page's resources and then the application's.
 */
using CommunityToolkit.Maui;
using CommunityToolkit.Maui.Behaviors;
using Microsoft.Maui.Controls.Xaml;
using MvvmHelpers;
using LorvaRel.Objects;
using RalriVio.Controls;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using RalriVio.Models;

namespace RalriVio.Pages.Coach;

public partial class ScheduleSearchResultPage : ContentPage
{
    /// <summary>
    /// Kept as a field so that CreateScheduleCell can use the list as the source for its command
    /// binding. It is assigned before its ItemTemplate is set, so it exists by the time any row is
    /// built.
    /// </summary>
    private CustomListView ScheduleListView;
    /// <summary>
    /// The same field name is also used as the binding path for this list's items, "PracticeList",
    /// but the binding resolves against the view model, not against this field.
    /// </summary>
    private CustomListView PracticeList;

    public ScheduleSearchResultPage()
    {
        // This is the hand-written builder defined below, not generated markup code.
        InitializeComponent();
    }

    /// <summary>
    /// Looks only in the application dictionary and returns null when there is no running
    /// Application or the key is absent, so a missing style leaves the element unstyled instead of
    /// throwing.
    /// </summary>
    private static object FindStaticResource(string key)
    {
        return Application.Current != null && Application.Current.Resources.TryGetValue(key, out var value) ? value : null;
    }

    /// <summary>
    /// Nests rootGrid, childBody, masterBackground and then contentGrid, whose rows are 40, Auto
    /// and Star. The header's columns split 3:1:1:1, so the count label gets half the width and the
    /// add-event area spans the other three columns. The time-frame row's columns split 2:1,
    /// putting the picker frame in the right third. The events frame and the practice frame both
    /// sit in row 2; their ShowEvents and IsPractice bindings decide which one shows. A tap on a
    /// row reaches TapCommand through the list's ItemTappedCommand binding.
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
        ScheduleListView.ItemTemplate = new DataTemplate(CreateScheduleCell);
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
        PracticeList.ItemTemplate = new DataTemplate(CreateEventCell);
        practiceGrid.Children.Add(PracticeList);
        practiceFrame.Content = practiceGrid;
        contentGrid.Children.Add(practiceFrame);

        masterBackground.Children.Add(contentGrid);
        childBody.Children.Add(masterBackground);
        rootGrid.Children.Add(childBody);
        Content = rootGrid;
    }


    private ViewCell CreateScheduleCell()
    {
        // The cell's BindingContext is the row item, which has no TapCommand. The binding
        // therefore climbs to the list view and reads the page-level view model's command from
        // there.
        var tapGesture = new TapGestureRecognizer();
        tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.TapCommand", source: ScheduleListView));
        // The "." path passes the whole row item as the command parameter.
        tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));

        // Stacks the month, day number and short day name. The negative paddings pull the large
        // day number up against the month and pull the day name up against the day.
        var dateStack = new VerticalStackLayout { Spacing = 0 };
        dateStack.Children.Add(CreateDateLabel("DisplayOnlyMonth", 14d, "RobotoRegular", false, new Thickness(0, 5, 0, 0), new Thickness(0)));
        dateStack.Children.Add(CreateDateLabel("DisplayDay", 30d, "RobotoMedium", true, new Thickness(0), new Thickness(0, -6, 0, -2)));
        dateStack.Children.Add(CreateDateLabel("DisplayShortestDayName", 16d, "RobotoRegular", false, new Thickness(0), new Thickness(0, -6, 0, 0)));

        // At 78 high plus the 6 top margin, the tile fills 84 of the list's fixed 99 row height.
        var dateFrame = new Frame
        {
            CornerRadius = 12,
            Padding = new Thickness(0),
            Margin = new Thickness(0, 6, 0, 0),
            VerticalOptions = LayoutOptions.Center,
            HasShadow = false,
            HeightRequest = 78,
            Content = dateStack
        };
        // GetResource looks in the page first and then in the application, and it throws if the
        // key is in neither.
        dateFrame.SetValue(VisualElement.BackgroundColorProperty, GetResource("textColor3"));
        Grid.SetRow(dateFrame, 0);
        Grid.SetRowSpan(dateFrame, 3);
        Grid.SetColumn(dateFrame, 1);

        var gameTitleLabel = new Label
        {
            FontAttributes = FontAttributes.Bold,
            FontSize = 16,
            Margin = new Thickness(0, 10, 6, 0),
            HorizontalOptions = LayoutOptions.Fill,
            LineBreakMode = LineBreakMode.TailTruncation,
            TextColor = Color.FromArgb("#1F71D3"),
            VerticalOptions = LayoutOptions.Start
        };
        gameTitleLabel.SetValue(Label.FontFamilyProperty, GetResource("RobotoMedium"));
        gameTitleLabel.SetBinding(Label.TextProperty, new Binding("GameTitle"));
        Grid.SetColumn(gameTitleLabel, 0);

        var statusLabel = new Label
        {
            FontSize = 10,
            TextColor = Colors.Black,
            TextTransform = TextTransform.Uppercase,
            VerticalTextAlignment = TextAlignment.Center,
            HorizontalTextAlignment = TextAlignment.Center
        };
        statusLabel.SetValue(Label.FontFamilyProperty, GetResource("OpenSansSemibold"));
        statusLabel.SetBinding(Label.TextProperty, new Binding("DisplayStatus"));
        // When the item's TypeColor equals this red value, the badge background is red, so the
        // text is switched from black to white.
        var statusTrigger = new DataTrigger(typeof(Label)) { Binding = new Binding("TypeColor"), Value = "#FF0000" };
        statusTrigger.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Colors.White });
        statusLabel.Triggers.Add(statusTrigger);

        // Capped at 100 wide so that a long status cannot push the title out; the Auto column in
        // titleGrid sizes to this cap.
        var statusStack = new StackLayout
        {
            Padding = new Thickness(6, 6),
            Margin = new Thickness(6, 0, 0, 0),
            HorizontalOptions = LayoutOptions.End,
            VerticalOptions = LayoutOptions.Start,
            MaximumWidthRequest = 100
        };
        // The item's TypeColor also paints the badge, and ShowType decides whether the badge
        // appears at all.
        statusStack.SetBinding(VisualElement.BackgroundColorProperty, new Binding("TypeColor"));
        statusStack.SetBinding(VisualElement.IsVisibleProperty, new Binding("ShowType"));
        statusStack.Children.Add(statusLabel);
        Grid.SetColumn(statusStack, 1);

        var titleGrid = new Grid
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Start,
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto)
            }
        };
        titleGrid.Children.Add(gameTitleLabel);
        titleGrid.Children.Add(statusStack);

        // One icon file serves every event type, because the tint behaviour below recolours it
        // with the item's TypeColor.
        var typeIcon = new Image
        {
            Source = ImageSource.FromFile("red_icon.png"),
            HeightRequest = 20,
            WidthRequest = 20,
            IsVisible = true
        };
        // The icon shows unless the trigger hides it. The "#FFFFFFFF" form differs from the
        // six-digit values the other triggers test.
        var iconTrigger = new DataTrigger(typeof(Image)) { Binding = new Binding("TypeColor"), Value = "#FFFFFFFF" };
        iconTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
        typeIcon.Triggers.Add(iconTrigger);
        var tintBehavior = new IconTintColorBehavior();
        tintBehavior.SetBinding(IconTintColorBehavior.TintColorProperty, new Binding("TypeColor"));
        typeIcon.Behaviors.Add(tintBehavior);

        var timeLabel = new Label
        {
            FontSize = 14,
            TextColor = Color.FromArgb("#151515"),
            FontAttributes = FontAttributes.Bold,
            VerticalOptions = LayoutOptions.Center
        };
        timeLabel.SetBinding(Label.TextProperty, new Binding("DisplayTime"));
        timeLabel.SetValue(Label.FontFamilyProperty, GetResource("RobotoMedium"));

        var timeStack = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 5 };
        // The margin comes from the item, so each row can shift its time line independently.
        timeStack.SetBinding(View.MarginProperty, new Binding("StatusBarMargin"));
        timeStack.Children.Add(typeIcon);
        timeStack.Children.Add(timeLabel);

        var sportLabel = new Label { FontSize = 14, TextColor = Color.FromArgb("#151515") };
        sportLabel.SetValue(Label.FontFamilyProperty, GetResource("RobotoMedium"));
        sportLabel.SetBinding(Label.TextProperty, new Binding("DisplaySportname"));

        var facilityLabel = new Label
        {
            FontSize = 14,
            HorizontalOptions = LayoutOptions.StartAndExpand,
            TextColor = Color.FromArgb("#151515")
        };
        facilityLabel.SetValue(Label.FontFamilyProperty, GetResource("RobotoMedium"));
        facilityLabel.SetBinding(Label.TextProperty, new Binding("FacilityName"));

        // Only static text is shown here. A tap anywhere on the row goes through the cell grid's
        // gesture or the list's tapped command.
        var detailsLabel = new Label
        {
            FontSize = 14,
            HorizontalOptions = LayoutOptions.End,
            Margin = new Thickness(0, 0, 10, 0),
            HorizontalTextAlignment = TextAlignment.End,
            TextColor = Colors.Red,
            VerticalTextAlignment = TextAlignment.Center
        };
        // Unlike the add-event label, this assigns whatever the translate extension returns
        // directly, without checking whether it is a binding.
        detailsLabel.SetValue(Label.TextProperty, ((IMarkupExtension)new TranslateExtension { Text = "Details" }).ProvideValue(null));

        var facilityStack = new StackLayout
        {
            Spacing = 0,
            Orientation = StackOrientation.Horizontal,
            HorizontalOptions = LayoutOptions.Fill
        };
        facilityStack.Children.Add(facilityLabel);
        facilityStack.Children.Add(detailsLabel);

        var contentStack = new StackLayout
        {
            Orientation = StackOrientation.Vertical,
            Padding = new Thickness(5, 0, 0, 0),
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.StartAndExpand
        };
        contentStack.Children.Add(titleGrid);
        contentStack.Children.Add(timeStack);
        contentStack.Children.Add(sportLabel);
        contentStack.Children.Add(facilityStack);
        Grid.SetRow(contentStack, 0);
        Grid.SetRowSpan(contentStack, 3);
        // Column 3 is the Star column, so the text block takes all the width left after the date
        // tile.
        Grid.SetColumn(contentStack, 3);

        // The columns are 0, 80, 12 and Star. With the 8 left padding, the text starts 100 units
        // in. The fourth row, 5 high, leaves a gap under the content.
        var cellGrid = new Grid
        {
            Padding = new Thickness(8, 0, 0, 0),
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(new GridLength(5))
            },
            ColumnDefinitions =
            {
                new ColumnDefinition(new GridLength(0)),
                new ColumnDefinition(new GridLength(80)),
                new ColumnDefinition(new GridLength(12)),
                new ColumnDefinition(GridLength.Star)
            }
        };
        // Attaching the gesture to the whole grid makes a tap anywhere in the row fire TapCommand
        // with the item.
        cellGrid.GestureRecognizers.Add(tapGesture);
        cellGrid.Children.Add(dateFrame);
        cellGrid.Children.Add(contentStack);

        return new ViewCell { View = cellGrid };
    }

    /// <summary>
    /// Returns one date-tile label that is white by default. It switches to the BlueTextColor
    /// resource when the item's TypeColor equals "#F07A30", presumably because the tile background
    /// changes colour in that case.
    /// </summary>
    private Label CreateDateLabel(string path, double fontSize, string fontKey, bool bold, Thickness margin, Thickness padding)
    {
        var label = new Label
        {
            FontSize = fontSize,
            Padding = padding,
            Margin = margin,
            HorizontalOptions = LayoutOptions.Center,
            TextColor = Colors.White
        };
        if (bold)
            label.FontAttributes = FontAttributes.Bold;
        label.SetValue(Label.FontFamilyProperty, GetResource(fontKey));
        label.SetBinding(Label.TextProperty, new Binding(path));

        // A fresh trigger is built for each label, so no trigger instance is shared between
        // elements.
        var trigger = new DataTrigger(typeof(Label)) { Binding = new Binding("TypeColor"), Value = "#F07A30" };
        trigger.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = GetResource("BlueTextColor") });
        label.Triggers.Add(trigger);
        return label;
    }

    /// <summary>
    /// The page dictionary starts empty in InitializeComponent, so lookups normally fall through to
    /// the application. The application indexer throws KeyNotFoundException for an absent key,
    /// unlike FindResource, which returns null.
    /// </summary>
    private object GetResource(string key) =>
        Resources.TryGetValue(key, out var value) ? value : Application.Current.Resources[key];


	/// <summary>
	/// Builds the practice list's rows with the same layout, size and colour rules as
	/// CreateScheduleCell. It binds EventTitle and Venue instead of GameTitle and FacilityName, and
	/// it adds no gesture recogniser, so taps reach TapCommand only through the list's
	/// ItemTappedCommand. Resources are resolved through SetResource, so a missing key leaves a
	/// null value instead of throwing.
	/// </summary>
	private ViewCell CreateEventCell()
	{
		var grid = new Grid
		{
			Padding = new Thickness(8, 0, 0, 0),
			RowDefinitions =
			{
				new RowDefinition(GridLength.Auto),
				new RowDefinition(GridLength.Auto),
				new RowDefinition(GridLength.Auto),
				new RowDefinition(new GridLength(5))
			},
			ColumnDefinitions =
			{
				new ColumnDefinition(new GridLength(0)),
				new ColumnDefinition(new GridLength(80)),
				new ColumnDefinition(new GridLength(12)),
				new ColumnDefinition(GridLength.Star)
			}
		};

		// Date tile
		var dateFrame = new Frame
		{
			CornerRadius = 12,
			Padding = new Thickness(0),
			Margin = new Thickness(0, 6, 0, 0),
			VerticalOptions = LayoutOptions.Center,
			HasShadow = false,
			HeightRequest = 78
		};
		Grid.SetRow(dateFrame, 0);
		Grid.SetRowSpan(dateFrame, 3);
		Grid.SetColumn(dateFrame, 1);
		// Sets the tile background from "textColor3". If the key is found in neither dictionary,
		// the value is null and the tile has no background colour.
		SetResource(dateFrame, VisualElement.BackgroundColorProperty, "textColor3");

		var dateLayout = new VerticalStackLayout { Spacing = 0 };

		var monthLabel = new Label
		{
			FontSize = 14,
			HorizontalOptions = LayoutOptions.Center,
			Margin = new Thickness(0, 5, 0, 0),
			TextColor = Colors.White
		};
		SetResource(monthLabel, Label.FontFamilyProperty, "RobotoRegular");
		monthLabel.SetBinding(Label.TextProperty, "DisplayOnlyMonth");
		// Each label needs its own trigger instance, so CreateTypeColorTrigger is called once per
		// label.
		monthLabel.Triggers.Add(CreateTypeColorTrigger());
		dateLayout.Children.Add(monthLabel);

		// The day label has no margin, only the padding that tightens it against the month above.
		var dayLabel = new Label
		{
			FontAttributes = FontAttributes.Bold,
			FontSize = 30,
			Padding = new Thickness(0, -6, 0, -2),
			HorizontalOptions = LayoutOptions.Center,
			TextColor = Colors.White
		};
		SetResource(dayLabel, Label.FontFamilyProperty, "RobotoMedium");
		dayLabel.SetBinding(Label.TextProperty, "DisplayDay");
		dayLabel.Triggers.Add(CreateTypeColorTrigger());
		dateLayout.Children.Add(dayLabel);

		var dayNameLabel = new Label
		{
			FontSize = 16,
			Padding = new Thickness(0, -6, 0, 0),
			HorizontalOptions = LayoutOptions.Center,
			TextColor = Colors.White
		};
		SetResource(dayNameLabel, Label.FontFamilyProperty, "RobotoRegular");
		dayNameLabel.SetBinding(Label.TextProperty, "DisplayShortestDayName");
		dayNameLabel.Triggers.Add(CreateTypeColorTrigger());
		dateLayout.Children.Add(dayNameLabel);

		dateFrame.Content = dateLayout;
		grid.Children.Add(dateFrame);

		// Event details
		var infoLayout = new StackLayout
		{
			Orientation = StackOrientation.Vertical,
			Padding = new Thickness(5, 0, 0, 0),
			HorizontalOptions = LayoutOptions.Fill,
			VerticalOptions = LayoutOptions.StartAndExpand
		};
		Grid.SetRow(infoLayout, 0);
		Grid.SetRowSpan(infoLayout, 3);
		Grid.SetColumn(infoLayout, 3);

		var titleGrid = new Grid
		{
			HorizontalOptions = LayoutOptions.FillAndExpand,
			VerticalOptions = LayoutOptions.Start,
			ColumnDefinitions =
			{
				new ColumnDefinition(GridLength.Star),
				new ColumnDefinition(GridLength.Auto)
			}
		};

		var titleLabel = new Label
		{
			FontAttributes = FontAttributes.Bold,
			FontSize = 16,
			Margin = new Thickness(0, 10, 6, 0),
			HorizontalOptions = LayoutOptions.Fill,
			LineBreakMode = LineBreakMode.TailTruncation,
			TextColor = Color.FromArgb("#1F71D3"),
			VerticalOptions = LayoutOptions.Start
		};
		Grid.SetColumn(titleLabel, 0);
		SetResource(titleLabel, Label.FontFamilyProperty, "RobotoMedium");
		titleLabel.SetBinding(Label.TextProperty, "EventTitle");
		titleGrid.Children.Add(titleLabel);

		var statusLayout = new StackLayout
		{
			Padding = new Thickness(6, 6),
			Margin = new Thickness(6, 0, 0, 0),
			HorizontalOptions = LayoutOptions.End,
			VerticalOptions = LayoutOptions.Start,
			MaximumWidthRequest = 100
		};
		Grid.SetColumn(statusLayout, 1);
		// The badge background comes from TypeColor and its visibility from ShowType, exactly as
		// in the schedule cell.
		statusLayout.SetBinding(VisualElement.BackgroundColorProperty, "TypeColor");
		statusLayout.SetBinding(VisualElement.IsVisibleProperty, "ShowType");

		var statusLabel = new Label
		{
			FontSize = 10,
			TextColor = Colors.Black,
			TextTransform = TextTransform.Uppercase,
			VerticalTextAlignment = TextAlignment.Center,
			HorizontalTextAlignment = TextAlignment.Center
		};
		SetResource(statusLabel, Label.FontFamilyProperty, "OpenSansSemibold");
		statusLabel.SetBinding(Label.TextProperty, "DisplayStatus");
		var statusTrigger = new DataTrigger(typeof(Label))
		{
			Binding = new Binding("TypeColor"),
			Value = "#FF0000"
		};
		// When TypeColor is the red value, the text turns white on the red badge.
		statusTrigger.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Colors.White });
		statusLabel.Triggers.Add(statusTrigger);
		statusLayout.Children.Add(statusLabel);

		titleGrid.Children.Add(statusLayout);
		infoLayout.Children.Add(titleGrid);

		var timeLayout = new StackLayout
		{
			Orientation = StackOrientation.Horizontal,
			Spacing = 5
		};
		timeLayout.SetBinding(Microsoft.Maui.Controls.View.MarginProperty, "StatusBarMargin");

		var typeIcon = new Image
		{
			Source = ImageSource.FromFile("red_icon.png"),
			HeightRequest = 20,
			WidthRequest = 20,
			IsVisible = true
		};
		// This is the same hide rule as the schedule cell: an item whose TypeColor is the
		// eight-digit white form shows no icon.
		var iconTrigger = new DataTrigger(typeof(Image))
		{
			Binding = new Binding("TypeColor"),
			Value = "#FFFFFFFF"
		};
		iconTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
		typeIcon.Triggers.Add(iconTrigger);
		var tintBehavior = new IconTintColorBehavior();
		// The icon image is recoloured with the item's TypeColor rather than shipping one image
		// per type.
		tintBehavior.SetBinding(IconTintColorBehavior.TintColorProperty, "TypeColor");
		typeIcon.Behaviors.Add(tintBehavior);
		timeLayout.Children.Add(typeIcon);

		var timeLabel = new Label
		{
			FontSize = 14,
			TextColor = Color.FromArgb("#151515"),
			FontAttributes = FontAttributes.Bold,
			VerticalOptions = LayoutOptions.Center
		};
		timeLabel.SetBinding(Label.TextProperty, "DisplayTime");
		SetResource(timeLabel, Label.FontFamilyProperty, "RobotoMedium");
		timeLayout.Children.Add(timeLabel);

		infoLayout.Children.Add(timeLayout);

		var sportLabel = new Label
		{
			FontSize = 14,
			TextColor = Color.FromArgb("#151515")
		};
		SetResource(sportLabel, Label.FontFamilyProperty, "RobotoMedium");
		sportLabel.SetBinding(Label.TextProperty, "DisplaySportname");
		infoLayout.Children.Add(sportLabel);

		var venueLayout = new StackLayout
		{
			Spacing = 0,
			Orientation = StackOrientation.Horizontal,
			HorizontalOptions = LayoutOptions.Fill
		};

		var venueLabel = new Label
		{
			FontSize = 14,
			HorizontalOptions = LayoutOptions.StartAndExpand,
			TextColor = Color.FromArgb("#151515")
		};
		SetResource(venueLabel, Label.FontFamilyProperty, "RobotoMedium");
		venueLabel.SetBinding(Label.TextProperty, "Venue");
		venueLayout.Children.Add(venueLabel);

		var detailsLabel = new Label
		{
			FontSize = 14,
			HorizontalOptions = LayoutOptions.End,
			Margin = new Thickness(0, 0, 10, 0),
			HorizontalTextAlignment = TextAlignment.End,
			TextColor = Colors.Red,
			VerticalTextAlignment = TextAlignment.Center
		};
		// The translate extension may return a binding, for live language changes, or a plain
		// value. Both cases are handled, and neither assumes a string.
		var detailsText = ((IMarkupExtension)new TranslateExtension { Text = "Details" }).ProvideValue(null);
		if (detailsText is BindingBase detailsBinding)
			detailsLabel.SetBinding(Label.TextProperty, detailsBinding);
		else
			detailsLabel.SetValue(Label.TextProperty, detailsText);
		venueLayout.Children.Add(detailsLabel);

		infoLayout.Children.Add(venueLayout);
		grid.Children.Add(infoLayout);

		// The row ends up as a date tile in the 80-wide column and the details block in the Star
		// column. The fixed row height comes from the list's RowHeight of 99, not from this cell.
		return new ViewCell { View = grid };
	}

	/// <summary>
	/// Recolours a date label to the BlueTextColor resource when the item's TypeColor equals
	/// "#F07A30". If that resource is missing, the setter's value is null.
	/// </summary>
	private DataTrigger CreateTypeColorTrigger()
	{
		var trigger = new DataTrigger(typeof(Label))
		{
			Binding = new Binding("TypeColor"),
			Value = "#F07A30"
		};
		trigger.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = FindResource("BlueTextColor") });
		return trigger;
	}

	/// <summary>
	/// A thin wrapper that writes the looked-up resource, or null when the key is missing, straight
	/// into the property.
	/// </summary>
	private void SetResource(BindableObject target, BindableProperty property, string key)
	{
		target.SetValue(property, FindResource(key));
	}

	/// <summary>
	/// Looks in the page dictionary first and then in the application's, if one is running, and
	/// returns null instead of throwing when neither has the key.
	/// </summary>
	private object FindResource(string key)
	{
		if (Resources != null && Resources.TryGetValue(key, out var value))
			return value;
		if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
			return value;
		return null;
	}
}
