namespace RalriVio.Pages.Coach
{
	using Microsoft.Maui;
	using Microsoft.Maui.Controls;
	using Microsoft.Maui.Graphics;
	using RalriVio.Controls;

	public partial class StudentFormsTabPage : global::Microsoft.Maui.Controls.ContentView
	{
		private sealed partial class st
		{
			/// <summary>
			/// Builds the view for one form row; every binding path resolves against the form item
			/// set as the cell's BindingContext.
			/// </summary>
			internal object LoadDataTemplate()
			{
				var root = new ViewCell();
				root.Height = Idiom(75, 50);

				var grid = new Grid
				{
					HorizontalOptions = LayoutOptions.FillAndExpand,
					ColumnSpacing = Idiom(10, 5),
					RowSpacing = 10d,
					RowDefinitions =
					{
						new RowDefinition { Height = Idiom(40, 30) },
						new RowDefinition { Height = Idiom(45, 35) },
						new RowDefinition { Height = Idiom(10, 10) },
					},
					ColumnDefinitions =
					{
						new ColumnDefinition { Width = Idiom(80, 50) },
						new ColumnDefinition { Width = GridLength.Star },
						new ColumnDefinition { Width = GridLength.Star },
						new ColumnDefinition { Width = new GridLength(20d) },
					},
				};

				var rowTap = new TapGestureRecognizer();
				rowTap.SetBinding(TapGestureRecognizer.CommandProperty, CreateTapCommandBinding());
				rowTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
				grid.GestureRecognizers.Add(rowTap);

				var image = new Image
				{
					HeightRequest = Idiom(40, 30),
					HorizontalOptions = LayoutOptions.Center,
					VerticalOptions = LayoutOptions.CenterAndExpand,
				};
				image.SetBinding(Image.SourceProperty, new Binding("FormValueStringDisplay"));
				grid.Add(image, 0, 0);

				var titleLabel = new Label
				{
					HorizontalOptions = LayoutOptions.Start,
					VerticalOptions = LayoutOptions.Center,
				};
				titleLabel.SetDynamicResource(VisualElement.StyleProperty, "FormTitleLabel");
				titleLabel.SetBinding(Label.TextProperty, new Binding("FormName"));
				// Spanning two columns lets a long form name take the space up to the checkbox.
				Grid.SetColumnSpan(titleLabel, 2);
				grid.Add(titleLabel, 1, 0);

				var checkBox = new CheckBox();
				checkBox.SetBinding(CheckBox.IsCheckedProperty, new Binding("Active"));
				checkBox.SetDynamicResource(CheckBox.ColorProperty, "CheckBoxColor");

				var checkBoxHost = new ContentView
				{
					HorizontalOptions = LayoutOptions.End,
					Margin = new Thickness(10, 0, 20, 0),
					Content = checkBox,
				};
				checkBoxHost.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsCheckboxVisible"));
				// The host view gets its own tap recognizer so that a tap on the checkbox area
				// runs the same command as a tap on the row.
				var checkBoxTap = new TapGestureRecognizer();
				checkBoxTap.SetBinding(TapGestureRecognizer.CommandProperty, CreateTapCommandBinding());
				checkBoxTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
				checkBoxHost.GestureRecognizers.Add(checkBoxTap);
				grid.Add(checkBoxHost, 2, 0);

				var dateLabel = new Label
				{
					HorizontalOptions = LayoutOptions.Center,
					VerticalOptions = LayoutOptions.Center,
					Margin = new Thickness(10, 0, 10, 5),
					Text = "Date:",
					FontSize = Idiom(18, 12),
					VerticalTextAlignment = TextAlignment.Center,
				};
				dateLabel.SetDynamicResource(VisualElement.StyleProperty, "labelBlackStyle_Phone");
				grid.Add(dateLabel, 0, 1);

				var fromFrame = CreateDateFrame("HasDateStart", "DatePickerBGCForFrom", "FromDateTimeForDatePicker", "IsVisibleDatePickerForFrom");
				grid.Add(fromFrame, 1, 1);

				var toFrame = CreateDateFrame("HasDateEnd", "DatePickerBGCForTo", "ToDateTimeForDatePicker", "IsVisibleDatePickerForTo");
				grid.Add(toFrame, 2, 1);

				var separator = new BoxView();
				separator.SetDynamicResource(VisualElement.StyleProperty, "GlobalSepLine");
				// The grid defines four columns; a span of 5 still reaches the last one, so the
				// line runs the full width.
				Grid.SetColumnSpan(separator, 5);
				grid.Add(separator, 0, 2);

				root.View = grid;
				return root;
			}

			/// <summary>
			/// Returns the tablet value on tablets and the phone value otherwise, e.g. Idiom(75,
			/// 50) gives a row height of 75 on a tablet and 50 on a phone.
			/// </summary>
			private static double Idiom(double tablet, double phone)
			{
				return new OnIdiom<double> { Tablet = tablet, Phone = phone };
			}

			private static Binding CreateTapCommandBinding()
			{
				// The command lives on the page, not on the form item, so it is found by walking
				// up to the nearest StudentFormsTabPage; the form itself travels as the command
				// parameter.
				return new Binding("LVTapCommand", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(StudentFormsTabPage)));
			}

			private static Frame CreateDateFrame(string isVisiblePath, string backgroundColorPath, string datePath, string textVisiblePath)
			{
				var datePicker = new CustomDatePicker
				{
					Format = "MM/dd/yyyy",
					Margin = new Thickness(20, 0, 0, 0),
					HorizontalOptions = LayoutOptions.CenterAndExpand,
					VerticalOptions = LayoutOptions.FillAndExpand,
				};
				datePicker.SetValue(CustomDatePicker.CustomBorderProperty, "0");
				datePicker.SetValue(CustomDatePicker.NewStyleProperty, false);
				// The pickers accept edits only while the bound IsEditable is true.
				datePicker.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsEditable"));
				datePicker.SetBinding(DatePicker.DateProperty, new Binding(datePath));
				datePicker.SetDynamicResource(DatePicker.TextColorProperty, "Black");
				// The trigger compares against the string "False", so the bound value must render
				// as that text; when it matches, the date text is made transparent while the
				// picker keeps its size and place.
				datePicker.Triggers.Add(new DataTrigger(typeof(CustomDatePicker))
				{
					Binding = new Binding(textVisiblePath),
					Value = "False",
					Setters =
					{
						new Setter { Property = DatePicker.TextColorProperty, Value = Colors.Transparent },
					},
				});

				var frame = new Frame
				{
					HorizontalOptions = LayoutOptions.FillAndExpand,
					Content = new Grid
					{
						Margin = new Thickness(0, 0, 0, -2),
						HorizontalOptions = LayoutOptions.FillAndExpand,
						Children = { datePicker },
					},
				};
				frame.SetDynamicResource(VisualElement.StyleProperty, "FrameStyle");
				frame.SetBinding(VisualElement.IsVisibleProperty, new Binding(isVisiblePath));
				frame.SetBinding(VisualElement.BackgroundColorProperty, new Binding(backgroundColorPath));
				return frame;
			}
		}
	}
}
