/*
 * Code-behind for a coach page that lists selected providers. When the page appears and its
 * binding context is a SelectProvidersPageModel, the page subscribes to the model's
 * AddOrRemoveHeight event, which makes MainLayout lay out again. CreateSelectedProviderTemplate
 * builds a chip for each selected provider in code. The chip shows the provider's name and a
 * remove icon, and tapping it sends the item to the page model's deselect command.
 */
using RalriVio.Helpers;
using System.Numerics;
using Grid = Microsoft.Maui.Controls.Grid;
namespace RalriVio.Pages.Coach;

public partial class SelectProvidersPage : ContentPage
{
	public SelectProvidersPage()
	{
		InitializeComponent();
	}

    protected override void OnAppearing()
    {
        base.OnAppearing();
        // If the binding context is any other type, or is still null here, no handler is attached
        // and height changes are ignored.
        if (BindingContext is PageModels.Coach.SelectProvidersPageModel viewModel)
        {
            viewModel.AddOrRemoveHeight += ViewModel_AddOrRemoveHeight;
        }
    }

    void ViewModel_AddOrRemoveHeight()
    {
        // A bindable property raises no change when given its current value. Setting Fill first
        // makes the FillAndExpand assignment a real change, so MainLayout is measured again.
        MainLayout.VerticalOptions = LayoutOptions.Fill;
        MainLayout.VerticalOptions = LayoutOptions.FillAndExpand;
    }


    #region Templates


    DataTemplate CreateSelectedProviderTemplate()
    {
        return new DataTemplate(() =>
        {
            var frame = new Frame
            {
                Margin = new Thickness(2),
                Padding = new Thickness(5),
                BackgroundColor = Color.FromArgb("#60AEF6"),
                CornerRadius = 10,
                HasShadow = false,
                HeightRequest = 30
            };

            var stack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            // Removeable also controls the remove icon below, so a chip that shows no icon is
            // disabled.
            stack.SetBinding(VisualElement.IsEnabledProperty, new Binding("Removeable"));

            var tap = new TapGestureRecognizer();
            // source: this resolves the path against the page rather than the item, so the command
            // comes from the page's binding context. The "." parameter then passes the tapped item
            // itself.
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.DeselectFlexboxItemCommand", source: this));
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            stack.GestureRecognizers.Add(tap);

            var nameLabel = new Label
            {
                Margin = new Thickness(5, 0, 5, 0),
                FontAttributes = FontAttributes.Bold,
                FontSize = 12,
                HorizontalOptions = LayoutOptions.Start,
                TextColor = Colors.White,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            nameLabel.SetBinding(Label.TextProperty, new Binding("Name"));
            stack.Children.Add(nameLabel);

            var removeIcon = new Image
            {
                Margin = new Thickness(0, 0, 5, 0),
                HeightRequest = 10,
                HorizontalOptions = LayoutOptions.Start,
                Source = ImageSource.FromFile("x_icon.png"),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 10
            };
            removeIcon.SetBinding(VisualElement.IsVisibleProperty, new Binding("Removeable"));
            stack.Children.Add(removeIcon);

            frame.Content = stack;
            return frame;
        });
    }

    #endregion Templates
}
