using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using RalriVio.Services;
using UserDialogs = Acr.UserDialogs.UserDialogs;

namespace RalriVio.Pages.Parent;

[XamlFilePath("Pages/Parent/MessageDetailsAndReplyPage.xaml")]
public partial class MessageDetailsAndReplyPage : ContentPage
{
}
