/*
 * Code-behind page whose constructor only loads its XAML-defined layout.
 */
namespace RalriVio.Pages.Coach;

public partial class InventoryListPage : ContentPage
{
    public InventoryListPage()
    {
        InitializeComponent();
    }
}
