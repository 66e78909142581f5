namespace RalriVio.Pages.Parent;

/// <summary>
/// One message of the guardian's inbox or sent list: its text, sender or receiver, attachments
/// and, for inbox messages that allow it, Reply. Its BindingContext is the MessageDetailPageModel.
/// </summary>
public partial class MessageDetailPage : ContentPage
{
    public MessageDetailPage()
    {
        InitializeComponent();
    }
}
