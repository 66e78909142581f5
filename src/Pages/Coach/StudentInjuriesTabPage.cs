using System;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using RalriVio.LanguageResource;

namespace RalriVio.Pages.Coach;

public partial class StudentInjuriesTabPage : ContentView
{
	private sealed partial class sw
	{
		/// <summary>
		/// Builds one treatment row: a tappable frame holding the date badge on the left and four
		/// caption/value lines on the right.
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
			// Each row gets its own name scope, so names inside one row cannot clash with the same
			// names in other rows.
			NameScope.SetNameScope (treatmentFrame, new NameScope ());
			treatmentFrame.SetDynamicResource (Frame.BorderColorProperty, "BackgroundColor2");
			// On iOS and Android the radius depends on the idiom. On other platforms the corners
			// are square.
			if (DeviceInfo.Platform == DevicePlatform.iOS || DeviceInfo.Platform == DevicePlatform.Android)
				SetByIdiom (treatmentFrame, Frame.CornerRadiusProperty, 40f, 50f);
			else
				treatmentFrame.CornerRadius = 0f;

			var editTap = new TapGestureRecognizer ();
			// The row's BindingContext is the treatment item, so the command is taken from the
			// list view's BindingContext instead. The item itself (".") is passed as the command
			// parameter.
			editTap.SetBinding (TapGestureRecognizer.CommandProperty, new Binding ("BindingContext.EditTreatmentCommand", source: FindReference ("TreatmentsListView")));
			editTap.SetBinding (TapGestureRecognizer.CommandParameterProperty, new Binding ("."));
			treatmentFrame.GestureRecognizers.Add (editTap);

			// Greys the row out when the item's IsAllowedToEdit is false. The tap recognizer is
			// still attached, so whether editing is allowed rests with the command.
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
			// The row height matches the date column width (70 or 90), which keeps the date badge
			// square.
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
			dateFrame.SetDynamicResource (Frame.BorderColorProperty, "BackgroundColor5");
			SetByIdiom (dateFrame, Frame.CornerRadiusProperty, 35f, 45f);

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
			// "MMM" gives the abbreviated month name in the current culture.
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
			// "dd" pads the day with a zero, so the fifth of a month shows "05".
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
			// The details grid is one unit shorter than the row on phones (69 against 70) and 10
			// shorter on tablets (80 against 90).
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
			// Only the first note is shown. The binding indexes Notes at 0.
			detailsGrid.Children.Add (CreateValueLabel (3, "Notes[0].Note"));

			rowGrid.Children.Add (detailsGrid);
			treatmentFrame.Content = rowGrid;
			return treatmentFrame;
		}

		private object FindReference (string name)
		{
			// Scopes are tried in this order and the first non-null match wins. Null scopes are
			// skipped. If no scope holds the name, an exception is thrown, so a renamed
			// "TreatmentsListView" fails when the template is built.
			INameScope[] scopes = { _scope256, _scope249, _scope180, _scope78, _scope8, _scope3, _scope0 };
			foreach (var scope in scopes)
			{
				var value = scope?.FindByName (name);
				if (value != null)
					return value;
			}
			throw new InvalidOperationException ($"Can not find the object referenced by `{name}`");
		}

		/// <summary>
		/// Caption text for column 0 of the given details row. The row must be 0 to 3 to fit the
		/// four star rows.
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
			// The caption is a translated resource key, resolved once when the label is built. A
			// later language change does not update it.
			label.SetValue (Label.TextProperty, Translate (textKey));
			label.SetDynamicResource (Label.TextColorProperty, "BackgroundColor5");
			return label;
		}

		/// <summary>
		/// Value bound to the row item by path, placed in column 1 and cut off at the end when too
		/// long.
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

		private static object Translate (string textKey)
		{
			var translate = new TranslateExtension { Text = textKey };
			return ((IMarkupExtension)translate).ProvideValue (new Microsoft.Maui.Controls.Xaml.Internals.XamlServiceProvider ());
		}

		private static void SetByIdiom (BindableObject target, BindableProperty property, object phone, object tablet)
		{
			// Only phone and tablet idioms set a value. On any other idiom the property keeps its
			// default, for example the corner radius or the row height.
			if (DeviceInfo.Idiom == DeviceIdiom.Phone)
				target.SetValue (property, phone);
			else if (DeviceInfo.Idiom == DeviceIdiom.Tablet)
				target.SetValue (property, tablet);
		}
	}
}
