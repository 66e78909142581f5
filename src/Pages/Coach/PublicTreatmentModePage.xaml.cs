/*
 * A MAUI content page whose user interface is defined entirely in its XAML markup.
 */
using Microsoft.Maui.Controls;

namespace RalriVio.Pages.Coach;

public partial class PublicTreatmentModePage : ContentPage
{
    public PublicTreatmentModePage()
    {
        // Loads the XAML-declared controls, so named elements are usable only after this call.
        InitializeComponent();
    }
}
