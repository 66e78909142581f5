using LorvaRel.Objects;

namespace RalriVio.Pages.Parent;

public partial class AlertDetailPage : ContentPage
{
    public AlertDetailPage()
    {
        // Builds the page from its XAML; named elements exist only afterward.
        InitializeComponent();
    }
}
