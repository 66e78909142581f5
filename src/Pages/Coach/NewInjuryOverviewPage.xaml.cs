/*
 * Builds a code-behind injury overview view: the constructor fills the treatment list with rows
 * made by LoadTreatmentDataTemplate and sets starting values on the pickers. Treatment rows bind
 * to each treatment item, but their edit controls reach past the item to the list's own
 * BindingContext for the command and the sport-app flag. A separate static template lays out push
 * notification items. A pain slider handler moves a pill along a track and tints it along a
 * three-colour gradient through InterpolateColor.
 */
using CommunityToolkit.Maui.Views;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using RalriVio.LanguageResource;
using LorvaRel.Objects;
using RalriVio.Models;
using System.Collections.ObjectModel;
using System;

namespace RalriVio.Pages.Coach;

public partial class NewInjuryOverviewPage : ContentView
{
    private sealed partial class re
    {
        public re()
        {
        }
    }

	/// <summary>
	/// Runs once per realised list item, because it is passed as a DataTemplate factory, so every
	/// row gets fresh views. The grid has two fixed 30-unit rows for date and time plus ten Auto
	/// rows, giving rows 0 to 11, which is exactly the range the placements below use.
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
		for (int i = 0; i < 10; i++)
		{
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
		}
		grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
		grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
		grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
		grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

		// Resolves a localisation key by calling the markup extension directly with no service
		// provider, so the text is fixed when the row is built.
		object Translate(string key) => ((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);

		void Place(View view, int row, int column, int columnSpan)
		{
			Grid.SetRow(view, row);
			Grid.SetColumn(view, column);
			// The default span is already 1, so a span is only set when a view must stretch across
			// columns.
			if (columnSpan > 1)
			{
				Grid.SetColumnSpan(view, columnSpan);
			}
			grid.Children.Add(view);
		}

		TapGestureRecognizer CreateEditTap()
		{
			var tap = new TapGestureRecognizer();
			// The command is bound with TreatmentsListView as its source so it resolves on the
			// list's view model rather than the row item. The parameter has no source, so it takes
			// InjuryTreatmentId from the row's own item.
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
			// A null path leaves the header always visible; only the CurrentAssessment header at
			// row 2 uses this.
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
			// Each value shares its visibility path with the header above it, so a hidden section
			// drops both its header row and its value row together.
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
		// Date and time come from the same TreatmentDate property and differ only in format.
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
		// The escaped colon makes a literal colon instead of the culture's time separator, so
		// 14:05 shows as "02:05 PM" under en-US.
		timeValue.SetBinding(Label.TextProperty, new Binding("TreatmentDate", stringFormat: "{0:hh\\:mm tt}"));
		timeValue.TextColor = Colors.Black;
		Place(timeValue, 1, 1, 1);

		var modifyIcon = new Image
		{
			HeightRequest = 20,
			HorizontalOptions = LayoutOptions.Center
		};
		// The modify icon and label only show when the page view model reports IsSportApp. Each
		// one gets its own tap recognizer from CreateEditTap.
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
		// This value spans three columns, while the other value rows span all four.
		AddValue(11, 3, "ShowTreatmentAnatomicalSites", "SiteOfInjury");

		// The ListView template must produce a Cell, so the grid is wrapped in a ViewCell.
		var viewCell = new ViewCell
		{
			View = grid
		};
		return viewCell;
	}

    public NewInjuryOverviewPage()
    {
        // This has to run first because it creates TreatmentsListView, which the template factory
        // later uses as a binding source.
        InitializeComponent();
        // The treatment rows are built by LoadTreatmentDataTemplate.
        TreatmentsListView.ItemTemplate = new DataTemplate(LoadTreatmentDataTemplate);

        // Both pickers start on their first entry, and the date picker starts on today with the
        // time part cleared.
        InjuryTypePicker.SelectedIndex = 0;
        InjuryLocationPicker.SelectedIndex = 0;
        InjuryDatePicker.Date = DateTime.Now.Date;
    }

    public ObservableCollection<PushNotificationInfoModel> NotificationList { get; set; } = new ObservableCollection<PushNotificationInfoModel>();

    /// <summary>
    /// The static factory runs once, so every notification item shares this single template
    /// instance.
    /// </summary>
    public DataTemplate NotificationItemTemplate { get; } = CreateNotificationItemTemplate();

    private static DataTemplate CreateNotificationItemTemplate()
    {
        return new DataTemplate(() =>
        {
            var tapGesture = new TapGestureRecognizer();
            // The "." path passes the whole notification item as the tap parameter.
            tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");

            var iconLabel = new Label();
            iconLabel.SetBinding(Label.TextProperty, nameof(PushNotificationInfoModel.MessageIcon));

            var sentIndicator = new BoxView();
            sentIndicator.SetBinding(VisualElement.IsVisibleProperty, nameof(PushNotificationInfoModel.IsSent));

            var createdByEntry = new Entry();
            // The TwoWay bindings on the entry, date picker and editor write user edits straight
            // back into the bound item.
            createdByEntry.SetBinding(Entry.TextProperty, nameof(PushNotificationInfoModel.CreatedByUser), BindingMode.TwoWay);

            var createdDatePicker = new DatePicker();
            createdDatePicker.SetBinding(DatePicker.DateProperty, nameof(PushNotificationInfoModel.createdDate), BindingMode.TwoWay);

            var createdTimeLabel = new Label();
            // The "t" format shows only the short time of createdDate, next to the date picker
            // bound to the same property.
            createdTimeLabel.SetBinding(Label.TextProperty, nameof(PushNotificationInfoModel.createdDate), BindingMode.TwoWay, stringFormat: "{0:t}");

            var detailsEditor = new Editor();
            detailsEditor.SetBinding(Editor.TextProperty, nameof(PushNotificationInfoModel.Details), BindingMode.TwoWay);

            var layout = new VerticalStackLayout
            {
                Children =
                {
                    iconLabel,
                    sentIndicator,
                    createdByEntry,
                    createdDatePicker,
                    createdTimeLabel,
                    detailsEditor
                }
            };
            layout.GestureRecognizers.Add(tapGesture);

            return layout;
        });
    }

    /// <summary>
    /// Treats the slider value as a percentage from 0 to 100. For example, with a layout width of
    /// 300 and a pill WidthRequest of 28, maxX = 300 - 28 - 14 = 258. A value of 50 then gives x =
    /// 0.5 * 258 + 14 = 143, and a value of 100 gives x = 272.
    /// </summary>
    private void OnPainLevelSliderValueChanged(object sender, ValueChangedEventArgs e)
    {
        //take in the value of the slider/
        double value = e.NewValue;

        //default padding to add to the slider/
        double horizontalPadding = 14;

        //pillwidth + the horizontal padding depending on the value for 100%  slider value,this will place the indicator on the far right.
        double maxX = PainIndicatorLayout.Width - PainIndicator.WidthRequest - horizontalPadding;

        //the horizontal padding depending on the slider, at 0% the x will just be 14. 
        //0% = padding,so the pill is just showing half on the rectangle.
        double x = ((value / 100) * maxX) + horizontalPadding;

        //displays the x and y axis of the pill that can slide.
        PainIndicator.TranslationX = x;
        // Centres the pill vertically in its layout.
        PainIndicator.TranslationY = (PainIndicatorLayout.Height / 2) - (PainIndicator.HeightRequest / 2);

        // gradient colours the pill moves through.
        Color rectangleLayoutStartColour = Color.FromArgb("#40f57a");
        Color rectangleLayoutMiddleColour = Color.FromArgb("#fc973e");
        Color rectangleLayoutEndColour = Color.FromArgb("#de2328");

        Color currentColor;
        // A value of exactly 50 takes this branch with t = 1, giving the middle colour itself. A
        // value of 25 gives t = 0.5, halfway between the start and middle colours.
        if (value <= 50)
        {
            // start from the value being 0 then interpolate the value and return the new pillColor value/
            double gradientLowerPoint = 0;
            double gradientUpperPoint = 50;

            //straight change to be used to change to decimal value
            double straightChange = value - gradientLowerPoint;
            double totalSpan = gradientUpperPoint - gradientLowerPoint;
            double changeDecimal = straightChange / totalSpan;

            currentColor = InterpolateColor(rectangleLayoutStartColour, rectangleLayoutMiddleColour, changeDecimal);
        }
        else
        {
            // The upper half is rescaled to its own 0 to 1 range, so a value of 75 gives t = (75 -
            // 50) / 50 = 0.5 between the middle and end colours.
            double gradientLowerPoint = 50;
            double gradientUpperPoint = 100;

            double straightChange = value - gradientLowerPoint;
            double totalSpan = gradientUpperPoint - gradientLowerPoint;
            double changeDecimal = straightChange / totalSpan;

            currentColor = InterpolateColor(rectangleLayoutMiddleColour, rectangleLayoutEndColour, changeDecimal);
        }

        PainIndicator.BackgroundColor = currentColor;
    }

    /// <summary>
    /// Blends each channel linearly, so t = 0 returns the start colour and t = 1 returns the end
    /// colour. For example, a channel going from 0.2 to 0.8 at t = 0.5 becomes 0.5. Alpha is not
    /// carried over; FromRgb builds the colour from the three channels only.
    /// </summary>
    private Color InterpolateColor(Color startColor, Color endColor, double t)
    {
        //get the initial colour and the final colour and then the required amount of colours to go from one to another
        double r = startColor.Red + ((endColor.Red - startColor.Red) * t);
        double g = startColor.Green + ((endColor.Green - startColor.Green) * t);
        double b = startColor.Blue + ((endColor.Blue - startColor.Blue) * t);

        return Color.FromRgb(r, g, b);
    }
}
