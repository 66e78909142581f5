/*
 * MAUI page code-behind whose constructor only loads the XAML-declared layout.
 */
using CommunityToolkit.Maui.Behaviors;
using Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific;
using static Microsoft.Maui.Controls.PlatformConfiguration.AndroidSpecific.Application;

namespace RalriVio.Pages.Parent;

public partial class UpdateEmailPage : ContentPage
{
    public UpdateEmailPage()
    {
        // Named XAML elements are unset until this runs.
        InitializeComponent();
    }
}
