/*
 * Code-behind for a content page whose constructor only builds its markup-defined layout.
 */
namespace RalriVio.Pages.Parent;

public partial class PracticeGameDetailPage : ContentPage
{
    public PracticeGameDetailPage()
    {
        // Named controls from markup stay null until this runs.
        InitializeComponent();
    }
}
