/*
 * Code-behind for a .NET MAUI page whose constructor only builds its XAML-declared controls.
 */
using Microsoft.Maui.Controls;

namespace RalriVio.Pages.Parent;

public partial class AddStudent_ClaimPage : ContentPage
{
    public AddStudent_ClaimPage()
    {
        InitializeComponent();
    }
}
