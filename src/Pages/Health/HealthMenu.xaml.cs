/*
 * Code-behind for a view that only builds its XAML-declared layout.
 */
namespace RalriVio.Pages.Health;

public partial class HealthMenu : ContentView
{
    public HealthMenu()
    {
        // Named XAML elements stay unset until this call runs.
        InitializeComponent();
    }
}
