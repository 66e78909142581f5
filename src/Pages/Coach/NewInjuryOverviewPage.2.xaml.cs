using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using RalriVio.LanguageResource;

namespace RalriVio.Pages.Coach;

public partial class NewInjuryOverviewPage : ContentView
{
	/// <summary>
	/// Builds one treatment row for TreatmentsListView and returns it as a ViewCell; each label
	/// binds to the row's item, so paths such as "Modality" resolve against that treatment.
	/// </summary>
	private object LoadTreatmentDataTemplate()
	{
		var grid = new Grid
		{
			Margin = new Thickness(0, 10, 0, 10),
			HorizontalOptions = LayoutOptions.FillAndExpand
		};
		grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
		grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
		// Rows 2 to 11 are Auto so a section whose header and value are hidden collapses instead
		// of leaving a gap.
		for (int i = 0; i < 10; i++)
		{
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
		}
		grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
		grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
		// Columns 2 and 3 size to the edit icon and "Modify" link; the two star columns share the
		// rest between date and time.
		grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
		grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

		// Calls the markup extension directly with no service provider, so the text is resolved
		// once when the cell is built and won't follow a later language change.
		object Translate(string key) => ((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);

		void Place(View view, int row, int column, int columnSpan)
		{
			Grid.SetRow(view, row);
			Grid.SetColumn(view, column);
			// A span of 1 is the grid default, so it is only set when wider.
			if (columnSpan > 1)
			{
				Grid.SetColumnSpan(view, columnSpan);
			}
			grid.Children.Add(view);
		}

		TapGestureRecognizer CreateEditTap()
		{
			var tap = new TapGestureRecognizer();
			// The row's BindingContext is the treatment, so the command is taken from the list
			// view's own BindingContext, while the parameter below stays on the treatment.
			tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.EditTreatmentCommand", source: TreatmentsListView));
			tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("InjuryTreatmentId"));
			return tap;
		}

		void AddHeader(int row, string key, string visibilityPath)
		{
			var header = new Label
			{
				FontAttributes = FontAttributes.Bold,
				FontSize = 13,
				HeightRequest = 30,
				HorizontalOptions = LayoutOptions.FillAndExpand
			};
			if (visibilityPath != null)
			{
				header.SetBinding(VisualElement.IsVisibleProperty, new Binding(visibilityPath));
			}
			header.SetValue(Label.TextProperty, Translate(key));
			header.SetDynamicResource(Label.TextColorProperty, "BackgroundColor5");
			Place(header, row, 0, 4);
		}

		void AddValue(int row, int columnSpan, string visibilityPath, string textPath)
		{
			var value = new Label
			{
				FontSize = 13,
				HeightRequest = 35
			};
			value.SetBinding(VisualElement.IsVisibleProperty, new Binding(visibilityPath));
			value.SetBinding(Label.TextProperty, new Binding(textPath));
			value.TextColor = Colors.Black;
			Place(value, row, 0, columnSpan);
		}

		var dateHeader = new Label
		{
			FontAttributes = FontAttributes.Bold,
			FontSize = 13,
			HorizontalOptions = LayoutOptions.StartAndExpand
		};
		dateHeader.SetValue(Label.TextProperty, Translate("TreatmentDateCapitalLetters"));
		dateHeader.SetDynamicResource(Label.TextColorProperty, "BackgroundColor5");
		Place(dateHeader, 0, 0, 1);

		var dateValue = new Label { FontSize = 13 };
		dateValue.SetBinding(Label.TextProperty, new Binding("TreatmentDate", stringFormat: "{0:MM/dd/yyyy}"));
		dateValue.TextColor = Colors.Black;
		Place(dateValue, 1, 0, 1);

		var timeHeader = new Label
		{
			FontAttributes = FontAttributes.Bold,
			FontSize = 13,
			HorizontalOptions = LayoutOptions.StartAndExpand
		};
		timeHeader.SetValue(Label.TextProperty, Translate("TreatmentTimeCapitalLetters"));
		timeHeader.SetDynamicResource(Label.TextColorProperty, "BackgroundColor5");
		Place(timeHeader, 0, 1, 1);

		var timeValue = new Label
		{
			FontSize = 13,
			HorizontalOptions = LayoutOptions.StartAndExpand
		};
		// hh is the 12-hour clock, so 14:05 shows as "02:05 PM"; the colon is escaped because it
		// is a custom format separator.
		timeValue.SetBinding(Label.TextProperty, new Binding("TreatmentDate", stringFormat: "{0:hh\\:mm tt}"));
		timeValue.TextColor = Colors.Black;
		Place(timeValue, 1, 1, 1);

		var modifyIcon = new Image
		{
			HeightRequest = 20,
			HorizontalOptions = LayoutOptions.Center
		};
		// The icon and link are visible only in sport mode, and both fire the same edit command.
		modifyIcon.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.IsSportApp", source: TreatmentsListView));
		modifyIcon.Source = ImageSource.FromFile("ro_icon_modify");
		modifyIcon.VerticalOptions = LayoutOptions.CenterAndExpand;
		modifyIcon.WidthRequest = 20;
		modifyIcon.GestureRecognizers.Add(CreateEditTap());
		Place(modifyIcon, 0, 2, 1);

		var modifyLabel = new Label
		{
			FontSize = 16,
			HorizontalOptions = LayoutOptions.Start
		};
		modifyLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.IsSportApp", source: TreatmentsListView));
		modifyLabel.SetValue(Label.TextProperty, Translate("Modify"));
		modifyLabel.SetDynamicResource(Label.TextColorProperty, "textColor");
		modifyLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
		modifyLabel.GestureRecognizers.Add(CreateEditTap());
		Place(modifyLabel, 0, 3, 1);

		// Passing null leaves the assessment header always visible, unlike the optional sections
		// below.
		AddHeader(2, "CurrentAssessment", null);

		var assessmentValue = new Label
		{
			HeightRequest = 30,
			HorizontalOptions = LayoutOptions.FillAndExpand
		};
		assessmentValue.SetBinding(Label.TextProperty, new Binding("CurrentAssessment"));
		assessmentValue.TextColor = Colors.Black;
		Place(assessmentValue, 3, 0, 4);

		AddHeader(4, "ModalityCapitalLetters", "ShowTreatmentModality");
		AddValue(5, 4, "ShowTreatmentModality", "Modality");

		AddHeader(6, "TherapeuticExerciseCapitalLetters", "ShowTreatmentTherapeuticExercise");
		AddValue(7, 4, "ShowTreatmentTherapeuticExercise", "TherapeuticExercise");

		AddHeader(8, "BodySideCapitalLetters", "ShowTreatmentBodySide");
		AddValue(9, 4, "ShowTreatmentBodySide", "BodySide");

		AddHeader(10, "AnatomicalSiteCapitalLetters", "ShowTreatmentAnatomicalSites");
		// Spans three columns where the other sections span four.
		AddValue(11, 3, "ShowTreatmentAnatomicalSites", "SiteOfInjury");

		var viewCell = new ViewCell
		{
			View = grid
		};
		return viewCell;
	}
}
