/*
 * Code-behind for a content view whose layout is defined in XAML.
 */
using CommunityToolkit.Maui.Converters;
using RalriVio.LanguageResource;

namespace RalriVio.Pages.Coach;

public partial class SentMessagePage : ContentView
{
    public SentMessagePage()
    {
        // Without this call, none of the XAML-declared controls are created.
        InitializeComponent();
    }
}
