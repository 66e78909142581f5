/*
 * Builds in code the row template for AlertList, turning each alert into a grid with a selection
 * checkbox, bold title, two-line details, date, new icon and separator. Item properties bind to
 * the alert itself. Checkbox column width, checkbox visibility and the tap command bind to the
 * page's BindingContext instead, which must supply VisibilityCheckBoxColumn,
 * VisibilityEditCheckBox and SelectedAlert. Styles are resolved through FindStyle.
 */
using RalriVio.Models;
using System.Runtime.CompilerServices;

namespace RalriVio.Pages.Parent;

public partial class AlertPage : ContentPage
{
	public AlertPage()
	{
		InitializeComponent();
		// Set after InitializeComponent because the template refers to AlertList and
		// AlertPageName, which exist only once the XAML has loaded.
		AlertList.ItemTemplate = CreateAlertItemTemplate();
	}

	private DataTemplate CreateAlertItemTemplate()
	{
		// The factory runs for each row the list creates, so every row gets its own grid, controls
		// and bindings.
		return new DataTemplate(() =>
		{
			var grid = new Grid
			{
				Padding = new Thickness(0),
				ColumnSpacing = 0,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				RowSpacing = 0,
				VerticalOptions = LayoutOptions.FillAndExpand
			};
			// Rows 0 and 1 are 40 units each, holding the title line and the details line.
			grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
			grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
			grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });

			var checkBoxColumn = new ColumnDefinition();
			// Uses AlertPageName as the source so the path resolves against the page's context
			// rather than the alert item bound to the row.
			checkBoxColumn.SetBinding(ColumnDefinition.WidthProperty, new Binding("BindingContext.VisibilityCheckBoxColumn", source: AlertPageName));
			grid.ColumnDefinitions.Add(checkBoxColumn);
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(140) });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });

			var tapGesture = new TapGestureRecognizer();
			// The command comes from AlertList's context, while the parameter "." passes the
			// tapped alert item itself.
			tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.SelectedAlert", source: AlertList));
			tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
			grid.GestureRecognizers.Add(tapGesture);

			var selectCheckBox = new CheckBox
			{
				HeightRequest = 20,
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center,
				WidthRequest = 20
			};
			Grid.SetRow(selectCheckBox, 0);
			Grid.SetColumn(selectCheckBox, 0);
			// Spanning both text rows centres the checkbox vertically across the whole item.
			Grid.SetRowSpan(selectCheckBox, 2);
			selectCheckBox.SetBinding(CheckBox.IsCheckedProperty, new Binding("IndividualCheckBoxItem"));
			selectCheckBox.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.VisibilityEditCheckBox", source: AlertPageName));
			grid.Children.Add(selectCheckBox);

			var titleLabel = new Label
			{
				FontSize = 16,
				HorizontalOptions = LayoutOptions.Start,
				Style = FindStyle("GlobalLabel-Bold"),
				VerticalOptions = LayoutOptions.End
			};
			Grid.SetRow(titleLabel, 0);
			Grid.SetColumn(titleLabel, 1);
			titleLabel.SetBinding(Label.TextProperty, new Binding("Title"));
			grid.Children.Add(titleLabel);

			var detailsLabel = new Label
			{
				Margin = new Thickness(0, 5, 0, 0),
				MaxLines = 2,
				FontSize = 12,
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.Start
			};
			Grid.SetRow(detailsLabel, 1);
			Grid.SetColumn(detailsLabel, 1);
			// Spanning columns 1 to 3 lets the details text use the width under the date and icon.
			Grid.SetColumnSpan(detailsLabel, 3);
			detailsLabel.SetBinding(Label.TextProperty, new Binding("DisplayDetails"));
			grid.Children.Add(detailsLabel);

			var dateLabel = new Label
			{
				FontSize = 12,
				HorizontalOptions = LayoutOptions.End,
				VerticalOptions = LayoutOptions.End
			};
			Grid.SetRow(dateLabel, 0);
			Grid.SetColumn(dateLabel, 2);
			dateLabel.SetBinding(Label.TextProperty, new Binding("Date"));
			grid.Children.Add(dateLabel);

			var newIcon = new Image
			{
				HeightRequest = 26,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				Source = ImageSource.FromFile("new_icon.png"),
				VerticalOptions = LayoutOptions.CenterAndExpand,
				WidthRequest = 26
			};
			Grid.SetRow(newIcon, 0);
			Grid.SetColumn(newIcon, 3);
			newIcon.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsNew"));
			grid.Children.Add(newIcon);

			var separator = new BoxView
			{
				Style = FindStyle("GlobalSepLine"),
				Margin = new Thickness(5, 5, 0, 5)
			};
			Grid.SetRow(separator, 3);
			Grid.SetColumn(separator, 0);
			Grid.SetColumnSpan(separator, 4);
			grid.Children.Add(separator);

			return grid;
		});
	}

	/// <summary>
	/// Checks the page's Resources first, then the application's. It returns null when the key is
	/// missing or when the found value is not a Style, because of the as cast.
	/// </summary>
	private Style FindStyle(string key)
	{
		if (Resources != null && Resources.TryGetValue(key, out var localValue))
			return localValue as Style;
		if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out var appValue))
			return appValue as Style;
		return null;
	}
}
