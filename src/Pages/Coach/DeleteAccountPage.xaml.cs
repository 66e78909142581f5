using Microsoft.Maui.Controls;

namespace RalriVio.Pages.Coach;

/// <summary>
/// The account-deletion screen of DeleteAccountPageModel (opened from the settings page): the
/// data the server holds for the user and the delete button.
/// </summary>
public partial class DeleteAccountPage : ContentPage
{
    public DeleteAccountPage()
    {
        InitializeComponent();
    }
}
