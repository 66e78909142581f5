namespace RalriVio.Pages.Parent;

/// <summary>
/// The guardian's sent replies, with the Inbox tab and the same edit bar as the inbox. Its
/// BindingContext is the SentMessagesPageModel.
/// </summary>
public partial class SentMessagesPage : ContentPage
{
    public SentMessagesPage()
    {
        InitializeComponent();
    }
}
