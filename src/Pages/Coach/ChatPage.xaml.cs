namespace RalriVio.Pages.Coach;

/// <summary>
/// One chat: its messages (ChatLV, the list that the page models scroll through
/// NativeScrollToLast), the input, attachments and participants; its BindingContext is a
/// ChatPageModel, whose OnAppearing the opener forwards.
/// </summary>
public partial class ChatPage : ContentPage
{
    public ChatPage()
    {
        InitializeComponent();
    }
}
