using CommunityToolkit.Maui.Behaviors;
using Microsoft.Maui.Controls.Xaml;
using RalriVio.LanguageResource;

namespace RalriVio.Pages.Coach;

public partial class ScheduleSearchResultPage : ContentPage
{
	public ScheduleSearchResultPage()
	{
        InitializeComponent();
	}

	/// <summary>
	/// Builds one result cell as a 4x4 grid. Column 0 is zero width, so the 8px left padding plus
	/// the 80px date tile and a 12px gap put the details column at x = 100; the 5px last row spaces
	/// one cell from the next.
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
		// Spanning all three auto rows lets the 78px tile set the cell height instead of any
		// single text row.
		Grid.SetRowSpan(dateFrame, 3);
		Grid.SetColumn(dateFrame, 1);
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
		monthLabel.Triggers.Add(CreateTypeColorTrigger());
		dateLayout.Children.Add(monthLabel);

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
		// This trigger compares the bound value to the string "#FF0000", so it fires only if
		// TypeColor yields exactly that string; only then does the badge text turn white.
		var statusTrigger = new DataTrigger(typeof(Label))
		{
			Binding = new Binding("TypeColor"),
			Value = "#FF0000"
		};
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
		// Margin is bound rather than fixed, so each item decides the gap above the time row.
		timeLayout.SetBinding(Microsoft.Maui.Controls.View.MarginProperty, "StatusBarMargin");

		var typeIcon = new Image
		{
			Source = ImageSource.FromFile("red_icon.png"),
			HeightRequest = 20,
			WidthRequest = 20,
			IsVisible = false
		};
		var iconTrigger = new DataTrigger(typeof(Image))
		{
			Binding = new Binding("TypeColor"),
			Value = "#FFFFFFFF"
		};
		iconTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
		typeIcon.Triggers.Add(iconTrigger);
		var tintBehavior = new IconTintColorBehavior();
		// The tint follows TypeColor, so the single image file serves every status colour.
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
		// ProvideValue is called with a null service provider. The result may be a binding, which
		// keeps the text following the current language, or a plain value, so both cases are
		// handled.
		var detailsText = ((IMarkupExtension)new TranslateExtension { Text = "Details" }).ProvideValue(null);
		if (detailsText is BindingBase detailsBinding)
			detailsLabel.SetBinding(Label.TextProperty, detailsBinding);
		else
			detailsLabel.SetValue(Label.TextProperty, detailsText);
		venueLayout.Children.Add(detailsLabel);

		infoLayout.Children.Add(venueLayout);
		grid.Children.Add(infoLayout);

		return new ViewCell { View = grid };
	}

	/// <summary>
	/// A new trigger is built for each label, because one trigger instance is not added to several
	/// labels. When TypeColor equals "#F07A30", the date text switches from white to BlueTextColor.
	/// </summary>
	private DataTrigger CreateTypeColorTrigger()
	{
		var trigger = new DataTrigger(typeof(Label))
		{
			Binding = new Binding("TypeColor"),
			Value = "#F07A30"
		};
		// The resource is looked up once, when the trigger is built; a later change to
		// BlueTextColor does not reach existing cells.
		trigger.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = FindResource("BlueTextColor") });
		return trigger;
	}

	/// <summary>
	/// Sets the resource value once, unlike DynamicResource, so later changes to the dictionary are
	/// not picked up. An unknown key sets null on the property.
	/// </summary>
	private void SetResource(BindableObject target, BindableProperty property, string key)
	{
		target.SetValue(property, FindResource(key));
	}

	/// <summary>
	/// The page dictionary is searched before the application dictionary, so a page key overrides
	/// an app key of the same name. Returns null when neither has the key.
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
