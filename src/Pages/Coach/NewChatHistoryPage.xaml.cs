namespace RalriVio.Pages.Coach;

/// <summary>
/// The chat list (messenger version two) of the coach and the health user: open or closed chats,
/// a search, paging, and a new chat; its BindingContext is a NewChatHistoryPageModel.
/// </summary>
public partial class NewChatHistoryPage : ContentPage
{
    public NewChatHistoryPage()
    {
        InitializeComponent();
    }
}
