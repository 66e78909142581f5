/*
 * Code-behind for a content view whose layout is declared in XAML.
 */
namespace RalriVio.Pages.Parent;

public partial class FanMenu : ContentView
{
    #region "Constructor"

    public FanMenu()
    {
        // Builds the XAML-defined children, so it must run before they're used.
        InitializeComponent();
    }
    #endregion
}
