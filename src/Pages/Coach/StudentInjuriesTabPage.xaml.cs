using Microsoft.Maui.Storage;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using Microsoft.AspNetCore.SignalR.Client;
using RestSharp;
using RalriVio.LanguageResource;
namespace RalriVio.Pages.Coach;

public partial class StudentInjuriesTabPage : ContentView
{
	StudentInjuriesTabPage StudentInjuriesTabPageName;
	ScrollView InjuryScrollView;
	StackLayout OpenInjuriesListView;
	StackLayout ClosedInjuriesListView;
	StackLayout TreatmentsListView;

	public StudentInjuriesTabPage()
	{
		InitializeComponent();
		
	}

	/// <summary>
	/// Returns an OnIdiom, so a tablet or phone value is chosen at runtime; any other idiom gets
	/// the type's default.
	/// </summary>
	static T ByIdiom<T>(T tablet, T phone)
	{
		return new OnIdiom<T> { Tablet = tablet, Phone = phone };
	}

	static object Translate(string key)
	{
		// ProvideValue is called with no service provider.
		return ((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
	}

	private void InitializeComponent()
	{
		StudentInjuriesTabPageName = this;

		InjuryScrollView = new ScrollView
		{
			HorizontalOptions = LayoutOptions.FillAndExpand,
			VerticalOptions = LayoutOptions.FillAndExpand,
			VerticalScrollBarVisibility = ScrollBarVisibility.Default
		};

		var mainGrid = new Grid
		{
			HorizontalOptions = LayoutOptions.FillAndExpand,
			RowDefinitions =
			{
				new RowDefinition { Height = ByIdiom<GridLength>(60, 50) },
				new RowDefinition { Height = GridLength.Star }
			}
		};

		// Tab header
		var tabGrid = new Grid
		{
			BackgroundColor = Color.FromRgb(179, 179, 179),
			HeightRequest = ByIdiom<double>(60, 50),
			HorizontalOptions = LayoutOptions.FillAndExpand,
			RowDefinitions =
			{
				new RowDefinition { Height = ByIdiom<GridLength>(60, 50) }
			},
			ColumnDefinitions =
			{
				new ColumnDefinition { Width = GridLength.Star },
				new ColumnDefinition { Width = GridLength.Star }
			}
		};
		Grid.SetRow(tabGrid, 0);
		Grid.SetColumn(tabGrid, 0);

		var injuriesTab = new StackLayout
		{
			HorizontalOptions = LayoutOptions.FillAndExpand,
			VerticalOptions = LayoutOptions.FillAndExpand
		};
		Grid.SetRow(injuriesTab, 0);
		Grid.SetColumn(injuriesTab, 0);
		injuriesTab.SetBinding(VisualElement.BackgroundColorProperty, new Binding("InjuryiesTabColor"));
		var injuriesTap = new TapGestureRecognizer { CommandParameter = "Injuries" };
		injuriesTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("TabClicked"));
		injuriesTab.GestureRecognizers.Add(injuriesTap);

		var injuriesTabLabel = new Label
		{
			FontAttributes = FontAttributes.Bold,
			HorizontalTextAlignment = TextAlignment.Center,
			FontSize = ByIdiom<double>(22, 16),
			VerticalOptions = LayoutOptions.CenterAndExpand
		};
		injuriesTabLabel.SetValue(Label.TextProperty, Translate("Injuries"));
		injuriesTabLabel.SetBinding(Label.TextColorProperty, new Binding("InjuriesTextColor"));
		injuriesTab.Children.Add(injuriesTabLabel);
		tabGrid.Children.Add(injuriesTab);

		var treatmentsTab = new StackLayout
		{
			HorizontalOptions = LayoutOptions.FillAndExpand,
			VerticalOptions = LayoutOptions.FillAndExpand
		};
		Grid.SetRow(treatmentsTab, 0);
		Grid.SetColumn(treatmentsTab, 1);
		treatmentsTab.SetBinding(VisualElement.BackgroundColorProperty, new Binding("TreatmentsTabColor"));
		var treatmentsTap = new TapGestureRecognizer { CommandParameter = "Treatments" };
		treatmentsTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("TabClicked"));
		treatmentsTab.GestureRecognizers.Add(treatmentsTap);

		var treatmentsTabLabel = new Label
		{
			FontAttributes = FontAttributes.Bold,
			HorizontalTextAlignment = TextAlignment.Center,
			FontSize = ByIdiom<double>(22, 16),
			VerticalOptions = LayoutOptions.CenterAndExpand
		};
		treatmentsTabLabel.SetValue(Label.TextProperty, Translate("Treatments"));
		treatmentsTabLabel.SetBinding(Label.TextColorProperty, new Binding("TreatmentsTextColor"));
		treatmentsTab.Children.Add(treatmentsTabLabel);
		tabGrid.Children.Add(treatmentsTab);

		mainGrid.Children.Add(tabGrid);

		// Tab content
		var contentGrid = new Grid
		{
			RowSpacing = 0,
			RowDefinitions =
			{
				new RowDefinition(GridLength.Star)
			}
		};
		Grid.SetRow(contentGrid, 1);

		var treatmentPageContent = new ContentView();
		treatmentPageContent.SetBinding(ContentView.ContentProperty, new Binding("TreatmentPageContent"));
		contentGrid.Children.Add(treatmentPageContent);

		// Injuries
		var injuriesGrid = new Grid
		{
			Padding = new Thickness(20, 0),
			HorizontalOptions = LayoutOptions.FillAndExpand,
			VerticalOptions = LayoutOptions.StartAndExpand,
			RowDefinitions =
			{
				new RowDefinition { Height = GridLength.Auto },
				new RowDefinition { Height = GridLength.Auto }
			}
		};
		injuriesGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("ShowInjuries"));

		var openInjuriesGrid = new Grid
		{
			RowDefinitions =
			{
				new RowDefinition(GridLength.Auto),
				new RowDefinition(GridLength.Auto)
			}
		};
		Grid.SetRow(openInjuriesGrid, 0);

		var addInjuryButton = new StackLayout
		{
			HorizontalOptions = LayoutOptions.FillAndExpand,
			Orientation = StackOrientation.Horizontal
		};
		Grid.SetRow(addInjuryButton, 0);
		addInjuryButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("ShowAddButton"));
		var addInjuryTap = new TapGestureRecognizer();
		addInjuryTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("AddInjuryCommand"));
		addInjuryButton.GestureRecognizers.Add(addInjuryTap);

		var addInjuryLabel = new Label
		{
			Margin = ByIdiom(new Thickness(0, -10, 0, 0), new Thickness(0, -6, 0, 0)),
			FontAttributes = FontAttributes.Bold,
			FontSize = ByIdiom<double>(20, 14),
			HorizontalOptions = LayoutOptions.EndAndExpand,
			TextColor = Colors.Black,
			VerticalOptions = LayoutOptions.Center
		};
		addInjuryLabel.SetValue(Label.TextProperty, Translate("AddInjury"));
		addInjuryButton.Children.Add(addInjuryLabel);

		var addInjuryImage = new Image
		{
			HeightRequest = ByIdiom<double>(50, 40),
			WidthRequest = ByIdiom<double>(50, 40),
			Source = ImageSource.FromFile("plusicon.png"),
			VerticalOptions = LayoutOptions.Center
		};
		addInjuryButton.Children.Add(addInjuryImage);
		openInjuriesGrid.Children.Add(addInjuryButton);

		var activeInjuriesLabel = new Label
		{
			Margin = new Thickness(0, 10),
			FontAttributes = FontAttributes.Bold,
			FontSize = ByIdiom<double>(22, 18),
			HorizontalOptions = LayoutOptions.StartAndExpand,
			HorizontalTextAlignment = TextAlignment.Start,
			TextColor = Colors.Black
		};
		Grid.SetRow(activeInjuriesLabel, 0);
		Grid.SetColumn(activeInjuriesLabel, 0);
		activeInjuriesLabel.SetValue(Label.TextProperty, Translate("ActiveInjuries"));
		openInjuriesGrid.Children.Add(activeInjuriesLabel);

		OpenInjuriesListView = new StackLayout
		{
			Orientation = StackOrientation.Vertical,
			Spacing = 6,
			HorizontalOptions = LayoutOptions.Fill,
			VerticalOptions = LayoutOptions.StartAndExpand
		};
		Grid.SetRow(OpenInjuriesListView, 1);
		Grid.SetColumn(OpenInjuriesListView, 0);
		OpenInjuriesListView.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("OpenInjuryList"));
		BindableLayout.SetItemTemplate(OpenInjuriesListView, new DataTemplate(LoadOpenInjuryTemplate));
		openInjuriesGrid.Children.Add(OpenInjuriesListView);
		injuriesGrid.Children.Add(openInjuriesGrid);

		var closedInjuriesGrid = new Grid
		{
			RowSpacing = 0,
			RowDefinitions =
			{
				new RowDefinition(GridLength.Auto),
				new RowDefinition(GridLength.Auto)
			}
		};
		Grid.SetRow(closedInjuriesGrid, 1);

		var closedInjuriesLabel = new Label
		{
			Margin = new Thickness(0, 10),
			FontAttributes = FontAttributes.Bold,
			FontSize = ByIdiom<double>(22, 18),
			HorizontalOptions = LayoutOptions.FillAndExpand,
			HorizontalTextAlignment = TextAlignment.Start,
			TextColor = Colors.Black
		};
		Grid.SetRow(closedInjuriesLabel, 0);
		closedInjuriesLabel.SetValue(Label.TextProperty, Translate("ClosedInjuries"));
		closedInjuriesGrid.Children.Add(closedInjuriesLabel);

		ClosedInjuriesListView = new StackLayout
		{
			Orientation = StackOrientation.Vertical,
			HorizontalOptions = LayoutOptions.Fill,
			Spacing = 6,
			VerticalOptions = LayoutOptions.FillAndExpand
		};
		Grid.SetRow(ClosedInjuriesListView, 1);
		ClosedInjuriesListView.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("ClosedInjuryList"));
		BindableLayout.SetItemTemplate(ClosedInjuriesListView, new DataTemplate(LoadClosedInjuryTemplate));
		closedInjuriesGrid.Children.Add(ClosedInjuriesListView);
		injuriesGrid.Children.Add(closedInjuriesGrid);

		contentGrid.Children.Add(injuriesGrid);

		// Treatments
		var treatmentsGrid = new Grid
		{
			HorizontalOptions = LayoutOptions.FillAndExpand,
			RowDefinitions =
			{
				new RowDefinition { Height = GridLength.Auto },
				new RowDefinition { Height = GridLength.Star }
			},
			ColumnDefinitions =
			{
				new ColumnDefinition { Width = GridLength.Star },
				new ColumnDefinition { Width = GridLength.Star }
			}
		};
		treatmentsGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("ShowTreatments"));

		var schoolYearLabel = new Label
		{
			Margin = new Thickness(20, 2),
			HorizontalOptions = LayoutOptions.Center,
			VerticalTextAlignment = TextAlignment.Center
		};
		Grid.SetRow(schoolYearLabel, 0);
		Grid.SetColumn(schoolYearLabel, 0);
		schoolYearLabel.SetBinding(Label.TextProperty, new Binding("SelectedSchoolYear.CurrentSchoolYearText", BindingMode.TwoWay));
		treatmentsGrid.Children.Add(schoolYearLabel);

		var addTreatmentButton = new StackLayout
		{
			HorizontalOptions = LayoutOptions.Center,
			VerticalOptions = LayoutOptions.Center,
			Orientation = StackOrientation.Horizontal
		};
		Grid.SetRow(addTreatmentButton, 0);
		Grid.SetColumn(addTreatmentButton, 1);
		addTreatmentButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("ShowAddButton"));
		var addTreatmentTap = new TapGestureRecognizer();
		addTreatmentTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("AddTreatmentCommand"));
		addTreatmentButton.GestureRecognizers.Add(addTreatmentTap);

		var addTreatmentLabel = new Label
		{
			Margin = new Thickness(0, -6, 0, 0),
			FontAttributes = FontAttributes.Bold,
			FontSize = ByIdiom<double>(18, 14),
			HorizontalOptions = LayoutOptions.EndAndExpand,
			TextColor = Colors.Black,
			VerticalOptions = LayoutOptions.CenterAndExpand
		};
		addTreatmentLabel.SetValue(Label.TextProperty, Translate("AddTreatment"));
		addTreatmentButton.Children.Add(addTreatmentLabel);

		var addTreatmentImage = new Image
		{
			Margin = new Thickness(0, 0, 20, 0),
			HeightRequest = ByIdiom<double>(50, 40),
			WidthRequest = ByIdiom<double>(50, 40),
			Source = ImageSource.FromFile("plusicon.png"),
			VerticalOptions = LayoutOptions.Center
		};
		addTreatmentButton.Children.Add(addTreatmentImage);
		treatmentsGrid.Children.Add(addTreatmentButton);

		var noTreatmentsLabel = new Label
		{
			Padding = new Thickness(0, 2, 0, 0),
			FontSize = ByIdiom<double>(28, 24),
			HorizontalOptions = LayoutOptions.CenterAndExpand,
			LineBreakMode = LineBreakMode.WordWrap,
			TextColor = Colors.Gray
		};
		Grid.SetRow(noTreatmentsLabel, 1);
		Grid.SetColumnSpan(noTreatmentsLabel, 2);
		noTreatmentsLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("NoTreatments"));
		noTreatmentsLabel.SetValue(Label.TextProperty, Translate("NoTreatmentsAvailable"));
		treatmentsGrid.Children.Add(noTreatmentsLabel);

		TreatmentsListView = new StackLayout
		{
			Margin = new Thickness(10, 0, 10, 20)
		};
		Grid.SetRow(TreatmentsListView, 1);
		Grid.SetColumnSpan(TreatmentsListView, 2);
		TreatmentsListView.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("Treatments"));
		BindableLayout.SetItemTemplate(TreatmentsListView, new DataTemplate(LoadTreatmentTemplate));
		treatmentsGrid.Children.Add(TreatmentsListView);

		contentGrid.Children.Add(treatmentsGrid);
		mainGrid.Children.Add(contentGrid);

		InjuryScrollView.Content = mainGrid;
		Content = InjuryScrollView;
	}
}
