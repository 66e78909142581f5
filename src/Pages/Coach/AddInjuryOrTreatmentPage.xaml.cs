/*
 * MAUI page whose constructor just loads its XAML-defined layout.
 */
using Microsoft.Maui.Controls;

namespace RalriVio.Pages.Coach;

public partial class AddInjuryOrTreatmentPage : ContentPage
{
    public AddInjuryOrTreatmentPage()
    {
        // Generated from the page's XAML; creates and wires its controls.
        InitializeComponent();
    }
}
