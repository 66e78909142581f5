using CommunityToolkit.Maui.Behaviors;
using FFImageLoading.Maui;
using Microsoft.AppCenter.Crashes;
using RalriVio.ViewModels;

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

namespace RalriVio.Pages.Coach;

public partial class StudentFormsTabPage : ContentView
{
	public StudentFormsTabPage()
	{
		InitializeComponent();
	}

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
				new Setter { Property = Layout.PaddingProperty, Value = new Thickness(0) },
				new Setter { Property = View.MarginProperty, Value = new Thickness(0) },
			}
		};

		var sectionStyle = new Style(typeof(StackLayout))
		{
			Setters =
			{
				new Setter { Property = StackLayout.SpacingProperty, Value = 0d },
				new Setter { Property = Layout.PaddingProperty, Value = new Thickness(15, 0, 15, 0) },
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
				new Setter { Property = Layout.PaddingProperty, Value = new Thickness(15, 5, 0, 20) },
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
				new Setter { Property = Frame.CornerRadiusProperty, Value = 10f },
				new Setter { Property = VisualElement.HeightRequestProperty, Value = ByIdiom(35, 45) },
				new Setter { Property = Frame.PaddingProperty, Value = new Thickness(0) },
				new Setter { Property = Frame.BorderColorProperty, Value = Colors.LightGray },
				new Setter { Property = Frame.HasShadowProperty, Value = false },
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
	/// Matches the literal "Done", not a translated word, so the header switches modes only while
	/// EditFormText holds exactly that string.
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
	/// Converts the idiom pair to a plain double through OnIdiom's implicit conversion, so the
	/// value is fixed once, at build time. Any idiom other than phone or tablet gets the default of
	/// 0, which would collapse heights and font sizes.
	/// </summary>
	private static double ByIdiom(double phone, double tablet)
	{
		return new OnIdiom<double> { Phone = phone, Tablet = tablet };
	}

	private static object AppResource(string key)
	{
		// Throws if the key is absent from the application resources.
		return Application.Current.Resources[key];
	}

	private static object Translate(string key)
	{
		return ((Microsoft.Maui.Controls.Xaml.IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
	}
}
