/*
 * Code-behind for a XAML content page that only loads its markup.
 */
namespace RalriVio.Pages.Coach;

public partial class ComposeMessageSelectMessageTypePage : ContentPage
{
    public ComposeMessageSelectMessageTypePage()
    {
        // Builds the controls declared in the page's XAML.
        InitializeComponent();
    }
}
