namespace RalriVio.Pages.Coach;

/// <summary>
/// The participants of a chat, providers and sport users, each opening the user's details; its
/// BindingContext is a ChatParticipantsListPageModel.
/// </summary>
public partial class ChatParticipantsListPage : ContentPage
{
    public ChatParticipantsListPage()
    {
        InitializeComponent();
    }
}
