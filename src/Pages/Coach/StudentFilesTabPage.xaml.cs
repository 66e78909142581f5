/*
 * Code-behind for a XAML ContentView whose constructor only loads the markup-defined layout.
 */
using RalriVio.Pages.Shared;

namespace RalriVio.Pages.Coach;

public partial class StudentFilesTabPage : ContentView
{
    public StudentFilesTabPage()
    {
        InitializeComponent();
    }
}
