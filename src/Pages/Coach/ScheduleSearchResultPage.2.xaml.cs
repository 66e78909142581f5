using CommunityToolkit.Maui.Behaviors;
using Microsoft.Maui.Controls.Xaml;
using RalriVio.LanguageResource;

namespace RalriVio.Pages.Coach;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ScheduleSearchResultPage : ContentPage
{
    public ScheduleSearchResultPage() => InitializeComponent();

    /// <summary>
    /// Builds one list row in code. Every binding except the tap command resolves against the row's
    /// item, so the item must expose GameTitle, DisplayStatus, TypeColor, ShowType, DisplayTime,
    /// StatusBarMargin, DisplaySportname, FacilityName and the date display properties.
    /// </summary>
    private ViewCell CreateScheduleCell()
    {
        var tapGesture = new TapGestureRecognizer();
        // The command is read from the list's own BindingContext rather than the row item, so rows
        // need no TapCommand of their own. The page's context must provide TapCommand or taps do
        // nothing.
        tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.TapCommand", source: ScheduleListView));
        // Passes the tapped item itself as the parameter, which lets one command serve every row.
        tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));

        var dateStack = new VerticalStackLayout { Spacing = 0 };
        dateStack.Children.Add(CreateDateLabel("DisplayOnlyMonth", 14d, "RobotoRegular", false, new Thickness(0, 5, 0, 0), new Thickness(0)));
        // The negative top and bottom padding pulls the large day number up against the month and
        // the day name, so the three lines fit inside the 78-unit frame.
        dateStack.Children.Add(CreateDateLabel("DisplayDay", 30d, "RobotoMedium", true, new Thickness(0), new Thickness(0, -6, 0, -2)));
        dateStack.Children.Add(CreateDateLabel("DisplayShortestDayName", 16d, "RobotoRegular", false, new Thickness(0), new Thickness(0, -6, 0, 0)));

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
        // This is an exact string match on TypeColor, like the other triggers. Only the value
        // "#FF0000" turns the status text white against the coloured badge.
        var statusTrigger = new DataTrigger(typeof(Label)) { Binding = new Binding("TypeColor"), Value = "#FF0000" };
        statusTrigger.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Colors.White });
        statusLabel.Triggers.Add(statusTrigger);

        var statusStack = new StackLayout
        {
            Padding = new Thickness(6, 6),
            Margin = new Thickness(6, 0, 0, 0),
            HorizontalOptions = LayoutOptions.End,
            VerticalOptions = LayoutOptions.Start,
            MaximumWidthRequest = 100
        };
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

        var typeIcon = new Image
        {
            Source = ImageSource.FromFile("red_icon.png"),
            HeightRequest = 20,
            WidthRequest = 20,
            IsVisible = false
        };
        // This trigger only ever sets IsVisible to false, and the icon already starts hidden, so
        // with the shown code the icon never becomes visible. The "#FFFFFFFF" form differs from
        // the six-digit values the other triggers test.
        var iconTrigger = new DataTrigger(typeof(Image)) { Binding = new Binding("TypeColor"), Value = "#FFFFFFFF" };
        iconTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
        typeIcon.Triggers.Add(iconTrigger);
        var tintBehavior = new IconTintColorBehavior();
        // Tints the icon to the row's TypeColor, so the badge and the icon take the same colour
        // from one property.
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
        // The row item supplies this margin, which lets the time line shift per item.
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

        var detailsLabel = new Label
        {
            FontSize = 14,
            HorizontalOptions = LayoutOptions.End,
            Margin = new Thickness(0, 0, 10, 0),
            HorizontalTextAlignment = TextAlignment.End,
            TextColor = Colors.Red,
            VerticalTextAlignment = TextAlignment.Center
        };
        // Resolves the translated text once, when the cell is built, with no service provider. The
        // text does not update if the language changes while the row exists.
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
        Grid.SetColumn(contentStack, 3);

        // The column widths are 0, 80, 12 and star. The zero-width first column keeps the date
        // badge at index 1 and the content at index 3, and the 12-unit column is the gap between
        // them. The fourth row, 5 units high, sits below the three spanned rows as bottom spacing.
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
        // The recognizer is attached to the whole grid, so a tap anywhere in the row, including
        // the date badge, fires the command.
        cellGrid.GestureRecognizers.Add(tapGesture);
        cellGrid.Children.Add(dateFrame);
        cellGrid.Children.Add(contentStack);

        return new ViewCell { View = cellGrid };
    }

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

        // The trigger compares the bound value as given with the string "#F07A30". A TypeColor in
        // another form, for example with an alpha prefix or in lower case, will not match, and the
        // text stays white.
        var trigger = new DataTrigger(typeof(Label)) { Binding = new Binding("TypeColor"), Value = "#F07A30" };
        trigger.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = GetResource("BlueTextColor") });
        label.Triggers.Add(trigger);
        return label;
    }

    /// <summary>
    /// Page-level resources take precedence over application resources. A key missing from both
    /// throws KeyNotFoundException from the application dictionary, which fails the cell build.
    /// </summary>
    private object GetResource(string key) =>
        Resources.TryGetValue(key, out var value) ? value : Application.Current.Resources[key];
}
