/*
 * Shows a chosen message's attachments: on appearing it sets the subject as title, passes the
 * message to the page model and loads its attachment list, while the back button leaves only when
 * the model reports internet access.
 */
using RalriVio.Models.APIModel;
using RalriVio.PageModels.Coach;

namespace RalriVio.Pages.Coach;

public partial class AttachmentPage : ContentPage
{
    public UserMessage SelectedMessage
    {
        // Creates an empty message on first read, so this never returns null.
        get => _selectedMessage ??= new UserMessage();
        set => _selectedMessage = value;
    }

    private UserMessage? _selectedMessage;
    protected AttachmentPageModel ViewModel;

    public AttachmentPage()
    {
        InitializeComponent();
        ViewModel = new AttachmentPageModel();
        BindingContext = ViewModel;
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        if (SelectedMessage != null)
        {
            MessageTittle.Text = SelectedMessage.Subject;
            ViewModel.SelectedMessage = SelectedMessage;
            await ViewModel.GetAttachmentList();
        }
    }

    private async void backButton_Clicked(object sender, EventArgs e)
    {
        var internetConnection = await ViewModel.IsInternetAvailableAsync();
        if (!internetConnection)
        {
            // Offline, the back button does nothing.
            return;
        }
        _ = Navigation.PopAsync();
    }
}
