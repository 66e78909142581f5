using CommunityToolkit.Maui.Converters;
using RalriVio.PageModels.Parent;

namespace RalriVio.Pages.Parent;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class NewMessengerPage : ContentPage
{
    public NewMessengerPage()
    {
        // Builds the XAML tree; named elements stay null until this runs.
        InitializeComponent();
    }
}
