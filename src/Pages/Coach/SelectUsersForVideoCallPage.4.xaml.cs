using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace RalriVio.Pages.Coach
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectUsersForVideoCallPage : ContentPage
    {
    }
}
