namespace RalriVio.Pages.Shared;

/// <summary>
/// Used to create the bottom nav bar on most pages. This class shows the user what page
/// they are on from the navigation bar and enables the user to change the page they are
/// on.
/// </summary>
public partial class BottomNavBar : ContentView
{
    /// <summary>
    /// Initialize an instance of the bottom nav bar.
    /// </summary>
    public BottomNavBar()
    {
        // Builds the tab layout from the XAML; icons, highlight colours and tap commands all bind
        // to the inherited BindingContext.
        InitializeComponent();
    }
}
