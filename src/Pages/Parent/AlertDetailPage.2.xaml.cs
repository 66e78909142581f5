using LorvaRel.Model;
using LorvaRel.Objects;
using RalriVio.Api.Service;
using RalriVio.Enum;
using RalriVio.Util;

namespace RalriVio.Pages.Parent;

public partial class AlertDetailPage : ContentPage
{
    public AlertDetailPage()
    {
        // Builds the page from its XAML; named elements exist only afterward.
        InitializeComponent();
    }
}
