/*
 * A MAUI content page whose only behavior is loading its XAML-declared layout.
 */
using Microsoft.Maui.Controls;

namespace RalriVio.Pages.Parent;

public partial class AppleConfirmInfoPage : ContentPage
{
    public AppleConfirmInfoPage()
    {
        InitializeComponent();
    }
}
