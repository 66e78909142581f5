/*
 * Code-behind for a compiled XAML page whose constructor only loads its markup.
 */
using Microsoft.Extensions.Configuration;


using System.Net.Http.Json;

namespace RalriVio.Pages.Coach;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class InventoryTypeListPage
{
    public InventoryTypeListPage()
    {
        // Without this call, the page shows none of its XAML controls.
        InitializeComponent();
    }
}
