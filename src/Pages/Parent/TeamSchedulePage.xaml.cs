/*
 * Builds a team game-schedule page whose list rows are created in code rather than from markup.
 * The constructor loads the page's markup, then gives GameList a DataTemplate whose factory is
 * LoadDataTemplate on a single ne instance, which holds the page's name scope plus the list and
 * the page as resource owners. Each row binds its controls to properties of its list item. It
 * looks up colours, fonts and styles through GetResource, reaches the page model's tap command
 * through FindReference, and gets fixed texts from Translate. A separate close handler hides the
 * calendar-sync popup by clearing a flag on the page model.
 */
using RalriVio.PageModels.Parent;
using Microsoft.Maui.Controls;
using System;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.Xaml;

namespace RalriVio.Pages.Parent;

public partial class TeamSchedulePage : ContentPage
{
	public TeamSchedulePage()
	{
		InitializeComponent();
		// The DataTemplate calls LoadDataTemplate once for every row it builds, so every row
		// shares this one ne instance and its read-only fields. The order in parentValues sets the
		// resource search order: the list first, then the page.
		GameList.ItemTemplate = new DataTemplate(new ne { _scope0 = NameScope.GetNameScope(this), parentValues = new object[] { GameList, this } }.LoadDataTemplate);
	}




    /// <summary>
    /// If the BindingContext is not a TeamSchedulePageModel, for example while it is still null,
    /// the click does nothing.
    /// </summary>
    private void CloseButton_OnClicked(object sender, EventArgs e)
    {
        if (this.BindingContext is TeamSchedulePageModel model)
        {
            // Only the flag changes here. The popup hides through whatever is bound to
            // IsSyncCalendarPopupVisible.
            model.IsSyncCalendarPopupVisible = false;
        }
    }

    private sealed partial class ne
    {
        // The name scopes FindReference searches (the page's own is _scope0) and the elements
        // whose resources GetResource reads first.
        internal INameScope _scope190, _scope178, _scope174, _scope74, _scope69, _scope65, _scope0;
        /// <summary>
        /// The page constructor sets this once. If it is null, GetResource goes straight to the
        /// application's resources.
        /// </summary>
        internal object[] parentValues;

        /// <summary>
        /// Returns a new control tree on each call, so rows never share controls. The list sets
        /// each returned tree's BindingContext to its item, and that is why the plain property
        /// paths below resolve against the game.
        /// </summary>
        internal object LoadDataTemplate()
        {
            // The row height is fixed at 95. The date frame needs 78 plus a 6 top margin, which is
            // 84, so it fits with 11 to spare.
            Grid grid2 = new Grid();
            grid2.BackgroundColor = Microsoft.Maui.Graphics.Colors.White;
            grid2.HeightRequest = 95.0;
            grid2.Padding = new Thickness(8.0, 0.0, 0.0, 0.0);

            RowDefinition rowDefinition = new RowDefinition();
            rowDefinition.Height = GridLength.Auto;
            grid2.RowDefinitions.Add(rowDefinition);
            RowDefinition rowDefinition2 = new RowDefinition();
            rowDefinition2.Height = GridLength.Auto;
            grid2.RowDefinitions.Add(rowDefinition2);
            RowDefinition rowDefinition3 = new RowDefinition();
            rowDefinition3.Height = new GridLength(5.0);
            grid2.RowDefinitions.Add(rowDefinition3);
            // The columns are 0, 80, a 12 gap, and star. With a 400-wide row and the 8 left
            // padding, the star column gets 400 - 8 - 0 - 80 - 12 = 300.
            ColumnDefinition columnDefinition = new ColumnDefinition();
            columnDefinition.Width = new GridLength(0.0);
            grid2.ColumnDefinitions.Add(columnDefinition);
            ColumnDefinition columnDefinition2 = new ColumnDefinition();
            columnDefinition2.Width = new GridLength(80.0);
            grid2.ColumnDefinitions.Add(columnDefinition2);
            ColumnDefinition columnDefinition3 = new ColumnDefinition();
            columnDefinition3.Width = new GridLength(12.0);
            grid2.ColumnDefinitions.Add(columnDefinition3);
            ColumnDefinition columnDefinition4 = new ColumnDefinition();
            columnDefinition4.Width = GridLength.Star;
            grid2.ColumnDefinitions.Add(columnDefinition4);

            TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
            // Inside a row the BindingContext is the game item, not the page model. The command is
            // therefore read from GameList's BindingContext, with GameList found by name as the
            // binding source.
            tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.GameTapCommand", source: FindReference("GameList")));
            // The path "." passes the whole tapped item to GameTapCommand as its parameter.
            tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            grid2.GestureRecognizers.Add(tapGestureRecognizer);

            // The date badge sits in the 80-wide column and spans all three rows. VerticalOptions
            // Center keeps it in the middle of the 95-high row.
            Frame frame = new Frame();
            Grid.SetRow(frame, 0);
            Grid.SetRowSpan(frame, 3);
            Grid.SetColumn(frame, 1);
            frame.CornerRadius = 12f;
            frame.Padding = new Thickness(0.0);
            frame.Margin = new Thickness(0.0, 6.0, 0.0, 0.0);
            frame.VerticalOptions = LayoutOptions.Center;
            frame.HasShadow = false;
            frame.HeightRequest = 78.0;
            // GetResource copies the resource value in once. A later change to textColor3 in a
            // dictionary does not reach rows already built.
            frame.SetValue(VisualElement.BackgroundColorProperty, GetResource("textColor3"));

            VerticalStackLayout verticalStackLayout = new VerticalStackLayout();
            verticalStackLayout.Spacing = 0.0;

            Label label = new Label();
            label.FontSize = 14.0;
            label.HorizontalOptions = LayoutOptions.Center;
            label.Margin = new Thickness(0.0, 5.0, 0.0, 0.0);
            label.SetValue(Label.FontFamilyProperty, GetResource("RobotoRegular"));
            label.SetBinding(Label.TextProperty, new Binding("DisplayOnlyMonth"));
            label.SetValue(Label.TextColorProperty, GetResource("PureWhite"));
            // When the item's TypeColor equals the HighlightOrange resource, the label's text
            // turns BlueTextColor; otherwise it stays PureWhite. The day and weekday labels below
            // repeat this trigger so all three lines change colour together.
            DataTrigger dataTrigger = new DataTrigger(typeof(Label));
            dataTrigger.Binding = new Binding("TypeColor");
            dataTrigger.Value = GetResource("HighlightOrange");
            Setter setter = new Setter();
            setter.Property = Label.TextColorProperty;
            setter.Value = GetResource("BlueTextColor");
            dataTrigger.Setters.Add(setter);
            label.Triggers.Add(dataTrigger);
            verticalStackLayout.Children.Add(label);

            Label label2 = new Label();
            label2.FontAttributes = FontAttributes.Bold;
            label2.FontSize = 30.0;
            // The negative vertical padding pulls the 30-point day number closer to the month
            // above and the weekday below, so the three lines fit inside the 78-high frame.
            label2.Padding = new Thickness(0.0, -6.0, 0.0, -2.0);
            label2.HorizontalOptions = LayoutOptions.Center;
            label2.SetValue(Label.FontFamilyProperty, GetResource("RobotoMedium"));
            label2.SetBinding(Label.TextProperty, new Binding("DisplayDay"));
            label2.SetValue(Label.TextColorProperty, GetResource("PureWhite"));
            DataTrigger dataTrigger2 = new DataTrigger(typeof(Label));
            dataTrigger2.Binding = new Binding("TypeColor");
            dataTrigger2.Value = GetResource("HighlightOrange");
            Setter setter2 = new Setter();
            setter2.Property = Label.TextColorProperty;
            setter2.Value = GetResource("BlueTextColor");
            dataTrigger2.Setters.Add(setter2);
            label2.Triggers.Add(dataTrigger2);
            verticalStackLayout.Children.Add(label2);

            Label label3 = new Label();
            label3.FontSize = 16.0;
            label3.Padding = new Thickness(0.0, -6.0, 0.0, 0.0);
            label3.HorizontalOptions = LayoutOptions.Center;
            label3.SetValue(Label.FontFamilyProperty, GetResource("RobotoRegular"));
            label3.SetBinding(Label.TextProperty, new Binding("DisplayShortestDayName"));
            label3.SetValue(Label.TextColorProperty, GetResource("PureWhite"));
            DataTrigger dataTrigger3 = new DataTrigger(typeof(Label));
            dataTrigger3.Binding = new Binding("TypeColor");
            dataTrigger3.Value = GetResource("HighlightOrange");
            Setter setter3 = new Setter();
            setter3.Property = Label.TextColorProperty;
            setter3.Value = GetResource("BlueTextColor");
            dataTrigger3.Setters.Add(setter3);
            label3.Triggers.Add(dataTrigger3);
            verticalStackLayout.Children.Add(label3);

            frame.Content = verticalStackLayout;
            grid2.Children.Add(frame);

            // This holds the details in the star column. It spans all rows like the date badge, so
            // both start at the top of the row.
            StackLayout stackLayout3 = new StackLayout();
            Grid.SetRow(stackLayout3, 0);
            Grid.SetRowSpan(stackLayout3, 3);
            Grid.SetColumn(stackLayout3, 3);
            stackLayout3.Orientation = StackOrientation.Vertical;
            stackLayout3.Spacing = 5.0;
            stackLayout3.Padding = new Thickness(5.0, 0.0, 0.0, 0.0);
            stackLayout3.HorizontalOptions = LayoutOptions.Fill;
            stackLayout3.VerticalOptions = LayoutOptions.StartAndExpand;

            Grid grid = new Grid();
            grid.HorizontalOptions = LayoutOptions.FillAndExpand;
            grid.VerticalOptions = LayoutOptions.Start;
            ColumnDefinition columnDefinition5 = new ColumnDefinition();
            columnDefinition5.Width = GridLength.Star;
            grid.ColumnDefinitions.Add(columnDefinition5);
            ColumnDefinition columnDefinition6 = new ColumnDefinition();
            columnDefinition6.Width = GridLength.Auto;
            grid.ColumnDefinitions.Add(columnDefinition6);

            Label label4 = new Label();
            Grid.SetColumn(label4, 0);
            label4.FontAttributes = FontAttributes.Bold;
            label4.FontSize = 16.0;
            label4.Margin = new Thickness(0.0, 10.0, 6.0, 0.0);
            label4.HorizontalOptions = LayoutOptions.Fill;
            // Long descriptions are cut with an ellipsis on one line. This leaves the status badge
            // in the Auto column at its full width.
            label4.LineBreakMode = LineBreakMode.TailTruncation;
            label4.SetValue(Label.FontFamilyProperty, GetResource("RobotoMedium"));
            label4.SetBinding(Label.TextProperty, new Binding("Description"));
            label4.SetValue(Label.TextColorProperty, GetResource("BlueTextColor"));
            label4.VerticalOptions = LayoutOptions.Start;
            grid.Children.Add(label4);

            // The status badge takes its background from the item's StatusColor and is shown only
            // while ShowStatus is true.
            StackLayout stackLayout = new StackLayout();
            Grid.SetColumn(stackLayout, 1);
            stackLayout.SetBinding(VisualElement.BackgroundColorProperty, new Binding("StatusColor"));
            stackLayout.Padding = new Thickness(6.0, 6.0);
            stackLayout.Margin = new Thickness(6.0, 0.0, 0.0, 0.0);
            stackLayout.HorizontalOptions = LayoutOptions.End;
            stackLayout.VerticalOptions = LayoutOptions.Start;
            stackLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("ShowStatus"));

            Label label5 = new Label();
            label5.FontSize = 10.0;
            label5.SetValue(Label.FontFamilyProperty, GetResource("OpenSansSemibold"));
            label5.SetBinding(Label.TextProperty, new Binding("Status"));
            label5.TextColor = Colors.Black;
            label5.TextTransform = TextTransform.Uppercase;
            label5.VerticalTextAlignment = TextAlignment.Center;
            label5.HorizontalTextAlignment = TextAlignment.Center;
            // Status text is black by default and turns white only when StatusColor equals the Red
            // resource, so it stays readable on that background.
            DataTrigger dataTrigger4 = new DataTrigger(typeof(Label));
            dataTrigger4.Binding = new Binding("StatusColor");
            dataTrigger4.Value = GetResource("Red");
            Setter setter4 = new Setter();
            setter4.Property = Label.TextColorProperty;
            setter4.Value = Colors.White;
            dataTrigger4.Setters.Add(setter4);
            label5.Triggers.Add(dataTrigger4);
            stackLayout.Children.Add(label5);
            grid.Children.Add(stackLayout);
            stackLayout3.Children.Add(grid);

            StackLayout stackLayout2 = new StackLayout();
            stackLayout2.Spacing = 0.0;
            stackLayout2.Orientation = StackOrientation.Horizontal;
            stackLayout2.HorizontalOptions = LayoutOptions.Fill;

            Image image = new Image();
            image.Margin = new Thickness(0.0, 0.0, 5.0, 0.0);
            image.VerticalOptions = LayoutOptions.Start;
            image.SetBinding(Image.SourceProperty, new Binding("GameLocationIcon"));
            image.WidthRequest = 20.0;
            stackLayout2.Children.Add(image);

            Label label6 = new Label();
            label6.FontSize = 14.0;
            label6.HorizontalOptions = LayoutOptions.StartAndExpand;
            label6.SetValue(Label.FontFamilyProperty, GetResource("RobotoMedium"));
            label6.SetBinding(Label.TextProperty, new Binding("FacilityName"));
            label6.SetValue(Label.TextColorProperty, GetResource("FacilityTextColor"));
            stackLayout2.Children.Add(label6);

            // This is a fixed-size 60 by 60 label on the right of the facility line. Its text
            // comes from Translate rather than from the item.
            Label label7 = new Label();
            label7.FontSize = 14.0;
            label7.HorizontalOptions = LayoutOptions.End;
            // The translated text is fixed into the row when it is built, so a later language
            // change shows only in rows built after it.
            label7.SetValue(Label.TextProperty, Translate("GameDetails"));
            label7.WidthRequest = 60.0;
            label7.HeightRequest = 60.0;
            label7.Margin = new Thickness(0.0, 0.0, 10.0, 0.0);
            label7.HorizontalTextAlignment = TextAlignment.Center;
            label7.TextColor = Colors.Red;
            label7.VerticalTextAlignment = TextAlignment.Center;
            DataTrigger dataTrigger5 = new DataTrigger(typeof(Label));
            // When IsPractice matches "True", the text switches to the PracticeDetails translation
            // instead of GameDetails.
            dataTrigger5.Binding = new Binding("IsPractice");
            dataTrigger5.Value = "True";
            Setter setter5 = new Setter();
            setter5.Property = Label.TextProperty;
            setter5.Value = Translate("PracticeDetails");
            dataTrigger5.Setters.Add(setter5);
            label7.Triggers.Add(dataTrigger5);
            stackLayout2.Children.Add(label7);
            stackLayout3.Children.Add(stackLayout2);
            grid2.Children.Add(stackLayout3);

            // This is added after the row's other children, so it draws over them. When ShowStatus
            // is true, its half-transparent white covers the whole row and dims it.
            Border border = new Border();
            Grid.SetRow(border, 0);
            Grid.SetColumn(border, 0);
            Grid.SetColumnSpan(border, 4);
            Grid.SetRowSpan(border, 4);
            border.BackgroundColor = Colors.White;
            border.HorizontalOptions = LayoutOptions.FillAndExpand;
            border.SetBinding(VisualElement.IsVisibleProperty, new Binding("ShowStatus"));
            border.Opacity = 0.5;
            border.VerticalOptions = LayoutOptions.FillAndExpand;
            grid2.Children.Add(border);

            // The separator's look comes entirely from the ExpanderSeparator style.
            BoxView boxView = new BoxView();
            Grid.SetRow(boxView, 3);
            Grid.SetColumn(boxView, 0);
            Grid.SetColumnSpan(boxView, 4);
            boxView.SetValue(VisualElement.StyleProperty, GetResource("ExpanderSeparator"));
            boxView.VerticalOptions = LayoutOptions.Fill;
            grid2.Children.Add(boxView);

            return grid2;
        }

        private object FindReference(string name)
        {
            // The first scope that knows the name wins. Null scopes are skipped by the ?.
            // operator, and the method returns null if no scope has the name.
            INameScope[] scopes = { _scope190, _scope178, _scope174, _scope74, _scope69, _scope65, _scope0 };
            foreach (INameScope scope in scopes)
            {
                object element = scope?.FindByName(name);
                if (element != null)
                {
                    return element;
                }
            }
            return null;
        }

        private object GetResource(string key)
        {
            // The first match wins: GameList's resources, then the page's, then the application's.
            // For a key defined only at application level, both element lookups miss and the third
            // lookup returns it. A key found nowhere returns null.
            if (parentValues != null)
            {
                foreach (object parent in parentValues)
                {
                    if (parent is VisualElement element && element.Resources.TryGetValue(key, out object value))
                    {
                        return value;
                    }
                }
            }
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out object appValue))
            {
                return appValue;
            }
            return null;
        }

        private static object Translate(string key)
        {
            // Each call creates a new extension with only Text set. It calls ProvideValue with a
            // null service provider and returns the result unchanged.
            global::RalriVio.LanguageResource.TranslateExtension translateExtension = new global::RalriVio.LanguageResource.TranslateExtension();
            translateExtension.Text = key;
            return ((IMarkupExtension)translateExtension).ProvideValue(null);
        }
    }
}
