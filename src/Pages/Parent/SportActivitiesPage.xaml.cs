/*
 * Builds the page where a parent picks sports or activities, entirely in code: a header with a
 * back arrow, a description, a label with the school's mandatory list, three expandable lists
 * (male, female, combined) and a save button. Data reaches it only through bindings on the page's
 * BindingContext: each list binds its ItemsSource by path, rows bind SportName and CheckboxImage,
 * and taps and the button run the model's commands. The constructor's InitializeComponent fills
 * the fields and registers each named element in the page's name scope.
 */
using CommunityToolkit.Maui.Converters;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Controls.Xaml;
using RalriVio.Controls;
using RalriVio.Converters;
using RalriVio.LanguageResource;

namespace RalriVio.Pages.Parent;

public partial class SportActivitiesPage : ContentPage
{
	/// <summary>
	/// Holds the page itself, registered in the name scope under this name.
	/// </summary>
	SportActivitiesPage StudentDetailPageName;
	StackLayout MainView;
	Expander MaleExpanderList;
	Expander FemaleExpanderList;
	Expander CombinedExpanderList;
	CollectionView MaleCheckBoxList;
	CollectionView FemaleCheckBoxList;
	CollectionView CombinedCheckBoxList;

	public SportActivitiesPage()
	{
		InitializeComponent();
	}

	/// <summary>
	/// The header's back arrow: back to the student detail page.
	/// </summary>
	private async void TapGestureRecognizer_OnTapped(object sender, TappedEventArgs e)
	{
		// Only a BasePageModel context can pop; with any other context the tap does nothing.
		if (BindingContext is PageModels.Shared.BasePageModel model)
		{
			await model.Pop();
		}
	}

	/// <summary>
	/// Builds one row of an activities list: the sport's name and its checkbox image; a tap runs
	/// the page model's command named by itemCommand with the row's item.
	/// </summary>
	private static View CreateActivityRow(SportActivitiesPage root, string itemCommand)
	{
		var row = new Grid
		{
			Padding = new Thickness(10, 0),
			HeightRequest = 60,
			ColumnDefinitions = { new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Auto) }
		};
		var name = new Label { FontSize = 16, TextColor = Colors.Black, VerticalTextAlignment = TextAlignment.Center };
		name.SetBinding(Label.TextProperty, new Binding("SportName"));
		row.Add(name, 0, 0);
		var check = new Image { HeightRequest = 24, WidthRequest = 24, VerticalOptions = LayoutOptions.Center };
		check.SetBinding(Image.SourceProperty, new Binding("CheckboxImage"));
		row.Add(check, 1, 0);
		var tap = new TapGestureRecognizer();
		// The binding's source is the page, not the row, because a row's BindingContext is its
		// list item; for "MaleItemTabbedCommand" the path becomes
		// "BindingContext.MaleItemTabbedCommand" on the page.
		tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext." + itemCommand, source: root));
		// The path "." passes the row's own item as the command parameter.
		tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
		row.GestureRecognizers.Add(tap);
		return row;
	}

	/// <summary>
	/// Row template of the boys' list (MaleItemTabbedCommand).
	/// </summary>
	private sealed class mv
	{
		public SportActivitiesPage root;
		public object[] parentValues;

		/// <summary>
		/// The DataTemplate calls this once per row, so each row gets new controls.
		/// </summary>
		public object LoadDataTemplate() => CreateActivityRow(root, "MaleItemTabbedCommand");
	}

	/// <summary>
	/// Row template of the girls' list (FemaleItemTabbedCommand).
	/// </summary>
	private sealed class mw
	{
		public SportActivitiesPage root;
		public object[] parentValues;

		public object LoadDataTemplate() => CreateActivityRow(root, "FemaleItemTabbedCommand");
	}

	/// <summary>
	/// Row template of the combined list (CombinedItemTabbedCommand).
	/// </summary>
	private sealed class mx
	{
		public SportActivitiesPage root;
		public object[] parentValues;

		public object LoadDataTemplate() => CreateActivityRow(root, "CombinedItemTabbedCommand");
	}

	/// <summary>
	/// Resources must be assigned before the first FindResource call, since lookups search the
	/// page's dictionary before the application's.
	/// </summary>
	private void InitializeComponent()
	{
		var nameScope = Microsoft.Maui.Controls.Internals.NameScope.GetNameScope(this) ?? new Microsoft.Maui.Controls.Internals.NameScope();
		Microsoft.Maui.Controls.Internals.NameScope.SetNameScope(this, nameScope);
		RegisterName(nameScope, "StudentDetailPageName", this);
		StudentDetailPageName = this;

		var listStyle = new Style(typeof(CustomListView));
		listStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand });
		listStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.FillAndExpand });
		listStyle.Setters.Add(new Setter { Property = ListView.HasUnevenRowsProperty, Value = false });
		listStyle.Setters.Add(new Setter { Property = ListView.RowHeightProperty, Value = 60 });
		listStyle.Setters.Add(new Setter { Property = ListView.SeparatorVisibilityProperty, Value = SeparatorVisibility.Default });
		listStyle.Setters.Add(new Setter { Property = ListView.SeparatorColorProperty, Value = Color.FromArgb("#CCCCCC") });
		listStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Colors.White });
		listStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(1, 0, 1, 0) });

		var resources = new ResourceDictionary();
		resources.Add("ListStyle", listStyle);
		resources.Add("ByteArrayToImageConverter", new ByteArrayToImageSourceConverter());
		Resources = resources;

		SetValue(Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
		NavigationPage.SetHasNavigationBar(this, false);

		var rootGrid = new Grid
		{
			Margin = new Thickness(0),
			Padding = new Thickness(0),
			RowDefinitions = { new RowDefinition(GridLength.Star) },
			ColumnDefinitions = { new ColumnDefinition(GridLength.Star) }
		};
		rootGrid.SetValue(VisualElement.StyleProperty, FindResource("MasterBody"));

		var scrollView = new ScrollView
		{
			HorizontalOptions = LayoutOptions.FillAndExpand,
			Margin = new Thickness(0),
			Padding = new Thickness(0),
			VerticalOptions = LayoutOptions.FillAndExpand
		};
		Grid.SetRow(scrollView, 0);

		MainView = new StackLayout
		{
			Margin = new Thickness(0),
			HorizontalOptions = LayoutOptions.FillAndExpand,
			VerticalOptions = LayoutOptions.FillAndExpand,
			Padding = new Thickness(0)
		};
		RegisterName(nameScope, "MainView", MainView);
		MainView.SetValue(VisualElement.StyleProperty, FindResource("ChildBody"));

		var header = new StackLayout
		{
			HeightRequest = 50,
			Spacing = 5,
			Margin = new Thickness(0),
			Orientation = StackOrientation.Horizontal
		};
		header.SetValue(VisualElement.BackgroundColorProperty, FindResource("BackgroundColor2"));
		var backTap = new TapGestureRecognizer();
		backTap.Tapped += TapGestureRecognizer_OnTapped;
		header.GestureRecognizers.Add(backTap);
		header.Children.Add(new Image
		{
			Margin = new Thickness(5, 5, 4, 4),
			HorizontalOptions = LayoutOptions.Start,
			HeightRequest = 15,
			Source = ImageSource.FromFile("back_arrow_white")
		});
		MainView.Children.Add(header);

		var descriptionLabel = new Label
		{
			Margin = new Thickness(10, 0),
			Padding = new Thickness(0, 10),
			FontSize = 16,
			HorizontalOptions = LayoutOptions.Center,
			HorizontalTextAlignment = TextAlignment.Center
		};
		descriptionLabel.SetValue(Label.TextProperty, Translate("SportOrActivitiesDecription"));
		MainView.Children.Add(descriptionLabel);

		var mandatoryLabel = new Label
		{
			Margin = new Thickness(0, 0, 4, 5),
			FontSize = 14,
			Padding = new Thickness(8),
			HorizontalOptions = LayoutOptions.FillAndExpand,
			HorizontalTextAlignment = TextAlignment.Start,
			VerticalTextAlignment = TextAlignment.Center
		};
		mandatoryLabel.SetValue(VisualElement.BackgroundColorProperty, FindResource("LighterGray"));
		var mandatoryText = new FormattedString();
		var titleSpan = new Span { FontAttributes = FontAttributes.Bold };
		titleSpan.SetValue(Span.TextProperty, Translate("SchoolSelectedSportsOrActivities"));
		mandatoryText.Spans.Add(titleSpan);
		mandatoryText.Spans.Add(new Span { Text = " " });
		var mandatorySpan = new Span();
		mandatorySpan.SetBinding(Span.TextProperty, new Binding("MandatorilyList"));
		mandatoryText.Spans.Add(mandatorySpan);
		mandatoryLabel.FormattedText = mandatoryText;
		MainView.Children.Add(mandatoryLabel);

		MaleExpanderList = new Expander { Margin = new Thickness(0, 0, 0, 0) };
		RegisterName(nameScope, "MaleExpanderList", MaleExpanderList);
		MaleExpanderList.SetValue(VisualElement.BackgroundColorProperty, FindResource("LighterGray"));
		var maleHeader = CreateExpanderHeader("MaleSportsOrActivities", MaleExpanderList);
		maleHeader.VerticalOptions = LayoutOptions.CenterAndExpand;
		MaleExpanderList.Header = maleHeader;
		MaleCheckBoxList = CreateActivitiesList(listStyle, "MaleActivitiesList");
		RegisterName(nameScope, "MaleCheckBoxList", MaleCheckBoxList);
		var maleTemplate = new DataTemplate();
		maleTemplate.LoadTemplate = new mv
		{
			root = this,
			parentValues = new object[] { maleTemplate, MaleCheckBoxList, MaleExpanderList, MainView, scrollView, rootGrid, this }
		}.LoadDataTemplate;
		MaleCheckBoxList.ItemTemplate = maleTemplate;
		MaleExpanderList.Content = MaleCheckBoxList;
		MainView.Children.Add(MaleExpanderList);

		FemaleExpanderList = new Expander();
		RegisterName(nameScope, "FemaleExpanderList", FemaleExpanderList);
		FemaleExpanderList.SetValue(VisualElement.BackgroundColorProperty, FindResource("LighterGray"));
		FemaleExpanderList.Header = CreateExpanderHeader("FemaleSportsOrActivities", FemaleExpanderList);
		FemaleCheckBoxList = CreateActivitiesList(listStyle, "FemaleActivitiesList");
		RegisterName(nameScope, "FemaleCheckBoxList", FemaleCheckBoxList);
		var femaleTemplate = new DataTemplate();
		femaleTemplate.LoadTemplate = new mw
		{
			root = this,
			parentValues = new object[] { femaleTemplate, FemaleCheckBoxList, FemaleExpanderList, MainView, scrollView, rootGrid, this }
		}.LoadDataTemplate;
		FemaleCheckBoxList.ItemTemplate = femaleTemplate;
		FemaleExpanderList.Content = FemaleCheckBoxList;
		MainView.Children.Add(FemaleExpanderList);

		CombinedExpanderList = new Expander();
		RegisterName(nameScope, "CombinedExpanderList", CombinedExpanderList);
		CombinedExpanderList.SetValue(VisualElement.BackgroundColorProperty, FindResource("LighterGray"));
		CombinedExpanderList.Header = CreateExpanderHeader("CombinedSportsOrActivities", CombinedExpanderList);
		CombinedCheckBoxList = CreateActivitiesList(listStyle, "CombinedActivitiesList");
		RegisterName(nameScope, "CombinedCheckBoxList", CombinedCheckBoxList);
		var combinedTemplate = new DataTemplate();
		combinedTemplate.LoadTemplate = new mx
		{
			root = this,
			parentValues = new object[] { combinedTemplate, CombinedCheckBoxList, CombinedExpanderList, MainView, scrollView, rootGrid, this }
		}.LoadDataTemplate;
		CombinedCheckBoxList.ItemTemplate = combinedTemplate;
		CombinedExpanderList.Content = CombinedCheckBoxList;
		MainView.Children.Add(CombinedExpanderList);

		var saveButton = new Button
		{
			Margin = new Thickness(10, 6, 10, 20),
			CornerRadius = 10,
			TextColor = Colors.White
		};
		saveButton.SetValue(VisualElement.BackgroundColorProperty, FindResource("BackgroundColor2"));
		saveButton.SetValue(Button.BorderColorProperty, FindResource("BackgroundColor2"));
		saveButton.SetBinding(Button.CommandProperty, new Binding("SaveActivitiesCommand"));
		saveButton.SetValue(Button.TextProperty, Translate("Save"));
		MainView.Children.Add(saveButton);

		scrollView.Content = MainView;
		rootGrid.Children.Add(scrollView);
		Content = rootGrid;
	}

	private static void RegisterName(Microsoft.Maui.Controls.Internals.INameScope nameScope, string name, Element element)
	{
		nameScope.RegisterName(name, element);
		// A StyleId that is already set is kept; only an empty one takes the registered name.
		if (element.StyleId == null)
		{
			element.StyleId = name;
		}
	}

	private object FindResource(string key)
	{
		if (Resources.TryGetValue(key, out var value))
		{
			return value;
		}

		// When the key is in neither dictionary, null is returned and the caller's SetValue
		// receives null.
		if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
		{
			return value;
		}

		return null;
	}

	private static object Translate(string key)
	{
		return ((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
	}

	private static Grid CreateExpanderHeader(string titleKey, Expander expander)
	{
		var grid = new Grid
		{
			ColumnDefinitions = { new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Auto) },
			RowDefinitions = { new RowDefinition(GridLength.Star) },
			Margin = new Thickness(10, 6, 10, 0)
		};

		var title = new Label { FontSize = 16, TextColor = Colors.Black };
		title.SetValue(Label.TextProperty, Translate(titleKey));
		grid.Children.Add(title);

		var arrow = new Image
		{
			Source = ImageSource.FromFile("arrow_down.png"),
			Margin = new Thickness(5),
			HorizontalOptions = LayoutOptions.End,
			HeightRequest = 20
		};
		// Binding to the expander itself flips the arrow 180 degrees while its list is open; the
		// rotation is undone when the trigger no longer matches.
		var expandedTrigger = new DataTrigger(typeof(Image))
		{
			Binding = new Binding("IsExpanded", source: expander),
			Value = "True"
		};
		expandedTrigger.Setters.Add(new Setter { Property = VisualElement.RotationProperty, Value = 180d });
		arrow.Triggers.Add(expandedTrigger);
		grid.Children.Add(arrow);

		return grid;
	}

	private static CollectionView CreateActivitiesList(Style listStyle, string itemsPath)
	{
		var list = new CollectionView
		{
			Style = listStyle,
			SelectionMode = SelectionMode.None,
			HorizontalOptions = LayoutOptions.FillAndExpand,
			VerticalOptions = LayoutOptions.FillAndExpand
		};
		// itemsPath names the model property holding this list's items, such as
		// "MaleActivitiesList".
		list.SetBinding(ItemsView.ItemsSourceProperty, new Binding(itemsPath));
		list.SetBinding(SelectableItemsView.SelectedItemProperty, new Binding("SelectedResultItem"));
		return list;
	}
}
