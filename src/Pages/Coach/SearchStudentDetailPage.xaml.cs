/*
 * Builds in code a coach page for finding a student: a name-or-ID entry, an optional school
 * picker, a search button and a result list, all bound by property name to a
 * SearchStudentDetailPageModel. The constructor builds the view tree first and then makes the
 * model the BindingContext, at which point the named bindings resolve against it. Typed text
 * reaches the model through the entry's Text binding and its bound text-change command. The button
 * state, the list items and the header and footer sizes and visibility all come from model
 * properties. Each result row is built by the nested sj class, whose five-column layout repeats
 * the header's so the columns line up.
 */
using Acr.UserDialogs;
using Microsoft.Maui.Controls;
using MvvmHelpers;
using System.Net.Http;
using SkiaSharp;
using Plugin.Media;
using Plugin.Media.Abstractions;
using System.Net.Http.Headers;
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Maui.Controls.Xaml;
using Newtonsoft.Json;
using RalriVio.Controls;
using RalriVio.LanguageResource;
using System.Windows.Input;
using static System.Net.WebRequestMethods;
using Microsoft.Maui;
using Microsoft.Maui.Graphics;
using LorvaRel.Objects;
using RalriVio.Models;
using System.Runtime.CompilerServices;

namespace RalriVio.Pages.Coach;

public partial class SearchStudentDetailPage : ContentPage
{
	/// <summary>
	/// Assigned only after InitializeComponent, so it is null while the view tree is being built;
	/// OnTextChange checks for that.
	/// </summary>
	PageModels.Coach.SearchStudentDetailPageModel viewModel;

	//Declare and initialize a command that forwards the entry's edits to the view model.
	public ICommand ExecuteOnTextChangeComm { get; }

	/// <summary>
	/// ExecuteOnTextChangeComm is created before the view model; it forwards entry edits to the
	/// model's OnStudentNameOrIDTextChangedComd.
	/// </summary>
	public SearchStudentDetailPage()
	{
		ExecuteOnTextChangeComm = new Command<string?>(this.OnTextChange);
		InitializeComponent();

		viewModel = new PageModels.Coach.SearchStudentDetailPageModel();

        // Setting BindingContext here makes the page-level bindings declared in
        // InitializeComponent resolve against the model.
        BindingContext = viewModel;
    }

	/// <summary>
	/// The command and the same function is used bcoz if we just execute command without the function we will get emulator 
	/// values only in texts and images will be missing.
	/// I didn't use the command 'ExecuteOnTextChangeComm' directly bcoz thats how the code is written here its different from 
	/// the code used when the app is first opened.
	/// A null check is added in the function used for execution too bcoz it is null in ios.
	/// </summary>
	/// <param name="obj"></param>
	private void OnTextChange(string obj)
	{
        // Code inside Execute method will be executed when user type anything on entry

        if (viewModel != null)
        {
            // The typed text is not passed on: the model's command gets null and has to read the
            // text from StudentNameOrID, which the entry's Text binding keeps up to date.
            viewModel.OnStudentNameOrIDTextChangedComd.Execute(null);
        }
    }

	/// <summary>
	/// Lays out a single-column grid with nine fixed rows and a final star row. Rows 2 and 4 hold
	/// nothing and act as 10- and 15-unit gaps, and row 7 is one unit tall for the separator line.
	/// Styles come from application resources and stay unset when FindResource finds no match.
	/// </summary>
	private void InitializeComponent()
	{
		Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(this, true);

		var rootGrid = new Grid();
		rootGrid.Style = FindResource("CoachMasterBody") as Style;

		var bodyLayout = new StackLayout();
		bodyLayout.Style = FindResource("CoachChildBody") as Style;

		var contentGrid = new Grid
		{
			Margin = new Thickness(0),
			Padding = new Thickness(16, 6, 16, 16),
			ColumnSpacing = 0,
			HorizontalOptions = LayoutOptions.FillAndExpand,
			RowSpacing = 0,
			VerticalOptions = LayoutOptions.FillAndExpand
		};
		contentGrid.RowDefinitions.Add(new RowDefinition { Height = 30 });
		contentGrid.RowDefinitions.Add(new RowDefinition { Height = 25 });
		contentGrid.RowDefinitions.Add(new RowDefinition { Height = 10 });
		contentGrid.RowDefinitions.Add(new RowDefinition { Height = 30 });
		contentGrid.RowDefinitions.Add(new RowDefinition { Height = 15 });
		contentGrid.RowDefinitions.Add(new RowDefinition { Height = 30 });
		contentGrid.RowDefinitions.Add(new RowDefinition { Height = 60 });
		contentGrid.RowDefinitions.Add(new RowDefinition { Height = 1 });
		contentGrid.RowDefinitions.Add(new RowDefinition { Height = 30 });
		contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
		contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

		// Title
		var titleLabel = new Label
		{
			FontAttributes = FontAttributes.Bold,
			FontSize = 16,
			HorizontalOptions = LayoutOptions.StartAndExpand,
			VerticalOptions = LayoutOptions.FillAndExpand,
			VerticalTextAlignment = TextAlignment.Center
		};
		Grid.SetRow(titleLabel, 0);
		Grid.SetColumn(titleLabel, 0);
		SetTranslated(titleLabel, Label.TextProperty, "AttachStudent");
		contentGrid.Children.Add(titleLabel);

		// Description
		var descriptionLabel = new Label
		{
			FontSize = 12,
			HorizontalOptions = LayoutOptions.StartAndExpand,
			VerticalOptions = LayoutOptions.FillAndExpand,
			VerticalTextAlignment = TextAlignment.Center
		};
		Grid.SetRow(descriptionLabel, 1);
		Grid.SetColumn(descriptionLabel, 0);
		SetTranslated(descriptionLabel, Label.TextProperty, "AttachStudentDescription");
		contentGrid.Children.Add(descriptionLabel);

		// Student name or ID entry
		var nameFrame = new Frame
		{
			HeightRequest = 35,
			BorderColor = Colors.LightGray,
			CornerRadius = 1f,
			HasShadow = false,
			Padding = new Thickness(2, 0),
			Margin = new Thickness(10)
		};
		Grid.SetRow(nameFrame, 3);
		Grid.SetColumn(nameFrame, 0);

		var nameGrid = new Grid();
		var nameEntry = new CustomEntry
		{
			BackgroundColor = Colors.White,
			FontSize = 12,
			HeightRequest = 33,
			HorizontalOptions = LayoutOptions.FillAndExpand,
			Placeholder = "Student's Name or ID",
			PlaceholderColor = Color.FromArgb("#CCCCCC"),
			TextColor = Color.FromArgb("#343434"),
			VerticalOptions = LayoutOptions.FillAndExpand
		};
		nameEntry.SetValue(CustomEntry.CustomBorderProperty, "1");
		nameEntry.SetBinding(Entry.TextProperty, new Binding("StudentNameOrID"));
		nameEntry.SetBinding(CustomEntry.TextChangedCommandProperty, new Binding("OnStudentNameOrIDTextChangedComd"));
		nameGrid.Children.Add(nameEntry);
		nameFrame.Content = nameGrid;
		contentGrid.Children.Add(nameFrame);

		// School picker
		var schoolFrame = new Frame
		{
			HeightRequest = 35,
			BorderColor = Colors.LightGray,
			CornerRadius = 1f,
			HasShadow = false,
			Padding = new Thickness(2, 0),
			Margin = new Thickness(10)
		};
		Grid.SetRow(schoolFrame, 5);
		Grid.SetColumn(schoolFrame, 0);

		var schoolGrid = new Grid();
		var schoolPicker = new BindablePicker
		{
			Title = "Student's School (Optional)",
			HeightRequest = 33,
			BackgroundColor = Colors.White,
			HorizontalOptions = LayoutOptions.FillAndExpand,
			ItemDisplayBinding = new Binding("Value"),
			TextColor = Color.FromArgb("#343434"),
			VerticalOptions = LayoutOptions.FillAndExpand
		};
		schoolPicker.SetValue(BindablePicker.CustomFontSizeProperty, "12");
		schoolPicker.SetBinding(Picker.ItemsSourceProperty, new Binding("SchoolList"));
		schoolPicker.SetValue(BindablePicker.NewStyleProperty, false);
		schoolPicker.SetBinding(Picker.SelectedItemProperty, new Binding("SelectedSchool", BindingMode.TwoWay));
		schoolGrid.Children.Add(schoolPicker);
		schoolFrame.Content = schoolGrid;
		contentGrid.Children.Add(schoolFrame);

		// Search button
		var searchButton = new Button
		{
			Margin = new Thickness(15),
			BorderColor = Color.FromArgb("#707070"),
			CornerRadius = 15,
			HeightRequest = 35,
			HorizontalOptions = LayoutOptions.CenterAndExpand,
			WidthRequest = 100
		};
		Grid.SetRow(searchButton, 6);
		Grid.SetColumn(searchButton, 0);
		searchButton.SetBinding(VisualElement.BackgroundColorProperty, new Binding("SearchBtnBGColor"));
		searchButton.SetBinding(Button.CommandProperty, new Binding("SearchStudentCmd"));
		searchButton.SetBinding(VisualElement.IsEnabledProperty, new Binding("SearchStudentEnabled"));
		SetTranslated(searchButton, Button.TextProperty, "SearchCapitalLetters");
		searchButton.SetBinding(Button.TextColorProperty, new Binding("SearchBtnTextColor"));
		contentGrid.Children.Add(searchButton);

		// Separator
		var separator = new BoxView
		{
			BackgroundColor = Color.FromArgb("#989898"),
			HorizontalOptions = LayoutOptions.FillAndExpand,
			VerticalOptions = LayoutOptions.FillAndExpand
		};
		Grid.SetRow(separator, 7);
		Grid.SetColumn(separator, 0);
		contentGrid.Children.Add(separator);

		// Search result caption
		var searchResultLabel = new Label
		{
			FontSize = 12,
			HorizontalOptions = LayoutOptions.CenterAndExpand,
			VerticalOptions = LayoutOptions.FillAndExpand,
			VerticalTextAlignment = TextAlignment.Center
		};
		Grid.SetRow(searchResultLabel, 8);
		Grid.SetColumn(searchResultLabel, 0);
		searchResultLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("SearchResultLabelVisible"));
		SetTranslated(searchResultLabel, Label.TextProperty, "SearchResult");
		contentGrid.Children.Add(searchResultLabel);

		// Results list
		var studentListView = new CustomListView
		{
			SelectionMode = ListViewSelectionMode.None,
			Margin = new Thickness(0),
			HorizontalOptions = LayoutOptions.FillAndExpand,
			SeparatorVisibility = SeparatorVisibility.Default,
			HasUnevenRows = true,
			RowHeight = 50,
			VerticalOptions = LayoutOptions.FillAndExpand
		};
		Grid.SetRow(studentListView, 9);
		Grid.SetColumn(studentListView, 0);
		studentListView.SetBinding(CustomListView.ItemTappedCommandProperty, new Binding("StudentSelectedCmd"));
		studentListView.SetBinding(ListView.ItemsSourceProperty, new Binding("LVItemSource"));
		studentListView.SetBinding(ListView.SelectedItemProperty, new Binding("SelectedStudent"));

		var listHeader = new Grid
		{
			Padding = new Thickness(5, 5, 0, 5),
			ColumnSpacing = 0,
			HorizontalOptions = LayoutOptions.FillAndExpand,
			RowSpacing = 0,
			VerticalOptions = LayoutOptions.FillAndExpand
		};
		listHeader.SetBinding(VisualElement.HeightRequestProperty, new Binding("LVHeaderHeight"));
		listHeader.SetBinding(VisualElement.IsVisibleProperty, new Binding("LVHeaderVisible"));
		listHeader.RowDefinitions.Add(new RowDefinition { Height = 40 });
		listHeader.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });
		listHeader.ColumnDefinitions.Add(new ColumnDefinition { Width = 100 });
		listHeader.ColumnDefinitions.Add(new ColumnDefinition { Width = 45 });
		listHeader.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(4, GridUnitType.Star) });
		listHeader.ColumnDefinitions.Add(new ColumnDefinition { Width = 30 });

		listHeader.Children.Add(CreateHeaderLabel(0, LayoutOptions.Start, "NameCapitalLetters"));
		listHeader.Children.Add(CreateHeaderLabel(1, LayoutOptions.Center, "ID"));
		listHeader.Children.Add(CreateHeaderLabel(2, LayoutOptions.Center, "GradeSimple"));
		listHeader.Children.Add(CreateHeaderLabel(3, LayoutOptions.Center, "School"));
		studentListView.Header = listHeader;

		var listFooter = new Label
		{
			FontAttributes = FontAttributes.Italic,
			TextColor = Color.FromArgb("#858585"),
			FontSize = 12,
			HorizontalOptions = LayoutOptions.CenterAndExpand,
			VerticalOptions = LayoutOptions.FillAndExpand,
			VerticalTextAlignment = TextAlignment.Center
		};
		listFooter.SetBinding(VisualElement.HeightRequestProperty, new Binding("LVFooterHeight"));
		listFooter.SetBinding(VisualElement.IsVisibleProperty, new Binding("LVFooterVisible"));
		SetTranslated(listFooter, Label.TextProperty, "NoStudentFoundPleaseTryAgain");
		studentListView.Footer = listFooter;

		studentListView.ItemTemplate = new DataTemplate(LoadDataTemplate);
		contentGrid.Children.Add(studentListView);

		bodyLayout.Children.Add(contentGrid);
		rootGrid.Children.Add(bodyLayout);
		Content = rootGrid;
	}

	/// <summary>
	/// Header cells share bold 14-point text and take their color from the dynamic resource
	/// BackgroundColor5, so they follow that resource if it is replaced while the page is shown.
	/// </summary>
	private static Label CreateHeaderLabel(int column, LayoutOptions horizontalOptions, string textKey)
	{
		var label = new Label
		{
			FontAttributes = FontAttributes.Bold,
			FontSize = 14,
			HorizontalOptions = horizontalOptions,
			VerticalOptions = LayoutOptions.FillAndExpand,
			VerticalTextAlignment = TextAlignment.Center
		};
		Grid.SetRow(label, 0);
		Grid.SetColumn(label, column);
		SetTranslated(label, Label.TextProperty, textKey);
		label.SetDynamicResource(Label.TextColorProperty, "BackgroundColor5");
		return label;
	}

	/// <summary>
	/// Resolves a translation key through TranslateExtension. If the extension yields a binding, it
	/// is attached so the text can follow later changes; otherwise the returned value is set once.
	/// </summary>
	private static void SetTranslated(BindableObject target, BindableProperty property, string textKey)
	{
		var value = ((IMarkupExtension)new TranslateExtension { Text = textKey }).ProvideValue(null);
		if (value is BindingBase binding)
		{
			target.SetBinding(property, binding);
		}
		else
		{
			target.SetValue(property, value);
		}
	}

	/// <summary>
	/// Returns null both when there is no running Application and when the key is missing, so the
	/// callers' "as Style" casts leave the control unstyled rather than throwing.
	/// </summary>
	private static object FindResource(string key)
	{
		if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var value))
		{
			return value;
		}
		return null;
	}

    private sealed partial class sj
    {
        /// <summary>
        /// Builds one result row, and the DataTemplate calls it whenever the list needs a new cell,
        /// so each row gets its own views. The columns (5*, 100, 45, 4*, 30) match the header. For
        /// example, on a 330-unit row with 5 units of left padding, 175 units are fixed and the
        /// remaining 150 split 5:4 into about 83 for the name and 67 for the school.
        /// </summary>
        internal object LoadDataTemplate()
        {
            // The channel value 0.20392157 is 52/255, which gives the same #343434 text color the
            // entry uses.
            var textColor = new Color(0.20392157f, 0.20392157f, 0.20392157f, 1f);

            var grid = new Grid
            {
                Padding = new Thickness(5.0, 5.0, 0.0, 5.0),
                ColumnSpacing = 0.0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowSpacing = 0.0,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            grid.SetBinding(VisualElement.HeightRequestProperty, new Binding("LVFooterHeight"));
            grid.SetBinding(VisualElement.IsVisibleProperty, new Binding("LVFooterVisible"));
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40.0) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5.0, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(100.0) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(45.0) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(4.0, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30.0) });

            // The name and birth-date text stack vertically in the first column; the name
            // truncates at the tail so a long name does not spill into the ID column.
            var stackLayout = new StackLayout
            {
                BackgroundColor = Colors.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Spacing = 0.0,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(stackLayout, 0);
            Grid.SetColumn(stackLayout, 0);

            var nameLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 12.0,
                HorizontalOptions = LayoutOptions.Start,
                LineBreakMode = LineBreakMode.TailTruncation,
                TextColor = textColor,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            nameLabel.SetBinding(Label.TextProperty, new Binding("Name"));
            stackLayout.Children.Add(nameLabel);

            var birthDateLabel = new Label
            {
                FontSize = 9.0,
                HorizontalOptions = LayoutOptions.Start,
                TextColor = textColor,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            birthDateLabel.SetBinding(Label.TextProperty, new Binding("DoBToStringExtra"));
            stackLayout.Children.Add(birthDateLabel);
            grid.Children.Add(stackLayout);

            var studentIdLabel = new Label
            {
                FontSize = 11.0,
                HorizontalOptions = LayoutOptions.Center,
                TextColor = textColor,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(studentIdLabel, 0);
            Grid.SetColumn(studentIdLabel, 1);
            // Columns 1 to 3 show the item's SID, GradeExtra and School properties under the ID,
            // grade and school headers.
            studentIdLabel.SetBinding(Label.TextProperty, new Binding("SID"));
            grid.Children.Add(studentIdLabel);

            var gradeLabel = new Label
            {
                FontSize = 11.0,
                HorizontalOptions = LayoutOptions.Center,
                TextColor = textColor,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(gradeLabel, 0);
            Grid.SetColumn(gradeLabel, 2);
            gradeLabel.SetBinding(Label.TextProperty, new Binding("GradeExtra"));
            grid.Children.Add(gradeLabel);

            var schoolLabel = new Label
            {
                FontSize = 10.0,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                TextColor = textColor,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(schoolLabel, 0);
            Grid.SetColumn(schoolLabel, 3);
            schoolLabel.SetBinding(Label.TextProperty, new Binding("School"));
            grid.Children.Add(schoolLabel);

            // The arrow image sits in the 30-unit last column, which has no header label. It has
            // no binding, so it looks the same in every row.
            var image = new Image
            {
                Margin = new Thickness(0.0, 0.0, 0.0, 0.0),
                HeightRequest = 20.0,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Source = ImageSource.FromFile("arrow_right.png"),
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetRow(image, 0);
            Grid.SetColumn(image, 4);
            grid.Children.Add(image);

            // A ListView template must produce a Cell, so the grid is wrapped in a ViewCell before
            // it is returned.
            var viewCell = new ViewCell
            {
                View = grid
            };
            return viewCell;
        }
    }

	// The item template of the results list.
	object LoadDataTemplate() => new sj().LoadDataTemplate();
}
