/*
 * Shows the participants for a selected message: each appearance copies the page's SelectedMessage
 * into the view model, shows its subject, loads the participant list and then reveals the
 * participant label. Going back pops the page only when the view model reports internet access.
 */
using RalriVio.Models.APIModel;
using RalriVio.PageModels.Coach;

namespace RalriVio.Pages.Coach;
public partial class UpcomingWeekParticipantsPage : ContentPage
{
    protected UpcomingWeekParticipantsViewModel ViewModel;

    public UpcomingWeekParticipantsPage()
    {
        InitializeComponent();
        ViewModel = new UpcomingWeekParticipantsViewModel();
        this.BindingContext = ViewModel;
    }
    private UserMessage _selectedMessage;
    public UserMessage SelectedMessage
    {
        // Lazily creates an empty message, so this getter never returns null and the check in
        // OnAppearing always passes.
        get => _selectedMessage ?? (_selectedMessage = new UserMessage());
        set
        {
            _selectedMessage = value;
        }
    }
    protected override async void OnAppearing()
    {
        if (SelectedMessage != null)
        {
            MessageTittle.Text = SelectedMessage.Subject;
            ViewModel.SelectedMessage = SelectedMessage;
            await ViewModel.GetParticipantList();
            // Runs only after the awaited load completes.
            ParticipantLabel.IsVisible = true;
            
        }
        base.OnAppearing();
    }
    private async void backButton_Clicked(object sender, EventArgs e)
    {
        if (!await ViewModel.IsInternetAvailableAsync())
        {
            return;
        }
        _ = Navigation.PopAsync();
    }
}
