/*
 * A content page whose code only loads its XAML-defined layout.
 */
using RalriVio.LanguageResource;

namespace RalriVio.Pages.Parent;

public partial class SyncCalendarInstructionPage : ContentPage
{
    public SyncCalendarInstructionPage()
    {
        // Named XAML elements stay unset until this call runs.
        InitializeComponent();
    }
}
