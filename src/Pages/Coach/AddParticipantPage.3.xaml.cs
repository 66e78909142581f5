namespace RalriVio.Pages.Coach;

public partial class AddParticipantPage : ContentPage
{
    public AddParticipantPage()
    {
        InitializeComponent();
        // This must come after InitializeComponent, which creates ChildContentCollection from the
        // XAML.
        ChildContentCollection.ChildItemTemplate =
            new DataTemplate(() =>
            {
                // Create the content for each item
                StackLayout stackLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Margin = new Thickness(0,0,0,0)
                };

                // The factory runs once per item, so every row gets its own bar and label.
                BoxView boxView = new BoxView
                {
                    HorizontalOptions = LayoutOptions.Start,
                    Margin = new Thickness(0,0,0,0),
                    WidthRequest = 3,
                    BackgroundColor = Color.FromArgb("#FFC1C1C1")
                };
                stackLayout.Children.Add(boxView);
                // Create and set the label text
                Label label = new Label
                {
                    Margin = new Thickness(10, 0, 0, 0),
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    FontSize = 16,
                };
                // The templated item's "Text" and "CurrentTextColor" properties are looked up by
                // name at runtime, so renaming them breaks these bindings without a compile error.
                label.SetBinding(Label.TextProperty, new TemplateBinding("Text"));
                label.SetBinding(Label.TextColorProperty, new TemplateBinding("CurrentTextColor"));
                stackLayout.Children.Add(label);
                return stackLayout;
            });
}
}
