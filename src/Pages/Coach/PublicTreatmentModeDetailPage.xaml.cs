using Microsoft.Maui.Controls;

namespace RalriVio.Pages.Coach;

public partial class PublicTreatmentModeDetailPage : ContentPage
{
    /// <summary>
    /// PublicTreatmentModePageModel sets the BindingContext after building the page.
    /// </summary>
    public PublicTreatmentModeDetailPage()
    {
        InitializeComponent();
    }
}
