/*
 * Builds a coach-facing tab in code that lists a student's required and alternate forms, each
 * under a collapsible section header, with an edit/approval bar on top. InitializeComponent first
 * fills the view's Resources with styles, then builds the bar, two headers and two ListViews,
 * registers the named views and sets Content. Everything else runs through bindings to the
 * BindingContext: visibility flags, arrow rotations, list sources, and the commands
 * EditFormCommand, CancelCommand, SectionShowHideCommand and LVTapCommand. Rows come from two
 * nested template classes that build the same grid but find the page's tap command and resources
 * in different ways.
 */
using CommunityToolkit.Maui.Behaviors;
using FFImageLoading.Maui;
using Microsoft.AppCenter.Crashes;

using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.Extensions.Configuration;
using LorvaRel.Objects;
using System.Linq.Expressions;
using System.Net.Http;
using System.Web;
using Microsoft.Maui.Controls.PlatformConfiguration;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Maui.Graphics;
using System.Net.Http.Headers;
using RalriVio.LanguageResource;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using RalriVio.Controls;
using Microsoft.Maui.Controls.Internals;
using CheckBox = Microsoft.Maui.Controls.CheckBox;

namespace RalriVio.Pages.Coach;

public partial class StudentFormsTabPage : ContentView
{
	// The named views (as XAML's x:Name would give them).
	private StudentFormsTabPage Root;
	private ScrollView MainScrollView;
	private StackLayout MainLayout;

	public StudentFormsTabPage()
	{
		InitializeComponent();
	}

	/// <summary>
	/// Styles go into Resources before any row exists because the row templates read
	/// "FormTitleLabel" and "FrameStyle" from this dictionary. The Grid and CustomDatePicker styles
	/// have no key, so they apply implicitly. The bar collapses to height 0 when IsEditFormVisible
	/// is false, and tapping it or its label sends EditFormCommand with the current EditFormText.
	/// Each section header sends SectionShowHideCommand with the literal "REQUIRED FORMS" or
	/// "ALTERNATE FORMS". "Root" is registered here, before any row is built, because
	/// AlternateFormsTemplate looks the page up by that name.
	/// </summary>
	private void InitializeComponent()
	{
		var gridStyle = new Style(typeof(Grid))
		{
			Setters =
			{
				new Setter { Property = Grid.RowSpacingProperty, Value = 0d },
				new Setter { Property = Grid.ColumnSpacingProperty, Value = 0d },
				new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand },
				new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.FillAndExpand },
				new Setter { Property = Microsoft.Maui.Controls.Layout.PaddingProperty, Value = new Thickness(0) },
				new Setter { Property = View.MarginProperty, Value = new Thickness(0) },
			}
		};

		var sectionStyle = new Style(typeof(StackLayout))
		{
			Setters =
			{
				new Setter { Property = StackLayout.SpacingProperty, Value = 0d },
				new Setter { Property = Microsoft.Maui.Controls.Layout.PaddingProperty, Value = new Thickness(15, 0, 15, 0) },
				new Setter { Property = VisualElement.BackgroundColorProperty, Value = Colors.LightGray },
				new Setter { Property = VisualElement.HeightRequestProperty, Value = ByIdiom(40, 50) },
				new Setter { Property = StackLayout.OrientationProperty, Value = StackOrientation.Horizontal },
			}
		};

		var sectionLabelStyle = new Style(typeof(Label))
		{
			Setters =
			{
				new Setter { Property = Label.FontSizeProperty, Value = ByIdiom(12, 18) },
				new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold },
				new Setter { Property = Label.TextColorProperty, Value = Colors.Black },
				new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Start },
				new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.FillAndExpand },
				new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center },
			}
		};

		var sectionArrowStyle = new Style(typeof(Image))
		{
			Setters =
			{
				new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.EndAndExpand },
				new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.CenterAndExpand },
				new Setter { Property = VisualElement.HeightRequestProperty, Value = ByIdiom(20, 25) },
			}
		};

		var formsWrapperStyle = new Style(typeof(StackLayout))
		{
			Setters =
			{
				new Setter { Property = Microsoft.Maui.Controls.Layout.PaddingProperty, Value = new Thickness(15, 5, 0, 20) },
				new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Start },
				new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Fill },
			}
		};

		var formTitleLabelStyle = new Style(typeof(Label))
		{
			Setters =
			{
				new Setter { Property = Label.TextColorProperty, Value = new Microsoft.Maui.Controls.Internals.DynamicResource("textColor3") },
				new Setter { Property = Label.FontSizeProperty, Value = ByIdiom(14, 22) },
				new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold },
			}
		};

		var formDateLabelStyle = new Style(typeof(Label))
		{
			Setters =
			{
				new Setter { Property = Label.TextColorProperty, Value = Color.FromArgb("#000000") },
				new Setter { Property = Label.FontSizeProperty, Value = 12d },
			}
		};

		var frameStyle = new Style(typeof(Frame))
		{
			Setters =
			{
				new Setter { Property = Microsoft.Maui.Controls.Frame.CornerRadiusProperty, Value = 10f },
				new Setter { Property = VisualElement.HeightRequestProperty, Value = ByIdiom(35, 45) },
				new Setter { Property = Microsoft.Maui.Controls.Frame.PaddingProperty, Value = new Thickness(0) },
				new Setter { Property = Microsoft.Maui.Controls.Frame.BorderColorProperty, Value = Colors.LightGray },
				new Setter { Property = Microsoft.Maui.Controls.Frame.HasShadowProperty, Value = false },
			}
		};

		var datePickerStyle = new Style(typeof(CustomDatePicker))
		{
			Setters =
			{
				new Setter { Property = DatePicker.FontSizeProperty, Value = ByIdiom(12, 18) },
				new Setter { Property = CustomDatePicker.CustomFontSizeProperty, Value = ByIdiom(12, 18) },
				new Setter { Property = VisualElement.WidthRequestProperty, Value = ByIdiom(100, 125) },
			}
		};

		var resources = new ResourceDictionary();
		resources.Add(gridStyle);
		resources.Add("IOSection", sectionStyle);
		resources.Add("IOSectionLabel", sectionLabelStyle);
		resources.Add("IOSectionArrow", sectionArrowStyle);
		resources.Add("FormsWrapper", formsWrapperStyle);
		resources.Add("FormTitleLabel", formTitleLabelStyle);
		resources.Add("FormDatelabel", formDateLabelStyle);
		resources.Add("FrameStyle", frameStyle);
		resources.Add(datePickerStyle);
		Resources = resources;

		var mainLayout = new StackLayout { Spacing = 1 };
		mainLayout.SetValue(VisualElement.StyleProperty, AppResource("MasterBackground"));

		// Edit / approval header
		var editFormBar = new StackLayout
		{
			Orientation = StackOrientation.Horizontal,
			Margin = new Thickness(10),
			Spacing = 6,
			HeightRequest = ByIdiom(20, 40),
			HorizontalOptions = LayoutOptions.FillAndExpand,
		};
		editFormBar.Triggers.Add(new DataTrigger(typeof(StackLayout))
		{
			Binding = new Binding("IsEditFormVisible"),
			Value = "False",
			Setters =
			{
				new Setter { Property = VisualElement.HeightRequestProperty, Value = 0d },
				new Setter { Property = View.MarginProperty, Value = new Thickness(0) },
			}
		});
		var editFormBarTap = new TapGestureRecognizer();
		editFormBarTap.SetBinding(TapGestureRecognizer.CommandProperty, "EditFormCommand");
		editFormBarTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "EditFormText");
		editFormBar.GestureRecognizers.Add(editFormBarTap);

		var cancelLabel = new Label
		{
			Style = sectionLabelStyle,
			FontSize = ByIdiom(14, 20),
			IsVisible = false,
			HorizontalOptions = LayoutOptions.StartAndExpand,
		};
		cancelLabel.SetValue(Label.TextColorProperty, AppResource("Gray"));
		cancelLabel.SetValue(Label.TextProperty, Translate("Cancel"));
		cancelLabel.Triggers.Add(EditFormDoneTrigger(typeof(Label), true));
		var cancelTap = new TapGestureRecognizer();
		cancelTap.SetBinding(TapGestureRecognizer.CommandProperty, "CancelCommand");
		cancelLabel.GestureRecognizers.Add(cancelTap);
		editFormBar.Children.Add(cancelLabel);

		var approvalLabel = new Label
		{
			Style = sectionLabelStyle,
			FontSize = ByIdiom(16, 22),
			IsVisible = false,
			Margin = new Thickness(10, 0, 0, 0),
			HorizontalOptions = LayoutOptions.Center,
		};
		approvalLabel.SetValue(Label.TextProperty, Translate("FormsApproval"));
		approvalLabel.Triggers.Add(EditFormDoneTrigger(typeof(Label), true));
		editFormBar.Children.Add(approvalLabel);

		var editFormLabel = new Label
		{
			Style = sectionLabelStyle,
			HorizontalOptions = LayoutOptions.EndAndExpand,
			FontSize = ByIdiom(14, 20),
		};
		editFormLabel.SetBinding(VisualElement.IsVisibleProperty, "IsEditFormVisible");
		editFormLabel.SetValue(Label.TextColorProperty, AppResource("Gray"));
		editFormLabel.SetBinding(Label.TextProperty, "EditFormText");
		var editFormLabelTap = new TapGestureRecognizer();
		editFormLabelTap.SetBinding(TapGestureRecognizer.CommandProperty, "EditFormCommand");
		editFormLabelTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "EditFormText");
		editFormLabel.GestureRecognizers.Add(editFormLabelTap);
		editFormBar.Children.Add(editFormLabel);

		var gearImage = new Image
		{
			HorizontalOptions = LayoutOptions.End,
			Source = ImageSource.FromFile("setting_gear.png"),
			HeightRequest = ByIdiom(15, 25),
			WidthRequest = ByIdiom(15, 25),
			Style = sectionArrowStyle,
		};
		gearImage.SetBinding(VisualElement.IsVisibleProperty, "IsEditFormVisible");
		gearImage.SetBinding(VisualElement.RotationProperty, "RequiredFormsArrowRotation");
		gearImage.Behaviors.Add(new IconTintColorBehavior { TintColor = Colors.Gray });
		gearImage.Triggers.Add(EditFormDoneTrigger(typeof(Image), false));
		editFormBar.Children.Add(gearImage);

		mainLayout.Children.Add(editFormBar);

		// Required forms
		mainLayout.Children.Add(CreateSectionHeader("REQUIRED FORMS", "RequiredFormsCapitalLetters", "RequiredFormsArrowRotation"));
		mainLayout.Children.Add(CreateFormsWrapper("RequiredFormsVisible", "RequiredFormsList",
			new DataTemplate(new RequiredFormsTemplate { root = this }.LoadDataTemplate)));

		// Alternate forms
		mainLayout.Children.Add(CreateSectionHeader("ALTERNATE FORMS", "AlternateFormsCapitalLetters", "AlternateFormsArrowRotation"));
		mainLayout.Children.Add(CreateFormsWrapper("AlternateFormsVisible", "NonRequiredFormsList",
			new DataTemplate(new AlternateFormsTemplate { root = this }.LoadDataTemplate)));

		var mainScrollView = new ScrollView { Content = mainLayout };

		var nameScope = Microsoft.Maui.Controls.Internals.NameScope.GetNameScope(this) ?? new Microsoft.Maui.Controls.Internals.NameScope();
		Microsoft.Maui.Controls.Internals.NameScope.SetNameScope(this, nameScope);
		nameScope.RegisterName("Root", this);
		nameScope.RegisterName("MainScrollView", mainScrollView);
		nameScope.RegisterName("MainLayout", mainLayout);

		Root = this;
		MainScrollView = mainScrollView;
		MainLayout = mainLayout;

		Content = mainScrollView;

		StackLayout CreateSectionHeader(string sectionName, string titleKey, string rotationPath)
		{
			var header = new StackLayout { Style = sectionStyle };
			var headerTap = new TapGestureRecognizer { CommandParameter = sectionName };
			headerTap.SetBinding(TapGestureRecognizer.CommandProperty, "SectionShowHideCommand");
			header.GestureRecognizers.Add(headerTap);

			var title = new Label { Style = sectionLabelStyle };
			title.SetValue(Label.TextProperty, Translate(titleKey));
			header.Children.Add(title);

			var arrow = new Image
			{
				Source = ImageSource.FromFile("black_arrow.png"),
				Style = sectionArrowStyle,
			};
			arrow.SetBinding(VisualElement.RotationProperty, rotationPath);
			header.Children.Add(arrow);

			return header;
		}

		StackLayout CreateFormsWrapper(string visiblePath, string itemsPath, DataTemplate itemTemplate)
		{
			var wrapper = new StackLayout { Style = formsWrapperStyle };
			wrapper.SetBinding(VisualElement.IsVisibleProperty, visiblePath);

			var list = new ListView
			{
				HorizontalOptions = LayoutOptions.Fill,
				RowHeight = (int)ByIdiom(100, 125),
				SelectionMode = ListViewSelectionMode.None,
				SeparatorVisibility = SeparatorVisibility.None,
				ItemTemplate = itemTemplate,
			};
			list.SetBinding(ListView.ItemsSourceProperty, itemsPath);
			wrapper.Children.Add(list);

			return wrapper;
		}
	}

	/// <summary>
	/// Shared by the Cancel label, the approval label and the gear. When EditFormText equals
	/// "Done", the target's IsVisible becomes isVisible, so Cancel and approval appear (true) and
	/// the gear hides (false). For any other text the trigger lifts and each element falls back to
	/// its own value: false for the two labels, and the IsEditFormVisible binding for the gear.
	/// </summary>
	private static DataTrigger EditFormDoneTrigger(Type targetType, bool isVisible)
	{
		return new DataTrigger(targetType)
		{
			Binding = new Binding("EditFormText"),
			Value = "Done",
			Setters =
			{
				new Setter { Property = VisualElement.IsVisibleProperty, Value = isVisible },
			}
		};
	}

	/// <summary>
	/// Takes the phone value first and the tablet value second, and the implicit OnIdiom conversion
	/// picks the running device's idiom. For example, ByIdiom(12, 18) gives 12 on a phone and 18 on
	/// a tablet.
	/// </summary>
	private static double ByIdiom(double phone, double tablet)
	{
		return new OnIdiom<double> { Phone = phone, Tablet = tablet };
	}

	/// <summary>
	/// Reads the application dictionary once, so later changes to that resource do not reach the
	/// element that received it. The ResourceDictionary indexer throws if the key is absent.
	/// </summary>
	private static object AppResource(string key)
	{
		return Application.Current.Resources[key];
	}

	/// <summary>
	/// Uses the TranslateExtension outside XAML by calling ProvideValue directly with no service
	/// provider. The returned object is assigned as-is through SetValue.
	/// </summary>
	private static object Translate(string key)
	{
		return ((Microsoft.Maui.Controls.Xaml.IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
	}

		private sealed partial class RequiredFormsTemplate
		{
			// The page, whose BindingContext holds the rows' tap command.
			internal StudentFormsTabPage root;

			/// <summary>
			/// Called by the DataTemplate for each row and bound to that row's form item. It builds
			/// a ViewCell whose grid has three rows: the status image, title and checkbox; the
			/// "Date:" label with the from and to date frames; and a separator. Styles are attached
			/// with SetDynamicResource, so they resolve through the page's and the app's resources
			/// and follow later changes.
			/// </summary>
			internal object LoadDataTemplate()
			{
				var root = new ViewCell();
				// Idiom takes the tablet value first, so this gives 75 on a tablet and 50 on a
				// phone.
				root.Height = Idiom(75, 50);

				// The local spacing values override the implicit Grid style's zero spacing. On a
				// phone the columns are 50, star, star and 20. For example, a 350-wide row loses
				// 50 + 20 + 3 gaps × 5 = 85, leaving 265 to split as 132.5 per star column.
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

				// The row tap and the checkbox-host tap below fire the same command with the same
				// item, so the page's handler cannot tell them apart.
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
				// The binding converts the bound string into an ImageSource.
				image.SetBinding(Image.SourceProperty, new Binding("FormValueStringDisplay"));
				grid.Add(image, 0, 0);

				var titleLabel = new Label
				{
					HorizontalOptions = LayoutOptions.Start,
					VerticalOptions = LayoutOptions.Center,
				};
				titleLabel.SetDynamicResource(VisualElement.StyleProperty, "FormTitleLabel");
				titleLabel.SetBinding(Label.TextProperty, new Binding("FormName"));
				// The title spans columns 1 and 2, so it shares column 2 with the checkbox host,
				// which is aligned to the end.
				Grid.SetColumnSpan(titleLabel, 2);
				grid.Add(titleLabel, 1, 0);

				var checkBox = new CheckBox();
				// CheckBox.IsChecked binds two-way by default, so checking the box writes Active
				// on the form item.
				checkBox.SetBinding(CheckBox.IsCheckedProperty, new Binding("Active"));
				checkBox.SetDynamicResource(CheckBox.ColorProperty, "CheckBoxColor");

				var checkBoxHost = new ContentView
				{
					HorizontalOptions = LayoutOptions.End,
					Margin = new Thickness(10, 0, 20, 0),
					Content = checkBox,
				};
				checkBoxHost.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsCheckboxVisible"));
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
				// The style supplies the rest of the look. The FontSize, margin and alignment set
				// above are local values and win over its setters.
				dateLabel.SetDynamicResource(VisualElement.StyleProperty, "labelBlackStyle_Phone");
				grid.Add(dateLabel, 0, 1);

				// The start frame takes column 1 and the end frame column 2. Each frame is shown
				// only while its HasDateStart or HasDateEnd flag is true.
				var fromFrame = CreateDateFrame("HasDateStart", "DatePickerBGCForFrom", "FromDateTimeForDatePicker", "IsVisibleDatePickerForFrom");
				grid.Add(fromFrame, 1, 1);

				var toFrame = CreateDateFrame("HasDateEnd", "DatePickerBGCForTo", "ToDateTimeForDatePicker", "IsVisibleDatePickerForTo");
				grid.Add(toFrame, 2, 1);

				var separator = new BoxView();
				separator.SetDynamicResource(VisualElement.StyleProperty, "GlobalSepLine");
				Grid.SetColumnSpan(separator, 5);
				grid.Add(separator, 0, 2);

				root.View = grid;
				return root;
			}

			/// <summary>
			/// The argument order is the reverse of the page's ByIdiom: tablet first, then phone.
			/// For example, Idiom(80, 50) gives 80 on a tablet and 50 on a phone.
			/// </summary>
			private static double Idiom(double tablet, double phone)
			{
				return new OnIdiom<double> { Tablet = tablet, Phone = phone };
			}

			private static Binding CreateTapCommandBinding()
			{
				// The command lives on the page's BindingContext, not on the form item, so it is
				// found by walking up to the nearest StudentFormsTabPage; the form itself travels as
				// the command parameter.
				return new Binding("BindingContext.LVTapCommand", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(StudentFormsTabPage)));
			}

			/// <summary>
			/// isVisiblePath hides the whole frame, and backgroundColorPath colours it. datePath
			/// feeds the picker's Date, which DatePicker binds two-way by default. textVisiblePath
			/// only blanks the text, so the frame keeps its background and the picker keeps its
			/// date. The picker is enabled only while the item's IsEditable is true.
			/// </summary>
			private static Frame CreateDateFrame(string isVisiblePath, string backgroundColorPath, string datePath, string textVisiblePath)
			{
				// The format is fixed to month/day/year, whatever the device culture is.
				var datePicker = new CustomDatePicker
				{
					Format = "MM/dd/yyyy",
					Margin = new Thickness(20, 0, 0, 0),
					HorizontalOptions = LayoutOptions.CenterAndExpand,
					VerticalOptions = LayoutOptions.FillAndExpand,
				};
				datePicker.SetValue(CustomDatePicker.CustomBorderProperty, "0");
				datePicker.SetValue(CustomDatePicker.NewStyleProperty, false);
				datePicker.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsEditable"));
				datePicker.SetBinding(DatePicker.DateProperty, new Binding(datePath));
				datePicker.SetDynamicResource(DatePicker.TextColorProperty, "Black");
				// When the item's flag is false, the date text turns transparent instead of being
				// removed, so the frame keeps its size.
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
				// "FrameStyle" resolves from the page's Resources once the cell is in the page's
				// tree. It gives a fixed height of 35 on a phone and 45 on a tablet, a corner
				// radius of 10, and no shadow.
				frame.SetDynamicResource(VisualElement.StyleProperty, "FrameStyle");
				frame.SetBinding(VisualElement.IsVisibleProperty, new Binding(isVisiblePath));
				frame.SetBinding(VisualElement.BackgroundColorProperty, new Binding(backgroundColorPath));
				return frame;
			}
		}

        private sealed partial class AlternateFormsTemplate {
            // The page that names "Root" and holds the styles the rows use.
            internal StudentFormsTabPage root;

            
            /// <summary>
            /// Builds the same cell as RequiredFormsTemplate, with the same sizes per idiom. Styles
            /// and colours are copied once through Resource, so later resource changes do not reach
            /// these rows. The tap command comes from the object registered as "Root".
            /// </summary>
            internal object LoadDataTemplate() {
                // The array holds one scope, the page's, so the loop runs once. It returns
                // whatever was registered as "Root", which InitializeComponent sets to the page
                // itself, and returns null if that name is absent.
                object FindRoot() {
                    foreach (INameScope scope in new INameScope[] { NameScope.GetNameScope(this.root) }) {
                        object found = scope?.FindByName("Root");
                        if (found != null)
                            return found;
                    }
                    return null;
                }

                // Checks only the page's own Resources, then the application's, and returns null
                // if neither has the key. For example, "FrameStyle" comes from the page, while
                // "GlobalSepLine" is not among the page's keys and so can only come from the
                // application.
                object Resource(string key) {
                    foreach (object parent in new object[] { this.root }) {
                        if (parent is VisualElement element && element.Resources.TryGetValue(key, out object value))
                            return value;
                    }
                    if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out object appValue))
                        return appValue;
                    return null;
                }

                // The frame places itself in row 1 at the given column. Column 1 gets the start
                // date and column 2 the end date, matching CreateDateFrame's layout.
                Frame DateFrame(int column, string hasDatePath, string backgroundPath, string datePath, string visiblePath) {
                    Frame frame = new Frame {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                    };
                    Grid.SetRow(frame, 1);
                    Grid.SetColumn(frame, column);
                    frame.SetValue(VisualElement.StyleProperty, Resource("FrameStyle"));
                    frame.SetBinding(VisualElement.IsVisibleProperty, hasDatePath);
                    frame.SetBinding(VisualElement.BackgroundColorProperty, backgroundPath);

                    Grid pickerGrid = new Grid {
                        Margin = new Thickness(0, 0, 0, -2),
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                    };

                    CustomDatePicker picker = new CustomDatePicker {
                        Format = "MM/dd/yyyy",
                        Margin = new Thickness(20, 0, 0, 0),
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                    };
                    picker.SetValue(CustomDatePicker.CustomBorderProperty, "0");
                    picker.SetValue(CustomDatePicker.NewStyleProperty, false);
                    picker.SetBinding(VisualElement.IsEnabledProperty, "IsEditable");
                    picker.SetBinding(DatePicker.DateProperty, datePath);
                    // The colour is copied once from the resources rather than tracked.
                    picker.SetValue(DatePicker.TextColorProperty, Resource("Black"));

                    DataTrigger hideText = new DataTrigger(typeof(CustomDatePicker)) {
                        Binding = new Binding(visiblePath),
                        Value = "False",
                    };
                    hideText.Setters.Add(new Setter { Property = DatePicker.TextColorProperty, Value = Colors.Transparent });
                    picker.Triggers.Add(hideText);

                    pickerGrid.Children.Add(picker);
                    frame.Content = pickerGrid;
                    return frame;
                }

                // Resolved once per built row and used as the fixed Source for both tap bindings
                // below.
                object root = FindRoot();

                ViewCell cell = new ViewCell();
                // This gives 50 on a phone and 75 on a tablet, the same as the required rows.
                cell.Height = new OnIdiom<double> { Phone = 50, Tablet = 75 };

                Grid grid = new Grid {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    ColumnSpacing = new OnIdiom<double> { Phone = 5, Tablet = 10 },
                    RowSpacing = 10,
                };
                // The doubles convert to absolute GridLength values: rows of 30/35/10 on a phone
                // and 40/45/10 on a tablet.
                grid.RowDefinitions.Add(new RowDefinition { Height = new OnIdiom<GridLength> { Phone = 30d, Tablet = 40d } });
                grid.RowDefinitions.Add(new RowDefinition { Height = new OnIdiom<GridLength> { Phone = 35d, Tablet = 45d } });
                grid.RowDefinitions.Add(new RowDefinition { Height = new OnIdiom<GridLength> { Phone = 10d, Tablet = 10d } });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new OnIdiom<GridLength> { Phone = 50d, Tablet = 80d } });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20) });

                TapGestureRecognizer rowTap = new TapGestureRecognizer();
                // The command comes from the BindingContext of the page found as "Root", not from the item. The
                // parameter "." is the form item, so the page knows which form was tapped.
                rowTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.LVTapCommand", source: root));
                rowTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                grid.GestureRecognizers.Add(rowTap);

                Image statusImage = new Image {
                    HeightRequest = new OnIdiom<double> { Phone = 30, Tablet = 40 },
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                };
                Grid.SetRow(statusImage, 0);
                Grid.SetColumn(statusImage, 0);
                statusImage.SetBinding(Image.SourceProperty, "FormValueStringDisplay");
                grid.Children.Add(statusImage);

                Label titleLabel = new Label {
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center,
                };
                Grid.SetRow(titleLabel, 0);
                Grid.SetColumn(titleLabel, 1);
                Grid.SetColumnSpan(titleLabel, 2);
                titleLabel.SetValue(VisualElement.StyleProperty, Resource("FormTitleLabel"));
                titleLabel.SetBinding(Label.TextProperty, "FormName");
                grid.Children.Add(titleLabel);

                ContentView checkBoxHolder = new ContentView {
                    HorizontalOptions = LayoutOptions.End,
                    Margin = new Thickness(10, 0, 20, 0),
                };
                Grid.SetRow(checkBoxHolder, 0);
                Grid.SetColumn(checkBoxHolder, 2);
                // The checkbox host is hidden whenever the item's IsCheckboxVisible is false, and
                // its tap is hidden with it.
                checkBoxHolder.SetBinding(VisualElement.IsVisibleProperty, "IsCheckboxVisible");

                TapGestureRecognizer checkBoxTap = new TapGestureRecognizer();
                checkBoxTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.LVTapCommand", source: root));
                checkBoxTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                checkBoxHolder.GestureRecognizers.Add(checkBoxTap);

                CheckBox activeCheckBox = new CheckBox();
                // IsChecked binds two-way by default, so checking the box writes Active back on
                // the item.
                activeCheckBox.SetBinding(CheckBox.IsCheckedProperty, "Active");
                activeCheckBox.SetValue(CheckBox.ColorProperty, Resource("CheckBoxColor"));
                checkBoxHolder.Content = activeCheckBox;
                grid.Children.Add(checkBoxHolder);

                Label dateLabel = new Label {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    Margin = new Thickness(10, 0, 10, 5),
                };
                Grid.SetRow(dateLabel, 1);
                Grid.SetColumn(dateLabel, 0);
                // The local FontSize, text alignment and margin set here override this style's
                // setters.
                dateLabel.SetValue(VisualElement.StyleProperty, Resource("labelBlackStyle_Phone"));
                dateLabel.Text = "Date:";
                dateLabel.FontSize = new OnIdiom<double> { Phone = 12, Tablet = 18 };
                dateLabel.VerticalTextAlignment = TextAlignment.Center;
                grid.Children.Add(dateLabel);

                // These two frames correspond to RequiredFormsTemplate's fromFrame and toFrame,
                // using the same item paths.
                grid.Children.Add(DateFrame(1, "HasDateStart", "DatePickerBGCForFrom", "FromDateTimeForDatePicker", "IsVisibleDatePickerForFrom"));
                grid.Children.Add(DateFrame(2, "HasDateEnd", "DatePickerBGCForTo", "ToDateTimeForDatePicker", "IsVisibleDatePickerForTo"));

                BoxView separator = new BoxView();
                Grid.SetRow(separator, 2);
                Grid.SetColumn(separator, 0);
                Grid.SetColumnSpan(separator, 5);
                separator.SetValue(VisualElement.StyleProperty, Resource("GlobalSepLine"));
                grid.Children.Add(separator);

                cell.View = grid;
                return cell;
            }
        }
}
