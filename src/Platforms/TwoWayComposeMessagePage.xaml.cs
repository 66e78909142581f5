namespace RalriVio.Pages.Coach;

public partial class TwoWayComposeMessagePage : ContentPage
{
    /// <summary>
    /// The recipient search of a two-way message; ViewFactory binds it to
    /// TwoWayComposeMessagePageModel.
    /// </summary>
    public TwoWayComposeMessagePage()
    {
        InitializeComponent();
    }
}
