using RalriVio.Services;


namespace RalriVio.Platforms;

public partial class TwoWayComposeMessagePage : ContentPage
{
    /// <summary>
    /// Placeholder page; its XAML only shows a fixed welcome label.
    /// </summary>
    public TwoWayComposeMessagePage()
    {
        InitializeComponent();
    }
}
