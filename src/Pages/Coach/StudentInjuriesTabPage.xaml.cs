/*
 * Builds a two-tab view of a student's injuries and treatments entirely in code, taking its data
 * and commands through bindings on the inherited binding context. InitializeComponent assembles
 * the tab header, then places the injuries panel, the treatments panel and a bound ContentView in
 * the same grid cell, where the ShowInjuries and ShowTreatments visibility bindings decide which
 * of them shows. Injury cards come from two similar template builders, and treatment rows come
 * from the nested sw class. sw reaches back into the page's name scope to find TreatmentsListView,
 * so that name must be registered before any treatment row is built. Sizes are chosen per device
 * idiom by three helpers, which differ in their fallbacks and in their argument order.
 */
using Microsoft.Maui.Storage;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using Microsoft.AspNetCore.SignalR.Client;
using RestSharp;
using RalriVio.LanguageResource;
using Microsoft.Maui.Devices;
using RalriVio.Controls;
using System;
using Microsoft.Maui.Controls.Internals;
namespace RalriVio.Pages.Coach;

public partial class StudentInjuriesTabPage : ContentView
{
	StudentInjuriesTabPage StudentInjuriesTabPageName;
	/// <summary>
	/// Becomes the page's Content and wraps the whole tab grid, so the header and both panels
	/// scroll together.
	/// </summary>
	ScrollView InjuryScrollView;
	/// <summary>
	/// Open-injury list, filled from OpenInjuryList. Both injury templates also read
	/// InjuryTapCommand from this list's binding context, so the field must be set before any card
	/// is built.
	/// </summary>
	StackLayout OpenInjuriesListView;
	/// <summary>
	/// Closed-injury list, filled from ClosedInjuryList through LoadClosedInjuryTemplate.
	/// </summary>
	StackLayout ClosedInjuriesListView;
	/// <summary>
	/// Treatment list. It is registered by name at the end of InitializeComponent so that sw rows
	/// can find it and read EditTreatmentCommand from its binding context.
	/// </summary>
	StackLayout TreatmentsListView;

	public StudentInjuriesTabPage()
	{
		// Every view is created here in code. The item templates depend on OpenInjuriesListView
		// and on the registered TreatmentsListView name, and both exist once this call returns.
		InitializeComponent();
		
	}

	/// <summary>
	/// Returns the value for the current device idiom. The OnIdiom&lt;T&gt; object is converted
	/// straight back to T by its implicit conversion, so the choice is made once at build time and
	/// only a plain value reaches the target. Example: the header row is 60 on a tablet and 50 on a
	/// phone.
	/// </summary>
	static T ByIdiom<T>(T tablet, T phone)
	{
		return new OnIdiom<T> { Tablet = tablet, Phone = phone };
	}

	/// <summary>
	/// Resolves a localization key through TranslateExtension and passes a null service provider.
	/// The result is applied with SetValue rather than with a binding.
	/// </summary>
	static object Translate(string key)
	{
		return ((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
	}

	/// <summary>
	/// Builds the whole visual tree once: a ScrollView holding a two-row grid, whose first row is
	/// the tab header and whose second row holds the content. Each tab is a StackLayout whose
	/// colours are bound and whose tap sends the string "Injuries" or "Treatments" to the bound
	/// TabClicked command. Several children share a cell: the add button with the Active injuries
	/// heading, and the no-treatments label with the treatment list. Layout options and visibility
	/// bindings keep those pairs apart. The name-scope registration at the end is what
	/// sw.FindReference depends on.
	/// </summary>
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

		Microsoft.Maui.Controls.Internals.INameScope nameScope = new Microsoft.Maui.Controls.Internals.NameScope();
		Microsoft.Maui.Controls.Internals.NameScope.SetNameScope(this, nameScope);
		nameScope.RegisterName("TreatmentsListView", TreatmentsListView);
	}

        /// <summary>
        /// Tablet gets the first value and every other idiom, desktop included, gets the second. By
        /// contrast, SetByIdiom leaves the property untouched for idioms other than tablet and
        /// phone.
        /// </summary>
        private static double OnIdiom(double tablet, double phone)
        {
            return DeviceInfo.Idiom == DeviceIdiom.Tablet ? tablet : phone;
        }

        /// <summary>
        /// Shared starting point for the small white labels of the closed-injury card: font 16 on a
        /// tablet, 11 otherwise, placed at the given cell. Callers then set alignment and text.
        /// </summary>
        private static Label CreateWhiteLabel(int row, int column)
        {
            var label = new Label
            {
                FontSize = OnIdiom(16, 11),
                TextColor = Colors.White
            };
            Grid.SetRow(label, row);
            Grid.SetColumn(label, column);
            return label;
        }

        /// <summary>
        /// Template for the closed-injury cards. Each card is a rounded Frame with three columns:
        /// the body-part image (Auto), a details grid (Star) and an arrow (Auto). In the details
        /// grid, the chief complaint spans row 0. Row 1 reads date, treatment count, TREATMENTS
        /// caption, and row 2 reads sport, file count, FILES caption. All sizes come from OnIdiom,
        /// so every non-tablet device gets the phone sizes.
        /// </summary>
        private DataTemplate CreateInjuryItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var frame = new Frame
                {
                    Margin = new Thickness(0),
                    Padding = new Thickness(5),
                    HasShadow = false,
                    CornerRadius = 15f
                };
                frame.SetDynamicResource(VisualElement.BackgroundColorProperty, "BackgroundColor2");

                var tap = new TapGestureRecognizer();
                // The command lives on the list's binding context, not on the item, so this
                // binding uses OpenInjuriesListView as its source. The "." parameter binding hands
                // the injury item itself to InjuryTapCommand.
                tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.InjuryTapCommand", source: OpenInjuriesListView));
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                frame.GestureRecognizers.Add(tap);

                // While the item's IsAllowedToEdit matches "False", the setter replaces the
                // BackgroundColor2 resource with grey #B3B3B3, which is 179,179,179, the same grey
                // as the tab header. When the condition stops matching, the trigger undoes the
                // setter and the dynamic colour returns.
                var notEditableTrigger = new DataTrigger(typeof(Frame))
                {
                    Binding = new Binding("IsAllowedToEdit"),
                    Value = "False"
                };
                notEditableTrigger.Setters.Add(new Setter
                {
                    Property = VisualElement.BackgroundColorProperty,
                    Value = Color.FromArgb("#B3B3B3")
                });
                frame.Triggers.Add(notEditableTrigger);

                var outerGrid = new Grid
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                // Fixed card height: 70 on a tablet, 50 otherwise. The body-part image takes the
                // same width, so its slot is square.
                outerGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(OnIdiom(70, 50)) });
                outerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                outerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                outerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                var partImage = new Image
                {
                    Margin = new Thickness(1, 0, 0, 0),
                    Aspect = Aspect.AspectFit,
                    WidthRequest = OnIdiom(70, 50),
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                Grid.SetRow(partImage, 0);
                Grid.SetColumn(partImage, 0);
                partImage.SetBinding(Image.SourceProperty, new Binding("ImagePart"));
                outerGrid.Children.Add(partImage);

                var detailsGrid = new Grid
                {
                    Margin = new Thickness(10, 0, 10, 0),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Start
                };
                Grid.SetRow(detailsGrid, 0);
                Grid.SetColumn(detailsGrid, 1);
                detailsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                detailsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                detailsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                detailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                detailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                detailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                var complaintLabel = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    FontSize = OnIdiom(18, 13),
                    TextColor = Colors.White
                };
                Grid.SetRow(complaintLabel, 0);
                Grid.SetColumn(complaintLabel, 0);
                Grid.SetColumnSpan(complaintLabel, 3);
                complaintLabel.SetBinding(Label.TextProperty, new Binding("ChiefComplaint"));
                detailsGrid.Children.Add(complaintLabel);

                // Column 0 is Star, so date and sport sit on the left. The Auto middle column fits
                // the counts, and their end alignment puts each number right against its caption
                // in column 2.
                var dateLabel = CreateWhiteLabel(1, 0);
                dateLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
                dateLabel.HorizontalTextAlignment = TextAlignment.Start;
                // The format gives the abbreviated month name, a two-digit day and a four-digit
                // year of InjuryDateOffset.
                dateLabel.SetBinding(Label.TextProperty, new Binding("InjuryDateOffset", stringFormat: "{0:MMM dd, yyyy}"));
                dateLabel.VerticalOptions = LayoutOptions.EndAndExpand;
                dateLabel.VerticalTextAlignment = TextAlignment.Center;
                detailsGrid.Children.Add(dateLabel);

                var sportLabel = CreateWhiteLabel(2, 0);
                sportLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
                sportLabel.HorizontalTextAlignment = TextAlignment.Start;
                sportLabel.SetBinding(Label.TextProperty, new Binding("SportName"));
                sportLabel.VerticalOptions = LayoutOptions.EndAndExpand;
                sportLabel.VerticalTextAlignment = TextAlignment.Center;
                detailsGrid.Children.Add(sportLabel);

                var treatmentCountLabel = CreateWhiteLabel(1, 1);
                treatmentCountLabel.HorizontalOptions = LayoutOptions.End;
                treatmentCountLabel.HorizontalTextAlignment = TextAlignment.End;
                treatmentCountLabel.SetBinding(Label.TextProperty, new Binding("TreatmentCount"));
                treatmentCountLabel.VerticalOptions = LayoutOptions.EndAndExpand;
                treatmentCountLabel.VerticalTextAlignment = TextAlignment.Center;
                detailsGrid.Children.Add(treatmentCountLabel);

                var fileCountLabel = CreateWhiteLabel(2, 1);
                fileCountLabel.HorizontalOptions = LayoutOptions.EndAndExpand;
                fileCountLabel.HorizontalTextAlignment = TextAlignment.End;
                fileCountLabel.SetBinding(Label.TextProperty, new Binding("FileCount"));
                fileCountLabel.VerticalOptions = LayoutOptions.EndAndExpand;
                fileCountLabel.VerticalTextAlignment = TextAlignment.Center;
                detailsGrid.Children.Add(fileCountLabel);

                var treatmentsLabel = CreateWhiteLabel(1, 2);
                treatmentsLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
                treatmentsLabel.HorizontalTextAlignment = TextAlignment.Start;
                treatmentsLabel.SetValue(Label.TextProperty, Translate("TreatmentsCapitalLetters"));
                treatmentsLabel.VerticalOptions = LayoutOptions.EndAndExpand;
                treatmentsLabel.VerticalTextAlignment = TextAlignment.Center;
                detailsGrid.Children.Add(treatmentsLabel);

                var filesLabel = CreateWhiteLabel(2, 2);
                filesLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
                filesLabel.HorizontalTextAlignment = TextAlignment.Start;
                filesLabel.SetValue(Label.TextProperty, Translate("FilesCapitalLetters"));
                filesLabel.VerticalOptions = LayoutOptions.Start;
                filesLabel.VerticalTextAlignment = TextAlignment.Start;
                detailsGrid.Children.Add(filesLabel);

                outerGrid.Children.Add(detailsGrid);

                var arrowImage = new Image
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Source = ImageSource.FromFile("white_arrow.png"),
                    HeightRequest = OnIdiom(45, 35),
                    WidthRequest = OnIdiom(45, 35)
                };
                Grid.SetRow(arrowImage, 0);
                Grid.SetColumn(arrowImage, 2);
                outerGrid.Children.Add(arrowImage);

                frame.Content = outerGrid;
                return frame;
            });
        }

    /// <summary>
    /// Template for the open-injury cards. The layout matches CreateInjuryItemTemplate, but this
    /// one is static, takes the list that supplies InjuryTapCommand as a parameter, and sizes
    /// through SetByIdiom. SetByIdiom sets nothing for idioms other than tablet and phone. On such
    /// devices the card row, image width, fonts and arrow size keep their defaults instead of
    /// falling back to phone sizes.
    /// </summary>
    private static DataTemplate CreateOpenInjuryItemTemplate(object openInjuriesListView)
    {
        return new DataTemplate(() =>
        {
            var card = new Frame
            {
                Margin = new Thickness(0),
                Padding = new Thickness(5),
                HasShadow = false,
                CornerRadius = 15f
            };
            card.SetDynamicResource(VisualElement.BackgroundColorProperty, "BackgroundColor2");

            var tap = new TapGestureRecognizer();
            // Same command lookup as in the closed template, with the source passed in.
            // LoadOpenInjuryTemplate passes OpenInjuriesListView.
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.InjuryTapCommand", source: openInjuriesListView));
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            card.GestureRecognizers.Add(tap);

            var notEditableTrigger = new DataTrigger(typeof(Frame))
            {
                Binding = new Binding("IsAllowedToEdit"),
                Value = "False"
            };
            notEditableTrigger.Setters.Add(new Setter
            {
                Property = VisualElement.BackgroundColorProperty,
                Value = Color.FromArgb("#B3B3B3")
            });
            card.Triggers.Add(notEditableTrigger);

            var cardGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            var cardRow = new RowDefinition();
            // Row height is 70 on a tablet and 50 on a phone. On any other idiom the RowDefinition
            // keeps its default height.
            SetByIdiom(cardRow, RowDefinition.HeightProperty, new GridLength(70), new GridLength(50));
            cardGrid.RowDefinitions.Add(cardRow);
            cardGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            cardGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            cardGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var partImage = new Image
            {
                Margin = new Thickness(1, 0, 0, 0),
                Aspect = Aspect.AspectFit,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            SetByIdiom(partImage, VisualElement.WidthRequestProperty, 70d, 50d);
            partImage.SetBinding(Image.SourceProperty, new Binding("ImagePart"));
            Grid.SetRow(partImage, 0);
            Grid.SetColumn(partImage, 0);
            cardGrid.Children.Add(partImage);

            var detailsGrid = new Grid
            {
                Margin = new Thickness(10, 0, 10, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start
            };
            detailsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            detailsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            detailsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            detailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            detailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            detailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var complaintLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                TextColor = Colors.White
            };
            // The chief complaint is 16 on a tablet and 13 on a phone, against 18/13 in the closed
            // template. Every other text in this card uses 16/11.
            SetByIdiom(complaintLabel, Label.FontSizeProperty, 16d, 13d);
            complaintLabel.SetBinding(Label.TextProperty, new Binding("ChiefComplaint"));
            Grid.SetRow(complaintLabel, 0);
            Grid.SetColumn(complaintLabel, 0);
            Grid.SetColumnSpan(complaintLabel, 3);
            detailsGrid.Children.Add(complaintLabel);

            var dateLabel = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                TextColor = Colors.White,
                VerticalOptions = LayoutOptions.EndAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            SetByIdiom(dateLabel, Label.FontSizeProperty, 16d, 11d);
            dateLabel.SetBinding(Label.TextProperty, new Binding("InjuryDateOffset", stringFormat: "{0:MMM dd, yyyy}"));
            Grid.SetRow(dateLabel, 1);
            Grid.SetColumn(dateLabel, 0);
            detailsGrid.Children.Add(dateLabel);

            var sportLabel = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                TextColor = Colors.White,
                VerticalOptions = LayoutOptions.EndAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            SetByIdiom(sportLabel, Label.FontSizeProperty, 16d, 11d);
            sportLabel.SetBinding(Label.TextProperty, new Binding("SportName"));
            Grid.SetRow(sportLabel, 2);
            Grid.SetColumn(sportLabel, 0);
            detailsGrid.Children.Add(sportLabel);

            var treatmentCountLabel = new Label
            {
                HorizontalOptions = LayoutOptions.End,
                HorizontalTextAlignment = TextAlignment.End,
                TextColor = Colors.White,
                VerticalOptions = LayoutOptions.EndAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            SetByIdiom(treatmentCountLabel, Label.FontSizeProperty, 16d, 11d);
            treatmentCountLabel.SetBinding(Label.TextProperty, new Binding("TreatmentCount"));
            Grid.SetRow(treatmentCountLabel, 1);
            Grid.SetColumn(treatmentCountLabel, 1);
            detailsGrid.Children.Add(treatmentCountLabel);

            var fileCountLabel = new Label
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                HorizontalTextAlignment = TextAlignment.End,
                TextColor = Colors.White,
                VerticalOptions = LayoutOptions.EndAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            SetByIdiom(fileCountLabel, Label.FontSizeProperty, 16d, 11d);
            fileCountLabel.SetBinding(Label.TextProperty, new Binding("FileCount"));
            Grid.SetRow(fileCountLabel, 2);
            Grid.SetColumn(fileCountLabel, 1);
            detailsGrid.Children.Add(fileCountLabel);

            var treatmentsCaptionLabel = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                HorizontalTextAlignment = TextAlignment.Start
            };
            SetByIdiom(treatmentsCaptionLabel, Label.FontSizeProperty, 16d, 11d);
            treatmentsCaptionLabel.SetValue(Label.TextProperty, Translate("TreatmentsCapitalLetters"));
            treatmentsCaptionLabel.TextColor = Colors.White;
            treatmentsCaptionLabel.VerticalOptions = LayoutOptions.EndAndExpand;
            treatmentsCaptionLabel.VerticalTextAlignment = TextAlignment.Center;
            Grid.SetRow(treatmentsCaptionLabel, 1);
            Grid.SetColumn(treatmentsCaptionLabel, 2);
            detailsGrid.Children.Add(treatmentsCaptionLabel);

            var filesCaptionLabel = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                HorizontalTextAlignment = TextAlignment.Start
            };
            SetByIdiom(filesCaptionLabel, Label.FontSizeProperty, 16d, 11d);
            filesCaptionLabel.SetValue(Label.TextProperty, Translate("FilesCapitalLetters"));
            filesCaptionLabel.TextColor = Colors.White;
            filesCaptionLabel.VerticalOptions = LayoutOptions.Start;
            filesCaptionLabel.VerticalTextAlignment = TextAlignment.Start;
            Grid.SetRow(filesCaptionLabel, 2);
            Grid.SetColumn(filesCaptionLabel, 2);
            detailsGrid.Children.Add(filesCaptionLabel);

            Grid.SetRow(detailsGrid, 0);
            Grid.SetColumn(detailsGrid, 1);
            cardGrid.Children.Add(detailsGrid);

            var arrowImage = new Image
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Source = ImageSource.FromFile("white_arrow.png")
            };
            SetByIdiom(arrowImage, VisualElement.HeightRequestProperty, 45d, 35d);
            SetByIdiom(arrowImage, VisualElement.WidthRequestProperty, 45d, 35d);
            Grid.SetRow(arrowImage, 0);
            Grid.SetColumn(arrowImage, 2);
            cardGrid.Children.Add(arrowImage);

            card.Content = cardGrid;
            return card;
        });
    }

    /// <summary>
    /// The argument order here is tablet, then phone. sw declares its own SetByIdiom with the order
    /// reversed, and calls inside sw resolve to that one. When the idiom is neither tablet nor
    /// phone, no value is set. Example: SetByIdiom(x, FontSizeProperty, 16d, 11d) gives 16 on a
    /// tablet, 11 on a phone and the Label default elsewhere.
    /// </summary>
    private static void SetByIdiom(BindableObject target, BindableProperty property, object tablet, object phone)
    {
        if (DeviceInfo.Idiom == DeviceIdiom.Tablet)
            target.SetValue(property, tablet);
        else if (DeviceInfo.Idiom == DeviceIdiom.Phone)
            target.SetValue(property, phone);
    }

	private sealed partial class sw
	{
		// The page whose names (TreatmentsListView) the template looks up.
		internal StudentInjuriesTabPage root;

		/// <summary>
		/// Builds one treatment row: a white rounded Frame with a date badge on the left and a
		/// four-row caption/value grid on the right. The badge shows the month over the day of
		/// TreatmentDate. The grid covers modality, exercise, assessment and the first note. The
		/// edit binding needs the page's name scope, so root must be set before this runs. Every
		/// SetByIdiom call in this method is sw's own, which takes the phone value first and then
		/// the tablet value.
		/// </summary>
		internal object LoadDataTemplate ()
		{
			var treatmentFrame = new Frame
			{
				Margin = new Thickness (0, 5, 0, 5),
				Padding = new Thickness (5),
				BackgroundColor = Colors.White,
				HasShadow = false,
			};
			// Gives each row its own empty name scope. Name lookups for the edit command go
			// through root's scope, not this one.
			NameScope.SetNameScope (treatmentFrame, new NameScope ());
			treatmentFrame.SetDynamicResource (Microsoft.Maui.Controls.Frame.BorderColorProperty, "BackgroundColor2");
			// Corners are rounded only on iOS and Android: 40 on a phone, 50 on a tablet. Other
			// platforms get square corners. On iOS or Android with an idiom other than phone or
			// tablet, the radius keeps the Frame default.
			if (DeviceInfo.Platform == DevicePlatform.iOS || DeviceInfo.Platform == DevicePlatform.Android)
				SetByIdiom (treatmentFrame, Microsoft.Maui.Controls.Frame.CornerRadiusProperty, 40f, 50f);
			else
				treatmentFrame.CornerRadius = 0f;

			var editTap = new TapGestureRecognizer ();
			// FindReference runs once per row while the row is built, and it throws if
			// TreatmentsListView is not registered in root's name scope. The command itself is
			// read from that list's binding context, and the row's treatment is passed as the
			// parameter.
			editTap.SetBinding (TapGestureRecognizer.CommandProperty, new Binding ("BindingContext.EditTreatmentCommand", source: FindReference ("TreatmentsListView")));
			editTap.SetBinding (TapGestureRecognizer.CommandParameterProperty, new Binding ("."));
			treatmentFrame.GestureRecognizers.Add (editTap);

			var readOnlyTrigger = new DataTrigger (typeof (Frame))
			{
				Binding = new Binding ("IsAllowedToEdit"),
				Value = "False",
			};
			readOnlyTrigger.Setters.Add (new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.FromArgb ("#B3B3B3") });
			treatmentFrame.Triggers.Add (readOnlyTrigger);

			var rowGrid = new Grid
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				ColumnSpacing = 40,
			};
			var rowHeight = new RowDefinition ();
			// Row height and date-column width use the same values, 70 on a phone and 90 on a
			// tablet, so the badge cell is square.
			SetByIdiom (rowHeight, RowDefinition.HeightProperty, new GridLength (70), new GridLength (90));
			rowGrid.RowDefinitions.Add (rowHeight);
			var dateColumn = new ColumnDefinition ();
			SetByIdiom (dateColumn, ColumnDefinition.WidthProperty, new GridLength (70), new GridLength (90));
			rowGrid.ColumnDefinitions.Add (dateColumn);
			rowGrid.ColumnDefinitions.Add (new ColumnDefinition { Width = GridLength.Star });

			var dateFrame = new Frame
			{
				Margin = new Thickness (1, 0, 0, 0),
				Padding = new Thickness (1),
				HasShadow = false,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
			};
			Grid.SetRow (dateFrame, 0);
			Grid.SetColumn (dateFrame, 0);
			dateFrame.SetDynamicResource (VisualElement.BackgroundColorProperty, "BackgroundColor5");
			dateFrame.SetDynamicResource (Microsoft.Maui.Controls.Frame.BorderColorProperty, "BackgroundColor5");
			// The radius is half the cell side: 35 of 70 on a phone, 45 of 90 on a tablet. This
			// rounds the square badge into roughly a circle, slightly off because of the 1-unit
			// margin and padding.
			SetByIdiom (dateFrame, Microsoft.Maui.Controls.Frame.CornerRadiusProperty, 35f, 45f);

			var dateGrid = new Grid
			{
				Margin = new Thickness (0, 10, 0, 0),
				HorizontalOptions = LayoutOptions.Center,
			};
			dateGrid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Auto });
			dateGrid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Auto });
			dateGrid.ColumnDefinitions.Add (new ColumnDefinition { Width = GridLength.Auto });

			var monthLabel = new Label
			{
				FontAttributes = FontAttributes.Bold,
				HorizontalTextAlignment = TextAlignment.Center,
				LineBreakMode = LineBreakMode.TailTruncation,
				TextColor = Colors.White,
				VerticalOptions = LayoutOptions.FillAndExpand,
				VerticalTextAlignment = TextAlignment.End,
			};
			Grid.SetRow (monthLabel, 0);
			Grid.SetColumn (monthLabel, 0);
			SetByIdiom (monthLabel, Label.FontSizeProperty, 19d, 24d);
			// Month and day come from the same TreatmentDate through two format strings. MMM gives
			// the abbreviated month name, and dd gives the two-digit day, so day 5 shows as 05.
			// Tail truncation keeps a long month name inside the badge.
			monthLabel.SetBinding (Label.TextProperty, new Binding ("TreatmentDate", stringFormat: "{0:MMM}"));
			dateGrid.Children.Add (monthLabel);

			var dayLabel = new Label
			{
				FontAttributes = FontAttributes.Bold,
				LineBreakMode = LineBreakMode.TailTruncation,
				HorizontalTextAlignment = TextAlignment.Center,
				TextColor = Colors.White,
				VerticalOptions = LayoutOptions.Start,
				VerticalTextAlignment = TextAlignment.Start,
			};
			Grid.SetRow (dayLabel, 1);
			Grid.SetColumn (dayLabel, 0);
			SetByIdiom (dayLabel, Label.FontSizeProperty, 20d, 24d);
			dayLabel.SetBinding (Label.TextProperty, new Binding ("TreatmentDate", stringFormat: "{0:dd}"));
			dateGrid.Children.Add (dayLabel);

			var dateStack = new StackLayout ();
			dateStack.Children.Add (dateGrid);
			dateFrame.Content = dateStack;
			rowGrid.Children.Add (dateFrame);

			var detailsGrid = new Grid
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand,
			};
			Grid.SetRow (detailsGrid, 0);
			Grid.SetColumn (detailsGrid, 1);
			// Height is 69 on a phone and 80 on a tablet, just under the 70/90 row height. It is
			// split into four equal Star rows, one per caption/value pair.
			SetByIdiom (detailsGrid, VisualElement.HeightRequestProperty, 69d, 80d);
			detailsGrid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Star });
			detailsGrid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Star });
			detailsGrid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Star });
			detailsGrid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Star });
			var captionColumn = new ColumnDefinition ();
			SetByIdiom (captionColumn, ColumnDefinition.WidthProperty, new GridLength (65), new GridLength (90));
			detailsGrid.ColumnDefinitions.Add (captionColumn);
			detailsGrid.ColumnDefinitions.Add (new ColumnDefinition { Width = GridLength.Star });

			detailsGrid.Children.Add (CreateCaptionLabel (0, "MODALITYColon"));
			detailsGrid.Children.Add (CreateCaptionLabel (1, "EXERCISEColon"));
			detailsGrid.Children.Add (CreateCaptionLabel (2, "ASSESSMENTColon"));
			detailsGrid.Children.Add (CreateCaptionLabel (3, "NotesColon"));
			detailsGrid.Children.Add (CreateValueLabel (0, "Modality"));
			detailsGrid.Children.Add (CreateValueLabel (1, "TherapeuticExercise"));
			detailsGrid.Children.Add (CreateValueLabel (2, "CurrentAssessment"));
			// The indexer path shows only the first entry of Notes.
			detailsGrid.Children.Add (CreateValueLabel (3, "Notes[0].Note"));

			rowGrid.Children.Add (detailsGrid);
			treatmentFrame.Content = rowGrid;
			return treatmentFrame;
		}

		/// <summary>
		/// Looks the name up in root's name scope only and returns the first non-null match. If
		/// root has no name scope, the null-conditional call skips the lookup and the method ends
		/// in the InvalidOperationException below.
		/// </summary>
		private object FindReference (string name)
		{
			INameScope[] scopes = { NameScope.GetNameScope (root) };
			foreach (var scope in scopes)
			{
				var value = scope?.FindByName (name);
				if (value != null)
					return value;
			}
			throw new InvalidOperationException ($"Can not find the object referenced by `{name}`");
		}

		/// <summary>
		/// Caption in column 0, pushed toward its value, with text translated once. Font is 10 on a
		/// phone and 14 on a tablet. It is coloured with the same BackgroundColor5 resource as the
		/// date badge.
		/// </summary>
		private static Label CreateCaptionLabel (int row, string textKey)
		{
			var label = new Label
			{
				FontAttributes = FontAttributes.Bold,
				HorizontalOptions = LayoutOptions.EndAndExpand,
				VerticalTextAlignment = TextAlignment.Center,
			};
			Grid.SetRow (label, row);
			Grid.SetColumn (label, 0);
			SetByIdiom (label, Label.FontSizeProperty, 10d, 14d);
			label.SetValue (Label.TextProperty, Translate (textKey));
			label.SetDynamicResource (Label.TextColorProperty, "BackgroundColor5");
			return label;
		}

		/// <summary>
		/// Value in column 1, bound to the given path on the treatment item. Font is 11 on a phone
		/// and 18 on a tablet, and tail truncation keeps long text on its single Star row.
		/// </summary>
		private static Label CreateValueLabel (int row, string path)
		{
			var label = new Label
			{
				HorizontalOptions = LayoutOptions.StartAndExpand,
				LineBreakMode = LineBreakMode.TailTruncation,
				VerticalOptions = LayoutOptions.Center,
				VerticalTextAlignment = TextAlignment.Center,
			};
			Grid.SetRow (label, row);
			Grid.SetColumn (label, 1);
			SetByIdiom (label, Label.FontSizeProperty, 11d, 18d);
			label.SetBinding (Label.TextProperty, new Binding (path));
			label.SetDynamicResource (Label.TextColorProperty, "textColor");
			return label;
		}

		/// <summary>
		/// Same lookup as the page's Translate, except that it passes an empty XamlServiceProvider
		/// instead of null.
		/// </summary>
		private static object Translate (string textKey)
		{
			var translate = new TranslateExtension { Text = textKey };
			return ((IMarkupExtension)translate).ProvideValue (new Microsoft.Maui.Controls.Xaml.Internals.XamlServiceProvider ());
		}

		/// <summary>
		/// Phone-first argument order, the reverse of the page's SetByIdiom; inside sw this method
		/// hides the outer one. Example: SetByIdiom(label, FontSizeProperty, 10d, 14d) sets 10 on a
		/// phone, 14 on a tablet and nothing on other idioms.
		/// </summary>
		private static void SetByIdiom (BindableObject target, BindableProperty property, object phone, object tablet)
		{
			if (DeviceInfo.Idiom == DeviceIdiom.Phone)
				target.SetValue (property, phone);
			else if (DeviceInfo.Idiom == DeviceIdiom.Tablet)
				target.SetValue (property, tablet);
		}
	}

	// The item templates of the three lists: the injury cards and the treatment rows.
	object LoadOpenInjuryTemplate() => CreateOpenInjuryItemTemplate(OpenInjuriesListView).CreateContent();

	/// <summary>
	/// Called by the DataTemplate for every closed injury. Each call builds a fresh template and
	/// takes its content, so each card is a separate view tree.
	/// </summary>
	object LoadClosedInjuryTemplate() => CreateInjuryItemTemplate().CreateContent();

	/// <summary>
	/// Creates a new sw for each treatment row and sets root to this page in the initializer,
	/// before LoadDataTemplate runs, so FindReference can reach the page's name scope.
	/// </summary>
	object LoadTreatmentTemplate() => new sw { root = this }.LoadDataTemplate();
}
