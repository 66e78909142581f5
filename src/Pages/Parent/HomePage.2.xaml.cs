using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;

namespace RalriVio.Pages.Parent;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class HomePage : ContentPage
{
    public HomePage()
    {
    }

    private sealed partial class PageState
    {
        public PageState()
        {
        }
    }
}
